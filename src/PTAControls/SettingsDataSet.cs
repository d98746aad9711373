/*
 * Defines a typed DataSet with one Settings table, whose columns, types and defaults are declared
 * in the table constructor, and a SettingsRow type with a typed property per column. Overriding
 * NewRowFromBuilder and GetRowType makes the table create SettingsRow objects, so the indexer and
 * NewSettingsRow casts succeed. SettingsControl keeps a single row of this table, copies values in
 * by column name and writes the whole set to XML with its schema.
 */
using System;
using System.Data;
using System.Drawing;

namespace PTAControls
{
    public class SettingsDataSet : DataSet
    {
        public SettingsDataSet()
        {
            DataSetName = "SettingsDataSet";
            Tables.Add(new SettingsDataTable());
        }

        public SettingsDataTable Settings
        {
            // Looks the table up by name, so it returns null if the table was removed or renamed.
            get { return (SettingsDataTable)Tables["Settings"]; }
        }

        public class SettingsDataTable : TypedTableBase<SettingsRow>
        {
            /// <summary>
            /// Each AddColumn call gives name, type and default; the defaults are what
            /// LoadDefaultSettings restores and what LoadSettings uses for columns absent from a
            /// file.
            /// </summary>
            public SettingsDataTable()
            {
                // LoadSettings finds the table in a saved file by this name, so renaming it stops
                // older files from loading their values.
                TableName = "Settings";
                // SettingsControl has no editor for CurrentSpreadType or SliceHandlerState; they
                // are still saved and loaded with the rest of the row.
                PositionsDataSet.AddColumn(this, "CurrentSpreadType", typeof(string), "Single");
                PositionsDataSet.AddColumn(this, "WorkspaceSaveOnExit", typeof(bool), true);
                PositionsDataSet.AddColumn(this, "ShowRealPositionsForAccount", typeof(string), "");
                PositionsDataSet.AddColumn(this, "ShowFlatRealPositions", typeof(bool), false);
                PositionsDataSet.AddColumn(this, "ShowWeekleys", typeof(bool), true);
                PositionsDataSet.AddColumn(this, "ShowQuarterlys", typeof(bool), true);
                // Int columns back whole-number editors and enum choices; SettingsControl converts
                // editor decimals to this type before committing.
                PositionsDataSet.AddColumn(this, "ProximityOnStrikes", typeof(int), 10);
                PositionsDataSet.AddColumn(this, "ProximityOnExpirations", typeof(int), 4);
                PositionsDataSet.AddColumn(this, "PricingModel", typeof(int), (int)PricingModelId.BlackScholes);
                // Double columns receive the editor's value rounded to its decimal places.
                PositionsDataSet.AddColumn(this, "InterestRateFixedValue", typeof(double), 5.0);
                PositionsDataSet.AddColumn(this, "UpdateRate", typeof(int), 1000);
                PositionsDataSet.AddColumn(this, "GraphType", typeof(int), (int)ChartTypeId.ProfitLoss);
                PositionsDataSet.AddColumn(this, "OptVolatilityType", typeof(int), (int)OptionVolatilityTypeId.Implied);
                PositionsDataSet.AddColumn(this, "OptVolatilityFixedValue", typeof(double), 30.0);
                PositionsDataSet.AddColumn(this, "OptVolatilityTrimValue", typeof(double), 0.0);
                PositionsDataSet.AddColumn(this, "XShift", typeof(double), 0.0);
                PositionsDataSet.AddColumn(this, "XZoom", typeof(double), 20.0);
                PositionsDataSet.AddColumn(this, "NumPlots", typeof(int), 3);
                // Colours are stored as ARGB ints and turned back with Color.FromArgb when shown.
                PositionsDataSet.AddColumn(this, "Plot1Color", typeof(int), Color.White.ToArgb());
                PositionsDataSet.AddColumn(this, "Plot2Color", typeof(int), Color.Yellow.ToArgb());
                PositionsDataSet.AddColumn(this, "Plot3Color", typeof(int), Color.LightGreen.ToArgb());
                PositionsDataSet.AddColumn(this, "Plot4Color", typeof(int), Color.Cyan.ToArgb());
                PositionsDataSet.AddColumn(this, "GraphPositionsOfType", typeof(int), (int)GraphPositionsType.All);
                PositionsDataSet.AddColumn(this, "ShowCrossPoints", typeof(bool), true);
                PositionsDataSet.AddColumn(this, "ShowProbabilityCone", typeof(bool), true);
                PositionsDataSet.AddColumn(this, "SliceHandlerState", typeof(byte[]), null);
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder makes rows of this table SettingsRow
            /// instances.
            /// </summary>
            public SettingsRow this[int index]
            {
                get { return (SettingsRow)Rows[index]; }
            }

            /// <summary>
            /// Column accessors exist only for this subset; other columns are reached by name.
            /// </summary>
            public DataColumn ShowRealPositionsForAccountColumn { get { return Columns["ShowRealPositionsForAccount"]; } }
            public DataColumn ShowFlatRealPositionsColumn { get { return Columns["ShowFlatRealPositions"]; } }
            public DataColumn ShowWeekleysColumn { get { return Columns["ShowWeekleys"]; } }
            public DataColumn ShowQuarterlysColumn { get { return Columns["ShowQuarterlys"]; } }
            public DataColumn ProximityOnStrikesColumn { get { return Columns["ProximityOnStrikes"]; } }
            public DataColumn ProximityOnExpirationsColumn { get { return Columns["ProximityOnExpirations"]; } }
            public DataColumn PricingModelColumn { get { return Columns["PricingModel"]; } }
            public DataColumn InterestRateFixedValueColumn { get { return Columns["InterestRateFixedValue"]; } }
            public DataColumn UpdateRateColumn { get { return Columns["UpdateRate"]; } }
            public DataColumn GraphTypeColumn { get { return Columns["GraphType"]; } }
            public DataColumn OptVolatilityTypeColumn { get { return Columns["OptVolatilityType"]; } }
            public DataColumn OptVolatilityFixedValueColumn { get { return Columns["OptVolatilityFixedValue"]; } }
            public DataColumn OptVolatilityTrimValueColumn { get { return Columns["OptVolatilityTrimValue"]; } }
            public DataColumn XShiftColumn { get { return Columns["XShift"]; } }
            public DataColumn XZoomColumn { get { return Columns["XZoom"]; } }

            public SettingsRow NewSettingsRow()
            {
                // Returns a detached row filled with column defaults; the caller must add it to
                // Rows.
                return (SettingsRow)NewRow();
            }

            /// <summary>
            /// Used by NewRow and by loading, so rows created through this table are SettingsRow
            /// instances.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsRow(builder);
            }

