using MarketDataEngine;
using PTAControls;
using Xunit;

namespace PTAnalyzer.Tests
{
    public class DataTests
    {
        [Fact]
        public void FindYInterpolatesWithinItsSetAndHoldsAtTheEnds()
        {
            var data = new GraphData(2, 3);
            float[] x = { 0, 0, 0, 1, 2, 4 };
            float[] y = { 9, 9, 9, 10, 20, 40 };
            x.CopyTo(data.XData, 0);
            y.CopyTo(data.YData, 0);
            Assert.Equal(15, data.FindY(1.5f, 1), 5);
            Assert.Equal(30, data.FindY(3, 1), 5);
            Assert.Equal(10, data.FindY(-1, 1));
            Assert.Equal(40, data.FindY(5, 1));
        }

        [Fact]
        public void EditedLastReachesTheReaderAsATick()
        {
            using (var host = new TestHost())
            {
                var positions = new PositionsDataSet();
                var model = host.CreateModel(positions);
                TestHost.Load(model, "TST");
                var reader = new MarketDataReader(positions.Underliers);
                reader.AddField("Last");
                reader.AddSymbol("TST");
                NVP last = null;
                reader.DataTick += e => e.Values.TryGetValue("Last", out last);
                host.WriteUnderlier(101.5);
                model.Calculate();
                Assert.Equal(101.5, (double)last.Value);
            }
        }
    }
}
