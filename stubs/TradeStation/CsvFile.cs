// Shared by the market data and trade server stand-ins: one plain CSV file (a header line, then
// comma-separated fields without quoting) that is parsed again whenever its last-write time changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TradeStation
{
    internal class CsvFile
    {
        private readonly string _path;
        private DateTime _readTime;
        private DateTime _failedTime;

        public CsvFile(string folder, string name)
        {
            _path = Path.Combine(folder, name);
        }

        // Calls parse with the rows after the header (fields trimmed, blank lines skipped) when the file
        // changed since its last successful parse, and tells whether it did. A missing file keeps the
        // previous data; so does one being written or a malformed one (parse must assign only once it
        // succeeded), which is reported once on stderr and tried again on the next check.
        public bool Reload(Action<List<string[]>> parse)
        {
            var time = File.GetLastWriteTimeUtc(_path);
            if (time == _readTime || !File.Exists(_path))
                return false;
            try
            {
                parse(File.ReadAllLines(_path).Skip(1).Where(line => line.Trim().Length > 0)
                    .Select(line => line.Split(',').Select(field => field.Trim()).ToArray()).ToList());
            }
            catch (Exception e)
            {
                if (time != _failedTime)
                    Console.Error.WriteLine("TradeStation stand-in: cannot read {0}: {1}", _path, e.Message);
                _failedTime = time;
                return false;
            }
            _readTime = time;
            return true;
        }

        public static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
