/*
 * Main analyzer window that ties a symbol lookup, option-chain matrix, theoretical and real
 * position lists, 2D and 3D payoff graphs, a settings panel and a docked order bar to one
 * AnalyzerModel. A symbol picked in the lookup goes to the model through loadSymbol, and the
 * model's LoadCompleted event then points every list at the new underlier, rebuilds the chain
 * matrix and subscribes market data. Position edits, price ticks, settings changes and a 30-second
 * timer all funnel into graphPosition, which asks the model for curves that come back through
 * GraphCompleted2D/3D and are drawn there. The positions dataset taken from positionListControl1
 * is shared by the lists, the ticker and the price reader. Workspace save and restore write and
 * read the dock layout, settings, positions and grid layouts as files under one folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using MarketDataEngine;
using PTAControls;
using PTAnalyzer.Dialogs;
using PTAnalyzer.Interops;
using PTAnalyzer.Properties;
using TradeStation;
using TradeStation.Domain.OX;
using SymbolLookup;
using TradeStation.MarketData.Interop;
using Enums = PTAControls.Enums;

namespace PTAnalyzer
{
    public partial class AnalyzerView : RibbonForm
    {   
        /// <summary>
        /// Relative to the process working directory, so the folder sits beside the working
        /// directory rather than inside it; each file below lives in this folder.
        /// </summary>
        protected const string PTAFolder                = @"..\OSPro";
        protected const string LayoutFile               = PTAFolder + @"\PTALayout.xml"; 
        protected const string SettingsFile             = PTAFolder + @"\PTASettings.xml"; 
        protected const string PositionsFile            = PTAFolder + @"\Positions.xml"; 
        protected const string SymbolsFile              = PTAFolder + @"\Symbols.xml"; 
        protected const string TheoPosLayoutFile        = PTAFolder + @"\TheoPosLayout.xml";
        protected const string ChainsLayoutFile         = PTAFolder + @"\ChainsLayout.xml";
        protected const string UndLayoutFile            = PTAFolder + @"\UndLayout.xml";
        protected const string RPosLayoutFile           = PTAFolder + @"\RPosLayout.xml";

        /// <summary>
        /// Shown by both the "Load Last Saved" and "Reset To Default" ribbon buttons before they
        /// replace the current window layout.
        /// </summary>
        protected const string ChangeLayoutMessage = "Warning, you are about to change the layout of windows in OptionStation Pro. This operation cannot be undone. Do you want to continue?";

    	/// <summary>
    	/// Model that owns loading, market data, pricing and order management; the view only
    	/// subscribes to its events and calls into it.
    	/// </summary>
    	public AnalyzerModel m_GAModel;

        /// <summary>
        /// Same dataset instance as positionListControl1.DataSet, handed to the ticker, chain
        /// matrix, real-positions list and price reader in the constructor so all of them see one
        /// set of rows.
        /// </summary>
        protected PositionsDataSet dataSet;

        /// <summary>
        /// Set at the end of Form1Load, whether or not initialization succeeded; the model's load
        /// handlers ignore their events until it is true.
        /// </summary>
        protected bool m_bFormLoaded = false;

        static Color DefaultNowColor = Color.White;
        static Color DefaultExpirationColor = Color.LightGreen;
        static Color[] DefaultExtraSubsetColors = new Color[5]{
                    Color.Green, 
                    Color.Yellow, 
                    Color.Magenta, 
                    Color.LightCoral, 
                    Color.LightCyan};

        /// <summary>
        /// Indices into the 3D chart's custom popup menu; slot 1 between Animate and Maximize holds
        /// a separator, which is why the values skip by two.
        /// </summary>
        private enum Graph3DCustomMenuOption
        {
            eGraph3DCustomMenuAnimate = 0,
            eGraph3DCustomMenuMaximize = 2,
            eGraph3DCustomMenuExport = 4
        };

        /// <summary>
        /// Indices into the 2D chart's custom popup menu, laid out like the 3D menu with a
        /// separator in slot 1.
        /// </summary>
        private enum GraphCustomMenuOption
        {
            eGraphUndoZoom = 0,
            eGraphMaximize = 2,
            eGraphExport = 4,
        };

        /// <summary>
        /// Streams "Last" prices for the current underlier only; GaModelLoadCompleted and
        /// m_GAModel_TestStateLoaded clear its symbols before adding the new one.
        /// </summary>
        private MarketDataReader _reader;
        /// <summary>
        /// Holds the designer dock layout saved in Form1Load before any saved workspace is applied,
        /// so RestoreDefaultWorkspace can return to it.
        /// </summary>
        private MemoryStream m_streamDefaultLayout;

        //to fix a problem where this event was fired when parent form properties changed
        bool m_bDisbleToolBarEvent = false;

        /// <summary>
        /// Market data provider shared with the symbol lookup and the model; it stays null when
        /// construction throws in the constructor.
        /// </summary>
        TradeStation.MarketData.Interop.CALMarketDataProvider mdp2;

        /// <summary>
        /// Target for help requests posted from F1 and the Help button; zero until SetWindowHandle
        /// is called.
        /// </summary>
        IntPtr _windowHandle = IntPtr.Zero;
        private const int WM_USER = 0x400;
        /// <summary>
        /// Custom window message carrying the active panel's ActivePanelEnum value as wParam.
        /// </summary>
        private const int DX_CUSTOMHELP = WM_USER + 2;

        /// <summary>
        /// Property identifiers passed to PEvsetW in set3DGraphData to hand the X, Y and Z arrays
        /// to the 3D chart in one call each.
        /// </summary>
        private const int PEP_faXDATAPOINTS = 2135;
        private const int PEP_faYDATAPOINTS = 2140;
        private const int PEP_faZDATAPOINTS = 2900;

        /// <summary>
        /// Panel last reported by the dock manager, the underlier panel or the order bar; sent as
        /// the help context.
        /// </summary>
        private ActivePanelEnum _activePanelEnum;
        /// <summary>
        /// True while SetPanelsState syncs the View check items, so CheckedChanged ignores the
        /// changes it causes.
        /// </summary>
        private bool _bRefreshingState;


        /// <summary>
        /// Help context ids, one per panel, posted as wParam with DX_CUSTOMHELP; None means no
        /// panel has been focused yet.
        /// </summary>
        private enum ActivePanelEnum
        {
            None            = 0,
            Underlier       = 70000,
            Spread          = 71000,
            TwoDGraph       = 72000,
            ThreeDGraph     = 73000,
            Settings        = 74000,
            RealPosition    = 75000,
            Theoretical     = 76000,
            OrderBar        = 77000,
        };

    	/// <summary>
    	/// Builds the designer controls, restores the saved window position, then wires every
    	/// control and model event; nothing is loaded or graphed until Form1Load runs.
    	/// </summary>
    	public AnalyzerView(AnalyzerModel m)
    	{
    		m_GAModel = m;

            InitializeComponent();

            // Applied right after InitializeComponent so the saved bounds replace the designer
            // size before the form is shown.
            PositionFromString(AppSettings.Default.WindowPosition, this);
            // Closing any of these panels through the dock manager resyncs the ribbon View check
            // items.
            panelSettings.ClosedPanel += PanelClosed;
            panelSpreadMtx.ClosedPanel += PanelClosed;
            panelGraph2D.ClosedPanel += PanelClosed;
            panelGraph3D.ClosedPanel += PanelClosed;
            panelPositionsControl.ClosedPanel += PanelClosed;
            panelRealPositionsControl.ClosedPanel += PanelClosed;
            
            // A failure here is only reported; mdp2 stays null and is still passed on below.
            try
            {
                mdp2 = new TradeStation.MarketData.Interop.CALMarketDataProvider("", "", false);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error in MarketData.dll: " + e.Message);
            }

            // Created up front so later saves into the folder do not fail on a missing directory.
            if (!Directory.Exists(PTAFolder))
            {
                Directory.CreateDirectory(PTAFolder);
            }

    		symbolLookupControl1.MarketDataProvider = mdp2;
    	    symbolLookupControl1.SymbolsFile = SymbolsFile;

            m_streamDefaultLayout = new MemoryStream();

            ribbonControl1.SizeChanged += ribbonControl1_SizeChanged;
            symbolLookupControl1.NewSymbol += symbolLookupControl1_NewSymbol;

            // The position list owns the dataset; the other controls below receive this same
            // instance.
            dataSet = positionListControl1.DataSet;
            
            underlierTickerControl1.DataSet = dataSet;
            spreadsMartixControl1.DataSet = dataSet;

            spreadsMartixControl1.SpreadClick += new SpreadsMartixControl.SpreadClickEventHandler(SpreadsMartixControl1SpreadClick);
            
            positionListControl1.CanSelectLegs = true;
            positionListControl1.PositionListDataChanged += new PositionListControl.PositionListDataChangeEventHandler(PositionListControl1PositionListDataChanged);            
            // Removing before adding keeps exactly one subscription even if the handler was
            // attached already.
            positionListControl1.OnSendOrder -= new PositionListControl.PositionListSendOrderEventHandler(positionListControl1_OnSendOrder);
            positionListControl1.OnSendOrder += new PositionListControl.PositionListSendOrderEventHandler(positionListControl1_OnSendOrder);
            positionListControl1.OnDeleteRow -= new PositionListControl.PositionListDeleteRow(positionListControl1_OnDeleteRow);
            positionListControl1.OnDeleteRow += new PositionListControl.PositionListDeleteRow(positionListControl1_OnDeleteRow);

            realPositionsListControl1.DataSet = dataSet;
            realPositionsListControl1.RealPositionListDataChanged += new RealPositionsListControl.RealPositionListDataChangeEventHandler(RealPositionsListControl1RealPositionListDataChanged);
            // Real-position order requests go through the same handler as theoretical ones, so
            // both feed the one order bar.
            realPositionsListControl1.OnSendOrder += new PositionListControl.PositionListSendOrderEventHandler(positionListControl1_OnSendOrder);

            // Reader is bound to the Underliers table and asked only for the "Last" field, which
            // _reader_DataTick reads back.
            _reader = new MarketDataReader(dataSet.Underliers);
            _reader.AddField("Last");
            _reader.DataTick += _reader_DataTick;

    		// These four model events drive symbol loading and graph drawing; their handlers run
    		// their work only once m_bFormLoaded is set.
    		m_GAModel.LoadCompleted += GaModelLoadCompleted;
            m_GAModel.TestStateLoaded += m_GAModel_TestStateLoaded;
            m_GAModel.GraphCompleted2D += m_GAModel_GraphCompleted2D;
            m_GAModel.GraphCompleted3D += m_GAModel_GraphCompleted3D;
        }

        /// <summary>
        /// Manages price slices drawn on the 2D chart; its state is persisted in the settings as
        /// bytes by SaveWorkspace and read back by RestoreWorkspace.
        /// </summary>
        private GraphSlicesHandler gsh = new GraphSlicesHandler() ;
        /// <summary>
        /// Draws the probability subset and date lines onto the 2D chart when ShowProbabilityCone
        /// is on.
        /// </summary>
        private ProbabilityCone pcone = new ProbabilityCone() ;

        /// <summary>
        /// Clears the order bar only when the deleted row is the one loaded in it: a leg is matched
        /// against OrderBarLegId, a spread against OrderBarSpreadId; any other deletion leaves the
        /// bar as is.
        /// </summary>
        void positionListControl1_OnDeleteRow(object sender, DeleteRowEventArg orderEvent)
        {
            const bool isLeg = true;
            if ((orderEvent.IsLeg != isLeg && orderEvent.Id != positionListControl1.OrderBarSpreadId) || (orderEvent.IsLeg == isLeg && orderEvent.Id != positionListControl1.OrderBarLegId) )
                return;
            
            EnableOrderBar(false);
        }

        #region Form load / close

        /// <summary>
        /// Runs the startup sequence in a fixed order: model initialization, chart setup, default
        /// layout capture, workspace restore, then settings applied to the engine and the order bar
        /// prepared.
        /// </summary>
        private void Form1Load(object sender, EventArgs e)
        {
            try
            {
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);
                Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadException);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }

            try
            {
                // The model gets the provider, the settings dataset, the shared positions dataset
                // and the test dataset, and must be initialized before its Engine and OrderManager
                // are used below.
                m_GAModel.Initialize(mdp2, settingsControl1.DataSet, dataSet, positionListControl1.TestDataSet);
                m_GAModel.Engine.ConnectionStatus += Engine_ConnectionStatus;
                // Shows the current status immediately, since the event only reports later
                // changes.
                setConnectionStatus(m_GAModel.Engine.CurrentConnectionStatus);
                Initialize2DGraph();
                gsh.OnSliceXMoved += gsh_OnSliceXMoved ;
                gsh.OnNewSlice += gsh_OnNewSlice ;
                gsh.OnPriceChanged += gsh_OnPriceChanged ;
                // Slice handler and probability cone both attach to the same 2D chart.
                gsh.Attach(Pesgo1) ;
                gsh.ShowLabels = true ;
                pcone.Attach(Pesgo1) ;
                
                initialize3DGraph();
                Pe3do1.PeUserInterface.Scrollbar.ViewingHeight = 180;
                Pe3do1.PeUserInterface.Scrollbar.DegreeOfRotation = 30;
                Pesgo1.PeFunction.ReinitializeResetImage();
                Pe3do1.PeFunction.ReinitializeResetImage();

                // Fills the type combo: names containing "Spread" are left out, except that "Ratio
                // Spread 1x2" adds the entry "Ratio/Back". For example {"Vertical Spread",
                // "Butterfly", "Ratio Spread 1x2"} yields "Butterfly" and "Ratio/Back".
                foreach (string spread in positionListControl1.GetSupportedSpreads())
                {
                    if (spread == "Ratio Spread 1x2")
                        cbSpreadType.Items.Add("Ratio/Back") ;
                    if( !spread.Contains("Spread"))
                        cbSpreadType.Items.Add(spread) ;
                }

                Pesgo1.VisibleChanged += Pesgo1_VisibleChanged;
                Pesgo1.PeCustomMenu += Pesgo1_PeCustomMenu;
                Pe3do1.VisibleChanged += Pe3do1_VisibleChanged;
                Pe3do1.PeCustomMenu += Pe3do1_PeCustomMenu;
                Pe3do1.PeCustomGridNumber += Pe3do1_PeCustomGridNumber;
                // Captured before RestoreWorkspace so the stream holds the designer layout, not
                // the user's saved one; RestoreDefaultWorkspace replays it.
                dockManager1.SaveLayoutToStream(m_streamDefaultLayout);

                RestoreWorkspace();
                // Syncs the View check items with whatever visibility the restored layout gave
                // each panel.
                SetPanelsState();
                settingsControl1.InitRealtimeData(dataSet);

                m_GAModel.OrderManager.OnResetServer += OnResetTradeServer;
                settingsControl1.SettingsChanged += settingsControl1_SettingsChanged;
                // A null column means every setting is pushed to the engine and filters at once.
                settingsControl1_SettingsChanged(settingsControl1, null);
                // Setting SelectedItem raises cbSpreadType_SelectedIndexChanged, which writes the
                // text back into the settings and rebuilds the matrix when a symbol is loaded.
                cbSpreadType.SelectedItem = settingsControl1.DataSet.Settings[0].CurrentSpreadType;
                
                if (m_GAModel.IsLoaded)
                    initSpreadMatrix();

                ribbonControl1.Minimized = true;

                // The order bar starts in option-spread mode with default route, duration, account
                // and a Limit type.
                SetDefaultsForOrder(spreadOrderControl1.ViewModel.DataModel.Spread, AssetType.OptionSpread);
                InitOrderBar(AssetType.OptionSpread);
                barStaticItemMessage.Caption = m_GAModel.OrderManager.LastMessage.HasValue ? m_GAModel.OrderManager.LastMessage.Value : "";
                m_GAModel.OrderManager.LastMessage.PropertyChanged += LastMessagePropertyChanged;

                Customize2DChartMenu();
            }
            catch (Exception ex)
            {
                // On any startup failure the symbol lookup is disabled so no symbol can be loaded,
                // and the reason is shown in red on the status bar.
                symbolLookupControl1.Enabled = false;
                barStaticItem1.Caption = string.Format("INITIALIZATION FAILED! {0}",ex.Message);
                barStaticItem1.Appearance.ForeColor = Color.Red;
                ShowException(ex);
            }
            m_bFormLoaded = true;
        }

        /// <summary>
        /// After the trade server resets, default accounts are reapplied to the position rows.
        /// </summary>
        private void OnResetTradeServer(object sender, EventArgs args)
        {
            settingsControl1.SetDefaultAccounts(GetPositionListControl().DataSet);
        }

        /// <summary>
        /// Also subscribes the order bar's layout click, so it runs once per call; each extra call
        /// adds another subscription.
        /// </summary>
        public void SetWindowHandle(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
            spreadOrderControl1.LayoutClicked += OrderBarLayoutClick;
        }

        /// <summary>
        /// Regraphs on each tick; the designer sets the interval to 30000 ms, and the timer runs
        /// only between a successful load and the next load.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            graphPosition();
        }

        #endregion

        #region Public methods

        public PositionListControl GetPositionListControl()
        {
            return positionListControl1;
        }

        public RealPositionsListControl GetRealPositionListControl()
        {
            return realPositionsListControl1;
        }

        public UnderlierTickerControl GetUnderlierTickerControl()
        {
            return underlierTickerControl1;
        }

        public SpreadsMartixControl GetSpreadMatrixControl()
        {
            return spreadsMartixControl1;
        }

        public SettingsControl GetSettingsControl()
        {
            return settingsControl1;
        }
        #endregion

        #region RibbonControll

        /// <summary>
        /// Stretches the docking host to the full client width and to the gap between the underlier
        /// panel and the status bar. Example: underlier panel bottom 189 and status bar top 752
        /// give a height of 563.
        /// </summary>
        private void sizeDockingHostControl()
        {
            dockingHostControl1.Top = panelUnderlying.Bottom;
            dockingHostControl1.Left = 0;
            dockingHostControl1.Width = ClientSize.Width;
            dockingHostControl1.Height = ribbonStatusBar1.Top - dockingHostControl1.Top;
        }

        /// <summary>
        /// When the ribbon collapses or expands, the underlier panel moves to just below it and the
        /// docking host is resized to match.
        /// </summary>
        private void ribbonControl1_SizeChanged(object sender, EventArgs e)
        {
            RibbonControl ribbonCtrl = sender as RibbonControl;
            if (ribbonCtrl == null)
                return;
            panelUnderlying.Top = ribbonCtrl.Size.Height;
            sizeDockingHostControl();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Current symbol first, then every symbol in the theoretical positions, with duplicates
        /// removed; empty when no symbol is loaded.
        /// </summary>
        private string[] GetPrioritySymbolsToSubscribe()
        {
            List<string> symbols = new List<string>();
            if (m_GAModel.IsLoaded)
            {
                symbols.Add(m_GAModel.CurrentSymbol);
                symbols.AddRange(positionListControl1.GetAllSymbols());
            }
            return symbols.Distinct().ToArray();
        }

        /// <summary>
        /// Empty input is ignored. The graph timer is stopped so it does not regraph stale data
        /// while loading; GaModelLoadCompleted restarts it on success. The symbol is upper-cased
        /// before the model sees it.
        /// </summary>
        private void loadSymbol(string symbol)
        {
            if (symbol.Length == 0)
                return;
            timer1.Enabled = false;
            labelSymbolError.ForeColor = Color.White;
            labelSymbolError.Text = "Loading...";
            barStaticItem1.Caption = "";

            m_GAModel.LoadAsset(symbol.ToUpper());
        }

    	private void symbolLookupControl1_NewSymbol(object sender, SymbolLookupControl.NewSymbolEventArgs e)
    	{
    		loadSymbol(e.Symbol);
    	}

        /// <summary>
        /// Finishes a symbol load: on error or cancel only the label is updated and the timer stays
        /// off; on success every control is pointed at the new underlier, data is resubscribed, the
        /// graphs are redrawn and the timer restarts.
        /// </summary>
        private void GaModelLoadCompleted(AnalyzerModel.LoadCompletedEventArgs e)
        {
            if (m_bFormLoaded)
            {
                if (e.Error != null)
                {
                    labelSymbolError.ForeColor = Color.Red;
                    labelSymbolError.Text = e.Error;
                    barStaticItem1.Caption = e.Error;
                    return;
                }
                else if (e.Cancelled)
                {
                    labelSymbolError.Text = "Cancelled";
                    return;
                }
                else
                    labelSymbolError.Text = e.Description;
                    
                positionListControl1.SetUnderlier(e.Symbol);
                realPositionsListControl1.SetUnderlier(e.Symbol);
                underlierTickerControl1.SetUnderlier(e.Symbol);
                // The reader follows one underlier at a time, so old symbols are dropped before
                // the new one is added.
                _reader.RemoveAllSymbols();
                _reader.AddSymbol(e.Symbol);
                initSpreadMatrix();

                m_GAModel.SubscribeChain(GetPrioritySymbolsToSubscribe());
                // Clears any zoom left from the previous symbol so the new curve is seen in full.
                Pesgo1.PeFunction.UndoZoom();
                graphPosition();
                timer1.Enabled = true;

                // Removing then adding keeps one subscription per event although this runs on
                // every successful load.
                spreadOrderControl1.ViewModel.DataModel.PlaceOrder -= OrderBarPlaceOrder;
                spreadOrderControl1.ViewModel.DataModel.PlaceOrder += OrderBarPlaceOrder;
                spreadOrderControl1.ViewModel.DataModel.ClearOrder -= DataModelClearOrder;
                spreadOrderControl1.ViewModel.DataModel.ClearOrder += DataModelClearOrder;
            }
        }

        /// <summary>
        /// Points the controls at the test symbol like a normal load but leaves the graph timer
        /// off, so graphs update only from events.
        /// </summary>
        void m_GAModel_TestStateLoaded(AnalyzerModel.LoadCompletedEventArgs e)
        {
            if (m_bFormLoaded)
            {
                timer1.Enabled = false;
                positionListControl1.SetUnderlier(e.Symbol);
                realPositionsListControl1.SetUnderlier(e.Symbol);
                underlierTickerControl1.SetUnderlier(e.Symbol);
                _reader.RemoveAllSymbols();
                _reader.AddSymbol(e.Symbol);
                initSpreadMatrix();
                graphPosition();
                labelSymbolError.Text = "Test State Loaded for: " + e.Symbol;
            }
        }
                
        #endregion
        #region Mouse Event Handlers <spreadsMartixHandler>

        /// <summary>
        /// Clearing the order in the bar deactivates it and resets its links to the position lists.
        /// </summary>
        private void DataModelClearOrder(object sender, OrderEntryControls.ISpreadInfo spread)
        {
            EnableOrderBar(false);
        }

        /// <summary>
        /// Sends the order shown in the bar. Any message from InitOrder or SendOrder, or from an
        /// exception, is shown and keeps the bar filled; an empty message means success and the bar
        /// is cleared.
        /// </summary>
        private void OrderBarPlaceOrder(object sender, OrderEntryControls.ISpreadInfo spread)
        {
            PTAControls.OrderInfo oi = (PTAControls.OrderInfo)spread;
            if (m_GAModel.OrderManager == null || oi == null)
                return;

            string message;
            try 
            {
                m_GAModel.OrderManager.InitOrder(oi);

                // Orders that fall outside the regular session need the user's consent; answering
                // No returns with the bar left as it was.
                if (m_GAModel.OrderManager.IsOrderForNextSesson())
                {
                    var res = MessageBox.Show("You are placing a GTC/GTD order outside of the regular session. Click Yes if you want " +
                                              "to make the order available for the next regular session.",
                                              "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (res == DialogResult.No)
                        return;
                }

                m_GAModel.OrderManager.SendOrder(out message);
             }
            catch (Exception ex) 
            {
                message = ex.Message;
            }

            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(this, message);
                return;
            }
            EnableOrderBar(false);
        }

        /// <summary>
        /// Deactivating stops the live price calculator of the loaded order, zeroes its bid, ask
        /// and mid, and sets the order-bar ids in both position lists back to -1, meaning no row is
        /// linked; activating only flips Activate.
        /// </summary>
        private void EnableOrderBar(bool bEnable)
        {
            if (!bEnable)
            {
                var orderInfo = spreadOrderControl1.ViewModel.DataModel.Spread as PTAControls.OrderInfo;
                if (orderInfo != null)
                    orderInfo.DataCalculator.Stop();
                spreadOrderControl1.ViewModel.DataModel.Spread.Bid = 0;
                spreadOrderControl1.ViewModel.DataModel.Spread.Ask = 0;
                spreadOrderControl1.ViewModel.DataModel.Spread.Mid = 0;
                positionListControl1.OrderBarSpreadId = -1;
                positionListControl1.OrderBarLegId = -1;
                realPositionsListControl1.OrderBarLegId = -1;
            }
            spreadOrderControl1.ViewModel.DataModel.OrderSettings.Activate = bEnable;
        }

        #endregion
        #region LastMessagePropertyChanged
        /// <summary>
        /// Mirrors the order manager's latest message into the status bar, or blank when it has no
        /// value.
        /// </summary>
        private void LastMessagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            barStaticItemMessage.Caption = m_GAModel.OrderManager.LastMessage.HasValue ? m_GAModel.OrderManager.LastMessage.Value : "";
        }
        #endregion

        #region Engine_ConnectionStatus
        void Engine_ConnectionStatus(object sender, TradeStation.MarketData.Interop.CAL.ConnectionStatus status)
        {
            setConnectionStatus(status);
        }
        #endregion

        #region _reader_DataTick
        /// <summary>
        /// Ticks without a "Last" value, or where it is not a double, are dropped; otherwise the
        /// price updates the matrix, the model, the graphs and the slice handler.
        /// </summary>
        void _reader_DataTick(DataTickEventArgs e)
        {
            NVP last;
            if (!e.Values.TryGetValue("Last", out last))
                return;
            if (!(last.Value is double))
                return;
            spreadsMartixControl1.UnderlyingPrice = (double)last.Value;
            m_GAModel.CurrentLast.Assign(last);
            graphPosition();
            gsh.PriceTick((double)last.Value) ;
        }
        #endregion

        #region setConnectionStatus
        /// <summary>
        /// Maps each connection state to a caption and color: only Connected is green and
        /// Connecting white, the listed failure states are light coral, and any state not listed
        /// leaves the caption unchanged.
        /// </summary>
        private void setConnectionStatus(TradeStation.MarketData.Interop.CAL.ConnectionStatus status)
        {
            switch (status)
            {
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Aborted:
                   barStaticItem2.Caption = "Connection Aborted";
                   barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                   break;

                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Connected:
                   barStaticItem2.Caption = "Online" ;
                   barStaticItem2.Appearance.ForeColor = Color.LightGreen;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Connecting:
                   barStaticItem2.Caption = "Connecting...";
                   barStaticItem2.Appearance.ForeColor = Color.White;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.ExitingForUpgrade:
                   barStaticItem2.Caption = "Connection Exited For Upgrade";
                   barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.InsufficentDiskSpace:
                   barStaticItem2.Caption = "No Disk Space";
                   barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Offline:
                   barStaticItem2.Caption = "Offline";
                   barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Resetting:
                   barStaticItem2.Caption = "Connection Reset";
                   barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                   break;
 
                case TradeStation.MarketData.Interop.CAL.ConnectionStatus.Unknown:
                    barStaticItem2.Caption = "Connection Unknown";
                    barStaticItem2.Appearance.ForeColor = Color.LightCoral;
                    break;
            }

        }
        #endregion

        #region Exception Handlers <general exception handler>
        /// <summary>
        /// Shows the exception in a modal dialog, then passes the current exception pointers to the
        /// native recorder; the dialog blocks until closed before recording happens.
        /// </summary>
        public static void ShowException(Exception e)
        {
            ExceptionDialog exDlg = new ExceptionDialog();
            exDlg.SetException(e);
            exDlg.ShowDialog();    

            IntPtr exceptionPointers = Marshal.GetExceptionPointers();
            NativeInterops.TSRecordExceptionInfoEx(exceptionPointers, false);
        }
        #endregion

        #region Exception Handlers <application thread exception>
        private static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ShowException(e.Exception);
        }
        #endregion

        #region Exception Handlers <current domain unhandled exception>
        /// <summary>
        /// The exception object is cast directly to Exception; a null result is skipped.
        /// </summary>
        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            if (ex != null)
                ShowException(ex);
        }

        #endregion

        #region Events from controls
        #region RealPositionsListControl1RealPositionListDataChanged
        void RealPositionsListControl1RealPositionListDataChanged(object sender, DataColumnChangeEventArgs e)
        {
            graphPosition();
        }
        #endregion
        #region positionListControl1_OnSendOrder

        /// <summary>
        /// Loads an order from either position list into the order bar. The account falls back to
        /// the current one; without an order manager the event is left unhandled; an InitOrder
        /// failure is shown and Handeled is set false.
        /// </summary>
        void positionListControl1_OnSendOrder(object sender, SendOrderEventArg oi)
        {
            string message = "";
            // Any order already in the bar is cleared first, so its price calculator is stopped
            // before the new one is loaded.
            EnableOrderBar(false);
            if (string.IsNullOrEmpty(oi.Order.Account))
                oi.Order.Account = m_GAModel.CurrentAccount;
            if (m_GAModel.OrderManager == null)
                return;
            try
            {
                m_GAModel.OrderManager.InitOrder(oi.Order);
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            if (!string.IsNullOrEmpty(message))
            {
                oi.Handeled = false;
                MessageBox.Show(this, message);
                return;
            }

            PopulateOrder(oi.Order);
            oi.Handeled = true;
        }
        #endregion
        #endregion

        #region AnalyzerView_FormClosing
        // ReSharper disable InconsistentNaming
        private void AnalyzerView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Workspace files are saved only when Save on Exit is on, but the window position is
            // stored every time.
            if (settingsControl1.DataSet.Settings[0].WorkspaceSaveOnExit)
                SaveWorkspace(); 
            AppSettings.Default.WindowPosition = PositionToString(this);
            AppSettings.Default.Save();
        }
        #endregion

        #region initSpreadMatrix

        /// <summary>
        /// Rebuilds the chain matrix for the current symbol and spread type; it does nothing when
        /// no type is chosen or the symbol has no underlier row, and keeps the old contents when
        /// the query returns null.
        /// </summary>
        void initSpreadMatrix()
        {
            string displayType = settingsControl1.DataSet.Settings[0].CurrentSpreadType;
            if (displayType.Length == 0)
                return;

            PositionsDataSet.UnderliersRow underlier =
                dataSet.GetUnderlierBySymbol(m_GAModel.CurrentSymbol);
            if (underlier == null)
                return;

            // Weekly and quarterly expirations are included according to the two settings flags.
            IEnumerable<TwoSpreadsContainer> container = positionListControl1.QuerySpreads(displayType, 
                                            m_GAModel.CurrentSymbol, 
                                            settingsControl1.DataSet.Settings[0].ShowWeekleys,
                                            settingsControl1.DataSet.Settings[0].ShowQuarterlys);
            if (container != null)
                spreadsMartixControl1.SetSpreads(container);
        }

        /// <summary>
        /// The combo text becomes the stored spread type, so it is saved with the settings and used
        /// by initSpreadMatrix.
        /// </summary>
        private void cbSpreadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            settingsControl1.DataSet.Settings[0].CurrentSpreadType = cbSpreadType.Text;
            if (m_GAModel.IsLoaded)
                initSpreadMatrix();
        }
        #endregion

        #region SpreadsMartixControl1SpreadClick
        /// <summary>
        /// A matrix click is ignored while no spread type is selected; otherwise the clicked spread
        /// is loaded into the theoretical list and graphed.
        /// </summary>
        void SpreadsMartixControl1SpreadClick(object sender, SpreadsMartixControl.SpreadClickEventArgs e)
        {
            string displayType = cbSpreadType.Text;
            if (displayType.Length == 0)
                return;
            positionListControl1.SetSpread(e.Spread);
            graphPosition();
        }
        #endregion
        #region PositionListControl1PositionListDataChanged
        void PositionListControl1PositionListDataChanged(object sender, DataColumnChangeEventArgs e)
        {
            graphPosition();
        }
        #endregion
        #region settingsControl1_SettingsChanged
        /// <summary>
        /// Applies settings to filters and the pricing engine; col is the changed column, or null
        /// to apply everything. Every call ends by regraphing.
        /// </summary>
        void settingsControl1_SettingsChanged(object sender, DataColumn col)
        {
            // The guard stops the ribbon check item's change handler from writing the same value
            // back into the settings.
            if (col == null && !m_bDisbleToolBarEvent)
            {
                m_bDisbleToolBarEvent = true;
                barCheckItemSaveOnExit.Checked = settingsControl1.DataSet.Settings[0].WorkspaceSaveOnExit;
                m_bDisbleToolBarEvent = false;
            }
            
            // A null account filter is skipped, so the real-positions list keeps its current
            // filter.
            if (!settingsControl1.DataSet.Settings[0].IsShowRealPositionsForAccountNull())
                if (col == null || col == settingsControl1.DataSet.Settings.ShowRealPositionsForAccountColumn)
                    realPositionsListControl1.SetAccountFilter(settingsControl1.DataSet.Settings[0].ShowRealPositionsForAccount);
            if (col == null || col == settingsControl1.DataSet.Settings.ShowFlatRealPositionsColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsShowFlatRealPositionsNull())
                    realPositionsListControl1.SetFlatFilter(settingsControl1.DataSet.Settings[0].ShowFlatRealPositions);
            }

            // Weekly and quarterly changes rebuild the matrix only when that column itself
            // changed, not on the null full refresh.
            if (col == settingsControl1.DataSet.Settings.ShowWeekleysColumn || col == settingsControl1.DataSet.Settings.ShowQuarterlysColumn)
            {
                initSpreadMatrix();
            }
            
            if (col == null || col == settingsControl1.DataSet.Settings.ProximityOnStrikesColumn)
            {
                // A proximity change is applied only when it differs from the engine's value, and
                // then reloads the current symbol, because the loaded strikes depend on it.
                if (!settingsControl1.DataSet.Settings[0].IsProximityOnStrikesNull() &&
                    m_GAModel.Engine.ProximityOnStrikes != settingsControl1.DataSet.Settings[0].ProximityOnStrikes)
                {
                    m_GAModel.Engine.ProximityOnStrikes = settingsControl1.DataSet.Settings[0].ProximityOnStrikes;
                    if (m_GAModel.IsLoaded)
                        loadSymbol(m_GAModel.CurrentSymbol);
                }
            }
            if (col == null || col == settingsControl1.DataSet.Settings.ProximityOnExpirationsColumn)
            {
                // Same as strikes: a different number of expirations reloads the loaded symbol.
                if (!settingsControl1.DataSet.Settings[0].IsProximityOnExpirationsNull() &&
                    m_GAModel.Engine.NumExpirations != settingsControl1.DataSet.Settings[0].ProximityOnExpirations)
                {
                    m_GAModel.Engine.NumExpirations = settingsControl1.DataSet.Settings[0].ProximityOnExpirations;
                    if (m_GAModel.IsLoaded)
                        loadSymbol(m_GAModel.CurrentSymbol);
                }
            }
            if (col == null || col == settingsControl1.DataSet.Settings.PricingModelColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsPricingModelNull())
                    m_GAModel.Engine.Model = (PTAControls.PricingModelId)settingsControl1.DataSet.Settings[0].PricingModel;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.InterestRateFixedValueColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsInterestRateFixedValueNull())
                    m_GAModel.Engine.InterestRate = settingsControl1.DataSet.Settings[0].InterestRateFixedValue;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.UpdateRateColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsUpdateRateNull())
                    m_GAModel.Engine.TimerInterval = settingsControl1.DataSet.Settings[0].UpdateRate;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.GraphTypeColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsGraphTypeNull())
                    m_GAModel.Engine.GraphCalculator.GraphType = (PTAControls.ChartTypeId)settingsControl1.DataSet.Settings[0].GraphType;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.OptVolatilityTypeColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsOptVolatilityTypeNull())
                    m_GAModel.Engine.GraphCalculator.OptionVolatilityType = (PTAControls.OptionVolatilityTypeId)settingsControl1.DataSet.Settings[0].OptVolatilityType;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.OptVolatilityFixedValueColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsOptVolatilityFixedValueNull())
                    m_GAModel.Engine.GraphCalculator.FixedVolatilityValue = settingsControl1.DataSet.Settings[0].OptVolatilityFixedValue;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.OptVolatilityTrimValueColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsOptVolatilityTrimValueNull())
                    m_GAModel.Engine.GraphCalculator.TrimVolatilityPercent = settingsControl1.DataSet.Settings[0].OptVolatilityTrimValue;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.XShiftColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsXShiftNull())
                    m_GAModel.Engine.GraphCalculator.XShiftPercent = settingsControl1.DataSet.Settings[0].XShift;
            }
            if (col == null || col == settingsControl1.DataSet.Settings.XZoomColumn)
            {
                if (!settingsControl1.DataSet.Settings[0].IsXZoomNull())
                    m_GAModel.Engine.GraphCalculator.XZoomPercent = settingsControl1.DataSet.Settings[0].XZoom;
            }

            graphPosition();
        }
        #endregion

        #region gsh_OnPriceChanged
        /// <summary>
        /// Recomputes a pinned slice at the price the user set, for the spreads now graphed and the
        /// current time, and updates that slice by index.
        /// </summary>
        void gsh_OnPriceChanged(object sender, GraphSlicesHandler.OnPriceChangedEventArgs e)
        {
            SliceData slice = new SliceData();
            slice.uprice = e.Price ;

            PTAControls.Spread[] spreads = getSpreadsToGraph();
            m_GAModel.CalculatePriceSlice(spreads, slice, DateTime.Now) ;
            gsh.UpdateSlice(e.Index, slice);
        }
        #endregion

        #region gsh_OnNewSlice
        void gsh_OnNewSlice(object sender)
        {
            gsh.AddPinnedSlice() ;
        }
        #endregion

        #region gsh_OnSliceXMoved
        /// <summary>
        /// Same as a price change, but the price comes from where the slice line was dragged on the
        /// X axis.
        /// </summary>
        void gsh_OnSliceXMoved(object sender, GraphSlicesHandler.OnSliceXMovedEventArgs e)
        {
            SliceData slice = new SliceData();
            slice.uprice = e.XGraph;
            PTAControls.Spread[] spreads = getSpreadsToGraph();
            m_GAModel.CalculatePriceSlice(spreads, slice, DateTime.Now);
            gsh.UpdateSlice(e.Index, slice);
        }
        #endregion

        #region Save/Restore Workspace
        /// <summary>
        /// Writes the dock layout, settings, positions and each grid layout to the workspace
        /// folder. The first exception stops the remaining files and is reported on the status bar.
        /// </summary>
        public void SaveWorkspace()
        {
           try
           {
               if (!Directory.Exists(PTAFolder))
               {
                   Directory.CreateDirectory(PTAFolder);
               }

            dockManager1.SaveLayoutToXml(LayoutFile);
            MemoryStream stream = new MemoryStream();
            // Slice state is copied into the settings row before SaveSettings so it is written
            // with the settings file; it is left unchanged when ToStream returns false.
            if (gsh.ToStream(stream))
                settingsControl1.DataSet.Settings[0].SliceHandlerState = stream.ToArray();
            settingsControl1.SaveSettings(SettingsFile);
            positionListControl1.SavePositions(PositionsFile);
            realPositionsListControl1.SaveLayout(RPosLayoutFile);
            underlierTickerControl1.SaveLayout(UndLayoutFile);
            positionListControl1.SaveLayout(TheoPosLayoutFile);
            spreadsMartixControl1.SaveLayout(ChainsLayoutFile);
       } 
        catch (Exception ex)
        {
            barStaticItem1.Caption = "Failed to save workspace: " + ex.Message;
        }
        }

        #region RestoreWorkspace
        /// <summary>
        /// Loads whatever workspace files exist; each is optional. Settings come first because the
        /// slice state is stored inside them.
        /// </summary>
        public void RestoreWorkspace()
        {
         try
         {
            // With no folder the method returns at once, which also skips setMatrixPanelDockFill
            // at the end.
            if (!Directory.Exists(PTAFolder))
            {
                return;
            }

            if (File.Exists(SettingsFile))
            {
                settingsControl1.LoadSettings(SettingsFile);
                // Existing slices are removed before the saved ones are read, so slices are not
                // doubled.
                gsh.RemoveAll();
                if (!settingsControl1.DataSet.Settings[0].IsSliceHandlerStateNull())
                {
                    gsh.FromStream(new MemoryStream(settingsControl1.DataSet.Settings[0].SliceHandlerState));
                }
            }
            

            if (File.Exists(LayoutFile))
            {
            dockManager1.RestoreLayoutFromXml(LayoutFile);
            }
            if (File.Exists(PositionsFile))
                positionListControl1.ReadPositions(PositionsFile);
            if (File.Exists(TheoPosLayoutFile))
                positionListControl1.RestoreLayout(TheoPosLayoutFile);
            if (File.Exists(ChainsLayoutFile))
                spreadsMartixControl1.RestoreLayout(ChainsLayoutFile);
            if (File.Exists(UndLayoutFile))
                underlierTickerControl1.RestoreLayout(UndLayoutFile);
            if (File.Exists(RPosLayoutFile))
                realPositionsListControl1.RestoreLayout(RPosLayoutFile);

            // The first restore records the current window bounds as the default used by "Reset To
            // Default".
            if (string.IsNullOrEmpty(AppSettings.Default.DefaultWindowPosition))
            {
                AppSettings.Default.DefaultWindowPosition = PositionToString(this);
                AppSettings.Default.Save();
            }
         }
         catch (Exception ex)
         {
             barStaticItem1.Caption = "Failed to restore workspace: " + ex.Message;
         }
            // Runs after the catch so the matrix panel is pinned to Fill even when a restore step
            // failed.
            setMatrixPanelDockFill();
        }

        /// <summary>
        /// Returns settings, slices, window bounds, dock layout and grid layouts to their defaults
        /// while keeping the spread type currently selected.
        /// </summary>
        public void RestoreDefaultWorkspace()
        {
         try
         {
            // Read before LoadDefaultSettings so the selected type survives the reset.
            string spreadType = (string)cbSpreadType.SelectedItem;
            settingsControl1.LoadDefaultSettings();
            settingsControl1.DataSet.Settings[0].CurrentSpreadType = spreadType;
            gsh.RemoveAll();
            // bOverrideSize forces the stored default bounds even when they fail the screen
            // checks.
            PositionFromString(AppSettings.Default.DefaultWindowPosition, this, true);

            // Saving left the stream positioned at its end, so it must be rewound before each
            // read.
            m_streamDefaultLayout.Seek( 0, SeekOrigin.Begin);
            dockManager1.RestoreLayoutFromStream(m_streamDefaultLayout);
            spreadsMartixControl1.RestoreDefaultLayout();
            positionListControl1.RestoreDefaultLayout();
            underlierTickerControl1.RestoreDefaultLayout();
            realPositionsListControl1.RestoreDefaultLayout();
            SetPanelsState();
         }
         catch (Exception ex)
         {
             barStaticItem1.Caption = "Failed to restore default workspace: " + ex.Message;
         }
        }
        #endregion
        #endregion

        #region Graphs

        #region 2D
        private void Initialize2DGraph()
        {
            Pesgo1.PeData.Subsets = 0;
            Pesgo1.PeData.Points = 0;
            Pesgo1.PeUserInterface.Scrollbar.MouseDraggingX = true;
            Pesgo1.PeUserInterface.Scrollbar.MouseDraggingY = true;
            Pesgo1.PePlot.Option.BarGlassEffect = true;
            Pesgo1.PePlot.Option.AreaGradientStyle = Gigasoft.ProEssentials.Enums.PlotGradientStyle.HorizontalCenterLight;
            Pesgo1.PePlot.Option.AreaBevelStyle = Gigasoft.ProEssentials.Enums.BevelStyle.MediumSmooth;
            Pesgo1.PePlot.Option.SplineGradientStyle = Gigasoft.ProEssentials.Enums.PlotGradientStyle.HorizontalCenterLight;
            Pesgo1.PePlot.Option.SplineBevelStyle = Gigasoft.ProEssentials.Enums.SplineBevelStyle.MediumSmooth;
            // Starts the 2D chart empty with dragging, horizontal zoom, a dark style and the axis
            // titles taken from the graph type setting.
            Pesgo1.PeConfigure.PrepareImages = true;
            Pesgo1.PePlot.DataShadows = Gigasoft.ProEssentials.Enums.DataShadows.Shadows;
            Pesgo1.PeUserInterface.Allow.FocalRect = false;
            Pesgo1.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Line;
            Pesgo1.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;
            Pesgo1.PeGrid.Style = Gigasoft.ProEssentials.Enums.GridStyle.Dot;
            Pesgo1.PePlot.Allow.Ribbon = true;
            Pesgo1.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.Horizontal;
            Pesgo1.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.FramedRect;
            Pesgo1.PeString.SubTitle = "";
            Pesgo1.PeString.XAxisLabel = "Stock Price";
            if (!settingsControl1.DataSet.Settings[0].IsGraphTypeNull())
            {
                ChartTypeId chartType = (ChartTypeId)settingsControl1.DataSet.Settings[0].GraphType;
                Pesgo1.PeString.YAxisLabel = Enums.GetDescription(chartType);
                Pesgo1.PeString.MainTitle = Enums.GetDescription(chartType);
            }
            Pesgo1.PeLegend.SimplePoint = true;
            Pesgo1.PeLegend.SimpleLine = true;
            Pesgo1.PeLegend.Style = Gigasoft.ProEssentials.Enums.LegendStyle.OneLineInsideAxis;
            Pesgo1.PePlot.Allow.StackedData = true;
            Pesgo1.PeFont.Fixed = true;
            Pesgo1.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.DarkNoBorder;
            Pesgo1.PeColor.GraphBackground = System.Drawing.Color.Black;
            Pesgo1.PeFont.MainTitle.Bold = true;
            Pesgo1.PeFont.SubTitle.Bold = true;
            Pesgo1.PeFont.Label.Bold = true;
            Pesgo1.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.BoldText;
            Pesgo1.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;
            Pesgo1.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.TwoDecimals;
            // Y values equal to double.MaxValue are treated as missing points.
            Pesgo1.PeData.NullDataValue = double.MaxValue;
            Pesgo1.PePlot.MarkDataPoints = false;
            addZeroValueLine();
            Pesgo1.PeSpecial.DpiX = 600;
            Pesgo1.PeSpecial.DpiY = 600;
            Pesgo1.PeConfigure.RenderEngine = Gigasoft.ProEssentials.Enums.RenderEngine.GdiPlus;
            Pesgo1.PeConfigure.AntiAliasGraphics = true;
            Pesgo1.PeConfigure.AntiAliasText = true;
            Pesgo1.PeUserInterface.Allow.Customization = false;
        }

        /// <summary>
        /// Adds a dotted horizontal line at Y = 0 in annotation slot 0, drawn in white at half
        /// opacity (alpha 128) behind the data.
        /// </summary>
        private void addZeroValueLine()
        {
            Pesgo1.PeAnnotation.Line.YAxis[0] = 0.0;
            Pesgo1.PeAnnotation.Line.YAxisType[0] = Gigasoft.ProEssentials.Enums.LineAnnotationType.Dot;
            Pesgo1.PeAnnotation.Line.YAxisColor[0] = Color.FromArgb(128, 255, 255, 255);
            Pesgo1.PeAnnotation.Line.YAxisInFront[0] = Gigasoft.ProEssentials.Enums.AnnotationInFront.Deep;
            Pesgo1.PeAnnotation.Line.YAxisAxis[0] = 0;
        }
        #endregion

        #region 3D
  
        /// <summary>
        /// Resets the 3D chart and applies its fixed style, labels and popup menu; set3DGraphData
        /// calls it for every new data set, so anything set here is reapplied each time.
        /// </summary>
        private void initialize3DGraph()
        {
            if (Pe3do1 == null)
                return ;

            Pe3do1.PeFunction.Reset();
            Pe3do1.PeData.Subsets = 0;
            Pe3do1.PeData.Points = 0;

            Pe3do1.PeUserInterface.Scrollbar.MouseDraggingX = true;
            Pe3do1.PeUserInterface.Scrollbar.MouseDraggingY = true;
            Pe3do1.PeColor.XZBackColor = Color.Empty ;
            Pe3do1.PeColor.YBackColor = Color.Empty ;
            Pe3do1.PeColor.BarBorderColor = Color.FromArgb(255, 0, 0, 0);
            Pe3do1.PeColor.SubsetColors[32000] = Color.FromArgb(200, 0, 255, 64);
            Pe3do1.PeColor.SubsetColors[32001] = Color.FromArgb(200, 0, 150, 0);
            Pe3do1.PePlot.Method = Gigasoft.ProEssentials.Enums.ThreeDGraphPlottingMethod.PolyPolyGrid;
            Pe3do1.PeColor.BitmapGradientMode = true;
            Pe3do1.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.DarkNoBorder;
            Pe3do1.PeColor.GraphBackground = Color.FromArgb(40, 0, 0, 0);

            Pe3do1.PeUserInterface.Menu.ShowLegend = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeLegend.Show = false;
            Pe3do1.PeFont.Fixed = true;
            Pe3do1.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;
            Pe3do1.PeFont.MainTitle.Bold = true;
            Pe3do1.PeFont.SubTitle.Bold = true;
            Pe3do1.PeFont.Label.Bold = true;
            Pe3do1.PeConfigure.PrepareImages = true;
            Pe3do1.PeConfigure.CacheBmp = true;
            Pe3do1.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.BoldText;
            Pe3do1.PePlot.Option.ShadingStyle = Gigasoft.ProEssentials.Enums.ShadingStyle.Flat;
            Pe3do1.PePlot.Option.ShowBoundingBox = Gigasoft.ProEssentials.Enums.ShowBoundingBox.WhileRotating;
            Pe3do1.PePlot.Option.RotationDetail = Gigasoft.ProEssentials.Enums.RotationDetail.FullDetail;
            Pe3do1.PeUserInterface.RotationIncrement = Gigasoft.ProEssentials.Enums.RotationIncrement.Large;
            Pe3do1.PeUserInterface.Allow.FocalRect = false;

            Pe3do1.PeString.SubTitle = "";
            if (!settingsControl1.DataSet.Settings[0].IsGraphTypeNull())
            {
                ChartTypeId chartType = (ChartTypeId)settingsControl1.DataSet.Settings[0].GraphType;
                Pe3do1.PeString.YAxisLabel = Enums.GetDescription(chartType);
                Pe3do1.PeString.MainTitle = Enums.GetDescription(chartType);
            }
            Pe3do1.PeString.XAxisLabel = "Stock Price";
            Pe3do1.PeString.ZAxisLabel = "Date";
            Pe3do1.PeSpecial.DpiX = 600;
            Pe3do1.PeSpecial.DpiY = 600;
            Pe3do1.PeConfigure.RenderEngine = Gigasoft.ProEssentials.Enums.RenderEngine.GdiPlus;
            Pe3do1.PeConfigure.AntiAliasGraphics = true;
            Pe3do1.PeConfigure.AntiAliasText = true;

            Customize3DChartMenu();
        }

        /// <summary>
        /// For axis type 2 the grid number is an OLE Automation date and is shown as MM/dd/yy;
        /// other axes keep their default text.
        /// </summary>
        void Pe3do1_PeCustomGridNumber(object sender, Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
        {
            if (e.AxisType == 2)
            {
                e.NumberString = DateTime.FromOADate(e.NumberValue).ToString("MM/dd/yy");
            }
        }

        /// <summary>
        /// Graphs are computed only while visible, so a chart that becomes visible is redrawn at
        /// once.
        /// </summary>
        void Pe3do1_VisibleChanged(object sender, EventArgs e)
        {
            graphPosition();
        }

        void Pesgo1_VisibleChanged(object sender, EventArgs e)
        {
            graphPosition();
        }

        #endregion
        #region PeGraph Custom Menu
        /// <summary>
        /// Hides the chart's built-in menu entries and puts in their place Undo Zoom, a separator
        /// and Maximize at the GraphCustomMenuOption indices.
        /// </summary>
        void Customize2DChartMenu()
        {
            //Customize popup menu

            //Native menu items to hide (remove from the popup menu)
            Pesgo1.PeUserInterface.Menu.ViewingStyle = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.BorderType = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.FontSize = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.ShowLegend = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.MarkDataPoints = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.DataShadow = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.CustomizeDialog = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.IncludeDataLabels = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.DataPrecision = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.UndoZoom = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.Maximize = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.ExportDialog = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.BitmapGradient = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.FixedFont = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.GridBands = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.GridBold = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.GridInFront = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.GridLine = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.LegendLocation = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.MultiAxisStyle = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.PlotMethod = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.QuickStyle = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.ShowAnnotations = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.ShowTableAnnotations = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.XAxisLongTick = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pesgo1.PeUserInterface.Menu.YAxisLongTick = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            
            //Custom menu items to add to the popup menu
            Pesgo1.PeUserInterface.Menu.CustomMenuText[(short)GraphCustomMenuOption.eGraphUndoZoom] = "Undo Zoom";
            Pesgo1.PeUserInterface.Menu.CustomMenuText[1] = "|";
            Pesgo1.PeUserInterface.Menu.CustomMenuText[(short)GraphCustomMenuOption.eGraphMaximize] = "Maximize";

            //Allow Export dialog
            Pesgo1.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Popupmenu;
            Pesgo1.PeUserInterface.Dialog.ExportSizeDef = Gigasoft.ProEssentials.Enums.ExportSizeDef.CurrentControlSize;
            Pesgo1.PeUserInterface.Dialog.ExportImageDpi = 600;
            Pesgo1.PeUserInterface.Dialog.PrintDpi = 600;
        }

        /// <summary>
        /// Handles the custom entries by index; the export branch only runs if an entry exists at
        /// index 4.
        /// </summary>
        void Pesgo1_PeCustomMenu(object sender, Gigasoft.ProEssentials.EventArg.CustomMenuEventArgs e)
        {   
            if (e.MenuIndex == (int)GraphCustomMenuOption.eGraphUndoZoom)
            {
                Pesgo1.PeFunction.UndoZoom();
            }

            if (e.MenuIndex == (int)GraphCustomMenuOption.eGraphMaximize)
            {   //To avoid being hanging by the "Maximize" custom menu item, need to
                //temporarily turn on the standard menu UndoZoom option, maximize and
                //then set the option back to not show.
                Pesgo1.PeUserInterface.Menu.UndoZoom = Gigasoft.ProEssentials.Enums.MenuControl.Show;
                Pesgo1.PeFunction.Dialog.Maximize();
                Pesgo1.PeUserInterface.Menu.UndoZoom = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            }
            
            if ((e.MenuIndex == (int)GraphCustomMenuOption.eGraphExport))
                Pesgo1.PeFunction.Dialog.Export();
        }

        /// <summary>
        /// Hides the 3D chart's built-in menu entries and adds Animate, whose check mark follows
        /// AutoRotation, a separator and Maximize.
        /// </summary>
        void Customize3DChartMenu()
        {   
            //Customize popup menu

            //Native menu items to hide (remove from the popup menu)
            Pe3do1.PeUserInterface.Menu.ViewingStyle = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.BorderType = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.FixedFont = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.FontSize = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.DataPrecision = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.ShowBoundingBox = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.PlotMethod = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.Contour = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.GridLine = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.CustomizeDialog = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.Rotation = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.ExportDialog = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            Pe3do1.PeUserInterface.Menu.Maximize = Gigasoft.ProEssentials.Enums.MenuControl.Hide;
            
            //Custom menu items to add to the popup menu
            Pe3do1.PeUserInterface.Menu.CustomMenuText[(short)Graph3DCustomMenuOption.eGraph3DCustomMenuAnimate] = "Animate";
            Pe3do1.PeUserInterface.Menu.CustomMenuState[(short)Graph3DCustomMenuOption.eGraph3DCustomMenuAnimate, 0] = Pe3do1.PeUserInterface.AutoRotation == true ? Gigasoft.ProEssentials.Enums.CustomMenuState.Checked : Gigasoft.ProEssentials.Enums.CustomMenuState.Unchecked;
            Pe3do1.PeUserInterface.Menu.CustomMenuText[1] = "|";
            Pe3do1.PeUserInterface.Menu.CustomMenuText[(short)Graph3DCustomMenuOption.eGraph3DCustomMenuMaximize] = "Maximize";


            //Allow Export dialog
            Pe3do1.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Popupmenu;
            Pe3do1.PeUserInterface.Dialog.ExportSizeDef = Gigasoft.ProEssentials.Enums.ExportSizeDef.CurrentControlSize;
            Pe3do1.PeUserInterface.Dialog.ExportImageDpi = 600;
            Pe3do1.PeUserInterface.Dialog.PrintDpi = 600 ;
        }

        /// <summary>
        /// Animate toggles auto rotation and updates the check mark to match, so the menu always
        /// reflects the current state.
        /// </summary>
        void Pe3do1_PeCustomMenu(object sender, Gigasoft.ProEssentials.EventArg.CustomMenuEventArgs e)
        {   
                    if (e.MenuIndex == (int)Graph3DCustomMenuOption.eGraph3DCustomMenuAnimate)
                    {   //e.MenuIndex tells us that the user selected our custom menu item
 						Pe3do1.PeUserInterface.AutoRotation = !Pe3do1.PeUserInterface.AutoRotation ;

                		Pe3do1.PeUserInterface.Menu.CustomMenuState[(short)Graph3DCustomMenuOption.eGraph3DCustomMenuAnimate, 0] = Pe3do1.PeUserInterface.AutoRotation == true ? Gigasoft.ProEssentials.Enums.CustomMenuState.Checked : Gigasoft.ProEssentials.Enums.CustomMenuState.Unchecked;
                    }

                    if (e.MenuIndex == (int)Graph3DCustomMenuOption.eGraph3DCustomMenuMaximize)
                    {   //e.MenuIndex tells us that the user selected our custom menu item
                        Pe3do1.PeFunction.Dialog.Maximize();
                    }

                    if (e.MenuIndex == (int)Graph3DCustomMenuOption.eGraph3DCustomMenuExport)
                        Pe3do1.PeFunction.Dialog.Export();   
        }
        #endregion

        #region get graphs colors
        /// <summary>
        /// Subsets 0 to 3 take the four plot colors from settings as ARGB integers; any higher
        /// subset is drawn white.
        /// </summary>
        private Color getPlotColor(int n)
        {
            switch (n)
            {
                case 0: return Color.FromArgb(settingsControl1.DataSet.Settings[0].Plot1Color);
                case 1: return Color.FromArgb(settingsControl1.DataSet.Settings[0].Plot2Color);
                case 2: return Color.FromArgb(settingsControl1.DataSet.Settings[0].Plot3Color);
                case 3: return Color.FromArgb(settingsControl1.DataSet.Settings[0].Plot4Color);
                default: return Color.White;
            }
        }
        #endregion
        #region getSpreadsToGraph
        /// <summary>
        /// Collects the spreads to graph according to GraphPositionsOfType: selected visible
        /// theoretical spreads, the selected real positions combined into one spread, or both; the
        /// result is empty when nothing qualifies.
        /// </summary>
        private PTAControls.Spread[] getSpreadsToGraph()
        {
            var localspreads = new List<PTAControls.Spread>();
            GraphPositionsType chartMode = (GraphPositionsType)settingsControl1.DataSet.Settings[0].GraphPositionsOfType;
            if (chartMode == GraphPositionsType.All || chartMode == GraphPositionsType.Theoretical)
            {
                PTAControls.Spread[] selecteditems = positionListControl1.GetSelectedVisibleSpreads(false);
                if (selecteditems != null)
                {
                    if (selecteditems.Count() > 0)
                        localspreads.AddRange(selecteditems);
                }
            }

            if (chartMode == GraphPositionsType.All || chartMode == GraphPositionsType.Real)
            {
                PTAControls.Spread selecteditems = realPositionsListControl1.GetSelectedItems(false);
                if (selecteditems != null)
                {
                    // The real-positions selection is added only when it has at least one leg.
                    if (selecteditems.Legs.Count > 0)
                        localspreads.Add(selecteditems);
                }
            }
            return localspreads.ToArray();
        } // getSpreadsToGraph
        #endregion
        #region set 2D Graphs Data
        /// <summary>
        /// Copies model output into the 2D chart. Data is flattened subset by subset, so point p of
        /// subset s is at s * Points + p; with 100 points, subset 2 point 5 is index 205.
        /// </summary>
        private void set2DGraphData(GraphData gdata)
        {
            Pesgo1.PeData.Subsets = gdata.Sets;
            Pesgo1.PeData.Points = gdata.Points;

            for (int s = 0; s < gdata.Sets; ++s)
            {
                Pesgo1.PeLegend.SubsetLineTypes[s] = Gigasoft.ProEssentials.Enums.LineType.UserDefined;
                Pesgo1.PeColor.SubsetColors[s] = getPlotColor(s);

                // Each subset's label is the date stored as an OLE Automation date in the Z value
                // of its first point.
                DateTime dt = DateTime.FromOADate(gdata.ZData[s * gdata.Points]);

                Pesgo1.PeString.SubsetLabels[s] = dt.ToString("MM/dd/yy");

                for (int p = 0; p < gdata.Points; ++p)
                {
                    int i = s * gdata.Points + p ;
                    Pesgo1.PeData.X[s, p] = gdata.XData[i] ;
                    Pesgo1.PeData.Y[s, p] = gdata.YData[i] ;
                }
            }

            //fill x labels
            for (int p = 0; p < gdata.Points; ++p)
            {
                // Point labels come from subset 0's X values, formatted with two decimals.
                Pesgo1.PeString.PointLabels[p] = gdata.XData[p].ToString("0.00");
            }

            Pesgo1.PeString.XAxisLabel = "Stock Price";
            if (!settingsControl1.DataSet.Settings[0].IsGraphTypeNull()) 
            {
                ChartTypeId chartType = (ChartTypeId)settingsControl1.DataSet.Settings[0].GraphType;
                Pesgo1.PeString.YAxisLabel = Enums.GetDescription(chartType);
                Pesgo1.PeString.MainTitle = Enums.GetDescription(chartType) ;
            }
        } // set2DGraphData
        #endregion
        #region set 3D Graphs Data
        /// <summary>
        /// Loads a new 3D data set. initialize3DGraph resets the chart, so the user's plotting
        /// method, view height, rotation and auto rotation are saved first and put back afterwards.
        /// </summary>
        private void set3DGraphData(GraphData gdata)
        {
            // ploy changes colors reset 
            int total = gdata.Sets * gdata.Points;
            int replaceViewingHeight = Pe3do1.PeUserInterface.Scrollbar.ViewingHeight;
            int replaceDegreeRotation = Pe3do1.PeUserInterface.Scrollbar.DegreeOfRotation;
            bool replaceAutoRotation = Pe3do1.PeUserInterface.AutoRotation;
            Gigasoft.ProEssentials.Enums.ThreeDGraphPlottingMethod replaceMethod = Pe3do1.PePlot.Method;

            initialize3DGraph();

            Pe3do1.PePlot.Method = replaceMethod;
            Pe3do1.PeUserInterface.Scrollbar.ViewingHeight = replaceViewingHeight;
            Pe3do1.PeUserInterface.Scrollbar.DegreeOfRotation = replaceDegreeRotation;
            Pe3do1.PeUserInterface.AutoRotation = replaceAutoRotation;

            Pe3do1.PeData.Subsets = gdata.Sets;
            Pe3do1.PeData.Points = gdata.Points;

            // call PEvset with PEP_faXDATAPOINTS as the 
            // "what" parameter and the address of the array 
            // as the "how" parameter

            float[] xdata = gdata.XData;
            float[] ydata = gdata.YData;
            float[] zdata = gdata.ZData ;
            IntPtr iptr = Pe3do1.PeSpecial.HObject;
            Gigasoft.ProEssentials.Api.PEvsetW(iptr, PEP_faXDATAPOINTS, xdata, total);
            Gigasoft.ProEssentials.Api.PEvsetW(iptr, PEP_faYDATAPOINTS, ydata, total);
            Gigasoft.ProEssentials.Api.PEvsetW(iptr, PEP_faZDATAPOINTS, zdata, total);

            // Routes Z grid numbers through Pe3do1_PeCustomGridNumber so dates show as text.
            Pe3do1.PeGrid.Option.CustomGridNumbersZ = true;
            set3DColorCoding(gdata);
        }
        #endregion
        #region set 3D Graph Data Color Codding
        /// <summary>
        /// Sets a contour range symmetric around zero from the largest absolute Y. In this loop
        /// minvalue ends as the largest Y and maxvalue as the smallest; with Y from -3 to 5 that
        /// gives 5 and -3, so the range is -5 to 5.
        /// </summary>
        private void set3DColorCoding(GraphData gdata)
        {
            double minvalue = double.MinValue;
            double maxvalue = double.MaxValue;
            for(int s=0;s < gdata.Sets; ++s)
            {
                for(int p = 0; p < gdata.Points; ++p)
                {
                    float v = gdata.YData[s * gdata.Points + p];
                    if (v > minvalue) minvalue = v;
                    if (v < maxvalue) maxvalue = v;
                }
            }
            Pe3do1.PePlot.Option.ManualContourScaleControl = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            // With no data the loop never runs and the range becomes plus and minus
            // double.MaxValue.
            double mv = Math.Max(Math.Abs(maxvalue), Math.Abs(minvalue));
            Pe3do1.PePlot.Option.ManualContourMin = -mv;
            Pe3do1.PePlot.Option.ManualContourMax = mv;
            Pe3do1.PePlot.Option.ManualContourLine = mv;

            Pe3do1.PeColor.SubsetColors[0] = Color.Red;
            Pe3do1.PeColor.SubsetColors[1] = Color.Green;
            
        }
        #endregion

        #region graphPosition3D
        /// <summary>
        /// Asks the model for a 3D surface of fixed size, 10 sets by 100 points; when there are no
        /// spreads or no time frame, the chart is reset instead.
        /// </summary>
        private void graphPosition3D()
        {
            PTAControls.Spread[] spreads = getSpreadsToGraph();
            if (spreads.Length == 0)
            {
                // An already empty chart (at most one subset and one point) is not reset again.
                if (Pe3do1.PeData.Subsets > 1 || Pe3do1.PeData.Points > 1)
                {
                    initialize3DGraph();
                    Pe3do1.PeFunction.ReinitializeResetImage();
                    Pe3do1.Refresh();
                }
                return;
            }
            GraphData gdata = new GraphData(10, 100);
            gdata.Reset();

            double starttime = 0;
            double endtime = 0;
            if (!m_GAModel.GetCalculationTimeFrames(spreads, ref starttime, ref endtime))
            {
                initialize3DGraph();
                Pe3do1.PeFunction.ReinitializeResetImage();
                Pe3do1.Refresh();
                return;
            }

            // Drawing happens later in m_GAModel_GraphCompleted3D when the model raises
            // GraphCompleted3D.
            m_GAModel.Calculate3DPositionGraph(spreads, gdata, starttime, endtime);
        }
        #endregion

        #region graphPosition2D
        /// <summary>
        /// Same as the 3D path but with NumPlots curves of 100 points; the chart is cleared when
        /// there is nothing to graph or no time frame.
        /// </summary>
        private void graphPosition2D()
        {
            PTAControls.Spread[] spreads = getSpreadsToGraph();
            if (spreads.Length == 0)
            {
                Pesgo1.PeData.Subsets = 0;
                Pesgo1.PeData.Points = 0;
                Pesgo1.Refresh();
                return;
            }

            int setnumbers = settingsControl1.DataSet.Settings[0].NumPlots;
            GraphData gdata = new GraphData(setnumbers, 100);
            gdata.Reset();

            double starttime = 0;
            double endtime = 0;
            if (!m_GAModel.GetCalculationTimeFrames(spreads, ref starttime, ref endtime))
            {
                Pesgo1.PeData.Subsets = 0;
                Pesgo1.PeData.Points = 0;
                Pesgo1.Refresh();
                return;
            }

            m_GAModel.Calculate2DPositionGraph(spreads, gdata, starttime, endtime);
        }
        #endregion
        #region graphPosition
        /// <summary>
        /// Central redraw entry used by ticks, timer, edits and settings; it does nothing before a
        /// symbol is loaded, computes only visible graphs, and any exception while doing so is
        /// discarded.
        /// </summary>
        private void graphPosition()
        {
            if (!m_GAModel.IsLoaded)
                return;
            try 
            {
            if (Pesgo1.Visible)
            {
                graphPosition2D();
            }
            
            if (Pe3do1.Visible)
            {
                graphPosition3D();
            }
            } catch (Exception)
            {}
        } // graphPosition
        #endregion

        /// <summary>
        /// Null data resets the 3D chart to empty; otherwise the new data is loaded and the image
        /// rebuilt.
        /// </summary>
        private void m_GAModel_GraphCompleted3D(AnalyzerModel.GraphCompletedEventArgs e)
        {
            if (e.Data == null)
            {
                initialize3DGraph();
                Pe3do1.PeFunction.ReinitializeResetImage();
                Pe3do1.Refresh();
                return;
            }

            set3DGraphData(e.Data);
            Pe3do1.PeFunction.ReinitializeResetImage();
            Pe3do1.Refresh();
        }

        /// <summary>
        /// Draws the 2D result, then refreshes the probability cone and the slices. Old cone date
        /// lines are removed first so they do not pile up across redraws.
        /// </summary>
        private void m_GAModel_GraphCompleted2D(AnalyzerModel.GraphCompletedEventArgs e)
        {
            if (e.Data == null)
            {
                Pesgo1.PeData.Subsets = 0;
                Pesgo1.PeData.Points = 0;
                Pesgo1.Refresh();
                return;
            }

            set2DGraphData(e.Data);
           bool ShowCross = settingsControl1.DataSet.Settings[0].ShowCrossPoints;
           bool ShowProbCone = settingsControl1.DataSet.Settings[0].ShowProbabilityCone;
           pcone.RemoveAnnotationDateLines(e.Data);
            if (ShowProbCone) 
            {
                double NewVolPercent = 0;
                int NumNowPoints = Pesgo1.PeData.Points;
                if (NumNowPoints < 0)
                    return;
                // The probability curve uses one subset with as many points as the chart now has.
                GraphData pgdata = new GraphData(1, NumNowPoints);
                pgdata.Reset();
                m_GAModel.CalculateProbabilityGraph(ref NewVolPercent, pgdata,e.StartTime, e.EndTime);
                // NewVolPercent is a fraction: 0.253 gives "Probability (Volatility = 25.30%)".
                string legendEntry = String.Format("Probability (Volatility = {0}%)", (NewVolPercent * 100.0).ToString("0.00"));
                pcone.AddProbabilitySubset(pgdata, legendEntry);
                if(ShowCross)
                    pcone.AddAnnotationDateLines(e.Data, pgdata,e.StartTime, e.EndTime) ;
            }

            Pesgo1.PeFunction.ReinitializeResetImage();

            // Slices are recomputed after the new curves are in place.
            gsh.OnNewData() ;
            gsh.RefreshData() ;
        }

        #endregion

        private void BarButtonItemSaveItemClick(object sender, ItemClickEventArgs e)
        {
            SaveWorkspace();

        }

        /// <summary>
        /// After a confirmed restore the View check items are resynced with the restored panel
        /// visibility.
        /// </summary>
        private void BarButtonItemRestoreItemClick(object sender, ItemClickEventArgs e)
        {
            if (MessageBox.Show(ChangeLayoutMessage, "Load Last Saved", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                RestoreWorkspace();
                SetPanelsState();
            }
        }

        private void BarButtonItemDefaultItemClick(object sender, ItemClickEventArgs e)
        {
            if (MessageBox.Show(ChangeLayoutMessage, "Reset to Default", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                RestoreDefaultWorkspace();
            }
        }

        /// <summary>
        /// Copies the ribbon check into the settings; the guard stops the resulting settings change
        /// from setting the check item again.
        /// </summary>
        private void BarCheckItemSaveOnExitCheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (!m_bDisbleToolBarEvent)
            {
                m_bDisbleToolBarEvent = true;
                settingsControl1.DataSet.Settings[0].WorkspaceSaveOnExit = barCheckItemSaveOnExit.Checked;
                settingsControl1.Refresh();
                m_bDisbleToolBarEvent = false;
            }
        }

        /// <summary>
        /// Fills the order bar's account, duration and route lists and the quantity step for the
        /// asset type from the order manager, then appends the four order types. Option spreads
        /// take their quantity step from the option preferences.
        /// </summary>
        private void InitOrderBar(AssetType kind)
        {
            var orderSettings = spreadOrderControl1.ViewModel.DataModel.OrderSettings;
            if (orderSettings == null) return;
            if (m_GAModel.OrderManager != null)
            {
                orderSettings.Accounts = m_GAModel.OrderManager.Accounts;
                switch (kind)
                {
                    case AssetType.Stock:
                        orderSettings.Durations = m_GAModel.OrderManager.EquityDurations;
                        orderSettings.Routes = m_GAModel.OrderManager.EquityRoutes;
                        if (m_GAModel.OrderManager.EquityPreferences != null)
                            orderSettings.QuantityIncrement = m_GAModel.OrderManager.EquityPreferences.QuantityInc;
                        break;
                    case AssetType.StockOption:
                        orderSettings.Durations = m_GAModel.OrderManager.OptionDurations;
                        orderSettings.Routes = m_GAModel.OrderManager.OptionRoutes;
                        if (m_GAModel.OrderManager.OptionPreferences != null)
                            orderSettings.QuantityIncrement = m_GAModel.OrderManager.OptionPreferences.QuantityInc;
                        break;
                    case AssetType.OptionSpread:
                        orderSettings.Durations = m_GAModel.OrderManager.SpreadDurations;
                        orderSettings.Routes = m_GAModel.OrderManager.SpreadRoutes;
                        if (m_GAModel.OrderManager.OptionPreferences != null)
                            orderSettings.QuantityIncrement = m_GAModel.OrderManager.OptionPreferences.QuantityInc;
                        break;
                }
            }
            orderSettings.OrderTypes.Add("Limit");
            orderSettings.OrderTypes.Add("Market");
            orderSettings.OrderTypes.Add("Stop Limit");
            orderSettings.OrderTypes.Add("Stop Market");
            return;
        }

        /// <summary>
        /// Classifies the order by its legs: more than one leg is an option spread, one option leg
        /// a stock option, otherwise stock. It then applies defaults, clears the bar, loads the
        /// order and shows the order panel.
        /// </summary>
        private void PopulateOrder(OrderInfo oi)
        {
            AssetType assetType;
            if (!oi.IsSingleLeg)
                assetType = AssetType.OptionSpread;
            else if (oi.Legs[0].IsOption)
                assetType = AssetType.StockOption;
            else
                assetType = AssetType.Stock;
            SetDefaultsForOrder(oi, assetType);
            InitOrderBar(assetType);
            EnableOrderBar(false);
            spreadOrderControl1.ViewModel.DataModel.OrderSettings.Activate = true;
            spreadOrderControl1.ViewModel.DataModel.Underlying.Name = oi.BaseSymbol;
            spreadOrderControl1.ViewModel.DataModel.Spread = oi;
            panelOrderBar.Show();
        }

        /// <summary>
        /// Copies the preferred duration and route for the asset type, with option spreads using
        /// the option preferences, and fills an empty account with the current one. The type is set
        /// to Limit even without an order manager.
        /// </summary>
        private void SetDefaultsForOrder(OrderEntryControls.ISpreadInfo spread, AssetType kind)
        {
            if (m_GAModel.OrderManager != null)
            {
                switch (kind)
                {
                    case AssetType.Stock:
                        if (m_GAModel.OrderManager.EquityPreferences != null)
                        {
                            spread.Duration = m_GAModel.OrderManager.EquityPreferences.Duration;
                            spread.Route = m_GAModel.OrderManager.EquityPreferences.Route;                            
                        }
                        break;
                    case AssetType.StockOption:
                        if (m_GAModel.OrderManager.OptionPreferences != null)
                        {
                            spread.Duration = m_GAModel.OrderManager.OptionPreferences.Duration;
                            spread.Route = m_GAModel.OrderManager.OptionPreferences.Route;
                        }
                        break;
                    case AssetType.OptionSpread:
                        if (m_GAModel.OrderManager.OptionPreferences != null)
                        {
                            spread.Duration = m_GAModel.OrderManager.OptionPreferences.Duration;
                            spread.Route = m_GAModel.OrderManager.OptionPreferences.Route;
                        }
                        break;
                }
                if (string.IsNullOrEmpty(spread.Account))
                    spread.Account = m_GAModel.CurrentAccount;
            }
            spread.Type = "Limit";
        }

        /// <summary>
        /// Encodes bounds and state as five fields joined by '|', e.g. "100|50|1028|775|Normal";
        /// PositionFromString reads the same layout.
        /// </summary>
        private string PositionToString(Form frm)
        {
            return frm.Location.X.ToString() + "|" +
                         frm.Location.Y.ToString() + "|" +
                         frm.Size.Width.ToString() + "|" +
                         frm.Size.Height.ToString() + "|" +
                         frm.WindowState;
        }

        /// <summary>
        /// A Normal window gets its saved bounds only when they pass the screen checks or
        /// bOverrideSize is set; a size that fits is still applied on its own. A Maximized window
        /// is placed at (100,100) and maximized. An empty string does nothing; fewer than five
        /// fields throws when indexing.
        /// </summary>
        private void PositionFromString(string sWindowPos, Form form, bool bOverrideSize = false)
        {
            if (String.IsNullOrEmpty(sWindowPos))
                return;
            string[] values = sWindowPos.Split('|');

            string  state = values[4];

            if (state == "Normal")
            {
                Point p = new Point(int.Parse(values[0]), int.Parse(values[1]));
                Size size = new Size(int.Parse(values[2]), int.Parse(values[3]));
                bool bPositionOk = IsWindowLocationOk(p, size);
                bool bSizeOk = IsWindowSizeOk(size);

                if (bOverrideSize || (bPositionOk && bSizeOk))
                {
                    // Set position and size
                    form.Location = p;
                    form.Size = size;
                    form.StartPosition = FormStartPosition.Manual;
                    form.WindowState = FormWindowState.Normal;
                }
                else if (bSizeOk)
                {
                    form.Size = size;
                }
            }
            else if (state == "Maximized")
            {
                form.Location = new Point(100,100);
                form.StartPosition = FormStartPosition.Manual;
                form.WindowState = FormWindowState.Maximized;
            }
            // With bOverrideSize this form is made one pixel wider.
            if (bOverrideSize)
            {
                Width += 1;
            }
        }

        /// <summary>
        /// Size is checked against the primary screen's working area only.
        /// </summary>
        private bool IsWindowSizeOk(Size size)
        {
            if (size.Height > Screen.PrimaryScreen.WorkingArea.Height)
                return false;

            if (size.Width > Screen.PrimaryScreen.WorkingArea.Width)
                return false;

            return true;
        }

        /// <summary>
        /// Adds up the working areas of all screens and requires the window to start at
        /// non-negative coordinates and end inside those totals. With two 1920x1040 screens the
        /// limit is 3840x2080, so a 1028-wide window at X 2000 passes.
        /// </summary>
        private bool IsWindowLocationOk(Point point, Size size)
        {
            int iWidth = 0;
            int iHeight = 0;

            foreach (Screen screen in Screen.AllScreens)
            {
                iWidth += screen.WorkingArea.Width;
                iHeight += screen.WorkingArea.Height;
            }

            if (point.X < 0 || point.Y < 0)
                return false;

            if ((point.X + size.Width) > iWidth)
                return false;

            if ((point.Y + size.Height) > iHeight)
                return false;

            return true;
        }

        /// <summary>
        /// Maps a panel name to its help id; an unknown name leaves the previous value.
        /// </summary>
        private void SetActivePanel(string sName)
        {
            if (sName == panelUnderlying.Name)
                _activePanelEnum = ActivePanelEnum.Underlier;
            else if (sName == panelSpreadMtx.Name)
                _activePanelEnum = ActivePanelEnum.Spread;
            else if (sName == panelGraph2D.Name)
                _activePanelEnum = ActivePanelEnum.TwoDGraph;
            else if (sName == panelGraph3D.Name)
                _activePanelEnum = ActivePanelEnum.ThreeDGraph;
            else if (sName == panelSettings.Name)
                _activePanelEnum = ActivePanelEnum.Settings;
            else if (sName == panelRealPositionsControl.Name)
                _activePanelEnum = ActivePanelEnum.RealPosition;
            else if (sName == panelPositionsControl.Name)
                _activePanelEnum = ActivePanelEnum.Theoretical;
            else if (sName == panelOrderBar.Name)
                _activePanelEnum = ActivePanelEnum.OrderBar;
        }

        private void DockManager1ActivePanelChanged(object sender, DevExpress.XtraBars.Docking.ActivePanelChangedEventArgs e)
        {
            if (e.Panel != null && !String.IsNullOrEmpty(e.Panel.Name))
                SetActivePanel(e.Panel.Name);
        }

        private void PanelUnderlyingEnter(object sender, EventArgs e)
        {
            Control panel = (Control) sender;
            SetActivePanel(panel.Name);
        }

        /// <summary>
        /// KeyPreview lets the form see F1 before child controls; nothing is posted until a panel
        /// has been focused.
        /// </summary>
        private void AnalyzerViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1 && _activePanelEnum != ActivePanelEnum.None)
            {
                NativeInterops.PostMessage(_windowHandle, DX_CUSTOMHELP, (IntPtr)(int)_activePanelEnum, IntPtr.Zero);
            }
        }

        private void OrderBarLayoutClick(object sender, EventArgs e)
        {
            _activePanelEnum = ActivePanelEnum.OrderBar;
        }

        /// <summary>
        /// Walks up parent panels; together with GetTopDockPanel it returns the outermost ancestor
        /// when that one floats, otherwise the panel itself.
        /// </summary>
        private DevExpress.XtraBars.Docking.DockPanel GetTopDockPanelCore(DevExpress.XtraBars.Docking.DockPanel panel)
        {
            if (panel.ParentPanel != null)
                return GetTopDockPanel(panel.ParentPanel);
            return panel;
        }

        /// <summary>
        /// Used so that hiding or showing a panel inside a floating window acts on the whole
        /// floating container.
        /// </summary>
        private DevExpress.XtraBars.Docking.DockPanel GetTopDockPanel(DevExpress.XtraBars.Docking.DockPanel panel)
        {
            DevExpress.XtraBars.Docking.DockPanel tmp = GetTopDockPanelCore(panel);
            if (tmp.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
                return tmp;
            return panel;
        }

        /// <summary>
        /// Toggles a panel from a View check item, chosen by its Tag "1" to "6". Hiding stores the
        /// panel width in its Tag; showing restores it. The chain matrix is also switched between
        /// Visible and AutoHide.
        /// </summary>
        private void CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (_bRefreshingState)
                return;
            DevExpress.XtraBars.Docking.DockPanel panel;
            BarCheckItem barCheckItem = (BarCheckItem)sender;
            var panelNumber = Convert.ToInt32(barCheckItem.Tag);
            switch (panelNumber)
            {
                case 1:
                    panel = panelSpreadMtx;
                    panel.Visibility = barCheckItem.Checked ? DevExpress.XtraBars.Docking.DockVisibility.Visible : DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
                    break;
                case 2:
                    panel = panelGraph2D;
                    break;
                case 3:
                    panel = panelGraph3D;
                    break;
                case 4:
                    panel = panelPositionsControl;
                    break;
                case 5:
                    panel = panelRealPositionsControl;
                    break;
                case 6:
                    panel = panelSettings;
                    break;
                default:
                     return;
            }
            if (!barCheckItem.Checked)
            {
                panel.Tag = panel.Width;
                var panelToHide = GetTopDockPanel(panel);
                panelToHide.Hide();
                return;
            }
            if (barCheckItem.Checked)
            {
                var panelToShow = GetTopDockPanel(panel);
                panelToShow.Show();
                if (panel.Tag != null)
                    panel.Width = Convert.ToInt32(panel.Tag);
                return;
            }
        }

        /// <summary>
        /// The guard keeps CheckedChanged, which these assignments can raise, from hiding or
        /// showing panels while the items are synced.
        /// </summary>
        private void SetPanelsState()
        {
            _bRefreshingState = true;
            barCkSpreads.Checked = panelSpreadMtx.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            barCk2D.Checked = panelGraph2D.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            barCk3D.Checked = panelGraph3D.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            barCkThPos.Checked = panelPositionsControl.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            barCkRPos.Checked = panelRealPositionsControl.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            barCkSettings.Checked = panelSettings.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            _bRefreshingState = false;
        }

        private void PanelClosed(object sender, EventArgs e)
        {
            SetPanelsState();
        }

        /// <summary>
        /// With no panel focused yet, help opens for the underlier panel.
        /// </summary>
        private void iHelp_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_activePanelEnum == ActivePanelEnum.None)
            {
                _activePanelEnum = ActivePanelEnum.Underlier;
            }
            NativeInterops.PostMessage(_windowHandle, DX_CUSTOMHELP, (IntPtr)(int)_activePanelEnum, IntPtr.Zero);
        }

        /// <summary>
        /// Dragging the matrix panel or its container is cancelled, so it always stays docked.
        /// </summary>
        private void dockManager1_StartDocking(object sender, DevExpress.XtraBars.Docking.DockPanelCancelEventArgs e)
        {
            if (e.Panel == panelSpreadMtx || e.Panel == panelSpreadMtx.ParentPanel)
                e.Cancel = true;
        }

        /// <summary>
        /// After any dock operation the matrix panel is pinned to Fill again.
        /// </summary>
        private void dockManager1_EndDocking(object sender, DevExpress.XtraBars.Docking.EndDockingEventArgs e)
        {
            setMatrixPanelDockFill();
        }

        /// <summary>
        /// Forces the matrix panel and its parent container to Fill and removes their dock, float,
        /// hide, close and maximize options, matching the designer settings.
        /// </summary>
        private void setMatrixPanelDockFill()
        {
            panelSpreadMtx.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            panelSpreadMtx.Options.AllowDockBottom = false;
            panelSpreadMtx.Options.AllowDockLeft = false;
            panelSpreadMtx.Options.AllowDockRight = false;
            panelSpreadMtx.Options.AllowDockTop = false;
            panelSpreadMtx.Options.AllowFloating = false;
            panelSpreadMtx.Options.FloatOnDblClick = false;
            panelSpreadMtx.Options.ShowAutoHideButton = false;
            panelSpreadMtx.Options.ShowCloseButton = false;
            panelSpreadMtx.Options.ShowMaximizeButton = false;
            if (panelSpreadMtx.ParentPanel != null)
            {
                panelSpreadMtx.ParentPanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
                panelSpreadMtx.ParentPanel.Options.AllowDockBottom = false;
                panelSpreadMtx.ParentPanel.Options.AllowDockLeft = false;
                panelSpreadMtx.ParentPanel.Options.AllowDockRight = false;
                panelSpreadMtx.ParentPanel.Options.AllowDockTop = false;
                panelSpreadMtx.ParentPanel.Options.AllowFloating = false;
                panelSpreadMtx.ParentPanel.Options.FloatOnDblClick = false;
                panelSpreadMtx.ParentPanel.Options.ShowAutoHideButton = false;
                panelSpreadMtx.ParentPanel.Options.ShowCloseButton = false;
                panelSpreadMtx.ParentPanel.Options.ShowMaximizeButton = false;
            }
        }
    }
}
