/*
 * Turns spreads into chart data. Calculate fills Sets curves of Points prices around the last
 * price with the measure GraphType picks, CalculateSlice gives every measure at one price and
 * time, and CalculateProbabilityCone draws a volatility band. All valuation goes through Evaluate,
 * which prices each option leg with the PricingEngine and takes its volatility from the
 * PositionsDataSet's option rows. Times are in days on the DateTime.ToOADate scale.
 */
using System;
using System.Linq;
using PTAControls;
using PTAnalyzer;

namespace MarketDataEngine
{
    public class GraphCalculator
    {
        internal const double DaysPerYear = 365.0;

        private readonly PricingEngine _engine;
        private readonly PositionsDataSet _dataSet;

        /// <summary>
        /// Starts with a 30 percent fixed volatility and a price window of plus or minus 20 percent
        /// of the last price.
        /// </summary>
        public GraphCalculator(PricingEngine engine, PositionsDataSet dataSet)
        {
            _engine = engine;
            _dataSet = dataSet;
            FixedVolatilityValue = 30;
            XZoomPercent = 20;
        }

        public ChartTypeId GraphType { get; set; }
        public OptionVolatilityTypeId OptionVolatilityType { get; set; }
        // in percent, used when the type is Fixed or no implied volatility is known
        public double FixedVolatilityValue { get; set; }
        /// <summary>
        /// Scales every volatility, fixed or implied, by 1 + TrimVolatilityPercent/100, so 10 turns
        /// 0.30 into 0.33.
        /// </summary>
        public double TrimVolatilityPercent { get; set; }
        public double XShiftPercent { get; set; }
        /// <summary>
        /// Half the window's width in percent of last: 20 with last 100 spans 80 to 120, and an
        /// XShiftPercent of 5 moves that to 85 to 125.
        /// </summary>
        public double XZoomPercent { get; set; }

        /// <summary>
        /// Returns false and writes nothing when last is not positive or the grid is empty;
        /// otherwise XData, YData and ZData must hold at least Sets × Points entries, filled set by
        /// set.
        /// </summary>
        public bool Calculate(Spread[] spreads, GraphData gdata, double start, double end, double last)
        {
            if (last <= 0 || gdata.Sets == 0 || gdata.Points == 0)
                return false;
            double centre = last * (1 + XShiftPercent / 100);
            double half = last * XZoomPercent / 100;
            // For profit/loss and theoretical value the bumped valuations for the Greeks are
            // skipped, as Measure never reads them for those types.
            bool greeks = GraphType != ChartTypeId.ProfitLoss && GraphType != ChartTypeId.TheoreticalValue;
            for (int s = 0; s < gdata.Sets; ++s)
            {
                // Sets are spread evenly from start to end, so 3 sets over 10 to 20 get times 10,
                // 15 and 20; a single set uses start.
                double time = gdata.Sets > 1 ? start + s * (end - start) / (gdata.Sets - 1) : start;
                for (int p = 0; p < gdata.Points; ++p)
                {
                    int i = s * gdata.Points + p;
                    // 5 points with centre 100 and half 20 give 80, 90, 100, 110 and 120; a single
                    // point sits at the window's low edge.
                    double price = centre - half + (gdata.Points > 1 ? 2 * half * p / (gdata.Points - 1) : 0);
                    gdata.XData[i] = (float)price;
                    gdata.YData[i] = (float)Measure(Evaluate(spreads, price, time, greeks));
                    gdata.ZData[i] = (float)time;
                }
            }
            return true;
        }

        public void CalculateSlice(Spread[] spreads, SliceData slice, double time)
        {
            var results = Evaluate(spreads, slice.uprice, time, true);
            slice.tv = results.TV;
            slice.pnl = results.PnL;
            slice.delta = results.Delta;
            slice.gamma = results.Gamma;
            slice.theta = results.Theta;
            slice.vega = results.Vega;
            slice.rho = results.Rho;
        }

        // the first half of the points is the upper bound from the end date down to now, the rest the lower bound
        public void CalculateProbabilityCone(string symbol, double last, ref double volatility, GraphData gdata, double start, double end)
        {
            volatility = AtTheMoneyVolatility(symbol, last);
            int half = gdata.Points / 2;
            double days = Math.Max(0, end - start);
            for (int i = 0; i < gdata.Points; ++i)
            {
                bool upper = i <= half;
                // With 11 points half is 5: points 0 to 5 run from the full span down to 0 days,
                // and points 6 to 10 run from a fifth of it back up to the full span. Math.Max
                // keeps a single point from dividing by zero.
                double d = upper ? days * (half - i) / Math.Max(1, half) : days * (i - half) / Math.Max(1, gdata.Points - 1 - half);
                // This is a one-standard-deviation move over d days: volatility 0.30 over 365 days
                // moves 0.30, putting the bounds near last × 1.35 and last × 0.74.
                double move = volatility * Math.Sqrt(d / DaysPerYear);
                gdata.XData[i] = (float)(last * Math.Exp(upper ? move : -move));
                gdata.YData[i] = (float)d;
            }
        }

