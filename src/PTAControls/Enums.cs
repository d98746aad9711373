/*
 * Defines the chart, pricing model, volatility and position-filter choices; the first three carry
 * display text in Description attributes. GetDescription returns that text, or the member name
 * when a member has no attribute.
 */
using System;
using System.ComponentModel;

namespace PTAControls
{
    public enum ChartTypeId
    {
        [Description("Profit & Loss")]
        ProfitLoss,
        [Description("Theoretical Value")]
        TheoreticalValue,
        [Description("Delta")]
        Delta,
        [Description("Gamma")]
        Gamma,
        [Description("Theta")]
        Theta,
        [Description("Vega")]
        Vega,
        [Description("Rho")]
        Rho
    }

    public enum PricingModelId
    {
        [Description("Black-Scholes")]
        BlackScholes,
        [Description("Binomial")]
        Binomial
    }

    public enum OptionVolatilityTypeId
    {
        [Description("Implied")]
        Implied,
        [Description("Fixed")]
        Fixed
    }

    public enum GraphPositionsType
    {
        All,
        Theoretical,
        Real
    }

    public static class Enums
    {
        public static string GetDescription(Enum value)
        {
            // A value that is not a named member has no field, so it falls back to its ToString
            // text, just like a member without the attribute.
            var field = value.GetType().GetField(value.ToString());
            var attributes = field == null ? new DescriptionAttribute[0] : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}
