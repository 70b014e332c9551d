/*
 * Builds a product template for one template code from PCS and SMS rows, then turns that template
 * into a new SMS product row for a matched product. LoadFromTemplateProduct requires the code in
 * all four lookups and throws ApplicationException at the first one that lacks it. It then starts
 * from the property defaults and overwrites each field with the SMS row's value wherever that
 * value is not null, and finally attaches the PCS expiry rows. The SetPropIfNotNull overloads
 * perform those null-guarded copies. CreateSmsProduct copies the template's fields into a new
 * DbSmsProduct, taking code, name and active state from the match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using SmsDB = Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

/// <summary>
/// Holds one property per copied SMS product column. The initial values are what survive when the
/// SMS template row has null in that column.
/// </summary>
public class SmsProductTemplate
{
    #region Fixed...
    // Untill discovered otherwise
    public bool SmsProductWeightBased { get; set; } = true;
    /// <summary>
    /// Kept as "B" unless the SMS template row has a non-null CyhperType. An empty string there is
    /// non-null and replaces it.
    /// </summary>
    public string SmsProductCipherType { get; set; } = "B";
    public string SmsProductAccountingCode { get; set; } = "M";
    /// <summary>
    /// The same rule applies to "CARTON": only a null ProductTypeOrder on the SMS row leaves it in
    /// place.
    /// </summary>
    public string SmsProductTypeOrder { get; set; } = "CARTON";
    /// <summary>
    /// The custom texts, brand name, GL code and integration ID start empty rather than null. A
    /// created product therefore gets empty strings where the template row held null.
    /// </summary>
    public string SmsProductCustomText1 { get; set; } = string.Empty;
    public string SmsProductCustomText2 { get; set; } = string.Empty;
    public string SmsProductCustomText3 { get; set; } = string.Empty;
    public string SmsProductCustomText4 { get; set; } = string.Empty;
    public string SmsProductCustomText5 { get; set; } = string.Empty;
    public string SmsProductBrandName { get; set; } = string.Empty;
    public string SmsProductGLCode { get; set; } = string.Empty;
    /// <summary>
    /// Guid.Empty survives into the created product when the SMS row's ProductCategoryID is null.
    /// </summary>
    public Guid SmsProductCategoryID { get; set; } = Guid.Empty;
    public string SmsProductIntegrationSystemProductID { get; set; } = string.Empty;

    #endregion


    #region From Template...
    /// <summary>
    /// Properties in this region have no initializer, so value types start at 0 or false and the
    /// two CUA strings start at null. LoadFromTemplateProduct fills each one from the SMS row when
    /// that value is non-null.
    /// </summary>
    public int SmsProductTypeID { get; set; }
    // This can only be 1-5 in the db but there is a -1 OTO in the interface
    public short SmsProductCompanyTypeID { get; set; }
    public bool SmsProductTaxable { get; set; }
    public int SmsProductLocationID { get; set; }
    public decimal SmsProductWeight { get; set; }
    public int SmsProductAreaID { get; set; }
    public short SmsProductSpeciesCode { get; set; }
    public int SmsProductGroupID { get; set; }
    public bool SmsProductOrderWarn { get; set; }
    /// <summary>
    /// Nullable: if the SMS row's value is null, this stays null and CreateSmsProduct passes null
    /// on rather than 0.
    /// </summary>
    public int? SmsProductUnitOfMeasureID { get; set; }
    public int SmsProductPackSizeID { get; set; }
    public bool SmsProductIsSync { get; set; }
    public decimal SmsProductFreightCost { get; set; }
    public bool SmsProductExcludeOrderSearch { get; set; }
    public bool SmsProductMarkProduction { get; set; }
    /// <summary>
    /// Like SmsProductUnitOfMeasureID and SmsProductIsEnableCarton, this keeps null when the SMS
    /// row has null.
    /// </summary>
    public decimal? SmsProductAverageWeight { get; set; }
    public decimal SmsProductOnCost { get; set; }
    public bool SmsProductOnHold { get; set; }
    public bool? SmsProductIsEnableCarton { get; set; }
    /// <summary>
    /// With no initializer, this and SmsProductCUASubCategory are null unless the SMS row supplies
    /// a value, so unlike the custom texts they can reach the created product as null.
    /// </summary>
    public string SmsProductCUACategory { get; set; }
    public string SmsProductCUASubCategory { get; set; }

    #endregion


    #region Not From Either...

    /// <summary>
    /// Price, cost and limit properties start at 0, and each is replaced only by a non-null SMS
    /// value. A template row with a null PriceLvl7 therefore yields 0 for level 7 in every product
    /// created from it.
    /// </summary>
    public decimal SmsProductProductPrice { get; set; }
    public decimal SmsProductPriceLvl1 { get; set; }
    public decimal SmsProductPriceLvl2 { get; set; }
    public decimal SmsProductPriceLvl3 { get; set; }
    public decimal SmsProductPriceLvl4 { get; set; }
    public decimal SmsProductPriceLvl5 { get; set; }
    public decimal SmsProductPriceLvl6 { get; set; }
    public decimal SmsProductPriceLvl7 { get; set; }
    public decimal SmsProductPriceLvl8 { get; set; }
    public decimal SmsProductPriceLvl9 { get; set; }
    public decimal SmsProductPriceLvl10 { get; set; }
    public decimal SmsProductPriceLvl11 { get; set; }
    public decimal SmsProductPriceLvl12 { get; set; }
    public decimal SmsProductPriceLvl13 { get; set; }
    public decimal SmsProductPriceLvl14 { get; set; }
    public decimal SmsProductPriceLvl15 { get; set; }
    public decimal SmsProductPriceLvl16 { get; set; }
    public decimal SmsProductPriceLvl17 { get; set; }
    public decimal SmsProductPriceLvl18 { get; set; }
    public decimal SmsProductPriceLvl19 { get; set; }
    public decimal SmsProductPriceLvl20 { get; set; }
    public decimal SmsProductPriceLvl21 { get; set; }
    public decimal SmsProductPriceLvl22 { get; set; }
    public decimal SmsProductPriceLvl23 { get; set; }
    public decimal SmsProductPriceLvl24 { get; set; }
    public decimal SmsProductPriceLvl25 { get; set; }
    public decimal SmsProductPriceLvl26 { get; set; }
    public decimal SmsProductPriceLvl27 { get; set; }
    public decimal SmsProductPriceLvl28 { get; set; }
    public decimal SmsProductPriceLvl29 { get; set; }
    public decimal SmsProductPriceLvl30 { get; set; }

    public decimal SmsProductCost { get; set; }

    public decimal SmsProductMinPrice { get; set; }
    public decimal SmsProductMaxPrice { get; set; }

    #endregion

    
    /// <summary>
    /// Set only by LoadFromTemplateProduct, to the non-empty list of expiry rows for the template
    /// code. It is null on an instance built any other way, and CreateSmsProduct does not read it.
    /// </summary>
    public List<DbPcsProductExpiry> PcsExpiries { get; set; }


    /// <summary>
    /// The PCS product and additional rows are only checked for presence; their values are not
    /// copied. Only the SMS row supplies field values, and only the expiry rows are kept on the
    /// result.
    /// </summary>
    public static SmsProductTemplate LoadFromTemplateProduct(
        string templatePlu,

        // For all the intersection, that exist in our Quickbooks Item catalogue, for them go over the PCS and
        // bring the relevant values into the Sms Product...
        ILookup<string, DbPcsProduct> pcsProductsLookupByProductCode,
        ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode,
        ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode,
        ILookup<string, SmsDB.DbSmsProduct> smsProductsLookupByProductCode)
    {
        // A fresh instance makes the property initializers the fallback for every SMS column that
        // turns out to be null.
        SmsProductTemplate result = new SmsProductTemplate();

        // PCS access...
        #region Check...

        var pcsProduct = pcsProductsLookupByProductCode[templatePlu].FirstOrDefault();

        // The lookup indexer gives an empty sequence for an unknown key, so a missing code reaches
        // this point as null. When several rows share one code, FirstOrDefault keeps the first.
        if (pcsProduct == null)
        {
            // The message names both the code and the table, so a failed load points at the row
            // that is missing.
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in PCS Product table.");
        }

        var pcsProductAdditional = pcsProductAdditionalsLookupByProductCode[templatePlu].FirstOrDefault();

        if (pcsProductAdditional == null)
        {
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in PCS ProductAdditional table.");
        }

        // All expiry rows for the code are kept, not just the first, and this same list is later
        // stored on the result.
        var pcsProductExpiries = pcsProductExpiriesLookupByProductCode[templatePlu].ToList();

        // An empty list means the code had no expiry rows, which is treated as fatal just like a
        // missing product.
        if (pcsProductExpiries == null || pcsProductExpiries.Count == 0)
        {
            throw new ApplicationException($"Product code \"{templatePlu}\" has no expiry data in PCS ProductExpiry table.");
        }

        // SMS access...
        var smsProduct = smsProductsLookupByProductCode[templatePlu].FirstOrDefault();

        // The SMS row is the only source of copied values, so it must exist before any property is
        // touched.
        if (smsProduct == null)
        {
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in SMS Product table.");
        }

        #endregion

        #region SMS table sources...

        // Apply non-nulls from the SMS template product to overwrite FIXED template...
        var typeId = result.SmsProductTypeID;
        // Properties cannot be passed by ref, so each value is read into a local, passed to
        // SetPropIfNotNull and written back. When the SMS value is null the local keeps the
        // default; for example, SmsProductTypeID stays 0.
        SetPropIfNotNull(ref typeId, smsProduct.ProductTypeID);
        result.SmsProductTypeID = typeId;

        var weightBased = result.SmsProductWeightBased;
        // SmsProductWeightBased starts true, so a null ProductWeightBased leaves the product
        // weight-based, while a non-null false overrides it.
        SetPropIfNotNull(ref weightBased, smsProduct.ProductWeightBased);
        result.SmsProductWeightBased = weightBased;

        var companyTypeId = result.SmsProductCompanyTypeID;
        SetPropIfNotNull(ref companyTypeId, smsProduct.CompanyTypeID);
        result.SmsProductCompanyTypeID = companyTypeId;

        var cipherType = result.SmsProductCipherType;
        // A null CyhperType keeps "B". Any non-null string, empty included, replaces it, because
        // the class overload tests only for null.
        SetPropIfNotNull(ref cipherType, smsProduct.CyhperType);
        result.SmsProductCipherType = cipherType;

        var accountingCode = result.SmsProductAccountingCode;
        SetPropIfNotNull(ref accountingCode, smsProduct.ProductAccountingCode);
        result.SmsProductAccountingCode = accountingCode;

        var taxable = result.SmsProductTaxable;
        SetPropIfNotNull(ref taxable, smsProduct.ProductTax);
        result.SmsProductTaxable = taxable;

        var locationId = result.SmsProductLocationID;
        SetPropIfNotNull(ref locationId, smsProduct.ProductLocationID);
        result.SmsProductLocationID = locationId;

        var weight = result.SmsProductWeight;
        SetPropIfNotNull(ref weight, smsProduct.ProductWeight);
        result.SmsProductWeight = weight;

        var typeOrder = result.SmsProductTypeOrder;
        // A null ProductTypeOrder keeps "CARTON"; the same holds for the accounting code "M"
        // above.
        SetPropIfNotNull(ref typeOrder, smsProduct.ProductTypeOrder);
        result.SmsProductTypeOrder = typeOrder;

        var areaId = result.SmsProductAreaID;
        SetPropIfNotNull(ref areaId, smsProduct.ProductAreaID);
        result.SmsProductAreaID = areaId;

        var speciesCode = result.SmsProductSpeciesCode;
        SetPropIfNotNull(ref speciesCode, smsProduct.SpecieCode);
        result.SmsProductSpeciesCode = speciesCode;

        var groupId = result.SmsProductGroupID;
        SetPropIfNotNull(ref groupId, smsProduct.ProductGroupID);
        result.SmsProductGroupID = groupId;

        var customText1 = result.SmsProductCustomText1;
        // The class overload replaces only with non-null values and the initializer is
        // string.Empty, so SmsProductCustomText1 to 5 are never null after loading.
        SetPropIfNotNull(ref customText1, smsProduct.ProductCustomText1);
        result.SmsProductCustomText1 = customText1;

        var customText2 = result.SmsProductCustomText2;
        SetPropIfNotNull(ref customText2, smsProduct.ProductCustomText2);
        result.SmsProductCustomText2 = customText2;

        var customText3 = result.SmsProductCustomText3;
        SetPropIfNotNull(ref customText3, smsProduct.ProductCustomText3);
        result.SmsProductCustomText3 = customText3;

        var customText4 = result.SmsProductCustomText4;
        SetPropIfNotNull(ref customText4, smsProduct.ProductCustomText4);
        result.SmsProductCustomText4 = customText4;

        var customText5 = result.SmsProductCustomText5;
        SetPropIfNotNull(ref customText5, smsProduct.ProductCustomText5);
        result.SmsProductCustomText5 = customText5;

        var orderWarn = result.SmsProductOrderWarn;
        SetPropIfNotNull(ref orderWarn, smsProduct.ProductOrderWarn);
        result.SmsProductOrderWarn = orderWarn;

        var unitOfMeasureId = result.SmsProductUnitOfMeasureID;
        // The local is int?, so only the overload with T? for both arguments fits. It writes
        // val.Value when non-null and otherwise leaves the existing null.
        SetPropIfNotNull(ref unitOfMeasureId, smsProduct.UnitOfMeasureID);
        result.SmsProductUnitOfMeasureID = unitOfMeasureId;

        var brandName = result.SmsProductBrandName;
        SetPropIfNotNull(ref brandName, smsProduct.ProductBrandName);
        result.SmsProductBrandName = brandName;

        var packSizeId = result.SmsProductPackSizeID;
        SetPropIfNotNull(ref packSizeId, smsProduct.PackSizeID);
        result.SmsProductPackSizeID = packSizeId;

        var isSync = result.SmsProductIsSync;
        SetPropIfNotNull(ref isSync, smsProduct.ProductIsSynch);
        result.SmsProductIsSync = isSync;

        var glCode = result.SmsProductGLCode;
        SetPropIfNotNull(ref glCode, smsProduct.ProductGLCode);
        result.SmsProductGLCode = glCode;

        var categoryId = result.SmsProductCategoryID;
        // Guid is a struct, so a struct overload applies, and Guid.Empty stays when the SMS value
        // is null.
        SetPropIfNotNull(ref categoryId, smsProduct.ProductCategoryID);
        result.SmsProductCategoryID = categoryId;

        var freightCost = result.SmsProductFreightCost;
        SetPropIfNotNull(ref freightCost, smsProduct.ProductFeightCost);
        result.SmsProductFreightCost = freightCost;

        var excludeOrderSearch = result.SmsProductExcludeOrderSearch;
        SetPropIfNotNull(ref excludeOrderSearch, smsProduct.ProductExcludeOrderSearch);
        result.SmsProductExcludeOrderSearch = excludeOrderSearch;

        var markProduction = result.SmsProductMarkProduction;
        SetPropIfNotNull(ref markProduction, smsProduct.ProductMarkProduction);
        result.SmsProductMarkProduction = markProduction;

        var averageWeight = result.SmsProductAverageWeight;
        // This is the same nullable case as the unit of measure: a null ProductAveWeight leaves
        // the average weight null.
        SetPropIfNotNull(ref averageWeight, smsProduct.ProductAveWeight);
        result.SmsProductAverageWeight = averageWeight;

        var onCost = result.SmsProductOnCost;
        SetPropIfNotNull(ref onCost, smsProduct.ProductOnCost);
        result.SmsProductOnCost = onCost;

        var onHold = result.SmsProductOnHold;
        SetPropIfNotNull(ref onHold, smsProduct.ProductOnHold);
        result.SmsProductOnHold = onHold;

        var isEnableCarton = result.SmsProductIsEnableCarton;
        SetPropIfNotNull(ref isEnableCarton, smsProduct.IsEnableCarton);
        result.SmsProductIsEnableCarton = isEnableCarton;

        var integrationSystemProductId = result.SmsProductIntegrationSystemProductID;
        SetPropIfNotNull(ref integrationSystemProductId, smsProduct.IntegrationSystemProductID);
        result.SmsProductIntegrationSystemProductID = integrationSystemProductId;

        var cuaCategory = result.SmsProductCUACategory;
        // cuaCategory starts null, so a null SMS value simply leaves it null here.
        SetPropIfNotNull(ref cuaCategory, smsProduct.CUACategory);
        result.SmsProductCUACategory = cuaCategory;

        var cuaSubCategory = result.SmsProductCUASubCategory;
        SetPropIfNotNull(ref cuaSubCategory, smsProduct.CUASubCategory);
        result.SmsProductCUASubCategory = cuaSubCategory;

        var productPrice = result.SmsProductProductPrice;
        // Prices start at 0. For example, a template row with ProductPrice 12.50 gives 12.50, and
        // one with null gives 0.
        SetPropIfNotNull(ref productPrice, smsProduct.ProductPrice);
        result.SmsProductProductPrice = productPrice;

        var priceLvl1 = result.SmsProductPriceLvl1;
        // The thirty price levels are copied one by one. Adding a level means adding a property, a
        // block here and an assignment in CreateSmsProduct.
        SetPropIfNotNull(ref priceLvl1, smsProduct.PriceLvl1);
        result.SmsProductPriceLvl1 = priceLvl1;

        var priceLvl2 = result.SmsProductPriceLvl2;
        SetPropIfNotNull(ref priceLvl2, smsProduct.PriceLvl2);
        result.SmsProductPriceLvl2 = priceLvl2;

        var priceLvl3 = result.SmsProductPriceLvl3;
        SetPropIfNotNull(ref priceLvl3, smsProduct.PriceLvl3);
        result.SmsProductPriceLvl3 = priceLvl3;

        var priceLvl4 = result.SmsProductPriceLvl4;
        SetPropIfNotNull(ref priceLvl4, smsProduct.PriceLvl4);
        result.SmsProductPriceLvl4 = priceLvl4;

        var priceLvl5 = result.SmsProductPriceLvl5;
        SetPropIfNotNull(ref priceLvl5, smsProduct.PriceLvl5);
        result.SmsProductPriceLvl5 = priceLvl5;

        var priceLvl6 = result.SmsProductPriceLvl6;
        SetPropIfNotNull(ref priceLvl6, smsProduct.PriceLvl6);
        result.SmsProductPriceLvl6 = priceLvl6;

        var priceLvl7 = result.SmsProductPriceLvl7;
        SetPropIfNotNull(ref priceLvl7, smsProduct.PriceLvl7);
        result.SmsProductPriceLvl7 = priceLvl7;

        var priceLvl8 = result.SmsProductPriceLvl8;
        SetPropIfNotNull(ref priceLvl8, smsProduct.PriceLvl8);
        result.SmsProductPriceLvl8 = priceLvl8;

        var priceLvl9 = result.SmsProductPriceLvl9;
        SetPropIfNotNull(ref priceLvl9, smsProduct.PriceLvl9);
        result.SmsProductPriceLvl9 = priceLvl9;

        var priceLvl10 = result.SmsProductPriceLvl10;
        SetPropIfNotNull(ref priceLvl10, smsProduct.PriceLvl10);
        result.SmsProductPriceLvl10 = priceLvl10;

        var priceLvl11 = result.SmsProductPriceLvl11;
        SetPropIfNotNull(ref priceLvl11, smsProduct.PriceLvl11);
        result.SmsProductPriceLvl11 = priceLvl11;

        var priceLvl12 = result.SmsProductPriceLvl12;
        SetPropIfNotNull(ref priceLvl12, smsProduct.PriceLvl12);
        result.SmsProductPriceLvl12 = priceLvl12;

        var priceLvl13 = result.SmsProductPriceLvl13;
        SetPropIfNotNull(ref priceLvl13, smsProduct.PriceLvl13);
        result.SmsProductPriceLvl13 = priceLvl13;

        var priceLvl14 = result.SmsProductPriceLvl14;
        SetPropIfNotNull(ref priceLvl14, smsProduct.PriceLvl14);
        result.SmsProductPriceLvl14 = priceLvl14;

        var priceLvl15 = result.SmsProductPriceLvl15;
        SetPropIfNotNull(ref priceLvl15, smsProduct.PriceLvl15);
        result.SmsProductPriceLvl15 = priceLvl15;

        var priceLvl16 = result.SmsProductPriceLvl16;
        SetPropIfNotNull(ref priceLvl16, smsProduct.PriceLvl16);
        result.SmsProductPriceLvl16 = priceLvl16;

        var priceLvl17 = result.SmsProductPriceLvl17;
        SetPropIfNotNull(ref priceLvl17, smsProduct.PriceLvl17);
        result.SmsProductPriceLvl17 = priceLvl17;

        var priceLvl18 = result.SmsProductPriceLvl18;
        SetPropIfNotNull(ref priceLvl18, smsProduct.PriceLvl18);
        result.SmsProductPriceLvl18 = priceLvl18;

        var priceLvl19 = result.SmsProductPriceLvl19;
        SetPropIfNotNull(ref priceLvl19, smsProduct.PriceLvl19);
        result.SmsProductPriceLvl19 = priceLvl19;

        var priceLvl20 = result.SmsProductPriceLvl20;
        SetPropIfNotNull(ref priceLvl20, smsProduct.PriceLvl20);
        result.SmsProductPriceLvl20 = priceLvl20;

        var priceLvl21 = result.SmsProductPriceLvl21;
        SetPropIfNotNull(ref priceLvl21, smsProduct.PriceLvl21);
        result.SmsProductPriceLvl21 = priceLvl21;

        var priceLvl22 = result.SmsProductPriceLvl22;
        SetPropIfNotNull(ref priceLvl22, smsProduct.PriceLvl22);
        result.SmsProductPriceLvl22 = priceLvl22;

        var priceLvl23 = result.SmsProductPriceLvl23;
        SetPropIfNotNull(ref priceLvl23, smsProduct.PriceLvl23);
        result.SmsProductPriceLvl23 = priceLvl23;

        var priceLvl24 = result.SmsProductPriceLvl24;
        SetPropIfNotNull(ref priceLvl24, smsProduct.PriceLvl24);
        result.SmsProductPriceLvl24 = priceLvl24;

        var priceLvl25 = result.SmsProductPriceLvl25;
        SetPropIfNotNull(ref priceLvl25, smsProduct.PriceLvl25);
        result.SmsProductPriceLvl25 = priceLvl25;

        var priceLvl26 = result.SmsProductPriceLvl26;
        SetPropIfNotNull(ref priceLvl26, smsProduct.PriceLvl26);
        result.SmsProductPriceLvl26 = priceLvl26;

        var priceLvl27 = result.SmsProductPriceLvl27;
        SetPropIfNotNull(ref priceLvl27, smsProduct.PriceLvl27);
        result.SmsProductPriceLvl27 = priceLvl27;

        var priceLvl28 = result.SmsProductPriceLvl28;
        SetPropIfNotNull(ref priceLvl28, smsProduct.PriceLvl28);
        result.SmsProductPriceLvl28 = priceLvl28;

        var priceLvl29 = result.SmsProductPriceLvl29;
        SetPropIfNotNull(ref priceLvl29, smsProduct.PriceLvl29);
        result.SmsProductPriceLvl29 = priceLvl29;

        var priceLvl30 = result.SmsProductPriceLvl30;
        SetPropIfNotNull(ref priceLvl30, smsProduct.PriceLvl30);
        result.SmsProductPriceLvl30 = priceLvl30;

        var cost = result.SmsProductCost;
        SetPropIfNotNull(ref cost, smsProduct.ProductCost);
        result.SmsProductCost = cost;

        var minPrice = result.SmsProductMinPrice;
        // Each value is copied independently, so min and max price keep whatever relation they
        // have on the SMS template row.
        SetPropIfNotNull(ref minPrice, smsProduct.ProductMinPrice);
        result.SmsProductMinPrice = minPrice;

        var maxPrice = result.SmsProductMaxPrice;
        SetPropIfNotNull(ref maxPrice, smsProduct.ProductMaxPrice);
        result.SmsProductMaxPrice = maxPrice;

        #endregion

        // The list built above is stored itself, so any later change to that list shows through
        // PcsExpiries.
        result.PcsExpiries = pcsProductExpiries;

        // Reaching this return means all four sources held the template code.
        return result;
    }
    /// <summary>
    /// Handles reference types such as string. Any non-null value, including an empty string,
    /// overwrites prop; a null leaves it untouched.
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T prop, T val) where T : class
    {
        if (val != null)
        {
            prop = val;
        }
    }
    /// <summary>
    /// Handles a nullable target with a nullable source. With prop null and val 5, prop becomes 5;
    /// with val null, prop keeps whatever it held, null included.
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T? prop, T? val) where T : struct
    {
        if (val != null)
        {
            prop = val.Value;
        }
    }
    /// <summary>
    /// Handles a non-nullable target. A plain struct source converts implicitly to T?, so for int
    /// to int this overload is chosen and the copy always happens; only a nullable source that is
    /// null leaves prop as it was.
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T prop, T? val) where T : struct
    {
        if (val != null)
        {
            prop = val.Value;
        }
    }

    /// <summary>
    /// Having loaded the base template, overwrite with info from the SyrelixProduct record
    /// </summary>
    public SmsDB.DbSmsProduct CreateSmsProduct(Lookups.ProductMatch match, SmsProductTemplate template)
    {
        // Reads only the match and the template argument, never the instance it is called on.
        // Code, description, web description and the inactive flag come from the matched product,
        // with inactive being the negation of IsActive(); every other copied column comes from the
        // template. Some columns are fixed for every row: the same literal EAN barcode, zero
        // current weight and quantity, empty customer and replacement codes, and default last-sync
        // values.
        var result = new SmsDB.DbSmsProduct
        {
            ProductPLUCode = match.SyrelixProduct.ItemCode,

            ProductTypeID = template.SmsProductTypeID,
            ProductDescription = match.SyrelixProduct.ItemName,
            ProductInactive = !match.SyrelixProduct.IsActive(),

            ProductWeightBased = template.SmsProductWeightBased,
            ProductEANBarcode = 100000000335,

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
            IntegrationSystemProductID = template.SmsProductIntegrationSystemProductID,

            ProductWebDescription = match.SyrelixProduct.ItemName,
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
            ProductCost = template.SmsProductCost,
            ProductMinPrice = template.SmsProductMinPrice,
            ProductMaxPrice = template.SmsProductMaxPrice,

            ProductCurrentWeight = decimal.Zero,
            ProductCurrentQTY = decimal.Zero,

            ProductReplacementCode1 =  string.Empty,
            ProductReplacementCode2 = string.Empty,
            ProductLastSyncBL = default,
            ProductLastSyncBN = default,
            ProductLastSyncFS = default
        };

        // The row is only built and returned. Nothing here writes it to the database or checks for
        // an existing row with the same PLU code.
        return result;
    }
}