        /// <summary>
        /// Uses the fixed value when the type is Fixed or the symbol has no option expiring today
        /// or later. Otherwise it takes the row of the nearest expiration whose strike is closest
        /// to last, the first such row on a tie.
        /// </summary>
        private double AtTheMoneyVolatility(string symbol, double last)
        {
            var options = _dataSet.Options.Where(o => o.USYMBOL == symbol && o.EXPIRATION >= DateTime.Today).ToList();
            if (OptionVolatilityType == OptionVolatilityTypeId.Fixed || options.Count == 0)
                return FixedVolatilityValue / 100 * (1 + TrimVolatilityPercent / 100);
            DateTime nearest = options.Min(o => o.EXPIRATION);
            return Volatility(options.Where(o => o.EXPIRATION == nearest).OrderBy(o => Math.Abs(o.STRIKE - last)).First());
        }

        /// <summary>
        /// Implied volatility is used only when chosen and positive; the trim applies either way,
        /// so fixed 30 with trim 10 gives 0.33.
        /// </summary>
        private double Volatility(PositionsDataSet.OptionsRow option)
        {
            double volatility = OptionVolatilityType == OptionVolatilityTypeId.Implied && option.IV > 0
                ? option.IV : FixedVolatilityValue / 100;
            return volatility * (1 + TrimVolatilityPercent / 100);
        }

        private double Measure(OCCalcResults results)
        {
            switch (GraphType)
            {
                case ChartTypeId.TheoreticalValue: return results.TV;
                case ChartTypeId.Delta: return results.Delta;
                case ChartTypeId.Gamma: return results.Gamma;
                case ChartTypeId.Theta: return results.Theta;
                case ChartTypeId.Vega: return results.Vega;
                case ChartTypeId.Rho: return results.Rho;
                default: return results.PnL;
            }
        }

        private OCCalcResults Evaluate(Spread[] spreads, double price, double time, bool greeks)
        {
            var results = new OCCalcResults();
            foreach (var leg in spreads.SelectMany(s => s.Legs))
            {
                var option = _dataSet.GetOptionBySymbol(leg.Symbol);
                // a leg that is not an option is the stock
                if (option == null)
                {
                    results.TV += leg.Quantity * price;
                    results.PnL += leg.Quantity * (price - leg.Price);
                    results.Delta += leg.Quantity;
                    continue;
                }
                double quantity = leg.Quantity * option.CONTRACTSIZE;
                bool isCall = option.OTYPE == (int)OptionsComplex2010.OptionType.Call;
                double strike = option.STRIKE;
                double years = (option.EXPIRATION.ToOADate() - time) / DaysPerYear;
                double volatility = Volatility(option);
                double rate = _engine.InterestRate / 100;
                double value = _engine.OptionValue(isCall, price, strike, years, volatility, rate);
                results.TV += quantity * value;
                results.PnL += quantity * (value - leg.Price);
                if (!greeks)
                    continue;
                // The default bump is 0.1 percent of price. Under the binomial model it widens to
                // the spacing of adjacent nodes: volatility 0.30, one year and 100 steps give
                // e^0.06 − 1 ≈ 6.2 percent.
                double h = price * 0.001;
                // a bump inside the tree's node spacing sees its steps, not its curve
                if (_engine.Model == PricingModelId.Binomial && years > 0)
                    h = Math.Max(h, price * (Math.Exp(2 * volatility * Math.Sqrt(years / PricingEngine.BinomialSteps)) - 1));
                double up = _engine.OptionValue(isCall, price + h, strike, years, volatility, rate);
                double down = _engine.OptionValue(isCall, price - h, strike, years, volatility, rate);
                results.Delta += quantity * (up - down) / (2 * h);
                results.Gamma += quantity * (up - 2 * value + down) / (h * h);
                results.Theta += quantity * (_engine.OptionValue(isCall, price, strike, Math.Max(0, years - 1 / DaysPerYear), volatility, rate) - value);
                // Vega is the change over one volatility point (±0.005) and rho the change over
                // one rate point, not derivatives per unit.
                results.Vega += quantity * (_engine.OptionValue(isCall, price, strike, years, volatility + 0.005, rate)
                    - _engine.OptionValue(isCall, price, strike, years, volatility - 0.005, rate));
                results.Rho += quantity * (_engine.OptionValue(isCall, price, strike, years, volatility, rate + 0.005)
                    - _engine.OptionValue(isCall, price, strike, years, volatility, rate - 0.005));
            }
            return results;
        }
    }
}
