// Stand-in for the host's market data service: instead of a live feed it reads plain files from the
// folder named by the environment variable PTA_MARKETDATA, else "marketdata" beside this assembly:
//   underliers.csv  SYMBOL,DESCRIPTION,LAST,BID,ASK
//   options.csv     SYMBOL,USYMBOL,TYPE,EXPIRATION,STRIKE,CONTRACTSIZE,BID,ASK,LAST
//                   (TYPE C or P, EXPIRATION yyyy-MM-dd, invariant-culture numbers)
// A file is read again on the next call after its last-write time changes, so editing LAST is a tick.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TradeStation.MarketData.Interop
{
    public class CAL
    {
        public enum ConnectionStatus
        {
            Unknown, Connecting, Connected, Offline, Aborted, Resetting, ExitingForUpgrade, InsufficentDiskSpace
        }
    }

    public class Quote
    {
        public string Symbol { get; set; }
        public string Description { get; set; }
        public double Last { get; set; }
        public double Bid { get; set; }
        public double Ask { get; set; }
    }

    public class OptionQuote
    {
        public string Symbol { get; set; }
        public string Underlier { get; set; }
        public bool IsCall { get; set; }
        public DateTime Expiration { get; set; }
        public double Strike { get; set; }
        public int ContractSize { get; set; }
        public double Bid { get; set; }
        public double Ask { get; set; }
        public double Last { get; set; }
    }

    public class CALMarketDataProvider
    {
        private readonly object _lock = new object();
        private readonly string _folder;
        private readonly CsvFile _underliersFile;
        private readonly CsvFile _optionsFile;
        private List<Quote> _underliers = new List<Quote>();
        private List<OptionQuote> _options = new List<OptionQuote>();

        // The login arguments of the host's service; the stand-in ignores them.
        public CALMarketDataProvider(string userId, string password, bool b)
        {
            _folder = Environment.GetEnvironmentVariable("PTA_MARKETDATA");
            if (string.IsNullOrEmpty(_folder))
                _folder = Path.Combine(Path.GetDirectoryName(typeof(CALMarketDataProvider).Assembly.Location), "marketdata");
            _underliersFile = new CsvFile(_folder, "underliers.csv");
            _optionsFile = new CsvFile(_folder, "options.csv");
        }

        // Connected while the folder exists, Offline otherwise.
        public CAL.ConnectionStatus Status
        {
            get { return Directory.Exists(_folder) ? CAL.ConnectionStatus.Connected : CAL.ConnectionStatus.Offline; }
        }

        // The underlier or option with that symbol (case-insensitive), null when unknown.
        public Quote GetQuote(string symbol)
        {
            Load();
            var quote = _underliers.FirstOrDefault(q => string.Equals(q.Symbol, symbol, StringComparison.OrdinalIgnoreCase));
            if (quote != null)
                return quote;
            var option = _options.FirstOrDefault(o => string.Equals(o.Symbol, symbol, StringComparison.OrdinalIgnoreCase));
            if (option == null)
                return null;
            return new Quote
            {
                Symbol = option.Symbol,
                Last = option.Last,
                Bid = option.Bid,
                Ask = option.Ask
            };
        }

        // All options of that underlier, in file order.
        public IList<OptionQuote> GetOptionChain(string underlier)
        {
            Load();
            return _options.Where(o => string.Equals(o.Underlier, underlier, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        // Underlier symbols starting with the prefix (case-insensitive), sorted.
        public IList<string> GetSymbols(string prefix)
        {
            Load();
            return _underliers.Select(q => q.Symbol)
                .Where(s => s.StartsWith(prefix ?? "", StringComparison.OrdinalIgnoreCase))
                .OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private void Load()
        {
            lock (_lock)
            {
                _underliersFile.Reload(rows => _underliers = rows.Select(r => new Quote
                {
                    Symbol = r[0],
                    Description = r[1],
                    Last = CsvFile.Number(r[2]),
                    Bid = CsvFile.Number(r[3]),
                    Ask = CsvFile.Number(r[4])
                }).ToList());
                _optionsFile.Reload(rows => _options = rows.Select(r => new OptionQuote
                {
                    Symbol = r[0],
                    Underlier = r[1],
                    IsCall = string.Equals(r[2], "C", StringComparison.OrdinalIgnoreCase),
                    Expiration = DateTime.ParseExact(r[3], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Strike = CsvFile.Number(r[4]),
                    ContractSize = int.Parse(r[5], CultureInfo.InvariantCulture),
                    Bid = CsvFile.Number(r[6]),
                    Ask = CsvFile.Number(r[7]),
                    Last = CsvFile.Number(r[8])
                }).ToList());
            }
        }
    }
}
