using System;
using System.Drawing;
using System.Windows.Forms;
using PTAnalyzer;

namespace Host
{
    /// <summary>
    /// The host's part only: a main window that loads the analyzer plug-in into it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            var host = new Form { Text = "Host", Size = new Size(320, 120) };
            host.Show();
            var analyzer = new GraphAnalyzer();
            analyzer.Show(host.Handle);
            analyzer.SetWindowHandle(host.Handle);
            analyzer.Form.FormClosed += (sender, e) => host.Close();
            Application.Run(host);
        }
    }
}
