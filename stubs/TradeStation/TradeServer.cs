// Stand-in for the host's trade server: instead of a broker connection it reads and writes plain
// files in the folder named by the environment variable PTA_TRADESERVER, else "tradeserver" beside
// this assembly (CSV with a header line; ASSETTYPE is an AssetType name: Hugo, Equity, EquityOption):
//   accounts.csv     ACCOUNT                     (the same accounts for every asset type)
//   durations.csv    ASSETTYPE,DURATION
//   routes.csv       ASSETTYPE,ROUTE
//   preferences.csv  ASSETTYPE,DURATION,ROUTE,QUANTITYINC
//   positions.csv    ACCOUNT,SYMBOL,QUANTITY,AVGPRICE,OPENPL,PERCENTCHANGE
//   orders.log       written: one line per accepted order
// A timer checks the files every second and reads again those that changed; the events that follow
// (Reset, PropertyChanged, ListChanged) are posted to the thread that made the model, where it has a context.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace TradeStation.Domain.OX
{
    // Hugo, Equity and EquityOption are the trade server's; Stock, StockOption and OptionSpread the analyzer's.
    public enum AssetType
    {
        Hugo, Equity, EquityOption, Stock, StockOption, OptionSpread
    }

    public enum OrderType
    {
        Limit, Market, StopMarket, StopLimit
    }

    public enum OrderAction
    {
        BUYTOOPEN, SELLTOOPEN, SELLTOCLOSE, BUYTOCLOSE
    }
}

namespace TradeStation.Domain.OX.Managed
{
    public class SimpleClassProperty<T> : INotifyPropertyChanged
    {
        private T _value;

        public SimpleClassProperty(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool HasValue { get; private set; }

        // Setting raises PropertyChanged "Value", also when the value is the same.
        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                HasValue = true;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static implicit operator T(SimpleClassProperty<T> property)
        {
            return property == null ? default(T) : property.Value;
        }
    }

    public class CollectionProperty<T>
    {
        public BindingList<T> Value { get; } = new BindingList<T>();

        public T this[int index]
        {
            get { return Value[index]; }
        }
    }

    public class CollectionPropertyEx<T> : INotifyPropertyChanged
    {
        private Dictionary<string, T> _value = new Dictionary<string, T>();

