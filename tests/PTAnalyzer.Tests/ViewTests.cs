/*
 * Runs the whole analyzer window over a TestHost folder and checks behaviour through the controls
 * a user touches. These include typing a symbol, clicking matrix and grid cells, dragging on
 * graphs, ribbon items, the order bar and dialogs. Start shows the GraphAnalyzer and hands it a
 * window handle. Most tests then load TST, and AddCallFromMatrix adds the monthly 100 call and
 * waits for the 2D graph. Much of the work arrives through the message loop, so checks wait with
 * Ui.Pump before reading results. Each test closes the analyzer before the host folder is deleted.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using Gigasoft.ProEssentials;
using OptionsComplex2010;
using OrderEntryControls;
using PTAControls;
using SymbolLookup;
using Xunit;

namespace PTAnalyzer.Tests
{
    /// <summary>
    /// The analyzer as the host starts it, used through its window.
    /// </summary>
    public class ViewTests
    {
        private static GraphAnalyzer Start()
        {
            var analyzer = new GraphAnalyzer();
            analyzer.Show(IntPtr.Zero);
            // The help test expects this same handle, 0x4242, in the messages posted to the host.
            analyzer.SetWindowHandle(new IntPtr(0x4242));
            return analyzer;
        }

        private static void Load(AnalyzerView view, string symbol)
        {
            // The label is fetched before typing. Load waits until it no longer reads
            // "Loading...", and fails if that takes more than Pump's 500 rounds.
            var label = Ui.Find<Label>(view, "labelSymbolError");
            // The symbol goes into the first ComboBox inside the lookup control, followed by
            // Enter.
            Ui.Type(Ui.First<ComboBox>(Ui.Find<SymbolLookupControl>(view, "symbolLookupControl1")), symbol);
            Assert.True(Ui.Pump(() => label.Text != "Loading..."));
        }

        private static string[] StatusCaptions(AnalyzerView view)
        {
            // A null caption becomes "", so StartsWith can be called on every entry.
            return view.StatusBar.ItemLinks.Select(link => link.Item.Caption ?? "").ToArray();
        }

        private static BarItem Item(AnalyzerView view, string caption)
        {
            // First throws when no ribbon item has the caption.
            return view.Ribbon.Items.First(item => item.Caption == caption);
        }

        /// <summary>Loads TST and adds the monthly 100 call from the option chain matrix, shown on the 2D graph.</summary>
        private static Pesgo AddCallFromMatrix(TestHost host, AnalyzerView view)
        {
            Load(view, "TST");
            // Matrix columns are named "C" plus the expiration as yyyyMMdd. Rows run over strikes
            // 80 to 120, so row 4 is strike 100. This is a plain cell click, not a content click.
            Ui.Click(Ui.First<DataGridView>(view.GetSpreadMatrixControl()), "C" + host.Monthly.ToString("yyyyMMdd"), 4, false);
            // The 2D panel is made the active tab of the container before the test waits on its
            // graph.
            Ui.Find<DockPanel>(view, "panelContainer1").ActiveChild = Ui.Find<DockPanel>(view, "panelGraph2D");
            var pesgo = Ui.Find<Pesgo>(view, "Pesgo1");
            // Pump's result is not checked here; callers assert on the subsets.
            Ui.Pump(() => pesgo.PeData.Subsets > 0);
            return pesgo;
        }

        [Fact]
        public void StartsOnlineAndLoadsATypedSymbolIntoTheMatrix()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                Assert.Contains("Online", StatusCaptions(view));
                Assert.DoesNotContain(StatusCaptions(view), caption => caption.StartsWith("INITIALIZATION FAILED"));
                var label = Ui.Find<Label>(view, "labelSymbolError");
                // An unknown symbol turns the label red and shows the symbol in upper case. Typing
                // lowercase "tst" afterwards still loads TST.
                Load(view, "nope");
                Assert.Equal(Color.Red, label.ForeColor);
                Assert.Contains("NOPE", label.Text);
                Load(view, "tst");
                Assert.Contains("Test Corp", label.Text);
                var matrix = Ui.First<DataGridView>(view.GetSpreadMatrixControl());
                // There are nine rows, one per strike; row 4 holds strike 100 with the host's 2.00
                // monthly call mid.
                Assert.Equal(9, matrix.RowCount);
                Assert.Equal("100", matrix["Strike", 4].Value);
                Assert.Equal("2.00", matrix["C" + host.Monthly.ToString("yyyyMMdd"), 4].Value);
                // Some file in the current folder, which is the host folder, contains a <Symbols>
                // element naming TST. The lookup combo's items list TST as well.
                Assert.Contains("TST", Directory.GetFiles(".").Select(File.ReadAllText).First(text => text.Contains("<Symbols>")));
                Assert.Contains("TST", Ui.First<ComboBox>(Ui.Find<SymbolLookupControl>(view, "symbolLookupControl1")).Items.Cast<string>());
                analyzer.Close();
            }
        }

        [Fact]
        public void StatusBarFollowsTheMarketDataConnection()
        {
            using (var host = new TestHost())
            {
                // With the market data folder moved away, the analyzer starts Offline. Moving it
                // back and calling Calculate brings the status to Online.
                Directory.Move(host.MarketData, host.MarketData + ".away");
                var analyzer = Start();
                Assert.Contains("Offline", StatusCaptions(analyzer.Form));
                Directory.Move(host.MarketData + ".away", host.MarketData);
                analyzer.Calculate();
                Assert.Contains("Online", StatusCaptions(analyzer.Form));
                analyzer.Close();
            }
        }

        [Fact]
        public void MatrixClickGraphsThePositionWithItsConeAndUncheckingRemovesIt()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                var pesgo = AddCallFromMatrix(host, view);
                var positions = view.GetPositionListControl().DataSet.Positions;
                Assert.Equal(1, positions.Rows.Count);
                // There are four subsets, the fourth labelled "Probability…". Subset 2 is compared
                // below with the last subset of the 3D graph.
                Assert.Equal(4, pesgo.PeData.Subsets);
                Assert.StartsWith("Probability", pesgo.PeString.SubsetLabels[3]);
                Assert.Equal(new[] { "Undo Zoom", "|", "Maximize" }, Enumerable.Range(0, 3).Select(i => pesgo.PeUserInterface.Menu.CustomMenuText[i]));
                Ui.Find<DockPanel>(view, "panelContainer1").ActiveChild = Ui.Find<DockPanel>(view, "panelGraph3D");
                var pe3do = Ui.Find<Pe3do>(view, "Pe3do1");
                Assert.True(Ui.Pump(() => pe3do.PeData.Subsets > 1));
                int last = pe3do.PeData.Subsets - 1;
                // The last 3D subset starts and ends where 2D subset 2 does, and its Z runs from
                // now to the monthly expiration.
                Assert.Equal(pesgo.PeData.X[2, 0], pe3do.PeData.X[last, 0]);
                Assert.Equal(pesgo.PeData.Y[2, 99], pe3do.PeData.Y[last, 99]);
                // Z is a float, so "now" is compared only to one decimal of a day.
                Assert.Equal((float)DateTime.Now.ToOADate(), pe3do.PeData.Z[0, 0], 1);
                Assert.Equal((float)host.Monthly.ToOADate(), pe3do.PeData.Z[last, 0]);
                Assert.Equal(new[] { "Animate", "|", "Maximize" }, Enumerable.Range(0, 3).Select(i => pe3do.PeUserInterface.Menu.CustomMenuText[i]));
                // A right-button mouse up opens the context menu, which is then read from
                // PeControlBase's non-public _menu field.
                Ui.Raise(pe3do, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 20, 20, 0));
                var menu = (ContextMenuStrip)typeof(PeControlBase).GetField("_menu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pe3do);
                bool rotating = pe3do.PeUserInterface.AutoRotation;
                menu.Items.OfType<ToolStripMenuItem>().First(item => item.Text == "Animate").PerformClick();
                menu.Close();
                // Animate flips AutoRotation, and custom menu item 0's check state follows the new
                // value.
                Assert.Equal(!rotating, pe3do.PeUserInterface.AutoRotation);
                Assert.Equal(rotating ? Gigasoft.ProEssentials.Enums.CustomMenuState.Unchecked : Gigasoft.ProEssentials.Enums.CustomMenuState.Checked, pe3do.PeUserInterface.Menu.CustomMenuState[0, 0]);
                Ui.Find<DockPanel>(view, "panelContainer1").ActiveChild = Ui.Find<DockPanel>(view, "panelGraph2D");
                // Clearing SELECTED on the position row removes its curves; the graph is expected
                // to end with no subsets.
                positions.First().SELECTED = false;
                Ui.Pump(() => pesgo.PeData.Subsets == 0);
                Assert.Equal(0, pesgo.PeData.Subsets);
                analyzer.Close();
            }
        }

        [Fact]
        public void PinnedSliceShowsTheValueAtLastFollowsTicksAndADraggedSliceValuesTheGraphedPositions()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                var pesgo = AddCallFromMatrix(host, view);
                var table = pesgo.PeAnnotation.Table;
                var graph = pesgo.PeFunction.GetRectGraph();
                // the slice table stands in the graph's top right corner, NEW its last cell
                Ui.Raise(pesgo, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, graph.Right - 8, graph.Top + 8, 0));
                // Row 1 of the slice table holds the price, "Last", and a value of about 200,
                // which is one monthly 100 call at its 2.00 mid × 100.
                Assert.Equal("100.00", table.Text[1, 1]);
                Assert.Equal("Last", table.Text[1, 2]);
                Assert.Equal(200, double.Parse(table.Text[1, 3], CultureInfo.InvariantCulture), 0);
                // After last moves to 105 and Calculate runs, the pinned slice follows it to
                // 105.00, and column 4 exceeds 300.
                host.WriteUnderlier(105);
                analyzer.Calculate();
                Assert.Equal("105.00", table.Text[1, 1]);
                Assert.True(double.Parse(table.Text[1, 4], CultureInfo.InvariantCulture) > 300);
                double callDelta = double.Parse(table.Text[1, 5], CultureInfo.InvariantCulture);
                // This selects the real position in the same call, two contracts held on ACC1, so
                // it is valued alongside the graphed one.
                view.GetRealPositionListControl().DataSet.RealPositions.First(row => row.RP_Symbol == TestHost.Symbol(true, 100, host.Monthly)).RP_SELECTED = true;
                int y = graph.Top + graph.Height / 2;
                // Scans the middle pixel row from the left until the converted price reaches 105.
                // The dragged slice then sits at the price where callDelta was read.
                int x = Enumerable.Range(graph.Left, graph.Width).First(pixel =>
                {
                    int axis = 0, px = pixel, py = y;
                    double price = 0, value = 0;
                    pesgo.PeFunction.ConvPixelToGraph(ref axis, ref px, ref py, ref price, ref value, false, false, false);
                    return price >= 105;
                });
                // Down, move and up at one point reproduce a short drag on the graph.
                Ui.Raise(pesgo, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Ui.Raise(pesgo, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
                Ui.Raise(pesgo, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                // One graphed call plus the two real contracts make three, so column 5 is three
                // times the single-call value, within 0.5.
                Assert.Equal(3 * callDelta, double.Parse(table.Text[1, 5], CultureInfo.InvariantCulture), 0.5);
                analyzer.Close();
            }
        }

        [Fact]
        public void SettingsTakeEffectOnTheGraphAndTheChain()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                var pesgo = AddCallFromMatrix(host, view);
                var settings = view.GetSettingsControl().DataSet.Settings[0];
                // Changes to the settings row apply without any click. The title becomes "Delta",
                // and with XZoom 10 the first X reads 90 instead of 80.
                settings.GraphType = (int)ChartTypeId.Delta;
                settings.XZoom = 10;
                Assert.Equal("Delta", pesgo.PeString.MainTitle);
                Assert.Equal(90, pesgo.PeData.X[0, 0], 3);
                // At the end time, above the strike, one call's delta × 100 is 100.
                Assert.Equal(100, pesgo.PeData.Y[2, 99], 1);
                settings.ProximityOnStrikes = 1;
                settings.ProximityOnExpirations = 2;
                // Eight option rows are 2 strikes × 2 expirations × call and put. Pump waits for
                // the chain to shrink to that count.
                Ui.Pump(() => view.GetPositionListControl().DataSet.Options.Rows.Count == 8);
                var matrix = Ui.First<DataGridView>(view.GetSpreadMatrixControl());
                Assert.Equal(2, matrix.RowCount);
                // The quarterly column is gone; the monthly and weekly call columns come before
                // Strike.
                Assert.Equal(new[] { "C" + host.Monthly.ToString("yyyyMMdd"), "C" + host.Weekly.ToString("yyyyMMdd"), "Strike" },
                    matrix.Columns.Cast<DataGridViewColumn>().Select(column => column.Name).Take(3));
                analyzer.Close();
            }
        }

        [Fact]
        public void SendFillsTheOrderBarAndPlaceSendsTheOrder()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                Load(view, "TST");
                Ui.Find<ComboBox>(view, "cbSpreadType").SelectedItem = "Ratio/Back";
                // Under Ratio/Back, clicking the monthly 100 call builds one C100 against two
                // short C105, as in ControlsTests.
                Ui.Click(Ui.First<DataGridView>(view.GetSpreadMatrixControl()), "C" + host.Monthly.ToString("yyyyMMdd"), 4, false);
                // A content click on the Send cell of row 0 loads that spread into the order bar.
                Ui.Click(Ui.Find<DataGridView>(view, "Positions"), "Send", 0, true);
                var bar = Ui.Find<SpreadOrderControl>(view, "spreadOrderControl1");
                var model = bar.ViewModel.DataModel;
                Assert.True(model.OrderSettings.Activate);
                Assert.Equal("ACC1", model.Spread.Account);
                Assert.Equal("DAY", model.Spread.Duration);
                Assert.Equal(new[] { "Intelligent" }, model.OrderSettings.Routes);
                Assert.Equal(1.7, model.Spread.Bid, 3);
                // Each leg quotes 1.90/2.10. One C100 less two C105 nets between 1.90 − 4.20 =
                // −2.30 and 2.10 − 3.80 = −1.70, whose magnitudes are the expected 1.7 and 2.3.
                Assert.Equal(2.3, model.Spread.Ask, 3);
                var place = bar.Controls.OfType<Button>().First(button => button.Text == "Place");
                // With no limit price, Place shows this message and writes no orders.log.
                Assert.Equal("Limit price is required for a limit order", Ui.AnswerDialog(place.PerformClick));
                Assert.False(File.Exists(Path.Combine(host.TradeServer, "orders.log")));
                var quantity = Ui.First<TextBox>(bar.Controls.OfType<NumericUpDown>().First());
                quantity.Text = "2";
                // The quantity is typed into the first NumericUpDown's inner TextBox and committed
                // by losing focus. The second NumericUpDown takes the limit price.
                Ui.Raise(quantity, "OnLostFocus", EventArgs.Empty);
                bar.Controls.OfType<NumericUpDown>().ElementAt(1).Value = 2.05m;
                place.PerformClick();
                string log = File.ReadAllText(Path.Combine(host.TradeServer, "orders.log"));
                Assert.Contains("BUYTOOPEN,2," + TestHost.Symbol(true, 100, host.Monthly) + ",Limit,2.05", log);
                // Quantity 2 doubles each leg, so the short 105 call leg becomes 4.
                Assert.Contains("SELLTOOPEN 4 " + TestHost.Symbol(true, 105, host.Monthly), log);
                // Acceptance shows up in the status bar later, and the order bar is deactivated
                // afterwards.
                Ui.Pump(() => StatusCaptions(view)[0].StartsWith("Order accepted"));
                Assert.StartsWith("Order accepted", StatusCaptions(view)[0]);
                Assert.False(model.OrderSettings.Activate);
                var positions = Ui.Find<DataGridView>(view, "Positions");
                Ui.Click(positions, "Send", 0, true);
                bar.Controls.OfType<Button>().First(button => button.Text == "Clear").PerformClick();
                // Clear deactivates the bar; sending the same row again reactivates it.
                Assert.False(model.OrderSettings.Activate);
                Ui.Click(positions, "Send", 0, true);
                Assert.True(model.OrderSettings.Activate);
                Ui.Find<DockPanel>(view, "panelContainer1").ActiveChild = Ui.Find<DockPanel>(view, "panelGraph2D");
                var pesgo = Ui.Find<Pesgo>(view, "Pesgo1");
                Assert.True(Ui.Pump(() => pesgo.PeData.Subsets > 0));
                // The graphed spread is still one C100 and two short C105, entered at 2.00 each.
                // At 120 the end row is 100 × (20 − 2 × 15 − 2.00 + 2 × 2.00) = −800.
                Assert.Equal(-800, pesgo.PeData.Y[2, 99], 0);
                view.GetPositionListControl().DataSet.Legs.Last().SELECTED = false;
                // With the last leg (the short 105s) deselected, only the C100 remains: 100 × (20
                // − 2.00) = 1800.
                Assert.True(Ui.Pump(() => Math.Abs(pesgo.PeData.Y[2, 99] - 1800) < 1));
                // Deleting the row that was sent also deactivates the order bar, and the grid is
                // left empty.
                Ui.Click(positions, "Delete", 0, true);
                Assert.False(model.OrderSettings.Activate);
                Assert.Equal(0, positions.RowCount);
                analyzer.Close();
            }
        }

        [Fact]
        public void RealPositionsFollowTheSettingsAndCloseFillsTheOrderBar()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                Load(view, "TST");
                var grid = Ui.First<DataGridView>(view.GetRealPositionListControl());
                // The trade server lists three positions. Filtering by ACC2 leaves only the −50
                // share row.
                Assert.Equal(3, grid.RowCount);
                view.GetSettingsControl().DataSet.Settings[0].ShowRealPositionsForAccount = "ACC2";
                Assert.Equal(1, grid.RowCount);
                Assert.Equal(-50, grid["Quantity", 0].Value);
                Ui.Click(grid, "Close", 0, true);
                var order = (OrderInfo)Ui.Find<SpreadOrderControl>(view, "spreadOrderControl1").ViewModel.DataModel.Spread;
                Assert.Equal("ACC2", order.Account);
                // Close fills the bar for ACC2 with a single FLATPEND leg whose quantity is the
                // size of the −50 holding.
                Assert.Equal(Side.FLATPEND, order.Legs.Single().Side);
                Assert.Equal(50, order.Legs.Single().Quantity);
                analyzer.Close();
            }
        }

        [Fact]
        public void WorkspaceSaveLoadAndResetKeepPositionsSettingsAndPanels()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                var pesgo = AddCallFromMatrix(host, view);
                var graph = pesgo.PeFunction.GetRectGraph();
                // The lambda captures the variable graph, so reassigning it after the reload moves
                // the click to the new layout.
                Action clickNew = () => Ui.Raise(pesgo, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, graph.Right - 8, graph.Top + 8, 0));
                clickNew();
                var settings = view.GetSettingsControl().DataSet.Settings[0];
                var realPositions = Ui.Find<DockPanel>(view, "panelRealPositionsControl");
                var realPositionsItem = (BarCheckItem)Item(view, "Real Positions");
                // The width, the Gamma graph type, the one position and the visible Real Positions
                // panel are what Save records.
                Ui.First<DataGridView>(view.GetSpreadMatrixControl()).Columns["Strike"].Width = 140;
                settings.GraphType = (int)ChartTypeId.Gamma;
                Item(view, "Save").PerformClick();
                Ui.Click(Ui.Find<DataGridView>(view, "Positions"), "Delete", 0, true);
                settings.GraphType = (int)ChartTypeId.Rho;
                // A mouse down near the panel's top-right corner hides it, and its ribbon check
                // item clears.
                Ui.Raise(realPositions, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, realPositions.Width - 10, 10, 0));
                Assert.Equal(DockVisibility.Hidden, realPositions.Visibility);
                Assert.False(realPositionsItem.Checked);
                // Load Last Saved asks for confirmation, and the first button of that dialog is
                // clicked. It brings back the saved position, graph type and panel.
                Ui.AnswerDialog(Item(view, "Load Last Saved").PerformClick);
                Assert.Equal(1, view.GetPositionListControl().DataSet.Positions.Rows.Count);
                Assert.Equal((int)ChartTypeId.Gamma, view.GetSettingsControl().DataSet.Settings[0].GraphType);
                Assert.Equal(DockVisibility.Visible, realPositions.Visibility);
                Assert.True(realPositionsItem.Checked);
                // the restored slice keeps its color to itself: a new slice takes the next one
                graph = pesgo.PeFunction.GetRectGraph();
                clickNew();
                // After the new slice the table has three rows. Rows 1 and 2 must differ in the
                // color of column 0.
                Assert.Equal(3, pesgo.PeAnnotation.Table.Rows);
                Assert.NotEqual(pesgo.PeAnnotation.Table.Color[1, 0].ToArgb(), pesgo.PeAnnotation.Table.Color[2, 0].ToArgb());
                analyzer.Close();
                // A new analyzer in the same folder picks up the saved width of 140.
                // RestoreDefaultWorkspace returns it to 95, resets the graph type to ProfitLoss
                // and checks Real Positions again.
                analyzer = Start();
                view = analyzer.Form;
                Load(view, "TST");
                var matrix = Ui.First<DataGridView>(view.GetSpreadMatrixControl());
                Assert.Equal(140, matrix.Columns["Strike"].Width);
                Item(view, "Real Positions").PerformClick();
                view.RestoreDefaultWorkspace();
                Assert.Equal((int)ChartTypeId.ProfitLoss, view.GetSettingsControl().DataSet.Settings[0].GraphType);
                Assert.True(((BarCheckItem)Item(view, "Real Positions")).Checked);
                Assert.Equal(95, matrix.Columns["Strike"].Width);
                analyzer.Close();
            }
        }

        [Fact]
        public void HostExchangesStateAndSettings()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                var model = host.CreateModel();
                TestHost.Load(model, "TST");
                // The state comes from a separate model loaded with TST. Its real positions are
                // cleared, and a host position with one short monthly 95 put leg is added.
                var state = model.GetState();
                state.RealPositions.Clear();
                var position = state.Positions.NewPositionsRow();
                position.USYMBOL = "TST";
                position.DESCRIPTION = "Host position";
                state.Positions.Rows.Add(position);
                // Values follow the Legs table's column order, using the new position's ID as the
                // parent.
                state.Legs.Rows.Add(null, position.ID, TestHost.Symbol(false, 95, host.Monthly), -1, 2.5, true);
                analyzer.SetState(state);
                Assert.Equal("Test State Loaded for: TST", Ui.Find<Label>(view, "labelSymbolError").Text);
                Assert.Equal("Host position", analyzer.GetState().Positions.First().DESCRIPTION);
                Assert.Single(view.GetPositionListControl().GetSelectedVisibleSpreads(false));
                // Clearing RealPositions in the state does not empty the grid, which still shows
                // the three trade server rows.
                Assert.Equal(3, Ui.First<DataGridView>(view.GetRealPositionListControl()).RowCount);
                var settings = analyzer.GetSettings();
                settings.Settings[0].GraphType = (int)ChartTypeId.Vega;
                analyzer.SetSettings(settings);
                Assert.Equal((int)ChartTypeId.Vega, analyzer.GetSettings().Settings[0].GraphType);
                Ui.Find<DockPanel>(view, "panelContainer1").ActiveChild = Ui.Find<DockPanel>(view, "panelGraph2D");
                // The graph title follows the settings passed in through SetSettings once messages
                // are pumped.
                Ui.Pump(() => Ui.Find<Pesgo>(view, "Pesgo1").PeString.MainTitle == "Vega");
                Assert.Equal("Vega", Ui.Find<Pesgo>(view, "Pesgo1").PeString.MainTitle);
                analyzer.Close();
            }
        }

        /// <summary>
        /// These resolve from libc, so the tests that use them run only where that library exists.
        /// </summary>
        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        /// <summary>What the user32 stand-in prints on stderr while the action runs.</summary>
        private static string PostedMessages(Action action)
        {
            string file = Path.GetTempFileName();
            // Standard error (descriptor 2) is duplicated so it can be restored after the action.
            int saved = dup(2);
            using (var stream = new FileStream(file, FileMode.Open))
            {
                // Descriptor 2 is pointed at the temporary file while the action runs, then reset
                // from the saved copy.
                dup2(stream.SafeFileHandle.DangerousGetHandle().ToInt32(), 2);
                action();
                dup2(saved, 2);
            }
            return File.ReadAllText(file);
        }

        [Fact]
        public void HelpAndF1PostTheActivePanelsHelpIdToTheHost()
        {
            using (var host = new TestHost())
            {
                var analyzer = Start();
                var view = analyzer.Form;
                string posted = PostedMessages(() =>
                {
                    Item(view, "Help").PerformClick();
                    Ui.Raise(Ui.Find<SpreadOrderControl>(view, "spreadOrderControl1"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    Ui.Raise(view, "OnKeyDown", new KeyEventArgs(Keys.F1));
                });
                // Exactly two lines are expected, with the same handle and message code. The Help
                // item and F1 each post one message with different wParam values, and the mouse
                // down on the order bar posts nothing.
                Assert.Equal(new[] { "PostMessage hwnd=0x4242 msg=0x402 wParam=70000 lParam=0", "PostMessage hwnd=0x4242 msg=0x402 wParam=77000 lParam=0" },
                    posted.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                analyzer.Close();
            }
        }

        [Fact]
        public void UnhandledErrorShowsTheExceptionDialog()
        {
            // ShowException must both show a dialog containing the exception's message and throw.
            // The timer answers the modal dialog so the call can return and throw.
            string shown = Ui.AnswerDialog(() => Assert.ThrowsAny<Exception>(() => AnalyzerView.ShowException(new InvalidOperationException("Quote feed broke"))));
            Assert.Contains("Quote feed broke", shown);
        }
    }
}
