/*
 * Carries one order, its legs and its live quote, and serves as the ISpreadInfo shown by the
 * spread order bar. Only Bid, Ask and Mid raise PropertyChanged. They are written by the
 * DataCalculator that each instance builds over the data set it was given, and the bar listens for
 * exactly these three names. The other properties are plain values set by whoever builds the
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using OptionsComplex2010;
using OrderEntryControls;

namespace PTAControls
{
    public class OrderInfo : ISpreadInfo
    {
        /// <summary>
        /// One leg of the order. When the position list builds it, Quantity is kept positive and
        /// the direction is held in Side.
        /// </summary>
        public class OrderLeg
        {
            public Side Side { get; set; }
            public int Quantity { get; set; }
            public string Symbol { get; set; }
            public string BaseSymbol { get; set; }
            public InstrumentType Instrument { get; set; }
            public DateTime ExpirationDate { get; set; }
            public double StrikePrice { get; set; }
            /// <summary>
            /// Set to 1 for a put and 0 for any other option kind when built from an option row.
            /// </summary>
            public int PutOrCall { get; set; }

            public bool IsOption
            {
                get { return Instrument == InstrumentType.Option; }
            }
        }

        private double _bid;
        private double _ask;
        private double _mid;

        public OrderInfo() : this(null)
        {
        }

        public OrderInfo(PositionsDataSet dataSet)
        {
            Legs = new List<OrderLeg>();
            // With no data set, as with the parameterless constructor, Start on this calculator
            // does nothing and the quote stays at zero.
            DataCalculator = new DataCalculator(this, dataSet);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataCalculator DataCalculator { get; private set; }
        public List<OrderLeg> Legs { get; private set; }

        /// <summary>
        /// The interface sees the same list untyped; its items are OrderLeg.
        /// </summary>
        IList ISpreadInfo.Legs
        {
            get { return Legs; }
        }

        public bool IsSingleLeg
        {
            get { return Legs.Count == 1; }
        }

        public string BaseSymbol { get; set; }
        public string ShortDescription { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public int Quantity { get; set; }
        public Side Side { get; set; }
        public InstrumentType Instrument { get; set; }
        public DateTime OptionExpiration { get; set; }
        public double OptionStrike { get; set; }
        public OptionType OptionType { get; set; }
        public string Type { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public string Duration { get; set; }
        public string Route { get; set; }

        /// <summary>
        /// Each set raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public double Bid
        {
            get { return _bid; }
            set { _bid = value; OnPropertyChanged("Bid"); }
        }

        public double Ask
        {
            get { return _ask; }
            set { _ask = value; OnPropertyChanged("Ask"); }
        }

        public double Mid
        {
            get { return _mid; }
            set { _mid = value; OnPropertyChanged("Mid"); }
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
