/*
 * Describes a spread order as the order bar edits it: order fields the user sets, a quote the bar
 * displays, and change notices through INotifyPropertyChanged.
 */
using System.Collections;
using System.ComponentModel;

namespace OrderEntryControls
{
    public interface ISpreadInfo : INotifyPropertyChanged
    {
        string Account { get; set; }
        string ShortDescription { get; }
        IList Legs { get; }
        int Quantity { get; set; }
        string Type { get; set; }
        double LimitPrice { get; set; }
        double StopPrice { get; set; }
        string Duration { get; set; }
        string Route { get; set; }
        double Bid { get; set; }
        double Ask { get; set; }
        double Mid { get; set; }
    }
}
