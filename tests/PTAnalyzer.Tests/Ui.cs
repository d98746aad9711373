/*
 * Helpers that operate WinForms controls in place of a user. Find and First locate controls by
 * name or by type. Raise calls a control's protected On… method through reflection and then pumps
 * messages briefly. Pump runs the message loop until a condition holds. AnswerDialog relies on a
 * WinForms timer, which ticks on the UI thread only while messages are pumped, including inside a
 * modal dialog's own loop.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace PTAnalyzer.Tests
{
    /// <summary>
    /// Drives the analyzer's window as a person would: finds its controls and raises their input events.
    /// </summary>
    internal static class Ui
    {
        public static T Find<T>(Control root, string name) where T : Control
        {
            // The search covers all descendants, and Single throws when the name matches no
            // control or more than one.
            return (T)root.Controls.Find(name, true).Single();
        }

        public static T First<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                // Depth-first in Controls order: a child that is a T is returned before any of its
                // descendants are searched.
                var found = child as T ?? First<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Raises an input event through the control's protected On… method.</summary>
        public static void Raise(Control control, string method, EventArgs args)
        {
            // The overload is chosen by the runtime type of args, so it must match the handler's
            // parameter type exactly. Lookup uses non-public instance methods of the control's
            // runtime type.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
            // With done always false, this runs all five rounds: about 50 ms of sleeping with
            // DoEvents, so posted work can run.
            Pump(() => false, 5);
        }

        public static void Click(DataGridView grid, string column, int row, bool content)
        {
            Raise(grid, content ? "OnCellContentClick" : "OnCellClick", new DataGridViewCellEventArgs(grid.Columns[column].Index, row));
        }

        public static void Type(Control control, string text)
        {
            control.Text = text;
            // Enter is sent both as a key-down and as a carriage-return key press, so a control
            // reacting to either one sees it.
            Raise(control, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Raise(control, "OnKeyPress", new KeyPressEventArgs('\r'));
        }

        /// <summary>Runs the action while the modal dialog it opens is answered with its first button; returns the dialog's message.</summary>
        public static string AnswerDialog(Action action)
        {
            string shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The first modal open form is taken. The timer stops once one is found, so each
                // call answers at most one dialog.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (dialog == null)
                    return;
                timer.Stop();
                var message = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                // A message box exposes its text through the non-public msgbox_text field. For
                // other dialogs, the first TextBox found supplies the message.
                shown = message == null ? First<TextBox>(dialog).Text : (string)message.GetValue(dialog);
                First<Button>(dialog).PerformClick();
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer is stopped in finally even when the action throws. If no dialog
                // appeared, the result is null.
                timer.Stop();
            }
            return shown;
        }

        public static bool Pump(Func<bool> done, int rounds = 500)
        {
            for (int i = 0; i < rounds; ++i)
            {
                Application.DoEvents();
                if (done())
                    return true;
                Thread.Sleep(10);
            }
            // done is checked once more after the last sleep, so a condition met during it still
            // counts.
            return done();
        }
    }
}