            /// <summary>
            /// Tells the base table which row type this table creates.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(SettingsRow);
            }
        }

        /// <summary>
        /// Getters cast the boxed cell directly, so reading a null cell throws
        /// InvalidCastException; the Is...Null methods should be checked first.
        /// </summary>
        public class SettingsRow : DataRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads by column name, so renaming a column in the table constructor
            /// needs the same rename here.
            /// </summary>
            public string CurrentSpreadType { get { return (string)this["CurrentSpreadType"]; } set { this["CurrentSpreadType"] = value; } }
            public bool WorkspaceSaveOnExit { get { return (bool)this["WorkspaceSaveOnExit"]; } set { this["WorkspaceSaveOnExit"] = value; } }
            public string ShowRealPositionsForAccount { get { return (string)this["ShowRealPositionsForAccount"]; } set { this["ShowRealPositionsForAccount"] = value; } }
            public bool ShowFlatRealPositions { get { return (bool)this["ShowFlatRealPositions"]; } set { this["ShowFlatRealPositions"] = value; } }
            public bool ShowWeekleys { get { return (bool)this["ShowWeekleys"]; } set { this["ShowWeekleys"] = value; } }
            public bool ShowQuarterlys { get { return (bool)this["ShowQuarterlys"]; } set { this["ShowQuarterlys"] = value; } }
            public int ProximityOnStrikes { get { return (int)this["ProximityOnStrikes"]; } set { this["ProximityOnStrikes"] = value; } }
            public int ProximityOnExpirations { get { return (int)this["ProximityOnExpirations"]; } set { this["ProximityOnExpirations"] = value; } }
            public int PricingModel { get { return (int)this["PricingModel"]; } set { this["PricingModel"] = value; } }
            public double InterestRateFixedValue { get { return (double)this["InterestRateFixedValue"]; } set { this["InterestRateFixedValue"] = value; } }
            public int UpdateRate { get { return (int)this["UpdateRate"]; } set { this["UpdateRate"] = value; } }
            public int GraphType { get { return (int)this["GraphType"]; } set { this["GraphType"] = value; } }
            public int OptVolatilityType { get { return (int)this["OptVolatilityType"]; } set { this["OptVolatilityType"] = value; } }
            public double OptVolatilityFixedValue { get { return (double)this["OptVolatilityFixedValue"]; } set { this["OptVolatilityFixedValue"] = value; } }
            public double OptVolatilityTrimValue { get { return (double)this["OptVolatilityTrimValue"]; } set { this["OptVolatilityTrimValue"] = value; } }
            public double XShift { get { return (double)this["XShift"]; } set { this["XShift"] = value; } }
            public double XZoom { get { return (double)this["XZoom"]; } set { this["XZoom"] = value; } }
            public int NumPlots { get { return (int)this["NumPlots"]; } set { this["NumPlots"] = value; } }
            public int Plot1Color { get { return (int)this["Plot1Color"]; } set { this["Plot1Color"] = value; } }
            public int Plot2Color { get { return (int)this["Plot2Color"]; } set { this["Plot2Color"] = value; } }
            public int Plot3Color { get { return (int)this["Plot3Color"]; } set { this["Plot3Color"] = value; } }
            public int Plot4Color { get { return (int)this["Plot4Color"]; } set { this["Plot4Color"] = value; } }
            public int GraphPositionsOfType { get { return (int)this["GraphPositionsOfType"]; } set { this["GraphPositionsOfType"] = value; } }
            public bool ShowCrossPoints { get { return (bool)this["ShowCrossPoints"]; } set { this["ShowCrossPoints"] = value; } }
            public bool ShowProbabilityCone { get { return (bool)this["ShowProbabilityCone"]; } set { this["ShowProbabilityCone"] = value; } }
            public byte[] SliceHandlerState { get { return (byte[])this["SliceHandlerState"]; } set { this["SliceHandlerState"] = value; } }

