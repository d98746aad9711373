/*
 * Wraps a PricingEngine and an OrderManager in one model for the analyzer. Initialize must run
 * first: it stores the settings and the two position data sets, and it creates the engine and the
 * manager that every other member uses. LoadAsset reads an option chain on a BackgroundWorker.
 * When that finishes, the chain is applied to the engine, the current symbol and last price are
 * recorded and LoadCompleted is raised. The graph methods pass spreads, OLE-date time frames and
 * the current last price to the engine's GraphCalculator. The host calls swap the position state
 * and settings in or copy them out.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MarketDataEngine;
using PTAControls;
using TradeStation.MarketData.Interop;

namespace PTAnalyzer
{
    public delegate void OnTradeServerReset(object sender, EventArgs e);

    public class AnalyzerModel : IDisposable
    {
        /// <summary>
        /// Filled by LoaderRunWorkerCompleted: Cancelled for a superseded load, Error for a failed
        /// or unknown symbol, otherwise Symbol and Description of the loaded chain. SetState raises
        /// it through TestStateLoaded with only Symbol set.
        /// </summary>
        public class LoadCompletedEventArgs : EventArgs
        {
            public string Symbol { get; set; }
            public string Description { get; set; }
            public string Error { get; set; }
            public bool Cancelled { get; set; }
        }

        /// <summary>
        /// Data is null when the calculator reports failure. StartTime and EndTime are the OLE
        /// dates the graph was asked for.
        /// </summary>
        public class GraphCompletedEventArgs : EventArgs
        {
            public GraphData Data { get; set; }
            public double StartTime { get; set; }
            public double EndTime { get; set; }
        }

        public delegate void LoadCompletedEventHandler(LoadCompletedEventArgs e);
        public delegate void GraphCompletedEventHandler(GraphCompletedEventArgs e);

        private SettingsDataSet _settings;
        private PositionsDataSet _dataSet;
        private PositionsDataSet _testDataSet;
        private BackgroundWorker _loader;
        private string _loaderSymbol;

        public AnalyzerModel()
        {
            // CurrentLast is never null after this, so Last can be read before any chain or state
            // is loaded.
            CurrentLast = new NVP(0.0);
        }

        public event LoadCompletedEventHandler LoadCompleted;
        public event LoadCompletedEventHandler TestStateLoaded;
        public event GraphCompletedEventHandler GraphCompleted2D;
        public event GraphCompletedEventHandler GraphCompleted3D;

        public PricingEngine Engine { get; private set; }
        public OrderManager OrderManager { get; private set; }
        public bool IsLoaded { get; private set; }
        public string CurrentSymbol { get; private set; }
        public NVP CurrentLast { get; private set; }

        /// <summary>
        /// The settings' ShowRealPositionsForAccount wins when it is set and not empty. Otherwise
        /// the first column of the first Accounts row is used, or "" when there are no accounts.
        /// Needs Initialize first.
        /// </summary>
        public string CurrentAccount
        {
            get
            {
                var settings = _settings.Settings[0];
                if (!settings.IsShowRealPositionsForAccountNull() && settings.ShowRealPositionsForAccount.Length > 0)
                    return settings.ShowRealPositionsForAccount;
                return _dataSet.Accounts.Rows.Count > 0 ? (string)_dataSet.Accounts.Rows[0][0] : "";
            }
        }

        /// <summary>
        /// Engine and OrderManager both work on the live data set. Within this class, testDataSet
        /// is written only by SetState. Real positions are loaded at once.
        /// </summary>
        public void Initialize(CALMarketDataProvider provider, SettingsDataSet settings, PositionsDataSet dataSet, PositionsDataSet testDataSet)
        {
            _settings = settings;
            _dataSet = dataSet;
            _testDataSet = testDataSet;
            Engine = new PricingEngine(provider, dataSet);
            OrderManager = new OrderManager(dataSet);
            OrderManager.LoadRealPositions();
        }

        #region Loading

        /// <summary>
        /// Each call starts a fresh worker and asks the previous one to cancel. LoaderDoWork does
        /// not check CancellationPending, so the old read still runs to the end. Its completion is
        /// then recognised as stale because its sender is no longer _loader.
        /// </summary>
        public void LoadAsset(string symbol)
        {
            if (_loader != null)
                _loader.CancelAsync();
            _loader = new BackgroundWorker();
            _loader.WorkerSupportsCancellation = true;
            // All workers share this field, so a stale completion reports the newest symbol rather
            // than the one it read.
            _loaderSymbol = symbol;
            _loader.DoWork += LoaderDoWork;
            _loader.RunWorkerCompleted += LoaderRunWorkerCompleted;
            _loader.RunWorkerAsync(symbol);
        }

        private void LoaderDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread. The chain is applied only later, in the completion handler,
            // which BackgroundWorker raises through the starting thread's synchronization context.
            e.Result = Engine.ReadChain((string)e.Argument);
        }

        // a loader that is no longer the current one was cancelled by a newer load
        private void LoaderRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var args = new LoadCompletedEventArgs();
            // Reading e.Result when the work threw would throw again, so the chain is read only
            // when Error is null.
            var chain = e.Error == null ? (PricingEngine.Chain)e.Result : null;
            args.Symbol = _loaderSymbol;
            if (sender != _loader)
                args.Cancelled = true;
            else if (e.Error != null)
                args.Error = e.Error.Message;
            else if (chain.Quote == null)
                args.Error = string.Format("Unknown symbol: {0}", _loaderSymbol);
            else
            {
                Engine.ApplyChain(chain);
                OrderManager.MaintainRealPositionsInstrumentsData();
                CurrentSymbol = chain.Quote.Symbol;
                CurrentLast = new NVP(chain.Quote.Last);
                IsLoaded = true;
                args.Symbol = CurrentSymbol;
                // For a quote description "ABC Inc" with 120 options this gives "ABC Inc (120
                // options)".
                args.Description = string.Format("{0} ({1} options)", chain.Quote.Description, chain.Options.Count);
            }
            var handler = LoadCompleted;
            if (handler != null)
                handler(args);
        }

        /// <summary>
        /// Polls once right after subscribing, just as Calculate does on each host call.
        /// </summary>
        public void SubscribeChain(string[] symbols)
        {
            Engine.Subscribe(symbols);
            Engine.Poll();
        }

        #endregion

        #region Graphs

        private double Last
        {
            // Falls back to 0 whenever the stored value is not a double. This value feeds every
            // graph and probability calculation.
            get { return CurrentLast.Value is double ? (double)CurrentLast.Value : 0; }
        }

        // start is now, end the earliest expiration of the legs (OLE dates); false when a leg has no data
        public bool GetCalculationTimeFrames(Spread[] spreads, ref double start, ref double end)
        {
            start = DateTime.Now.ToOADate();
            end = double.MaxValue;
            foreach (var leg in spreads.SelectMany(s => s.Legs))
            {
                var option = _dataSet.GetOptionBySymbol(leg.Symbol);
                if (option != null)
                    end = Math.Min(end, option.EXPIRATION.ToOADate());
                else if (_dataSet.GetUnderlierBySymbol(leg.Symbol) == null)
                    return false;
            }
            // With no option legs, end stays at MaxValue and becomes start, a zero-length frame. A
            // past expiration is raised to start. For example, now 45000.5 with an earliest expiry
            // of 45030 gives 45000.5 to 45030.
            end = end == double.MaxValue ? start : Math.Max(start, end);
            return true;
        }

        public bool Calculate2DPositionGraph(Spread[] spreads, GraphData gdata, double start, double end)
        {
            return CalculateGraph(spreads, gdata, start, end, GraphCompleted2D);
        }

        public bool Calculate3DPositionGraph(Spread[] spreads, GraphData gdata, double start, double end)
        {
            return CalculateGraph(spreads, gdata, start, end, GraphCompleted3D);
        }

        /// <summary>
        /// The event fires whether or not the calculation succeeded. On failure its Data is null,
        /// and the same bool is returned to the caller.
        /// </summary>
        private bool CalculateGraph(Spread[] spreads, GraphData gdata, double start, double end, GraphCompletedEventHandler handler)
        {
            bool done = Engine.GraphCalculator.Calculate(spreads, gdata, start, end, Last);
            var args = new GraphCompletedEventArgs();
            args.Data = done ? gdata : null;
            args.StartTime = start;
            args.EndTime = end;
            if (handler != null)
                handler(args);
            return done;
        }

        public void CalculateProbabilityGraph(ref double volatility, GraphData gdata, double start, double end)
        {
            // volatility is passed by reference, so the calculator can hand back a changed value
            // to the caller.
            Engine.GraphCalculator.CalculateProbabilityCone(CurrentSymbol, Last, ref volatility, gdata, start, end);
        }

        public void CalculatePriceSlice(Spread[] spreads, SliceData slice, DateTime time)
        {
            // The time is turned into an OLE date, the same unit as the start and end used by the
            // other graph calls.
            Engine.GraphCalculator.CalculateSlice(spreads, slice, time.ToOADate());
        }

        #endregion

        #region Host calls

        public void Calculate()
        {
            Engine.Poll();
        }

        /// <summary>
        /// Clears the test set and fills it with the given state, but only merges that state into
        /// the live set, so live rows absent from the state remain.
        /// </summary>
        public void SetState(PositionsDataSet dataSet)
        {
            _testDataSet.Clear();
            _testDataSet.Merge(dataSet);
            _dataSet.Merge(dataSet);
            OrderManager.MaintainRealPositionsInstrumentsData();
            // Without an underlier, the previous symbol, last price and IsLoaded are kept, and
            // TestStateLoaded still fires with that old symbol.
            var underlier = dataSet.Underliers.FirstOrDefault();
            if (underlier != null)
            {
                CurrentSymbol = underlier.SYMBOL;
                CurrentLast = new NVP(underlier.LAST);
                IsLoaded = true;
            }
            var handler = TestStateLoaded;
            if (handler != null)
                handler(new LoadCompletedEventArgs { Symbol = CurrentSymbol });
        }

        /// <summary>
        /// DataSet.Copy copies both schema and rows, so the caller can change the result without
        /// touching the live data.
        /// </summary>
        public PositionsDataSet GetState()
        {
            return (PositionsDataSet)_dataSet.Copy();
        }

        public void SetSettings(SettingsDataSet dataSet)
        {
            // Copies the values of the given first row into the existing row by column position.
            // The row CurrentAccount reads therefore stays the same object. The given set must
            // have a first row.
            _settings.Settings[0].ItemArray = dataSet.Settings[0].ItemArray;
        }

        public SettingsDataSet GetSettings()
        {
            return (SettingsDataSet)_settings.Copy();
        }

        #endregion

        /// <summary>
        /// Engine and OrderManager exist only after Initialize, hence the null checks.
        /// </summary>
        public void Dispose()
        {
            if (Engine != null)
                Engine.Dispose();
            if (OrderManager != null)
                OrderManager.Dispose();
        }
    }
}
