namespace PTAnalyzer {
    /// <summary>
    /// Plain mutable holder of per-slice numbers; every field starts at zero until a caller assigns
    /// it.
    /// </summary>
    public class SliceData {
        public double uprice = 0;
        public double tv = 0;
        public double pnl = 0;
        public double delta = 0;
        public double gamma = 0;
        public double theta = 0;
        public double rho = 0;
        public double vega = 0;
    }
}
