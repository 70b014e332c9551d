using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    /// <summary>
    /// A PCS [ProductAdditional] row: the further settings of a product, by ProductCode.
    /// </summary>
    public class DbPcsProductAdditional : SqlTableRecord
    {
        public Guid ProductAdditionalID { get; set; } = Guid.NewGuid();
        public DateTime? ProductLogDateTime { get; set; }
        public string ProductCode { get; set; }
        public decimal? FreightCost { get; set; }
        public string ProductAdditionalLabelName1 { get; set; }
        public string ProductAdditionalLabelName2 { get; set; }
        public int? ProductCoOLPercentage { get; set; }
        public string ProductCoOLDescription { get; set; }
        public bool? ProductCoOLLogo { get; set; }
        public decimal? VehicleID { get; set; }
        public decimal? ProductWastePercentage { get; set; }
        public string ProductPurchaseGLCode { get; set; }
        public bool? ProductPurchaseWB { get; set; }
        public bool? ProductEnableSelection { get; set; }
        public string ProductOrderType { get; set; }
        public bool? ProductTraceble { get; set; }
        public bool? ProductPackagingPod { get; set; }
        public bool? ProductPackagingTray { get; set; }
        public bool? ProductPackagingFilm { get; set; }
        public string ProductBinNo { get; set; }
        public decimal? ProductCostPrice { get; set; }
        public bool? ProductPOZeroValue { get; set; }
        public long? ProductDefaultLocationID { get; set; }
        public decimal? ProductOnCost { get; set; }
        public decimal? ProductPackPerBag { get; set; }
        public bool? ProductAtriaSync { get; set; }
        public bool? ProductPrintLabel { get; set; }
        public string ProductBagSize { get; set; }
        public decimal? ProductAveWeight { get; set; }
        public bool? ProductOrganic { get; set; }
        public int? ProductPriority { get; set; }
        public decimal? ProductStarRating { get; set; }
        public bool? ProductIsContainer { get; set; }
        public DateTime? ProductCreated { get; set; }

        protected override string TableName => "ProductAdditional";
        protected override string[] KeyColumns => new[] { "ProductAdditionalID" };

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("ProductAdditionalID", ProductAdditionalID), ("ProductLogDateTime", ProductLogDateTime), ("ProductCode", ProductCode), ("FreightCost", FreightCost),
            ("ProductAdditionalLabelName1", ProductAdditionalLabelName1), ("ProductAdditionalLabelName2", ProductAdditionalLabelName2), ("ProductCoOLPercentage", ProductCoOLPercentage), ("ProductCoOLDescription", ProductCoOLDescription),
            ("ProductCoOLLogo", ProductCoOLLogo), ("VehicleID", VehicleID), ("ProductWastePercentage", ProductWastePercentage), ("ProductPurchaseGLCode", ProductPurchaseGLCode),
            ("ProductPurchaseWB", ProductPurchaseWB), ("ProductEnableSelection", ProductEnableSelection), ("ProductOrderType", ProductOrderType), ("ProductTraceble", ProductTraceble),
            ("ProductPackagingPod", ProductPackagingPod), ("ProductPackagingTray", ProductPackagingTray), ("ProductPackagingFilm", ProductPackagingFilm), ("ProductBinNo", ProductBinNo),
            ("ProductCostPrice", ProductCostPrice), ("ProductPOZeroValue", ProductPOZeroValue), ("ProductDefaultLocationID", ProductDefaultLocationID), ("ProductOnCost", ProductOnCost),
            ("ProductPackPerBag", ProductPackPerBag), ("ProductAtriaSync", ProductAtriaSync), ("ProductPrintLabel", ProductPrintLabel), ("ProductBagSize", ProductBagSize),
            ("ProductAveWeight", ProductAveWeight), ("ProductOrganic", ProductOrganic), ("ProductPriority", ProductPriority), ("ProductStarRating", ProductStarRating),
            ("ProductIsContainer", ProductIsContainer), ("ProductCreated", ProductCreated)
        };

        public static Task<List<DbPcsProductAdditional>> LoadAllAsync(SqlConnection conn, SqlTransaction trans = null) =>
            LoadAsync("SELECT [ProductAdditionalID], [ProductLogDateTime], [ProductCode], [FreightCost], [ProductAdditionalLabelName1], [ProductAdditionalLabelName2], [ProductCoOLPercentage], [ProductCoOLDescription], [ProductCoOLLogo], [VehicleID], [ProductWastePercentage], [ProductPurchaseGLCode], [ProductPurchaseWB], [ProductEnableSelection], [ProductOrderType], [ProductTraceble], [ProductPackagingPod], [ProductPackagingTray], [ProductPackagingFilm], [ProductBinNo], [ProductCostPrice], [ProductPOZeroValue], [ProductDefaultLocationID], [ProductOnCost], [ProductPackPerBag], [ProductAtriaSync], [ProductPrintLabel], [ProductBagSize], [ProductAveWeight], [ProductOrganic], [ProductPriority], [ProductStarRating], [ProductIsContainer], [ProductCreated] FROM [ProductAdditional]", r => new DbPcsProductAdditional
            {
                ProductAdditionalID = Get<Guid>(r, "ProductAdditionalID"),
                ProductLogDateTime = Get<DateTime?>(r, "ProductLogDateTime"),
                ProductCode = Get<string>(r, "ProductCode"),
                FreightCost = Get<decimal?>(r, "FreightCost"),
                ProductAdditionalLabelName1 = Get<string>(r, "ProductAdditionalLabelName1"),
                ProductAdditionalLabelName2 = Get<string>(r, "ProductAdditionalLabelName2"),
                ProductCoOLPercentage = Get<int?>(r, "ProductCoOLPercentage"),
                ProductCoOLDescription = Get<string>(r, "ProductCoOLDescription"),
                ProductCoOLLogo = Get<bool?>(r, "ProductCoOLLogo"),
                VehicleID = Get<decimal?>(r, "VehicleID"),
                ProductWastePercentage = Get<decimal?>(r, "ProductWastePercentage"),
                ProductPurchaseGLCode = Get<string>(r, "ProductPurchaseGLCode"),
                ProductPurchaseWB = Get<bool?>(r, "ProductPurchaseWB"),
                ProductEnableSelection = Get<bool?>(r, "ProductEnableSelection"),
                ProductOrderType = Get<string>(r, "ProductOrderType"),
                ProductTraceble = Get<bool?>(r, "ProductTraceble"),
                ProductPackagingPod = Get<bool?>(r, "ProductPackagingPod"),
                ProductPackagingTray = Get<bool?>(r, "ProductPackagingTray"),
                ProductPackagingFilm = Get<bool?>(r, "ProductPackagingFilm"),
                ProductBinNo = Get<string>(r, "ProductBinNo"),
                ProductCostPrice = Get<decimal?>(r, "ProductCostPrice"),
                ProductPOZeroValue = Get<bool?>(r, "ProductPOZeroValue"),
                ProductDefaultLocationID = Get<long?>(r, "ProductDefaultLocationID"),
                ProductOnCost = Get<decimal?>(r, "ProductOnCost"),
                ProductPackPerBag = Get<decimal?>(r, "ProductPackPerBag"),
                ProductAtriaSync = Get<bool?>(r, "ProductAtriaSync"),
                ProductPrintLabel = Get<bool?>(r, "ProductPrintLabel"),
                ProductBagSize = Get<string>(r, "ProductBagSize"),
                ProductAveWeight = Get<decimal?>(r, "ProductAveWeight"),
                ProductOrganic = Get<bool?>(r, "ProductOrganic"),
                ProductPriority = Get<int?>(r, "ProductPriority"),
                ProductStarRating = Get<decimal?>(r, "ProductStarRating"),
                ProductIsContainer = Get<bool?>(r, "ProductIsContainer"),
                ProductCreated = Get<DateTime?>(r, "ProductCreated")
            }, conn, trans);

        public static Task SaveAsync(List<DbPcsProductAdditional> records, SqlConnection conn, SqlTransaction trans) => SaveAsync<DbPcsProductAdditional>(records, conn, trans);
    }
}
