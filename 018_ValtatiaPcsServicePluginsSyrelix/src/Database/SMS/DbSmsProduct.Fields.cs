using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// The SMS [Product] columns, the ones the product sync reads and writes as properties, and the
    /// product queries.
    /// </summary>
    public partial class DbSmsProduct : SqlTableRecord, INotifyPropertyChanged
    {
        public sealed partial class Ordinals
        {
            public int FieldProductID;
            public int FieldProductPLUCode;
            public int FieldProductTypeID;
            public int FieldProductDescription;
            public int FieldProductPackagingID;
            public int FieldProductPrice;
            public int FieldPriceLvl1;
            public int FieldPriceLvl2;
            public int FieldPriceLvl3;
            public int FieldPriceLvl4;
            public int FieldPriceLvl5;
            public int FieldPriceLvl6;
            public int FieldPriceLvl7;
            public int FieldPriceLvl8;
            public int FieldPriceLvl9;
            public int FieldPriceLvl10;
            public int FieldPriceLvl11;
            public int FieldPriceLvl12;
            public int FieldPriceLvl13;
            public int FieldPriceLvl14;
            public int FieldPriceLvl15;
            public int FieldPriceLvl16;
            public int FieldPriceLvl17;
            public int FieldPriceLvl18;
            public int FieldPriceLvl19;
            public int FieldPriceLvl20;
            public int FieldProductInactive;
            public int FieldProductWeightBased;
            public int FieldProductEANBarcode;
            public int FieldCyhperType;
            public int FieldCompanyTypeID;
            public int FieldProductAccountingCode;
            public int FieldProductTax;
            public int FieldProductLocationID;
            public int FieldProductWeight;
            public int FieldProductTypeOrder;
            public int FieldSpecieCode;
            public int FieldProductAreaID;
            public int FieldProductGroupID;
            public int FieldProductCost;
            public int FieldProductOrderWarn;
            public int FieldProductCustomText1;
            public int FieldProductCustomText2;
            public int FieldProductCustomerCode;
            public int FieldProductIsSynch;
            public int FieldPackSizeID;
            public int FieldProductLastSyncBL;
            public int FieldProductLastSyncBN;
            public int FieldProductLastSyncFS;
            public int FieldProductBrandName;
            public int FieldUnitOfMeasureID;
            public int FieldProductCurrentQTY;
            public int FieldProductCurrentWeight;
            public int FieldPriceLvl21;
            public int FieldPriceLvl22;
            public int FieldPriceLvl23;
            public int FieldPriceLvl24;
            public int FieldPriceLvl25;
            public int FieldPriceLvl26;
            public int FieldPriceLvl27;
            public int FieldPriceLvl28;
            public int FieldPriceLvl29;
            public int FieldPriceLvl30;
            public int FieldProductCustomText3;
            public int FieldProductCustomText4;
            public int FieldProductCustomText5;
            public int FieldProductReplacementCode1;
            public int FieldProductReplacementCode2;
            public int FieldProductMinPrice;
            public int FieldProductGLCode;
            public int FieldProductCategoryID;
            public int FieldProductFeightCost;
            public int FieldProductExcludeOrderSearch;
            public int FieldProductAveWeight;
            public int FieldIsEnableCarton;
            public int FieldProductMarkProduction;
            public int FieldProductOnCost;
            public int FieldProductOnHold;
            public int FieldProductMaxPrice;
            public int FieldIntegrationSystemProductID;
            public int FieldProductWebDescription;
            public int FieldCUACategory;
            public int FieldCUASubCategory;
            public int FieldProductExcludePriceReset;
            public int FieldIntegrationSystemProductSource;
            public int FieldProductDefaultQuantity;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private int _paramProductID;
        private string _paramProductPLUCode;
        private int _paramProductTypeID;
        private string _paramProductDescription;
        private int _paramProductPackagingID;
        private decimal _paramProductPrice;
        private decimal _paramPriceLvl1;
        private decimal _paramPriceLvl2;
        private decimal _paramPriceLvl3;
        private decimal _paramPriceLvl4;
        private decimal _paramPriceLvl5;
        private decimal _paramPriceLvl6;
        private decimal _paramPriceLvl7;
        private decimal _paramPriceLvl8;
        private decimal _paramPriceLvl9;
        private decimal _paramPriceLvl10;
        private decimal _paramPriceLvl11;
        private decimal _paramPriceLvl12;
        private decimal _paramPriceLvl13;
        private decimal _paramPriceLvl14;
        private decimal _paramPriceLvl15;
        private decimal _paramPriceLvl16;
        private decimal _paramPriceLvl17;
        private decimal _paramPriceLvl18;
        private decimal _paramPriceLvl19;
        private decimal _paramPriceLvl20;
        private bool _paramProductInactive;
        private bool _paramProductWeightBased;
        private long _paramProductEANBarcode;
        private string _paramCyhperType;
        private short? _paramCompanyTypeID;
        private string _paramProductAccountingCode;
        private bool? _paramProductTax;
        private int? _paramProductLocationID;
        private decimal? _paramProductWeight;
        private string _paramProductTypeOrder;
        private short? _paramSpecieCode;
        private int? _paramProductAreaID;
        private int? _paramProductGroupID;
        private decimal? _paramProductCost;
        private bool? _paramProductOrderWarn;
        private string _paramProductCustomText1;
        private string _paramProductCustomText2;
        private string _paramProductCustomerCode;
        private bool? _paramProductIsSynch;
        private int? _paramPackSizeID;
        private DateTime? _paramProductLastSyncBL;
        private DateTime? _paramProductLastSyncBN;
        private DateTime? _paramProductLastSyncFS;
        private string _paramProductBrandName;
        private int? _paramUnitOfMeasureID;
        private decimal? _paramProductCurrentQTY;
        private decimal? _paramProductCurrentWeight;
        private decimal? _paramPriceLvl21;
        private decimal? _paramPriceLvl22;
        private decimal? _paramPriceLvl23;
        private decimal? _paramPriceLvl24;
        private decimal? _paramPriceLvl25;
        private decimal? _paramPriceLvl26;
        private decimal? _paramPriceLvl27;
        private decimal? _paramPriceLvl28;
        private decimal? _paramPriceLvl29;
        private decimal? _paramPriceLvl30;
        private string _paramProductCustomText3;
        private string _paramProductCustomText4;
        private string _paramProductCustomText5;
        private string _paramProductReplacementCode1;
        private string _paramProductReplacementCode2;
        private decimal? _paramProductMinPrice;
        private string _paramProductGLCode;
        private Guid? _paramProductCategoryID;
        private decimal? _paramProductFeightCost;
        private bool? _paramProductExcludeOrderSearch;
        private decimal? _paramProductAveWeight;
        private bool? _paramIsEnableCarton;
        private bool? _paramProductMarkProduction;
        private decimal? _paramProductOnCost;
        private bool? _paramProductOnHold;
        private decimal? _paramProductMaxPrice;
        private string _paramIntegrationSystemProductID;
        private string _paramProductWebDescription;
        private string _paramCUACategory;
        private string _paramCUASubCategory;
        private bool _paramProductExcludePriceReset;
        private string _paramIntegrationSystemProductSource;
        private decimal _paramProductDefaultQuantity;

        /// <summary>A new product, saved with an INSERT.</summary>
        public DbSmsProduct()
        {
        }

        public string ProductPLUCode { get => _paramProductPLUCode; set => Set(ref _paramProductPLUCode, value, nameof(ProductPLUCode)); }
        public int ProductTypeID { get => _paramProductTypeID; set => Set(ref _paramProductTypeID, value, nameof(ProductTypeID)); }
        public string ProductDescription { get => _paramProductDescription; set => Set(ref _paramProductDescription, value, nameof(ProductDescription)); }
        public decimal ProductPrice { get => _paramProductPrice; set => Set(ref _paramProductPrice, value, nameof(ProductPrice)); }
        public decimal PriceLvl1 { get => _paramPriceLvl1; set => Set(ref _paramPriceLvl1, value, nameof(PriceLvl1)); }
        public decimal PriceLvl2 { get => _paramPriceLvl2; set => Set(ref _paramPriceLvl2, value, nameof(PriceLvl2)); }
        public decimal PriceLvl3 { get => _paramPriceLvl3; set => Set(ref _paramPriceLvl3, value, nameof(PriceLvl3)); }
        public decimal PriceLvl4 { get => _paramPriceLvl4; set => Set(ref _paramPriceLvl4, value, nameof(PriceLvl4)); }
        public decimal PriceLvl5 { get => _paramPriceLvl5; set => Set(ref _paramPriceLvl5, value, nameof(PriceLvl5)); }
        public decimal PriceLvl6 { get => _paramPriceLvl6; set => Set(ref _paramPriceLvl6, value, nameof(PriceLvl6)); }
        public decimal PriceLvl7 { get => _paramPriceLvl7; set => Set(ref _paramPriceLvl7, value, nameof(PriceLvl7)); }
        public decimal PriceLvl8 { get => _paramPriceLvl8; set => Set(ref _paramPriceLvl8, value, nameof(PriceLvl8)); }
        public decimal PriceLvl9 { get => _paramPriceLvl9; set => Set(ref _paramPriceLvl9, value, nameof(PriceLvl9)); }
        public decimal PriceLvl10 { get => _paramPriceLvl10; set => Set(ref _paramPriceLvl10, value, nameof(PriceLvl10)); }
        public decimal PriceLvl11 { get => _paramPriceLvl11; set => Set(ref _paramPriceLvl11, value, nameof(PriceLvl11)); }
        public decimal PriceLvl12 { get => _paramPriceLvl12; set => Set(ref _paramPriceLvl12, value, nameof(PriceLvl12)); }
        public decimal PriceLvl13 { get => _paramPriceLvl13; set => Set(ref _paramPriceLvl13, value, nameof(PriceLvl13)); }
        public decimal PriceLvl14 { get => _paramPriceLvl14; set => Set(ref _paramPriceLvl14, value, nameof(PriceLvl14)); }
        public decimal PriceLvl15 { get => _paramPriceLvl15; set => Set(ref _paramPriceLvl15, value, nameof(PriceLvl15)); }
        public decimal PriceLvl16 { get => _paramPriceLvl16; set => Set(ref _paramPriceLvl16, value, nameof(PriceLvl16)); }
        public decimal PriceLvl17 { get => _paramPriceLvl17; set => Set(ref _paramPriceLvl17, value, nameof(PriceLvl17)); }
        public decimal PriceLvl18 { get => _paramPriceLvl18; set => Set(ref _paramPriceLvl18, value, nameof(PriceLvl18)); }
        public decimal PriceLvl19 { get => _paramPriceLvl19; set => Set(ref _paramPriceLvl19, value, nameof(PriceLvl19)); }
        public decimal PriceLvl20 { get => _paramPriceLvl20; set => Set(ref _paramPriceLvl20, value, nameof(PriceLvl20)); }
        public bool ProductInactive { get => _paramProductInactive; set => Set(ref _paramProductInactive, value, nameof(ProductInactive)); }
        public bool ProductWeightBased { get => _paramProductWeightBased; set => Set(ref _paramProductWeightBased, value, nameof(ProductWeightBased)); }
        public long ProductEANBarcode { get => _paramProductEANBarcode; set => Set(ref _paramProductEANBarcode, value, nameof(ProductEANBarcode)); }
        public string CyhperType { get => _paramCyhperType; set => Set(ref _paramCyhperType, value, nameof(CyhperType)); }
        public short? CompanyTypeID { get => _paramCompanyTypeID; set => Set(ref _paramCompanyTypeID, value, nameof(CompanyTypeID)); }
        public string ProductAccountingCode { get => _paramProductAccountingCode; set => Set(ref _paramProductAccountingCode, value, nameof(ProductAccountingCode)); }
        public bool? ProductTax { get => _paramProductTax; set => Set(ref _paramProductTax, value, nameof(ProductTax)); }
        public int? ProductLocationID { get => _paramProductLocationID; set => Set(ref _paramProductLocationID, value, nameof(ProductLocationID)); }
        public decimal? ProductWeight { get => _paramProductWeight; set => Set(ref _paramProductWeight, value, nameof(ProductWeight)); }
        public string ProductTypeOrder { get => _paramProductTypeOrder; set => Set(ref _paramProductTypeOrder, value, nameof(ProductTypeOrder)); }
        public short? SpecieCode { get => _paramSpecieCode; set => Set(ref _paramSpecieCode, value, nameof(SpecieCode)); }
        public int? ProductAreaID { get => _paramProductAreaID; set => Set(ref _paramProductAreaID, value, nameof(ProductAreaID)); }
        public int? ProductGroupID { get => _paramProductGroupID; set => Set(ref _paramProductGroupID, value, nameof(ProductGroupID)); }
        public decimal? ProductCost { get => _paramProductCost; set => Set(ref _paramProductCost, value, nameof(ProductCost)); }
        public bool? ProductOrderWarn { get => _paramProductOrderWarn; set => Set(ref _paramProductOrderWarn, value, nameof(ProductOrderWarn)); }
        public string ProductCustomText1 { get => _paramProductCustomText1; set => Set(ref _paramProductCustomText1, value, nameof(ProductCustomText1)); }
        public string ProductCustomText2 { get => _paramProductCustomText2; set => Set(ref _paramProductCustomText2, value, nameof(ProductCustomText2)); }
        public string ProductCustomerCode { get => _paramProductCustomerCode; set => Set(ref _paramProductCustomerCode, value, nameof(ProductCustomerCode)); }
        public bool? ProductIsSynch { get => _paramProductIsSynch; set => Set(ref _paramProductIsSynch, value, nameof(ProductIsSynch)); }
        public int? PackSizeID { get => _paramPackSizeID; set => Set(ref _paramPackSizeID, value, nameof(PackSizeID)); }
        public DateTime? ProductLastSyncBL { get => _paramProductLastSyncBL; set => Set(ref _paramProductLastSyncBL, value, nameof(ProductLastSyncBL)); }
        public DateTime? ProductLastSyncBN { get => _paramProductLastSyncBN; set => Set(ref _paramProductLastSyncBN, value, nameof(ProductLastSyncBN)); }
        public DateTime? ProductLastSyncFS { get => _paramProductLastSyncFS; set => Set(ref _paramProductLastSyncFS, value, nameof(ProductLastSyncFS)); }
        public string ProductBrandName { get => _paramProductBrandName; set => Set(ref _paramProductBrandName, value, nameof(ProductBrandName)); }
        public int? UnitOfMeasureID { get => _paramUnitOfMeasureID; set => Set(ref _paramUnitOfMeasureID, value, nameof(UnitOfMeasureID)); }
        public decimal? ProductCurrentQTY { get => _paramProductCurrentQTY; set => Set(ref _paramProductCurrentQTY, value, nameof(ProductCurrentQTY)); }
        public decimal? ProductCurrentWeight { get => _paramProductCurrentWeight; set => Set(ref _paramProductCurrentWeight, value, nameof(ProductCurrentWeight)); }
        public decimal? PriceLvl21 { get => _paramPriceLvl21; set => Set(ref _paramPriceLvl21, value, nameof(PriceLvl21)); }
        public decimal? PriceLvl22 { get => _paramPriceLvl22; set => Set(ref _paramPriceLvl22, value, nameof(PriceLvl22)); }
        public decimal? PriceLvl23 { get => _paramPriceLvl23; set => Set(ref _paramPriceLvl23, value, nameof(PriceLvl23)); }
        public decimal? PriceLvl24 { get => _paramPriceLvl24; set => Set(ref _paramPriceLvl24, value, nameof(PriceLvl24)); }
        public decimal? PriceLvl25 { get => _paramPriceLvl25; set => Set(ref _paramPriceLvl25, value, nameof(PriceLvl25)); }
        public decimal? PriceLvl26 { get => _paramPriceLvl26; set => Set(ref _paramPriceLvl26, value, nameof(PriceLvl26)); }
        public decimal? PriceLvl27 { get => _paramPriceLvl27; set => Set(ref _paramPriceLvl27, value, nameof(PriceLvl27)); }
        public decimal? PriceLvl28 { get => _paramPriceLvl28; set => Set(ref _paramPriceLvl28, value, nameof(PriceLvl28)); }
        public decimal? PriceLvl29 { get => _paramPriceLvl29; set => Set(ref _paramPriceLvl29, value, nameof(PriceLvl29)); }
        public decimal? PriceLvl30 { get => _paramPriceLvl30; set => Set(ref _paramPriceLvl30, value, nameof(PriceLvl30)); }
        public string ProductCustomText3 { get => _paramProductCustomText3; set => Set(ref _paramProductCustomText3, value, nameof(ProductCustomText3)); }
        public string ProductCustomText4 { get => _paramProductCustomText4; set => Set(ref _paramProductCustomText4, value, nameof(ProductCustomText4)); }
        public string ProductCustomText5 { get => _paramProductCustomText5; set => Set(ref _paramProductCustomText5, value, nameof(ProductCustomText5)); }
        public string ProductReplacementCode1 { get => _paramProductReplacementCode1; set => Set(ref _paramProductReplacementCode1, value, nameof(ProductReplacementCode1)); }
        public string ProductReplacementCode2 { get => _paramProductReplacementCode2; set => Set(ref _paramProductReplacementCode2, value, nameof(ProductReplacementCode2)); }
        public decimal? ProductMinPrice { get => _paramProductMinPrice; set => Set(ref _paramProductMinPrice, value, nameof(ProductMinPrice)); }
        public string ProductGLCode { get => _paramProductGLCode; set => Set(ref _paramProductGLCode, value, nameof(ProductGLCode)); }
        public Guid? ProductCategoryID { get => _paramProductCategoryID; set => Set(ref _paramProductCategoryID, value, nameof(ProductCategoryID)); }
        public decimal? ProductFeightCost { get => _paramProductFeightCost; set => Set(ref _paramProductFeightCost, value, nameof(ProductFeightCost)); }
        public bool? ProductExcludeOrderSearch { get => _paramProductExcludeOrderSearch; set => Set(ref _paramProductExcludeOrderSearch, value, nameof(ProductExcludeOrderSearch)); }
        public decimal? ProductAveWeight { get => _paramProductAveWeight; set => Set(ref _paramProductAveWeight, value, nameof(ProductAveWeight)); }
        public bool? IsEnableCarton { get => _paramIsEnableCarton; set => Set(ref _paramIsEnableCarton, value, nameof(IsEnableCarton)); }
        public bool? ProductMarkProduction { get => _paramProductMarkProduction; set => Set(ref _paramProductMarkProduction, value, nameof(ProductMarkProduction)); }
        public decimal? ProductOnCost { get => _paramProductOnCost; set => Set(ref _paramProductOnCost, value, nameof(ProductOnCost)); }
        public bool? ProductOnHold { get => _paramProductOnHold; set => Set(ref _paramProductOnHold, value, nameof(ProductOnHold)); }
        public decimal? ProductMaxPrice { get => _paramProductMaxPrice; set => Set(ref _paramProductMaxPrice, value, nameof(ProductMaxPrice)); }
        public string IntegrationSystemProductID { get => _paramIntegrationSystemProductID; set => Set(ref _paramIntegrationSystemProductID, value, nameof(IntegrationSystemProductID)); }
        public string ProductWebDescription { get => _paramProductWebDescription; set => Set(ref _paramProductWebDescription, value, nameof(ProductWebDescription)); }
        public string CUACategory { get => _paramCUACategory; set => Set(ref _paramCUACategory, value, nameof(CUACategory)); }
        public string CUASubCategory { get => _paramCUASubCategory; set => Set(ref _paramCUASubCategory, value, nameof(CUASubCategory)); }
        public string IntegrationSystemProductSource { get => _paramIntegrationSystemProductSource; set => Set(ref _paramIntegrationSystemProductSource, value, nameof(IntegrationSystemProductSource)); }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override string TableName => "Product";
        protected override string[] KeyColumns => new[] { "ProductID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => _paramProductID = Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("ProductID", _paramProductID), ("ProductPLUCode", _paramProductPLUCode), ("ProductTypeID", _paramProductTypeID), ("ProductDescription", _paramProductDescription),
            ("ProductPackagingID", _paramProductPackagingID), ("ProductPrice", _paramProductPrice), ("PriceLvl1", _paramPriceLvl1), ("PriceLvl2", _paramPriceLvl2),
            ("PriceLvl3", _paramPriceLvl3), ("PriceLvl4", _paramPriceLvl4), ("PriceLvl5", _paramPriceLvl5), ("PriceLvl6", _paramPriceLvl6),
            ("PriceLvl7", _paramPriceLvl7), ("PriceLvl8", _paramPriceLvl8), ("PriceLvl9", _paramPriceLvl9), ("PriceLvl10", _paramPriceLvl10),
            ("PriceLvl11", _paramPriceLvl11), ("PriceLvl12", _paramPriceLvl12), ("PriceLvl13", _paramPriceLvl13), ("PriceLvl14", _paramPriceLvl14),
            ("PriceLvl15", _paramPriceLvl15), ("PriceLvl16", _paramPriceLvl16), ("PriceLvl17", _paramPriceLvl17), ("PriceLvl18", _paramPriceLvl18),
            ("PriceLvl19", _paramPriceLvl19), ("PriceLvl20", _paramPriceLvl20), ("ProductInactive", _paramProductInactive), ("ProductWeightBased", _paramProductWeightBased),
            ("ProductEANBarcode", _paramProductEANBarcode), ("CyhperType", _paramCyhperType), ("CompanyTypeID", _paramCompanyTypeID), ("ProductAccountingCode", _paramProductAccountingCode),
            ("ProductTax", _paramProductTax), ("ProductLocationID", _paramProductLocationID), ("ProductWeight", _paramProductWeight), ("ProductTypeOrder", _paramProductTypeOrder),
            ("SpecieCode", _paramSpecieCode), ("ProductAreaID", _paramProductAreaID), ("ProductGroupID", _paramProductGroupID), ("ProductCost", _paramProductCost),
            ("ProductOrderWarn", _paramProductOrderWarn), ("ProductCustomText1", _paramProductCustomText1), ("ProductCustomText2", _paramProductCustomText2), ("ProductCustomerCode", _paramProductCustomerCode),
            ("ProductIsSynch", _paramProductIsSynch), ("PackSizeID", _paramPackSizeID), ("ProductLastSyncBL", _paramProductLastSyncBL), ("ProductLastSyncBN", _paramProductLastSyncBN),
            ("ProductLastSyncFS", _paramProductLastSyncFS), ("ProductBrandName", _paramProductBrandName), ("UnitOfMeasureID", _paramUnitOfMeasureID), ("ProductCurrentQTY", _paramProductCurrentQTY),
            ("ProductCurrentWeight", _paramProductCurrentWeight), ("PriceLvl21", _paramPriceLvl21), ("PriceLvl22", _paramPriceLvl22), ("PriceLvl23", _paramPriceLvl23),
            ("PriceLvl24", _paramPriceLvl24), ("PriceLvl25", _paramPriceLvl25), ("PriceLvl26", _paramPriceLvl26), ("PriceLvl27", _paramPriceLvl27),
            ("PriceLvl28", _paramPriceLvl28), ("PriceLvl29", _paramPriceLvl29), ("PriceLvl30", _paramPriceLvl30), ("ProductCustomText3", _paramProductCustomText3),
            ("ProductCustomText4", _paramProductCustomText4), ("ProductCustomText5", _paramProductCustomText5), ("ProductReplacementCode1", _paramProductReplacementCode1), ("ProductReplacementCode2", _paramProductReplacementCode2),
            ("ProductMinPrice", _paramProductMinPrice), ("ProductGLCode", _paramProductGLCode), ("ProductCategoryID", _paramProductCategoryID), ("ProductFeightCost", _paramProductFeightCost),
            ("ProductExcludeOrderSearch", _paramProductExcludeOrderSearch), ("ProductAveWeight", _paramProductAveWeight), ("IsEnableCarton", _paramIsEnableCarton), ("ProductMarkProduction", _paramProductMarkProduction),
            ("ProductOnCost", _paramProductOnCost), ("ProductOnHold", _paramProductOnHold), ("ProductMaxPrice", _paramProductMaxPrice), ("IntegrationSystemProductID", _paramIntegrationSystemProductID),
            ("ProductWebDescription", _paramProductWebDescription), ("CUACategory", _paramCUACategory), ("CUASubCategory", _paramCUASubCategory), ("ProductExcludePriceReset", _paramProductExcludePriceReset),
            ("IntegrationSystemProductSource", _paramIntegrationSystemProductSource), ("ProductDefaultQuantity", _paramProductDefaultQuantity)
        };

        public static Task<List<DbSmsProduct>> LoadAllAsync(SqlConnection conn, SqlTransaction trans = null) => LoadWhereAsync("", conn, trans);

        /// <summary>The active products by PLU code (the first row wins).</summary>
        public static async Task<Dictionary<string, DbSmsProduct>> GetByPluAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var products = new Dictionary<string, DbSmsProduct>();
            foreach (var product in await LoadWhereAsync(" WHERE [ProductInactive] = 0", conn, trans))
            {
                if (!products.ContainsKey(product.ProductPLUCode))
                    products.Add(product.ProductPLUCode, product);
            }
            return products;
        }

        public static async Task<DbSmsProduct> LoadByIDAsync(int productId, SqlConnection conn, SqlTransaction trans = null)
        {
            Ordinals ords = null;
            return (await LoadAsync("SELECT * FROM [Product] WHERE [ProductID] = @ProductID", r => new DbSmsProduct(r, ords ??= new Ordinals(r)), conn, trans, ("@ProductID", productId))).FirstOrDefault();
        }

        public static Task SaveAsync(List<DbSmsProduct> records, SqlConnection conn, SqlTransaction trans) => SaveAsync<DbSmsProduct>(records, conn, trans);

        private static Task<List<DbSmsProduct>> LoadWhereAsync(string strWhere, SqlConnection conn, SqlTransaction trans)
        {
            Ordinals ords = null;
            return LoadAsync("SELECT * FROM [Product]" + strWhere, r => new DbSmsProduct(r, ords ??= new Ordinals(r)), conn, trans);
        }
    }
}
