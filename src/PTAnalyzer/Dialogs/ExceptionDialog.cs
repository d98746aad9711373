using System;
using System.Drawing;
using System.Windows.Forms;

namespace PTAnalyzer.Dialogs
{
    /// <summary>
    /// Shows an unhandled exception's text with an OK button.
    /// </summary>
    public class ExceptionDialog : Form
    {
        private readonly TextBox _text = new TextBox();

        public ExceptionDialog()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            Controls.Add(ok);
            AcceptButton = ok;
            Text = "OptionStation Pro - Error";
            Size = new Size(600, 400);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void SetException(Exception e)
        {
            _text.Text = e.ToString();
        }
    }
}