        // Replaced, never changed, when items come, so an enumeration in progress is not disturbed.
        public Dictionary<string, T> Value
        {
            get { return _value; }
            internal set
            {
                _value = value;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class PositionInfo : INotifyPropertyChanged
    {
        public SimpleClassProperty<string> Symbol { get; } = new SimpleClassProperty<string>("Symbol");
        public SimpleClassProperty<string> Account { get; } = new SimpleClassProperty<string>("Account");
        public SimpleClassProperty<double> AvgPrice { get; } = new SimpleClassProperty<double>("AvgPrice");
        public SimpleClassProperty<double> OpenPL { get; } = new SimpleClassProperty<double>("OpenPL");
        public SimpleClassProperty<double> PercentChange { get; } = new SimpleClassProperty<double>("PercentChange");
        public SimpleClassProperty<double> Quantity { get; } = new SimpleClassProperty<double>("Quantity");

        // Raised with the member's name for each value that changed on a read of positions.csv.
        public event PropertyChangedEventHandler PropertyChanged;

        internal void Update(double quantity, double avgPrice, double openPL, double percentChange)
        {
            Set(Quantity, quantity);
            Set(AvgPrice, avgPrice);
            Set(OpenPL, openPL);
            Set(PercentChange, percentChange);
        }

        private void Set(SimpleClassProperty<double> property, double value)
        {
            if (property.HasValue && property.Value == value)
                return;
            property.Value = value;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(property.Name));
        }
    }

    public class Preferences
    {
        public string Duration { get; set; }
        public string Route { get; set; }
        public int QuantityInc { get; set; }
    }

    public class OrderMarketData
    {
        public SimpleClassProperty<string> BaseSymbol { get; } = new SimpleClassProperty<string>("BaseSymbol");
        public SimpleClassProperty<double> StrikePrice { get; } = new SimpleClassProperty<double>("StrikePrice");
        public SimpleClassProperty<int> OptionType { get; } = new SimpleClassProperty<int>("OptionType");
        public SimpleClassProperty<int> Category { get; } = new SimpleClassProperty<int>("Category");
    }

    public class Order
    {
        public SimpleClassProperty<string> BaseSymbol { get; } = new SimpleClassProperty<string>("BaseSymbol");
        public SimpleClassProperty<int> GeneratingApp { get; } = new SimpleClassProperty<int>("GeneratingApp");
        public List<OrderLeg> Legs { get; } = new List<OrderLeg>();
        public OrderMarketData MarketData { get; } = new OrderMarketData();
        public SimpleClassProperty<string> Duration { get; } = new SimpleClassProperty<string>("Duration");
        public SimpleClassProperty<OrderType> OrderType { get; } = new SimpleClassProperty<OrderType>("OrderType");
        public SimpleClassProperty<SimpleClassProperty<double>> LimitPrice { get; } = Price("LimitPrice");
        public SimpleClassProperty<SimpleClassProperty<double>> StopPrice { get; } = Price("StopPrice");
        public SimpleClassProperty<string> Symbol { get; } = new SimpleClassProperty<string>("Symbol");
        public SimpleClassProperty<int> Quantity { get; } = new SimpleClassProperty<int>("Quantity");
        public SimpleClassProperty<string> BrokerID { get; } = new SimpleClassProperty<string>("BrokerID");
        public SimpleClassProperty<OrderAction> OrderAction { get; } = new SimpleClassProperty<OrderAction>("OrderAction");
        public SimpleClassProperty<double> ExpirationDate { get; } = new SimpleClassProperty<double>("ExpirationDate");
        public SimpleClassProperty<string> Route { get; } = new SimpleClassProperty<string>("Route");
        public SimpleClassProperty<string> MultiLegOrderName { get; } = new SimpleClassProperty<string>("MultiLegOrderName");

        private static SimpleClassProperty<SimpleClassProperty<double>> Price(string name)
        {
            return new SimpleClassProperty<SimpleClassProperty<double>>(name) { Value = new SimpleClassProperty<double>(name) };
        }
    }

    public class OrderLeg
    {
        public SimpleClassProperty<string> Symbol { get; } = new SimpleClassProperty<string>("Symbol");
        public SimpleClassProperty<int> Quantity { get; } = new SimpleClassProperty<int>("Quantity");
        public SimpleClassProperty<string> BaseSymbol { get; } = new SimpleClassProperty<string>("BaseSymbol");
        public SimpleClassProperty<OrderAction> OrderAction { get; } = new SimpleClassProperty<OrderAction>("OrderAction");
        public SimpleClassProperty<double> ExpirationDate { get; } = new SimpleClassProperty<double>("ExpirationDate");
        public SimpleClassProperty<double> StrikePrice { get; } = new SimpleClassProperty<double>("StrikePrice");
        public SimpleClassProperty<bool> IsPut { get; } = new SimpleClassProperty<bool>("IsPut");
    }

    public interface IOXDataModelEvents
    {
        event EventHandler Reset;
    }

    public class OrderDataModel : IOXDataModelEvents, IDisposable
    {
        private readonly string _folder;
        private readonly CsvFile _accountsFile;
        private readonly CsvFile _durationsFile;
        private readonly CsvFile _routesFile;
        private readonly CsvFile _preferencesFile;
        private readonly CsvFile _positionsFile;
        private readonly Timer _timer;
        private readonly Order _order = new Order();
        private readonly SimpleClassProperty<string> _lastMessage = new SimpleClassProperty<string>("LastMessage");
        private readonly CollectionProperty<SimpleClassProperty<string>> _accounts = new CollectionProperty<SimpleClassProperty<string>>();
        private readonly Dictionary<AssetType, CollectionProperty<SimpleClassProperty<string>>> _durations = new Dictionary<AssetType, CollectionProperty<SimpleClassProperty<string>>>();
        private readonly Dictionary<AssetType, CollectionProperty<SimpleClassProperty<string>>> _routes = new Dictionary<AssetType, CollectionProperty<SimpleClassProperty<string>>>();
        private readonly CollectionPropertyEx<PositionInfo> _positions = new CollectionPropertyEx<PositionInfo>();
        private Dictionary<AssetType, Preferences> _preferences = new Dictionary<AssetType, Preferences>();
        private HashSet<string> _accountNames = new HashSet<string>();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private int _polling;

        public OrderDataModel()
        {
            _folder = Environment.GetEnvironmentVariable("PTA_TRADESERVER");
            if (string.IsNullOrEmpty(_folder))
                _folder = Path.Combine(Path.GetDirectoryName(typeof(OrderDataModel).Assembly.Location), "tradeserver");
            foreach (AssetType type in Enum.GetValues(typeof(AssetType)))
            {
                _durations[type] = new CollectionProperty<SimpleClassProperty<string>>();
                _routes[type] = new CollectionProperty<SimpleClassProperty<string>>();
            }
            _accountsFile = new CsvFile(_folder, "accounts.csv");
            _durationsFile = new CsvFile(_folder, "durations.csv");
            _routesFile = new CsvFile(_folder, "routes.csv");
            _preferencesFile = new CsvFile(_folder, "preferences.csv");
            _positionsFile = new CsvFile(_folder, "positions.csv");
            Poll(null);
            // Changes arrive on the thread that made the model (the host's UI thread) where it has a context.
            _timer = new Timer(state =>
            {
                if (_context != null)
                    _context.Post(Poll, null);
                else
                    Poll(null);
            }, null, 1000, 1000);
        }

        // Raised, after the account collection was refilled, when accounts.csv changes.
        public event EventHandler Reset;

        // The stand-in reads every option it knows anyway; nothing to ask for.
        public void NeedUpdateForOptionChain(bool value)
        {
        }

        // The one working order; SendOrder sends what it holds.
        public void InitOrder(out Order order)
        {
            order = _order;
        }

        public SimpleClassProperty<string> LastMessage()
        {
            return _lastMessage;
        }

        public void GetRoutes(out CollectionProperty<SimpleClassProperty<string>> routes, AssetType type)
        {
            routes = _routes[type];
        }

        public void GetDurations(out CollectionProperty<SimpleClassProperty<string>> durations, AssetType type)
        {
            durations = _durations[type];
        }

        public void GetAccounts(out CollectionProperty<SimpleClassProperty<string>> accounts, AssetType type)
        {
            accounts = _accounts;
        }

        // Null when preferences.csv has no line for that asset type.
        public void GetPreferences(out Preferences preferences, AssetType type)
        {
            _preferences.TryGetValue(type, out preferences);
        }

        // Value is keyed "ACCOUNT|SYMBOL".
        public void GetPositions(out CollectionPropertyEx<PositionInfo> positions)
        {
            positions = _positions;
        }

        // True for a GTC or GTD order outside 09:30-16:00 Monday to Friday (local time).
        public bool IsOrderForNextSession()
        {
            var duration = _order.Duration.Value ?? "";
            if (!duration.StartsWith("GTC", StringComparison.OrdinalIgnoreCase) && !duration.StartsWith("GTD", StringComparison.OrdinalIgnoreCase))
                return false;
            var now = DateTime.Now;
            return now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday
                || now.TimeOfDay < new TimeSpan(9, 30, 0) || now.TimeOfDay >= new TimeSpan(16, 0, 0);
        }

        // Checks the working order; if it is fine, appends it to orders.log and sets LastMessage.
        public bool SendOrder(out string error)
        {
            var order = _order;
            var type = order.OrderType.Value;
            var hasLimit = type == OrderType.Limit || type == OrderType.StopLimit;
            var hasStop = type == OrderType.StopMarket || type == OrderType.StopLimit;
            error = !_accountNames.Contains(order.BrokerID.Value ?? "") ? string.Format("Unknown account '{0}'", order.BrokerID.Value)
                : string.IsNullOrEmpty(order.Symbol.Value) ? "Symbol is required"
                : order.Quantity.Value <= 0 ? "Quantity must be greater than zero"
                : hasLimit && !(order.LimitPrice.Value.Value > 0) ? "Limit price is required for a limit order"
                : hasStop && !(order.StopPrice.Value.Value > 0) ? "Stop price is required for a stop order"
                : null;
            if (error != null)
                return false;

            var legs = order.Legs.Select(leg => string.Format("{0} {1} {2}", leg.OrderAction.Value, leg.Quantity.Value, leg.Symbol.Value)).ToList();
            var limit = order.LimitPrice.Value.Value.ToString("0.00", CultureInfo.InvariantCulture);
            var stop = order.StopPrice.Value.Value.ToString("0.00", CultureInfo.InvariantCulture);
            var line = string.Join(",", new[]
            {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), order.BrokerID.Value,
                order.OrderAction.Value.ToString(), order.Quantity.Value.ToString(CultureInfo.InvariantCulture),
                order.Symbol.Value, type.ToString(), limit, stop, order.Duration.Value, order.Route.Value
            }.Concat(legs));
            File.AppendAllText(Path.Combine(_folder, "orders.log"), line + Environment.NewLine);

            _lastMessage.Value = string.Format("Order accepted: {0} {1} {2} {3}{4}{5} {6}{7}", order.OrderAction.Value,
                order.Quantity.Value, order.Symbol.Value, type, hasLimit ? " " + limit : "", hasStop ? " stop " + stop : "",
                order.Duration.Value, string.Concat(legs.Select(leg => " + " + leg)));
            return true;
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        private void Poll(object state)
        {
            if (Interlocked.Exchange(ref _polling, 1) == 1)
                return;
            try
            {
                var accountsChanged = _accountsFile.Reload(ReadAccounts);
                _durationsFile.Reload(rows => Fill(_durations, rows));
                _routesFile.Reload(rows => Fill(_routes, rows));
                _preferencesFile.Reload(rows => _preferences = rows.ToDictionary(
                    r => (AssetType)Enum.Parse(typeof(AssetType), r[0], true),
                    r => new Preferences { Duration = r[1], Route = r[2], QuantityInc = int.Parse(r[3], CultureInfo.InvariantCulture) }));
                _positionsFile.Reload(ReadPositions);
                var reset = Reset;
                if (accountsChanged && _timer != null && reset != null)
                {
                    reset(this, EventArgs.Empty);
                    // as the host's server does, the positions are delivered again after a reset
                    _positions.Value = new Dictionary<string, PositionInfo>(_positions.Value);
                }
            }
            finally
            {
                Interlocked.Exchange(ref _polling, 0);
            }
        }

        private void ReadAccounts(List<string[]> rows)
        {
            var names = rows.Select(r => r[0]).ToList();
            _accountNames = new HashSet<string>(names);
            // refilled quietly: the Reset that follows makes the client read the accounts again
            _accounts.Value.RaiseListChangedEvents = false;
            Fill(_accounts.Value, names);
            _accounts.Value.RaiseListChangedEvents = true;
        }

        private static void Fill(Dictionary<AssetType, CollectionProperty<SimpleClassProperty<string>>> collections, List<string[]> rows)
        {
            var values = collections.Keys.ToDictionary(type => type, type => rows
                .Where(r => string.Equals(r[0], type.ToString(), StringComparison.OrdinalIgnoreCase)).Select(r => r[1]).ToList());
            foreach (var pair in values)
                Fill(collections[pair.Key].Value, pair.Value);
        }

        private static void Fill(BindingList<SimpleClassProperty<string>> list, List<string> values)
        {
            list.Clear();
            foreach (var value in values)
                list.Add(new SimpleClassProperty<string>("Value") { Value = value });
        }

        // Updates the known positions, adds new ones (a new Value, raising PropertyChanged "Value") and
        // makes those no longer in the file flat (quantity and open P/L 0).
        private void ReadPositions(List<string[]> rows)
        {
            var values = new Dictionary<string, double[]>();
            foreach (var r in rows)
                values[r[0] + "|" + r[1]] = new[] { CsvFile.Number(r[2]), CsvFile.Number(r[3]), CsvFile.Number(r[4]), CsvFile.Number(r[5]) };
            var positions = new Dictionary<string, PositionInfo>(_positions.Value);
            foreach (var r in rows.Where(r => !positions.ContainsKey(r[0] + "|" + r[1])))
            {
                var position = new PositionInfo();
                position.Account.Value = r[0];
                position.Symbol.Value = r[1];
                positions[r[0] + "|" + r[1]] = position;
            }
            foreach (var pair in positions)
            {
                double[] v;
                if (values.TryGetValue(pair.Key, out v))
                    pair.Value.Update(v[0], v[1], v[2], v[3]);
                else
                    pair.Value.Update(0, pair.Value.AvgPrice.Value, 0, pair.Value.PercentChange.Value);
            }
            if (positions.Count > _positions.Value.Count)
                _positions.Value = positions;
        }
    }
}
