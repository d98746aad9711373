/*
 * Checks the spread queries of the position list control against the chain that TestHost writes.
 * Each test builds a model over the control's own data set and loads TST into it. It then calls
 * QuerySpreads with a spread type, the symbol and two flags, and reads the returned containers by
 * strike and expiration. The first test switches the two flags off in turn. The second renders
 * each spread's legs as quantity followed by the symbol's tail, so "1C100" means one call at
 * strike 100.
 */
using System;
using System.Linq;
using PTAControls;
using Xunit;

namespace PTAnalyzer.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void OptionChainMatrixHidesWeeklysAndQuarterlysAsTheSettingsSay()
        {
            using (var host = new TestHost())
            {
                var list = new PositionListControl();
                TestHost.Load(host.CreateModel(list.DataSet), "TST");
                // The flags run (weeklys, quarterlys). Dates are gathered from every strike
                // container, deduplicated and sorted. The expected arrays are therefore in date
                // order: the monthly, then the weekly seven days later, then the quarterly.
                Func<bool, bool, DateTime[]> expirations = (weeklys, quarterlys) => list.QuerySpreads("Single", "TST", weeklys, quarterlys)
                    .SelectMany(c => c.CallSpreads.Keys).Distinct().OrderBy(d => d).ToArray();
                Assert.Equal(new[] { host.Monthly, host.Weekly, host.Quarterly }, expirations(true, true));
                Assert.Equal(new[] { host.Monthly, host.Quarterly }, expirations(false, true));
                Assert.Equal(new[] { host.Monthly, host.Weekly }, expirations(true, false));
            }
        }

        [Fact]
        public void EachSpreadTypeIsBuiltAroundItsStrike()
        {
            using (var host = new TestHost())
            {
                var list = new PositionListControl();
                TestHost.Load(host.CreateModel(list.DataSet), "TST");
                Func<string, double, bool, string> legs = (type, strike, call) =>
                {
                    var container = list.QuerySpreads(type, "TST", true, true).First(c => c.Strike == strike);
                    Spread spread;
                    // Substring(10) drops the four characters "TST " and the six date digits,
                    // leaving the type letter and the strike. An expiration missing from the
                    // chosen side yields "none".
                    return (call ? container.CallSpreads : container.PutSpreads).TryGetValue(host.Monthly, out spread)
                        ? string.Join(" ", spread.Legs.Select(l => l.Quantity + l.Symbol.Substring(10))) : "none";
                };
                Assert.Equal("1C100", legs("Single", 100, true));
                Assert.Equal("1P100", legs("Single", 100, false));
                Assert.Equal("1C100 1P100", legs("Straddle", 100, true));
                Assert.Equal("-1C100 -1P100", legs("Straddle", 100, false));
                Assert.Equal("1P100 1C105", legs("Strangle", 100, true));
                Assert.Equal("1C95 -2C100 1C105", legs("Butterfly", 100, true));
                Assert.Equal("1P95 -2P100 1P105", legs("Butterfly", 100, false));
                // The chain written by TestHost stops at strike 120. The butterflies above use
                // wings five points apart, so none can be built around 120.
                Assert.DoesNotContain(list.QuerySpreads("Butterfly", "TST", true, true), c => c.Strike == 120);
                Assert.Equal("1C100 -2C105", legs("Ratio/Back", 100, true));
                Assert.Equal("1P100 -2P95", legs("Ratio/Back", 100, false));
                // Condor yields null here rather than an empty sequence, so callers must check for
                // null before enumerating.
                Assert.Null(list.QuerySpreads("Condor", "TST", true, true));
            }
        }
    }
}
