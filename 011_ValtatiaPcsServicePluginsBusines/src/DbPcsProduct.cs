    /*
     * Describes one row of the Product table as a partial class that supports property-change
     * notification. EscapedSelectFields holds the bracket-escaped column names for SELECT lists.
     * FieldLengths and FieldPrecisions give a per-column length and precision in that same column
     * order, so index i in all three arrays refers to one column. For example, index 0 is
     * fldProductCode with length 20 and precision null, and index 17 is fldProductPrice with
     * length null and precision 2. Named static values repeat some of these limits so callers can
     * name a column instead of using an index. Private backing fields, again in column order, hold
     * one row's values, followed by two bool flags.
     */
    using System;
    using System.Data.SqlClient;
    using System.Data.Odbc;
    using System.ComponentModel;
    using PlantControlSystem.Service.DataContracts;
    using FluentResults;
    using Valtatia.PcsService.Common;
    using Valtatia.Logging;
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General{
    #region "DbPcsProduct"

    /// <summary>
    /// Represents PcsProduct
    /// </summary>
    public partial class DbPcsProduct: INotifyPropertyChanged
    {
        #region "INotifyPropertyChanged related"

        /// <summary>
        /// This event notify when property of current object change.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        #endregion

        #region "Variables and Constants"

        /// <summary>
        /// sql command timeout for SQL queries on this table
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// special field name for use in bulk merge execution, indicate whether update needed
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";


        /// <summary>
        /// Array of all escaped SELECT field names
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] {
            "[Product].[fldProductCode]"
            ,"[Product].[fldProductEANBarcode]"
            ,"[Product].[fldProductGeneralStatement]"
            ,"[Product].[fldProductDescription]"
            ,"[Product].[fldProductFixWeight]"
            ,"[Product].[fldProductMinWeight]"
            ,"[Product].[fldProductMaxWeight]"
            ,"[Product].[fldProductMSAGrade]"
            ,"[Product].[fldProductHungStyle]"
            ,"[Product].[fldMSAGrillGradeID]"
            ,"[Product].[fldMSACornGradeID]"
            ,"[Product].[fldMSARoastGradeID]"
            ,"[Product].[fldMSAStirFryGradeID]"
            ,"[Product].[fldMSASlowCookGradeID]"
            ,"[Product].[fldMSAThinSliceGradeID]"
            ,"[Product].[fldProductActive]"
            ,"[Product].[fldProductEnterPieces]"
            ,"[Product].[fldProductPrice]"
            ,"[Product].[fldProductUseExpiry]"
            ,"[Product].[fldProductTareWeight]"
            ,"[Product].[fldProductTypeID]"
            ,"[Product].[fldProductTax]"
            ,"[Product].[fldProductWeightBase]"
            ,"[Product].[fldSpecieCode]"
            ,"[Product].[fldProductPackage]"
            ,"[Product].[fldProductGrade]"
            ,"[Product].[fldProductAccountingCode]"
            ,"[Product].[fldProductMinLevel]"
            ,"[Product].[fldProductValue]"
            ,"[Product].[fldProductLevel]"
            ,"[Product].[fldProductPieces]"
            ,"[Product].[fldProductMinLevel2]"
            ,"[Product].[fldProductMaxLevel]"
            ,"[Product].[fldProductLevelDays]"
            ,"[Product].[fldProductLevelDays2]"
            ,"[Product].[fldProductLastPrint]"
            ,"[Product].[fldProductTriger]"
            ,"[Product].[fldProductLastWarning]"
            ,"[Product].[fldProductMaxLevel2]"
            ,"[Product].[fldProductLevelWeight]"
            ,"[Product].[fldProductCounter]"
            ,"[Product].[fldProductShelfSize]"
            ,"[Product].[fldProductPicked]"
            ,"[Product].[fldProductLocationID]"
            ,"[Product].[fldProductCustCode]"
            ,"[Product].[fldProductNonInventory]"
            ,"[Product].[fldProductPackets]"
            ,"[Product].[fldProductPacked]"
            ,"[Product].[fldProductPackedWeight]"
            ,"[Product].[fldProductNutritionAllergens]"
            ,"[Product].[fldProductNutritionIngredients]"
            ,"[Product].[fldProductNutritionPotassium]"
            ,"[Product].[fldProductNutritionSodium]"
            ,"[Product].[fldProductNutritionSugars]"
            ,"[Product].[fldProductNutritionCarbTotal]"
            ,"[Product].[fldProductNutritionFat]"
            ,"[Product].[fldProductNutritionFatTotal]"
            ,"[Product].[fldProductNutritionProtein]"
            ,"[Product].[fldProductNutritionEnergy]"
            ,"[Product].[fldProductNutritionSize]"
            ,"[Product].[fldProductNutritionServes]"
            ,"[Product].[fldProductCategoryID]"
            ,"[Product].[fldProductCustom1]"
            ,"[Product].[fldProductCustom2]"
            ,"[Product].[fldProductCustom3]"
            ,"[Product].[fldProductCustomText1]"
            ,"[Product].[fldProductCustomText2]"
            ,"[Product].[fldProductRetailReadyPackage]"
            ,"[Product].[fldPriceRetailCost]"
            ,"[Product].[fldPriceRetailPrice1]"
            ,"[Product].[fldPriceRetailPrice2]"
            ,"[Product].[fldPriceRetailPrice3]"
            ,"[Product].[fldPriceRetailPrice4]"
            ,"[Product].[fldPriceRetailPrice5]"
            ,"[Product].[fldPriceRetailPrice6]"
            ,"[Product].[fldProductRetailReadyDescription]"
            ,"[Product].[fldProductPickedTarget]"
            ,"[Product].[fldProductPickedTargetWeight]"
            ,"[Product].[fldProductRetailReadyFixWeight]"
            ,"[Product].[fldProductPiecesDependent]"
            ,"[Product].[fldPriceRetailPrice7]"
            ,"[Product].[fldPriceRetailPrice8]"
            ,"[Product].[fldPriceRetailPrice9]"
            ,"[Product].[fldPriceRetailPrice10]"
            ,"[Product].[fldProductHideReplenishment]"
            ,"[Product].[fldProductWarningDays]"
            ,"[Product].[fldMSAShabuShabuGradeID]"
            ,"[Product].[fldMSAYakinikuGradeID]"
            ,"[Product].[fldProductFrozen]"
            ,"[Product].[fldProductExport]"
            ,"[Product].[fldProductCustom4]"
            ,"[Product].[fldProductCustom5]"
            ,"[Product].[fldProductIsSynch]"
            ,"[Product].[fldProductLabel]"
            ,"[Product].[fldProductPrice2]"
            ,"[Product].[fldProductPosForeColor]"
            ,"[Product].[fldProductPosBackColor]"
            ,"[Product].[fldProductPosSortOrder]"
            ,"[Product].[fldProductMinPrice]"
            ,"[Product].[fldPosAllowDiscount]"
            ,"[Product].[fldIgnoreVariableMeasure]"
            ,"[Product].[fldProductGLCode]"
            ,"[Product].[fldMSARoastCombiOvenGradeID]"
            ,"[Product].[fldMSASousVideDicedGradeID]"
            ,"[Product].[fldMSARoastCold2GradeID]"
            ,"[Product].[fldMSARoastCold10GradeID]"
            ,"[Product].[fldModifiedDate]"
            ,"[Product].[fldProductCartonTareWeight]"
        
        };


        /// <summary>
        /// Length in bytes of each field, null if the field length is not
        /// a number(e.g image) or is not limited(e.g. nvarchar(max) )
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[]{
            20 ,//fldProductCode
            null ,//fldProductEANBarcode
            null ,//fldProductGeneralStatement
            null ,//fldProductDescription
            null ,//fldProductFixWeight
            null ,//fldProductMinWeight
            null ,//fldProductMaxWeight
            null ,//fldProductMSAGrade
            30 ,//fldProductHungStyle
            null ,//fldMSAGrillGradeID
            null ,//fldMSACornGradeID
            null ,//fldMSARoastGradeID
            null ,//fldMSAStirFryGradeID
            null ,//fldMSASlowCookGradeID
            null ,//fldMSAThinSliceGradeID
            null ,//fldProductActive
            null ,//fldProductEnterPieces
            null ,//fldProductPrice
            null ,//fldProductUseExpiry
            null ,//fldProductTareWeight
            null ,//fldProductTypeID
            null ,//fldProductTax
            null ,//fldProductWeightBase
            null ,//fldSpecieCode
            50 ,//fldProductPackage
            50 ,//fldProductGrade
            20 ,//fldProductAccountingCode
            null ,//fldProductMinLevel
            null ,//fldProductValue
            null ,//fldProductLevel
            null ,//fldProductPieces
            null ,//fldProductMinLevel2
            null ,//fldProductMaxLevel
            20 ,//fldProductLevelDays
            20 ,//fldProductLevelDays2
            null ,//fldProductLastPrint
            null ,//fldProductTriger
            null ,//fldProductLastWarning
            null ,//fldProductMaxLevel2
            null ,//fldProductLevelWeight
            null ,//fldProductCounter
            null ,//fldProductShelfSize
            null ,//fldProductPicked
            null ,//fldProductLocationID
            20 ,//fldProductCustCode
            null ,//fldProductNonInventory
            null ,//fldProductPackets
            null ,//fldProductPacked
            null ,//fldProductPackedWeight
            512 ,//fldProductNutritionAllergens
            512 ,//fldProductNutritionIngredients
            null ,//fldProductNutritionPotassium
            null ,//fldProductNutritionSodium
            null ,//fldProductNutritionSugars
            null ,//fldProductNutritionCarbTotal
            null ,//fldProductNutritionFat
            null ,//fldProductNutritionFatTotal
            null ,//fldProductNutritionProtein
            null ,//fldProductNutritionEnergy
            null ,//fldProductNutritionSize
            null ,//fldProductNutritionServes
            null ,//fldProductCategoryID
            15 ,//fldProductCustom1
            15 ,//fldProductCustom2
            15 ,//fldProductCustom3
            510 ,//fldProductCustomText1
            510 ,//fldProductCustomText2
            30 ,//fldProductRetailReadyPackage
            null ,//fldPriceRetailCost
            null ,//fldPriceRetailPrice1
            null ,//fldPriceRetailPrice2
            null ,//fldPriceRetailPrice3
            null ,//fldPriceRetailPrice4
            null ,//fldPriceRetailPrice5
            null ,//fldPriceRetailPrice6
            512 ,//fldProductRetailReadyDescription
            null ,//fldProductPickedTarget
            null ,//fldProductPickedTargetWeight
            null ,//fldProductRetailReadyFixWeight
            null ,//fldProductPiecesDependent
            null ,//fldPriceRetailPrice7
            null ,//fldPriceRetailPrice8
            null ,//fldPriceRetailPrice9
            null ,//fldPriceRetailPrice10
            null ,//fldProductHideReplenishment
            null ,//fldProductWarningDays
            null ,//fldMSAShabuShabuGradeID
            null ,//fldMSAYakinikuGradeID
            null ,//fldProductFrozen
            null ,//fldProductExport
            30 ,//fldProductCustom4
            30 ,//fldProductCustom5
            null ,//fldProductIsSynch
            15 ,//fldProductLabel
            null ,//fldProductPrice2
            8 ,//fldProductPosForeColor
            8 ,//fldProductPosBackColor
            null ,//fldProductPosSortOrder
            null ,//fldProductMinPrice
            null ,//fldPosAllowDiscount
            null ,//fldIgnoreVariableMeasure
            16 ,//fldProductGLCode
            null ,//fldMSARoastCombiOvenGradeID
            null ,//fldMSASousVideDicedGradeID
            null ,//fldMSARoastCold2GradeID
            null ,//fldMSARoastCold10GradeID
            null ,//fldModifiedDate
            null ,//fldProductCartonTareWeight
        
        };
        
        /// <summary>
        /// precision(number of digits) of numeric values, 0 if there's no digit after comma, null if the field is not a number
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[]{
            null ,//fldProductCode
            null ,//fldProductEANBarcode
            null ,//fldProductGeneralStatement
            null ,//fldProductDescription
            -1 ,//fldProductFixWeight
            -1 ,//fldProductMinWeight
            -1 ,//fldProductMaxWeight
            0 ,//fldProductMSAGrade
            null ,//fldProductHungStyle
            0 ,//fldMSAGrillGradeID
            0 ,//fldMSACornGradeID
            0 ,//fldMSARoastGradeID
            0 ,//fldMSAStirFryGradeID
            -1 ,//fldMSASlowCookGradeID
            0 ,//fldMSAThinSliceGradeID
            null ,//fldProductActive
            null ,//fldProductEnterPieces
            2 ,//fldProductPrice
            null ,//fldProductUseExpiry
            -1 ,//fldProductTareWeight
            0 ,//fldProductTypeID
            null ,//fldProductTax
            null ,//fldProductWeightBase
            0 ,//fldSpecieCode
            null ,//fldProductPackage
            null ,//fldProductGrade
            null ,//fldProductAccountingCode
            -1 ,//fldProductMinLevel
            2 ,//fldProductValue
            -1 ,//fldProductLevel
            0 ,//fldProductPieces
            -1 ,//fldProductMinLevel2
            -1 ,//fldProductMaxLevel
            null ,//fldProductLevelDays
            null ,//fldProductLevelDays2
            null ,//fldProductLastPrint
            null ,//fldProductTriger
            null ,//fldProductLastWarning
            -1 ,//fldProductMaxLevel2
            -1 ,//fldProductLevelWeight
            null ,//fldProductCounter
            0 ,//fldProductShelfSize
            0 ,//fldProductPicked
            0 ,//fldProductLocationID
            null ,//fldProductCustCode
            null ,//fldProductNonInventory
            -1 ,//fldProductPackets
            -1 ,//fldProductPacked
            -1 ,//fldProductPackedWeight
            null ,//fldProductNutritionAllergens
            null ,//fldProductNutritionIngredients
            -1 ,//fldProductNutritionPotassium
            -1 ,//fldProductNutritionSodium
            -1 ,//fldProductNutritionSugars
            -1 ,//fldProductNutritionCarbTotal
            -1 ,//fldProductNutritionFat
            -1 ,//fldProductNutritionFatTotal
            -1 ,//fldProductNutritionProtein
            -1 ,//fldProductNutritionEnergy
            -1 ,//fldProductNutritionSize
            -1 ,//fldProductNutritionServes
            0 ,//fldProductCategoryID
            null ,//fldProductCustom1
            null ,//fldProductCustom2
            null ,//fldProductCustom3
            null ,//fldProductCustomText1
            null ,//fldProductCustomText2
            null ,//fldProductRetailReadyPackage
            2 ,//fldPriceRetailCost
            2 ,//fldPriceRetailPrice1
            2 ,//fldPriceRetailPrice2
            2 ,//fldPriceRetailPrice3
            2 ,//fldPriceRetailPrice4
            2 ,//fldPriceRetailPrice5
            2 ,//fldPriceRetailPrice6
            null ,//fldProductRetailReadyDescription
            null ,//fldProductPickedTarget
            -1 ,//fldProductPickedTargetWeight
            null ,//fldProductRetailReadyFixWeight
            null ,//fldProductPiecesDependent
            2 ,//fldPriceRetailPrice7
            2 ,//fldPriceRetailPrice8
            0 ,//fldPriceRetailPrice9
            2 ,//fldPriceRetailPrice10
            null ,//fldProductHideReplenishment
            null ,//fldProductWarningDays
            0 ,//fldMSAShabuShabuGradeID
            0 ,//fldMSAYakinikuGradeID
            null ,//fldProductFrozen
            0 ,//fldProductExport
            null ,//fldProductCustom4
            null ,//fldProductCustom5
            0 ,//fldProductIsSynch
            null ,//fldProductLabel
            2 ,//fldProductPrice2
            null ,//fldProductPosForeColor
            null ,//fldProductPosBackColor
            0 ,//fldProductPosSortOrder
            2 ,//fldProductMinPrice
            null ,//fldPosAllowDiscount
            null ,//fldIgnoreVariableMeasure
            null ,//fldProductGLCode
            0 ,//fldMSARoastCombiOvenGradeID
            0 ,//fldMSASousVideDicedGradeID
            0 ,//fldMSARoastCold2GradeID
            0 ,//fldMSARoastCold10GradeID
            null ,//fldModifiedDate
            -1 ,//fldProductCartonTareWeight
        };
        
        /// <summary>
        /// Named length for fldProductCode. It equals FieldLengths[0], so a change to this column's
        /// width has to be made in both places. For example, a 25-character code is over this limit
        /// of 20.
        /// </summary>
        public static readonly int FieldLength_fldProductCode = 20;
        /// <summary>
        /// Equals FieldLengths[8], the entry for fldProductHungStyle, which is the text column at
        /// the ninth select position.
        /// </summary>
        public static readonly int FieldLength_fldProductHungStyle = 30;
        /// <summary>
        /// Package and Grade are indexes 24 and 25 in the metadata arrays, and both have length 50
        /// there. Precision is null for both because neither is a number.
        /// </summary>
        public static readonly int FieldLength_fldProductPackage = 50;
        public static readonly int FieldLength_fldProductGrade = 50;
        /// <summary>
        /// Equals FieldLengths[26]. The accounting code is text, so FieldPrecisions[26] is null.
        /// </summary>
        public static readonly int FieldLength_fldProductAccountingCode = 20;
        /// <summary>
        /// Both LevelDays columns (indexes 33 and 34) are text limited to 20, not numbers. Their
        /// backing fields are strings, and their precision entries are null.
        /// </summary>
        public static readonly int FieldLength_fldProductLevelDays = 20;
        public static readonly int FieldLength_fldProductLevelDays2 = 20;
        /// <summary>
        /// Equals FieldLengths[44], the customer code column placed after fldProductLocationID in
        /// the select order.
        /// </summary>
        public static readonly int FieldLength_fldProductCustCode = 20;
        /// <summary>
        /// The three short custom columns (indexes 62 to 64) share a limit of 15. This differs from
        /// Custom4 and Custom5 further down, which allow 30.
        /// </summary>
        public static readonly int FieldLength_fldProductCustom1 = 15;
        public static readonly int FieldLength_fldProductCustom2 = 15;
        public static readonly int FieldLength_fldProductCustom3 = 15;
        /// <summary>
        /// The two custom text columns (indexes 65 and 66) allow 510, which is just under the 512
        /// used for the nutrition text columns and the retail-ready description.
        /// </summary>
        public static readonly int FieldLength_fldProductCustomText1 = 510;
        public static readonly int FieldLength_fldProductCustomText2 = 510;
        /// <summary>
        /// Equals FieldLengths[67]. The retail-ready package text is limited to 30, while the
        /// retail-ready description below allows 512.
        /// </summary>
        public static readonly int FieldLength_fldProductRetailReadyPackage = 30;
        /// <summary>
        /// Equals FieldLengths[75], the widest limit among these named values.
        /// </summary>
        public static readonly int FieldLength_fldProductRetailReadyDescription = 512;
        /// <summary>
        /// Custom4 and Custom5 sit at indexes 90 and 91, near the end of the column order. Their
        /// limit of 30 is double the 15 used by Custom1 to Custom3.
        /// </summary>
        public static readonly int FieldLength_fldProductCustom4 = 30;
        public static readonly int FieldLength_fldProductCustom5 = 30;
        /// <summary>
        /// Unlike the constants above, this name omits the fld prefix of its column,
        /// fldProductLabel. Its value equals FieldLengths[93].
        /// </summary>
        public static readonly int FieldLength_ProductLabel = 15;
        
        /// <summary>
        /// Keeps a length and a precision together for fldProductPrice2. The precision of 2 equals
        /// FieldPrecisions[94]. Under that array's summary, this means two digits after the decimal
        /// point, so a value such as 12.345 carries one digit too many.
        /// </summary>
        public static readonly int FieldLength_ProductPrice2 = 42;
        public static readonly int FieldPrecision_ProductPrice2 = 2;
        /// <summary>
        /// Both POS colour columns (indexes 95 and 96) are text limited to 8 characters. Their
        /// backing fields below are strings.
        /// </summary>
        public static readonly int FieldLength_ProductPosForeColor = 8;
        public static readonly int FieldLength_ProductPosBackColor = 8;
        /// <summary>
        /// The precision of 2 for fldProductMinPrice equals FieldPrecisions[98], the same precision
        /// used by the main product price and the retail prices.
        /// </summary>
        public static readonly int FieldLength_ProductMinPrice = 42;
        public static readonly int FieldPrecision_ProductMinPrice = 2;
        /// <summary>
        /// Equals FieldLengths[101]. The name omits the fld prefix used by its column,
        /// fldProductGLCode.
        /// </summary>
        public static readonly int FieldLength_ProductGLCode = 16;
        /// <summary>
        /// Length and precision for the last column, fldProductCartonTareWeight. The precision
        /// value equals FieldPrecisions[107], the final entry of that array.
        /// </summary>
        public static readonly int FieldLength_fldProductCartonTareWeight = 42;
        public static readonly int FieldPrecision_fldProductCartonTareWeight = -1;

        #endregion
                
        #region "Fields"

        /// <summary>
        /// One field per column, in the same order as EscapedSelectFields. Field i here lines up
        /// with entry i of each metadata array, so a new column must be added at the same position
        /// everywhere.
        /// </summary>
        private string m_strfldProductCode;
        /// <summary>
        /// Non-nullable long even though the column is listed like the nullable ones. A new
        /// instance holds 0 here, and the field itself has no way to carry a database NULL.
        /// </summary>
        private long m_lngfldProductEANBarcode;
        /// <summary>
        /// Both text fields have null in FieldLengths, so no named length value exists for them.
        /// </summary>
        private string m_strfldProductGeneralStatement;
        private string m_strfldProductDescription;
        /// <summary>
        /// The three weight fields are decimal?, so null stays distinct from a weight of zero.
        /// </summary>
        private decimal? m_decfldProductFixWeight;
        private decimal? m_decfldProductMinWeight;
        private decimal? m_decfldProductMaxWeight;
        /// <summary>
        /// short? holding a whole number. FieldPrecisions[7] is 0, meaning no digits after the
        /// decimal point.
        /// </summary>
        private short? m_shtfldProductMSAGrade;
        private string m_strfldProductHungStyle;
        /// <summary>
        /// The six MSA grade ID fields from here down to ThinSlice are non-nullable long, so each
        /// starts at 0 on a new instance rather than null.
        /// </summary>
        private long m_lngfldMSAGrillGradeID;
        private long m_lngfldMSACornGradeID;
        private long m_lngfldMSARoastGradeID;
        private long m_lngfldMSAStirFryGradeID;
        private long m_lngfldMSASlowCookGradeID;
        private long m_lngfldMSAThinSliceGradeID;
        /// <summary>
        /// Active, EnterPieces and UseExpiry are plain bool and start false. Most other flag
        /// columns, such as Tax and WeightBase, use bool? and can stay null.
        /// </summary>
        private bool m_blnfldProductActive;
        private bool m_blnfldProductEnterPieces;
        /// <summary>
        /// decimal? with precision 2 (FieldPrecisions[17]). Null means no price, which is different
        /// from a price of 0.
        /// </summary>
        private decimal? m_decfldProductPrice;
        private bool m_blnfldProductUseExpiry;
        private decimal? m_decfldProductTareWeight;
        /// <summary>
        /// int? with precision 0, so only whole values are expected.
        /// </summary>
        private int? m_intfldProductTypeID;
        private bool? m_blnfldProductTax;
        private bool? m_blnfldProductWeightBase;
        /// <summary>
        /// The species code is stored as short?, not as text, and its precision entry is 0.
        /// </summary>
        private short? m_shtfldSpecieCode;
        private string m_strfldProductPackage;
        private string m_strfldProductGrade;
        private string m_strfldProductAccountingCode;
        /// <summary>
        /// The stock level fields (MinLevel, Level, MinLevel2, MaxLevel) are decimal? and stay null
        /// until a value is assigned.
        /// </summary>
        private decimal? m_decfldProductMinLevel;
        /// <summary>
        /// Product value is decimal? with precision 2, like the price fields.
        /// </summary>
        private decimal? m_decfldProductValue;
        private decimal? m_decfldProductLevel;
        private int? m_intfldProductPieces;
        private decimal? m_decfldProductMinLevel2;
        private decimal? m_decfldProductMaxLevel;
        /// <summary>
        /// Held as strings despite their names, limited by FieldLength_fldProductLevelDays and
        /// FieldLength_fldProductLevelDays2 to 20 characters each.
        /// </summary>
        private string m_strfldProductLevelDays;
        private string m_strfldProductLevelDays2;
        /// <summary>
        /// Nullable timestamps: last print and, two lines down, last warning are null on a new
        /// instance.
        /// </summary>
        private DateTime? m_dfldProductLastPrint;
        /// <summary>
        /// Named after the column fldProductTriger, so keep this spelling when matching field to
        /// column.
        /// </summary>
        private bool? m_blnfldProductTriger;
        private DateTime? m_dfldProductLastWarning;
        private decimal? m_decfldProductMaxLevel2;
        private decimal? m_decfldProductLevelWeight;
        private bool? m_blnfldProductCounter;
        /// <summary>
        /// Shelf size and picked count are int? with precision 0.
        /// </summary>
        private int? m_intfldProductShelfSize;
        private int? m_intfldProductPicked;
        /// <summary>
        /// long? reference values. The category ID at index 61 uses the same type.
        /// </summary>
        private long? m_lngfldProductLocationID;
        private string m_strfldProductCustCode;
        private bool? m_blnfldProductNonInventory;
        /// <summary>
        /// Packets, Packed and PackedWeight are decimal? rather than whole numbers, even though the
        /// names suggest counts.
        /// </summary>
        private decimal? m_decfldProductPackets;
        private decimal? m_decfldProductPacked;
        private decimal? m_decfldProductPackedWeight;
        /// <summary>
        /// Both nutrition text fields have length 512 in FieldLengths, but no named length value
        /// exists for them.
        /// </summary>
        private string m_strfldProductNutritionAllergens;
        private string m_strfldProductNutritionIngredients;
        /// <summary>
        /// The ten nutrition figures from Potassium to Serves are all decimal? and keep the same
        /// order as their select entries.
        /// </summary>
        private decimal? m_decfldProductNutritionPotassium;
        private decimal? m_decfldProductNutritionSodium;
        private decimal? m_decfldProductNutritionSugars;
        private decimal? m_decfldProductNutritionCarbTotal;
        private decimal? m_decfldProductNutritionFat;
        private decimal? m_decfldProductNutritionFatTotal;
        private decimal? m_decfldProductNutritionProtein;
        private decimal? m_decfldProductNutritionEnergy;
        private decimal? m_decfldProductNutritionSize;
        private decimal? m_decfldProductNutritionServes;
        private long? m_lngfldProductCategoryID;
        /// <summary>
        /// Custom1 to Custom3 are limited to 15 characters, and CustomText1 and CustomText2 to 510.
        /// </summary>
        private string m_strfldProductCustom1;
        private string m_strfldProductCustom2;
        private string m_strfldProductCustom3;
        private string m_strfldProductCustomText1;
        private string m_strfldProductCustomText2;
        private string m_strfldProductRetailReadyPackage;
        /// <summary>
        /// Retail cost and retail prices 1 to 6 are decimal? with precision 2 in FieldPrecisions,
        /// indexes 68 to 74.
        /// </summary>
        private decimal? m_decfldPriceRetailCost;
        private decimal? m_decfldPriceRetailPrice1;
        private decimal? m_decfldPriceRetailPrice2;
        private decimal? m_decfldPriceRetailPrice3;
        private decimal? m_decfldPriceRetailPrice4;
        private decimal? m_decfldPriceRetailPrice5;
        private decimal? m_decfldPriceRetailPrice6;
        /// <summary>
        /// Limited to 512 by FieldLength_fldProductRetailReadyDescription.
        /// </summary>
        private string m_strfldProductRetailReadyDescription;
        /// <summary>
        /// Picked target is int?, while picked target weight on the next line is decimal?.
        /// </summary>
        private int? m_intfldProductPickedTarget;
        private decimal? m_decfldProductPickedTargetWeight;
        private decimal? m_decfldProductRetailReadyFixWeight;
        private bool? m_blnfldProductPiecesDependent;
        /// <summary>
        /// Retail prices 7 to 10 come after the picked-target fields, not directly after price 6,
        /// because they follow the column order at indexes 80 to 83.
        /// </summary>
        private decimal? m_decfldPriceRetailPrice7;
        private decimal? m_decfldPriceRetailPrice8;
        private decimal? m_decfldPriceRetailPrice9;
        private decimal? m_decfldPriceRetailPrice10;
        private bool? m_blnfldProductHideReplenishment;
        private int? m_intfldProductWarningDays;
        /// <summary>
        /// These two grade IDs are non-nullable long like the earlier MSA grade fields, so they
        /// start at 0.
        /// </summary>
        private long m_lngfldMSAShabuShabuGradeID;
        private long m_lngfldMSAYakinikuGradeID;
        private bool? m_blnfldProductFrozen;
        private bool? m_blnfldProductExport;
        /// <summary>
        /// Custom4 and Custom5 are limited to 30 characters each.
        /// </summary>
        private string m_strfldProductCustom4;
        private string m_strfldProductCustom5;
        /// <summary>
        /// From here the field names omit fld: m_blnProductIsSynch backs fldProductIsSynch. A
        /// search by column name will not find these fields.
        /// </summary>
        private bool? m_blnProductIsSynch;
        private string m_strProductLabel;
        /// <summary>
        /// decimal? with precision 2, paired with FieldPrecision_ProductPrice2.
        /// </summary>
        private decimal? m_decProductPrice2;
        /// <summary>
        /// Colour strings limited to 8 characters by FieldLength_ProductPosForeColor and
        /// FieldLength_ProductPosBackColor.
        /// </summary>
        private string m_strProductPosForeColor;
        private string m_strProductPosBackColor;
        /// <summary>
        /// Sort order is int? with precision 0.
        /// </summary>
        private int? m_intProductPosSortOrder;
        private decimal? m_decProductMinPrice;
        /// <summary>
        /// Plain bool, so a new instance reads false, unlike IgnoreVariableMeasure on the next
        /// line, which is bool? and can be null.
        /// </summary>
        private bool m_blnPosAllowDiscount;
        private bool? m_blnIgnoreVariableMeasure;
        /// <summary>
        /// Limited to 16 characters by FieldLength_ProductGLCode.
        /// </summary>
        private string m_strProductGLCode;
        /// <summary>
        /// These four grade IDs are int?, unlike the earlier MSA grade IDs, which are long. Values
        /// are carried between them only within Int32 range.
        /// </summary>
        private int? m_intfldMSARoastCombiOvenGradeID;
        private int? m_intfldMSASousVideDicedGradeID;
        private int? m_intfldMSARoastCold2GradeID;
        private int? m_intfldMSARoastCold10GradeID;
        /// <summary>
        /// Modification timestamp, the second-to-last column, null on a new instance.
        /// </summary>
        private DateTime? m_dfldModifiedDate;
        /// <summary>
        /// Backs the last column. It matches the final entry of EscapedSelectFields, FieldLengths
        /// and FieldPrecisions.
        /// </summary>
        private decimal? m_decfldProductCartonTareWeight;

        /// <summary>
        /// Not a column: it has no entry in the metadata arrays and sits after the column fields.
        /// As a bool, it starts false.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Also outside the column list, with no metadata entry. It starts false, like the flag
        /// above.
        /// </summary>
        private bool m_blnIsDirty;
        
        #endregion

    }

    #endregion

}
