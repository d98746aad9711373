/*
 * A window that shows an exception's full ToString text (type, message and stack trace) in a
 * read-only box that scrolls both ways. Below it sits an OK button that also answers Enter and
 * closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PTAnalyzer.Dialogs
{
    public class ExceptionDialog : Form
    {
        private readonly TextBox _text = new TextBox();

        public ExceptionDialog()
        {
            var ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.Dock = DockStyle.Fill;
            // The order matters: the button, added last, is docked first, so the text box fills
            // only the space above it.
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
