/*
 * Maps a matched product pair onto an SMS product row, either as a new row or by overwriting an
 * existing row in place. Values come from three sources: the Syrelix product, the PCS product or
 * SMS row on the match, and a template that fills the fixed settings. Both paths use the same
 * bin-location lookup, which falls back to a configured default. Neither method touches the
 * database. The caller saves the new row it gets back, or the row it passed in for update.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of matches.
    /// </summary>
    public class SmsProductService : ISmsProductService
    {
        /// <summary>
        /// Returns an unsaved row built from the match, the template and the location lookup; the
        /// row gets no identifier here.
        /// </summary>
        public DbSmsProduct CreateSmsProduct(
             ProductMatch match,
             LowerCaseKeyDictionary<DbSmsProductLocation> locations,
             ProductConfig productConfig,
             SmsProductTemplate template)
        {
            // Code, unit of measure, weight basis and price come from the Syrelix product. The
            // purchase description fills the description, custom text 5 and the web description.
            // Activity and barcode come from the PCS product. Cost, current weight and current
            // quantity start at zero. The integration ID and the three last-sync stamps start
            // null, and the customer and replacement codes start empty. Every other field,
            // including all thirty price levels, comes from the template.
            var product = new DbSmsProduct()
            {
                ProductPLUCode = match.SyrelixProduct.ItemCode,
                ProductTypeID = template.SmsProductTypeID,
                ProductDescription = match.SyrelixProduct.PurchaseDescription,
                ProductInactive = !match.PcsProduct.fldProductActive,
                ProductWeightBased = match.SyrelixProduct.IsWeightBased(),
                ProductEANBarcode = match.PcsProduct.fldProductEANBarcode,
                CompanyTypeID = template.SmsProductCompanyTypeID,
                CyhperType = template.SmsProductCipherType,
                ProductAccountingCode = template.SmsProductAccountingCode,
                ProductTax = template.SmsProductTaxable,
                ProductCost = 0,
                ProductWeight = template.SmsProductWeight,
                ProductTypeOrder = match.SyrelixProduct.UnitOfMeasure,
                SpecieCode = template.SmsProductSpeciesCode,
                ProductGroupID = template.SmsProductGroupID,
                ProductCustomText1 = template.SmsProductCustomText1,
                ProductCustomText2 = template.SmsProductCustomText2,
                ProductCustomText3 = template.SmsProductCustomText3,
                ProductCustomText4 = template.SmsProductCustomText4,
                ProductCustomText5 = match.SyrelixProduct.PurchaseDescription,
                ProductOrderWarn = template.SmsProductOrderWarn,
                UnitOfMeasureID = template.SmsProductUnitOfMeasureID,
                ProductBrandName = template.SmsProductBrandName,
                PackSizeID = template.SmsProductPackSizeID,
                ProductIsSynch = template.SmsProductIsSync,
                ProductGLCode = template.SmsProductGLCode,
                ProductCategoryID = template.SmsProductCategoryID,
                ProductFeightCost = template.SmsProductFreightCost,
                ProductExcludeOrderSearch = template.SmsProductExcludeOrderSearch,
                ProductMarkProduction = template.SmsProductMarkProduction,
                ProductMinPrice = template.SmsProductMinPrice,
                ProductMaxPrice = template.SmsProductMaxPrice,
                ProductAveWeight = template.SmsProductAverageWeight,
                ProductCurrentWeight = decimal.Zero,
                ProductCurrentQTY = decimal.Zero,
                ProductOnCost = template.SmsProductOnCost,
                ProductOnHold = template.SmsProductOnHold,
                IsEnableCarton = template.SmsProductIsEnableCarton,
                IntegrationSystemProductID = null,
                ProductWebDescription = match.SyrelixProduct.PurchaseDescription,
                CUACategory = template.SmsProductCUACategory,
                CUASubCategory = template.SmsProductCUASubCategory,
                ProductCustomerCode = string.Empty,
                ProductReplacementCode1 = string.Empty,
                ProductReplacementCode2 = string.Empty,
                ProductLastSyncBL = null,
                ProductLastSyncBN = null,
                ProductLastSyncFS = null,
                ProductPrice = match.SyrelixProduct.PurchaseUnitPrice,
                PriceLvl1 = template.SmsProductPriceLvl1,
                PriceLvl2 = template.SmsProductPriceLvl2,
                PriceLvl3 = template.SmsProductPriceLvl3,
                PriceLvl4 = template.SmsProductPriceLvl4,
                PriceLvl5 = template.SmsProductPriceLvl5,
                PriceLvl6 = template.SmsProductPriceLvl6,
                PriceLvl7 = template.SmsProductPriceLvl7,
                PriceLvl8 = template.SmsProductPriceLvl8,
                PriceLvl9 = template.SmsProductPriceLvl9,
                PriceLvl10 = template.SmsProductPriceLvl10,
                PriceLvl11 = template.SmsProductPriceLvl11,
                PriceLvl12 = template.SmsProductPriceLvl12,
                PriceLvl13 = template.SmsProductPriceLvl13,
                PriceLvl14 = template.SmsProductPriceLvl14,
                PriceLvl15 = template.SmsProductPriceLvl15,
                PriceLvl16 = template.SmsProductPriceLvl16,
                PriceLvl17 = template.SmsProductPriceLvl17,
                PriceLvl18 = template.SmsProductPriceLvl18,
                PriceLvl19 = template.SmsProductPriceLvl19,
                PriceLvl20 = template.SmsProductPriceLvl20,
                PriceLvl21 = template.SmsProductPriceLvl21,
                PriceLvl22 = template.SmsProductPriceLvl22,
                PriceLvl23 = template.SmsProductPriceLvl23,
                PriceLvl24 = template.SmsProductPriceLvl24,
                PriceLvl25 = template.SmsProductPriceLvl25,
                PriceLvl26 = template.SmsProductPriceLvl26,
                PriceLvl27 = template.SmsProductPriceLvl27,
                PriceLvl28 = template.SmsProductPriceLvl28,
                PriceLvl29 = template.SmsProductPriceLvl29,
                PriceLvl30 = template.SmsProductPriceLvl30,
            };

            // A bin location found in the lookup supplies its location ID. A bin location that is
            // absent falls back to productConfig.DefaultProductArea, which is stored in the
            // location field even though its name says area.
            product.ProductLocationID = locations.TryGetValue(match.SyrelixProduct.BinLocation, out DbSmsProductLocation location)
                ? location.ProductLocationID
                : productConfig.DefaultProductArea;

            // The area always comes from the template, independent of the bin-location result
            // above.
            product.ProductAreaID = template.SmsProductAreaID;

            // The same instance is returned and is not saved here, so nothing reaches the database
            // unless the caller persists it.
            return product;
        }

        /// <summary>
        /// Overwrites an existing row in place and does not save it, so the caller must persist the
        /// change. It sets a narrower set of fields than creation does: weight, species, group,
        /// custom texts, pack size, GL code, minimum and maximum prices, average weight, on-cost,
        /// on-hold, carton flag, replacement codes and area are left as they are, and so are the
        /// cost, current weight and quantity and the last-sync stamps the plant records.
        /// </summary>
        public void UpdateSmsProduct(
            ProductMatch match,
            LowerCaseKeyDictionary<DbSmsProductLocation> locations,
            ProductConfig productConfig,
            SmsProductTemplate template,
            DbSmsProduct smsProduct)
        {
            // The update rewrites the identifying and template-driven fields in the order they
            // appear at creation, skipping the fields the summary lists.
            smsProduct.ProductPLUCode = match.SyrelixProduct.ItemCode;
            smsProduct.ProductTypeID = template.SmsProductTypeID;
            // The description and, further down, the web description are taken from the Syrelix
            // item name here, while creation uses the purchase description for both.
            smsProduct.ProductDescription = match.SyrelixProduct.ItemName;
            // Inactivity is read from the Syrelix product's own active check, whereas creation
            // reads it from the PCS product's active flag.
            smsProduct.ProductInactive = !match.SyrelixProduct.IsActive();
            smsProduct.ProductWeightBased = match.SyrelixProduct.IsWeightBased();
            // The barcode is copied from the SMS product held on the match, not from the PCS
            // product used at creation.
            smsProduct.ProductEANBarcode = match.SmsProduct.ProductEANBarcode;
            smsProduct.CompanyTypeID = template.SmsProductCompanyTypeID;
            smsProduct.CyhperType = template.SmsProductCipherType;
            smsProduct.ProductAccountingCode = template.SmsProductAccountingCode;
            smsProduct.ProductTax = template.SmsProductTaxable;
            smsProduct.ProductTypeOrder = match.SyrelixProduct.UnitOfMeasure;
            smsProduct.ProductOrderWarn = template.SmsProductOrderWarn;
            smsProduct.UnitOfMeasureID = template.SmsProductUnitOfMeasureID;
            smsProduct.ProductBrandName = template.SmsProductBrandName;
            smsProduct.ProductIsSynch = template.SmsProductIsSync;
            smsProduct.ProductCategoryID = template.SmsProductCategoryID;
            smsProduct.ProductFeightCost = template.SmsProductFreightCost;
            smsProduct.ProductExcludeOrderSearch = template.SmsProductExcludeOrderSearch;
            smsProduct.ProductMarkProduction = template.SmsProductMarkProduction;
            // The integration ID is reset to null on every update, just as a new row starts with
            // none.
            smsProduct.IntegrationSystemProductID = null;
            smsProduct.ProductWebDescription = match.SyrelixProduct.ItemName;
            smsProduct.CUACategory = template.SmsProductCUACategory;
            smsProduct.CUASubCategory = template.SmsProductCUASubCategory;
            // The customer code is cleared on every update, as the PCS product's is.
            smsProduct.ProductCustomerCode = string.Empty;
            // The price follows the current Syrelix purchase unit price each time, so edits made
            // to the SMS price are overwritten.
            smsProduct.ProductPrice = match.SyrelixProduct.PurchaseUnitPrice;
            // All thirty price levels are reapplied from the template, which replaces any
            // per-product level values on the row.
            smsProduct.PriceLvl1 = template.SmsProductPriceLvl1;
            smsProduct.PriceLvl2 = template.SmsProductPriceLvl2;
            smsProduct.PriceLvl3 = template.SmsProductPriceLvl3;
            smsProduct.PriceLvl4 = template.SmsProductPriceLvl4;
            smsProduct.PriceLvl5 = template.SmsProductPriceLvl5;
            smsProduct.PriceLvl6 = template.SmsProductPriceLvl6;
            smsProduct.PriceLvl7 = template.SmsProductPriceLvl7;
            smsProduct.PriceLvl8 = template.SmsProductPriceLvl8;
            smsProduct.PriceLvl9 = template.SmsProductPriceLvl9;
            smsProduct.PriceLvl10 = template.SmsProductPriceLvl10;
            smsProduct.PriceLvl11 = template.SmsProductPriceLvl11;
            smsProduct.PriceLvl12 = template.SmsProductPriceLvl12;
            smsProduct.PriceLvl13 = template.SmsProductPriceLvl13;
            smsProduct.PriceLvl14 = template.SmsProductPriceLvl14;
            smsProduct.PriceLvl15 = template.SmsProductPriceLvl15;
            smsProduct.PriceLvl16 = template.SmsProductPriceLvl16;
            smsProduct.PriceLvl17 = template.SmsProductPriceLvl17;
            smsProduct.PriceLvl18 = template.SmsProductPriceLvl18;
            smsProduct.PriceLvl19 = template.SmsProductPriceLvl19;
            smsProduct.PriceLvl20 = template.SmsProductPriceLvl20;
            smsProduct.PriceLvl21 = template.SmsProductPriceLvl21;
            smsProduct.PriceLvl22 = template.SmsProductPriceLvl22;
            smsProduct.PriceLvl23 = template.SmsProductPriceLvl23;
            smsProduct.PriceLvl24 = template.SmsProductPriceLvl24;
            smsProduct.PriceLvl25 = template.SmsProductPriceLvl25;
            smsProduct.PriceLvl26 = template.SmsProductPriceLvl26;
            smsProduct.PriceLvl27 = template.SmsProductPriceLvl27;
            smsProduct.PriceLvl28 = template.SmsProductPriceLvl28;
            smsProduct.PriceLvl29 = template.SmsProductPriceLvl29;
            smsProduct.PriceLvl30 = template.SmsProductPriceLvl30;

            // This uses the same lookup and default as creation, so a bin location that has been
            // removed from the lookup moves the row to the default on its next update.
            smsProduct.ProductLocationID = locations.TryGetValue(match.SyrelixProduct.BinLocation, out DbSmsProductLocation location)
                ? location.ProductLocationID
                : productConfig.DefaultProductArea;
        }
    }
}
