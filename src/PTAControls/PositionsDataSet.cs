/*
 * A typed ADO.NET DataSet holding market quotes (underliers, options), modelled positions with
 * their legs, real account positions and account names, each in its own nested table class. The
 * constructor builds every table, then links Positions to Legs by a named relation, so parent rows
 * can list their legs. Each table overrides the row factory and row type, so NewRow and child-row
 * lookups yield the nested row classes. The row properties cast column values directly, so a
 * column still holding DBNull throws InvalidCastException when read. Symbol lookups go through the
 * string primary keys.
 */
using System;
using System.Data;

namespace PTAControls
{
    public class PositionsDataSet : DataSet
    {
        public PositionsDataSet()
        {
            DataSetName = "PositionsDataSet";
            Tables.Add(new UnderliersDataTable());
            Tables.Add(new OptionsDataTable());
            Tables.Add(new PositionsDataTable());
            Tables.Add(new LegsDataTable());
            Tables.Add(new RealPositionsDataTable());
            Tables.Add(new AccountsDataTable());
            // This overload of Relations.Add also creates a unique constraint on Positions.ID and
            // a foreign key on Legs.POSITION_ID whose default delete rule cascades. Deleting a
            // position therefore deletes its legs, and adding a leg whose non-null POSITION_ID has
            // no matching position throws.
            Relations.Add("Positions_Legs", Positions.IDColumn, Legs.POSITION_IDColumn);
        }

        /// <summary>
        /// Looks the table up by the TableName set in its constructor. If the two names ever
        /// differ, the indexer returns null and so does this accessor.
        /// </summary>
        public UnderliersDataTable Underliers
        {
            get { return (UnderliersDataTable)Tables["Underliers"]; }
        }

        public OptionsDataTable Options
        {
            get { return (OptionsDataTable)Tables["Options"]; }
        }

        public PositionsDataTable Positions
        {
            get { return (PositionsDataTable)Tables["Positions"]; }
        }

        public LegsDataTable Legs
        {
            get { return (LegsDataTable)Tables["Legs"]; }
        }

        public RealPositionsDataTable RealPositions
        {
            get { return (RealPositionsDataTable)Tables["RealPositions"]; }
        }

        public AccountsDataTable Accounts
        {
            get { return (AccountsDataTable)Tables["Accounts"]; }
        }

        /// <summary>
        /// Find searches the SYMBOL primary key and returns null when no row matches, so callers
        /// get null both for a null symbol and for an unknown one.
        /// </summary>
        public OptionsRow GetOptionBySymbol(string symbol)
        {
            return symbol == null ? null : (OptionsRow)Options.Rows.Find(symbol);
        }

        public UnderliersRow GetUnderlierBySymbol(string symbol)
        {
            return symbol == null ? null : (UnderliersRow)Underliers.Rows.Find(symbol);
        }

        /// <summary>
        /// A null defaultValue leaves the column's default as DBNull. Rows added without setting
        /// that column then hold DBNull, and the typed getter for it throws.
        /// </summary>
        internal static DataColumn AddColumn(DataTable table, string name, Type type, object defaultValue)
        {
            var column = table.Columns.Add(name, type);
            if (defaultValue != null)
                column.DefaultValue = defaultValue;
            return column;
        }

        /// <summary>
        /// Auto-increment keys are int and start at the default seed 0 with step 1, so the first
        /// three rows added get IDs 0, 1 and 2. Other keys are strings that the caller must set.
        /// Setting PrimaryKey makes the column unique and disallows nulls, so adding a second row
        /// with the same key throws ConstraintException.
        /// </summary>
        private static void AddKey(DataTable table, string name, bool autoIncrement)
        {
            var column = table.Columns.Add(name, autoIncrement ? typeof(int) : typeof(string));
            column.AutoIncrement = autoIncrement;
            table.PrimaryKey = new[] { column };
        }

        #region Underliers

        public class UnderliersDataTable : TypedTableBase<UnderliersRow>
        {
            public UnderliersDataTable()
            {
                TableName = "Underliers";
                // SYMBOL is the key used by GetUnderlierBySymbol and must be set before the row is
                // added to Rows.
                AddKey(this, "SYMBOL", false);
                AddColumn(this, "DESCRIPTION", typeof(string), "");
                AddColumn(this, "LAST", typeof(double), 0.0);
                AddColumn(this, "BID", typeof(double), 0.0);
                AddColumn(this, "ASK", typeof(double), 0.0);
            }

            public UnderliersRow NewUnderliersRow()
            {
                return (UnderliersRow)NewRow();
            }

