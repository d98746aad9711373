// Stand-in for DevExpress (DevExpress.XtraEditors): XtraUserControl and PanelControl on plain WinForms,
// written from the product's callers.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Controls;

    // Appearance.BackColor is the control's BackColor when Appearance.Options.UseBackColor is set.
    public class XtraUserControl : UserControl
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LookAndFeelSettings LookAndFeel { get; } = new LookAndFeelSettings();

        public override Color BackColor
        {
            get { return Appearance.Options.UseBackColor ? Appearance.BackColor : base.BackColor; }
            set { base.BackColor = value; }
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles _borderStyle;

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LookAndFeelSettings LookAndFeel { get; } = new LookAndFeelSettings();

        public override Color BackColor
        {
            get { return Appearance.Options.UseBackColor ? Appearance.BackColor : base.BackColor; }
            set { base.BackColor = value; }
        }

        public new BorderStyles BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                // Default gives a plain single-line WinForms border in this stub, whereas
                // DevExpress paints the PanelControl border from its skin.
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
