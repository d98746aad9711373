/*
 * Keeps a PositionsDataSet supplied with quotes from a market data provider and prices options for
 * it. Loading is split in two: ReadChain fetches and trims an option chain without touching the
 * data set, and ApplyChain then writes the underlier and option rows. A timer calls Poll each
 * second to report connection changes, add subscribed options, refresh quotes and recompute
 * implied volatilities. Prices come from Black-Scholes or a binomial tree as Model chooses.
 * Changing Model or InterestRate recomputes every implied volatility, and the owned
 * GraphCalculator prices through this engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PTAControls;
using TradeStation.MarketData.Interop;

namespace MarketDataEngine
{
    public delegate void ConnectionStatusEventHandler(object sender, CAL.ConnectionStatus status);

    public class PricingEngine : IDisposable
    {
        /// <summary>
        /// Quote is null when there is no provider or no quote, and the lists then stay null;
        /// Options is the trimmed part of AllOptions that becomes rows.
        /// </summary>
        public class Chain
        {
            public Quote Quote;
            public List<OptionQuote> Options;
            public List<OptionQuote> AllOptions;
        }

        internal const int BinomialSteps = 100;

        private readonly CALMarketDataProvider _provider;
        private readonly PositionsDataSet _dataSet;
        private readonly Timer _timer = new Timer();
        private readonly HashSet<string> _subscribed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds every option of every chain applied, by symbol, so Poll can add a subscribed
        /// option that the trimming left out.
        /// </summary>
        private readonly Dictionary<string, OptionQuote> _known = new Dictionary<string, OptionQuote>(StringComparer.OrdinalIgnoreCase);
        private PricingModelId _model;
        private double _interestRate = 5;

        /// <summary>
        /// The timer starts at once, so polling runs from construction until Dispose; without a
        /// provider the status is Offline and stays so.
        /// </summary>
        public PricingEngine(CALMarketDataProvider provider, PositionsDataSet dataSet)
        {
            _provider = provider;
            _dataSet = dataSet;
            ProximityOnStrikes = 10;
            NumExpirations = 4;
            GraphCalculator = new GraphCalculator(this, dataSet);
            CurrentConnectionStatus = provider == null ? CAL.ConnectionStatus.Offline : provider.Status;
            _timer.Interval = 1000;
            _timer.Tick += TimerTick;
            _timer.Start();
        }

        public event ConnectionStatusEventHandler ConnectionStatus;

        public CAL.ConnectionStatus CurrentConnectionStatus { get; private set; }
        public GraphCalculator GraphCalculator { get; private set; }
        public int ProximityOnStrikes { get; set; }
        public int NumExpirations { get; set; }

        public PricingModelId Model
        {
            get { return _model; }
            // Implied volatilities depend on the model, so each option row is recomputed on every
            // set.
            set { _model = value; UpdateImpliedVolatilities(); }
        }

        // risk free rate in percent
        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = value; UpdateImpliedVolatilities(); }
        }

        public int TimerInterval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        #region Loading

        // runs on the loader's worker thread: it writes nothing into the data set
        public Chain ReadChain(string symbol)
        {
            // ApplyChain reads Quote and AllOptions, so it needs a chain whose quote was found.
            var chain = new Chain();
            if (_provider == null || (chain.Quote = _provider.GetQuote(symbol)) == null)
                return chain;
            double last = chain.Quote.Last;
            chain.AllOptions = _provider.GetOptionChain(symbol).ToList();
            var expirations = chain.AllOptions.Select(o => o.Expiration).Where(d => d >= DateTime.Today)
                .Distinct().OrderBy(d => d).Take(NumExpirations).ToList();
            chain.Options = new List<OptionQuote>();
            foreach (DateTime expiration in expirations)
            {
                var options = chain.AllOptions.Where(o => o.Expiration == expiration).ToList();
                var strikes = options.Select(o => o.Strike).Distinct().OrderBy(k => k).ToList();
                // Per expiration, this keeps up to ProximityOnStrikes strikes below last, nearest
                // first, and as many at or above it. Strikes 90 to 110 by 5, last 101 and a
                // proximity of 2 keep 95, 100, 105 and 110, for calls and puts alike.
                var kept = strikes.Where(k => k < last).Reverse().Take(ProximityOnStrikes)
                    .Concat(strikes.Where(k => k >= last).Take(ProximityOnStrikes));
                chain.Options.AddRange(options.Where(o => kept.Contains(o.Strike)));
            }
            return chain;
        }

        public void ApplyChain(Chain chain)
        {
            var quote = chain.Quote;
            // Order matters: the underlier row and its prices are written before options are
            // added, since each new option's implied volatility reads the underlier's last price.
            var underlier = _dataSet.GetUnderlierBySymbol(quote.Symbol);
            if (underlier == null)
            {
                underlier = _dataSet.Underliers.NewUnderliersRow();
                underlier.SYMBOL = quote.Symbol;
                _dataSet.Underliers.Rows.Add(underlier);
            }
            underlier.DESCRIPTION = quote.Description;
            SetQuote(underlier, quote.Last, quote.Bid, quote.Ask);

            // All option rows of this underlier are replaced, subscribed ones included; ToList
            // takes a copy so rows can be removed while looping.
            foreach (var row in _dataSet.Options.Where(o => o.USYMBOL == quote.Symbol).ToList())
                _dataSet.Options.Rows.Remove(row);
            foreach (var option in chain.AllOptions)
                _known[option.Symbol] = option;
            foreach (var option in chain.Options)
                AddOption(option);
        }

        private void AddOption(OptionQuote option)
        {
            var row = _dataSet.Options.NewOptionsRow();
            row.SYMBOL = option.Symbol;
            row.USYMBOL = option.Underlier;
            row.OTYPE = (int)(option.IsCall ? OptionsComplex2010.OptionType.Call : OptionsComplex2010.OptionType.Put);
            row.EXPIRATION = option.Expiration;
            row.STRIKE = option.Strike;
            row.CONTRACTSIZE = option.ContractSize;
            row.LAST = option.Last;
            row.BID = option.Bid;
            row.ASK = option.Ask;
            _dataSet.Options.Rows.Add(row);
            UpdateImpliedVolatility(row);
        }

        /// <summary>
        /// Replaces the whole set; Poll adds each subscribed symbol that is known from a chain but
        /// has no row.
        /// </summary>
        public void Subscribe(IEnumerable<string> symbols)
        {
            _subscribed.Clear();
            _subscribed.UnionWith(symbols);
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Poll();
        }

        public void Poll()
        {
            // The status event is raised on any change, before the check below, so a disconnect is
            // reported even though nothing else runs.
            var status = _provider == null ? CAL.ConnectionStatus.Offline : _provider.Status;
            if (status != CurrentConnectionStatus)
            {
                CurrentConnectionStatus = status;
                var handler = ConnectionStatus;
                if (handler != null)
                    handler(this, status);
            }
            if (_provider == null || status != CAL.ConnectionStatus.Connected)
                return;
            foreach (string symbol in _subscribed)
            {
                OptionQuote option;
                if (_dataSet.GetOptionBySymbol(symbol) == null && _known.TryGetValue(symbol, out option))
                    AddOption(option);
            }
            foreach (var underlier in _dataSet.Underliers.ToList())
            {
                // Underlier prices are refreshed each tick, but their options' implied
                // volatilities are not recomputed here.
                var quote = _provider.GetQuote(underlier.SYMBOL);
                if (quote != null)
                    SetQuote(underlier, quote.Last, quote.Bid, quote.Ask);
            }
            foreach (var option in _dataSet.Options.ToList())
            {
                var quote = _provider.GetQuote(option.SYMBOL);
                // An option's implied volatility is recomputed only when its last, bid or ask
                // changed.
                if (quote != null && (option.LAST != quote.Last || option.BID != quote.Bid || option.ASK != quote.Ask))
                {
                    option.LAST = quote.Last;
                    option.BID = quote.Bid;
                    option.ASK = quote.Ask;
                    UpdateImpliedVolatility(option);
                }
            }
        }

        /// <summary>
        /// Assigning a DataRow column raises the table's change events even for an equal value, so
        /// only changed fields are written.
        /// </summary>
        private static void SetQuote(PositionsDataSet.UnderliersRow row, double last, double bid, double ask)
        {
            if (row.BID != bid)
                row.BID = bid;
            if (row.ASK != ask)
                row.ASK = ask;
            if (row.LAST != last)
                row.LAST = last;
        }

        #endregion

        #region Pricing

        private void UpdateImpliedVolatilities()
        {
            foreach (var option in _dataSet.Options)
                UpdateImpliedVolatility(option);
        }

        private void UpdateImpliedVolatility(PositionsDataSet.OptionsRow option)
        {
            var underlier = _dataSet.GetUnderlierBySymbol(option.USYMBOL);
            // Time to expiry counts from this moment, fractions of a day included; without an
            // underlier row the old IV is kept.
            double years = (option.EXPIRATION.ToOADate() - DateTime.Now.ToOADate()) / GraphCalculator.DaysPerYear;
            if (underlier == null)
                return;
            option.IV = ImpliedVolatility(option.OTYPE == (int)OptionsComplex2010.OptionType.Call, underlier.LAST,
                option.STRIKE, years, (option.BID + option.ASK) / 2);
        }

        // by bisection; 0 when no volatility gives that value
        private double ImpliedVolatility(bool isCall, double price, double strike, double years, double value)
        {
            // Searches between 0.1 and 500 percent volatility, assuming value rises with
            // volatility. Fifty halvings shrink the 4.999 span to about 4.4e-15.
            double low = 0.001;
            double high = 5;
            // Requiring the target strictly between the values at the two bounds gives bisection a
            // bracket; otherwise, or when expired, the result is 0.
            if (years <= 0 || value <= OptionValue(isCall, price, strike, years, low) || value >= OptionValue(isCall, price, strike, years, high))
                return 0;
            for (int i = 0; i < 50; ++i)
            {
                double mid = (low + high) / 2;
                if (OptionValue(isCall, price, strike, years, mid) < value)
                    low = mid;
                else
                    high = mid;
            }
            return (low + high) / 2;
        }

        // volatility as a fraction, time in years
        public double OptionValue(bool isCall, double price, double strike, double years, double volatility)
        {
            // Takes the rate from InterestRate as a fraction, so 5 becomes 0.05.
            return OptionValue(isCall, price, strike, years, volatility, _interestRate / 100);
        }

        public double OptionValue(bool isCall, double price, double strike, double years, double volatility, double rate)
        {
            // Expired or zero volatility gives intrinsic value: a call struck at 100 with price
            // 105 is worth 5.
            if (years <= 0 || volatility <= 0)
                return Math.Max(0, isCall ? price - strike : strike - price);
            if (_model == PricingModelId.Binomial)
                return Binomial(isCall, price, strike, years, volatility, rate);
            // This is Black-Scholes without dividends, so a European value, while the binomial
            // branch allows early exercise.
            double d1 = (Math.Log(price / strike) + (rate + volatility * volatility / 2) * years) / (volatility * Math.Sqrt(years));
            double d2 = d1 - volatility * Math.Sqrt(years);
            double discount = Math.Exp(-rate * years);
            return isCall
                ? price * NormalCdf(d1) - strike * discount * NormalCdf(d2)
                : strike * discount * NormalCdf(-d2) - price * NormalCdf(-d1);
        }

        // Cox-Ross-Rubinstein tree of an American option
        private static double Binomial(bool isCall, double price, double strike, double years, double volatility, double rate)
        {
            // Terminal node i holds price × up^(2i − steps), from price × up^−100 at i = 0 to
            // price × up^100; down is 1/up.
            double dt = years / BinomialSteps;
            double up = Math.Exp(volatility * Math.Sqrt(dt));
            // below about rate·√dt of volatility the up-probability passes 1
            double p = Math.Min(1, (Math.Exp(rate * dt) - 1 / up) / (up - 1 / up));
            double discount = Math.Exp(-rate * dt);
            var values = new double[BinomialSteps + 1];
            for (int i = 0; i <= BinomialSteps; ++i)
            {
                double s = price * Math.Pow(up, 2 * i - BinomialSteps);
                values[i] = Math.Max(0, isCall ? s - strike : strike - s);
            }
            // Backward induction in place: node i of a step takes the discounted expectation of
            // nodes i and i+1 of the next step, or exercise if worth more, so after step 0
            // values[0] is the root.
            for (int step = BinomialSteps - 1; step >= 0; --step)
            {
                for (int i = 0; i <= step; ++i)
                {
                    double s = price * Math.Pow(up, 2 * i - step);
                    double hold = discount * (p * values[i + 1] + (1 - p) * values[i]);
                    values[i] = Math.Max(hold, isCall ? s - strike : strike - s);
                }
            }
            return values[0];
        }

        /// <summary>
        /// Approximates the standard normal CDF: for |x| it subtracts the density times a
        /// polynomial in t from 1, and negative x uses Φ(x) = 1 − Φ(−x). At 0 the polynomial is
        /// about 1.2533 and the density 0.3989, giving 0.5.
        /// </summary>
        private static double NormalCdf(double x)
        {
            double t = 1 / (1 + 0.2316419 * Math.Abs(x));
            double poly = t * (0.319381530 + t * (-0.356563782 + t * (1.781477937 + t * (-1.821255978 + t * 1.330274429))));
            double cdf = 1 - Math.Exp(-x * x / 2) / Math.Sqrt(2 * Math.PI) * poly;
            return x >= 0 ? cdf : 1 - cdf;
        }

        #endregion

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
