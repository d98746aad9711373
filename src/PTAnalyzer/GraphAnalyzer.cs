/*
 * Wraps an analyzer window and its model behind a host-facing interface. The constructor registers
 * a skin assembly, Show builds a fresh model and view and parents the view to a native window
 * handle, and the other calls forward to that model or view. Show must run first, since both
 * fields stay null until then.
 */
using System;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.UserSkins;
using PTAControls;

namespace PTAnalyzer
{

    public class GraphAnalyzer : IGraphAnalyzer, ITestable
    {
        AnalyzerModel _model;

        AnalyzerView _form;

        public GraphAnalyzer()
        {
            SkinManager.Default.RegisterAssembly(typeof(SkinProject1).Assembly);
        }

        /// <summary>
        /// Forwards to the current view, so it is valid only after Show.
        /// </summary>
        public void SetWindowHandle(IntPtr hWndParent)
        {
            _form.SetWindowHandle(hWndParent);
        }

        /// <summary>
        /// Each call replaces any earlier model and view, and it always returns 1.
        /// </summary>
        public int Show(IntPtr hWndParent)
        {
            _model = new AnalyzerModel();
            _form = new AnalyzerView(_model);
            // Hooked before showing, so the model is disposed as soon as the window starts
            // closing.
            _form.FormClosing += FormClosing;
            _form.Show(NativeWindow.FromHandle(hWndParent));
            return 1;
        }

        public void Close()
        {
            _form.Close();
        }

        private void FormClosing(object sender, FormClosingEventArgs e)
        {
            _model.Dispose();
        }

        public void Calculate()
        {
            _model.Calculate();
        }

        public void SetState(PositionsDataSet dataSet)
        {
            _model.SetState(dataSet);
        }

        public PositionsDataSet GetState()
        {
            return _model.GetState();
        }
       
        public void SetSettings(SettingsDataSet dataSet)
        {
            _model.SetSettings(dataSet);
        }

        public SettingsDataSet GetSettings()
        {
            return _model.GetSettings();
        }

        public AnalyzerView Form
        {
            get { return _form; }
        }
    }
}
