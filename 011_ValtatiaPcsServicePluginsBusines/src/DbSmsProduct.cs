/*
 * Holds one product row as a partial class that raises property-change notifications. It keeps a
 * bracket-escaped list of 83 column names and two arrays of the same length giving each column's
 * length and precision, read by position. Separate named constants repeat the non-null entries of
 * those arrays. One private backing field per column follows in the same order, then state flags
 * and related values that are not columns.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
   public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
   {
      /// <summary>
      /// Declared to satisfy INotifyPropertyChanged; handlers receive the changed property's name
      /// through PropertyChangedEventArgs, and the event is null while nothing is subscribed.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;
      public const int SQLTIMEOUT = 30000;
      /// <summary>
      /// This column name does not occur in EscapedSelectFields, so it cannot clash with any real
      /// product column.
      /// </summary>
      protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
      /// <summary>
      /// Order is significant: position i here is the column described by FieldLengths[i] and
      /// FieldPrecisions[i], and the backing fields below follow the same order. The square
      /// brackets make each entry an escaped SQL Server identifier, ready for a select list.
      /// </summary>
      public static readonly string[] EscapedSelectFields = new string[] { "[ProductID]", "[ProductPLUCode]", "[ProductTypeID]", "[ProductDescription]", "[ProductPackagingID]", "[ProductPrice]", "[PriceLvl1]", "[PriceLvl2]", "[PriceLvl3]", "[PriceLvl4]", "[PriceLvl5]", "[PriceLvl6]", "[PriceLvl7]", "[PriceLvl8]", "[PriceLvl9]", "[PriceLvl10]", "[PriceLvl11]", "[PriceLvl12]", "[PriceLvl13]", "[PriceLvl14]", "[PriceLvl15]", "[PriceLvl16]", "[PriceLvl17]", "[PriceLvl18]", "[PriceLvl19]", "[PriceLvl20]", "[ProductInactive]", "[ProductWeightBased]", "[ProductEANBarcode]", "[CyhperType]", "[CompanyTypeID]", "[ProductAccountingCode]", "[ProductTax]", "[ProductLocationID]", "[ProductWeight]", "[ProductTypeOrder]", "[SpecieCode]", "[ProductAreaID]", "[ProductGroupID]", "[ProductCost]", "[ProductOrderWarn]", "[ProductCustomText1]", "[ProductCustomText2]", "[ProductCustomerCode]", "[ProductIsSynch]", "[PackSizeID]", "[ProductLastSyncBL]", "[ProductLastSyncBN]", "[ProductLastSyncFS]", "[ProductBrandName]", "[UnitOfMeasureID]", "[ProductCurrentQTY]", "[ProductCurrentWeight]", "[PriceLvl21]", "[PriceLvl22]", "[PriceLvl23]", "[PriceLvl24]", "[PriceLvl25]", "[PriceLvl26]", "[PriceLvl27]", "[PriceLvl28]", "[PriceLvl29]", "[PriceLvl30]", "[ProductCustomText3]", "[ProductCustomText4]", "[ProductCustomText5]", "[ProductReplacementCode1]", "[ProductReplacementCode2]", "[ProductMinPrice]", "[ProductGLCode]", "[ProductCategoryID]", "[ProductFeightCost]", "[ProductExcludeOrderSearch]", "[ProductAveWeight]", "[IsEnableCarton]", "[ProductMarkProduction]", "[ProductOnCost]", "[ProductOnHold]", "[ProductMaxPrice]", "[IntegrationSystemProductID]", "[ProductWebDescription]", "[CUACategory]", "[CUASubCategory]" };
      /// <summary>
      /// Holds 83 entries parallel to EscapedSelectFields, with null where no length is recorded.
      /// For example, index 1 gives "[ProductPLUCode]" 25, index 29 gives "[CyhperType]" 20, and
      /// index 80 gives "[ProductWebDescription]" null. Inserting a column means inserting at the
      /// same index in all three arrays, or every later lookup shifts by one.
      /// </summary>
      public static readonly int?[] FieldLengths = new int?[] {
         null, 25, null, 500,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null,
         20, null, 50, null, null, null, 50,
         null, null, null, null, null,
         20, 500, 20,
         null, null, null, null, null,
         50,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null,
         50, 50, 50, 16, 16, 18, 50, null, 18,
         null, null, null, null, null, null, null,
         500, null, 50, 50 };
      /// <summary>
      /// Also parallel to EscapedSelectFields, but only two entries are set. Index 68
      /// ("[ProductMinPrice]") and index 71 ("[ProductFeightCost]") both hold 4, matching the 18
      /// stored at those indexes in FieldLengths.
      /// </summary>
      public static readonly int?[] FieldPrecisions = new int?[] {
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null, null, null,
         null, null, null, null, null, null, null, null,
         4, null, null, 4,
         null, null, null, null, null, null, null, null, null, null,
         null };
      /// <summary>
      /// Each named constant repeats a FieldLengths entry, here FieldLengths[1]. The two are not
      /// linked, so a changed limit must be edited in both places.
      /// </summary>
      public static readonly int FieldLength_ProductPLUCode = 25;
      public static readonly int FieldLength_ProductDescription = 500;
      public static readonly int FieldLength_CyhperType = 20;
      public static readonly int FieldLength_ProductAccountingCode = 50;
      public static readonly int FieldLength_ProductTypeOrder = 50;
      public static readonly int FieldLength_ProductCustomText1 = 20;
      public static readonly int FieldLength_ProductCustomText2 = 500;
      public static readonly int FieldLength_ProductCustomerCode = 20;
      public static readonly int FieldLength_ProductBrandName = 50;
      public static readonly int FieldLength_ProductCustomText3 = 50;
      public static readonly int FieldLength_ProductCustomText4 = 50;
      public static readonly int FieldLength_ProductCustomText5 = 50;
      public static readonly int FieldLength_ProductReplacementCode1 = 16;
      public static readonly int FieldLength_ProductReplacementCode2 = 16;
      /// <summary>
      /// Pairs with FieldPrecision_ProductMinPrice to give a length of 18 with precision 4. These
      /// match FieldLengths[68] and FieldPrecisions[68].
      /// </summary>
      public static readonly int FieldLength_ProductMinPrice = 18;
      public static readonly int FieldPrecision_ProductMinPrice = 4;
      public static readonly int FieldLength_ProductGLCode = 50;
      /// <summary>
      /// Same length and precision pair as ProductMinPrice, mirrored at index 71 of both arrays.
      /// </summary>
      public static readonly int FieldLength_ProductFeightCost = 18;
      public static readonly int FieldPrecision_ProductFeightCost = 4;
      /// <summary>
      /// Equals FieldLengths[79]. ProductWebDescription, the next column, has no constant and a
      /// null length.
      /// </summary>
      public static readonly int FieldLength_IntegrationSystemProductID = 500;
      public static readonly int FieldLength_CUACategory = 50;
      public static readonly int FieldLength_CUASubCategory = 50;
      /// <summary>
      /// The backing fields start here, one per entry of EscapedSelectFields and in that order,
      /// through m_strCUASubCategory.
      /// </summary>
      private int m_intProductID;
      private string m_strProductPLUCode;
      private int m_intProductTypeID;
      private string m_strProductDescription;
      private int m_intProductPackagingID;
      private decimal m_decProductPrice;
      /// <summary>
      /// Price levels 1 to 20 are plain decimals, so an unset level reads as 0 rather than null.
      /// </summary>
      private decimal m_decPriceLvl1;
      private decimal m_decPriceLvl2;
      private decimal m_decPriceLvl3;
      private decimal m_decPriceLvl4;
      private decimal m_decPriceLvl5;
      private decimal m_decPriceLvl6;
      private decimal m_decPriceLvl7;
      private decimal m_decPriceLvl8;
      private decimal m_decPriceLvl9;
      private decimal m_decPriceLvl10;
      private decimal m_decPriceLvl11;
      private decimal m_decPriceLvl12;
      private decimal m_decPriceLvl13;
      private decimal m_decPriceLvl14;
      private decimal m_decPriceLvl15;
      private decimal m_decPriceLvl16;
      private decimal m_decPriceLvl17;
      private decimal m_decPriceLvl18;
      private decimal m_decPriceLvl19;
      private decimal m_decPriceLvl20;
      private bool m_blnProductInactive;
      private bool m_blnProductWeightBased;
      /// <summary>
      /// This is the last non-nullable value-type column. From m_shtCompanyTypeID on, every
      /// value-type column is Nullable, so a missing value stays distinct from 0, false or the
      /// default date.
      /// </summary>
      private long m_lngProductEANBarcode;
      private string m_strCyhperType;
      private Nullable<short> m_shtCompanyTypeID;
      private string m_strProductAccountingCode;
      private Nullable<bool> m_blnProductTax;
      private Nullable<int> m_intProductLocationID;
      private Nullable<decimal> m_decProductWeight;
      private string m_strProductTypeOrder;
      private Nullable<short> m_shtSpecieCode;
      private Nullable<int> m_intProductAreaID;
      private Nullable<int> m_intProductGroupID;
      private Nullable<decimal> m_decProductCost;
      private Nullable<bool> m_blnProductOrderWarn;
      private string m_strProductCustomText1;
      private string m_strProductCustomText2;
      private string m_strProductCustomerCode;
      private Nullable<bool> m_blnProductIsSynch;
      private Nullable<int> m_intPackSizeID;
      /// <summary>
      /// The three sync timestamps stay null until a value is assigned.
      /// </summary>
      private Nullable<DateTime> m_dProductLastSyncBL;
      private Nullable<DateTime> m_dProductLastSyncBN;
      private Nullable<DateTime> m_dProductLastSyncFS;
      private string m_strProductBrandName;
      private Nullable<int> m_intUnitOfMeasureID;
      private Nullable<decimal> m_decProductCurrentQTY;
      private Nullable<decimal> m_decProductCurrentWeight;
      /// <summary>
      /// Unlike levels 1 to 20, levels 21 to 30 are nullable, so code that reads them must handle
      /// null before doing arithmetic.
      /// </summary>
      private Nullable<decimal> m_decPriceLvl21;
      private Nullable<decimal> m_decPriceLvl22;
      private Nullable<decimal> m_decPriceLvl23;
      private Nullable<decimal> m_decPriceLvl24;
      private Nullable<decimal> m_decPriceLvl25;
      private Nullable<decimal> m_decPriceLvl26;
      private Nullable<decimal> m_decPriceLvl27;
      private Nullable<decimal> m_decPriceLvl28;
      private Nullable<decimal> m_decPriceLvl29;
      private Nullable<decimal> m_decPriceLvl30;
      private string m_strProductCustomText3;
      private string m_strProductCustomText4;
      private string m_strProductCustomText5;
      private string m_strProductReplacementCode1;
      private string m_strProductReplacementCode2;
      private Nullable<decimal> m_decProductMinPrice;
      private string m_strProductGLCode;
      /// <summary>
      /// This is the only Guid column, and its FieldLengths entry (index 70) is null.
      /// </summary>
      private Nullable<Guid> m_gProductCategoryID;
      private Nullable<decimal> m_decProductFeightCost;
      private Nullable<bool> m_blnProductExcludeOrderSearch;
      private Nullable<decimal> m_decProductAveWeight;
      private Nullable<bool> m_blnIsEnableCarton;
      private Nullable<bool> m_blnProductMarkProduction;
      private Nullable<decimal> m_decProductOnCost;
      private Nullable<bool> m_blnProductOnHold;
      private Nullable<decimal> m_decProductMaxPrice;
      private string m_strIntegrationSystemProductID;
      private string m_strProductWebDescription;
      private string m_strCUACategory;
      private string m_strCUASubCategory;
      /// <summary>
      /// Neither flag corresponds to an entry in EscapedSelectFields, so neither belongs to the
      /// column list or the metadata arrays.
      /// </summary>
      private bool m_blnIsNew;
      private bool m_blnIsDirty;
      /// <summary>
      /// These underscore-named members also lie outside the column list. They hold a blocked flag,
      /// a DbPcsProduct reference that defaults to null, and a posting-group string.
      /// </summary>
      private bool _Blocked;
      private DbPcsProduct _PcsProduct;
      private string _GeneralProductPostingGroup;
   }
}
