/*
 * Turns one matched catalogue item (match.SyrelixProduct) and a PcsProductTemplate into PCS row
 * objects: a product row, an additional-details row and a list of expiry rows. The Create methods
 * return new objects, and the Update methods overwrite fields on objects the caller passes in and
 * return nothing, so saving them is up to the caller. Values come from three places: the catalogue
 * item (code, name, category, active and weight-based flags, purchase price, unit of measure, bin
 * location), the template (most settings), and fixed zeros, empty strings and nulls. Both product
 * methods pick the location ID the same way, falling back to a configured default. Every row is
 * keyed by the catalogue ItemCode, which is what ties the product, additional and expiry rows
 * together.
 */
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Valtatia.PcsService.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Builds <see cref="DbPcsProduct"/>, <see cref="DbPcsProductAdditional"/>, and
    /// <see cref="DbPcsProductExpiry"/> rows from <see cref="ProductMatch"/> data.
    /// </summary>
    public class PcsProductService : IPcsProductService
    {
        /// <summary>
        /// Returns a new product row for an item with no PCS row yet. The code, category and item
        /// name come from the catalogue, with ItemName used for both the plain and the retail-ready
        /// description, and the active and weight-based flags come from the item's own IsActive and
        /// IsWeightBased results. Nearly every other setting is copied from the template. Stock
        /// levels, weights, nutrition and the base, second and minimum prices start at zero. The
        /// EAN barcode is not assigned here, so it keeps whatever value a new DbPcsProduct starts
        /// with.
        /// </summary>
        public DbPcsProduct CreatePcsProduct(ProductMatch match, LowerCaseKeyDictionary<DbPcsProductLocation> locations,
            ProductConfig productConfig, PcsProductTemplate template, SqlConnection sqlConnection)
        {
            // Tare weight, the enter-pieces flag, the fixed, minimum and maximum weights and the
            // MSA grade are set only here. UpdatePcsProduct does not assign them, so an existing
            // row keeps its stored values for these fields.
            var pcsProduct = new DbPcsProduct
            {
                fldProductCode = match.SyrelixProduct.ItemCode,
                fldProductGeneralStatement = match.SyrelixProduct.Category,
                fldProductDescription = match.SyrelixProduct.ItemName,
                fldProductRetailReadyDescription = match.SyrelixProduct.ItemName,
                fldProductActive = match.SyrelixProduct.IsActive(),
                fldProductWeightBase = match.SyrelixProduct.IsWeightBased(),
                fldProductTareWeight = template.PcsProductTareWeight,
                fldProductEnterPieces = false,
                fldProductUseExpiry = true,
                fldProductFixWeight = 0m,
                fldProductMinWeight = 0m,
                fldProductMaxWeight = 0m,
                fldProductPickedTarget = template.PcsProductPickTarget,
                fldProductPickedTargetWeight = template.PcsProductPickTargetWeight,
                fldProductRetailReadyFixWeight = template.PcsProductRetailReadyFixWeight,
                fldProductPacked = template.PcsProductPacked,
                fldProductPackets = template.PcsProductPackets,
                fldProductHideReplenishment = template.PcsProductHideReplenishment,
                fldProductWarningDays = template.PcsProductWarningDays,
                fldProductExport = template.PcsProductProductExport,
                ProductIsSynch = template.PcsProductIsSync,
                fldProductMSAGrade = template.PcsProductMSAGrade,
                fldMSAGrillGradeID = template.PcsProductMSAGrillGradeID,
                fldMSACornGradeID = template.PcsProductMSACornGradeID,
                fldMSARoastGradeID = template.PcsProductMSARoastGradeID,
                fldMSAStirFryGradeID = template.PcsProductMSAStirFryGradeID,
                fldMSASlowCookGradeID = template.PcsProductMSASlowCookGradeID,
                fldMSAThinSliceGradeID = template.PcsProductMSAThinSliceGradeID,
                fldMSAYakinikuGradeID = template.PcsProductMSAYakinikuGradeID,
                fldMSAShabuShabuGradeID = template.PcsProductMSAShabuShabuGradeID,
                fldMSARoastCombiOvenGradeID = template.PcsProductMSARoastCombiOvenGradeID,
                fldMSASousVideDicedGradeID = template.PcsProductMSASousVideDicedGradeID,
                fldMSARoastCold2GradeID = template.PcsProductMSARoastCold2GradeID,
                fldMSARoastCold10GradeID = template.PcsProductMSARoastCold10GradeID,
            };
            // Stock level fields start at zero and the trigger is off. fldProductLevel and
            // fldProductLevelWeight are set only on creation, while the update path zeroes the min
            // and max levels again.
            pcsProduct.fldProductLevel = 0m;
            pcsProduct.fldProductMinLevel = 0m;
            pcsProduct.fldProductLevelWeight = 0m;
            pcsProduct.fldProductMaxLevel2 = 0m;
            pcsProduct.fldProductTriger = false;
            // The warning and print timestamps use local time from DateTime.Now, not UTC, and each
            // assignment reads the clock separately.
            pcsProduct.fldProductLastWarning = DateTime.Now;
            pcsProduct.fldProductLastPrint = DateTime.Now;
            pcsProduct.fldProductMinLevel2 = 0m;
            pcsProduct.fldProductMaxLevel = 0m;
            pcsProduct.fldProductLevelDays = template.PcsProductLevelDays;
            pcsProduct.fldProductLevelDays2 = template.PcsProductLevelDays2;
            pcsProduct.fldProductRetailReadyPackage = template.PcsProductRetailReadyPackage;
            pcsProduct.fldProductPiecesDependent = template.PcsProductPiecesDependant;
            // Hung style, and grade and package below, are copied from the template only on
            // creation. UpdatePcsProduct leaves them untouched.
            pcsProduct.fldProductHungStyle = template.PcsProductHungStyle;
            pcsProduct.fldProductTypeID = template.PcsProductTypeID;
            pcsProduct.fldSpecieCode = template.PcsProductSpeciesCode;
            pcsProduct.fldProductGrade = template.PcsProductGrade;
            pcsProduct.fldProductPackage = template.PcsProductPackage;
            pcsProduct.fldProductAccountingCode = template.PcsProductAccountingCode;
            pcsProduct.fldProductPicked = template.PcsProductPicked;
            pcsProduct.fldProductShelfSize = template.PcsProductShelfSize;
            pcsProduct.fldProductCounter = template.PcsProductCounter;
            // The customer code is cleared rather than taken from the template, and the update
            // path clears it the same way.
            pcsProduct.fldProductCustCode = string.Empty;
            pcsProduct.fldProductNonInventory = template.PcsProductNonInventory;
            pcsProduct.fldProductCategoryID = template.PcsProductCategoryID;
            pcsProduct.ProductLabel = template.PcsProductLabel;
            pcsProduct.ProductGLCode = template.PcsProductGLCode;
            // Nutrition figures are zeroed and the ingredient and allergen texts emptied.
            // UpdatePcsProduct does the same, so any nutrition data held on an existing row is
            // replaced on every update.
            pcsProduct.fldProductNutritionServes = 0m;
            pcsProduct.fldProductNutritionSize = 0m;
            pcsProduct.fldProductNutritionEnergy = 0m;
            pcsProduct.fldProductNutritionProtein = 0m;
            pcsProduct.fldProductNutritionFat = 0m;
            pcsProduct.fldProductNutritionCarbTotal = 0m;
            pcsProduct.fldProductNutritionSugars = 0m;
            pcsProduct.fldProductNutritionSodium = 0m;
            pcsProduct.fldProductNutritionPotassium = 0m;
            pcsProduct.fldProductNutritionIngredients = string.Empty;
            pcsProduct.fldProductNutritionAllergens = string.Empty;
            // The product value is the catalogue purchase unit price, copied unchanged, so a price
            // of 12.50 gives 12.50.
            pcsProduct.fldProductValue = match.SyrelixProduct.PurchaseUnitPrice;
            pcsProduct.fldProductNutritionFat = 0m;
            pcsProduct.fldProductNutritionFatTotal = 0m;
            pcsProduct.fldProductTax = template.PcsProductTaxable;
            pcsProduct.fldPriceRetailCost = 0m;
            // Retail price tiers 1 to 10 come from the template only on creation. UpdatePcsProduct
            // sets all ten to zero instead, so template prices reach only new rows.
            pcsProduct.fldPriceRetailPrice1 = template.PcsProductRetailPrice1;
            pcsProduct.fldPriceRetailPrice2 = template.PcsProductRetailPrice2;
            pcsProduct.fldPriceRetailPrice3 = template.PcsProductRetailPrice3;
            pcsProduct.fldPriceRetailPrice4 = template.PcsProductRetailPrice4;
            pcsProduct.fldPriceRetailPrice5 = template.PcsProductRetailPrice5;
            pcsProduct.fldPriceRetailPrice6 = template.PcsProductRetailPrice6;
            pcsProduct.fldPriceRetailPrice7 = template.PcsProductRetailPrice7;
            pcsProduct.fldPriceRetailPrice8 = template.PcsProductRetailPrice8;
            pcsProduct.fldPriceRetailPrice9 = template.PcsProductRetailPrice9;
            pcsProduct.fldPriceRetailPrice10 = template.PcsProductRetailPrice10;
            // The base, second and minimum selling prices start at zero and are not drawn from the
            // catalogue.
            pcsProduct.fldProductPrice = 0m;
            pcsProduct.ProductPrice2 = 0m;
            pcsProduct.ProductMinPrice = 0m;
            pcsProduct.fldProductCustom1 = template.PcsProductCustom1;
            pcsProduct.fldProductCustom2 = template.PcsProductCustom2;
            pcsProduct.fldProductCustom3 = template.PcsProductCustom3;
            pcsProduct.fldProductCustom4 = template.PcsProductCustom4;
            pcsProduct.fldProductCustom5 = template.PcsProductCustom5;
            pcsProduct.fldProductCustomText1 = template.PcsProductCustomText1;
            pcsProduct.fldProductCustomText2 = template.PcsProductCustomText2;
            // The POS colours start as null and the sort order as 0. The update path sets the sort
            // order to null instead, so the two paths leave different values in that column.
            pcsProduct.ProductPosForeColor = null;
            pcsProduct.ProductPosBackColor = null;
            pcsProduct.ProductPosSortOrder = 0;
            pcsProduct.PosAllowDiscount = template.PcsProductPosAllowDiscount;
            pcsProduct.IgnoreVariableMeasure = template.PcsProductPosIgnoreVariableMeasure;
            pcsProduct.fldProductValue = match.SyrelixProduct.PurchaseUnitPrice;
            pcsProduct.fldModifiedDate = DateTime.Now;
            // The catalogue bin location is the lookup key. If locations has an entry for it, that
            // entry's ID is used: a bin "A1" mapped to a location whose fldProductLocationID is 7
            // gives 7. If no entry matches, productConfig.DefaultProductLocation is used, so this
            // field always receives a value.
            pcsProduct.fldProductLocationID = locations.TryGetValue(match.SyrelixProduct.BinLocation, out var loc)
                ? loc.fldProductLocationID
                : productConfig.DefaultProductLocation;
            // The row is handed back as built. Nothing in this method stores it.
            return pcsProduct;
        }

        /// <summary>
        /// Builds the additional-details row that accompanies a new product. It is keyed by the
        /// same ItemCode as the product row, so the two line up by ProductCode. Apart from that
        /// code, the order type (taken from the catalogue unit of measure), the timestamps and a
        /// cost price of zero, every value is copied from the template.
        /// </summary>
        public DbPcsProductAdditional CreatePcsProductAdditional(ProductMatch match, PcsProductTemplate template)
        {
            // ProductLogDateTime and ProductCreated each read DateTime.Now separately, so they can
            // differ by a few ticks. ProductDefaultLocationID comes from the template here. It
            // does not come from the bin-location lookup used for the product row.
            return new DbPcsProductAdditional
            {
                ProductLogDateTime = DateTime.Now,
                ProductCode = match.SyrelixProduct.ItemCode,
                FreightCost = template.PcsAdditionalFreightCost,
                ProductAdditionalLabelName1 = template.PcsAdditionalLabelName1,
                ProductAdditionalLabelName2 = template.PcsAdditionalLabelName2,
                ProductCoOLPercentage = template.PcsAdditionalCoOLPercentage,
                ProductCoOLDescription = template.PcsAdditionalCoOLDescription,
                ProductCoOLLogo = template.PcsAdditionalCoOLLogo,
                VehicleID = template.PcsAdditionalVehicleID,
                ProductWastePercentage = template.PcsAdditionalWastePercentage,
                ProductPurchaseGLCode = template.PcsAdditionalPurchaseGLCode,
                ProductPurchaseWB = template.PcsAdditionalPurchaseWeightBased,
                ProductEnableSelection = template.PcsAdditionalEnableSelection,
                ProductOrderType = match.SyrelixProduct.UnitOfMeasure,
                ProductTraceble = template.PcsAdditionalTraceable,
                ProductPackagingPod = template.PcsAdditionalPackagingPod,
                ProductPackagingTray = template.PcsAdditionalPackagingTray,
                ProductPackagingFilm = template.PcsAdditionalPackagingFilm,
                ProductCostPrice = 0m,
                ProductPOZeroValue = template.PcsAdditionalPOZeroValue,
                ProductDefaultLocationID = template.PcsAdditionalDefaultLocationID,
                ProductOnCost = template.PcsAdditionalOnCost,
                ProductPackPerBag = template.PcsAdditionalPackPerBag,
                ProductAtriaSync = template.PcsAdditionalAtriaSync,
                ProductPrintLabel = template.PcsAdditionalPrintLabel,
                ProductBagSize = template.PcsAdditionalBagSize,
                ProductAveWeight = template.PcsAdditionalAveWeight,
                ProductOrganic = template.PcsAdditionalOrganic,
                ProductBinNo = template.PcsAdditionalBinNo,
                ProductPriority = template.PcsAdditionalPriority,
                ProductStarRating = template.PcsAdditionalStarRating,
                ProductIsContainer = template.PcsAdditionalIsContainer,
                ProductCreated = DateTime.Now,
            };
        }

        /// <summary>
        /// Produces one expiry row per template expiry, in the template's order. Each row is
        /// stamped with the catalogue item code, and its freshness, package code and best-before
        /// offset are copied as they are. A template with two expiries, for packages P1 and P2,
        /// yields two rows that share the item code. An empty template list gives an empty list,
        /// not null.
        /// </summary>
        public List<DbPcsProductExpiry> CreatePcsExpiries(ProductMatch match, PcsProductTemplate template)
        {
            var pcsExpiries = new List<DbPcsProductExpiry>();
            // template.PcsExpiries must not be null, because a foreach over a null collection
            // throws NullReferenceException.
            foreach (var template_expiry in template.PcsExpiries)
            {
                var pcsExpiry = new DbPcsProductExpiry
                {
                    fldProductCode = match.SyrelixProduct.ItemCode,
                    fldProductFresh = template_expiry.fldProductFresh,
                    fldPackageCode = template_expiry.fldPackageCode,
                    fldProductBestBeforeOffset = template_expiry.fldProductBestBeforeOffset,
                };
                pcsExpiries.Add(pcsExpiry);
            }
            return pcsExpiries;
        }

        /// <summary>
        /// Overwrites an existing product row in place with current catalogue data and template
        /// settings, and leaves persisting it to the caller. Fields this method does not assign
        /// keep their stored values. These include the tare weight, the fixed, minimum and maximum
        /// weights, the MSA grade, the stock level and level weight, hung style, grade and package.
        /// </summary>
        public void UpdatePcsProduct(ProductMatch match, LowerCaseKeyDictionary<DbPcsProductLocation> locations,
            ProductConfig productConfig, PcsProductTemplate template, DbPcsProduct pcsProduct)
        {
            pcsProduct.fldProductCode = match.SyrelixProduct.ItemCode;
            // The EAN barcode is read from match.PcsProduct, not from the catalogue, so the match
            // must carry a PCS product or this line throws. When pcsProduct is that same object,
            // the barcode stays exactly as stored.
            pcsProduct.fldProductEANBarcode = match.PcsProduct.fldProductEANBarcode;
            pcsProduct.fldProductGeneralStatement = match.SyrelixProduct.Category;
            pcsProduct.fldProductDescription = match.SyrelixProduct.ItemName;
            pcsProduct.fldProductRetailReadyDescription = match.SyrelixProduct.ItemName;
            pcsProduct.fldProductActive = match.SyrelixProduct.IsActive();
            pcsProduct.fldProductWeightBase = match.SyrelixProduct.IsWeightBased();
            // Expiry use is switched on for every updated product, as it is on creation.
            pcsProduct.fldProductUseExpiry = true;
            pcsProduct.fldProductPickedTarget = template.PcsProductPickTarget;
            pcsProduct.fldProductPickedTargetWeight = template.PcsProductPickTargetWeight;
            pcsProduct.fldProductRetailReadyFixWeight = template.PcsProductRetailReadyFixWeight;
            pcsProduct.fldProductPacked = template.PcsProductPacked;
            pcsProduct.fldProductPackets = template.PcsProductPackets;
            pcsProduct.fldProductHideReplenishment = template.PcsProductHideReplenishment;
            pcsProduct.fldProductWarningDays = template.PcsProductWarningDays;
            pcsProduct.fldProductExport = template.PcsProductProductExport;
            pcsProduct.ProductIsSynch = template.PcsProductIsSync;
            pcsProduct.fldMSAGrillGradeID = template.PcsProductMSAGrillGradeID;
            pcsProduct.fldMSACornGradeID = template.PcsProductMSACornGradeID;
            pcsProduct.fldMSARoastGradeID = template.PcsProductMSARoastGradeID;
            pcsProduct.fldMSAStirFryGradeID = template.PcsProductMSAStirFryGradeID;
            pcsProduct.fldMSASlowCookGradeID = template.PcsProductMSASlowCookGradeID;
            pcsProduct.fldMSAThinSliceGradeID = template.PcsProductMSAThinSliceGradeID;
            pcsProduct.fldMSAYakinikuGradeID = template.PcsProductMSAYakinikuGradeID;
            pcsProduct.fldMSAShabuShabuGradeID = template.PcsProductMSAShabuShabuGradeID;
            pcsProduct.fldMSARoastCombiOvenGradeID = template.PcsProductMSARoastCombiOvenGradeID;
            pcsProduct.fldMSASousVideDicedGradeID = template.PcsProductMSASousVideDicedGradeID;
            pcsProduct.fldMSARoastCold2GradeID = template.PcsProductMSARoastCold2GradeID;
            pcsProduct.fldMSARoastCold10GradeID = template.PcsProductMSARoastCold10GradeID;
            // The minimum and maximum levels are reset to zero and the trigger turned off on every
            // update, whatever values were on the row.
            pcsProduct.fldProductMinLevel = 0m;
            pcsProduct.fldProductMaxLevel2 = 0m;
            pcsProduct.fldProductTriger = false;
            // Both timestamps move to the current local time on each update.
            pcsProduct.fldProductLastWarning = DateTime.Now;
            pcsProduct.fldProductLastPrint = DateTime.Now;
            pcsProduct.fldProductMinLevel2 = 0m;
            pcsProduct.fldProductMaxLevel = 0m;
            pcsProduct.fldProductLevelDays = template.PcsProductLevelDays;
            pcsProduct.fldProductLevelDays2 = template.PcsProductLevelDays2;
            pcsProduct.fldProductRetailReadyPackage = template.PcsProductRetailReadyPackage;
            pcsProduct.fldProductPiecesDependent = template.PcsProductPiecesDependant;
            pcsProduct.fldProductTypeID = template.PcsProductTypeID;
            pcsProduct.fldSpecieCode = template.PcsProductSpeciesCode;
            pcsProduct.fldProductAccountingCode = template.PcsProductAccountingCode;
            pcsProduct.fldProductPicked = template.PcsProductPicked;
            pcsProduct.fldProductShelfSize = template.PcsProductShelfSize;
            pcsProduct.fldProductCounter = template.PcsProductCounter;
            // The customer code is cleared again, so a code set directly on the row does not
            // survive an update.
            pcsProduct.fldProductCustCode = string.Empty;
            pcsProduct.fldProductNonInventory = template.PcsProductNonInventory;
            pcsProduct.fldProductCategoryID = template.PcsProductCategoryID;
            pcsProduct.ProductLabel = template.PcsProductLabel;
            pcsProduct.ProductGLCode = template.PcsProductGLCode;
            // Nutrition values are reset to zero and empty text on every update, matching the
            // values a new row gets.
            pcsProduct.fldProductNutritionServes = 0m;
            pcsProduct.fldProductNutritionSize = 0m;
            pcsProduct.fldProductNutritionEnergy = 0m;
            pcsProduct.fldProductNutritionProtein = 0m;
            pcsProduct.fldProductNutritionFat = 0m;
            pcsProduct.fldProductNutritionCarbTotal = 0m;
            pcsProduct.fldProductNutritionSugars = 0m;
            pcsProduct.fldProductNutritionSodium = 0m;
            pcsProduct.fldProductNutritionPotassium = 0m;
            pcsProduct.fldProductNutritionIngredients = string.Empty;
            pcsProduct.fldProductNutritionAllergens = string.Empty;
            pcsProduct.fldProductNutritionFat = 0m;
            pcsProduct.fldProductNutritionFatTotal = 0m;
            pcsProduct.fldProductTax = template.PcsProductTaxable;
            pcsProduct.fldPriceRetailCost = 0m;
            // All ten retail price tiers are zeroed on every update, so a price set directly on
            // the row is lost when the product is refreshed.
            pcsProduct.fldPriceRetailPrice1 = 0m;
            pcsProduct.fldPriceRetailPrice2 = 0m;
            pcsProduct.fldPriceRetailPrice3 = 0m;
            pcsProduct.fldPriceRetailPrice4 = 0m;
            pcsProduct.fldPriceRetailPrice5 = 0m;
            pcsProduct.fldPriceRetailPrice6 = 0m;
            pcsProduct.fldPriceRetailPrice7 = 0m;
            pcsProduct.fldPriceRetailPrice8 = 0m;
            pcsProduct.fldPriceRetailPrice9 = 0m;
            pcsProduct.fldPriceRetailPrice10 = 0m;
            // The base, second and minimum prices are zeroed as well.
            pcsProduct.fldProductPrice = 0m;
            pcsProduct.ProductPrice2 = 0m;
            pcsProduct.ProductMinPrice = 0m;
            // The product value is refreshed from the catalogue purchase price each time, so it
            // follows price changes in the catalogue.
            pcsProduct.fldProductValue = match.SyrelixProduct.PurchaseUnitPrice;
            pcsProduct.fldProductCustom1 = template.PcsProductCustom1;
            pcsProduct.fldProductCustom2 = template.PcsProductCustom2;
            pcsProduct.fldProductCustom3 = template.PcsProductCustom3;
            pcsProduct.fldProductCustom4 = template.PcsProductCustom4;
            pcsProduct.fldProductCustom5 = template.PcsProductCustom5;
            pcsProduct.fldProductCustomText1 = template.PcsProductCustomText1;
            pcsProduct.fldProductCustomText2 = template.PcsProductCustomText2;
            pcsProduct.ProductPosForeColor = null;
            pcsProduct.ProductPosBackColor = null;
            // The sort order becomes null here, whereas creation sets it to 0.
            pcsProduct.ProductPosSortOrder = null;
            pcsProduct.PosAllowDiscount = template.PcsProductPosAllowDiscount;
            pcsProduct.IgnoreVariableMeasure = template.PcsProductPosIgnoreVariableMeasure;
            // This is the same bin-location lookup as on creation. If the item's bin no longer
            // maps to a location, the configured default replaces whatever ID the row held.
            pcsProduct.fldProductLocationID = locations.TryGetValue(match.SyrelixProduct.BinLocation, out var loc)
                ? loc.fldProductLocationID
                : productConfig.DefaultProductLocation;
            // The modified date is stamped last, after all other fields, using local time.
            pcsProduct.fldModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Refreshes the additional row in place from the template and catalogue.
        /// ProductDefaultLocationID is not assigned here, so the stored value stays. The log
        /// timestamp is set to the current local time, and the created timestamp keeps its stored value.
        /// </summary>
        public void UpdatePcsProductAdditional(ProductMatch match, PcsProductTemplate template, DbPcsProductAdditional pcsProductAdditional)
        {
            pcsProductAdditional.ProductLogDateTime = DateTime.Now;
            pcsProductAdditional.ProductCode = match.SyrelixProduct.ItemCode;
            pcsProductAdditional.FreightCost = template.PcsAdditionalFreightCost;
            pcsProductAdditional.ProductAdditionalLabelName1 = template.PcsAdditionalLabelName1;
            pcsProductAdditional.ProductAdditionalLabelName2 = template.PcsAdditionalLabelName2;
            pcsProductAdditional.ProductCoOLPercentage = template.PcsAdditionalCoOLPercentage;
            pcsProductAdditional.ProductCoOLDescription = template.PcsAdditionalCoOLDescription;
            pcsProductAdditional.ProductCoOLLogo = template.PcsAdditionalCoOLLogo;
            pcsProductAdditional.VehicleID = template.PcsAdditionalVehicleID;
            pcsProductAdditional.ProductWastePercentage = template.PcsAdditionalWastePercentage;
            pcsProductAdditional.ProductPurchaseGLCode = template.PcsAdditionalPurchaseGLCode;
            pcsProductAdditional.ProductPurchaseWB = template.PcsAdditionalPurchaseWeightBased;
            pcsProductAdditional.ProductEnableSelection = template.PcsAdditionalEnableSelection;
            // The order type is refreshed from the catalogue unit of measure, the only value here
            // besides the item code that does not come from the template.
            pcsProductAdditional.ProductOrderType = match.SyrelixProduct.UnitOfMeasure;
            pcsProductAdditional.ProductTraceble = template.PcsAdditionalTraceable;
            pcsProductAdditional.ProductPackagingPod = template.PcsAdditionalPackagingPod;
            pcsProductAdditional.ProductPackagingTray = template.PcsAdditionalPackagingTray;
            pcsProductAdditional.ProductPackagingFilm = template.PcsAdditionalPackagingFilm;
            // The bin number is taken from the template. It is unrelated to the catalogue bin
            // location that UpdatePcsProduct uses for the location ID.
            pcsProductAdditional.ProductBinNo = template.PcsAdditionalBinNo;
            // The cost price is reset to zero on every update, as on creation.
            pcsProductAdditional.ProductCostPrice = 0m;
            pcsProductAdditional.ProductPOZeroValue = template.PcsAdditionalPOZeroValue;
            pcsProductAdditional.ProductOnCost = template.PcsAdditionalOnCost;
            pcsProductAdditional.ProductPackPerBag = template.PcsAdditionalPackPerBag;
            pcsProductAdditional.ProductAtriaSync = template.PcsAdditionalAtriaSync;
            pcsProductAdditional.ProductPrintLabel = template.PcsAdditionalPrintLabel;
            pcsProductAdditional.ProductBagSize = template.PcsAdditionalBagSize;
            pcsProductAdditional.ProductAveWeight = template.PcsAdditionalAveWeight;
            pcsProductAdditional.ProductOrganic = template.PcsAdditionalOrganic;
            pcsProductAdditional.ProductPriority = template.PcsAdditionalPriority;
            pcsProductAdditional.ProductStarRating = template.PcsAdditionalStarRating;
            pcsProductAdditional.ProductIsContainer = template.PcsAdditionalIsContainer;
        }

        /// <summary>
        /// Walks the given expiry rows in place and returns nothing. The template is not read, so
        /// the number of rows stays as passed in and nothing is added or removed to match the
        /// template's expiries. An empty list leaves nothing to do.
        /// </summary>
        public void UpdatePcsExpiries(ProductMatch match, PcsProductTemplate template, List<DbPcsProductExpiry> expiries)
        {
            foreach (var expiry in expiries)
            {
                // Each row takes the catalogue item code, the same key UpdatePcsProduct writes to
                // the product row, so the expiries stay tied to that product.
                expiry.fldProductCode = match.SyrelixProduct.ItemCode;
                expiry.fldProductFresh = expiry.fldProductFresh;
                expiry.fldPackageCode = expiry.fldPackageCode;
                expiry.fldProductBestBeforeOffset = expiry.fldProductBestBeforeOffset;
            }
        }
    }
}
