using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// The columns of a PCS Product row and the staging helpers the bulk merge and delete use.
    /// </summary>
    internal partial class DbPcsProduct
    {
        public const int SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// Retail price level number to its fldPriceRetailPriceN property, for the indexer.
        /// </summary>
        private static Dictionary<int, PropertyInfo> ms_dicfldPriceRetailPrice;

        private bool m_blnIsNew = true;
        private bool m_blnIsDirty;

        private string m_strfldProductCode;
        private long m_lngfldProductEANBarcode;
        private string m_strfldProductGeneralStatement;
        private string m_strfldProductDescription;
        private decimal? m_decfldProductFixWeight;
        private decimal? m_decfldProductMinWeight;
        private decimal? m_decfldProductMaxWeight;
        private short? m_shtfldProductMSAGrade;
        private string m_strfldProductHungStyle;
        private long m_lngfldMSAGrillGradeID;
        private long m_lngfldMSACornGradeID;
        private long m_lngfldMSARoastGradeID;
        private long m_lngfldMSAStirFryGradeID;
        private long m_lngfldMSASlowCookGradeID;
        private long m_lngfldMSAThinSliceGradeID;
        private bool m_blnfldProductActive;
        private bool m_blnfldProductEnterPieces;
        private decimal? m_decfldProductPrice;
        private bool m_blnfldProductUseExpiry;
        private decimal? m_decfldProductTareWeight;
        private int? m_intfldProductTypeID;
        private bool? m_blnfldProductTax;
        private bool? m_blnfldProductWeightBase;
        private short? m_shtfldSpecieCode;
        private string m_strfldProductPackage;
        private string m_strfldProductGrade;
        private string m_strfldProductAccountingCode;
        private decimal? m_decfldProductMinLevel;
        private decimal? m_decfldProductValue;
        private decimal? m_decfldProductLevel;
        private int? m_intfldProductPieces;
        private decimal? m_decfldProductMinLevel2;
        private decimal? m_decfldProductMaxLevel;
        private string m_strfldProductLevelDays;
        private string m_strfldProductLevelDays2;
        private DateTime? m_dfldProductLastPrint;
        private bool? m_blnfldProductTriger;
        private DateTime? m_dfldProductLastWarning;
        private decimal? m_decfldProductMaxLevel2;
        private decimal? m_decfldProductLevelWeight;
        private bool? m_blnfldProductCounter;
        private int? m_intfldProductShelfSize;
        private int? m_intfldProductPicked;
        private long? m_lngfldProductLocationID;
        private string m_strfldProductCustCode;
        private bool? m_blnfldProductNonInventory;
        private decimal? m_decfldProductPackets;
        private decimal? m_decfldProductPacked;
        private decimal? m_decfldProductPackedWeight;
        private string m_strfldProductNutritionAllergens;
        private string m_strfldProductNutritionIngredients;
        private decimal? m_decfldProductNutritionPotassium;
        private decimal? m_decfldProductNutritionSodium;
        private decimal? m_decfldProductNutritionSugars;
        private decimal? m_decfldProductNutritionCarbTotal;
        private decimal? m_decfldProductNutritionFat;
        private decimal? m_decfldProductNutritionFatTotal;
        private decimal? m_decfldProductNutritionProtein;
        private decimal? m_decfldProductNutritionEnergy;
        private decimal? m_decfldProductNutritionSize;
        private decimal? m_decfldProductNutritionServes;
        private long? m_lngfldProductCategoryID;
        private string m_strfldProductCustom1;
        private string m_strfldProductCustom2;
        private string m_strfldProductCustom3;
        private string m_strfldProductCustomText1;
        private string m_strfldProductCustomText2;
        private string m_strfldProductRetailReadyPackage;
        private decimal? m_decfldPriceRetailCost;
        private decimal? m_decfldPriceRetailPrice1;
        private decimal? m_decfldPriceRetailPrice2;
        private decimal? m_decfldPriceRetailPrice3;
        private decimal? m_decfldPriceRetailPrice4;
        private decimal? m_decfldPriceRetailPrice5;
        private decimal? m_decfldPriceRetailPrice6;
        private string m_strfldProductRetailReadyDescription;
        private int? m_intfldProductPickedTarget;
        private decimal? m_decfldProductPickedTargetWeight;
        private decimal? m_decfldProductRetailReadyFixWeight;
        private bool? m_blnfldProductPiecesDependent;
        private decimal? m_decfldPriceRetailPrice7;
        private decimal? m_decfldPriceRetailPrice8;
        private decimal? m_decfldPriceRetailPrice9;
        private decimal? m_decfldPriceRetailPrice10;
        private bool? m_blnfldProductHideReplenishment;
        private int? m_intfldProductWarningDays;
        private long m_lngfldMSAShabuShabuGradeID;
        private long m_lngfldMSAYakinikuGradeID;
        private bool? m_blnfldProductFrozen;
        private bool? m_blnfldProductExport;
        private string m_strfldProductCustom4;
        private string m_strfldProductCustom5;
        private bool? m_blnProductIsSynch;
        private string m_strProductLabel;
        private decimal? m_decProductPrice2;
        private string m_strProductPosForeColor;
        private string m_strProductPosBackColor;
        private int? m_intProductPosSortOrder;
        private decimal? m_decProductMinPrice;
        private bool m_blnPosAllowDiscount;
        private bool? m_blnIgnoreVariableMeasure;
        private string m_strProductGLCode;
        private int? m_intfldMSARoastCombiOvenGradeID;
        private int? m_intfldMSASousVideDicedGradeID;
        private int? m_intfldMSARoastCold2GradeID;
        private int? m_intfldMSARoastCold10GradeID;
        private DateTime? m_dfldModifiedDate;

        public string fldProductCode
        {
            get { return m_strfldProductCode; }
            set { if (!Equals(m_strfldProductCode, value)) { m_strfldProductCode = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldProductCode))); } }
        }
        public bool fldProductActive
        {
            get { return m_blnfldProductActive; }
            set { if (!Equals(m_blnfldProductActive, value)) { m_blnfldProductActive = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldProductActive))); } }
        }
        public decimal? fldPriceRetailCost
        {
            get { return m_decfldPriceRetailCost; }
            set { if (!Equals(m_decfldPriceRetailCost, value)) { m_decfldPriceRetailCost = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailCost))); } }
        }
        public decimal? fldPriceRetailPrice1
        {
            get { return m_decfldPriceRetailPrice1; }
            set { if (!Equals(m_decfldPriceRetailPrice1, value)) { m_decfldPriceRetailPrice1 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice1))); } }
        }
        public decimal? fldPriceRetailPrice2
        {
            get { return m_decfldPriceRetailPrice2; }
            set { if (!Equals(m_decfldPriceRetailPrice2, value)) { m_decfldPriceRetailPrice2 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice2))); } }
        }
        public decimal? fldPriceRetailPrice3
        {
            get { return m_decfldPriceRetailPrice3; }
            set { if (!Equals(m_decfldPriceRetailPrice3, value)) { m_decfldPriceRetailPrice3 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice3))); } }
        }
        public decimal? fldPriceRetailPrice4
        {
            get { return m_decfldPriceRetailPrice4; }
            set { if (!Equals(m_decfldPriceRetailPrice4, value)) { m_decfldPriceRetailPrice4 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice4))); } }
        }
        public decimal? fldPriceRetailPrice5
        {
            get { return m_decfldPriceRetailPrice5; }
            set { if (!Equals(m_decfldPriceRetailPrice5, value)) { m_decfldPriceRetailPrice5 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice5))); } }
        }
        public decimal? fldPriceRetailPrice6
        {
            get { return m_decfldPriceRetailPrice6; }
            set { if (!Equals(m_decfldPriceRetailPrice6, value)) { m_decfldPriceRetailPrice6 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice6))); } }
        }
        public decimal? fldPriceRetailPrice7
        {
            get { return m_decfldPriceRetailPrice7; }
            set { if (!Equals(m_decfldPriceRetailPrice7, value)) { m_decfldPriceRetailPrice7 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice7))); } }
        }
        public decimal? fldPriceRetailPrice8
        {
            get { return m_decfldPriceRetailPrice8; }
            set { if (!Equals(m_decfldPriceRetailPrice8, value)) { m_decfldPriceRetailPrice8 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice8))); } }
        }
        public decimal? fldPriceRetailPrice9
        {
            get { return m_decfldPriceRetailPrice9; }
            set { if (!Equals(m_decfldPriceRetailPrice9, value)) { m_decfldPriceRetailPrice9 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice9))); } }
        }
        public decimal? fldPriceRetailPrice10
        {
            get { return m_decfldPriceRetailPrice10; }
            set { if (!Equals(m_decfldPriceRetailPrice10, value)) { m_decfldPriceRetailPrice10 = value; m_blnIsDirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(fldPriceRetailPrice10))); } }
        }

        public DbPcsProduct()
        {
        }

        /// <summary>
        /// Reads every column of the current row by name; a missing or NULL column keeps the
        /// default.
        /// </summary>
        public DbPcsProduct(SqlDataReader drReader)
        {
            m_strfldProductCode = Read<string>(drReader, "fldProductCode");
            m_lngfldProductEANBarcode = Read<long>(drReader, "fldProductEANBarcode");
            m_strfldProductGeneralStatement = Read<string>(drReader, "fldProductGeneralStatement");
            m_strfldProductDescription = Read<string>(drReader, "fldProductDescription");
            m_decfldProductFixWeight = Read<decimal?>(drReader, "fldProductFixWeight");
            m_decfldProductMinWeight = Read<decimal?>(drReader, "fldProductMinWeight");
            m_decfldProductMaxWeight = Read<decimal?>(drReader, "fldProductMaxWeight");
            m_shtfldProductMSAGrade = Read<short?>(drReader, "fldProductMSAGrade");
            m_strfldProductHungStyle = Read<string>(drReader, "fldProductHungStyle");
            m_lngfldMSAGrillGradeID = Read<long>(drReader, "fldMSAGrillGradeID");
            m_lngfldMSACornGradeID = Read<long>(drReader, "fldMSACornGradeID");
            m_lngfldMSARoastGradeID = Read<long>(drReader, "fldMSARoastGradeID");
            m_lngfldMSAStirFryGradeID = Read<long>(drReader, "fldMSAStirFryGradeID");
            m_lngfldMSASlowCookGradeID = Read<long>(drReader, "fldMSASlowCookGradeID");
            m_lngfldMSAThinSliceGradeID = Read<long>(drReader, "fldMSAThinSliceGradeID");
            m_blnfldProductActive = Read<bool>(drReader, "fldProductActive");
            m_blnfldProductEnterPieces = Read<bool>(drReader, "fldProductEnterPieces");
            m_decfldProductPrice = Read<decimal?>(drReader, "fldProductPrice");
            m_blnfldProductUseExpiry = Read<bool>(drReader, "fldProductUseExpiry");
            m_decfldProductTareWeight = Read<decimal?>(drReader, "fldProductTareWeight");
            m_intfldProductTypeID = Read<int?>(drReader, "fldProductTypeID");
            m_blnfldProductTax = Read<bool?>(drReader, "fldProductTax");
            m_blnfldProductWeightBase = Read<bool?>(drReader, "fldProductWeightBase");
            m_shtfldSpecieCode = Read<short?>(drReader, "fldSpecieCode");
            m_strfldProductPackage = Read<string>(drReader, "fldProductPackage");
            m_strfldProductGrade = Read<string>(drReader, "fldProductGrade");
            m_strfldProductAccountingCode = Read<string>(drReader, "fldProductAccountingCode");
            m_decfldProductMinLevel = Read<decimal?>(drReader, "fldProductMinLevel");
            m_decfldProductValue = Read<decimal?>(drReader, "fldProductValue");
            m_decfldProductLevel = Read<decimal?>(drReader, "fldProductLevel");
            m_intfldProductPieces = Read<int?>(drReader, "fldProductPieces");
            m_decfldProductMinLevel2 = Read<decimal?>(drReader, "fldProductMinLevel2");
            m_decfldProductMaxLevel = Read<decimal?>(drReader, "fldProductMaxLevel");
            m_strfldProductLevelDays = Read<string>(drReader, "fldProductLevelDays");
            m_strfldProductLevelDays2 = Read<string>(drReader, "fldProductLevelDays2");
            m_dfldProductLastPrint = Read<DateTime?>(drReader, "fldProductLastPrint");
            m_blnfldProductTriger = Read<bool?>(drReader, "fldProductTriger");
            m_dfldProductLastWarning = Read<DateTime?>(drReader, "fldProductLastWarning");
            m_decfldProductMaxLevel2 = Read<decimal?>(drReader, "fldProductMaxLevel2");
            m_decfldProductLevelWeight = Read<decimal?>(drReader, "fldProductLevelWeight");
            m_blnfldProductCounter = Read<bool?>(drReader, "fldProductCounter");
            m_intfldProductShelfSize = Read<int?>(drReader, "fldProductShelfSize");
            m_intfldProductPicked = Read<int?>(drReader, "fldProductPicked");
            m_lngfldProductLocationID = Read<long?>(drReader, "fldProductLocationID");
            m_strfldProductCustCode = Read<string>(drReader, "fldProductCustCode");
            m_blnfldProductNonInventory = Read<bool?>(drReader, "fldProductNonInventory");
            m_decfldProductPackets = Read<decimal?>(drReader, "fldProductPackets");
            m_decfldProductPacked = Read<decimal?>(drReader, "fldProductPacked");
            m_decfldProductPackedWeight = Read<decimal?>(drReader, "fldProductPackedWeight");
            m_strfldProductNutritionAllergens = Read<string>(drReader, "fldProductNutritionAllergens");
            m_strfldProductNutritionIngredients = Read<string>(drReader, "fldProductNutritionIngredients");
            m_decfldProductNutritionPotassium = Read<decimal?>(drReader, "fldProductNutritionPotassium");
            m_decfldProductNutritionSodium = Read<decimal?>(drReader, "fldProductNutritionSodium");
            m_decfldProductNutritionSugars = Read<decimal?>(drReader, "fldProductNutritionSugars");
            m_decfldProductNutritionCarbTotal = Read<decimal?>(drReader, "fldProductNutritionCarbTotal");
            m_decfldProductNutritionFat = Read<decimal?>(drReader, "fldProductNutritionFat");
            m_decfldProductNutritionFatTotal = Read<decimal?>(drReader, "fldProductNutritionFatTotal");
            m_decfldProductNutritionProtein = Read<decimal?>(drReader, "fldProductNutritionProtein");
            m_decfldProductNutritionEnergy = Read<decimal?>(drReader, "fldProductNutritionEnergy");
            m_decfldProductNutritionSize = Read<decimal?>(drReader, "fldProductNutritionSize");
            m_decfldProductNutritionServes = Read<decimal?>(drReader, "fldProductNutritionServes");
            m_lngfldProductCategoryID = Read<long?>(drReader, "fldProductCategoryID");
            m_strfldProductCustom1 = Read<string>(drReader, "fldProductCustom1");
            m_strfldProductCustom2 = Read<string>(drReader, "fldProductCustom2");
            m_strfldProductCustom3 = Read<string>(drReader, "fldProductCustom3");
            m_strfldProductCustomText1 = Read<string>(drReader, "fldProductCustomText1");
            m_strfldProductCustomText2 = Read<string>(drReader, "fldProductCustomText2");
            m_strfldProductRetailReadyPackage = Read<string>(drReader, "fldProductRetailReadyPackage");
            m_decfldPriceRetailCost = Read<decimal?>(drReader, "fldPriceRetailCost");
            m_decfldPriceRetailPrice1 = Read<decimal?>(drReader, "fldPriceRetailPrice1");
            m_decfldPriceRetailPrice2 = Read<decimal?>(drReader, "fldPriceRetailPrice2");
            m_decfldPriceRetailPrice3 = Read<decimal?>(drReader, "fldPriceRetailPrice3");
            m_decfldPriceRetailPrice4 = Read<decimal?>(drReader, "fldPriceRetailPrice4");
            m_decfldPriceRetailPrice5 = Read<decimal?>(drReader, "fldPriceRetailPrice5");
            m_decfldPriceRetailPrice6 = Read<decimal?>(drReader, "fldPriceRetailPrice6");
            m_strfldProductRetailReadyDescription = Read<string>(drReader, "fldProductRetailReadyDescription");
            m_intfldProductPickedTarget = Read<int?>(drReader, "fldProductPickedTarget");
            m_decfldProductPickedTargetWeight = Read<decimal?>(drReader, "fldProductPickedTargetWeight");
            m_decfldProductRetailReadyFixWeight = Read<decimal?>(drReader, "fldProductRetailReadyFixWeight");
            m_blnfldProductPiecesDependent = Read<bool?>(drReader, "fldProductPiecesDependent");
            m_decfldPriceRetailPrice7 = Read<decimal?>(drReader, "fldPriceRetailPrice7");
            m_decfldPriceRetailPrice8 = Read<decimal?>(drReader, "fldPriceRetailPrice8");
            m_decfldPriceRetailPrice9 = Read<decimal?>(drReader, "fldPriceRetailPrice9");
            m_decfldPriceRetailPrice10 = Read<decimal?>(drReader, "fldPriceRetailPrice10");
            m_blnfldProductHideReplenishment = Read<bool?>(drReader, "fldProductHideReplenishment");
            m_intfldProductWarningDays = Read<int?>(drReader, "fldProductWarningDays");
            m_lngfldMSAShabuShabuGradeID = Read<long>(drReader, "fldMSAShabuShabuGradeID");
            m_lngfldMSAYakinikuGradeID = Read<long>(drReader, "fldMSAYakinikuGradeID");
            m_blnfldProductFrozen = Read<bool?>(drReader, "fldProductFrozen");
            m_blnfldProductExport = Read<bool?>(drReader, "fldProductExport");
            m_strfldProductCustom4 = Read<string>(drReader, "fldProductCustom4");
            m_strfldProductCustom5 = Read<string>(drReader, "fldProductCustom5");
            m_blnProductIsSynch = Read<bool?>(drReader, "ProductIsSynch");
            m_strProductLabel = Read<string>(drReader, "ProductLabel");
            m_decProductPrice2 = Read<decimal?>(drReader, "ProductPrice2");
            m_strProductPosForeColor = Read<string>(drReader, "ProductPosForeColor");
            m_strProductPosBackColor = Read<string>(drReader, "ProductPosBackColor");
            m_intProductPosSortOrder = Read<int?>(drReader, "ProductPosSortOrder");
            m_decProductMinPrice = Read<decimal?>(drReader, "ProductMinPrice");
            m_blnPosAllowDiscount = Read<bool>(drReader, "PosAllowDiscount");
            m_blnIgnoreVariableMeasure = Read<bool?>(drReader, "IgnoreVariableMeasure");
            m_strProductGLCode = Read<string>(drReader, "ProductGLCode");
            m_intfldMSARoastCombiOvenGradeID = Read<int?>(drReader, "fldMSARoastCombiOvenGradeID");
            m_intfldMSASousVideDicedGradeID = Read<int?>(drReader, "fldMSASousVideDicedGradeID");
            m_intfldMSARoastCold2GradeID = Read<int?>(drReader, "fldMSARoastCold2GradeID");
            m_intfldMSARoastCold10GradeID = Read<int?>(drReader, "fldMSARoastCold10GradeID");
            m_dfldModifiedDate = Read<DateTime?>(drReader, "fldModifiedDate");
            m_blnIsNew = false;
        }

        private static T Read<T>(SqlDataReader drReader, string strColumn)
        {
            int intOrdinal;
            try { intOrdinal = drReader.GetOrdinal(strColumn); } catch (IndexOutOfRangeException) { return default(T); }
            if (drReader.IsDBNull(intOrdinal))
                return default(T);
            return (T)Convert.ChangeType(drReader.GetValue(intOrdinal), Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        /// <summary>
        /// One column per merged field, in the order SetRowMerge fills them, plus the modified flag.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            var dtTable = new DataTable("Product");
            foreach (FieldInfo fiField in MergeFields())
                dtTable.Columns.Add(ColumnName(fiField), Nullable.GetUnderlyingType(fiField.FieldType) ?? fiField.FieldType);
            dtTable.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
            return dtTable;
        }

        protected static DataTable CreateBulkDeleteTable()
        {
            var dtTable = new DataTable("Product");
            dtTable.Columns.Add("fldProductCode", typeof(string));
            return dtTable;
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strColumns = string.Join(", ", MergeFields().Select(f => "[" + ColumnName(f) + "] " + SqlType(Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType)));
            await ExecuteAsync("CREATE TABLE [#Source] (" + strColumns + ", [__RecordIndex__] BIGINT IDENTITY(0, 1), [" + BULK_MERGE_MODIFIED_FLAG_FIELD + "] BIT NOT NULL)", scConnection, stTransaction);
        }

        protected static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return ExecuteAsync("CREATE TABLE [#Source] ([fldProductCode] NVARCHAR(MAX))", scConnection, stTransaction);
        }

        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var scCommand = new SqlCommand("DROP TABLE [#Source]", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
                scCommand.ExecuteNonQuery();
        }

        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        private static async Task ExecuteAsync(string strSql, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
                await scCommand.ExecuteNonQueryAsync();
        }

        private static IEnumerable<FieldInfo> MergeFields()
        {
            return typeof(DbPcsProduct).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.Name.StartsWith("m_") && f.Name != "m_blnIsNew" && f.Name != "m_blnIsDirty")
                .OrderBy(f => f.MetadataToken);
        }

        /// <summary>
        /// The column a backing field holds: its name without "m_" and the type prefix.
        /// </summary>
        private static string ColumnName(FieldInfo fiField)
        {
            return System.Text.RegularExpressions.Regex.Replace(fiField.Name, "^m_(str|lng|dec|sht|bln|int|d)", "");
        }

        private static string SqlType(Type tType)
        {
            if (tType == typeof(string)) return "NVARCHAR(MAX)";
            if (tType == typeof(long)) return "BIGINT";
            if (tType == typeof(int)) return "INT";
            if (tType == typeof(short)) return "SMALLINT";
            if (tType == typeof(bool)) return "BIT";
            if (tType == typeof(DateTime)) return "DATETIME";
            return "DECIMAL(29,9)";
        }
    }
}
