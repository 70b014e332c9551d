/*
 * Builds and refreshes the PCS database records for one product from two sources: the matched
 * catalogue item (match.GarronorProduct) and a PcsProductTemplate. The catalogue item supplies the
 * product code, names, category, active flag, weight basis and purchase cost, and the template
 * supplies most of the remaining settings. The create methods return new objects for the product
 * row, its additional row and one expiry row per template expiry. The update methods overwrite the
 * fields of objects the caller passes in. None of the shown methods reads or writes the database,
 * so saving the results is left to the caller. The create and update paths for each row set
 * largely the same fields in the same way, so a change to one mapping usually needs the same
 * change on the other path.
 */
namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
    using Valtatia.PcsServicePlugins.Garronor.Lookups;
    using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

    /// <summary>
    /// Holds no fields, so each result depends only on the arguments passed in and on the clock
    /// read through DateTime.Now, which gives local time.
    /// </summary>
    public class PcsProductService : IPcsProductService
    {
        /// <summary>
        /// Builds a new product object in memory from the catalogue item and the template. The
        /// product code is the catalogue ItemCode, and both descriptions are the item name. Weight
        /// limits, stock levels and all nutrition values start at zero. The weight-base flag is
        /// true only when UnitOfMeasure equals "KG" ignoring case, so "kg" or "Kg" gives true and
        /// "EA" gives false. A null UnitOfMeasure throws a NullReferenceException, because Equals
        /// is called on it.
        /// </summary>
        public DbPcsProduct CreatePcsProduct(ProductMatch match, PcsProductTemplate template, SqlConnection sqlConnection)
        {
            // The object is only built here and is not inserted, whatever the variable name says.
            // The initializer reads DateTime.Now separately for the last warning, last print and
            // modified dates, so those three values can differ by a few ticks. Template values are
            // copied as they are, with no range or null checks, so whatever the template holds
            // ends up on the row.
            var insertedPcsProduct = new DbPcsProduct
            {
                fldProductCode = match.GarronorProduct.ItemCode,
                fldProductGeneralStatement = match.GarronorProduct.Category,
                fldProductDescription = match.GarronorProduct.ItemName,
                fldProductRetailReadyDescription = match.GarronorProduct.ItemName,
                fldProductActive = match.GarronorProduct.IsActive(),
                fldProductWeightBase = match.GarronorProduct.UnitOfMeasure.Equals("KG", StringComparison.OrdinalIgnoreCase),
                fldProductTareWeight = template.PcsProductTareWeight,
                fldProductEnterPieces = false,
                fldProductUseExpiry = true,
                fldProductFixWeight = 0,
                fldProductMinWeight = 0,
                fldProductMaxWeight = 0,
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
                fldProductLevel = 0,
                fldProductMinLevel = 0,
                fldProductLevelWeight = 0,
                fldProductMaxLevel2 = 0,
                fldProductTriger = false,
                fldProductLastWarning = DateTime.Now,
                fldProductLastPrint = DateTime.Now,
                fldProductMinLevel2 = 0,
                fldProductMaxLevel = 0,
                fldProductLevelDays = template.PcsProductLevelDays,
                fldProductLevelDays2 = template.PcsProductLevelDays2,
                fldProductRetailReadyPackage = template.PcsProductRetailReadyPackage,
                fldProductPiecesDependent = template.PcsProductPiecesDependant,
                fldProductHungStyle = template.PcsProductHungStyle,
                fldProductTypeID = template.PcsProductTypeID,
                fldSpecieCode = template.PcsProductSpeciesCode,
                fldProductGrade = template.PcsProductGrade,
                fldProductPackage = template.PcsProductPackage,
                fldProductAccountingCode = template.PcsProductAccountingCode,
                fldProductPicked = template.PcsProductPicked,
                fldProductShelfSize = template.PcsProductShelfSize,
                fldProductCounter = template.PcsProductCounter,
                fldProductLocationID = template.PcsProductLocationID,
                fldProductCustCode = string.Empty, // Hard coded
                fldProductNonInventory = template.PcsProductNonInventory,
                fldProductCategoryID = template.PcsProductCategoryID,
                ProductLabel = template.PcsProductLabel,
                ProductGLCode = template.PcsProductGLCode,
                fldProductNutritionServes = 0,
                fldProductNutritionSize = 0,
                fldProductNutritionEnergy = 0,
                fldProductNutritionProtein = 0,
                fldProductNutritionFat = 0,
                fldProductNutritionCarbTotal = 0,
                fldProductNutritionSugars = 0,
                fldProductNutritionSodium = 0,
                fldProductNutritionPotassium = 0,
                fldProductNutritionIngredients = string.Empty, // Hard coded
                fldProductNutritionAllergens = string.Empty, // Hard coded
                fldProductNutritionFatTotal = 0,
                fldProductTax = template.PcsProductTaxable,
                fldPriceRetailCost = match.GarronorProduct.PurchaseUnitPrice,
                fldPriceRetailPrice1 = template.PcsProductRetailPrice1,
                fldPriceRetailPrice2 = template.PcsProductRetailPrice2,
                fldPriceRetailPrice3 = template.PcsProductRetailPrice3,
                fldPriceRetailPrice4 = template.PcsProductRetailPrice4,
                fldPriceRetailPrice5 = template.PcsProductRetailPrice5,
                fldPriceRetailPrice6 = template.PcsProductRetailPrice6,
                fldPriceRetailPrice7 = template.PcsProductRetailPrice7,
                fldPriceRetailPrice8 = template.PcsProductRetailPrice8,
                fldPriceRetailPrice9 = template.PcsProductRetailPrice9,
                fldPriceRetailPrice10 = template.PcsProductRetailPrice10,
                fldProductPrice = template.PcsProductPrice,
                ProductPrice2 = template.PcsProductPrice2,
                ProductMinPrice = template.PcsProductMinPrice,
                fldProductCustom1 = template.PcsProductCustom1,
                fldProductCustom2 = template.PcsProductCustom2,
                fldProductCustom3 = template.PcsProductCustom3,
                fldProductCustom4 = template.PcsProductCustom4,
                fldProductCustom5 = template.PcsProductCustom5,
                fldProductCustomText1 = template.PcsProductCustomText1,
                fldProductCustomText2 = template.PcsProductCustomText2,
                ProductPosForeColor = null, // hard coded
                ProductPosBackColor = null, // hard coded
                ProductPosSortOrder = 0,
                PosAllowDiscount = template.PcsProductPosAllowDiscount,
                IgnoreVariableMeasure = template.PcsProductPosIgnoreVariableMeasure,
                fldModifiedDate = DateTime.Now,
            };

            // The same instance is returned to the caller, who must add it to a context or
            // otherwise store it before it exists in the database.
            return insertedPcsProduct;
        }

        /// <summary>
        /// Builds the additional row that goes with a product. It is tied to the product only
        /// through ProductCode, which is set to the catalogue ItemCode, so it must match the code
        /// given to the product row. Apart from the two timestamps, every other value comes from
        /// the template.
        /// </summary>
        public DbPcsProductAdditional CreatePcsProductAdditional(ProductMatch match, PcsProductTemplate template)
        {
            // ProductLogDateTime and ProductCreated each read DateTime.Now on their own, so they
            // can differ slightly. ProductCreated is set only here and is left alone by the update
            // path.
            return new DbPcsProductAdditional
            {
                ProductLogDateTime = DateTime.Now,
                ProductCode = match.GarronorProduct.ItemCode,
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
                ProductOrderType = template.PcsAdditionalOrderType,
                ProductTraceble = template.PcsAdditionalTraceable,
                ProductPackagingPod = template.PcsAdditionalPackagingPod,
                ProductPackagingTray = template.PcsAdditionalPackagingTray,
                ProductPackagingFilm = template.PcsAdditionalPackagingFilm,
                ProductBinNo = template.PcsAdditionalBinNo,
                ProductCostPrice = template.PcsAdditionalCostPrice,
                ProductPOZeroValue = template.PcsAdditionalPOZeroValue,
                ProductDefaultLocationID = template.PcsAdditionalDefaultLocationID,
                ProductOnCost = template.PcsAdditionalOnCost,
                ProductPackPerBag = template.PcsAdditionalPackPerBag,
                ProductAtriaSync = template.PcsAdditionalAtriaSync,
                ProductPrintLabel = template.PcsAdditionalPrintLabel,
                ProductBagSize = template.PcsAdditionalBagSize,
                ProductAveWeight = template.PcsAdditionalAveWeight,
                ProductOrganic = template.PcsAdditionalOrganic,
                ProductPriority = template.PcsAdditionalPriority,
                ProductStarRating = template.PcsAdditionalStarRating,
                ProductIsContainer = template.PcsAdditionalIsContainer,
                ProductCreated = DateTime.Now,
            };
        }

        /// <summary>
        /// Makes one expiry row for each expiry in the template, in the template's order. Each row
        /// takes the catalogue ItemCode and copies the freshness, package code and best-before
        /// offset from its template entry. For example, a template with two expiries for different
        /// package codes gives two rows, both carrying the same item code. An empty template list
        /// gives an empty list, and a null PcsExpiries throws when the foreach starts.
        /// </summary>
        public List<DbPcsProductExpiry> CreatePcsExpiries(ProductMatch match, PcsProductTemplate template)
        {
            // A new list is created on every call, so callers never share the list with the
            // template.
            List<DbPcsProductExpiry> insertedPcsExpiries = new List<DbPcsProductExpiry>();

            foreach (var expiry in template.PcsExpiries)
            {
                // A new object is made for each template entry rather than reusing the template
                // objects, so later changes to the returned rows do not reach the template.
                var insertedPcsExpiry = new DbPcsProductExpiry
                {
                    fldProductCode = match.GarronorProduct.ItemCode,
                    fldProductFresh = expiry.fldProductFresh,
                    fldPackageCode = expiry.fldPackageCode,
                    fldProductBestBeforeOffset = expiry.fldProductBestBeforeOffset,
                };

                // The add keeps the template order, and duplicate template entries give duplicate
                // rows.
                insertedPcsExpiries.Add(insertedPcsExpiry);
            }

            // The list is returned unsaved; the caller has to insert each row.
            return insertedPcsExpiries;
        }

        /// <summary>
        /// Overwrites an existing product object in place and returns nothing. The caller has to
        /// save the changes. It writes almost the same values as CreatePcsProduct, with two
        /// differences: it also sets the EAN barcode, and it sets the POS sort order to null where
        /// create writes 0. Stock levels, the trigger flag and the nutrition values are reset again
        /// on every update, so any values already held on the row for those fields are replaced.
        /// </summary>
        public void UpdatePcsProduct(ProductMatch match, PcsProductTemplate template, DbPcsProduct pcsProduct)
        {
            // The code is taken from the catalogue item again, so the row follows the catalogue
            // code of the match.
            pcsProduct.fldProductCode = match.GarronorProduct.ItemCode;
            // The barcode comes from the PCS product already recorded in the match, not from the
            // catalogue. When pcsProduct and match.PcsProduct are the same object, this keeps the
            // current barcode. The create path does not set this field at all.
            pcsProduct.fldProductEANBarcode = match.PcsProduct.fldProductEANBarcode;
            pcsProduct.fldProductGeneralStatement = match.GarronorProduct.Category;
            pcsProduct.fldProductDescription = match.GarronorProduct.ItemName;
            pcsProduct.fldProductRetailReadyDescription = match.GarronorProduct.ItemName;
            // The active flag follows the catalogue item each time, so an item that IsActive
            // reports as inactive is switched off here too.
            pcsProduct.fldProductActive = match.GarronorProduct.IsActive();
            // As on create, the weight basis is worked out from the catalogue unit of measure
            // ("KG" in any case counts as weight based, and anything else does not), so the two
            // paths set the same value for the same item.
            pcsProduct.fldProductWeightBase = match.GarronorProduct.UnitOfMeasure.Equals("KG", StringComparison.OrdinalIgnoreCase);
            // From here on, most settings are copied from the template, so editing a template
            // changes every product updated with it on the next run.
            pcsProduct.fldProductTareWeight = template.PcsProductTareWeight;
            pcsProduct.fldProductEnterPieces = false;
            pcsProduct.fldProductUseExpiry = true;
            // The fixed, minimum and maximum weights are set to zero on every update, just as on
            // create.
            pcsProduct.fldProductFixWeight = 0;
            pcsProduct.fldProductMinWeight = 0;
            pcsProduct.fldProductMaxWeight = 0;
            pcsProduct.fldProductPickedTarget = template.PcsProductPickTarget;
            pcsProduct.fldProductPickedTargetWeight = template.PcsProductPickTargetWeight;
            pcsProduct.fldProductRetailReadyFixWeight = template.PcsProductRetailReadyFixWeight;
            pcsProduct.fldProductPacked = template.PcsProductPacked;
            pcsProduct.fldProductPackets = template.PcsProductPackets;
            pcsProduct.fldProductHideReplenishment = template.PcsProductHideReplenishment;
            pcsProduct.fldProductWarningDays = template.PcsProductWarningDays;
            pcsProduct.fldProductExport = template.PcsProductProductExport;
            pcsProduct.ProductIsSynch = template.PcsProductIsSync;
            pcsProduct.fldProductMSAGrade = template.PcsProductMSAGrade;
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
            // The stock levels, the weight level and the trigger flag are reset to zero or false
            // on every update, matching a freshly created row.
            pcsProduct.fldProductLevel = 0;
            pcsProduct.fldProductMinLevel = 0;
            pcsProduct.fldProductLevelWeight = 0;
            pcsProduct.fldProductMaxLevel2 = 0;
            pcsProduct.fldProductTriger = false;
            // The last warning and last print times are set to the moment of the update, so each
            // update looks like a fresh warning and print time.
            pcsProduct.fldProductLastWarning = DateTime.Now;
            pcsProduct.fldProductLastPrint = DateTime.Now;
            pcsProduct.fldProductMinLevel2 = 0;
            pcsProduct.fldProductMaxLevel = 0;
            // The two level-days values come from the template, while the related level counts
            // above are always zero.
            pcsProduct.fldProductLevelDays = template.PcsProductLevelDays;
            pcsProduct.fldProductLevelDays2 = template.PcsProductLevelDays2;
            pcsProduct.fldProductRetailReadyPackage = template.PcsProductRetailReadyPackage;
            pcsProduct.fldProductPiecesDependent = template.PcsProductPiecesDependant;
            pcsProduct.fldProductHungStyle = template.PcsProductHungStyle;
            pcsProduct.fldProductTypeID = template.PcsProductTypeID;
            pcsProduct.fldSpecieCode = template.PcsProductSpeciesCode;
            pcsProduct.fldProductGrade = template.PcsProductGrade;
            pcsProduct.fldProductPackage = template.PcsProductPackage;
            pcsProduct.fldProductAccountingCode = template.PcsProductAccountingCode;
            pcsProduct.fldProductPicked = template.PcsProductPicked;
            pcsProduct.fldProductShelfSize = template.PcsProductShelfSize;
            pcsProduct.fldProductCounter = template.PcsProductCounter;
            // Both the location and the category are taken from template IDs, with no lookup or
            // check here.
            pcsProduct.fldProductLocationID = template.PcsProductLocationID;
            pcsProduct.fldProductCustCode = string.Empty; // Hard coded
            pcsProduct.fldProductNonInventory = template.PcsProductNonInventory;
            pcsProduct.fldProductCategoryID = template.PcsProductCategoryID;
            pcsProduct.ProductLabel = template.PcsProductLabel;
            pcsProduct.ProductGLCode = template.PcsProductGLCode;
            // All nutrition values are set to zero and the text fields to empty on every update,
            // as on create.
            pcsProduct.fldProductNutritionServes = 0;
            pcsProduct.fldProductNutritionSize = 0;
            pcsProduct.fldProductNutritionEnergy = 0;
            pcsProduct.fldProductNutritionProtein = 0;
            pcsProduct.fldProductNutritionFat = 0;
            pcsProduct.fldProductNutritionCarbTotal = 0;
            pcsProduct.fldProductNutritionSugars = 0;
            pcsProduct.fldProductNutritionSodium = 0;
            pcsProduct.fldProductNutritionPotassium = 0;
            pcsProduct.fldProductNutritionIngredients = string.Empty; // Hard coded
            pcsProduct.fldProductNutritionAllergens = string.Empty; // Hard coded
            pcsProduct.fldProductNutritionFat = 0;
            pcsProduct.fldProductNutritionFatTotal = 0;
            // The tax flag comes from the template, not from the catalogue item.
            pcsProduct.fldProductTax = template.PcsProductTaxable;
            // The retail cost is the only price taken from the catalogue item. It follows
            // PurchaseUnitPrice on each update, while the ten retail prices and the product prices
            // below come from the template.
            pcsProduct.fldPriceRetailCost = match.GarronorProduct.PurchaseUnitPrice;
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
            pcsProduct.fldProductPrice = template.PcsProductPrice;
            pcsProduct.ProductPrice2 = template.PcsProductPrice2;
            pcsProduct.ProductMinPrice = template.PcsProductMinPrice;
            // The five custom values and the two custom texts are copied straight from the
            // template, replacing whatever the row held.
            pcsProduct.fldProductCustom1 = template.PcsProductCustom1;
            pcsProduct.fldProductCustom2 = template.PcsProductCustom2;
            pcsProduct.fldProductCustom3 = template.PcsProductCustom3;
            pcsProduct.fldProductCustom4 = template.PcsProductCustom4;
            pcsProduct.fldProductCustom5 = template.PcsProductCustom5;
            pcsProduct.fldProductCustomText1 = template.PcsProductCustomText1;
            pcsProduct.fldProductCustomText2 = template.PcsProductCustomText2;
            // Both POS colours are set to null and the sort order to null. The create path writes
            // 0 for the sort order instead.
            pcsProduct.ProductPosForeColor = null; // hard coded
            pcsProduct.ProductPosBackColor = null; // hard coded
            pcsProduct.ProductPosSortOrder = null;
            pcsProduct.PosAllowDiscount = template.PcsProductPosAllowDiscount;
            pcsProduct.IgnoreVariableMeasure = template.PcsProductPosIgnoreVariableMeasure;
            // The modified date is set on every call, even when none of the copied values changed.
            pcsProduct.fldModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Overwrites an existing additional row in place with the same mapping as
        /// CreatePcsProductAdditional, but ProductCreated is left as it is, so the original
        /// creation time is kept while the log time is refreshed.
        /// </summary>
        public void UpdatePcsProductAdditional(ProductMatch match, PcsProductTemplate template, DbPcsProductAdditional pcsProductAdditional)
        {
            // The log time is set on every update, so it records the latest refresh and not when
            // the row was created.
            pcsProductAdditional.ProductLogDateTime = DateTime.Now;
            // ProductCode is set again from the catalogue item, so this row follows the code
            // written to the product row by UpdatePcsProduct.
            pcsProductAdditional.ProductCode = match.GarronorProduct.ItemCode;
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
            // The order type, traceability and packaging fields come only from the template; the
            // catalogue item affects nothing here except the code.
            pcsProductAdditional.ProductOrderType = template.PcsAdditionalOrderType;
            pcsProductAdditional.ProductTraceble = template.PcsAdditionalTraceable;
            pcsProductAdditional.ProductPackagingPod = template.PcsAdditionalPackagingPod;
            pcsProductAdditional.ProductPackagingTray = template.PcsAdditionalPackagingTray;
            pcsProductAdditional.ProductPackagingFilm = template.PcsAdditionalPackagingFilm;
            pcsProductAdditional.ProductBinNo = template.PcsAdditionalBinNo;
            pcsProductAdditional.ProductCostPrice = template.PcsAdditionalCostPrice;
            pcsProductAdditional.ProductPOZeroValue = template.PcsAdditionalPOZeroValue;
            pcsProductAdditional.ProductDefaultLocationID = template.PcsAdditionalDefaultLocationID;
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
        /// Changes the expiry rows in the given list in place. It does not add or remove rows, so
        /// the count stays as the caller passed it, and an empty list does nothing.
        /// </summary>
        public void UpdatePcsExpiries(ProductMatch match, PcsProductTemplate template, List<DbPcsProductExpiry> expiries)
        {
            foreach (var expiry in expiries)
            {
                // Each row gets the current catalogue ItemCode, so the expiries stay tied to the
                // product code set by UpdatePcsProduct.
                expiry.fldProductCode = match.GarronorProduct.ItemCode;
                expiry.fldProductFresh = expiry.fldProductFresh;
                expiry.fldPackageCode = expiry.fldPackageCode;
                expiry.fldProductBestBeforeOffset = expiry.fldProductBestBeforeOffset;
            }
        }
    }
}
