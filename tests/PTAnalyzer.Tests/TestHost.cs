/*
 * Builds a throwaway folder per test holding CSV market data and trade server files. It points the
 * analyzer at those files through PTA_MARKETDATA and PTA_TRADESERVER and makes the folder the
 * current directory; Dispose restores the old directory and deletes the folder. Expirations are
 * derived from today, so tests compare against Monthly, Weekly and Quarterly instead of fixed
 * dates. CreateModel and Load let tests drive AnalyzerModel directly, while view tests start the
 * whole window over the same files. The assembly attribute turns off parallel test runs because
 * environment variables and the current directory are shared by the whole process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PTAControls;
using PTAnalyzer;
using TradeStation.MarketData.Interop;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PTAnalyzer.Tests
{
    /// <summary>
    /// A market data and trade server folder for one test, with dates relative to now:
    /// underlier TST at 100, strikes 80..120, a monthly, a weekly and a quarterly expiration.
    /// The working folder is the test folder, where the analyzer keeps its workspace.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        /// <summary>
        /// Read when the field initializes, before the constructor changes the current directory,
        /// so Dispose can return to it.
        /// </summary>
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();

        public TestHost()
        {
            // A GUID in "N" format gives each host its own folder, so one that failed to delete
            // does not collide with the next.
            Folder = Path.Combine(Path.GetTempPath(), "pta-" + Guid.NewGuid().ToString("N"));
            MarketData = Path.Combine(Folder, "marketdata");
            TradeServer = Path.Combine(Folder, "tradeserver");
            Directory.CreateDirectory(MarketData);
            Directory.CreateDirectory(TradeServer);
            // This is the third Friday of the month 20 days ahead, or of the following month if
            // that Friday falls before the target day. Since the third Friday is day 15 to 21,
            // Weekly (seven days later) stays in the same month. Quarterly is found starting from
            // the next month, so the dates sort as Monthly, Weekly, Quarterly.
            DateTime monthly = ThirdFriday(DateTime.Today.AddDays(20));
            Monthly = monthly;
            Weekly = monthly.AddDays(7);
            Quarterly = LastBusinessDayOfQuarter(monthly.AddMonths(1));
            WriteUnderlier(100);
            // The default mid is intrinsic value against 100 plus 2. The 100 strikes therefore
            // quote 1.90 bid, 2.10 ask and 2.00 mid, and the 80 call mids at 22.
            WriteOptions((isCall, strike, expiration) => Math.Max(0, isCall ? 100 - strike : strike - 100) + 2);
            Write(TradeServer, "accounts.csv", "ACCOUNT", "ACC1", "ACC2");
            Write(TradeServer, "durations.csv", "ASSETTYPE,DURATION", "Hugo,DAY", "Hugo,GTC", "Equity,DAY", "EquityOption,DAY", "EquityOption,GTC");
            Write(TradeServer, "routes.csv", "ASSETTYPE,ROUTE", "Hugo,Intelligent", "Equity,Intelligent", "EquityOption,Intelligent", "EquityOption,CBOE");
            Write(TradeServer, "preferences.csv", "ASSETTYPE,DURATION,ROUTE,QUANTITYINC", "Equity,DAY,Intelligent,100", "EquityOption,DAY,CBOE,1");
            // There are three positions: stock and two monthly 100 calls on ACC1, and 50 short
            // shares on ACC2. The view tests count and filter these rows.
            Write(TradeServer, "positions.csv", "ACCOUNT,SYMBOL,QUANTITY,AVGPRICE,OPENPL,PERCENTCHANGE",
                "ACC1,TST,100,95,500,5", "ACC2,TST,-50,104,-200,-4", "ACC1," + Symbol(true, 100, Monthly) + ",2,1.5,100,10");
            // These settings apply to the whole process, which is why the assembly disables
            // parallel tests.
            Environment.SetEnvironmentVariable("PTA_MARKETDATA", MarketData);
            Environment.SetEnvironmentVariable("PTA_TRADESERVER", TradeServer);
            Directory.SetCurrentDirectory(Folder);
        }

        public string Folder { get; private set; }
        public string MarketData { get; private set; }
        public string TradeServer { get; private set; }
        public DateTime Monthly { get; private set; }
        public DateTime Weekly { get; private set; }
        public DateTime Quarterly { get; private set; }

        public static string Symbol(bool isCall, double strike, DateTime expiration)
        {
            // A 100 call gives "TST ", six date digits, "C" and "100". The prefix is always ten
            // characters long, which ControlsTests relies on when it calls Substring(10).
            return string.Format(CultureInfo.InvariantCulture, "TST {0:yyMMdd}{1}{2}", expiration, isCall ? "C" : "P", strike);
        }

        public void WriteUnderlier(double last)
        {
            // Rewrites the single-row file. Bid and ask sit 0.1 either side of last; for example,
            // last 105 gives 104.9 and 105.1.
            Write(MarketData, "underliers.csv", "SYMBOL,DESCRIPTION,LAST,BID,ASK",
                string.Format(CultureInfo.InvariantCulture, "TST,Test Corp,{0},{1},{2}", last, last - 0.1, last + 0.1));
        }

        /// <summary>Writes the chain with each option's mid from price(isCall, strike, expiration), bid and ask 0.1 off it.</summary>
        public void WriteOptions(Func<bool, double, DateTime, double> price)
        {
            // This makes 3 expirations × 9 strikes (80 to 120 in steps of 5) × call and put, 54
            // rows. They are ordered by expiration, then strike, with the call before the put.
            var lines = from expiration in new[] { Monthly, Weekly, Quarterly }
                        from strike in Enumerable.Range(0, 9).Select(i => 80.0 + 5 * i)
                        from isCall in new[] { true, false }
                        let mid = price(isCall, strike, expiration)
                        select string.Format(CultureInfo.InvariantCulture, "{0},TST,{1},{2:yyyy-MM-dd},{3},100,{4},{5},{6}",
                            Symbol(isCall, strike, expiration), isCall ? "C" : "P", expiration, strike, mid - 0.1, mid + 0.1, mid);
            Write(MarketData, "options.csv", new[] { "SYMBOL,USYMBOL,TYPE,EXPIRATION,STRIKE,CONTRACTSIZE,BID,ASK,LAST" }.Concat(lines).ToArray());
        }

        public static void Write(string folder, string file, params string[] lines)
        {
            // Lines are joined with "\n" and end with one, written as ASCII. Any existing file is
            // replaced.
            File.WriteAllText(Path.Combine(folder, file), string.Join("\n", lines) + "\n", Encoding.ASCII);
        }

        /// <summary>A model joined to its data sets as the view joins it.</summary>
        public AnalyzerModel CreateModel(PositionsDataSet positions = null, SettingsDataSet settings = null)
        {
            // An empty settings table gets one default row, so tests can read Settings[0].
            if (settings == null)
            {
                settings = new SettingsDataSet();
                settings.Settings.Rows.Add(settings.Settings.NewSettingsRow());
            }
            var model = new AnalyzerModel();
            model.Initialize(new CALMarketDataProvider("", "", false), settings, positions ?? new PositionsDataSet(), new PositionsDataSet());
            return model;
        }

        /// <summary>Loads the symbol and waits for LoadCompleted, pumping the message loop.</summary>
        public static AnalyzerModel.LoadCompletedEventArgs Load(AnalyzerModel model, string symbol)
        {
            AnalyzerModel.LoadCompletedEventArgs result = null;
            // The handler is kept in a local so the same delegate can be removed afterwards, and a
            // later load does not write into this result.
            AnalyzerModel.LoadCompletedEventHandler handler = e => result = e;
            model.LoadCompleted += handler;
            model.LoadAsset(symbol);
            // Waits up to 500 rounds with a 10 ms sleep each, about five seconds plus event time.
            // DoEvents lets work posted to this thread run. The result stays null on timeout.
            for (int i = 0; i < 500 && result == null; ++i)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            model.LoadCompleted -= handler;
            return result;
        }

        private static DateTime ThirdFriday(DateTime from)
        {
            // Starts from day 1 and steps forward to the first Friday; 14 days later is the third
            // Friday.
            var day = new DateTime(from.Year, from.Month, 1);
            while (day.DayOfWeek != DayOfWeek.Friday)
                day = day.AddDays(1);
            day = day.AddDays(14);
            // If that Friday falls before the target date, the search repeats from the first of
            // the next month.
            return day >= from.Date ? day : ThirdFriday(new DateTime(from.Year, from.Month, 1).AddMonths(1));
        }

        private static DateTime LastBusinessDayOfQuarter(DateTime from)
        {
            var month = new DateTime(from.Year, from.Month, 1);
            // Quarter months are 3, 6, 9 and 12. For example, a start in April advances to June.
            while (month.Month % 3 != 0)
                month = month.AddMonths(1);
            // The last day of the quarter month is stepped back over a Saturday or Sunday to
            // Friday.
            var day = month.AddMonths(1).AddDays(-1);
            while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                day = day.AddDays(-1);
            return day;
        }

        public void Dispose()
        {
            // The previous directory is restored first, so the folder is no longer the working
            // directory when it is deleted. An IOException during deletion is ignored and the test
            // still passes.
            Directory.SetCurrentDirectory(_previousDirectory);
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
