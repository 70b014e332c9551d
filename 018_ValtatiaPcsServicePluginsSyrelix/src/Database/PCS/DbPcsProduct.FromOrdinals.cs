/*
 * Builds a DbPcsProduct from the row the SqlDataReader is currently on by copying each column into
 * its matching backing field. The caller supplies an Ordinals value that gives each field's column
 * position, and any position of -1 or lower skips that field. One constructor therefore serves
 * queries that select any subset of the product columns. Columns read without an IsDBNull check
 * must hold a non-null value of exactly the cast type, while the rest turn a database NULL into a
 * null value. The reader must already be on a row, and this code neither advances nor closes it.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Expects the reader to be on a row, meaning Read has returned true, and the ordinals to
        /// have been resolved for this same result set. Column positions do not change between rows
        /// of one result set, so one Ordinals value works for every row. Values are written
        /// straight into the backing fields, so no property setter code runs while the object is
        /// built.
        /// </summary>
        public DbPcsProduct(System.Data.SqlClient.SqlDataReader reader, Ordinals ords)
        {
			// Every line below follows the same pattern. An ordinal of 0 passes the greater-than
			// -1 test, so a column at position 0 is read, and only negative ordinals skip the
			// field, leaving its declared default. Product code is cast without a NULL check, so a
			// NULL value throws InvalidCastException because DBNull.Value is not a string.
			if (ords.FieldfldProductCode > -1) this._paramfldProductCode = ((string)(reader[ords.FieldfldProductCode]));
			// The reader indexer returns a boxed object, and the cast unboxes it. Unboxing
			// succeeds only when the boxed type is exactly long, which a SQL bigint column gives.
			// A NULL or an int-typed column throws InvalidCastException.
			if (ords.FieldfldProductEANBarcode > -1) this._paramfldProductEANBarcode = ((long)(reader[ords.FieldfldProductEANBarcode]));
			if (ords.FieldfldProductGeneralStatement > -1) this._paramfldProductGeneralStatement = ((string)(reader[ords.FieldfldProductGeneralStatement]));
			if (ords.FieldfldProductDescription > -1) this._paramfldProductDescription = ((string)(reader[ords.FieldfldProductDescription]));
			// Nullable reads call IsDBNull first. NULL becomes a null decimal?, and any other
			// value is unboxed as decimal. The (decimal?)null cast gives both branches of the
			// conditional a common type. For example, a NULL fix weight leaves the field null
			// rather than 0.
			if (ords.FieldfldProductFixWeight > -1) this._paramfldProductFixWeight = reader.IsDBNull(ords.FieldfldProductFixWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductFixWeight]));
			if (ords.FieldfldProductMinWeight > -1) this._paramfldProductMinWeight = reader.IsDBNull(ords.FieldfldProductMinWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMinWeight]));
			if (ords.FieldfldProductMaxWeight > -1) this._paramfldProductMaxWeight = reader.IsDBNull(ords.FieldfldProductMaxWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMaxWeight]));
			// Unboxing to short needs a SQL smallint column. A tinyint column comes back boxed as
			// byte, and an int column as Int32, and both would throw here.
			if (ords.FieldfldProductMSAGrade > -1) this._paramfldProductMSAGrade = reader.IsDBNull(ords.FieldfldProductMSAGrade) ? (short?)null : ((short)(reader[ords.FieldfldProductMSAGrade]));
			// For strings the (string)null cast only types the conditional. A NULL hung style
			// gives a null reference, and the value is stored as read, with no trimming.
			if (ords.FieldfldProductHungStyle > -1) this._paramfldProductHungStyle = reader.IsDBNull(ords.FieldfldProductHungStyle) ? (string)null : ((string)(reader[ords.FieldfldProductHungStyle]));
			// This grade ID and the next five are read without a NULL check. Each one needs a
			// non-NULL bigint value in every row whose query selects it, or the constructor throws
			// partway through.
			if (ords.FieldfldMSAGrillGradeID > -1) this._paramfldMSAGrillGradeID = ((long)(reader[ords.FieldfldMSAGrillGradeID]));
			if (ords.FieldfldMSACornGradeID > -1) this._paramfldMSACornGradeID = ((long)(reader[ords.FieldfldMSACornGradeID]));
			if (ords.FieldfldMSARoastGradeID > -1) this._paramfldMSARoastGradeID = ((long)(reader[ords.FieldfldMSARoastGradeID]));
			if (ords.FieldfldMSAStirFryGradeID > -1) this._paramfldMSAStirFryGradeID = ((long)(reader[ords.FieldfldMSAStirFryGradeID]));
			if (ords.FieldfldMSASlowCookGradeID > -1) this._paramfldMSASlowCookGradeID = ((long)(reader[ords.FieldfldMSASlowCookGradeID]));
			if (ords.FieldfldMSAThinSliceGradeID > -1) this._paramfldMSAThinSliceGradeID = ((long)(reader[ords.FieldfldMSAThinSliceGradeID]));
			// A non-nullable bool read expects a SQL bit column and throws on NULL. The field
			// keeps its declared default only when the column is missing from the query.
			if (ords.FieldfldProductActive > -1) this._paramfldProductActive = ((bool)(reader[ords.FieldfldProductActive]));
			if (ords.FieldfldProductEnterPieces > -1) this._paramfldProductEnterPieces = ((bool)(reader[ords.FieldfldProductEnterPieces]));
			// Price is nullable, so a product with no price stored holds null here and not zero.
			// Callers have to treat null as distinct from a zero price.
			if (ords.FieldfldProductPrice > -1) this._paramfldProductPrice = reader.IsDBNull(ords.FieldfldProductPrice) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductPrice]));
			if (ords.FieldfldProductUseExpiry > -1) this._paramfldProductUseExpiry = ((bool)(reader[ords.FieldfldProductUseExpiry]));
			if (ords.FieldfldProductTareWeight > -1) this._paramfldProductTareWeight = reader.IsDBNull(ords.FieldfldProductTareWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductTareWeight]));
			// Unboxing to int needs a SQL int column. A bigint product type ID would come back as
			// Int64 and throw.
			if (ords.FieldfldProductTypeID > -1) this._paramfldProductTypeID = reader.IsDBNull(ords.FieldfldProductTypeID) ? (int?)null : ((int)(reader[ords.FieldfldProductTypeID]));
			// Nullable bools keep three states: true, false, or null when the column is NULL. A
			// null tax flag is therefore not the same as false.
			if (ords.FieldfldProductTax > -1) this._paramfldProductTax = reader.IsDBNull(ords.FieldfldProductTax) ? (bool?)null : ((bool)(reader[ords.FieldfldProductTax]));
			if (ords.FieldfldProductWeightBase > -1) this._paramfldProductWeightBase = reader.IsDBNull(ords.FieldfldProductWeightBase) ? (bool?)null : ((bool)(reader[ords.FieldfldProductWeightBase]));
			// Specie code is a nullable short, unlike the non-null grade IDs above, so its column
			// may be NULL but must still be smallint.
			if (ords.FieldfldSpecieCode > -1) this._paramfldSpecieCode = reader.IsDBNull(ords.FieldfldSpecieCode) ? (short?)null : ((short)(reader[ords.FieldfldSpecieCode]));
			// Package, grade and accounting code each take a null reference for NULL. Any text in
			// the column, however long, is copied unchanged.
			if (ords.FieldfldProductPackage > -1) this._paramfldProductPackage = reader.IsDBNull(ords.FieldfldProductPackage) ? (string)null : ((string)(reader[ords.FieldfldProductPackage]));
			if (ords.FieldfldProductGrade > -1) this._paramfldProductGrade = reader.IsDBNull(ords.FieldfldProductGrade) ? (string)null : ((string)(reader[ords.FieldfldProductGrade]));
			if (ords.FieldfldProductAccountingCode > -1) this._paramfldProductAccountingCode = reader.IsDBNull(ords.FieldfldProductAccountingCode) ? (string)null : ((string)(reader[ords.FieldfldProductAccountingCode]));
			// The level and min/max level decimals are read one by one. No relation between them,
			// such as min not exceeding max, is checked in this constructor.
			if (ords.FieldfldProductMinLevel > -1) this._paramfldProductMinLevel = reader.IsDBNull(ords.FieldfldProductMinLevel) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMinLevel]));
			if (ords.FieldfldProductValue > -1) this._paramfldProductValue = reader.IsDBNull(ords.FieldfldProductValue) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductValue]));
			if (ords.FieldfldProductLevel > -1) this._paramfldProductLevel = reader.IsDBNull(ords.FieldfldProductLevel) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductLevel]));
			if (ords.FieldfldProductPieces > -1) this._paramfldProductPieces = reader.IsDBNull(ords.FieldfldProductPieces) ? (int?)null : ((int)(reader[ords.FieldfldProductPieces]));
			if (ords.FieldfldProductMinLevel2 > -1) this._paramfldProductMinLevel2 = reader.IsDBNull(ords.FieldfldProductMinLevel2) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMinLevel2]));
			if (ords.FieldfldProductMaxLevel > -1) this._paramfldProductMaxLevel = reader.IsDBNull(ords.FieldfldProductMaxLevel) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMaxLevel]));
			// The level-days strings are copied as raw text, and this code does no parsing of
			// their contents.
			if (ords.FieldfldProductLevelDays > -1) this._paramfldProductLevelDays = reader.IsDBNull(ords.FieldfldProductLevelDays) ? (string)null : ((string)(reader[ords.FieldfldProductLevelDays]));
			if (ords.FieldfldProductLevelDays2 > -1) this._paramfldProductLevelDays2 = reader.IsDBNull(ords.FieldfldProductLevelDays2) ? (string)null : ((string)(reader[ords.FieldfldProductLevelDays2]));
			// DateTime values are copied exactly as the reader returns them, with no time zone
			// conversion done here. NULL gives a null DateTime?.
			if (ords.FieldfldProductLastPrint > -1) this._paramfldProductLastPrint = reader.IsDBNull(ords.FieldfldProductLastPrint) ? (DateTime?)null : ((System.DateTime)(reader[ords.FieldfldProductLastPrint]));
			if (ords.FieldfldProductTriger > -1) this._paramfldProductTriger = reader.IsDBNull(ords.FieldfldProductTriger) ? (bool?)null : ((bool)(reader[ords.FieldfldProductTriger]));
			if (ords.FieldfldProductLastWarning > -1) this._paramfldProductLastWarning = reader.IsDBNull(ords.FieldfldProductLastWarning) ? (DateTime?)null : ((System.DateTime)(reader[ords.FieldfldProductLastWarning]));
			if (ords.FieldfldProductMaxLevel2 > -1) this._paramfldProductMaxLevel2 = reader.IsDBNull(ords.FieldfldProductMaxLevel2) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductMaxLevel2]));
			if (ords.FieldfldProductLevelWeight > -1) this._paramfldProductLevelWeight = reader.IsDBNull(ords.FieldfldProductLevelWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductLevelWeight]));
			// Counter, like the other nullable flags, keeps NULL as null instead of folding it
			// into false.
			if (ords.FieldfldProductCounter > -1) this._paramfldProductCounter = reader.IsDBNull(ords.FieldfldProductCounter) ? (bool?)null : ((bool)(reader[ords.FieldfldProductCounter]));
			if (ords.FieldfldProductShelfSize > -1) this._paramfldProductShelfSize = reader.IsDBNull(ords.FieldfldProductShelfSize) ? (int?)null : ((int)(reader[ords.FieldfldProductShelfSize]));
			if (ords.FieldfldProductPicked > -1) this._paramfldProductPicked = reader.IsDBNull(ords.FieldfldProductPicked) ? (int?)null : ((int)(reader[ords.FieldfldProductPicked]));
			// Location ID is a nullable long, unlike the non-null long grade IDs, so a product
			// with no location holds null here.
			if (ords.FieldfldProductLocationID > -1) this._paramfldProductLocationID = reader.IsDBNull(ords.FieldfldProductLocationID) ? (long?)null : ((long)(reader[ords.FieldfldProductLocationID]));
			if (ords.FieldfldProductCustCode > -1) this._paramfldProductCustCode = reader.IsDBNull(ords.FieldfldProductCustCode) ? (string)null : ((string)(reader[ords.FieldfldProductCustCode]));
			if (ords.FieldfldProductNonInventory > -1) this._paramfldProductNonInventory = reader.IsDBNull(ords.FieldfldProductNonInventory) ? (bool?)null : ((bool)(reader[ords.FieldfldProductNonInventory]));
			// The packets, packed and packed-weight quantities are separate decimal columns. No
			// total is derived from them in this constructor.
			if (ords.FieldfldProductPackets > -1) this._paramfldProductPackets = reader.IsDBNull(ords.FieldfldProductPackets) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductPackets]));
			if (ords.FieldfldProductPacked > -1) this._paramfldProductPacked = reader.IsDBNull(ords.FieldfldProductPacked) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductPacked]));
			if (ords.FieldfldProductPackedWeight > -1) this._paramfldProductPackedWeight = reader.IsDBNull(ords.FieldfldProductPackedWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductPackedWeight]));
			// The allergen and ingredient text fields accept NULL, which gives a null reference.
			if (ords.FieldfldProductNutritionAllergens > -1) this._paramfldProductNutritionAllergens = reader.IsDBNull(ords.FieldfldProductNutritionAllergens) ? (string)null : ((string)(reader[ords.FieldfldProductNutritionAllergens]));
			if (ords.FieldfldProductNutritionIngredients > -1) this._paramfldProductNutritionIngredients = reader.IsDBNull(ords.FieldfldProductNutritionIngredients) ? (string)null : ((string)(reader[ords.FieldfldProductNutritionIngredients]));
			// Each nutrition figure from here down is an independent nullable decimal. A NULL in
			// one column leaves only that figure null and does not affect the others.
			if (ords.FieldfldProductNutritionPotassium > -1) this._paramfldProductNutritionPotassium = reader.IsDBNull(ords.FieldfldProductNutritionPotassium) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionPotassium]));
			if (ords.FieldfldProductNutritionSodium > -1) this._paramfldProductNutritionSodium = reader.IsDBNull(ords.FieldfldProductNutritionSodium) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionSodium]));
			if (ords.FieldfldProductNutritionSugars > -1) this._paramfldProductNutritionSugars = reader.IsDBNull(ords.FieldfldProductNutritionSugars) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionSugars]));
			if (ords.FieldfldProductNutritionCarbTotal > -1) this._paramfldProductNutritionCarbTotal = reader.IsDBNull(ords.FieldfldProductNutritionCarbTotal) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionCarbTotal]));
			if (ords.FieldfldProductNutritionFat > -1) this._paramfldProductNutritionFat = reader.IsDBNull(ords.FieldfldProductNutritionFat) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionFat]));
			if (ords.FieldfldProductNutritionFatTotal > -1) this._paramfldProductNutritionFatTotal = reader.IsDBNull(ords.FieldfldProductNutritionFatTotal) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionFatTotal]));
			if (ords.FieldfldProductNutritionProtein > -1) this._paramfldProductNutritionProtein = reader.IsDBNull(ords.FieldfldProductNutritionProtein) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionProtein]));
			if (ords.FieldfldProductNutritionEnergy > -1) this._paramfldProductNutritionEnergy = reader.IsDBNull(ords.FieldfldProductNutritionEnergy) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionEnergy]));
			if (ords.FieldfldProductNutritionSize > -1) this._paramfldProductNutritionSize = reader.IsDBNull(ords.FieldfldProductNutritionSize) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionSize]));
			if (ords.FieldfldProductNutritionServes > -1) this._paramfldProductNutritionServes = reader.IsDBNull(ords.FieldfldProductNutritionServes) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductNutritionServes]));
			// Category ID is a nullable long, so a product with no category keeps null. Its column
			// must be bigint when it is not NULL.
			if (ords.FieldfldProductCategoryID > -1) this._paramfldProductCategoryID = reader.IsDBNull(ords.FieldfldProductCategoryID) ? (long?)null : ((long)(reader[ords.FieldfldProductCategoryID]));
			// The custom string fields, together with the custom text fields after them, all
			// follow the nullable string pattern.
			if (ords.FieldfldProductCustom1 > -1) this._paramfldProductCustom1 = reader.IsDBNull(ords.FieldfldProductCustom1) ? (string)null : ((string)(reader[ords.FieldfldProductCustom1]));
			if (ords.FieldfldProductCustom2 > -1) this._paramfldProductCustom2 = reader.IsDBNull(ords.FieldfldProductCustom2) ? (string)null : ((string)(reader[ords.FieldfldProductCustom2]));
			if (ords.FieldfldProductCustom3 > -1) this._paramfldProductCustom3 = reader.IsDBNull(ords.FieldfldProductCustom3) ? (string)null : ((string)(reader[ords.FieldfldProductCustom3]));
			if (ords.FieldfldProductCustomText1 > -1) this._paramfldProductCustomText1 = reader.IsDBNull(ords.FieldfldProductCustomText1) ? (string)null : ((string)(reader[ords.FieldfldProductCustomText1]));
			if (ords.FieldfldProductCustomText2 > -1) this._paramfldProductCustomText2 = reader.IsDBNull(ords.FieldfldProductCustomText2) ? (string)null : ((string)(reader[ords.FieldfldProductCustomText2]));
			if (ords.FieldfldProductRetailReadyPackage > -1) this._paramfldProductRetailReadyPackage = reader.IsDBNull(ords.FieldfldProductRetailReadyPackage) ? (string)null : ((string)(reader[ords.FieldfldProductRetailReadyPackage]));
			// The retail cost and each numbered retail price come from their own columns. A NULL
			// in one of them leaves only that price null.
			if (ords.FieldfldPriceRetailCost > -1) this._paramfldPriceRetailCost = reader.IsDBNull(ords.FieldfldPriceRetailCost) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailCost]));
			if (ords.FieldfldPriceRetailPrice1 > -1) this._paramfldPriceRetailPrice1 = reader.IsDBNull(ords.FieldfldPriceRetailPrice1) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice1]));
			if (ords.FieldfldPriceRetailPrice2 > -1) this._paramfldPriceRetailPrice2 = reader.IsDBNull(ords.FieldfldPriceRetailPrice2) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice2]));
			if (ords.FieldfldPriceRetailPrice3 > -1) this._paramfldPriceRetailPrice3 = reader.IsDBNull(ords.FieldfldPriceRetailPrice3) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice3]));
			if (ords.FieldfldPriceRetailPrice4 > -1) this._paramfldPriceRetailPrice4 = reader.IsDBNull(ords.FieldfldPriceRetailPrice4) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice4]));
			if (ords.FieldfldPriceRetailPrice5 > -1) this._paramfldPriceRetailPrice5 = reader.IsDBNull(ords.FieldfldPriceRetailPrice5) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice5]));
			if (ords.FieldfldPriceRetailPrice6 > -1) this._paramfldPriceRetailPrice6 = reader.IsDBNull(ords.FieldfldPriceRetailPrice6) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice6]));
			if (ords.FieldfldProductRetailReadyDescription > -1) this._paramfldProductRetailReadyDescription = reader.IsDBNull(ords.FieldfldProductRetailReadyDescription) ? (string)null : ((string)(reader[ords.FieldfldProductRetailReadyDescription]));
			// The picked target is a nullable int, while the picked target weight on the next line
			// is a nullable decimal. Their columns must match those types exactly to unbox.
			if (ords.FieldfldProductPickedTarget > -1) this._paramfldProductPickedTarget = reader.IsDBNull(ords.FieldfldProductPickedTarget) ? (int?)null : ((int)(reader[ords.FieldfldProductPickedTarget]));
			if (ords.FieldfldProductPickedTargetWeight > -1) this._paramfldProductPickedTargetWeight = reader.IsDBNull(ords.FieldfldProductPickedTargetWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductPickedTargetWeight]));
			if (ords.FieldfldProductRetailReadyFixWeight > -1) this._paramfldProductRetailReadyFixWeight = reader.IsDBNull(ords.FieldfldProductRetailReadyFixWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductRetailReadyFixWeight]));
			// The pieces-dependent flag keeps NULL as null, so code reading it must handle three
			// states.
			if (ords.FieldfldProductPiecesDependent > -1) this._paramfldProductPiecesDependent = reader.IsDBNull(ords.FieldfldProductPiecesDependent) ? (bool?)null : ((bool)(reader[ords.FieldfldProductPiecesDependent]));
			// Retail prices 7 to 10 come after other fields in the column list but use the same
			// nullable decimal read as prices 1 to 6.
			if (ords.FieldfldPriceRetailPrice7 > -1) this._paramfldPriceRetailPrice7 = reader.IsDBNull(ords.FieldfldPriceRetailPrice7) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice7]));
			if (ords.FieldfldPriceRetailPrice8 > -1) this._paramfldPriceRetailPrice8 = reader.IsDBNull(ords.FieldfldPriceRetailPrice8) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice8]));
			if (ords.FieldfldPriceRetailPrice9 > -1) this._paramfldPriceRetailPrice9 = reader.IsDBNull(ords.FieldfldPriceRetailPrice9) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice9]));
			if (ords.FieldfldPriceRetailPrice10 > -1) this._paramfldPriceRetailPrice10 = reader.IsDBNull(ords.FieldfldPriceRetailPrice10) ? (decimal?)null : ((decimal)(reader[ords.FieldfldPriceRetailPrice10]));
			if (ords.FieldfldProductHideReplenishment > -1) this._paramfldProductHideReplenishment = reader.IsDBNull(ords.FieldfldProductHideReplenishment) ? (bool?)null : ((bool)(reader[ords.FieldfldProductHideReplenishment]));
			// Warning days is a nullable int. NULL means no value was stored, which is not the
			// same as zero days.
			if (ords.FieldfldProductWarningDays > -1) this._paramfldProductWarningDays = reader.IsDBNull(ords.FieldfldProductWarningDays) ? (int?)null : ((int)(reader[ords.FieldfldProductWarningDays]));
			// These two grade IDs go back to the non-null long read, unlike the nullable int grade
			// IDs further down. Their columns must be non-NULL bigint whenever they are selected.
			if (ords.FieldfldMSAShabuShabuGradeID > -1) this._paramfldMSAShabuShabuGradeID = ((long)(reader[ords.FieldfldMSAShabuShabuGradeID]));
			if (ords.FieldfldMSAYakinikuGradeID > -1) this._paramfldMSAYakinikuGradeID = ((long)(reader[ords.FieldfldMSAYakinikuGradeID]));
			if (ords.FieldfldProductFrozen > -1) this._paramfldProductFrozen = reader.IsDBNull(ords.FieldfldProductFrozen) ? (bool?)null : ((bool)(reader[ords.FieldfldProductFrozen]));
			if (ords.FieldfldProductExport > -1) this._paramfldProductExport = reader.IsDBNull(ords.FieldfldProductExport) ? (bool?)null : ((bool)(reader[ords.FieldfldProductExport]));
			if (ords.FieldfldProductCustom4 > -1) this._paramfldProductCustom4 = reader.IsDBNull(ords.FieldfldProductCustom4) ? (string)null : ((string)(reader[ords.FieldfldProductCustom4]));
			if (ords.FieldfldProductCustom5 > -1) this._paramfldProductCustom5 = reader.IsDBNull(ords.FieldfldProductCustom5) ? (string)null : ((string)(reader[ords.FieldfldProductCustom5]));
			// Fields from here down have ordinal names without the fld prefix, but they use the
			// same ordinal check and NULL handling.
			if (ords.FieldProductIsSynch > -1) this._paramProductIsSynch = reader.IsDBNull(ords.FieldProductIsSynch) ? (bool?)null : ((bool)(reader[ords.FieldProductIsSynch]));
			if (ords.FieldProductLabel > -1) this._paramProductLabel = reader.IsDBNull(ords.FieldProductLabel) ? (string)null : ((string)(reader[ords.FieldProductLabel]));
			if (ords.FieldProductPrice2 > -1) this._paramProductPrice2 = reader.IsDBNull(ords.FieldProductPrice2) ? (decimal?)null : ((decimal)(reader[ords.FieldProductPrice2]));
			// The fore and back colour values are stored as raw strings. This code does not parse
			// or convert them to any colour type.
			if (ords.FieldProductPosForeColor > -1) this._paramProductPosForeColor = reader.IsDBNull(ords.FieldProductPosForeColor) ? (string)null : ((string)(reader[ords.FieldProductPosForeColor]));
			if (ords.FieldProductPosBackColor > -1) this._paramProductPosBackColor = reader.IsDBNull(ords.FieldProductPosBackColor) ? (string)null : ((string)(reader[ords.FieldProductPosBackColor]));
			if (ords.FieldProductPosSortOrder > -1) this._paramProductPosSortOrder = reader.IsDBNull(ords.FieldProductPosSortOrder) ? (int?)null : ((int)(reader[ords.FieldProductPosSortOrder]));
			if (ords.FieldProductMinPrice > -1) this._paramProductMinPrice = reader.IsDBNull(ords.FieldProductMinPrice) ? (decimal?)null : ((decimal)(reader[ords.FieldProductMinPrice]));
			// Allow-discount is read without IsDBNull, so a NULL in this column throws
			// InvalidCastException and the object is never returned.
			if (ords.FieldPosAllowDiscount > -1) this._paramPosAllowDiscount = ((bool)(reader[ords.FieldPosAllowDiscount]));
			if (ords.FieldIgnoreVariableMeasure > -1) this._paramIgnoreVariableMeasure = reader.IsDBNull(ords.FieldIgnoreVariableMeasure) ? (bool?)null : ((bool)(reader[ords.FieldIgnoreVariableMeasure]));
			if (ords.FieldProductGLCode > -1) this._paramProductGLCode = reader.IsDBNull(ords.FieldProductGLCode) ? (string)null : ((string)(reader[ords.FieldProductGLCode]));
			// These four grade IDs are nullable int, so their columns must be SQL int. A bigint
			// column would throw here, which is the reverse of the long-typed grade IDs earlier.
			if (ords.FieldfldMSARoastCombiOvenGradeID > -1) this._paramfldMSARoastCombiOvenGradeID = reader.IsDBNull(ords.FieldfldMSARoastCombiOvenGradeID) ? (int?)null : ((int)(reader[ords.FieldfldMSARoastCombiOvenGradeID]));
			if (ords.FieldfldMSASousVideDicedGradeID > -1) this._paramfldMSASousVideDicedGradeID = reader.IsDBNull(ords.FieldfldMSASousVideDicedGradeID) ? (int?)null : ((int)(reader[ords.FieldfldMSASousVideDicedGradeID]));
			if (ords.FieldfldMSARoastCold2GradeID > -1) this._paramfldMSARoastCold2GradeID = reader.IsDBNull(ords.FieldfldMSARoastCold2GradeID) ? (int?)null : ((int)(reader[ords.FieldfldMSARoastCold2GradeID]));
			if (ords.FieldfldMSARoastCold10GradeID > -1) this._paramfldMSARoastCold10GradeID = reader.IsDBNull(ords.FieldfldMSARoastCold10GradeID) ? (int?)null : ((int)(reader[ords.FieldfldMSARoastCold10GradeID]));
			// The modified date accepts NULL, which leaves it null. Any value is stored as read.
			if (ords.FieldfldModifiedDate > -1) this._paramfldModifiedDate = reader.IsDBNull(ords.FieldfldModifiedDate) ? (DateTime?)null : ((System.DateTime)(reader[ords.FieldfldModifiedDate]));
			// Carton tare weight is a separate nullable decimal from the product tare weight read
			// earlier.
			if (ords.FieldfldProductCartonTareWeight > -1) this._paramfldProductCartonTareWeight = reader.IsDBNull(ords.FieldfldProductCartonTareWeight) ? (decimal?)null : ((decimal)(reader[ords.FieldfldProductCartonTareWeight]));
			// The integration source and product ID are both stored as strings, and either one may
			// be null on its own.
			if (ords.FieldIntegrationSystemProductSource > -1) this._paramIntegrationSystemProductSource = reader.IsDBNull(ords.FieldIntegrationSystemProductSource) ? (string)null : ((string)(reader[ords.FieldIntegrationSystemProductSource]));
			// This is the last read, after which every selected column is loaded. The reader stays
			// on the same row, and the caller decides whether to call Read again.
			if (ords.FieldIntegrationSystemProductID > -1) this._paramIntegrationSystemProductID = reader.IsDBNull(ords.FieldIntegrationSystemProductID) ? (string)null : ((string)(reader[ords.FieldIntegrationSystemProductID]));
        }
	}
}
