/*
 * Connects an order data model to bound UI lists and to a PositionsDataSet. The constructor gets
 * one reusable Order from the model, then fetches the account, duration and route collections, the
 * preferences and the last server message. ListChanged handlers keep a stable BindingList per
 * collection in step with the model. InitOrder fills that Order from an OrderInfo, either as a
 * single order or as a spread, and SendOrder then submits what the model holds. Positions are
 * copied into the RealPositions table by LoadRealPositions and kept current through change events.
 * When the model raises Reset, both tables are cleared, every collection is fetched again and
 * OnResetServer is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using OrderEntryControls;
using OptionsComplex2010;
using PTAControls;
using TradeStation.Domain.OX;
using TradeStation.Domain.OX.Managed;
using IOrderInfo = OrderEntryControls.ISpreadInfo;

namespace PTAnalyzer
{
    public class OrderManager
    {
        /// <summary>
        /// The data model that owns the order, the collections and the positions; _orderevents is
        /// the same object seen through its event interface.
        /// </summary>
        private readonly OrderDataModel _dataModel;
        private readonly IOXDataModelEvents _orderevents;

        /// <summary>
        /// The one Order the model hands out in the constructor; InitOrder rewrites it for each
        /// trade, and Dispose sets it to null.
        /// </summary>
        private Order _order;

        /// <summary>
        /// Collections held by the model; each is replaced on every (re)initialisation, so its
        /// ListChanged handler is moved from the old instance to the new one.
        /// </summary>
        private CollectionProperty<SimpleClassProperty<string>> _accounts;
        private CollectionProperty<SimpleClassProperty<string>> _spreadDurations;
        private CollectionProperty<SimpleClassProperty<string>> _optionDurations;
        private CollectionProperty<SimpleClassProperty<string>> _equityDurations;
        private CollectionProperty<SimpleClassProperty<string>> _spreadRoutes;
        private CollectionProperty<SimpleClassProperty<string>> _equityRoutes;
        private CollectionProperty<SimpleClassProperty<string>> _optionRoutes;

        /// <summary>
        /// The model's own message property, which is replaced on each reset; _lastMessage below is
        /// the stable copy that callers bind to.
        /// </summary>
        private SimpleClassProperty<string> _lastServerMessage;
        private Preferences _equityPreferences;
        private Preferences _optionPreferences;


        public string Underlying
        {
            // A write-only setter; once Dispose has nulled the order, values are ignored.
            set
            {
                if(_order!=null)
                    _order.BaseSymbol.Value = value;
            }
        }

        public BindingList<string> Accounts
        {
            // The list is rebuilt from the model on every read, so callers always get the same
            // instance with current contents.
            get
            {
                UpdateAccountBinding();
                return _bindingAccount;
            }
        }

        private BindingList<string> _bindingAccount;
        public event OnTradeServerReset OnResetServer;

        /// <summary>
        /// Keeps one BindingList instance and refills it in place, so controls already bound to it
        /// see Clear and Add events rather than a new object. Entries without a value are skipped.
        /// </summary>
        private void UpdateAccountBinding()
        {
            if (_bindingAccount == null)
            {
                _bindingAccount = new BindingList<string>();
            }

            _bindingAccount.Clear();

            if(_accounts!=null)
            {
                foreach (var account in _accounts.Value.Where(account => account.HasValue))
                {
                    _bindingAccount.Add(account);
                }                
            }
        }
        /// <summary>
        /// Spread durations come from the AssetType.Hugo collection, as do the spread routes below.
        /// </summary>
        public BindingList<string> SpreadDurations
        {
            get
            {
                return BindingSpreadDuration(AssetType.Hugo);
            }
        }        
        public BindingList<string> EquityDurations
        {
            get
            {
                return BindingSpreadDuration(AssetType.Equity);
            }
        }
        public BindingList<string> OptionDurations
        {
            get
            {
                return BindingSpreadDuration(AssetType.EquityOption);
            }
        }

        /// <summary>
        /// Maps the asset kind to its cached BindingList and its source collection, creating the
        /// list on first use, then refills it with every duration that has a value. For example, a
        /// source holding "Day", "GTC" and one empty entry leaves the list with two items. A kind
        /// other than the three handled gets a fresh, uncached list, which stays empty because no
        /// source is chosen.
        /// </summary>
        private BindingList<string> BindingSpreadDuration(AssetType kind)
        {
            BindingList<string>             list    = null;
            CollectionProperty<SimpleClassProperty<string>>  durations = null;
            switch (kind)
            {
                case AssetType.Equity:
                    if (_bindingEquityDuration == null)
                    {
                        _bindingEquityDuration = new BindingList<string>();
                    }
                    list = _bindingEquityDuration;
                    durations = _equityDurations;
                    break;
                case AssetType.EquityOption:
                    if (_bindingOptionDuration == null)
                    {
                        _bindingOptionDuration = new BindingList<string>();
                    }
                    list = _bindingOptionDuration;
                    durations = _optionDurations;
                    break;                    
                case AssetType.Hugo:
                    if (_bindingSpreadDuration == null)
                    {
                        _bindingSpreadDuration = new BindingList<string>();
                    }
                    list = _bindingSpreadDuration;
                    durations = _spreadDurations;
                    break;
            }

            // Only reached for an unmatched kind, so the Clear below never works on a null list.
            if (list == null)
            {
                list = new BindingList<string>();
            }
            
            list.Clear();
            if(durations!=null)
            {
                foreach (var duration in durations.Value.Where(duration => duration.HasValue))
                {
                    list.Add(duration);
                }
            }

            return list;
        }

        public BindingList<string> SpreadRoutes
        {
            get
            {
                return BindingRoutes(AssetType.Hugo);
            }
        }
        public BindingList<string> EquityRoutes
        {
            get
            {
                return BindingRoutes(AssetType.Equity);
            }
        }
        public BindingList<string> OptionRoutes
        {
            get
            {
                return BindingRoutes(AssetType.EquityOption);
            }
        }
        /// <summary>
        /// Same pattern as BindingSpreadDuration, but for route collections: the cached list for
        /// the kind is cleared and refilled with each route that has a value.
        /// </summary>
        private BindingList<string> BindingRoutes(AssetType kind)
        {
            BindingList<string>                list    = null;
            CollectionProperty<SimpleClassProperty<string>>  routes = null;
            switch (kind)
            {
                case AssetType.Equity:
                    if (_bindingEquityRoutes == null)
                    {
                        _bindingEquityRoutes = new BindingList<string>();
                    }
                    list    = _bindingEquityRoutes;
                    routes  = _equityRoutes;
                    break;
                case AssetType.EquityOption:
                    if (_bindingOptionRoutes == null)
                    {
                        _bindingOptionRoutes = new BindingList<string>();
                    }
                    list    = _bindingOptionRoutes;
                    routes  = _optionRoutes;
                    break;
                case AssetType.Hugo:
                    if (_bindingSpreadRoutes == null)
                    {
                        _bindingSpreadRoutes = new BindingList<string>();
                    }
                    list    = _bindingSpreadRoutes;
                    routes  = _spreadRoutes;
                    break;
            }

            if (list == null)
            {
                list = new BindingList<string>();
            }
            
            list.Clear();
            if(routes!=null)
            {
                foreach (var route in routes.Value.Where(route=>route.HasValue))
                {
                    list.Add(route);
                }
            }
            return list;
        }

        /// <summary>
        /// Cached lists handed out by the public properties; they are created lazily and are never
        /// replaced, only cleared and refilled.
        /// </summary>
        private BindingList<string> _bindingSpreadDuration;
        private BindingList<string> _bindingOptionDuration;
        private BindingList<string> _bindingEquityDuration;
        private BindingList<string> _bindingSpreadRoutes;
        private BindingList<string> _bindingEquityRoutes;
        private BindingList<string> _bindingOptionRoutes;

        /// <summary>
        /// Stable message property exposed as LastMessage; GetLastMessage and
        /// LastMessagePropertyChanged copy the current server message into it.
        /// </summary>
        private readonly SimpleClassProperty<string> _lastMessage = new SimpleClassProperty<string>("Message");
        /// <summary>
        /// Set by LoadRealPositions; RefreshRealPosition needs it to be loaded first.
        /// </summary>
        private CollectionPropertyEx<PositionInfo>                     _positions;
        private readonly PositionsDataSet _dataSet;
        /// <summary>
        /// Written as the parent id of each position row this class inserts.
        /// </summary>
        private int                                                 m_masterRowID;

        /// <summary>
        /// The Reset handler is attached before the order and collections are fetched.
        /// InitializedDataModel then loads the lists that the binding properties read.
        /// </summary>
        public OrderManager(PositionsDataSet dataSet)
        {
            _dataSet            = dataSet;
            _dataModel          = new OrderDataModel();
            _dataModel.NeedUpdateForOptionChain(true);
            _orderevents        = _dataModel;
            _orderevents.Reset += OrdereventsReset; 
            _dataModel.InitOrder(out _order);
            InitializedDataModel();
        }

        /// <summary>
        /// Shared by the constructor and the Reset handler; each Get method detaches handlers from
        /// the collections it is about to replace.
        /// </summary>
        private void InitializedDataModel()
        {
            GetAccounts();
            GetDurations();
            GetRoutes();
            GetPreferences();
            GetLastMessage();
        }

        /// <summary>
        /// Detaching from the previous property first stops old instances from still writing into
        /// _lastMessage after a reset. The current value is copied straight away, because no change
        /// event comes for it.
        /// </summary>
        private void GetLastMessage()
        {
            if(_lastServerMessage!=null)
            {
                _lastServerMessage.PropertyChanged -= LastMessagePropertyChanged;
            }

            _lastServerMessage = _dataModel.LastMessage();
            _lastServerMessage.PropertyChanged += LastMessagePropertyChanged;
            _lastMessage.Value = _lastServerMessage.Value;

        }
        /// <summary>
        /// Only changes to "Value" are mirrored; a missing or empty server message becomes an empty
        /// string.
        /// </summary>
        private void LastMessagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                _lastMessage.Value =(_lastServerMessage != null && _lastServerMessage.HasValue) ? _lastServerMessage.Value : "";
            }
        }

        /// <summary>
        /// Each table is cleared between BeginLoadData and EndLoadData, with EndLoadData in a
        /// finally block so the table leaves load mode even if Clear throws. The collections are
        /// then fetched again, and subscribers are told last, once the new data is in place. The
        /// event is copied to a local so an unsubscribe between the check and the call cannot null
        /// it.
        /// </summary>
        private void OrdereventsReset(object sender, EventArgs e)
        {
            try
            {                
                _dataSet.RealPositions.BeginLoadData();
                _dataSet.RealPositions.Clear();
            }
            finally
            {
                _dataSet.RealPositions.EndLoadData();
            }
            try
            {                
                _dataSet.Accounts.BeginLoadData();
                _dataSet.Accounts.Clear();   
            }
            finally
            {
                _dataSet.Accounts.EndLoadData();
            }

            InitializedDataModel();
            var onReset = OnResetServer;
            if(onReset!=null)
                onReset(this, new EventArgs());
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~OrderManager() 
        {
            Dispose(false);
        }

        /// <summary>
        /// Work is done only on an explicit Dispose call; the finalizer path returns at once. The
        /// flag makes repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(IsDisposed || !disposing) 
                return;
            IsDisposed      = true;
            _order          = null;
            var disposable  = _dataModel as IDisposable;
            if(disposable!=null)
                disposable.Dispose();
        }

        public Preferences EquityPreferences
        {
            get { return _equityPreferences; }
        }

        public Preferences OptionPreferences
        {
            get { return _optionPreferences; }
        }

        public SimpleClassProperty<string> LastMessage
        {
            get { return _lastMessage; }
        }


        /// <summary>
        /// Each handler is removed from the old collection before the model hands out a new one, so
        /// resets do not stack handlers. A collection the model returns as null is left without a
        /// handler.
        /// </summary>
        private void GetRoutes()
        {
            if(_spreadRoutes!=null)
            {
                _spreadRoutes.Value.ListChanged -= SpreadRouteListChanged;
            }
            if (_equityRoutes != null)
            {
                _equityRoutes.Value.ListChanged -= EquityRouteListChanged;
            }
            if (_optionRoutes != null)
            {
                _optionRoutes.Value.ListChanged -= OptionRouteListChanged;
            }
            _dataModel.GetRoutes(out _spreadRoutes, AssetType.Hugo);
            _dataModel.GetRoutes(out _optionRoutes, AssetType.EquityOption);
            _dataModel.GetRoutes(out _equityRoutes, AssetType.Equity);

            if (_spreadRoutes != null)
            {
                _spreadRoutes.Value.ListChanged += SpreadRouteListChanged;
            }
            if (_equityRoutes != null)
            {
                _equityRoutes.Value.ListChanged += EquityRouteListChanged;
            }
            if (_optionRoutes != null)
            {
                _optionRoutes.Value.ListChanged += OptionRouteListChanged;
            }
        }

        /// <summary>
        /// Preferences are fetched again on each (re)initialisation, so the public getters return
        /// whichever instance is current.
        /// </summary>
        private void GetPreferences()
        {
            _dataModel.GetPreferences(out _equityPreferences, AssetType.Equity);
            _dataModel.GetPreferences(out _optionPreferences,AssetType.EquityOption);
        }

        private void SpreadRouteListChanged(object sender, ListChangedEventArgs e)
        {
            RouteListChanged(AssetType.Hugo, e);
        }
        private void EquityRouteListChanged(object sender, ListChangedEventArgs e)
        {
            RouteListChanged(AssetType.Equity, e);
        }
        private void OptionRouteListChanged(object sender, ListChangedEventArgs e)
        {
            RouteListChanged(AssetType.EquityOption, e);
        }

        /// <summary>
        /// Picks the cached list and source collection for the kind, creating the list if needed,
        /// then applies the change. An added route is appended to the end of the list, not placed
        /// at NewIndex. A changed route rebuilds the whole list through BindingRoutes. A reset
        /// clears the list. Other change types, such as deletions, leave the list as it is.
        /// </summary>
        private void RouteListChanged(AssetType kind, ListChangedEventArgs e)
        {
            BindingList<string>                     list    = null;
            CollectionProperty<SimpleClassProperty<string>>  routes  = null;
            switch (kind)
            {
                case AssetType.Equity:
                    if (_bindingEquityRoutes == null)
                    {
                        _bindingEquityRoutes = new BindingList<string>();
                    }
                    list = _bindingEquityRoutes;
                    routes = _equityRoutes;
                    break;
                case AssetType.EquityOption:
                    if (_bindingOptionRoutes == null)
                    {
                        _bindingOptionRoutes = new BindingList<string>();
                    }
                    list = _bindingOptionRoutes;
                    routes = _optionRoutes;
                    break;
                case AssetType.Hugo:
                    if (_bindingSpreadRoutes == null)
                    {
                        _bindingSpreadRoutes = new BindingList<string>();
                    }
                    list = _bindingSpreadRoutes;
                    routes = _spreadRoutes;
                    break;
            }
            // For the three handled kinds the list is never null here, so only an unknown kind
            // returns.
            if (routes == null && list == null) return;
            switch (e.ListChangedType )
            {
                case ListChangedType.ItemAdded         :
                    if (routes != null && routes[e.NewIndex].HasValue)
                        list.Add(routes[e.NewIndex].Value);
                    break;
                case ListChangedType.ItemChanged       :
                    if (routes != null && routes[e.NewIndex].HasValue)
                        BindingRoutes(kind);
                    break;
                case ListChangedType.Reset             :
                    list.Clear();
                    break;
                    
            }
            
        }

        /// <summary>
        /// Same handler swap as GetRoutes, for the three duration collections.
        /// </summary>
        private void GetDurations()
        {
            if(_spreadDurations!=null)
            {
                _spreadDurations.Value.ListChanged -= SpreadDurationListChanged;
            }
            if (_optionDurations != null)
            {
                _optionDurations.Value.ListChanged -= OptionDurationListChanged;
            }
            if (_equityDurations != null)
            {
 _equityDurations.Value.ListChanged -= EquityDurationListChanged;
            }
            _dataModel.GetDurations(out _spreadDurations, AssetType.Hugo);
            _dataModel.GetDurations(out _optionDurations, AssetType.EquityOption);
            _dataModel.GetDurations(out _equityDurations, AssetType.Equity);           

            if (_spreadDurations != null)
            {
                _spreadDurations.Value.ListChanged += SpreadDurationListChanged;
            }
            if (_optionDurations != null)
            {
                _optionDurations.Value.ListChanged += OptionDurationListChanged;
            }
            if (_equityDurations != null)
            {
                _equityDurations.Value.ListChanged += EquityDurationListChanged;
            }

        }
        private void SpreadDurationListChanged(object sender, ListChangedEventArgs e)
        {
            DurationListChanged(AssetType.Hugo, e);
        }
        private void OptionDurationListChanged(object sender, ListChangedEventArgs e)
        {
            DurationListChanged(AssetType.EquityOption, e);
        }
        private void EquityDurationListChanged(object sender, ListChangedEventArgs e)
        {
            DurationListChanged(AssetType.Equity, e);
        }

        /// <summary>
        /// Mirrors RouteListChanged for durations: an added item is appended, a changed item
        /// rebuilds the list through BindingSpreadDuration, and a reset clears it.
        /// </summary>
        private void DurationListChanged(AssetType kind, ListChangedEventArgs e)
        {
            BindingList<string>                     list        = null;
            CollectionProperty<SimpleClassProperty<string>>  durations   = null;
            switch (kind)
            {
                case AssetType.Equity:
                    if (_bindingEquityDuration == null)
                    {
                        _bindingEquityDuration = new BindingList<string>();
                    }
                    list = _bindingEquityDuration;
                    durations = _equityDurations;
                    break;
                case AssetType.EquityOption:
                    if (_bindingOptionDuration == null)
                    {
                        _bindingOptionDuration = new BindingList<string>();
                    }
                    list = _bindingOptionDuration;
                    durations = _optionDurations;
                    break;
                case AssetType.Hugo:
                    if (_bindingSpreadDuration == null)
                    {
                        _bindingSpreadDuration = new BindingList<string>();
                    }
                    list = _bindingSpreadDuration;
                    durations = _spreadDurations;
                    break;

            }
            if (durations == null && list == null) return;
            switch (e.ListChangedType )
            {
                case ListChangedType.ItemAdded         :
                    if(durations!=null && durations[e.NewIndex].HasValue)
                        list.Add(durations[e.NewIndex].Value);
                    break;
                case ListChangedType.ItemChanged       :
                    if (durations != null && durations[e.NewIndex].HasValue)
                        BindingSpreadDuration(kind);
                    break;
                case ListChangedType.Reset             :
                    list.Clear();
                    break;
                    
            }
        }


        /// <summary>
        /// Accounts are fetched for AssetType.EquityOption. Each account is also loaded into the
        /// data set's Accounts table, and then the binding list is built; this also creates
        /// _bindingAccount before AccountListChanged can use it.
        /// </summary>
        private void GetAccounts()
        {            
            if (_accounts != null)
            {
                _accounts.Value.ListChanged -= AccountListChanged;
            }

            _dataModel.GetAccounts(out _accounts, AssetType.EquityOption);
            if (_accounts != null)
            {
                _accounts.Value.ListChanged += AccountListChanged;
                foreach (string account in _accounts.Value )
                {
                    InsertAccount(account);
                }
                UpdateAccountBinding();
            }
        }
        /// <summary>
        /// An added account goes into both the data set table and the binding list. A reset clears
        /// only the binding list, and other change types are ignored.
        /// </summary>
        private void AccountListChanged(object sender, ListChangedEventArgs e)
        {
            if (_accounts == null) return;
            switch (e.ListChangedType )
            {
                case ListChangedType.ItemAdded         :
                    if (_accounts[e.NewIndex].HasValue)
                    {
                        InsertAccount(_accounts[e.NewIndex].Value);
                        _bindingAccount.Add(_accounts[e.NewIndex].Value);
                    }
                    break;
                
                case ListChangedType.Reset             :
                    _bindingAccount.Clear();
                    break;
                    
            }
        }

        /// <summary>
        /// Builds a row in which only the account-name column is filled. LoadDataRow with
        /// acceptChanges false updates a row whose primary key matches, if the table has one;
        /// otherwise it appends a new row.
        /// </summary>
        private void InsertAccount(string account)
        {
            var row     = new object[_dataSet.Accounts.Columns.Count];
            row[_dataSet.Accounts.AC_AccountNameColumn.Ordinal    ]     = account;
            _dataSet.Accounts.LoadDataRow(row, false);
        }

        /// <summary>
        /// Chooses open or close from the first RealPositions row for this account and symbol.
        /// Example: with a LONG position of 10, a SHORTPEND of 5 gives SELLTOCLOSE, while 12
        /// throws. With no row, or a FLAT one, the side alone decides between BUYTOOPEN and
        /// SELLTOOPEN. Any other combination ends in the final throw.
        /// </summary>
        private OrderAction DetermineOrderAction(Side side, int qty, string account, string symbol)
        {
            if (side == Side.Unknown)
                throw new ArgumentException("Can't determine order action - order side is invalid");

            var rows                    = _dataSet.RealPositions.Where(rprow => rprow.RP_Account == account && rprow.RP_Symbol == symbol);
            var currentSide             = Side.Unknown;
            int currentQuantity         = 0;
    
            if(rows.Count() > 0)
            {
                var firstRow            = rows.First();
                currentSide             = firstRow.RP_SIDE;
                // The stored quantity is signed (negative for SHORT, see GetSide), so its absolute
                // value is what is compared with the requested quantity.
                currentQuantity         = Math.Abs(firstRow.RP_Quantity);
            }
                
            if(currentSide == Side.Unknown || currentSide == Side.FLAT)
            {
                if(side == Side.LONGPEND)
                    return OrderAction.BUYTOOPEN;
                if (side == Side.SHORTPEND)
                    return OrderAction.SELLTOOPEN;
            }else if(currentSide == Side.LONG)
            {
                if(side== Side.LONGPEND)
                    return OrderAction.BUYTOOPEN;
                if (side == Side.SHORTPEND)
                {
                    if (qty <= currentQuantity)
                        return OrderAction.SELLTOCLOSE;
                    else
                    {
                        throw new Exception("Sell Quantity is greater than existing LONG position");
                    }
                }
            }else if(currentSide == Side.SHORT)
            {
                if(side == Side.LONGPEND)
                {
                    if (qty <= currentQuantity)
                        return OrderAction.BUYTOCLOSE;
                    else
                    {
                        throw new Exception("Buy Quantity is greater than existing SHORT position");
                    }
                }
                else if (side == Side.SHORTPEND)
                    return OrderAction.SELLTOOPEN;
            }

            throw new Exception("Unable to determine order action");
        }
        /// <summary>
        /// Rejects an empty account and spreads with more than four legs, before the order is
        /// touched.
        /// </summary>
        private static void ValidateOrderInfo(IOrderInfo oi)
        {
            if (oi.Account.Length == 0)
            {
                throw new ArgumentException(String.Format("Invalid or missing Account. {0}", oi.Account));
            }
            if (oi.Legs.Count > 4)
            {
                throw new ArgumentException(String.Format("Can not trade spreads with more than 4 legs."));
            }
        }

        /// <summary>
        /// The legs are cleared before filling, so extra legs from the previous order do not carry
        /// over into this one. An OrderInfo with no legs, or null legs, becomes a single order;
        /// otherwise it becomes a spread.
        /// </summary>
        public void InitOrder(OrderInfo oi)
        {
            _order.GeneratingApp.Value = 86; 
            ValidateOrderInfo(oi);
            _order.Legs.Clear();
            if (oi.Legs == null || oi.Legs.Count == 0)
            {
                SetSingleOrderProperties(oi);
            }
            else
            {
                SetSpreadOrderProperties(oi);
            }
        }
        public bool IsOrderForNextSesson()
        {
            return _dataModel.IsOrderForNextSession();
        }

        /// <summary>
        /// Any exception from the model becomes a false result with its message in error, so
        /// callers only need to check the return value.
        /// </summary>
        public bool SendOrder(out string error)
        {
            try
            {
                return _dataModel.SendOrder(out error);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Fills the order for one instrument. Quantity is sent as an absolute value, and the
        /// direction comes from DetermineOrderAction, which can throw if the position does not
        /// allow it.
        /// </summary>
        protected void SetSingleOrderProperties(OrderInfo oi)
        {
            _order.MarketData.BaseSymbol.Value      = oi.BaseSymbol;
            _order.BaseSymbol.Value                 = oi.BaseSymbol;
            _order.Duration.Value                   = oi.Duration;            
            // An unrecognised type string falls back to Limit.
            _order.OrderType.Value                  = oi.Type  =="Limit" ? OrderType.Limit :
                                                      oi.Type  =="Market" ? OrderType.Market :
                                                      oi.Type == "Stop Market" ? OrderType.StopMarket :
                                                      oi.Type == "Stop Limit" ? OrderType.StopLimit :
                                                      OrderType.Limit;
            _order.LimitPrice.Value.Value           = oi.LimitPrice;
            _order.StopPrice.Value.Value            = oi.StopPrice;
            _order.Symbol.Value                     = oi.Symbol;
            _order.Quantity.Value                   = Math.Abs(oi.Quantity);
            _order.BrokerID.Value                   = oi.Account;
            _order.OrderAction.Value                = DetermineOrderAction(oi.Side, oi.Quantity, oi.Account, oi.Symbol); 

            switch (oi.Instrument)
            {
                case InstrumentType.Option:
                    // The expiration is stored as an OLE Automation date (days as a double). Call
                    // maps to 0 and any other option type maps to 1. Options set category 3 and
                    // equities set category 2.
                    _order.ExpirationDate.Value                     = oi.OptionExpiration.ToOADate();
                    _order.MarketData.StrikePrice.Value             = oi.OptionStrike;
                    _order.MarketData.OptionType.Value              = oi.OptionType == OptionType.Call ? 0 : 1;
                    _order.MarketData.Category.Value                = 3;                 
                    break;
                case InstrumentType.Equity:
                    _order.MarketData.Category.Value                = 2;                    
                    break;                    
            }
        }

        /// <summary>
        /// The first leg's action, quantity and symbol go onto the order itself; each later leg is
        /// added to _order.Legs. For example, a three-leg spread puts leg 1 on the order and legs 2
        /// and 3 in Legs. Actions come from GetOrderAction(leg.Side), not from existing positions,
        /// and the route is set only on this path.
        /// </summary>
        protected void SetSpreadOrderProperties(OrderInfo oi)
        {
            // Limit and stop are zeroed first and then overwritten from oi below.
            _order.LimitPrice.Value.Value           = 0;
            _order.StopPrice.Value.Value            = 0;
            _order.MarketData.BaseSymbol.Value      = oi.BaseSymbol;
            _order.BaseSymbol.Value                 = oi.BaseSymbol;
            _order.Duration.Value                   = oi.Duration;            
            _order.OrderType.Value                  = oi.Type   ==  "Limit" ? OrderType.Limit :
                                                        oi.Type == "Market" ? OrderType.Market :
                                                        oi.Type == "Stop Market" ? OrderType.StopMarket :
                                                        oi.Type == "Stop Limit" ? OrderType.StopLimit : 
                                                        OrderType.Limit;
            _order.LimitPrice.Value.Value           = oi.LimitPrice;
            _order.StopPrice.Value.Value            = oi.StopPrice;
            _order.Route.Value                      = oi.Route;                        
            _order.BrokerID.Value                   = oi.Account;
            _order.MultiLegOrderName.Value          = oi.ShortDescription;
            // Setup First leg
            bool  first = true;
            foreach (OrderInfo.OrderLeg leg in oi.Legs)
            {
                if (first)
                {                    
                    _order.OrderAction.Value = GetOrderAction(leg.Side);                    
                    _order.Quantity.Value = Math.Abs(leg.Quantity);
                    _order.Symbol.Value = leg.Symbol;
                    switch (leg.Instrument)
                    {
                        case InstrumentType.Equity:
                            _order.MarketData.Category.Value                = 2;                    
                            break;
                        case InstrumentType.Option:
                            // An option first leg overrides the base symbol set from oi with the
                            // leg's own.
                            _order.BaseSymbol.Value                         = leg.BaseSymbol;                            
                            _order.ExpirationDate.Value                     = leg.ExpirationDate.ToOADate();
                            _order.MarketData.StrikePrice.Value             = leg.StrikePrice;
                            _order.MarketData.OptionType.Value              = leg.PutOrCall;
                            _order.MarketData.Category.Value                = 3;                 
                            break;
                            
                    }
                }
                else
                {
                    var legInfo                     = new OrderLeg();
                    legInfo.Symbol.Value            = leg.Symbol;
                    legInfo.Quantity.Value          = Math.Abs(leg.Quantity);
                    legInfo.BaseSymbol.Value        = leg.BaseSymbol;
                    legInfo.OrderAction.Value       = GetOrderAction(leg.Side);   

                    switch (leg.Instrument)
                    {
                        case InstrumentType.Equity:
                            break;
                        case InstrumentType.Option:
                            legInfo.ExpirationDate.Value = leg.ExpirationDate.ToOADate();
                            legInfo.StrikePrice.Value           = leg.StrikePrice;
                            legInfo.Symbol.Value                = leg.Symbol;
                            // A PutOrCall value of 1 marks the leg as a put; any other value is a
                            // call.
                            legInfo.IsPut.Value                 = leg.PutOrCall == 1 ? true : false;
                            break;
                            
                    }

                    _order.Legs.Add(legInfo);
                }
                first = false;
            }
        }

        /// <summary>
        /// Fixed mapping from side to action: LONGPEND and LONG give BUYTOOPEN, FLATPEND gives
        /// BUYTOCLOSE, SHORTPEND gives SELLTOCLOSE and SHORT gives SELLTOOPEN. Any other side,
        /// including FLAT and Unknown, falls through to BUYTOOPEN.
        /// </summary>
        private static OrderAction GetOrderAction(Side side)
        {
            switch (side)
            {
                case Side.LONGPEND:
                return OrderAction.BUYTOOPEN;
                case Side.LONG:
                return OrderAction.BUYTOOPEN;                
                case Side.FLATPEND:
                return OrderAction.BUYTOCLOSE;
                case Side.SHORTPEND:
                return OrderAction.SELLTOCLOSE;
                case Side.SHORT:
                return OrderAction.SELLTOOPEN;
            }
            return OrderAction.BUYTOOPEN;
        }

        
        
        /// <summary>
        /// Rows are written before the collection handler is attached, so the first load is done
        /// directly and later "Value" changes arrive through PositionsPropertyChanged.
        /// </summary>
        public void LoadRealPositions()
        {
            _dataModel.GetPositions(out _positions);
            RefreshRealPosition();
           _positions.PropertyChanged += PositionsPropertyChanged;
        }

        /// <summary>
        /// Needs LoadRealPositions to have set _positions first; EndLoadData runs in the finally
        /// block even if an insert throws.
        /// </summary>
        public void RefreshRealPosition()
        {
            try
            {
                _dataSet.RealPositions.BeginLoadData();
                InsertOrUpdatePositions(_positions);
            }
            finally
            {
                _dataSet.RealPositions.EndLoadData();
            }
        }

        /// <summary>
        /// Uses a DataTable.Select filter on symbol and account and returns the first match, or
        /// null if there is none.
        /// </summary>
        private PositionsDataSet.RealPositionsRow FindRealPositionRow(string symbol, string account)
        {
                var rows = _dataSet.RealPositions.Select(string.Format("{0} = '{1}' AND {2} = '{3}'", _dataSet.RealPositions.RP_SymbolColumn.ColumnName, EscapeFilterValue(symbol),
                    _dataSet.RealPositions.RP_AccountColumn.ColumnName, EscapeFilterValue(account)));
                if (rows.Length > 0)
                {
                    return rows[0] as PositionsDataSet.RealPositionsRow;
                }
                else
                {
                    return null;
                }
        }

        /// <summary>
        /// Doubles single quotes so they stay literal inside the quoted filter value; for example,
        /// A'B becomes A''B.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void PositionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var positions = sender as CollectionPropertyEx<PositionInfo>;
            if (positions == null) return;
            if (string.Equals(e.PropertyName, "Value"))
            {
                InsertOrUpdatePositions(positions);
            }
        }

        /// <summary>
        /// Fires for a single position whose properties changed; it runs the same insert-or-update
        /// path as a full refresh.
        /// </summary>
        private void PosPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var position = sender as PositionInfo;
            if (position == null) return;
            InsertOrUpdatePosition(position);
            
        }

        private void InsertOrUpdatePositions(CollectionPropertyEx<PositionInfo> positions)
        {
                foreach (var pos in positions.Value.Values)
                {
                    InsertOrUpdatePosition(pos);
                }
            
        }

        /// <summary>
        /// A new position gets a row and a handler of its own; removing the handler before adding
        /// it keeps exactly one subscription per position. An existing row is updated in place.
        /// </summary>
        private void InsertOrUpdatePosition(PositionInfo pos)
        {
            if (pos == null) return;
            var row = FindRealPositionRow(pos.Symbol.Value, pos.Account.Value);
            
            if (row == null)
            {
                InsertRealPositionRow(pos);
                pos.PropertyChanged -= PosPropertyChanged;
                pos.PropertyChanged += PosPropertyChanged;
            }
            else
            {
                
                    UpdateRealPositionRow(pos, row);
            }
        }

        private bool InstrumentLoaded(PositionInfo pos)
        {
            PositionsDataSet.OptionsRow optionRow = _dataSet.GetOptionBySymbol(pos.Symbol);
            PositionsDataSet.UnderliersRow underlierRow = _dataSet.GetUnderlierBySymbol(pos.Symbol);
            return optionRow != null || underlierRow != null;
        }

        /// <summary>
        /// PercentChange is stored as a fraction, so 2.5 becomes 0.025, and an exact zero stays 0.
        /// The side comes from the sign of the quantity, and instrument details are filled before
        /// the row is added.
        /// </summary>
        private void InsertRealPositionRow(PositionInfo pos)
        {
            var row         = _dataSet.RealPositions.NewRealPositionsRow();
            row.RP_PARENTID = m_masterRowID;
            row.RP_Symbol   = pos.Symbol.Value;
            row.RP_Account  = pos.Account.Value;
            row.RP_AvgPrice = pos.AvgPrice.Value;
            row.RP_PercentChange    = Math.Abs(pos.PercentChange.Value - 0) > Double.Epsilon ? pos.PercentChange.Value/100.0 : 0;
            row.RP_Quantity = (int)pos.Quantity.Value;
            row.RP_OpenPL   = pos.OpenPL.Value;
            row.RP_SIDE = GetSide(row.RP_Quantity);
            UpdateInstrumentInfo(row);
            _dataSet.RealPositions.AddRealPositionsRow(row);
        }

        /// <summary>
        /// Looks the symbol up as an option first, then as an underlier. A match overwrites the
        /// symbol with the stored one and fills the type details. If neither lookup matches, the
        /// row is left unchanged.
        /// </summary>
        private void UpdateInstrumentInfo(PositionsDataSet.RealPositionsRow r)
        {
            PositionsDataSet.OptionsRow optionRow = _dataSet.GetOptionBySymbol(r.RP_Symbol);
            PositionsDataSet.UnderliersRow underlierRow = _dataSet.GetUnderlierBySymbol(r.RP_Symbol);
            if (optionRow != null)
            {
                r.RP_OTYPE = (OptionType)optionRow.OTYPE;
                r.RP_EXPIRATION = optionRow.EXPIRATION;
                r.RP_STRIKE = optionRow.STRIKE;
                r.RP_CNTRSIZE = optionRow.CONTRACTSIZE;
                r.RP_InstrumentType
                    = (int)InstrumentType.Option;
                r.RP_Symbol = optionRow.SYMBOL;
                r.RP_USYMBOL = optionRow.USYMBOL;
            }
            else if (underlierRow != null)
            {
                r.RP_OTYPE = OptionType.Stock;
                r.RP_InstrumentType
                    = (int)InstrumentType.Equity;
                r.RP_Symbol = underlierRow.SYMBOL;
                r.RP_USYMBOL = underlierRow.SYMBOL;
            }
        }

        /// <summary>
        /// Each column is written only when it is null or differs from the position, which avoids
        /// change events for equal values. The side is recomputed only when the quantity changes.
        /// </summary>
        private void UpdateRealPositionRow(PositionInfo pos, PositionsDataSet.RealPositionsRow row)
        {
            if (row.IsRP_SymbolNull() || row.RP_Symbol != pos.Symbol.Value)
            {
                row.RP_Symbol = pos.Symbol.Value;
            }
            if (row.IsRP_AccountNull() || row.RP_Account != pos.Account.Value)
            {
                row.RP_Account = pos.Account.Value;
            }
            if (row.IsRP_OpenPLNull() || Math.Abs(row.RP_OpenPL - pos.OpenPL.Value) > Double.Epsilon)
            {
                row.RP_OpenPL = pos.OpenPL.Value;
            }
            if (row.IsRP_AvgPriceNull() || Math.Abs(row.RP_AvgPrice - pos.AvgPrice.Value) > Double.Epsilon)
            {
                row.RP_AvgPrice = pos.AvgPrice.Value;
            }
            if (row.IsRP_PercentChangeNull() || Math.Abs(row.RP_PercentChange - pos.PercentChange.Value) > Double.Epsilon)
            {
                // Stores the same fraction form as InsertRealPositionRow: the raw percent divided
                // by 100, with zero kept as 0.
                row.RP_PercentChange = Math.Abs(pos.PercentChange.Value - 0.0) < Double.Epsilon ? 0 : pos.PercentChange.Value / 100.0;
            }
            if (row.IsRP_QuantityNull() || Math.Abs(row.RP_Quantity - pos.Quantity.Value) > Double.Epsilon)
            {
                row.RP_Quantity = (int)pos.Quantity.Value;
                row.RP_SIDE = GetSide(row.RP_Quantity);
            }
        }

        /// <summary>
        /// Positive quantities map to LONG, zero to FLAT and negative ones to SHORT; for example,
        /// -5 gives SHORT.
        /// </summary>
        private static Side GetSide(int qty)
        {
            if (qty > 0)
            {
                return Side.LONG;
            }
            if (qty == 0)
            {
                return Side.FLAT;
            }
            return Side.SHORT;
        }

        /// <summary>
        /// Runs UpdateInstrumentInfo again on every row, so rows inserted before their option or
        /// underlier row existed get their type, strike and expiry filled once that row is present.
        /// </summary>
        public void MaintainRealPositionsInstrumentsData()
        {
            _dataSet.RealPositions.BeginLoadData();
            foreach (PositionsDataSet.RealPositionsRow row in _dataSet.RealPositions)
            {
                UpdateInstrumentInfo(row);
            }
            _dataSet.RealPositions.EndLoadData();
        }

        
    }
}
