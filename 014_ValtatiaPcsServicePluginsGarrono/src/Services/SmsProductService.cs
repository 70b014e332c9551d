/*
 * Builds or refreshes an SMS product row from a ProductMatch and an SmsProductTemplate.
 * CreateSmsProduct returns a new object, and UpdateSmsProduct overwrites an existing one in place.
 * Both methods assign the same set of columns and take most of them from the template. They differ
 * in where the description, active state and barcode come from. Neither method touches a database,
 * so saving the row is the caller's job.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// Maps a matched Garronor product onto an SMS product row. Code, description, cost and active
/// state come from the match, and every other setting comes from the template.
/// </summary>
public class SmsProductService : ISmsProductService
{
    /// <summary>
    /// match.GarronorProduct, match.PcsProduct and template are all read directly and must not be
    /// null. Description and web description both come from PurchaseDescription, and the barcode
    /// comes from the PCS product. Stock weight and quantity start at zero, and the integration ID
    /// and the three last-sync columns start as null.
    /// </summary>
    public DbSmsProduct CreateSmsProduct(ProductMatch match, SmsProductTemplate template)
    {
        // ProductInactive is the negation of the PCS active flag, so an active PCS product gives
        // an active SMS product. ProductCost takes the Garronor purchase unit price, not a
        // template value.
        var result = new DbSmsProduct
                     {
                         //make Product code the Garronor val
                         ProductPLUCode = match.GarronorProduct.ItemCode,
                         ProductTypeID = template.SmsProductTypeID,
                         ProductDescription = match.GarronorProduct.PurchaseDescription,
                         ProductInactive = false == match.PcsProduct.fldProductActive,
                         ProductWeightBased = template.SmsProductWeightBased,
                         ProductEANBarcode = match.PcsProduct.fldProductEANBarcode,
                         CompanyTypeID = template.SmsProductCompanyTypeID,
                         CyhperType = template.SmsProductCipherType,
                         ProductAccountingCode = template.SmsProductAccountingCode,
                         ProductTax = template.SmsProductTaxable,
                         ProductLocationID = template.SmsProductLocationID,
                         ProductWeight = template.SmsProductWeight,
                         ProductTypeOrder = template.SmsProductTypeOrder,
                         ProductAreaID = template.SmsProductAreaID,
                         SpecieCode = template.SmsProductSpeciesCode,
                         ProductGroupID = template.SmsProductGroupID,
                         ProductCustomText1 = template.SmsProductCustomText1,
                         ProductCustomText2 = template.SmsProductCustomText2,
                         ProductCustomText3 = template.SmsProductCustomText3,
                         ProductCustomText4 = template.SmsProductCustomText4,
                         ProductCustomText5 = template.SmsProductCustomText5,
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
                         ProductAveWeight = template.SmsProductAverageWeight,
                         ProductOnCost = template.SmsProductOnCost,
                         ProductOnHold = template.SmsProductOnHold,
                         IsEnableCarton = template.SmsProductIsEnableCarton,
                         IntegrationSystemProductID = null,
                         ProductWebDescription = match.GarronorProduct.PurchaseDescription, // web desc same as description
                         CUACategory = template.SmsProductCUACategory,
                         CUASubCategory = template.SmsProductCUASubCategory,
                         ProductCustomerCode = string.Empty,
                         ProductPrice = template.SmsProductProductPrice,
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
                         ProductCost = match.GarronorProduct.PurchaseUnitPrice,
                         ProductMinPrice = template.SmsProductMinPrice,
                         ProductMaxPrice = template.SmsProductMaxPrice,
                         ProductCurrentWeight = decimal.Zero,
                         ProductCurrentQTY = decimal.Zero,
                         ProductReplacementCode1 = string.Empty,
                         ProductReplacementCode2 = string.Empty,
                         ProductLastSyncBL = null,
                         ProductLastSyncBN = null,
                         ProductLastSyncFS = null, 
                     };

        // The row is only built here. No database call is made, so it has no stored identity until
        // the caller saves it.
        return result;
    }

    /// <summary>
    /// Mutates smsProduct and returns nothing. Every template-driven column is overwritten on each
    /// call, so a value edited directly in SMS is replaced by the template's value at the next
    /// update. Any DbSmsProduct column not assigned below keeps its stored value.
    /// </summary>
    public void UpdateSmsProduct(ProductMatch match, SmsProductTemplate template, DbSmsProduct smsProduct)
    {
        // The PLU code is rewritten from the Garronor item code on every update.
        smsProduct.ProductPLUCode = match.GarronorProduct.ItemCode;
        // The product type is reapplied from the template even when the row already has a type.
        smsProduct.ProductTypeID = template.SmsProductTypeID;
        // The update uses ItemName, while CreateSmsProduct uses PurchaseDescription. A product
        // created and then updated can therefore change its description on the first update.
        smsProduct.ProductDescription = match.GarronorProduct.ItemName;
        // Active state follows the Garronor product on update.
        smsProduct.ProductInactive = false == match.GarronorProduct.IsActive();
        // Whether the product is weight-based is reapplied from the template on each update.
        smsProduct.ProductWeightBased = template.SmsProductWeightBased;
        // The barcode is taken from match.SmsProduct, not from the Garronor product.
        smsProduct.ProductEANBarcode = match.SmsProduct.ProductEANBarcode;
        smsProduct.CompanyTypeID = template.SmsProductCompanyTypeID;
        // CyhperType is filled from the template's SmsProductCipherType.
        smsProduct.CyhperType = template.SmsProductCipherType;
        smsProduct.ProductAccountingCode = template.SmsProductAccountingCode;
        smsProduct.ProductTax = template.SmsProductTaxable;
        // The location, weight, ordering, area, species and group settings below are copied from
        // the template one to one.
        smsProduct.ProductLocationID = template.SmsProductLocationID;
        smsProduct.ProductWeight = template.SmsProductWeight;
        smsProduct.ProductTypeOrder = template.SmsProductTypeOrder;
        smsProduct.ProductAreaID = template.SmsProductAreaID;
        smsProduct.SpecieCode = template.SmsProductSpeciesCode;
        smsProduct.ProductGroupID = template.SmsProductGroupID;
        // All five custom text fields come from the template, so text entered directly in SMS is
        // cleared to the template's values.
        smsProduct.ProductCustomText1 = template.SmsProductCustomText1;
        smsProduct.ProductCustomText2 = template.SmsProductCustomText2;
        smsProduct.ProductCustomText3 = template.SmsProductCustomText3;
        smsProduct.ProductCustomText4 = template.SmsProductCustomText4;
        smsProduct.ProductCustomText5 = template.SmsProductCustomText5;
        smsProduct.ProductOrderWarn = template.SmsProductOrderWarn;
        smsProduct.UnitOfMeasureID = template.SmsProductUnitOfMeasureID;
        smsProduct.ProductBrandName = template.SmsProductBrandName;
        smsProduct.PackSizeID = template.SmsProductPackSizeID;
        // ProductIsSynch is set from the template's SmsProductIsSync, not from any sync state on
        // the row.
        smsProduct.ProductIsSynch = template.SmsProductIsSync;
        smsProduct.ProductGLCode = template.SmsProductGLCode;
        smsProduct.ProductCategoryID = template.SmsProductCategoryID;
        smsProduct.ProductFeightCost = template.SmsProductFreightCost;
        smsProduct.ProductExcludeOrderSearch = template.SmsProductExcludeOrderSearch;
        smsProduct.ProductMarkProduction = template.SmsProductMarkProduction;
        smsProduct.ProductAveWeight = template.SmsProductAverageWeight;
        smsProduct.ProductOnCost = template.SmsProductOnCost;
        smsProduct.ProductOnHold = template.SmsProductOnHold;
        smsProduct.IsEnableCarton = template.SmsProductIsEnableCarton;
        // The integration system ID is cleared to null on every update, the same as on create.
        smsProduct.IntegrationSystemProductID = null;
        // The web description follows ItemName, like ProductDescription above, not
        // PurchaseDescription as on create.
        smsProduct.ProductWebDescription = match.GarronorProduct.ItemName;
        smsProduct.CUACategory = template.SmsProductCUACategory;
        smsProduct.CUASubCategory = template.SmsProductCUASubCategory;
        // The customer code is blanked to an empty string, not null.
        smsProduct.ProductCustomerCode = string.Empty;
        // The base price and each of the thirty price levels map one to one from the template, so
        // SmsProductPriceLvl7 always lands in PriceLvl7.
        smsProduct.ProductPrice = template.SmsProductProductPrice;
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
        // Cost follows the Garronor purchase unit price on each update.
        smsProduct.ProductCost = match.GarronorProduct.PurchaseUnitPrice;
        // The minimum and maximum prices also come from the template, while the cost set just
        // above comes from Garronor.
        smsProduct.ProductMinPrice = template.SmsProductMinPrice;
        smsProduct.ProductMaxPrice = template.SmsProductMaxPrice;
        // The current weight and quantity are reset to zero on every update, just as on create, so
        // any stock figures held on the row are cleared.
        smsProduct.ProductCurrentWeight = decimal.Zero;
        smsProduct.ProductCurrentQTY = decimal.Zero;
        // Both replacement codes are set to empty strings on each update.
        smsProduct.ProductReplacementCode1 = string.Empty;
        smsProduct.ProductReplacementCode2 = string.Empty;
        // All three last-sync columns are set back to null whenever the row is updated.
        smsProduct.ProductLastSyncBL = null;
        smsProduct.ProductLastSyncBN = null;
        smsProduct.ProductLastSyncFS = null;
    }
}
