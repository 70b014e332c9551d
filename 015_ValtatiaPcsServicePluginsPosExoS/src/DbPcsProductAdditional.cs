/*
 * Maps rows of the [ProductAdditional] SQL Server table to read-only objects and builds the
 * commands that count and select them. Each static loader builds a command with CreateCount or
 * CreateSelect on the caller's connection and optional transaction, runs it, and turns each row
 * into an instance through the protected positional constructor. That constructor expects the
 * exact column order written by CreateSelect. The nested Ordinals class handles readers with other
 * column layouts: it finds column positions by name once, and the public constructor then uses
 * them for every row. The connection belongs to the caller and must already be open, because
 * nothing here opens or closes it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ms = Microsoft.VisualBasic.CompilerServices.Conversions;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// One row of [ProductAdditional]. Each of the 34 columns has a private field and a get-only
    /// property. Only the constructors assign those fields, so an instance never changes after it
    /// is built.
    /// </summary>
    public class DbPcsProductAdditional
    {
        /// <summary>
        /// Used as SqlCommand.CommandTimeout by both command builders. That property counts
        /// seconds, so this number is read as seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// Lists the same 34 bracketed column names in the same order as the SELECT list in
        /// CreateSelect. The positional constructor reads columns 0 to 33 in this order, so a
        /// column added or moved here must be changed in all three places.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[ProductAdditionalID]", "[ProductLogDateTime]", "[ProductCode]", "[FreightCost]", "[ProductCoOLPercentage]", "[ProductCoOLDescription]", "[ProductCoOLLogo]", "[ProductAdditionalLabelName1]", "[ProductAdditionalLabelName2]", "[ProductCreated]", "[VehicleID]", "[ProductWastePercentage]", "[ProductPurchaseWB]", "[ProductEnableSelection]", "[ProductOrderType]", "[ProductTraceble]", "[ProductPurchaseGLCode]", "[ProductPackagingPod]", "[ProductPackagingTray]", "[ProductPackagingFilm]", "[ProductBinNo]", "[ProductCostPrice]", "[ProductPOZeroValue]", "[ProductDefaultLocationID]", "[ProductOnCost]", "[ProductPackPerBag]", "[ProductAtriaSync]", "[ProductPrintLabel]", "[ProductBagSize]", "[ProductAveWeight]", "[ProductOrganic]", "[ProductPriority]", "[ProductStarRating]", "[ProductIsContainer]" };
        /// <summary>
        /// Nullable types follow nullable columns: a database NULL becomes null here, not a default
        /// such as 0 or false. ProductAdditionalID is the only non-nullable field, and it falls
        /// back to Guid.Empty.
        /// </summary>
        Guid m_gProductAdditionalID;
        public Guid ProductAdditionalID => m_gProductAdditionalID;
        DateTime? m_dProductLogDateTime;
        public DateTime? ProductLogDateTime => m_dProductLogDateTime;
        /// <summary>
        /// Strings are reference types, so NULL text columns are kept as null references rather
        /// than Nullable wrappers.
        /// </summary>
        string m_strProductCode;
        public string ProductCode => m_strProductCode;
        decimal? m_decFreightCost;
        public decimal? FreightCost => m_decFreightCost;
        int? m_intProductCoOLPercentage;
        public int? ProductCoOLPercentage => m_intProductCoOLPercentage;
        string m_strProductCoOLDescription;
        public string ProductCoOLDescription => m_strProductCoOLDescription;
        bool? m_blnProductCoOLLogo;
        public bool? ProductCoOLLogo => m_blnProductCoOLLogo;
        string m_strProductAdditionalLabelName1;
        public string ProductAdditionalLabelName1 => m_strProductAdditionalLabelName1;
        string m_strProductAdditionalLabelName2;
        public string ProductAdditionalLabelName2 => m_strProductAdditionalLabelName2;
        DateTime? m_dProductCreated;
        public DateTime? ProductCreated => m_dProductCreated;
        decimal? m_decVehicleID;
        public decimal? VehicleID => m_decVehicleID;
        decimal? m_decProductWastePercentage;
        public decimal? ProductWastePercentage => m_decProductWastePercentage;
        bool? m_blnProductPurchaseWB;
        public bool? ProductPurchaseWB => m_blnProductPurchaseWB;
        bool? m_blnProductEnableSelection;
        public bool? ProductEnableSelection => m_blnProductEnableSelection;
        string m_strProductOrderType;
        public string ProductOrderType => m_strProductOrderType;
        bool? m_blnProductTraceble;
        public bool? ProductTraceble => m_blnProductTraceble;
        string m_strProductPurchaseGLCode;
        public string ProductPurchaseGLCode => m_strProductPurchaseGLCode;
        bool? m_blnProductPackagingPod;
        public bool? ProductPackagingPod => m_blnProductPackagingPod;
        bool? m_blnProductPackagingTray;
        public bool? ProductPackagingTray => m_blnProductPackagingTray;
        bool? m_blnProductPackagingFilm;
        public bool? ProductPackagingFilm => m_blnProductPackagingFilm;
        string m_strProductBinNo;
        public string ProductBinNo => m_strProductBinNo;
        decimal? m_decProductCostPrice;
        public decimal? ProductCostPrice => m_decProductCostPrice;
        bool? m_blnProductPOZeroValue;
        public bool? ProductPOZeroValue => m_blnProductPOZeroValue;
        /// <summary>
        /// The only column converted to a 64-bit integer; the loaders read it with ms.ToLong.
        /// </summary>
        long? m_lngProductDefaultLocationID;
        public long? ProductDefaultLocationID => m_lngProductDefaultLocationID;
        decimal? m_decProductOnCost;
        public decimal? ProductOnCost => m_decProductOnCost;
        decimal? m_decProductPackPerBag;
        public decimal? ProductPackPerBag => m_decProductPackPerBag;
        bool? m_blnProductAtriaSync;
        public bool? ProductAtriaSync => m_blnProductAtriaSync;
        bool? m_blnProductPrintLabel;
        public bool? ProductPrintLabel => m_blnProductPrintLabel;
        string m_strProductBagSize;
        public string ProductBagSize => m_strProductBagSize;
        decimal? m_decProductAveWeight;
        public decimal? ProductAveWeight => m_decProductAveWeight;
        bool? m_blnProductOrganic;
        public bool? ProductOrganic => m_blnProductOrganic;
        int? m_intProductPriority;
        public int? ProductPriority => m_intProductPriority;
        decimal? m_decProductStarRating;
        public decimal? ProductStarRating => m_decProductStarRating;
        bool? m_blnProductIsContainer;
        public bool? ProductIsContainer => m_blnProductIsContainer;
        /// <summary>
        /// Builds a new, unsaved row in memory: it gets a fresh random GUID as its key and leaves
        /// every other field null. The loaders in this class never use this constructor.
        /// </summary>
        public DbPcsProductAdditional()
        {
            m_gProductAdditionalID = Guid.NewGuid();
        }

        /// <summary>
        /// Reads the current row of a reader by fixed position, so it relies on the reader's
        /// columns appearing in exactly the order CreateSelect writes them. For example, a query
        /// returning only [ProductCode] would be read as if it were column 0, the ID. The caller
        /// must have already moved the reader onto a row with Read or ReadAsync.
        /// </summary>
        protected DbPcsProductAdditional(SqlDataReader drReader)
        {
            // Reads column 0 with a direct cast rather than a conversion, so the value must
            // already be a Guid, as a uniqueidentifier column gives. Any other type throws
            // InvalidCastException.
            m_gProductAdditionalID = drReader[0] is null ? default(Guid) : (Guid)drReader[0];
            // Uses the same pattern as every nullable value column below: IsDBNull picks null, and
            // otherwise the Visual Basic Conversions class, aliased as ms, turns the provider
            // value into the target type. For example, a datetime column holding a value gives a
            // DateTime, and a NULL gives null.
            m_dProductLogDateTime = drReader.IsDBNull(1) ? (DateTime?)null : ms.ToDate(drReader[1]);
            // Text columns pass null into ms.ToString when the column is NULL, and the boxed value
            // otherwise. IsDBNull is checked first so that DBNull.Value never reaches the
            // conversion.
            m_strProductCode = ms.ToString(drReader.IsDBNull(2) ? null : drReader[2]);
            m_decFreightCost = drReader.IsDBNull(3) ? (decimal?)null : ms.ToDecimal(drReader[3]);
            m_intProductCoOLPercentage = drReader.IsDBNull(4) ? (int?)null : ms.ToInteger(drReader[4]);
            m_strProductCoOLDescription = ms.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
            m_blnProductCoOLLogo = drReader.IsDBNull(6) ? (bool?)null : ms.ToBoolean(drReader[6]);
            m_strProductAdditionalLabelName1 = ms.ToString(drReader.IsDBNull(7) ? null : drReader[7]);
            m_strProductAdditionalLabelName2 = ms.ToString(drReader.IsDBNull(8) ? null : drReader[8]);
            m_dProductCreated = drReader.IsDBNull(9) ? (DateTime?)null : ms.ToDate(drReader[9]);
            m_decVehicleID = drReader.IsDBNull(10) ? (decimal?)null : ms.ToDecimal(drReader[10]);
            m_decProductWastePercentage = drReader.IsDBNull(11) ? (decimal?)null : ms.ToDecimal(drReader[11]);
            m_blnProductPurchaseWB = drReader.IsDBNull(12) ? (bool?)null : ms.ToBoolean(drReader[12]);
            m_blnProductEnableSelection = drReader.IsDBNull(13) ? (bool?)null : ms.ToBoolean(drReader[13]);
            m_strProductOrderType = ms.ToString(drReader.IsDBNull(14) ? null : drReader[14]);
            m_blnProductTraceble = drReader.IsDBNull(15) ? (bool?)null : ms.ToBoolean(drReader[15]);
            m_strProductPurchaseGLCode = ms.ToString(drReader.IsDBNull(16) ? null : drReader[16]);
            m_blnProductPackagingPod = drReader.IsDBNull(17) ? (bool?)null : ms.ToBoolean(drReader[17]);
            m_blnProductPackagingTray = drReader.IsDBNull(18) ? (bool?)null : ms.ToBoolean(drReader[18]);
            m_blnProductPackagingFilm = drReader.IsDBNull(19) ? (bool?)null : ms.ToBoolean(drReader[19]);
            m_strProductBinNo = ms.ToString(drReader.IsDBNull(20) ? null : drReader[20]);
            m_decProductCostPrice = drReader.IsDBNull(21) ? (decimal?)null : ms.ToDecimal(drReader[21]);
            m_blnProductPOZeroValue = drReader.IsDBNull(22) ? (bool?)null : ms.ToBoolean(drReader[22]);
            m_lngProductDefaultLocationID = drReader.IsDBNull(23) ? (long?)null : ms.ToLong(drReader[23]);
            m_decProductOnCost = drReader.IsDBNull(24) ? (decimal?)null : ms.ToDecimal(drReader[24]);
            m_decProductPackPerBag = drReader.IsDBNull(25) ? (decimal?)null : ms.ToDecimal(drReader[25]);
            m_blnProductAtriaSync = drReader.IsDBNull(26) ? (bool?)null : ms.ToBoolean(drReader[26]);
            m_blnProductPrintLabel = drReader.IsDBNull(27) ? (bool?)null : ms.ToBoolean(drReader[27]);
            m_strProductBagSize = ms.ToString(drReader.IsDBNull(28) ? null : drReader[28]);
            m_decProductAveWeight = drReader.IsDBNull(29) ? (decimal?)null : ms.ToDecimal(drReader[29]);
            m_blnProductOrganic = drReader.IsDBNull(30) ? (bool?)null : ms.ToBoolean(drReader[30]);
            m_intProductPriority = drReader.IsDBNull(31) ? (int?)null : ms.ToInteger(drReader[31]);
            m_decProductStarRating = drReader.IsDBNull(32) ? (decimal?)null : ms.ToDecimal(drReader[32]);
            // Column 33 is the last one, matching the 34 entries in EscapedSelectFields and in the
            // CreateSelect column list.
            m_blnProductIsContainer = drReader.IsDBNull(33) ? (bool?)null : ms.ToBoolean(drReader[33]);
        }

        /// <summary>
        /// Reads the current row using positions found by name in an Ordinals built once for this
        /// reader. Create one Ordinals per result set and reuse it for every row, because building
        /// it walks all the column names. A field whose column was not found keeps its default:
        /// Guid.Empty for the ID, and null for everything else.
        /// </summary>
        public DbPcsProductAdditional(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // Uses the same guard on every column below: a position of -1 means the reader has no
            // such column, so the field is skipped instead of calling the reader with an invalid
            // index.
            if (oOrdinals.FieldProductAdditionalID > -1)
                m_gProductAdditionalID = drReader.IsDBNull(oOrdinals.FieldProductAdditionalID) ? default(Guid) : (Guid)drReader[oOrdinals.FieldProductAdditionalID];
            if (oOrdinals.FieldProductLogDateTime > -1)
                m_dProductLogDateTime = drReader.IsDBNull(oOrdinals.FieldProductLogDateTime) ? (DateTime?)null : ms.ToDate(drReader[oOrdinals.FieldProductLogDateTime]);
            if (oOrdinals.FieldProductCode > -1)
                m_strProductCode = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductCode) ? null : drReader[oOrdinals.FieldProductCode]);
            if (oOrdinals.FieldFreightCost > -1)
                m_decFreightCost = drReader.IsDBNull(oOrdinals.FieldFreightCost) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldFreightCost]);
            if (oOrdinals.FieldProductCoOLPercentage > -1)
                m_intProductCoOLPercentage = drReader.IsDBNull(oOrdinals.FieldProductCoOLPercentage) ? (int?)null : ms.ToInteger(drReader[oOrdinals.FieldProductCoOLPercentage]);
            if (oOrdinals.FieldProductCoOLDescription > -1)
                m_strProductCoOLDescription = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductCoOLDescription) ? null : drReader[oOrdinals.FieldProductCoOLDescription]);
            if (oOrdinals.FieldProductCoOLLogo > -1)
                m_blnProductCoOLLogo = drReader.IsDBNull(oOrdinals.FieldProductCoOLLogo) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductCoOLLogo]);
            if (oOrdinals.FieldProductAdditionalLabelName1 > -1)
                m_strProductAdditionalLabelName1 = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductAdditionalLabelName1) ? null : drReader[oOrdinals.FieldProductAdditionalLabelName1]);
            if (oOrdinals.FieldProductAdditionalLabelName2 > -1)
                m_strProductAdditionalLabelName2 = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductAdditionalLabelName2) ? null : drReader[oOrdinals.FieldProductAdditionalLabelName2]);
            if (oOrdinals.FieldProductCreated > -1)
                m_dProductCreated = drReader.IsDBNull(oOrdinals.FieldProductCreated) ? (DateTime?)null : ms.ToDate(drReader[oOrdinals.FieldProductCreated]);
            if (oOrdinals.FieldVehicleID > -1)
                m_decVehicleID = drReader.IsDBNull(oOrdinals.FieldVehicleID) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldVehicleID]);
            if (oOrdinals.FieldProductWastePercentage > -1)
                m_decProductWastePercentage = drReader.IsDBNull(oOrdinals.FieldProductWastePercentage) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductWastePercentage]);
            if (oOrdinals.FieldProductPurchaseWB > -1)
                m_blnProductPurchaseWB = drReader.IsDBNull(oOrdinals.FieldProductPurchaseWB) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPurchaseWB]);
            if (oOrdinals.FieldProductEnableSelection > -1)
                m_blnProductEnableSelection = drReader.IsDBNull(oOrdinals.FieldProductEnableSelection) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductEnableSelection]);
            if (oOrdinals.FieldProductOrderType > -1)
                m_strProductOrderType = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductOrderType) ? null : drReader[oOrdinals.FieldProductOrderType]);
            if (oOrdinals.FieldProductTraceble > -1)
                m_blnProductTraceble = drReader.IsDBNull(oOrdinals.FieldProductTraceble) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductTraceble]);
            if (oOrdinals.FieldProductPurchaseGLCode > -1)
                m_strProductPurchaseGLCode = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductPurchaseGLCode) ? null : drReader[oOrdinals.FieldProductPurchaseGLCode]);
            if (oOrdinals.FieldProductPackagingPod > -1)
                m_blnProductPackagingPod = drReader.IsDBNull(oOrdinals.FieldProductPackagingPod) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPackagingPod]);
            if (oOrdinals.FieldProductPackagingTray > -1)
                m_blnProductPackagingTray = drReader.IsDBNull(oOrdinals.FieldProductPackagingTray) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPackagingTray]);
            if (oOrdinals.FieldProductPackagingFilm > -1)
                m_blnProductPackagingFilm = drReader.IsDBNull(oOrdinals.FieldProductPackagingFilm) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPackagingFilm]);
            if (oOrdinals.FieldProductBinNo > -1)
                m_strProductBinNo = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductBinNo) ? null : drReader[oOrdinals.FieldProductBinNo]);
            if (oOrdinals.FieldProductCostPrice > -1)
                m_decProductCostPrice = drReader.IsDBNull(oOrdinals.FieldProductCostPrice) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductCostPrice]);
            if (oOrdinals.FieldProductPOZeroValue > -1)
                m_blnProductPOZeroValue = drReader.IsDBNull(oOrdinals.FieldProductPOZeroValue) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPOZeroValue]);
            if (oOrdinals.FieldProductDefaultLocationID > -1)
                m_lngProductDefaultLocationID = drReader.IsDBNull(oOrdinals.FieldProductDefaultLocationID) ? (long?)null : ms.ToLong(drReader[oOrdinals.FieldProductDefaultLocationID]);
            if (oOrdinals.FieldProductOnCost > -1)
                m_decProductOnCost = drReader.IsDBNull(oOrdinals.FieldProductOnCost) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductOnCost]);
            if (oOrdinals.FieldProductPackPerBag > -1)
                m_decProductPackPerBag = drReader.IsDBNull(oOrdinals.FieldProductPackPerBag) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductPackPerBag]);
            if (oOrdinals.FieldProductAtriaSync > -1)
                m_blnProductAtriaSync = drReader.IsDBNull(oOrdinals.FieldProductAtriaSync) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductAtriaSync]);
            if (oOrdinals.FieldProductPrintLabel > -1)
                m_blnProductPrintLabel = drReader.IsDBNull(oOrdinals.FieldProductPrintLabel) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductPrintLabel]);
            if (oOrdinals.FieldProductBagSize > -1)
                m_strProductBagSize = ms.ToString(drReader.IsDBNull(oOrdinals.FieldProductBagSize) ? null : drReader[oOrdinals.FieldProductBagSize]);
            if (oOrdinals.FieldProductAveWeight > -1)
                m_decProductAveWeight = drReader.IsDBNull(oOrdinals.FieldProductAveWeight) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductAveWeight]);
            if (oOrdinals.FieldProductOrganic > -1)
                m_blnProductOrganic = drReader.IsDBNull(oOrdinals.FieldProductOrganic) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductOrganic]);
            if (oOrdinals.FieldProductPriority > -1)
                m_intProductPriority = drReader.IsDBNull(oOrdinals.FieldProductPriority) ? (int?)null : ms.ToInteger(drReader[oOrdinals.FieldProductPriority]);
            if (oOrdinals.FieldProductStarRating > -1)
                m_decProductStarRating = drReader.IsDBNull(oOrdinals.FieldProductStarRating) ? (decimal?)null : ms.ToDecimal(drReader[oOrdinals.FieldProductStarRating]);
            // The last optional column. Because missing columns are simply skipped, this
            // constructor also works for partial projections and for joins that carry extra
            // columns.
            if (oOrdinals.FieldProductIsContainer > -1)
                m_blnProductIsContainer = drReader.IsDBNull(oOrdinals.FieldProductIsContainer) ? (bool?)null : ms.ToBoolean(drReader[oOrdinals.FieldProductIsContainer]);
        }

        /// <summary>
        /// Holds one zero-based column position per property, found by name from a reader's schema,
        /// or -1 when the reader has no column of that name. It lets the public constructor read
        /// joins, reordered columns and prefixed aliases.
        /// </summary>
        public sealed class Ordinals
        {
            /// <summary>
            /// Public mutable fields. A caller may set one to -1 after construction to stop the
            /// constructor from reading that column.
            /// </summary>
            public int FieldProductAdditionalID;
            public int FieldProductLogDateTime;
            public int FieldProductCode;
            public int FieldFreightCost;
            public int FieldProductCoOLPercentage;
            public int FieldProductCoOLDescription;
            public int FieldProductCoOLLogo;
            public int FieldProductAdditionalLabelName1;
            public int FieldProductAdditionalLabelName2;
            public int FieldProductCreated;
            public int FieldVehicleID;
            public int FieldProductWastePercentage;
            public int FieldProductPurchaseWB;
            public int FieldProductEnableSelection;
            public int FieldProductOrderType;
            public int FieldProductTraceble;
            public int FieldProductPurchaseGLCode;
            public int FieldProductPackagingPod;
            public int FieldProductPackagingTray;
            public int FieldProductPackagingFilm;
            public int FieldProductBinNo;
            public int FieldProductCostPrice;
            public int FieldProductPOZeroValue;
            public int FieldProductDefaultLocationID;
            public int FieldProductOnCost;
            public int FieldProductPackPerBag;
            public int FieldProductAtriaSync;
            public int FieldProductPrintLabel;
            public int FieldProductBagSize;
            public int FieldProductAveWeight;
            public int FieldProductOrganic;
            public int FieldProductPriority;
            public int FieldProductStarRating;
            public int FieldProductIsContainer;

            /// <summary>
            /// strFieldPrefix is put before each column name so that aliased joins can be mapped.
            /// Column names are lowercased before matching but the prefix is not, so a prefix
            /// containing capital letters never matches. For example, the prefix "pa_" finds a
            /// column named "PA_ProductCode", which is stored as "pa_productcode", while "PA_"
            /// finds nothing.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Holds every column name of the reader, lowercased and in reader order, so that a
                // name's index in this list is also its column position.
                List<string> aFields = new List<string>();
                int i;
                int iLen = 0;
                checked
                {
                    // The last valid column index. A reader with no columns gives -1, so the loop
                    // below runs zero times and every position stays -1.
                    iLen = drReader.FieldCount - 1;
                }

                for (i = 0; i <= iLen; i++)
                    aFields.Add(drReader.GetName(i).ToLower());
                // IndexOf returns the first match or -1. If a join returns two columns with the
                // same name, the earlier one wins. A null prefix is treated as no prefix.
                FieldProductAdditionalID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productadditionalid");
                FieldProductLogDateTime = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productlogdatetime");
                FieldProductCode = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcode");
                FieldFreightCost = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "freightcost");
                FieldProductCoOLPercentage = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcoolpercentage");
                FieldProductCoOLDescription = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcooldescription");
                FieldProductCoOLLogo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcoollogo");
                FieldProductAdditionalLabelName1 = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productadditionallabelname1");
                FieldProductAdditionalLabelName2 = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productadditionallabelname2");
                FieldProductCreated = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcreated");
                FieldVehicleID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "vehicleid");
                FieldProductWastePercentage = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productwastepercentage");
                FieldProductPurchaseWB = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpurchasewb");
                FieldProductEnableSelection = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productenableselection");
                FieldProductOrderType = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productordertype");
                FieldProductTraceble = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "producttraceble");
                FieldProductPurchaseGLCode = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpurchaseglcode");
                FieldProductPackagingPod = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpackagingpod");
                FieldProductPackagingTray = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpackagingtray");
                FieldProductPackagingFilm = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpackagingfilm");
                FieldProductBinNo = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productbinno");
                FieldProductCostPrice = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productcostprice");
                FieldProductPOZeroValue = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpozerovalue");
                FieldProductDefaultLocationID = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productdefaultlocationid");
                FieldProductOnCost = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productoncost");
                FieldProductPackPerBag = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpackperbag");
                FieldProductAtriaSync = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productatriasync");
                FieldProductPrintLabel = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productprintlabel");
                FieldProductBagSize = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productbagsize");
                FieldProductAveWeight = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productaveweight");
                FieldProductOrganic = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productorganic");
                FieldProductPriority = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productpriority");
                FieldProductStarRating = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productstarrating");
                // Every target name is written here in lowercase, because it is compared with the
                // lowercased column names.
                FieldProductIsContainer = aFields.IndexOf((strFieldPrefix ?? string.Empty) + "productiscontainer");
            }
        }

        /// <summary>
        /// Counts every row in the table with no filter. COUNT(*) always returns one row, so the
        /// scalar is never empty, and an empty table gives 0.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateCount(null, null, scConnection, stTransaction))
                return ms.ToInteger(LoadFromScalar(cmdSelect));
        }

        /// <summary>
        /// Task-based twin of GetCount that sends the same SQL. The command is disposed only after
        /// the awaited scalar has come back.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateCount(null, null, scConnection, stTransaction))
                return ms.ToInteger(await LoadFromScalarAsync(cmdSelect));
        }

        /// <summary>
        /// Loads the whole table in one round trip, with no filter, sort or row limit. Because
        /// there is no ORDER BY, the server does not promise any row order.
        /// </summary>
        public static List<DbPcsProductAdditional> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
                return LoadFromCommandList(cmdSelect);
        }

        /// <summary>
        /// Task-based twin of LoadAll that returns the same list.
        /// </summary>
        public static async Task<List<DbPcsProductAdditional>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(cmdSelect);
        }

        /// <summary>
        /// Loads the row whose key equals the argument, or returns null when no row matches. The
        /// GUID is sent as a typed uniqueidentifier parameter rather than being pasted into the SQL
        /// text.
        /// </summary>
        public static DbPcsProductAdditional LoadByID(Guid gProductAdditionalID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateSelect(new[] { "[ProductAdditionalID] = @ProductAdditionalID" }, new SqlParameter[] { CreateParam("@ProductAdditionalID", SqlDbType.UniqueIdentifier, gProductAdditionalID) }, null, scConnection, stTransaction))
                return LoadFromCommand(cmdSelect);
        }

        /// <summary>
        /// Task-based twin of LoadByID. It also gives null when the key is not found.
        /// </summary>
        public static async Task<DbPcsProductAdditional> LoadByIDAsync(Guid gProductAdditionalID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdSelect = CreateSelect(new[] { "[ProductAdditionalID] = @ProductAdditionalID" }, new SqlParameter[] { CreateParam("@ProductAdditionalID", SqlDbType.UniqueIdentifier, gProductAdditionalID) }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(cmdSelect);
        }

        /// <summary>
        /// Returns the first column of the first row as a boxed object, and leaves conversion to
        /// the caller. A query that returns no rows gives null.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Returns an instance built from the first row only, or null when the result is empty. Any
        /// further rows are left unread.
        /// </summary>
        protected static DbPcsProductAdditional LoadFromCommand(SqlCommand scCommand)
        {
            DbPcsProductAdditional objItem = null;
            // Both the using block and the finally call Close. Close on a closed reader does
            // nothing, so the double release is harmless. The reader must be closed before the
            // same connection can run another command, unless multiple active result sets are
            // enabled.
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // The positional constructor is used here, so the command must be one built by
                    // CreateSelect, or another command with the same column order.
                    if (drReader.Read())
                        objItem = new DbPcsProductAdditional(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return objItem;
        }

        /// <summary>
        /// Task-based twin of LoadFromCommand, using ExecuteReaderAsync and ReadAsync but building
        /// each row synchronously.
        /// </summary>
        protected static async Task<DbPcsProductAdditional> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsProductAdditional objItem = null;
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                        objItem = new DbPcsProductAdditional(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return objItem;
        }

        /// <summary>
        /// Builds one instance per row in reader order. When the query returns nothing, the result
        /// is an empty list, never null.
        /// </summary>
        protected static List<DbPcsProductAdditional> LoadFromCommandList(SqlCommand scCommand)
        {
            var aList = new List<DbPcsProductAdditional>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Each row is converted as soon as it is read. This matters because the reader
                    // keeps only the current row.
                    while (drReader.Read())
                        aList.Add(new DbPcsProductAdditional(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return aList;
        }

        /// <summary>
        /// Task-based twin of LoadFromCommandList, with the same empty-list result when there are
        /// no rows.
        /// </summary>
        protected static async Task<List<DbPcsProductAdditional>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var aList = new List<DbPcsProductAdditional>();
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                        aList.Add(new DbPcsProductAdditional(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return aList;
        }

        /// <summary>
        /// Builds a typed parameter without a Size, so for variable-length types the provider works
        /// out the size from the value. Passing DBNull.Value as the value sends SQL NULL.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            var spParam = new SqlParameter(strName, sdtType) { Value = objValue };
            return spParam;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so that the
        /// name stays a single identifier. For example, "a]b" becomes "[a]]b]".
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Each WHERE fragment is raw SQL text and is inserted as written. Values belong in
        /// aspParams, and fragments should refer to them by parameter name. A null or empty array
        /// adds no WHERE clause, so every row is counted.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = @"SELECT COUNT(*)
FROM [ProductAdditional]";
            if (astrWhere is object && astrWhere.Length > 0)
            {
                // Wraps each fragment in parentheses before joining with AND, so an OR inside one
                // fragment cannot spread into the others. For example, {"A = 1", "B = 2 OR C = 3"}
                // gives WHERE (A = 1) AND (B = 2 OR C = 3).
                strSql += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
            }

            // The command runs on the given connection and inside the given transaction. When the
            // connection has an open transaction, the same transaction must be passed, or
            // SqlClient refuses to execute the command.
            var cmdOutput = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            // The parameter objects themselves are added to this command's collection. A
            // SqlParameter can belong to only one collection at a time, so the same objects cannot
            // be attached to a second command while the first still holds them.
            if (aspParams is object && aspParams.Length > 0)
                cmdOutput.Parameters.AddRange(aspParams);
            // The caller owns the returned command and must dispose it, as the loaders do with
            // using.
            return cmdOutput;
        }

        /// <summary>
        /// Shortcut for the full overload with a limit of -1, meaning no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds the SELECT with the 34 columns in fixed order, then optional WHERE, then ORDER
        /// BY. Both the where fragments and the sort terms are inserted as written, so any column
        /// names in them must already be bracketed where needed.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql;
            // Any negative limit leaves out TOP. A limit of 5 gives "SELECT TOP (5) ", and a limit
            // of 0 gives TOP (0), which returns the column shape but no rows.
            if (intLimit < 0)
            {
                strSql = "SELECT ";
            }
            else
            {
                strSql = "SELECT TOP (" + ms.ToString(intLimit) + ") ";
            }

            // This column order is the contract the positional constructor reads by index. It must
            // stay the same as EscapedSelectFields and the constructor's ordinals 0 to 33.
            strSql += @"[ProductAdditionalID], [ProductLogDateTime], [ProductCode], [FreightCost], [ProductCoOLPercentage], [ProductCoOLDescription], [ProductCoOLLogo], [ProductAdditionalLabelName1], [ProductAdditionalLabelName2], [ProductCreated], [VehicleID], [ProductWastePercentage], [ProductPurchaseWB], [ProductEnableSelection], [ProductOrderType], [ProductTraceble], [ProductPurchaseGLCode], [ProductPackagingPod], [ProductPackagingTray], [ProductPackagingFilm], [ProductBinNo], [ProductCostPrice], [ProductPOZeroValue], [ProductDefaultLocationID], [ProductOnCost], [ProductPackPerBag], [ProductAtriaSync], [ProductPrintLabel], [ProductBagSize], [ProductAveWeight], [ProductOrganic], [ProductPriority], [ProductStarRating], [ProductIsContainer]
FROM [ProductAdditional]";
            if (astrWhere is object && astrWhere.Length > 0)
            {
                // Builds the same parenthesised AND chain as CreateCount, so the same fragment
                // array gives matching count and select queries.
                strSql += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
            }

            if (astrSort is object && astrSort.Length > 0)
            {
                // Sort terms are joined with commas. For example, {"[ProductCode]",
                // "[ProductCreated] DESC"} gives ORDER BY [ProductCode], [ProductCreated] DESC.
                // With TOP, the sort decides which rows are kept.
                strSql += @"
ORDER BY " + string.Join(", ", astrSort);
            }

            // Uses the same timeout, connection and transaction handling as CreateCount.
            var cmdOutput = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            if (aspParams is object && aspParams.Length > 0)
                cmdOutput.Parameters.AddRange(aspParams);
            // As with CreateCount, the caller disposes the returned command.
            return cmdOutput;
        }
    }
}
