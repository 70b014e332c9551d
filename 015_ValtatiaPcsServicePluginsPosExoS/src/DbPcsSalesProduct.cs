/*
 * Maps rows of the SalesProducts SQL Server table to read-only DbPcsSalesProduct objects. Static
 * loaders build a parameterized SELECT or COUNT through CreateSelect or CreateCount, run it on a
 * connection and optional transaction supplied by the caller, and turn each row into an instance
 * with the positional constructor. That constructor depends on the exact column order that
 * CreateSelect writes. Each public loader comes in a synchronous and an async form; the two share
 * command building and differ only in how the reader or scalar is executed. The Ordinals class and
 * its matching constructor apply the same mapping to a result set whose columns are found by name,
 * possibly prefixed or incomplete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    public partial class DbPcsSalesProduct
    {
        /// <summary>
        /// Applied as CommandTimeout to every command that CreateCount and CreateSelect build;
        /// SqlCommand reads that property as a number of seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Backing fields for one row, one per column in EscapedSelectFields and in the same order.
        /// Nullable types mark the columns that the constructors test with IsDBNull; the plain
        /// value types and the description string are read without that test.
        /// </summary>
        private long m_lngfldSaleID;
        private int m_intfldSaleProductID;
        private string m_strfldSaleProductCode;
        private Decimal m_decfldSaleProductWeight;
        private Decimal m_decfldSaleProductPrice;
        private int m_intfldSaleProductQuantity;
        private string m_strfldSaleProductDescription;
        private Decimal? m_decfldSaleProductTax;
        private Decimal? m_decfldSaleProductPriceOrg;
        private Decimal? m_decfldSaleProductPricePerUnit;
        private bool? m_blnfldSaleProductManualWeight;
        private bool m_blnfldSaleProductManualPrice;
        private bool? m_blnfldSaleProductWeightBased;
        private Decimal? m_decfldSaleProductCostPrice;
        private int? m_intGiftCardID;
        private string m_strScannedBarcode;
        private bool? m_blnIsWeightCalculated;
        private int? m_intParentSaleProductID;
        private Guid? m_gPosKitItemID;
        private Guid? m_gPosKitID;
        private string m_strNotes;
        private bool? m_blnIsSpecial;
        private Decimal? m_decPriceBreakPricePerUnitIncTax;
        private Decimal? m_decPriceBreakTaxPerItem;
        private bool? m_blnTaxable;
        private string m_strProductPLU;
        private bool? m_blnPrinted;
        private string m_strGiftCardCode;
        private bool? m_blnIsPriceBreak;
        private Guid? m_gPosProductOptionID;
        private bool? m_blnIsSurchargeRow;
        private bool? m_blnIsDiscountable;
        /// <summary>
        /// The 32 bracket-quoted column names, in the order that CreateSelect lists them and the
        /// positional constructor reads them: index 0 is fldSaleID and index 31 is IsDiscountable.
        /// Keep all three in step when a column is added or moved.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[fldSaleID]", "[fldSaleProductID]", "[fldSaleProductCode]", "[fldSaleProductWeight]", "[fldSaleProductPrice]", "[fldSaleProductQuantity]", "[fldSaleProductDescription]", "[fldSaleProductTax]", "[fldSaleProductPriceOrg]", "[fldSaleProductPricePerUnit]", "[fldSaleProductManualWeight]", "[fldSaleProductManualPrice]", "[fldSaleProductWeightBased]", "[fldSaleProductCostPrice]", "[GiftCardID]", "[ScannedBarcode]", "[IsWeightCalculated]", "[ParentSaleProductID]", "[PosKitItemID]", "[PosKitID]", "[Notes]", "[IsSpecial]", "[PriceBreakPricePerUnitIncTax]", "[PriceBreakTaxPerItem]", "[Taxable]", "[ProductPLU]", "[Printed]", "[GiftCardCode]", "[IsPriceBreak]", "[PosProductOptionID]", "[IsSurchargeRow]", "[IsDiscountable]" };

        /// <summary>
        /// Read-only views of the backing fields. A nullable property is null when the column held
        /// NULL, or when the Ordinals-based constructor found no such column.
        /// </summary>
        public long fldSaleID { get { return m_lngfldSaleID; } }
        public int fldSaleProductID { get { return m_intfldSaleProductID; } }
        public string fldSaleProductCode { get { return m_strfldSaleProductCode; } }
        public Decimal fldSaleProductWeight { get { return m_decfldSaleProductWeight; } }
        public Decimal fldSaleProductPrice { get { return m_decfldSaleProductPrice; } }
        public int fldSaleProductQuantity { get { return m_intfldSaleProductQuantity; } }
        public string fldSaleProductDescription { get { return m_strfldSaleProductDescription; } }
        public Decimal? fldSaleProductTax { get { return m_decfldSaleProductTax; } }
        public Decimal? fldSaleProductPriceOrg { get { return m_decfldSaleProductPriceOrg; } }
        public Decimal? fldSaleProductPricePerUnit { get { return m_decfldSaleProductPricePerUnit; } }
        public bool? fldSaleProductManualWeight { get { return m_blnfldSaleProductManualWeight; } }
        public bool fldSaleProductManualPrice { get { return m_blnfldSaleProductManualPrice; } }
        public bool? fldSaleProductWeightBased { get { return m_blnfldSaleProductWeightBased; } }
        public Decimal? fldSaleProductCostPrice { get { return m_decfldSaleProductCostPrice; } }
        public int? GiftCardID { get { return m_intGiftCardID; } }
        public string ScannedBarcode { get { return m_strScannedBarcode; } }
        public bool? IsWeightCalculated { get { return m_blnIsWeightCalculated; } }
        public int? ParentSaleProductID { get { return m_intParentSaleProductID; } }
        public Guid? PosKitItemID { get { return m_gPosKitItemID; } }
        public Guid? PosKitID { get { return m_gPosKitID; } }
        public string Notes { get { return m_strNotes; } }
        public bool? IsSpecial { get { return m_blnIsSpecial; } }
        public Decimal? PriceBreakPricePerUnitIncTax { get { return m_decPriceBreakPricePerUnitIncTax; } }
        public Decimal? PriceBreakTaxPerItem { get { return m_decPriceBreakTaxPerItem; } }
        public bool? Taxable { get { return m_blnTaxable; } }
        public string ProductPLU { get { return m_strProductPLU; } }
        public bool? Printed { get { return m_blnPrinted; } }
        public string GiftCardCode { get { return m_strGiftCardCode; } }
        public bool? IsPriceBreak { get { return m_blnIsPriceBreak; } }
        public Guid? PosProductOptionID { get { return m_gPosProductOptionID; } }
        public bool? IsSurchargeRow { get { return m_blnIsSurchargeRow; } }
        public bool? IsDiscountable { get { return m_blnIsDiscountable; } }
        /// <summary>
        /// Leaves every field at its default: zero for numbers, false for ManualPrice, and null for
        /// strings and nullable members.
        /// </summary>
        public DbPcsSalesProduct() { }

        /// <summary>
        /// Reads the current row by position, so the reader must come from a SELECT with exactly
        /// the column order that CreateSelect writes; the loaders in this class are its callers.
        /// For example, drReader[3] must be fldSaleProductWeight, or the weight would take another
        /// column's value or fail to convert.
        /// </summary>
        protected DbPcsSalesProduct(SqlDataReader drReader)
        {
            // Sale ID, product ID, weight, price, quantity, description and the manual-price flag
            // are read without IsDBNull, so these columns must not hold NULL in the rows being
            // loaded.
            m_lngfldSaleID = Conversions.ToLong(drReader[0]);
            m_intfldSaleProductID = Conversions.ToInteger(drReader[1]);
            // Nullable string columns pass null into Conversions.ToString, so a NULL becomes a
            // null string rather than a DBNull value.
            m_strfldSaleProductCode = Conversions.ToString(drReader.IsDBNull(2) ? null : drReader[2]);
            m_decfldSaleProductWeight = Conversions.ToDecimal(drReader[3]);
            m_decfldSaleProductPrice = Conversions.ToDecimal(drReader[4]);
            m_intfldSaleProductQuantity = Conversions.ToInteger(drReader[5]);
            m_strfldSaleProductDescription = Conversions.ToString(drReader[6]);
            // Each nullable numeric or flag column is tested with IsDBNull first and left null
            // when the column is NULL; otherwise it is converted with the VB conversion helpers.
            m_decfldSaleProductTax = drReader.IsDBNull(7) ? default(Decimal?) : Conversions.ToDecimal(drReader[7]);
            m_decfldSaleProductPriceOrg = drReader.IsDBNull(8) ? default(Decimal?) : Conversions.ToDecimal(drReader[8]);
            m_decfldSaleProductPricePerUnit = drReader.IsDBNull(9) ? default(Decimal?) : Conversions.ToDecimal(drReader[9]);
            m_blnfldSaleProductManualWeight = drReader.IsDBNull(10) ? default(bool?) : Conversions.ToBoolean(drReader[10]);
            m_blnfldSaleProductManualPrice = Conversions.ToBoolean(drReader[11]);
            m_blnfldSaleProductWeightBased = drReader.IsDBNull(12) ? default(bool?) : Conversions.ToBoolean(drReader[12]);
            m_decfldSaleProductCostPrice = drReader.IsDBNull(13) ? default(Decimal?) : Conversions.ToDecimal(drReader[13]);
            m_intGiftCardID = drReader.IsDBNull(14) ? default(int?) : Conversions.ToInteger(drReader[14]);
            m_strScannedBarcode = Conversions.ToString(drReader.IsDBNull(15) ? null : drReader[15]);
            m_blnIsWeightCalculated = drReader.IsDBNull(16) ? default(bool?) : Conversions.ToBoolean(drReader[16]);
            m_intParentSaleProductID = drReader.IsDBNull(17) ? default(int?) : Conversions.ToInteger(drReader[17]);
            // Guid columns are unboxed with a direct cast rather than converted, so the column
            // value must already be a Guid, as a uniqueidentifier column gives; any other type
            // throws InvalidCastException.
            m_gPosKitItemID = drReader.IsDBNull(18) ? default(Guid?) : (Guid)drReader[18];
            m_gPosKitID = drReader.IsDBNull(19) ? default(Guid?) : (Guid)drReader[19];
            m_strNotes = Conversions.ToString(drReader.IsDBNull(20) ? null : drReader[20]);
            m_blnIsSpecial = drReader.IsDBNull(21) ? default(bool?) : Conversions.ToBoolean(drReader[21]);
            m_decPriceBreakPricePerUnitIncTax = drReader.IsDBNull(22) ? default(Decimal?) : Conversions.ToDecimal(drReader[22]);
            m_decPriceBreakTaxPerItem = drReader.IsDBNull(23) ? default(Decimal?) : Conversions.ToDecimal(drReader[23]);
            m_blnTaxable = drReader.IsDBNull(24) ? default(bool?) : Conversions.ToBoolean(drReader[24]);
            m_strProductPLU = Conversions.ToString(drReader.IsDBNull(25) ? null : drReader[25]);
            m_blnPrinted = drReader.IsDBNull(26) ? default(bool?) : Conversions.ToBoolean(drReader[26]);
            m_strGiftCardCode = Conversions.ToString(drReader.IsDBNull(27) ? null : drReader[27]);
            m_blnIsPriceBreak = drReader.IsDBNull(28) ? default(bool?) : Conversions.ToBoolean(drReader[28]);
            m_gPosProductOptionID = drReader.IsDBNull(29) ? default(Guid?) : (Guid)drReader[29];
            m_blnIsSurchargeRow = drReader.IsDBNull(30) ? default(bool?) : Conversions.ToBoolean(drReader[30]);
            m_blnIsDiscountable = drReader.IsDBNull(31) ? default(bool?) : Conversions.ToBoolean(drReader[31]);
        }

        /// <summary>
        /// Maps the current row by name through a precomputed Ordinals, so the columns may come in
        /// any order, carry a prefix or be missing. Each field is set only when its ordinal is
        /// above -1, and a missing column leaves the field at its default: a missing
        /// fldSaleProductPrice reads as 0 and a missing Notes as null. Ordinals do not change
        /// between rows, so one Ordinals built from a reader serves every row of it.
        /// </summary>
        public DbPcsSalesProduct(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // For columns that are present, the same non-null expectations as in the positional
            // constructor apply: sale ID, product ID, weight, price, quantity, description and
            // manual price are read without IsDBNull.
            if (oOrdinals.FieldfldSaleID > -1)
                m_lngfldSaleID = Conversions.ToLong(drReader[oOrdinals.FieldfldSaleID]);
            if (oOrdinals.FieldfldSaleProductID > -1)
                m_intfldSaleProductID = Conversions.ToInteger(drReader[oOrdinals.FieldfldSaleProductID]);
            if (oOrdinals.FieldfldSaleProductCode > -1)
                m_strfldSaleProductCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldSaleProductCode) ? null : drReader[oOrdinals.FieldfldSaleProductCode]);
            if (oOrdinals.FieldfldSaleProductWeight > -1)
                m_decfldSaleProductWeight = Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductWeight]);
            if (oOrdinals.FieldfldSaleProductPrice > -1)
                m_decfldSaleProductPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductPrice]);
            if (oOrdinals.FieldfldSaleProductQuantity > -1)
                m_intfldSaleProductQuantity = Conversions.ToInteger(drReader[oOrdinals.FieldfldSaleProductQuantity]);
            if (oOrdinals.FieldfldSaleProductDescription > -1)
                m_strfldSaleProductDescription = Conversions.ToString(drReader[oOrdinals.FieldfldSaleProductDescription]);
            if (oOrdinals.FieldfldSaleProductTax > -1)
                m_decfldSaleProductTax = drReader.IsDBNull(oOrdinals.FieldfldSaleProductTax) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductTax]);
            if (oOrdinals.FieldfldSaleProductPriceOrg > -1)
                m_decfldSaleProductPriceOrg = drReader.IsDBNull(oOrdinals.FieldfldSaleProductPriceOrg) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductPriceOrg]);
            if (oOrdinals.FieldfldSaleProductPricePerUnit > -1)
                m_decfldSaleProductPricePerUnit = drReader.IsDBNull(oOrdinals.FieldfldSaleProductPricePerUnit) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductPricePerUnit]);
            if (oOrdinals.FieldfldSaleProductManualWeight > -1)
                m_blnfldSaleProductManualWeight = drReader.IsDBNull(oOrdinals.FieldfldSaleProductManualWeight) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldfldSaleProductManualWeight]);
            if (oOrdinals.FieldfldSaleProductManualPrice > -1)
                m_blnfldSaleProductManualPrice = Conversions.ToBoolean(drReader[oOrdinals.FieldfldSaleProductManualPrice]);
            if (oOrdinals.FieldfldSaleProductWeightBased > -1)
                m_blnfldSaleProductWeightBased = drReader.IsDBNull(oOrdinals.FieldfldSaleProductWeightBased) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldfldSaleProductWeightBased]);
            if (oOrdinals.FieldfldSaleProductCostPrice > -1)
                m_decfldSaleProductCostPrice = drReader.IsDBNull(oOrdinals.FieldfldSaleProductCostPrice) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldfldSaleProductCostPrice]);
            if (oOrdinals.FieldGiftCardID > -1)
                m_intGiftCardID = drReader.IsDBNull(oOrdinals.FieldGiftCardID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldGiftCardID]);
            if (oOrdinals.FieldScannedBarcode > -1)
                m_strScannedBarcode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldScannedBarcode) ? null : drReader[oOrdinals.FieldScannedBarcode]);
            if (oOrdinals.FieldIsWeightCalculated > -1)
                m_blnIsWeightCalculated = drReader.IsDBNull(oOrdinals.FieldIsWeightCalculated) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsWeightCalculated]);
            if (oOrdinals.FieldParentSaleProductID > -1)
                m_intParentSaleProductID = drReader.IsDBNull(oOrdinals.FieldParentSaleProductID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldParentSaleProductID]);
            if (oOrdinals.FieldPosKitItemID > -1)
                m_gPosKitItemID = drReader.IsDBNull(oOrdinals.FieldPosKitItemID) ? default(Guid?) : (Guid)drReader[oOrdinals.FieldPosKitItemID];
            if (oOrdinals.FieldPosKitID > -1)
                m_gPosKitID = drReader.IsDBNull(oOrdinals.FieldPosKitID) ? default(Guid?) : (Guid)drReader[oOrdinals.FieldPosKitID];
            if (oOrdinals.FieldNotes > -1)
                m_strNotes = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldNotes) ? null : drReader[oOrdinals.FieldNotes]);
            if (oOrdinals.FieldIsSpecial > -1)
                m_blnIsSpecial = drReader.IsDBNull(oOrdinals.FieldIsSpecial) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsSpecial]);
            if (oOrdinals.FieldPriceBreakPricePerUnitIncTax > -1)
                m_decPriceBreakPricePerUnitIncTax = drReader.IsDBNull(oOrdinals.FieldPriceBreakPricePerUnitIncTax) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceBreakPricePerUnitIncTax]);
            if (oOrdinals.FieldPriceBreakTaxPerItem > -1)
                m_decPriceBreakTaxPerItem = drReader.IsDBNull(oOrdinals.FieldPriceBreakTaxPerItem) ? default(Decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceBreakTaxPerItem]);
            if (oOrdinals.FieldTaxable > -1)
                m_blnTaxable = drReader.IsDBNull(oOrdinals.FieldTaxable) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldTaxable]);
            if (oOrdinals.FieldProductPLU > -1)
                m_strProductPLU = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductPLU) ? null : drReader[oOrdinals.FieldProductPLU]);
            if (oOrdinals.FieldPrinted > -1)
                m_blnPrinted = drReader.IsDBNull(oOrdinals.FieldPrinted) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldPrinted]);
            if (oOrdinals.FieldGiftCardCode > -1)
                m_strGiftCardCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldGiftCardCode) ? null : drReader[oOrdinals.FieldGiftCardCode]);
            if (oOrdinals.FieldIsPriceBreak > -1)
                m_blnIsPriceBreak = drReader.IsDBNull(oOrdinals.FieldIsPriceBreak) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsPriceBreak]);
            if (oOrdinals.FieldPosProductOptionID > -1)
                m_gPosProductOptionID = drReader.IsDBNull(oOrdinals.FieldPosProductOptionID) ? default(Guid?) : (Guid)drReader[oOrdinals.FieldPosProductOptionID];
            if (oOrdinals.FieldIsSurchargeRow > -1)
                m_blnIsSurchargeRow = drReader.IsDBNull(oOrdinals.FieldIsSurchargeRow) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsSurchargeRow]);
            if (oOrdinals.FieldIsDiscountable > -1)
                m_blnIsDiscountable = drReader.IsDBNull(oOrdinals.FieldIsDiscountable) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsDiscountable]);
        }

        /// <summary>
        /// Holds the zero-based position of each known column in one result set, or -1 when the set
        /// has no column of that name. The DbPcsSalesProduct(SqlDataReader, Ordinals) constructor
        /// reads these values to pick columns.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldfldSaleID;
            public int FieldfldSaleProductID;
            public int FieldfldSaleProductCode;
            public int FieldfldSaleProductWeight;
            public int FieldfldSaleProductPrice;
            public int FieldfldSaleProductQuantity;
            public int FieldfldSaleProductDescription;
            public int FieldfldSaleProductTax;
            public int FieldfldSaleProductPriceOrg;
            public int FieldfldSaleProductPricePerUnit;
            public int FieldfldSaleProductManualWeight;
            public int FieldfldSaleProductManualPrice;
            public int FieldfldSaleProductWeightBased;
            public int FieldfldSaleProductCostPrice;
            public int FieldGiftCardID;
            public int FieldScannedBarcode;
            public int FieldIsWeightCalculated;
            public int FieldParentSaleProductID;
            public int FieldPosKitItemID;
            public int FieldPosKitID;
            public int FieldNotes;
            public int FieldIsSpecial;
            public int FieldPriceBreakPricePerUnitIncTax;
            public int FieldPriceBreakTaxPerItem;
            public int FieldTaxable;
            public int FieldProductPLU;
            public int FieldPrinted;
            public int FieldGiftCardCode;
            public int FieldIsPriceBreak;
            public int FieldPosProductOptionID;
            public int FieldIsSurchargeRow;
            public int FieldIsDiscountable;

            /// <summary>
            /// Looks up every column name once, so that rows can then be read by index. Names are
            /// lowercased and compared exactly with the prefix followed by the lowercased target,
            /// so the case of the result-set column names does not matter. The prefix itself is not
            /// lowercased, so it matches only when given in lower case: with prefix "sp_", a column
            /// named SP_Notes becomes "sp_notes" and is found, while prefix "SP_" finds nothing and
            /// leaves -1.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Holds the lowercased names in result-set order, so a list index equals the
                // reader ordinal.
                var aFieldNames = new List<string>();
                // loopTo is FieldCount - 1, so a reader with no columns gives an empty list, and
                // every ordinal below ends as -1.
                for (int i = 0, loopTo = drReader.FieldCount - 1; i <= loopTo; i++)
                    aFieldNames.Add(drReader.GetName(i).ToLower());
                // IndexOf returns the first match, so if two columns share a name after
                // lowercasing, the earlier one wins. A null or empty prefix adds nothing.
                FieldfldSaleID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleid");
                FieldfldSaleProductID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductid");
                FieldfldSaleProductCode = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductcode");
                FieldfldSaleProductWeight = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductweight");
                FieldfldSaleProductPrice = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductprice");
                FieldfldSaleProductQuantity = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductquantity");
                FieldfldSaleProductDescription = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductdescription");
                FieldfldSaleProductTax = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproducttax");
                FieldfldSaleProductPriceOrg = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductpriceorg");
                FieldfldSaleProductPricePerUnit = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductpriceperunit");
                FieldfldSaleProductManualWeight = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductmanualweight");
                FieldfldSaleProductManualPrice = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductmanualprice");
                FieldfldSaleProductWeightBased = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductweightbased");
                FieldfldSaleProductCostPrice = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "fldsaleproductcostprice");
                FieldGiftCardID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "giftcardid");
                FieldScannedBarcode = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "scannedbarcode");
                FieldIsWeightCalculated = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "isweightcalculated");
                FieldParentSaleProductID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "parentsaleproductid");
                FieldPosKitItemID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "poskititemid");
                FieldPosKitID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "poskitid");
                FieldNotes = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "notes");
                FieldIsSpecial = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "isspecial");
                FieldPriceBreakPricePerUnitIncTax = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "pricebreakpriceperunitinctax");
                FieldPriceBreakTaxPerItem = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "pricebreaktaxperitem");
                FieldTaxable = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "taxable");
                FieldProductPLU = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "productplu");
                FieldPrinted = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "printed");
                FieldGiftCardCode = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "giftcardcode");
                FieldIsPriceBreak = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "ispricebreak");
                FieldPosProductOptionID = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "posproductoptionid");
                FieldIsSurchargeRow = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "issurchargerow");
                FieldIsDiscountable = aFieldNames.IndexOf((string.IsNullOrEmpty(strFieldPrefix) ? string.Empty : strFieldPrefix) + "isdiscountable");
            }
        }

        /// <summary>
        /// Counts all rows in SalesProducts, since CreateCount gets no WHERE fragments. The
        /// connection must already be open. The command is disposed on return, while the connection
        /// and transaction stay with the caller.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // ExecuteScalar returns the single COUNT(*) value, which Conversions.ToInteger turns
            // into an int.
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(LoadFromScalar(scCommand));
        }
        /// <summary>
        /// Async twin of GetCount. ConfigureAwait(false) keeps continuations off the caller's
        /// synchronization context, and the command is disposed only after the awaited scalar
        /// returns.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand).ConfigureAwait(false));
        }

        /// <summary>
        /// Loads every row of SalesProducts with no filter, sort or TOP, so SQL Server returns them
        /// in no guaranteed order. An empty table gives an empty list, never null.
        /// </summary>
        public static List<DbPcsSalesProduct> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }
        /// <summary>
        /// Async twin of LoadAll, with the same empty-list and ordering behaviour.
        /// </summary>
        public static async Task<List<DbPcsSalesProduct>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the single line identified by the pair of sale ID and sale product ID, and returns
        /// null when no row matches. If several rows matched, only the first one read would be
        /// returned.
        /// </summary>
        public static DbPcsSalesProduct LoadByID(long lngfldSaleID, int intfldSaleProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Both values travel as typed parameters, BigInt for the long sale ID and Int for the
            // product ID. The WHERE fragments refer to them by name, so these names must match the
            // ones passed to CreateParam.
            using (SqlCommand scCommand = CreateSelect(new string[] { "[fldSaleID] = @fldSaleID", "[fldSaleProductID] = @fldSaleProductID" }, new SqlParameter[] { CreateParam("@fldSaleID", SqlDbType.BigInt, lngfldSaleID), CreateParam("@fldSaleProductID", SqlDbType.Int, intfldSaleProductID) }, null, scConnection, stTransaction))
                return LoadFromCommand(scCommand);
        }
        /// <summary>
        /// Async twin of LoadByID; it also returns null when nothing matches.
        /// </summary>
        public static async Task<DbPcsSalesProduct> LoadByIDAsync(long lngfldSaleID, int intfldSaleProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] { "[fldSaleID] = @fldSaleID", "[fldSaleProductID] = @fldSaleProductID" }, new SqlParameter[] { CreateParam("@fldSaleID", SqlDbType.BigInt, lngfldSaleID), CreateParam("@fldSaleProductID", SqlDbType.Int, intfldSaleProductID) }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(scCommand).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the command and returns the first column of the first row, as ExecuteScalar does;
        /// GetCount relies on this to get the COUNT(*) value.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Async form of LoadFromScalar, used by GetCountAsync.
        /// </summary>
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reads at most one row and builds it with the positional constructor, so the command must
        /// select columns in CreateSelect's order. Returns null when the result set is empty.
        /// </summary>
        protected static DbPcsSalesProduct LoadFromCommand(SqlCommand scCommand)
        {
            DbPcsSalesProduct dbReturn = null;
            // The reader is closed in the finally block and also disposed by the using statement,
            // so it is released even if the constructor throws while converting a column.
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Only the first row is consumed; any further rows are discarded when the
                    // reader closes.
                    if (drReader.Read())
                        dbReturn = new DbPcsSalesProduct(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbReturn;
        }

        /// <summary>
        /// Async twin of LoadFromCommand, with the same one-row, null-when-empty result.
        /// </summary>
        protected static async Task<DbPcsSalesProduct> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsSalesProduct dbReturn = null;
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync().ConfigureAwait(false))
            {
                try
                {
                    if (await drReader.ReadAsync().ConfigureAwait(false))
                        dbReturn = new DbPcsSalesProduct(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbReturn;
        }

        /// <summary>
        /// Builds one object per row, in the order the reader returns them. The list is empty, not
        /// null, when there are no rows.
        /// </summary>
        protected static List<DbPcsSalesProduct> LoadFromCommandList(SqlCommand scCommand)
        {
            var dbReturn = new List<DbPcsSalesProduct>();
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Each row goes through the positional constructor, so one row with an
                    // unconvertible value stops the loop, and the exception leaves the method
                    // without a list being returned.
                    while (drReader.Read())
                        dbReturn.Add(new DbPcsSalesProduct(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbReturn;
        }

        /// <summary>
        /// Async twin of LoadFromCommandList; rows are fetched one at a time with ReadAsync.
        /// </summary>
        protected static async Task<List<DbPcsSalesProduct>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var dbReturn = new List<DbPcsSalesProduct>();
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync().ConfigureAwait(false))
            {
                try
                {
                    while (await drReader.ReadAsync().ConfigureAwait(false))
                        dbReturn.Add(new DbPcsSalesProduct(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbReturn;
        }

        /// <summary>
        /// Creates a parameter with an explicit SqlDbType rather than one inferred from the value,
        /// and assigns the value unchanged.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            var spReturn = new SqlParameter(strName, sdtType);
            spReturn.Value = objValue;
            return spReturn;
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQLStatement = "SELECT COUNT(*)\r\nFROM [SalesProducts]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // Each fragment is wrapped in parentheses before joining, so an OR inside one
                // fragment cannot change how the others combine. For example, { "A = @a", "B = 1
                // OR C = 2" } yields WHERE (A = @a) AND (B = 1 OR C = 2), split over two lines.
                strSQLStatement += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            // Passing the transaction here enlists the command in it. A command run on a
            // connection with a pending local transaction must carry that transaction, or
            // SqlClient raises an error.
            var scCommand = new SqlCommand(strSQLStatement, scConnection, stTransaction);
            scCommand.CommandTimeout = DbPcsSalesProduct.SQLTIMEOUT;
            // Parameters are added only when some are given; a null or empty array leaves the
            // command without parameters.
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Convenience overload that passes -1 as the limit, so the query has no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds the SELECT used by every loader: an optional TOP, the fixed column list in
        /// positional-constructor order, optional WHERE fragments joined by AND, and an optional
        /// ORDER BY. WHERE and sort strings go into the SQL text unchanged; only aspParams carry
        /// values.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQLStatement;
            // Any limit of zero or more adds TOP: 5 gives SELECT TOP (5), and 0 gives TOP (0),
            // which returns no rows. A negative value, such as the -1 from the shorter overload,
            // omits TOP.
            if (intLimit >= 0)
            {
                // The limit is an int turned into text, so only digits reach the SQL through this
                // branch.
                strSQLStatement = @"SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            else
            {
                strSQLStatement = @"SELECT ";
            }

            // This column list must match EscapedSelectFields and the index order in the
            // positional constructor; changing one without the others shifts every column after
            // the change.
            strSQLStatement += "[fldSaleID], [fldSaleProductID], [fldSaleProductCode], [fldSaleProductWeight], [fldSaleProductPrice], [fldSaleProductQuantity], [fldSaleProductDescription], [fldSaleProductTax], [fldSaleProductPriceOrg], [fldSaleProductPricePerUnit], [fldSaleProductManualWeight], [fldSaleProductManualPrice], [fldSaleProductWeightBased], [fldSaleProductCostPrice], [GiftCardID], [ScannedBarcode], [IsWeightCalculated], [ParentSaleProductID], [PosKitItemID], [PosKitID], [Notes], [IsSpecial], [PriceBreakPricePerUnitIncTax], [PriceBreakTaxPerItem], [Taxable], [ProductPLU], [Printed], [GiftCardCode], [IsPriceBreak], [PosProductOptionID], [IsSurchargeRow], [IsDiscountable]\r\nFROM [SalesProducts]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSQLStatement += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            // Sort fragments are joined with commas in the given order, so { "[fldSaleID]",
            // "[fldSaleProductID] DESC" } gives ORDER BY [fldSaleID], [fldSaleProductID] DESC.
            // Without them, the row order is not guaranteed.
            if (astrSort != null && astrSort.Length > 0)
            {
                strSQLStatement += "\r\nORDER BY " + string.Join(", ", astrSort);
            }

            var scCommand = new SqlCommand(strSQLStatement, scConnection, stTransaction);
            // SQLTIMEOUT is applied here as in CreateCount.
            scCommand.CommandTimeout = DbPcsSalesProduct.SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Bracket-quotes an identifier and doubles any closing bracket inside it, so SQL Server
        /// reads the whole name as one identifier. For example, "a]b" becomes "[a]]b]" and "Notes"
        /// becomes "[Notes]". A null name throws at Replace.
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return @"[" + strName.Replace(@"]", @"]]") + @"]";
        }

        /// <summary>
        /// Loads every line of one sale by filtering on fldSaleID alone, and returns an empty list
        /// when the sale has no lines. No sort is passed, so lines come back in no guaranteed
        /// order.
        /// </summary>
        public static List<DbPcsSalesProduct> LoadListBySaleID(long lngfldSaleID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] { "[fldSaleID] = @fldSaleID" }, new SqlParameter[] { CreateParam("@fldSaleID", SqlDbType.BigInt, lngfldSaleID) }, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }
        /// <summary>
        /// Async twin of LoadListBySaleID, with the same filter and empty-list behaviour.
        /// </summary>
        public static async Task<List<DbPcsSalesProduct>> LoadListBySaleIDAsync(long lngfldSaleID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] { "[fldSaleID] = @fldSaleID" }, new SqlParameter[] { CreateParam("@fldSaleID", SqlDbType.BigInt, lngfldSaleID) }, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand).ConfigureAwait(false);
        }
    }
}
