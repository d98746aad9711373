/*
 * Plain container of nine double values: profit and loss, Greek sensitivities, and intrinsic and
 * extrinsic parts.
 */
namespace PTAnalyzer
{
    public class OCCalcResults
    {
        public double PnL;
        public double TV;
        public double Delta;
        public double Gamma;
        public double Vega;
        public double Theta;
        public double Rho;
        public double Extrinsic;
        public double Intrinsic;

    }
}
