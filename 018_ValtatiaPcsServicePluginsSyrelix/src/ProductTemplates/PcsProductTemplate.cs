/*
 * Builds a product template by copying stored field values from one existing template product into
 * a fresh object whose property initializers supply the defaults. LoadFromTemplateProduct first
 * looks up the product code in four lookups (PCS product, PCS product additional, PCS product
 * expiry and SMS product), and it throws before copying anything if any of them has no entry. It
 * then overlays each property with the matching source column through the SetPropIfNotNull
 * overloads, which leave the default in place whenever the source value is null. The expiry rows
 * are attached as a list, and the populated template is returned.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

/// <summary>
/// A flat property bag with no behaviour of its own beyond the static loader. The initial values on
/// the properties matter: they are what survives when the template product's column is null, so
/// changing an initializer changes what a load produces for products with missing data.
/// </summary>
public class PcsProductTemplate
{
    /// <summary>
    /// Defaults to true, so a template whose weight-based column is null still yields a
    /// weight-based result.
    /// </summary>
    public bool PcsProductWeightBased { get; set; } = true;      
    public decimal PcsProductTareWeight {get; set;}
    public int PcsProductPickTarget { get; set; }
    public decimal PcsProductPickTargetWeight { get; set; }
    public decimal PcsProductRetailReadyFixWeight { get; set; }
    public decimal PcsProductPacked { get; set; }
    public decimal PcsProductPackets { get; set; }
    public bool PcsProductHideReplenishment {get; set;}
    /// <summary>
    /// These two string defaults are kept verbatim when the source level-days columns are null.
    /// They are plain strings, so nothing here checks their length or content.
    /// </summary>
    public string PcsProductLevelDays {get; set;} = "1234567";
    public string PcsProductLevelDays2 {get; set;} = "0";
    public int PcsProductWarningDays {get; set;}
    public bool PcsProductProductExport {get; set;}
    public bool PcsProductIsSync { get; set; }
    public short PcsProductMSAGrade {get; set;}
    public long PcsProductMSAGrillGradeID {get; set;}
    public long PcsProductMSACornGradeID {get; set;}
    public long PcsProductMSARoastGradeID {get; set;}
    public long PcsProductMSAStirFryGradeID {get; set;}
    public long PcsProductMSASlowCookGradeID {get; set;}
    public long PcsProductMSAThinSliceGradeID {get; set;}
    public long PcsProductMSAYakinikuGradeID {get; set;}
    public long PcsProductMSAShabuShabuGradeID {get; set;}
    public int PcsProductMSARoastCombiOvenGradeID {get; set;} 
    public int PcsProductMSASousVideDicedGradeID {get; set;}
    public int PcsProductMSARoastCold2GradeID {get; set;}
    public int PcsProductMSARoastCold10GradeID {get; set;}
    /// <summary>
    /// Has no initializer, so it stays null when the source column is null. PcsProductLabel,
    /// PcsAdditionalBinNo and PcsAdditionalBagSize behave the same way.
    /// </summary>
    public string PcsProductRetailReadyPackage { get; set; }
    public bool PcsProductPiecesDependant {get; set;}
    public string PcsProductHungStyle {get; set;} = "A";
    public int PcsProductTypeID {get; set;}
    public short PcsProductSpeciesCode {get; set;} = 1;
    public string PcsProductGrade {get; set;} = "B";
    public string PcsProductPackage {get; set;} = "VAC";
    public string PcsProductAccountingCode {get; set;} = "M";
    public int PcsProductPicked {get; set;}
    public int PcsProductShelfSize { get; set; }
    public bool PcsProductCounter {get; set;}
    public long PcsProductLocationID {get; set;}
    public bool PcsProductNonInventory {get; set;}
    public long PcsProductCategoryID {get; set;}
    public string PcsProductLabel { get; set; }
    /// <summary>
    /// Starts as an empty string rather than null, so callers see "" when the template's GL code
    /// column is null.
    /// </summary>
    public string PcsProductGLCode { get; set; } = "";
    public bool PcsProductTaxable {get; set;}
    public decimal PcsProductRetailCost {get; set;}
    public decimal PcsProductRetailPrice1 {get; set;}
    public decimal PcsProductRetailPrice2 {get; set;}
    public decimal PcsProductRetailPrice3 {get; set;}
    public decimal PcsProductRetailPrice4 {get; set;}
    public decimal PcsProductRetailPrice5 {get; set;}
    public decimal PcsProductRetailPrice6 {get; set;}
    public decimal PcsProductRetailPrice7 {get; set;}
    public decimal PcsProductRetailPrice8 {get; set;}
    public decimal PcsProductRetailPrice9 {get; set;}
    public decimal PcsProductRetailPrice10 {get; set;}
    public decimal PcsProductPrice {get; set;}
    public decimal PcsProductPrice2 {get; set;}
    public decimal PcsProductMinPrice {get; set;}
    public string PcsProductCustom1 {get; set;} = "";
    public string PcsProductCustom2 {get; set;} = "";
    public string PcsProductCustom3 {get; set;} = "";
    public string PcsProductCustom4 {get; set;} = "";
    public string PcsProductCustom5 {get; set;} = "";
    public string PcsProductCustomText1 {get; set;} = "";
    public string PcsProductCustomText2 { get; set; } = "";    
    public bool PcsProductPosAllowDiscount {get; set;} = true;
    public bool PcsProductPosIgnoreVariableMeasure {get; set;}


    /// <summary>
    /// The PcsAdditional* properties are filled only from the product-additional row, never from
    /// the main PCS product row.
    /// </summary>
    public decimal PcsAdditionalFreightCost { get; set; }
    public string PcsAdditionalLabelName1 { get; set; } = "";
    public string PcsAdditionalLabelName2 { get; set; } = "";
    public int PcsAdditionalCoOLPercentage { get; set; }
    public string PcsAdditionalCoOLDescription { get; set; } = "";
    public bool PcsAdditionalCoOLLogo { get; set; } = true;
    /// <summary>
    /// The nullable properties in this group start as null and become non-null only when the
    /// matching source column has a value.
    /// </summary>
    public decimal? PcsAdditionalVehicleID { get; set; }
    public decimal PcsAdditionalWastePercentage { get; set; }
    /// <summary>
    /// The default is the literal text "False", not a bool. It is kept as that string whenever the
    /// source purchase GL code is null.
    /// </summary>
    public string PcsAdditionalPurchaseGLCode { get; set; } = "False";
    public bool PcsAdditionalPurchaseWeightBased { get; set; } = true;
    public bool PcsAdditionalEnableSelection { get; set; } = true;
    public string PcsAdditionalOrderType { get; set; } = "CARTON";
    public bool PcsAdditionalTraceable { get; set; } = true;
    public bool? PcsAdditionalPackagingPod { get; set; }
    public bool? PcsAdditionalPackagingTray { get; set; }
    public bool? PcsAdditionalPackagingFilm { get; set; }
    public string PcsAdditionalBinNo { get; set; }
    public decimal? PcsAdditionalCostPrice { get; set; }
    public bool? PcsAdditionalPOZeroValue {get; set;}
    public long PcsAdditionalDefaultLocationID {get; set;}
    public decimal PcsAdditionalOnCost { get; set; }
    /// <summary>
    /// Defaults to 1 rather than 0, and that 1 is kept when the source pack-per-bag column is null.
    /// </summary>
    public decimal PcsAdditionalPackPerBag { get; set; } = 1;
    public bool PcsAdditionalAtriaSync { get; set; }
    public bool? PcsAdditionalPrintLabel { get; set; }
    public string PcsAdditionalBagSize { get; set; }
    public decimal? PcsAdditionalAveWeight { get; set; }
    public bool? PcsAdditionalOrganic { get; set; }
    public int? PcsAdditionalPriority { get; set; }
    public decimal? PcsAdditionalStarRating { get; set; }
    public bool PcsAdditionalIsContainer { get; set; } = false;

    /// <summary>
    /// Null until LoadFromTemplateProduct assigns it. A template built with the plain constructor
    /// has no expiry list.
    /// </summary>
    public List<DbPcsProductExpiry> PcsExpiries {get; set;}


    /// <summary>
    /// Creates a new PcsProductTemplate, supplemented by PCS product data on record with the specified productCode.
    /// </summary>
    /// <param name="templatePlu">Product code of the template product.</param>
    /// <param name="pcsProductsLookupByProductCode">PCS products keyed by product code.</param>
    /// <param name="pcsProductAdditionalsLookupByProductCode">PCS product additionals keyed by product code.</param>
    /// <param name="pcsProductExpiriesLookupByProductCode">PCS product expiries keyed by product code.</param>
    /// <param name="smsProductsLookupByProductCode">SMS products keyed by product code.</param>
    /// <returns>The populated template.</returns>
    public static PcsProductTemplate LoadFromTemplateProduct(string templatePlu,
                                                                        ILookup<string, DbPcsProduct> pcsProductsLookupByProductCode,
                                                                        ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode,
                                                                        ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode,
                                                                        ILookup<string, DbSmsProduct> smsProductsLookupByProductCode)
    {
        // The object is created first so that its property initializers exist as fallbacks before
        // any source value is applied.
        PcsProductTemplate pt = new PcsProductTemplate();

        // An ILookup indexer returns an empty sequence for a missing key instead of throwing, so
        // FirstOrDefault gives null here. If several rows share the code, only the first one in
        // lookup order is used.
        var pcsProduct = pcsProductsLookupByProductCode[templatePlu].FirstOrDefault();
        if (pcsProduct == null)
        {
            // All four presence checks run before any copying, so a missing record ends the load
            // with an ApplicationException and no partly filled template ever escapes.
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in PCS Product table.");
        }

        // The additional row is required just like the main row. Without it, every PcsAdditional*
        // property would silently keep its default.
        var pcsProductAdditional = pcsProductAdditionalsLookupByProductCode[templatePlu].FirstOrDefault();
        if (pcsProductAdditional == null)
        {
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in PCS ProductAdditional table.");
        }

        // Unlike the other three lookups, every expiry row for the code is kept. A missing key
        // gives an empty sequence, so ToList returns an empty list and the count check below
        // rejects it.
        var pcsProductExpirys = pcsProductExpiriesLookupByProductCode[templatePlu].ToList();
        if (pcsProductExpirys is null || pcsProductExpirys.Count == 0)
        {
            // A template must carry at least one expiry row, so a product with zero expiry rows is
            // rejected even if its other records exist.
            throw new ApplicationException($"Product code \"{templatePlu}\" has no expiry data in PCS ProductExpiry table.");
        }

        // The SMS record has to exist for the load to succeed, but only its presence is checked.
        // None of its values are copied into the template below.
        var smsProduct = smsProductsLookupByProductCode[templatePlu].FirstOrDefault();
        if (smsProduct == null)
        {
            throw new ApplicationException($"Product code \"{templatePlu}\" not found in SMS Product table.");
        }

        #region Load Values from Template into constructed object to be written to PCS.
        
        // C# cannot pass a property by ref, so each property is read into a local, passed by ref
        // to SetPropIfNotNull, and written back. For example, if fldProductWeightBase is null,
        // weightBased keeps true and true is written back. If the column is false, false replaces
        // the default.
        var weightBased = pt.PcsProductWeightBased;
        SetPropIfNotNull(ref weightBased, pcsProduct.fldProductWeightBase);
        pt.PcsProductWeightBased = weightBased;
        var tareWeight = pt.PcsProductTareWeight;
        SetPropIfNotNull(ref tareWeight, pcsProduct.fldProductTareWeight);
        pt.PcsProductTareWeight = tareWeight;
        var pickTarget = pt.PcsProductPickTarget;
        SetPropIfNotNull(ref pickTarget, pcsProduct.fldProductPickedTarget);
        pt.PcsProductPickTarget = pickTarget;
        var pickTargetWeight = pt.PcsProductPickTargetWeight;
        SetPropIfNotNull(ref pickTargetWeight, pcsProduct.fldProductPickedTargetWeight);
        pt.PcsProductPickTargetWeight = pickTargetWeight;
        var retailReadyFixWeight = pt.PcsProductRetailReadyFixWeight;
        SetPropIfNotNull(ref retailReadyFixWeight, pcsProduct.fldProductRetailReadyFixWeight);
        pt.PcsProductRetailReadyFixWeight = retailReadyFixWeight;
        var packed = pt.PcsProductPacked;
        SetPropIfNotNull(ref packed, pcsProduct.fldProductPacked);
        pt.PcsProductPacked = packed;
        var packets = pt.PcsProductPackets;
        SetPropIfNotNull(ref packets, pcsProduct.fldProductPackets);
        pt.PcsProductPackets = packets;
        var hideReplenishment = pt.PcsProductHideReplenishment;
        SetPropIfNotNull(ref hideReplenishment, pcsProduct.fldProductHideReplenishment);
        pt.PcsProductHideReplenishment = hideReplenishment;
        var warningDays = pt.PcsProductWarningDays;
        SetPropIfNotNull(ref warningDays, pcsProduct.fldProductWarningDays);
        pt.PcsProductWarningDays = warningDays;
        var productExport = pt.PcsProductProductExport;
        SetPropIfNotNull(ref productExport, pcsProduct.fldProductExport);
        pt.PcsProductProductExport = productExport;

        // The overload is picked by type inference from the local and the source value. A
        // value-type source converts implicitly to T?, so a non-null value is copied whether or
        // not the source column is declared nullable.
        var isSync = pt.PcsProductIsSync;
        SetPropIfNotNull(ref isSync, pcsProduct.ProductIsSynch);
        pt.PcsProductIsSync = isSync;
        // The MSA grade is a short, so the source value must convert to short? for the struct
        // overloads to apply.
        var msaGrade = pt.PcsProductMSAGrade;
        SetPropIfNotNull(ref msaGrade, pcsProduct.fldProductMSAGrade);
        pt.PcsProductMSAGrade = msaGrade;
        var msaGrillGradeId = pt.PcsProductMSAGrillGradeID;
        SetPropIfNotNull(ref msaGrillGradeId, pcsProduct.fldMSAGrillGradeID);
        pt.PcsProductMSAGrillGradeID = msaGrillGradeId;
        var msaCornGradeId = pt.PcsProductMSACornGradeID;
        SetPropIfNotNull(ref msaCornGradeId, pcsProduct.fldMSACornGradeID);
        pt.PcsProductMSACornGradeID = msaCornGradeId;
        var msaRoastGradeId = pt.PcsProductMSARoastGradeID;
        SetPropIfNotNull(ref msaRoastGradeId, pcsProduct.fldMSARoastGradeID);
        pt.PcsProductMSARoastGradeID = msaRoastGradeId;
        var msaStirFryGradeId = pt.PcsProductMSAStirFryGradeID;
        SetPropIfNotNull(ref msaStirFryGradeId, pcsProduct.fldMSAStirFryGradeID);
        pt.PcsProductMSAStirFryGradeID = msaStirFryGradeId;

        var msaSlowCookGradeId = pt.PcsProductMSASlowCookGradeID;
        SetPropIfNotNull(ref msaSlowCookGradeId, pcsProduct.fldMSASlowCookGradeID);
        pt.PcsProductMSASlowCookGradeID = msaSlowCookGradeId;
        var msaThinSliceGradeId = pt.PcsProductMSAThinSliceGradeID;
        SetPropIfNotNull(ref msaThinSliceGradeId, pcsProduct.fldMSAThinSliceGradeID);
        pt.PcsProductMSAThinSliceGradeID = msaThinSliceGradeId;
        var msaYakinikuGradeId = pt.PcsProductMSAYakinikuGradeID;
        SetPropIfNotNull(ref msaYakinikuGradeId, pcsProduct.fldMSAYakinikuGradeID);
        pt.PcsProductMSAYakinikuGradeID = msaYakinikuGradeId;
        var msaShabuShabuGradeId = pt.PcsProductMSAShabuShabuGradeID;
        SetPropIfNotNull(ref msaShabuShabuGradeId, pcsProduct.fldMSAShabuShabuGradeID);
        pt.PcsProductMSAShabuShabuGradeID = msaShabuShabuGradeId;

        // These four grade IDs are int properties, unlike the long grade IDs above. The locals are
        // typed from the properties, so each call infers T as int.
        var msaRoastCombiOvenGradeId = pt.PcsProductMSARoastCombiOvenGradeID;
        SetPropIfNotNull(ref msaRoastCombiOvenGradeId, pcsProduct.fldMSARoastCombiOvenGradeID);
        pt.PcsProductMSARoastCombiOvenGradeID = msaRoastCombiOvenGradeId;
        var msaSousVideDicedGradeId = pt.PcsProductMSASousVideDicedGradeID;
        SetPropIfNotNull(ref msaSousVideDicedGradeId, pcsProduct.fldMSASousVideDicedGradeID);
        pt.PcsProductMSASousVideDicedGradeID = msaSousVideDicedGradeId;
        var msaRoastCold2GradeId = pt.PcsProductMSARoastCold2GradeID;
        SetPropIfNotNull(ref msaRoastCold2GradeId, pcsProduct.fldMSARoastCold2GradeID);
        pt.PcsProductMSARoastCold2GradeID = msaRoastCold2GradeId;
        var msaRoastCold10GradeId = pt.PcsProductMSARoastCold10GradeID;
        SetPropIfNotNull(ref msaRoastCold10GradeId, pcsProduct.fldMSARoastCold10GradeID);
        pt.PcsProductMSARoastCold10GradeID = msaRoastCold10GradeId;

        // The string properties use the class-constrained overload. A null fldProductLevelDays
        // leaves "1234567" in place, while an empty string is not null, so it replaces the
        // default.
        var levelDays = pt.PcsProductLevelDays;
        SetPropIfNotNull(ref levelDays, pcsProduct.fldProductLevelDays);
        pt.PcsProductLevelDays = levelDays;
        var levelDays2 = pt.PcsProductLevelDays2;
        SetPropIfNotNull(ref levelDays2, pcsProduct.fldProductLevelDays2);
        pt.PcsProductLevelDays2 = levelDays2;
        var retailReadyPackage = pt.PcsProductRetailReadyPackage;
        SetPropIfNotNull(ref retailReadyPackage, pcsProduct.fldProductRetailReadyPackage);
        pt.PcsProductRetailReadyPackage = retailReadyPackage;
        var piecesDependant = pt.PcsProductPiecesDependant;
        SetPropIfNotNull(ref piecesDependant, pcsProduct.fldProductPiecesDependent);
        pt.PcsProductPiecesDependant = piecesDependant;
        // HungStyle, Grade, Package and AccountingCode each keep their initializer ("A", "B",
        // "VAC", "M") unless the source string is non-null.
        var hungStyle = pt.PcsProductHungStyle;
        SetPropIfNotNull(ref hungStyle, pcsProduct.fldProductHungStyle);
        pt.PcsProductHungStyle = hungStyle;
        var typeId = pt.PcsProductTypeID;
        SetPropIfNotNull(ref typeId, pcsProduct.fldProductTypeID);
        pt.PcsProductTypeID = typeId;
        // The species code defaults to 1, and that default is kept when fldSpecieCode has no
        // value.
        var speciesCode = pt.PcsProductSpeciesCode;
        SetPropIfNotNull(ref speciesCode, pcsProduct.fldSpecieCode);
        pt.PcsProductSpeciesCode = speciesCode;
        var grade = pt.PcsProductGrade;
        SetPropIfNotNull(ref grade, pcsProduct.fldProductGrade);
        pt.PcsProductGrade = grade;
        var package = pt.PcsProductPackage;
        SetPropIfNotNull(ref package, pcsProduct.fldProductPackage);
        pt.PcsProductPackage = package;
        var accountingCode = pt.PcsProductAccountingCode;
        SetPropIfNotNull(ref accountingCode, pcsProduct.fldProductAccountingCode);
        pt.PcsProductAccountingCode = accountingCode;
        var picked = pt.PcsProductPicked;
        SetPropIfNotNull(ref picked, pcsProduct.fldProductPicked);
        pt.PcsProductPicked = picked;
        var shelfSize = pt.PcsProductShelfSize;
        SetPropIfNotNull(ref shelfSize, pcsProduct.fldProductShelfSize);
        pt.PcsProductShelfSize = shelfSize;
        var counter = pt.PcsProductCounter;
        SetPropIfNotNull(ref counter, pcsProduct.fldProductCounter);
        pt.PcsProductCounter = counter;
        var locationId = pt.PcsProductLocationID;
        SetPropIfNotNull(ref locationId, pcsProduct.fldProductLocationID);
        pt.PcsProductLocationID = locationId;
        var nonInventory = pt.PcsProductNonInventory;
        SetPropIfNotNull(ref nonInventory, pcsProduct.fldProductNonInventory);
        pt.PcsProductNonInventory = nonInventory;
        var categoryId = pt.PcsProductCategoryID;
        SetPropIfNotNull(ref categoryId, pcsProduct.fldProductCategoryID);
        pt.PcsProductCategoryID = categoryId;
        // The label has no default, so a null ProductLabel leaves the template's label null rather
        // than empty.
        var label = pt.PcsProductLabel;
        SetPropIfNotNull(ref label, pcsProduct.ProductLabel);
        pt.PcsProductLabel = label;
        var glCode = pt.PcsProductGLCode;
        SetPropIfNotNull(ref glCode, pcsProduct.ProductGLCode);
        pt.PcsProductGLCode = glCode;
        var taxable = pt.PcsProductTaxable;
        SetPropIfNotNull(ref taxable, pcsProduct.fldProductTax);
        pt.PcsProductTaxable = taxable;
        // The retail cost and the ten retail prices are copied independently of each other. Any
        // price whose column is null stays at decimal zero, so one missing price does not affect
        // the others.
        var retailCost = pt.PcsProductRetailCost;
        SetPropIfNotNull(ref retailCost, pcsProduct.fldPriceRetailCost);
        pt.PcsProductRetailCost = retailCost;
        var retailPrice1 = pt.PcsProductRetailPrice1;
        SetPropIfNotNull(ref retailPrice1, pcsProduct.fldPriceRetailPrice1);
        pt.PcsProductRetailPrice1 = retailPrice1;
        var retailPrice2 = pt.PcsProductRetailPrice2;
        SetPropIfNotNull(ref retailPrice2, pcsProduct.fldPriceRetailPrice2);
        pt.PcsProductRetailPrice2 = retailPrice2;
        var retailPrice3 = pt.PcsProductRetailPrice3;
        SetPropIfNotNull(ref retailPrice3, pcsProduct.fldPriceRetailPrice3);
        pt.PcsProductRetailPrice3 = retailPrice3;
        var retailPrice4 = pt.PcsProductRetailPrice4;
        SetPropIfNotNull(ref retailPrice4, pcsProduct.fldPriceRetailPrice4);
        pt.PcsProductRetailPrice4 = retailPrice4;
        var retailPrice5 = pt.PcsProductRetailPrice5;
        SetPropIfNotNull(ref retailPrice5, pcsProduct.fldPriceRetailPrice5);
        pt.PcsProductRetailPrice5 = retailPrice5;
        var retailPrice6 = pt.PcsProductRetailPrice6;
        SetPropIfNotNull(ref retailPrice6, pcsProduct.fldPriceRetailPrice6);
        pt.PcsProductRetailPrice6 = retailPrice6;
        var retailPrice7 = pt.PcsProductRetailPrice7;
        SetPropIfNotNull(ref retailPrice7, pcsProduct.fldPriceRetailPrice7);
        pt.PcsProductRetailPrice7 = retailPrice7;
        var retailPrice8 = pt.PcsProductRetailPrice8;
        SetPropIfNotNull(ref retailPrice8, pcsProduct.fldPriceRetailPrice8);
        pt.PcsProductRetailPrice8 = retailPrice8;
        var retailPrice9 = pt.PcsProductRetailPrice9;
        SetPropIfNotNull(ref retailPrice9, pcsProduct.fldPriceRetailPrice9);
        pt.PcsProductRetailPrice9 = retailPrice9;
        var retailPrice10 = pt.PcsProductRetailPrice10;
        SetPropIfNotNull(ref retailPrice10, pcsProduct.fldPriceRetailPrice10);
        pt.PcsProductRetailPrice10 = retailPrice10;
        // Price, Price2 and MinPrice come from separately named columns. Each one falls back to
        // zero on its own when its column is null.
        var price = pt.PcsProductPrice;
        SetPropIfNotNull(ref price, pcsProduct.fldProductPrice);
        pt.PcsProductPrice = price;
        var price2 = pt.PcsProductPrice2;
        SetPropIfNotNull(ref price2, pcsProduct.ProductPrice2);
        pt.PcsProductPrice2 = price2;
        var minPrice = pt.PcsProductMinPrice;
        SetPropIfNotNull(ref minPrice, pcsProduct.ProductMinPrice);
        pt.PcsProductMinPrice = minPrice;
        var custom1 = pt.PcsProductCustom1;
        SetPropIfNotNull(ref custom1, pcsProduct.fldProductCustom1);
        pt.PcsProductCustom1 = custom1;
        var custom2 = pt.PcsProductCustom2;
        SetPropIfNotNull(ref custom2, pcsProduct.fldProductCustom2);
        pt.PcsProductCustom2 = custom2;
        var custom3 = pt.PcsProductCustom3;
        SetPropIfNotNull(ref custom3, pcsProduct.fldProductCustom3);
        pt.PcsProductCustom3 = custom3;
        var custom4 = pt.PcsProductCustom4;
        SetPropIfNotNull(ref custom4, pcsProduct.fldProductCustom4);
        pt.PcsProductCustom4 = custom4;
        var custom5 = pt.PcsProductCustom5;
        SetPropIfNotNull(ref custom5, pcsProduct.fldProductCustom5);
        pt.PcsProductCustom5 = custom5;
        var customText1 = pt.PcsProductCustomText1;
        SetPropIfNotNull(ref customText1, pcsProduct.fldProductCustomText1);
        pt.PcsProductCustomText1 = customText1;
        var customText2 = pt.PcsProductCustomText2;
        SetPropIfNotNull(ref customText2, pcsProduct.fldProductCustomText2);
        pt.PcsProductCustomText2 = customText2;
        // Allow-discount defaults to true, so a null PosAllowDiscount leaves discounts allowed. A
        // null IgnoreVariableMeasure leaves false.
        var posAllowDiscount = pt.PcsProductPosAllowDiscount;
        SetPropIfNotNull(ref posAllowDiscount, pcsProduct.PosAllowDiscount);
        pt.PcsProductPosAllowDiscount = posAllowDiscount;
        var posIgnoreVariableMeasure = pt.PcsProductPosIgnoreVariableMeasure;
        SetPropIfNotNull(ref posIgnoreVariableMeasure, pcsProduct.IgnoreVariableMeasure);
        pt.PcsProductPosIgnoreVariableMeasure = posIgnoreVariableMeasure;

        // From here on, every value is read from the additional row that was fetched and
        // null-checked above.
        var freightCost = pt.PcsAdditionalFreightCost;
        SetPropIfNotNull(ref freightCost, pcsProductAdditional.FreightCost);
        pt.PcsAdditionalFreightCost = freightCost;
        var labelName1 = pt.PcsAdditionalLabelName1;
        SetPropIfNotNull(ref labelName1, pcsProductAdditional.ProductAdditionalLabelName1);
        pt.PcsAdditionalLabelName1 = labelName1;
        var labelName2 = pt.PcsAdditionalLabelName2;
        SetPropIfNotNull(ref labelName2, pcsProductAdditional.ProductAdditionalLabelName2);
        pt.PcsAdditionalLabelName2 = labelName2;
        var coolPercentage = pt.PcsAdditionalCoOLPercentage;
        SetPropIfNotNull(ref coolPercentage, pcsProductAdditional.ProductCoOLPercentage);
        pt.PcsAdditionalCoOLPercentage = coolPercentage;
        var coolDescription = pt.PcsAdditionalCoOLDescription;
        SetPropIfNotNull(ref coolDescription, pcsProductAdditional.ProductCoOLDescription);
        pt.PcsAdditionalCoOLDescription = coolDescription;
        // The CoOL logo defaults to true and the CoOL description defaults to "", and each keeps
        // its default when its column is null.
        var coolLogo = pt.PcsAdditionalCoOLLogo;
        SetPropIfNotNull(ref coolLogo, pcsProductAdditional.ProductCoOLLogo);
        pt.PcsAdditionalCoOLLogo = coolLogo;
        // The local here is decimal?, so the nullable-to-nullable overload applies. A null
        // VehicleID leaves the property null, which is its initial value.
        var vehicleId = pt.PcsAdditionalVehicleID;
        SetPropIfNotNull(ref vehicleId, pcsProductAdditional.VehicleID);
        pt.PcsAdditionalVehicleID = vehicleId;
        var wastePercentage = pt.PcsAdditionalWastePercentage;
        SetPropIfNotNull(ref wastePercentage, pcsProductAdditional.ProductWastePercentage);
        pt.PcsAdditionalWastePercentage = wastePercentage;
        // A null ProductPurchaseGLCode keeps the string "False" from the initializer, while any
        // non-null string, including "", replaces it.
        var purchaseGlCode = pt.PcsAdditionalPurchaseGLCode;
        SetPropIfNotNull(ref purchaseGlCode, pcsProductAdditional.ProductPurchaseGLCode);
        pt.PcsAdditionalPurchaseGLCode = purchaseGlCode;
        // The purchase-weight-based, enable-selection and traceable flags all default to true.
        // Each one becomes false only when its column holds false.
        var purchaseWeightBased = pt.PcsAdditionalPurchaseWeightBased;
        SetPropIfNotNull(ref purchaseWeightBased, pcsProductAdditional.ProductPurchaseWB);
        pt.PcsAdditionalPurchaseWeightBased = purchaseWeightBased;
        var enableSelection = pt.PcsAdditionalEnableSelection;
        SetPropIfNotNull(ref enableSelection, pcsProductAdditional.ProductEnableSelection);
        pt.PcsAdditionalEnableSelection = enableSelection;
        var orderType = pt.PcsAdditionalOrderType;
        SetPropIfNotNull(ref orderType, pcsProductAdditional.ProductOrderType);
        pt.PcsAdditionalOrderType = orderType;
        var traceable = pt.PcsAdditionalTraceable;
        SetPropIfNotNull(ref traceable, pcsProductAdditional.ProductTraceble);
        pt.PcsAdditionalTraceable = traceable;
        // The three packaging flags are bool? locals, so a null source leaves them null rather
        // than false. Consumers must therefore handle three states.
        var packagingPod = pt.PcsAdditionalPackagingPod;
        SetPropIfNotNull(ref packagingPod, pcsProductAdditional.ProductPackagingPod);
        pt.PcsAdditionalPackagingPod = packagingPod;
        var packagingTray = pt.PcsAdditionalPackagingTray;
        SetPropIfNotNull(ref packagingTray, pcsProductAdditional.ProductPackagingTray);
        pt.PcsAdditionalPackagingTray = packagingTray;
        var packagingFilm = pt.PcsAdditionalPackagingFilm;
        SetPropIfNotNull(ref packagingFilm, pcsProductAdditional.ProductPackagingFilm);
        pt.PcsAdditionalPackagingFilm = packagingFilm;
        var binNo = pt.PcsAdditionalBinNo;
        SetPropIfNotNull(ref binNo, pcsProductAdditional.ProductBinNo);
        pt.PcsAdditionalBinNo = binNo;
        var costPrice = pt.PcsAdditionalCostPrice;
        SetPropIfNotNull(ref costPrice, pcsProductAdditional.ProductCostPrice);
        pt.PcsAdditionalCostPrice = costPrice;
        var poZeroValue = pt.PcsAdditionalPOZeroValue;
        SetPropIfNotNull(ref poZeroValue, pcsProductAdditional.ProductPOZeroValue);
        pt.PcsAdditionalPOZeroValue = poZeroValue;
        var defaultLocationId = pt.PcsAdditionalDefaultLocationID;
        SetPropIfNotNull(ref defaultLocationId, pcsProductAdditional.ProductDefaultLocationID);
        pt.PcsAdditionalDefaultLocationID = defaultLocationId;
        var onCost = pt.PcsAdditionalOnCost;
        SetPropIfNotNull(ref onCost, pcsProductAdditional.ProductOnCost);
        pt.PcsAdditionalOnCost = onCost;
        // A null ProductPackPerBag keeps the default of 1. A stored 0 is a value, so it does
        // replace the 1.
        var packPerBag = pt.PcsAdditionalPackPerBag;
        SetPropIfNotNull(ref packPerBag, pcsProductAdditional.ProductPackPerBag);
        pt.PcsAdditionalPackPerBag = packPerBag;
        var atriaSync = pt.PcsAdditionalAtriaSync;
        SetPropIfNotNull(ref atriaSync, pcsProductAdditional.ProductAtriaSync);
        pt.PcsAdditionalAtriaSync = atriaSync;
        var printLabel = pt.PcsAdditionalPrintLabel;
        SetPropIfNotNull(ref printLabel, pcsProductAdditional.ProductPrintLabel);
        pt.PcsAdditionalPrintLabel = printLabel;
        var bagSize = pt.PcsAdditionalBagSize;
        SetPropIfNotNull(ref bagSize, pcsProductAdditional.ProductBagSize);
        pt.PcsAdditionalBagSize = bagSize;
        var aveWeight = pt.PcsAdditionalAveWeight;
        SetPropIfNotNull(ref aveWeight, pcsProductAdditional.ProductAveWeight);
        pt.PcsAdditionalAveWeight = aveWeight;
        var organic = pt.PcsAdditionalOrganic;
        SetPropIfNotNull(ref organic, pcsProductAdditional.ProductOrganic);
        pt.PcsAdditionalOrganic = organic;
        var priority = pt.PcsAdditionalPriority;
        SetPropIfNotNull(ref priority, pcsProductAdditional.ProductPriority);
        pt.PcsAdditionalPriority = priority;
        var starRating = pt.PcsAdditionalStarRating;
        SetPropIfNotNull(ref starRating, pcsProductAdditional.ProductStarRating);
        pt.PcsAdditionalStarRating = starRating;
        // The container flag defaults to false, so it is set only when ProductIsContainer has a
        // value.
        var isContainer = pt.PcsAdditionalIsContainer;
        SetPropIfNotNull(ref isContainer, pcsProductAdditional.ProductIsContainer);
        pt.PcsAdditionalIsContainer = isContainer;

        // The list built by ToList above is stored directly. The list object belongs to this
        // template, but the DbPcsProductExpiry objects in it are the same instances held by the
        // lookup.
        pt.PcsExpiries = pcsProductExpirys;

        #endregion

        // At this point every property holds either its template value or its initializer default,
        // and PcsExpiries is non-null and non-empty.
        return pt;
    }

    #region Private Helpers
    /// <summary>
    /// Overload for reference types such as string. It assigns only when val is non-null, so the
    /// caller's current value (usually the initializer default) survives a null source.
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T prop, T val) where T : class
    {
        if (val != null)
        {
            prop = val;
        }
    }
    /// <summary>
    /// Overload for a nullable target fed from a nullable source of the same type. A source without
    /// a value leaves prop unchanged, so a target that started null stays null.
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T? prop, T? val) where T : struct
    {
        if (val.HasValue)
        {
            prop = val.Value;           
        }
    }
    /// <summary>
    /// Overload for a non-nullable struct target. It unwraps val only when it has a value, so a
    /// missing source keeps the target's default instead of writing default(T).
    /// </summary>
    private static void SetPropIfNotNull<T>(ref T prop, T? val) where T : struct
    {
        if (val.HasValue)
        {
            prop = val.Value;
        }
    }
    #endregion
}
