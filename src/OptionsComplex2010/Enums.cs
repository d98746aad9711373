/*
 * Lists position sides (including pending sides), instrument kinds and option kinds used by the
 * order classes.
 */
namespace OptionsComplex2010
{
    public enum Side
    {
        Unknown,
        FLAT,
        LONG,
        SHORT,
        LONGPEND,
        SHORTPEND,
        FLATPEND
    }

    public enum InstrumentType
    {
        Equity,
        Option
    }

    public enum OptionType
    {
        Call,
        Put,
        Stock
    }
}
