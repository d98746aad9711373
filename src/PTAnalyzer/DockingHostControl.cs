using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PTAnalyzer
{
    /// <summary>
    /// Empty dark-gray XtraUserControl; all of its appearance comes from InitializeComponent.
    /// </summary>
    public class DockingHostControl : XtraUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components, so the null check is
            // required.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DockingHostControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.DarkGray;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DockingHostControl";
            this.Size = new System.Drawing.Size(171, 138);
            this.ResumeLayout(false);

        }

        #endregion

        public DockingHostControl()
        {
            // Without this call the background color and font scaling are never applied.
            InitializeComponent();
        }
    }
}
