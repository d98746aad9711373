/*
 * Exercises the analyzer model's pricing and graph calculations on small hand-built spreads.
 * Position packs legs from flat triples, and OneYearOption builds a data set holding one
 * strike-100 option a year out at 20% volatility. Each test feeds spreads into
 * CalculatePriceSlice, GetCalculationTimeFrames, Calculate2DPositionGraph or
 * CalculateProbabilityGraph. Setting model.Engine.Model to Binomial between two calls lets the
 * same spread be compared under both pricing models. The later tests load TST from the TestHost
 * folders, so their symbols and expirations come from that chain.
 */
using System;
using System.Linq;
using MarketDataEngine;
using PTAControls;
using Xunit;

namespace PTAnalyzer.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Arguments are read three at a time as string, int and double. The unboxing casts throw
        /// if a triple is out of order or a price is given as an int literal, which is why callers
        /// write 2.0 or 100.0.
        /// </summary>
        private static Spread Position(params object[] legs)
        {
            var spread = new Spread { USymbol = "TST" };
            for (int i = 0; i < legs.Length; i += 3)
                spread.AddLeg((string)legs[i], (int)legs[i + 1], (double)legs[i + 2]);
            return spread;
        }

        private static PositionsDataSet OneYearOption(bool isCall, double last)
        {
            var positions = new PositionsDataSet();
            // The same last value fills the three numeric columns, so the underlier has no spread
            // between its prices.
            positions.Underliers.Rows.Add("TST", "Test Corp", last, last, last);
            var option = positions.Options.NewOptionsRow();
            option.SYMBOL = "OPT";
            option.USYMBOL = "TST";
            option.OTYPE = (int)(isCall ? OptionsComplex2010.OptionType.Call : OptionsComplex2010.OptionType.Put);
            // An expiration 365 days ahead gives about one year to expiry, which the expected
            // figures below assume.
            option.EXPIRATION = DateTime.Now.AddDays(365);
            option.STRIKE = 100;
            option.IV = 0.2;
            positions.Options.Rows.Add(option);
            return positions;
        }

        [Fact]
        public void BlackScholesSliceGivesKnownValueAndGreeks()
        {
            using (var host = new TestHost())
            {
                var model = host.CreateModel(OneYearOption(true, 100));
                var slice = new SliceData { uprice = 100 };
                // The figures equal the Black-Scholes call for S = K = 100, one year, 20%
                // volatility and a 5% rate, scaled by 100. That call is worth 10.4506 per share,
                // so tv is 1045.06 and pnl is (10.4506 − 10.0) × 100. Delta is 100 × N(d1) with d1
                // = 0.35, giving 63.68. Gamma is 100 × 0.3752 / 20, giving 1.876.
                model.CalculatePriceSlice(new[] { Position("OPT", 1, 10.0) }, slice, DateTime.Now);
                Assert.Equal(1045.06, slice.tv, 1);
                Assert.Equal(45.06, slice.pnl, 1);
                Assert.Equal(63.68, slice.delta, 1);
                Assert.Equal(1.876, slice.gamma, 2);
                Assert.Equal(-1.757, slice.theta, 2);
                Assert.Equal(37.52, slice.vega, 1);
                Assert.Equal(53.23, slice.rho, 1);
            }
        }

        /// <summary>The slice of one OPT at the price under Black-Scholes, then under the binomial tree.</summary>
        private static SliceData[] BlackScholesAndBinomial(AnalyzerModel model, double price)
        {
            // An entry price of 0 makes pnl equal tv, so only tv is compared.
            var spreads = new[] { Position("OPT", 1, 0.0) };
            var slices = new[] { new SliceData { uprice = price }, new SliceData { uprice = price } };
            model.CalculatePriceSlice(spreads, slices[0], DateTime.Now);
            // The switch stays on the engine after this call, so a model passed here stays
            // binomial for any later use.
            model.Engine.Model = PricingModelId.Binomial;
            model.CalculatePriceSlice(spreads, slices[1], DateTime.Now);
            return slices;
        }

        [Fact]
        public void BinomialAmericanPutIsWorthAtLeastTheEuropeanAndCallsAgree()
        {
            using (var host = new TestHost())
            {
                var model = host.CreateModel(OneYearOption(false, 90));
                var put = BlackScholesAndBinomial(model, 90);
                // The put is ten points in the money, so its intrinsic value is 10 × 100 = 1000.
                // The American value under the tree must reach that floor and also exceed the
                // Black-Scholes value by more than 10.
                Assert.True(put[1].tv > put[0].tv + 10, put[1].tv + " <= " + put[0].tv);
                Assert.True(put[1].tv >= 1000);
                // The model's engine is binomial at this point; the freshly built engine has never
                // had its Model switched. For a call the two values are expected to agree to one
                // decimal.
                Assert.Equal(model.Engine.OptionValue(true, 90, 100, 1, 0.2), new PricingEngine(null, new PositionsDataSet()).OptionValue(true, 90, 100, 1, 0.2), 1);
                var callModel = host.CreateModel(OneYearOption(true, 100));
                callModel.Engine.GraphCalculator.OptionVolatilityType = OptionVolatilityTypeId.Fixed;
                var call = BlackScholesAndBinomial(callModel, 100);
                // Ratios are compared so the check holds whatever the scale. Gamma is held only to
                // one decimal, looser than delta.
                Assert.Equal(1, call[1].delta / call[0].delta, 2);
                Assert.Equal(1, call[1].gamma / call[0].gamma, 1);
            }
        }

        [Fact]
        public void LoadingSolvesTheImpliedVolatilityFromTheMid()
        {
            using (var host = new TestHost())
            {
                var engine = new PricingEngine(null, new PositionsDataSet());
                // Every mid is priced by a separate engine at 30% volatility above strike 100 and
                // 25% at or below it. Time is measured in days from now over 365. Loading must
                // solve those volatilities back out of the mids.
                host.WriteOptions((isCall, strike, expiration) =>
                    engine.OptionValue(isCall, 100, strike, (expiration.ToOADate() - DateTime.Now.ToOADate()) / 365, strike > 100 ? 0.3 : 0.25));
                var positions = new PositionsDataSet();
                var model = host.CreateModel(positions);
                // Load returns null when it times out, and reading .Error would then throw. A null
                // Error means the load finished without failure.
                Assert.Null(TestHost.Load(model, "TST").Error);
                var call = positions.GetOptionBySymbol(TestHost.Symbol(true, 110, host.Quarterly));
                var put = positions.GetOptionBySymbol(TestHost.Symbol(false, 90, host.Quarterly));
                // The 110 call comes from the 30% band and the 90 put from the 25% band; both are
                // checked to two decimals.
                Assert.Equal(0.3, call.IV, 2);
                Assert.Equal(0.25, put.IV, 2);
                model.Engine.Model = PricingModelId.Binomial;
                var inTheMoney = positions.GetOptionBySymbol(TestHost.Symbol(true, 90, host.Quarterly));
                // The in-the-money call's stored IV, fed to the binomial engine, must reprice its
                // mid to three places. The mid is the average of its bid and ask.
                Assert.Equal((inTheMoney.BID + inTheMoney.ASK) / 2, model.Engine.OptionValue(true, 100, 90, (host.Quarterly.ToOADate() - DateTime.Now.ToOADate()) / 365, inTheMoney.IV), 3);
            }
        }

        [Fact]
        public void TimeFramesRunFromNowToTheFirstExpirationAndNeedDataForEveryLeg()
        {
            using (var host = new TestHost())
            {
                var model = host.CreateModel();
                TestHost.Load(model, "TST");
                double start = 0, end = 0;
                // The legs are a long weekly call, a short monthly call and 100 shares. Weekly
                // falls seven days after Monthly, so the earliest leg expiration is the monthly
                // one, and the stock leg has none.
                var spreads = new[] { Position(TestHost.Symbol(true, 100, host.Weekly), 1, 2.0, TestHost.Symbol(true, 100, host.Monthly), -1, 2.0, "TST", 100, 100.0) };
                Assert.True(model.GetCalculationTimeFrames(spreads, ref start, ref end));
                // OADate values are in days, so two decimals means within about 0.005 of a day of
                // now.
                Assert.Equal(DateTime.Now.ToOADate(), start, 2);
                Assert.Equal(host.Monthly.ToOADate(), end);
                // This option symbol is not in the loaded chain, so the time frame can no longer
                // be computed and the call returns false.
                spreads[0].AddLeg("TST 990101C100", 1, 1.0);
                Assert.False(model.GetCalculationTimeFrames(spreads, ref start, ref end));
            }
        }

        [Fact]
        public void TwoDimensionalGraphEndsAtThePayoffLessEntry()
        {
            using (var host = new TestHost())
            {
                var model = host.CreateModel();
                TestHost.Load(model, "TST");
                var spreads = new[] { Position(TestHost.Symbol(true, 100, host.Monthly), 1, 2.0) };
                double start = 0, end = 0;
                model.GetCalculationTimeFrames(spreads, ref start, ref end);
                AnalyzerModel.GraphCompletedEventArgs completed = null;
                // The handler only stores the arguments. The assertions after the call rely on the
                // event firing before Calculate2DPositionGraph returns; otherwise completed stays
                // null.
                model.GraphCompleted2D += e => completed = e;
                // GraphData(3, 41) holds three time rows of 41 price points, stored row after row.
                // Index 82 + p is therefore point p of the last row, at end.
                Assert.True(model.Calculate2DPositionGraph(spreads, new GraphData(3, 41), start, end));
                var data = completed.Data;
                Assert.Equal(end, completed.EndTime);
                // The price axis runs from 80 to 120 across the 41 points, one unit apart, with
                // index 20 at 100.
                Assert.Equal(80, data.XData[0], 3);
                Assert.Equal(120, data.XData[40], 3);
                Assert.Equal((float)start, data.ZData[0]);
                // Z index 2 × 41 is the first point of the third row, stamped with the end time.
                Assert.Equal((float)end, data.ZData[2 * 41]);
                for (int p = 0; p < 41; ++p)
                    Assert.Equal(100 * (Math.Max(0, data.XData[82 + p] - 100) - 2), data.YData[82 + p], 2);
                // At price 100 the start-time row still carries time value, so it lies above the
                // zero-intrinsic payoff of the end row.
                Assert.True(data.YData[20] > data.YData[82 + 20]);
            }
        }

        [Fact]
        public void ProbabilityConeOpensFromLastToTheEndDate()
        {
            using (var host = new TestHost())
            {
                var model = host.CreateModel();
                TestHost.Load(model, "TST");
                model.Engine.GraphCalculator.OptionVolatilityType = OptionVolatilityTypeId.Fixed;
                double volatility = 0;
                var cone = new GraphData(1, 100);
                // volatility is passed by ref and comes back filled. Here it reads 0.3, and the
                // cone is drawn with that value.
                model.CalculateProbabilityGraph(ref volatility, cone, 0, 36.5);
                // 36.5 days is 0.1 year, so the one-sigma move is 0.3 × √0.1 ≈ 0.0949. The cone's
                // edges therefore sit at 100·e^±0.0949, about 109.95 and 90.95.
                double move = 0.3 * Math.Sqrt(0.1);
                Assert.Equal(0.3, volatility);
                // The cone's 100 points run from the upper edge at the end date (index 0), down to
                // the apex at last price and time 0 (index 50), then out along the lower edge
                // (index 99).
                Assert.Equal(100 * Math.Exp(move), cone.XData[0], 3);
                Assert.Equal(36.5, cone.YData[0], 3);
                Assert.Equal(100, cone.XData[50], 3);
                Assert.Equal(0, cone.YData[50]);
                Assert.Equal(100 * Math.Exp(-move), cone.XData[99], 3);
                Assert.Equal(36.5, cone.YData[99], 3);
            }
        }
    }
}
