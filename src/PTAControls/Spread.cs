/*
 * Plain data holders passed between controls: a Spread with its legs, a per-strike pair of call
 * and put spreads keyed by date, and event arguments for sending an order and deleting a row.
 */
using System;
using System.Collections.Generic;

namespace PTAControls
{
    public class Spread
    {
        public class Leg
        {
            public string Symbol { get; set; }
            public int Quantity { get; set; }
            public double Price { get; set; }
        }

        public Spread()
        {
            Legs = new List<Leg>();
        }

        public string Description { get; set; }
        public string USymbol { get; set; }
        /// <summary>
        /// Created empty in the constructor; AddLeg appends legs in call order.
        /// </summary>
        public List<Leg> Legs { get; private set; }

        public void AddLeg(string symbol, int quantity, double price)
        {
            var leg = new Leg();
            leg.Symbol = symbol;
            leg.Quantity = quantity;
            leg.Price = price;
            Legs.Add(leg);
        }
    }

    public class TwoSpreadsContainer
    {
        public TwoSpreadsContainer(double strike)
        {
            Strike = strike;
            // Both dictionaries sort by their DateTime key, so enumeration yields spreads in
            // ascending date order.
            CallSpreads = new SortedDictionary<DateTime, Spread>();
            PutSpreads = new SortedDictionary<DateTime, Spread>();
        }

        public double Strike { get; private set; }
        public SortedDictionary<DateTime, Spread> CallSpreads { get; private set; }
        public SortedDictionary<DateTime, Spread> PutSpreads { get; private set; }
    }

    public class SendOrderEventArg : EventArgs
    {
        public SendOrderEventArg(OrderInfo order)
        {
            Order = order;
        }

        public OrderInfo Order { get; private set; }
        /// <summary>
        /// Settable by event handlers so the code raising the event can read it afterwards.
        /// </summary>
        public bool Handeled { get; set; }
    }

    public class DeleteRowEventArg : EventArgs
    {
        public DeleteRowEventArg(bool isLeg, long id)
        {
            IsLeg = isLeg;
            Id = id;
        }

        public bool IsLeg { get; private set; }
        public long Id { get; private set; }
    }
}