            /// <summary>
            /// Null checks exist only for some columns; SettingsControl uses this one before
            /// reading the account name.
            /// </summary>
            public bool IsShowRealPositionsForAccountNull() { return IsNull("ShowRealPositionsForAccount"); }
            public bool IsShowFlatRealPositionsNull() { return IsNull("ShowFlatRealPositions"); }
            public bool IsProximityOnStrikesNull() { return IsNull("ProximityOnStrikes"); }
            public bool IsProximityOnExpirationsNull() { return IsNull("ProximityOnExpirations"); }
            public bool IsPricingModelNull() { return IsNull("PricingModel"); }
            public bool IsInterestRateFixedValueNull() { return IsNull("InterestRateFixedValue"); }
            public bool IsUpdateRateNull() { return IsNull("UpdateRate"); }
            public bool IsGraphTypeNull() { return IsNull("GraphType"); }
            public bool IsOptVolatilityTypeNull() { return IsNull("OptVolatilityType"); }
            public bool IsOptVolatilityFixedValueNull() { return IsNull("OptVolatilityFixedValue"); }
            public bool IsOptVolatilityTrimValueNull() { return IsNull("OptVolatilityTrimValue"); }
            public bool IsXShiftNull() { return IsNull("XShift"); }
            public bool IsXZoomNull() { return IsNull("XZoom"); }
            public bool IsSliceHandlerStateNull() { return IsNull("SliceHandlerState"); }
        }
    }
}
