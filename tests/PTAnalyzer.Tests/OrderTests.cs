using System;
using System.IO;
using OptionsComplex2010;
using PTAControls;
using Xunit;

namespace PTAnalyzer.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// A one-lot equity limit DAY order; only the account, side, quantity and limit vary.
        /// </summary>
        private static OrderInfo Order(string account, Side side, int quantity, double limit)
        {
            return new OrderInfo { Account = account, BaseSymbol = "TST", Symbol = "TST", Side = side, Quantity = quantity,
                Instrument = InstrumentType.Equity, Type = "Limit", LimitPrice = limit, Duration = "DAY" };
        }

        private static OrderInfo.OrderLeg Leg(Side side, int quantity, string symbol)
        {
            return new OrderInfo.OrderLeg { Side = side, Quantity = quantity, Symbol = symbol, BaseSymbol = "TST",
                Instrument = InstrumentType.Option, ExpirationDate = DateTime.Today.AddDays(30), StrikePrice = 100 };
        }

        /// <summary>
        /// The assertion message is the send error, so a refused send shows why it failed.
        /// </summary>
        private static string Send(OrderManager manager, OrderInfo order)
        {
            string error;
            manager.InitOrder(order);
            Assert.True(manager.SendOrder(out error), error);
            return manager.LastMessage.Value;
        }

        [Fact]
        public void SpreadLegsTakeTheirActionsFromTheirSides()
        {
            using (var host = new TestHost())
            {
                var manager = new OrderManager(new PositionsDataSet());
                // With the order's side Unknown, each leg's side picks its action: LONG buys to
                // open, SHORT sells to open, SHORTPEND sells to close and FLATPEND buys to close.
                var order = Order("ACC1", Side.Unknown, 1, 1.5);
                order.Legs.Add(Leg(Side.LONG, 1, "C1"));
                order.Legs.Add(Leg(Side.SHORT, 2, "C2"));
                order.Legs.Add(Leg(Side.SHORTPEND, 1, "C3"));
                order.Legs.Add(Leg(Side.FLATPEND, 1, "C4"));
                string message = Send(manager, order);
                Assert.Contains("BUYTOOPEN 1 C1", message);
                Assert.Contains("SELLTOOPEN 2 C2", message);
                Assert.Contains("SELLTOCLOSE 1 C3", message);
                Assert.Contains("BUYTOCLOSE 1 C4", message);
                // An accepted order is also appended to orders.log in the trade server folder.
                Assert.Contains("SELLTOOPEN 2 C2", File.ReadAllText(Path.Combine(host.TradeServer, "orders.log")));
            }
        }

        [Fact]
        public void SingleOrderOpensOrClosesByTheRealPosition()
        {
            using (var host = new TestHost())
            {
                var positions = new PositionsDataSet();
                var manager = new OrderManager(positions);
                // positions.csv gives ACC1 long 100 TST and ACC2 short 50 TST. Open or close
                // follows from those.
                manager.LoadRealPositions();
                Assert.StartsWith("Order accepted: SELLTOCLOSE 100 TST", Send(manager, Order("ACC1", Side.SHORTPEND, 100, 101)));
                Assert.StartsWith("Order accepted: BUYTOOPEN 5 TST", Send(manager, Order("ACC1", Side.LONGPEND, 5, 99)));
                Assert.StartsWith("Order accepted: BUYTOCLOSE 50 TST", Send(manager, Order("ACC2", Side.LONGPEND, 50, 99)));
                Assert.StartsWith("Order accepted: SELLTOOPEN 10 TST", Send(manager, Order("ACC2", Side.SHORTPEND, 10, 101)));
                // Closing more than is held is refused: 101 against ACC1's 100 long, 51 against
                // ACC2's 50 short.
                Assert.Contains("greater than existing LONG", Assert.ThrowsAny<Exception>(() => manager.InitOrder(Order("ACC1", Side.SHORTPEND, 101, 101))).Message);
                Assert.Contains("greater than existing SHORT", Assert.ThrowsAny<Exception>(() => manager.InitOrder(Order("ACC2", Side.LONGPEND, 51, 99))).Message);
                // A single-leg order has no leg to take a side from, so Unknown is an argument
                // error.
                Assert.Throws<ArgumentException>(() => manager.InitOrder(Order("ACC1", Side.Unknown, 1, 99)));
            }
        }

        [Fact]
        public void OrdersWithoutAccountOrWithMoreThanFourLegsAreRefused()
        {
            using (var host = new TestHost())
            {
                var manager = new OrderManager(new PositionsDataSet());
                Assert.Contains("Account", Assert.Throws<ArgumentException>(() => manager.InitOrder(Order("", Side.LONGPEND, 1, 1))).Message);
                var order = Order("ACC1", Side.Unknown, 1, 1);
                for (int i = 0; i < 5; ++i)
                    order.Legs.Add(Leg(Side.LONG, 1, "C" + i));
                // Five legs exceed the limit of four.
                Assert.Contains("4 legs", Assert.Throws<ArgumentException>(() => manager.InitOrder(order)).Message);
            }
        }
    }
}
