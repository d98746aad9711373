/*
 * Keeps an order's Bid, Ask and Mid in step with the quote tables of a PositionsDataSet. Start
 * subscribes to row changes in Options and Underliers and computes once right away. Every changed
 * row then recomputes the whole order, until Stop unsubscribes. Each leg adds its quote, scaled by
 * its share of the order quantity: buys take bid and ask as they are, and sales subtract the
 * opposite sides.
 */
using System;
using System.Data;
using OptionsComplex2010;

namespace PTAControls
{
    public class DataCalculator
    {
        private readonly OrderInfo _order;
        private readonly PositionsDataSet _dataSet;
        /// <summary>
        /// Guards Start and Stop so the handlers are attached at most once and detached only when
        /// attached.
        /// </summary>
        private bool _running;

        public DataCalculator(OrderInfo order, PositionsDataSet dataSet)
        {
            _order = order;
            _dataSet = dataSet;
        }

        public void Start()
        {
            if (_dataSet == null || _running)
                return;
            _running = true;
            _dataSet.Options.RowChanged += TableRowChanged;
            _dataSet.Underliers.RowChanged += TableRowChanged;
            Calculate();
        }

        public void Stop()
        {
            if (!_running)
                return;
            _running = false;
            _dataSet.Options.RowChanged -= TableRowChanged;
            _dataSet.Underliers.RowChanged -= TableRowChanged;
        }

        private void TableRowChanged(object sender, DataRowChangeEventArgs e)
        {
            Calculate();
        }

        private void Calculate()
        {
            double bid = 0;
            double ask = 0;
            // Legs are weighted per spread unit: a leg of 2 in an order of 2 counts once.
            double units = Math.Max(1, Math.Abs(_order.Quantity));
            foreach (OrderInfo.OrderLeg leg in _order.Legs)
                AddQuote(leg.Symbol, IsBuy(leg.Side), Math.Abs(leg.Quantity) / units, ref bid, ref ask);
            if (ask < 0)
            {
                // a net credit (a sale) is quoted at its positive price
                double credit = -ask;
                // Example: selling one call quoted 2.00/2.20 gives a bid of -2.20 and an ask of
                // -2.00; the swap turns this into 2.00/2.20.
                ask = -bid;
                bid = credit;
            }
            _order.Bid = Math.Round(bid, 4);
            _order.Ask = Math.Round(ask, 4);
            _order.Mid = Math.Round((bid + ask) / 2, 4);
        }

        private void AddQuote(string symbol, bool buy, double ratio, ref double bid, ref double ask)
        {
            // Looks the symbol up among options first, then among underliers. An unknown symbol
            // adds nothing.
            DataRow quote = (DataRow)_dataSet.GetOptionBySymbol(symbol) ?? _dataSet.GetUnderlierBySymbol(symbol);
            if (quote == null)
                return;
            double legBid = (double)quote["BID"];
            double legAsk = (double)quote["ASK"];
            if (buy)
            {
                bid += ratio * legBid;
                ask += ratio * legAsk;
            }
            else
            {
                bid -= ratio * legAsk;
                ask -= ratio * legBid;
            }
        }

        private static bool IsBuy(Side side)
        {
            // FLATPEND counts as a buy, along with LONG and LONGPEND; every other side counts as a
            // sale.
            return side == Side.LONG || side == Side.LONGPEND || side == Side.FLATPEND;
        }
    }
}