            /// <summary>
            /// Overriding this makes NewRow build an UnderliersRow, which is why the cast in
            /// NewUnderliersRow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new UnderliersRow(builder);
            }

            /// <summary>
            /// DataTable uses this type when it creates row arrays, so Select and child-row lookups
            /// can be cast to UnderliersRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(UnderliersRow);
            }
        }

        public class UnderliersRow : DataRow
        {
            internal UnderliersRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads and writes the column by name, so a column rename must be
            /// matched here.
            /// </summary>
            public string SYMBOL { get { return (string)this["SYMBOL"]; } set { this["SYMBOL"] = value; } }
            public string DESCRIPTION { get { return (string)this["DESCRIPTION"]; } set { this["DESCRIPTION"] = value; } }
            public double LAST { get { return (double)this["LAST"]; } set { this["LAST"] = value; } }
            public double BID { get { return (double)this["BID"]; } set { this["BID"] = value; } }
            public double ASK { get { return (double)this["ASK"]; } set { this["ASK"] = value; } }
        }

        #endregion

        #region Options

        public class OptionsDataTable : TypedTableBase<OptionsRow>
        {
            public OptionsDataTable()
            {
                TableName = "Options";
                // SYMBOL is the option's own key. USYMBOL holds the underlier symbol and is not
                // tied to the Underliers table by any relation.
                AddKey(this, "SYMBOL", false);
                AddColumn(this, "USYMBOL", typeof(string), "");
                AddColumn(this, "OTYPE", typeof(int), 0);
                // EXPIRATION has no default, so it is DBNull until set. Reading the EXPIRATION
                // property before then throws.
                AddColumn(this, "EXPIRATION", typeof(DateTime), null);
                AddColumn(this, "STRIKE", typeof(double), 0.0);
                // New option rows assume a contract size of 100 unless the caller overrides it.
                AddColumn(this, "CONTRACTSIZE", typeof(int), 100);
                AddColumn(this, "BID", typeof(double), 0.0);
                AddColumn(this, "ASK", typeof(double), 0.0);
                AddColumn(this, "LAST", typeof(double), 0.0);
                AddColumn(this, "IV", typeof(double), 0.0);
            }

            public OptionsRow NewOptionsRow()
            {
                return (OptionsRow)NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new OptionsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(OptionsRow);
            }
        }

        public class OptionsRow : DataRow
        {
            internal OptionsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SYMBOL { get { return (string)this["SYMBOL"]; } set { this["SYMBOL"] = value; } }
            public string USYMBOL { get { return (string)this["USYMBOL"]; } set { this["USYMBOL"] = value; } }
            public int OTYPE { get { return (int)this["OTYPE"]; } set { this["OTYPE"] = value; } }
            public DateTime EXPIRATION { get { return (DateTime)this["EXPIRATION"]; } set { this["EXPIRATION"] = value; } }
            public double STRIKE { get { return (double)this["STRIKE"]; } set { this["STRIKE"] = value; } }
            public int CONTRACTSIZE { get { return (int)this["CONTRACTSIZE"]; } set { this["CONTRACTSIZE"] = value; } }
            public double BID { get { return (double)this["BID"]; } set { this["BID"] = value; } }
            public double ASK { get { return (double)this["ASK"]; } set { this["ASK"] = value; } }
            public double LAST { get { return (double)this["LAST"]; } set { this["LAST"] = value; } }
            public double IV { get { return (double)this["IV"]; } set { this["IV"] = value; } }
        }

        #endregion

        #region Positions

        public class PositionsDataTable : TypedTableBase<PositionsRow>
        {
            public PositionsDataTable()
            {
                TableName = "Positions";
                AddKey(this, "ID", true);
                AddColumn(this, "USYMBOL", typeof(string), "");
                AddColumn(this, "DESCRIPTION", typeof(string), "");
                // New positions start with a quantity of 1 and are selected.
                AddColumn(this, "QUANTITY", typeof(int), 1);
                AddColumn(this, "SELECTED", typeof(bool), true);
            }

            /// <summary>
            /// Used by the DataSet constructor as the parent column of the Positions_Legs relation.
            /// </summary>
            public DataColumn IDColumn
            {
                get { return Columns["ID"]; }
            }

            public PositionsRow NewPositionsRow()
            {
                return (PositionsRow)NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PositionsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PositionsRow);
            }
        }

        public class PositionsRow : DataRow
        {
            internal PositionsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public string USYMBOL { get { return (string)this["USYMBOL"]; } set { this["USYMBOL"] = value; } }
            public string DESCRIPTION { get { return (string)this["DESCRIPTION"]; } set { this["DESCRIPTION"] = value; } }
            public int QUANTITY { get { return (int)this["QUANTITY"]; } set { this["QUANTITY"] = value; } }
            public bool SELECTED { get { return (bool)this["SELECTED"]; } set { this["SELECTED"] = value; } }

            /// <summary>
            /// Follows the Positions_Legs relation from this row's ID. The array cast works because
            /// LegsDataTable reports LegsRow as its row type. A position with no legs yields an
            /// empty array.
            /// </summary>
            public LegsRow[] GetLegsRows()
            {
                return (LegsRow[])GetChildRows("Positions_Legs");
            }
        }

        #endregion

        #region Legs

        public class LegsDataTable : TypedTableBase<LegsRow>
        {
            public LegsDataTable()
            {
                TableName = "Legs";
                AddKey(this, "ID", true);
                // POSITION_ID has no default, so a leg can be added before it is assigned. The
                // foreign key accepts the null, but such a leg appears under no position, and
                // reading POSITION_ID throws until it is set.
                AddColumn(this, "POSITION_ID", typeof(int), null);
                AddColumn(this, "SYMBOL", typeof(string), "");
                // Legs default to quantity 0 and price 0.0 and start selected.
                AddColumn(this, "QUANTITY", typeof(int), 0);
                AddColumn(this, "PRICE", typeof(double), 0.0);
                AddColumn(this, "SELECTED", typeof(bool), true);
            }

            /// <summary>
            /// Used by the DataSet constructor as the child column of the Positions_Legs relation.
            /// </summary>
            public DataColumn POSITION_IDColumn
            {
                get { return Columns["POSITION_ID"]; }
            }

            public LegsRow NewLegsRow()
            {
                return (LegsRow)NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LegsRow(builder);
            }

            /// <summary>
            /// Makes GetChildRows on a position return a LegsRow[] array, which the cast in
            /// GetLegsRows depends on.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(LegsRow);
            }
        }

        public class LegsRow : DataRow
        {
            internal LegsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int POSITION_ID { get { return (int)this["POSITION_ID"]; } set { this["POSITION_ID"] = value; } }
            public string SYMBOL { get { return (string)this["SYMBOL"]; } set { this["SYMBOL"] = value; } }
            public int QUANTITY { get { return (int)this["QUANTITY"]; } set { this["QUANTITY"] = value; } }
            public double PRICE { get { return (double)this["PRICE"]; } set { this["PRICE"] = value; } }
            public bool SELECTED { get { return (bool)this["SELECTED"]; } set { this["SELECTED"] = value; } }
        }

        #endregion

        #region RealPositions

        public class RealPositionsDataTable : TypedTableBase<RealPositionsRow>
        {
            public RealPositionsDataTable()
            {
                TableName = "RealPositions";
                // RP_ID is filled in by auto-increment and is the only column without a typed
                // property on the row.
                AddKey(this, "RP_ID", true);
                AddColumn(this, "RP_PARENTID", typeof(int), 0);
                AddColumn(this, "RP_Symbol", typeof(string), null);
                AddColumn(this, "RP_Account", typeof(string), null);
                AddColumn(this, "RP_USYMBOL", typeof(string), "");
                AddColumn(this, "RP_Quantity", typeof(int), null);
                AddColumn(this, "RP_SIDE", typeof(int), 0);
                // The enum default is stored as its int value. RP_OTYPE converts it back on read,
                // so new rows read as Stock until changed.
                AddColumn(this, "RP_OTYPE", typeof(int), (int)OptionsComplex2010.OptionType.Stock);
                AddColumn(this, "RP_InstrumentType", typeof(int), 0);
                AddColumn(this, "RP_EXPIRATION", typeof(DateTime), null);
                AddColumn(this, "RP_STRIKE", typeof(double), 0.0);
                // Real positions default to a contract size of 1, unlike option rows, which
                // default to 100.
                AddColumn(this, "RP_CNTRSIZE", typeof(int), 1);
                // Price and P&L columns default to DBNull so an unknown value can be told apart
                // from zero. Check the matching IsRP_*Null method before reading them.
                AddColumn(this, "RP_AvgPrice", typeof(double), null);
                AddColumn(this, "RP_OpenPL", typeof(double), null);
                AddColumn(this, "RP_PercentChange", typeof(double), null);
                AddColumn(this, "RP_SELECTED", typeof(bool), false);
            }

            /// <summary>
            /// Exposes these columns by name, so code using the table need not repeat the literal
            /// column names.
            /// </summary>
            public DataColumn RP_SymbolColumn
            {
                get { return Columns["RP_Symbol"]; }
            }

            public DataColumn RP_AccountColumn
            {
                get { return Columns["RP_Account"]; }
            }

            public RealPositionsRow NewRealPositionsRow()
            {
                return (RealPositionsRow)NewRow();
            }

            /// <summary>
            /// Rows.Add enforces the RP_ID key and throws if the row was made by another table or
            /// already belongs to one.
            /// </summary>
            public void AddRealPositionsRow(RealPositionsRow row)
            {
                Rows.Add(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RealPositionsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(RealPositionsRow);
            }
        }

        public class RealPositionsRow : DataRow
        {
            internal RealPositionsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int RP_PARENTID { get { return (int)this["RP_PARENTID"]; } set { this["RP_PARENTID"] = value; } }
            public string RP_Symbol { get { return (string)this["RP_Symbol"]; } set { this["RP_Symbol"] = value; } }
            public string RP_Account { get { return (string)this["RP_Account"]; } set { this["RP_Account"] = value; } }
            public string RP_USYMBOL { get { return (string)this["RP_USYMBOL"]; } set { this["RP_USYMBOL"] = value; } }
            public int RP_Quantity { get { return (int)this["RP_Quantity"]; } set { this["RP_Quantity"] = value; } }
            /// <summary>
            /// Stored as int and cast on read. Any stored int converts to the enum, even one with
            /// no named member.
            /// </summary>
            public OptionsComplex2010.Side RP_SIDE { get { return (OptionsComplex2010.Side)(int)this["RP_SIDE"]; } set { this["RP_SIDE"] = (int)value; } }
            /// <summary>
            /// Same int round trip as RP_SIDE. The column default gives Stock.
            /// </summary>
            public OptionsComplex2010.OptionType RP_OTYPE { get { return (OptionsComplex2010.OptionType)(int)this["RP_OTYPE"]; } set { this["RP_OTYPE"] = (int)value; } }
            public int RP_InstrumentType { get { return (int)this["RP_InstrumentType"]; } set { this["RP_InstrumentType"] = value; } }
            public DateTime RP_EXPIRATION { get { return (DateTime)this["RP_EXPIRATION"]; } set { this["RP_EXPIRATION"] = value; } }
            public double RP_STRIKE { get { return (double)this["RP_STRIKE"]; } set { this["RP_STRIKE"] = value; } }
            public int RP_CNTRSIZE { get { return (int)this["RP_CNTRSIZE"]; } set { this["RP_CNTRSIZE"] = value; } }
            public double RP_AvgPrice { get { return (double)this["RP_AvgPrice"]; } set { this["RP_AvgPrice"] = value; } }
            public double RP_OpenPL { get { return (double)this["RP_OpenPL"]; } set { this["RP_OpenPL"] = value; } }
            public double RP_PercentChange { get { return (double)this["RP_PercentChange"]; } set { this["RP_PercentChange"] = value; } }
            public bool RP_SELECTED { get { return (bool)this["RP_SELECTED"]; } set { this["RP_SELECTED"] = value; } }

            /// <summary>
            /// These checks let callers test the nullable columns before the typed getters, which
            /// throw on DBNull.
            /// </summary>
            public bool IsRP_SymbolNull() { return IsNull("RP_Symbol"); }
            public bool IsRP_AccountNull() { return IsNull("RP_Account"); }
            public bool IsRP_OpenPLNull() { return IsNull("RP_OpenPL"); }
            public bool IsRP_AvgPriceNull() { return IsNull("RP_AvgPrice"); }
            public bool IsRP_PercentChangeNull() { return IsNull("RP_PercentChange"); }
            public bool IsRP_QuantityNull() { return IsNull("RP_Quantity"); }
        }

        #endregion

        #region Accounts

        /// <summary>
        /// Unlike the other tables this one is an untyped DataTable, so its rows are plain DataRow
        /// objects read by column name.
        /// </summary>
        public class AccountsDataTable : DataTable
        {
            public AccountsDataTable()
            {
                TableName = "Accounts";
                // The account name is the string primary key, so each account appears once, and a
                // duplicate name throws on add.
                AddKey(this, "AC_AccountName", false);
            }

            /// <summary>
            /// Exposes the key column by name, so code using the table need not repeat the literal
            /// column name.
            /// </summary>
            public DataColumn AC_AccountNameColumn
            {
                get { return Columns["AC_AccountName"]; }
            }
        }

        #endregion
    }
}
