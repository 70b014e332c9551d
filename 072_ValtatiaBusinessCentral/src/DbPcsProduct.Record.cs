using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    /// <summary>
    /// The rest of the PCS [Product] table class that DbPcsProduct.cs/.2/.3 call and don't hold:
    /// its fields, the property ProductService sets, loading by product code, and the commands.
    /// The column layout, the INSERT/UPDATE/DELETE text and the merge follow the same table class
    /// in Valtatia.SMSOrders (019); UPDATE and DELETE take their parameters in the INSERT's order.
    /// </summary>
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler PropertyChangedEvent;
        public const int SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        private bool m_blnIsNew;
        private bool m_blnIsDirty;

        private string m_strfldProductCode;
        private long m_lngfldProductEANBarcode;
        private string m_strfldProductGeneralStatement;
        private string m_strfldProductDescription;
        private decimal? m_decfldProductFixWeight;
        private decimal? m_decfldProductMinWeight;
        private decimal? m_decfldProductMaxWeight;
        private short? m_shtfldProductMSAGrade;
        private string m_strfldProductHungStyle;
        private long m_lngfldMSAGrillGradeID;
        private long m_lngfldMSACornGradeID;
        private long m_lngfldMSARoastGradeID;
        private long m_lngfldMSAStirFryGradeID;
        private long m_lngfldMSASlowCookGradeID;
        private long m_lngfldMSAThinSliceGradeID;
        private bool m_blnfldProductActive;
        private bool m_blnfldProductEnterPieces;
        private decimal? m_decfldProductPrice;
        private bool m_blnfldProductUseExpiry;
        private decimal? m_decfldProductTareWeight;
        private int? m_intfldProductTypeID;
        private bool? m_blnfldProductTax;
        private bool? m_blnfldProductWeightBase;
        private short? m_shtfldSpecieCode;
        private string m_strfldProductPackage;
        private string m_strfldProductGrade;
        private string m_strfldProductAccountingCode;
        private decimal? m_decfldProductMinLevel;
        private decimal? m_decfldProductValue;
        private decimal? m_decfldProductLevel;
        private int? m_intfldProductPieces;
        private decimal? m_decfldProductMinLevel2;
        private decimal? m_decfldProductMaxLevel;
        private string m_strfldProductLevelDays;
        private string m_strfldProductLevelDays2;
        private DateTime? m_dfldProductLastPrint;
        private bool? m_blnfldProductTriger;
        private DateTime? m_dfldProductLastWarning;
        private decimal? m_decfldProductMaxLevel2;
        private decimal? m_decfldProductLevelWeight;
        private bool? m_blnfldProductCounter;
        private int? m_intfldProductShelfSize;
        private int? m_intfldProductPicked;
        private long? m_lngfldProductLocationID;
        private string m_strfldProductCustCode;
        private bool? m_blnfldProductNonInventory;
        private decimal? m_decfldProductPackets;
        private decimal? m_decfldProductPacked;
        private decimal? m_decfldProductPackedWeight;
        private string m_strfldProductNutritionAllergens;
        private string m_strfldProductNutritionIngredients;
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
        private string m_strfldProductCustom1;
        private string m_strfldProductCustom2;
        private string m_strfldProductCustom3;
        private string m_strfldProductCustomText1;
        private string m_strfldProductCustomText2;
        private string m_strfldProductRetailReadyPackage;
        private decimal? m_decfldPriceRetailCost;
        private decimal? m_decfldPriceRetailPrice1;
        private decimal? m_decfldPriceRetailPrice2;
        private decimal? m_decfldPriceRetailPrice3;
        private decimal? m_decfldPriceRetailPrice4;
        private decimal? m_decfldPriceRetailPrice5;
        private decimal? m_decfldPriceRetailPrice6;
        private string m_strfldProductRetailReadyDescription;
        private int? m_intfldProductPickedTarget;
        private decimal? m_decfldProductPickedTargetWeight;
        private decimal? m_decfldProductRetailReadyFixWeight;
        private bool? m_blnfldProductPiecesDependent;
        private decimal? m_decfldPriceRetailPrice7;
        private decimal? m_decfldPriceRetailPrice8;
        private decimal? m_decfldPriceRetailPrice9;
        private decimal? m_decfldPriceRetailPrice10;
        private bool? m_blnfldProductHideReplenishment;
        private int? m_intfldProductWarningDays;
        private long m_lngfldMSAShabuShabuGradeID;
        private long m_lngfldMSAYakinikuGradeID;
        private bool? m_blnfldProductFrozen;
        private bool? m_blnfldProductExport;
        private string m_strfldProductCustom4;
        private string m_strfldProductCustom5;
        private bool? m_blnProductIsSynch;
        private string m_strProductLabel;
        private decimal? m_decProductPrice2;
        private string m_strProductPosForeColor;
        private string m_strProductPosBackColor;
        private int? m_intProductPosSortOrder;
        private decimal? m_decProductMinPrice;
        private bool m_blnPosAllowDiscount;
        private bool? m_blnIgnoreVariableMeasure;
        private string m_strProductGLCode;
        private int? m_intfldMSARoastCombiOvenGradeID;
        private int? m_intfldMSASousVideDicedGradeID;
        private int? m_intfldMSARoastCold2GradeID;
        private int? m_intfldMSARoastCold10GradeID;
        private DateTime? m_dfldModifiedDate;

        public event PropertyChangedEventHandler PropertyChanged { add { PropertyChangedEvent += value; } remove { PropertyChangedEvent -= value; } }

        public DbPcsProduct()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Marks the record dirty only when the value really changes, so SaveAsync then updates it.
        /// </summary>
        public string fldProductGeneralStatement
        {
            get { return m_strfldProductGeneralStatement; }
            set
            {
                if (!object.Equals(m_strfldProductGeneralStatement, value))
                {
                    m_blnIsDirty = true;
                    m_strfldProductGeneralStatement = value;
                    RaisePropertyChanged("fldProductGeneralStatement");
                }
            }
        }

        /// <summary>
        /// Products keyed by product code (the PLU the ERP's vendor item number is matched with);
        /// rows with an empty code are left out.
        /// </summary>
        public static async Task<Dictionary<string, DbPcsProduct>> LoadProductByPLUAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var productsByPLU = new Dictionary<string, DbPcsProduct>();
            using (var scCommand = CreateSelect("[fldProductCode] <> ''", scConnection, stTransaction))
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                var oOrdinals = new Ordinals(drReader);
                while (await drReader.ReadAsync())
                {
                    var rec = new DbPcsProduct();
                    rec.SetFromReader(drReader, oOrdinals);
                    productsByPLU[rec.m_strfldProductCode] = rec;
                }
            }
            return productsByPLU;
        }

        /// <summary>
        /// Fills this record from the product with the given code; with no such row it stays new.
        /// </summary>
        protected async Task LoadByIDQueryAsync(string strfldProductCode, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var scCommand = CreateSelect("[fldProductCode] = @fldProductCode", scConnection, stTransaction))
            {
                scCommand.Parameters.Add("@fldProductCode", SqlDbType.NVarChar).Value = strfldProductCode;
                using (var drReader = await scCommand.ExecuteReaderAsync())
                {
                    if (await drReader.ReadAsync())
                    {
                        SetFromReader(drReader, new Ordinals(drReader));
                    }
                }
            }
        }

        protected static SqlCommand CreateSelect(string strWhere, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "SELECT " + string.Join(", ", EscapedSelectFields) + "\r\nFROM [Product]\r\nWHERE (" + strWhere + ")";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        private static readonly string[] EscapedSelectFields = new string[]
        {
            "[fldProductCode]", "[fldProductEANBarcode]", "[fldProductGeneralStatement]", "[fldProductDescription]", "[fldProductFixWeight]", "[fldProductMinWeight]", "[fldProductMaxWeight]", "[fldProductMSAGrade]", "[fldProductHungStyle]", "[fldMSAGrillGradeID]", "[fldMSACornGradeID]", "[fldMSARoastGradeID]", "[fldMSAStirFryGradeID]", "[fldMSASlowCookGradeID]", "[fldMSAThinSliceGradeID]", "[fldProductActive]", "[fldProductEnterPieces]", "[fldProductPrice]", "[fldProductUseExpiry]", "[fldProductTareWeight]", "[fldProductTypeID]", "[fldProductTax]", "[fldProductWeightBase]", "[fldSpecieCode]", "[fldProductPackage]", "[fldProductGrade]", "[fldProductAccountingCode]", "[fldProductMinLevel]", "[fldProductValue]", "[fldProductLevel]", "[fldProductPieces]", "[fldProductMinLevel2]", "[fldProductMaxLevel]", "[fldProductLevelDays]", "[fldProductLevelDays2]", "[fldProductLastPrint]", "[fldProductTriger]", "[fldProductLastWarning]", "[fldProductMaxLevel2]", "[fldProductLevelWeight]", "[fldProductCounter]", "[fldProductShelfSize]", "[fldProductPicked]", "[fldProductLocationID]", "[fldProductCustCode]", "[fldProductNonInventory]", "[fldProductPackets]", "[fldProductPacked]", "[fldProductPackedWeight]", "[fldProductNutritionAllergens]", "[fldProductNutritionIngredients]", "[fldProductNutritionPotassium]", "[fldProductNutritionSodium]", "[fldProductNutritionSugars]", "[fldProductNutritionCarbTotal]", "[fldProductNutritionFat]", "[fldProductNutritionFatTotal]", "[fldProductNutritionProtein]", "[fldProductNutritionEnergy]", "[fldProductNutritionSize]", "[fldProductNutritionServes]", "[fldProductCategoryID]", "[fldProductCustom1]", "[fldProductCustom2]", "[fldProductCustom3]", "[fldProductCustomText1]", "[fldProductCustomText2]", "[fldProductRetailReadyPackage]", "[fldPriceRetailCost]", "[fldPriceRetailPrice1]", "[fldPriceRetailPrice2]", "[fldPriceRetailPrice3]", "[fldPriceRetailPrice4]", "[fldPriceRetailPrice5]", "[fldPriceRetailPrice6]", "[fldProductRetailReadyDescription]", "[fldProductPickedTarget]", "[fldProductPickedTargetWeight]", "[fldProductRetailReadyFixWeight]", "[fldProductPiecesDependent]", "[fldPriceRetailPrice7]", "[fldPriceRetailPrice8]", "[fldPriceRetailPrice9]", "[fldPriceRetailPrice10]", "[fldProductHideReplenishment]", "[fldProductWarningDays]", "[fldMSAShabuShabuGradeID]", "[fldMSAYakinikuGradeID]", "[fldProductFrozen]", "[fldProductExport]", "[fldProductCustom4]", "[fldProductCustom5]", "[ProductIsSynch]", "[ProductLabel]", "[ProductPrice2]", "[ProductPosForeColor]", "[ProductPosBackColor]", "[ProductPosSortOrder]", "[ProductMinPrice]", "[PosAllowDiscount]", "[IgnoreVariableMeasure]", "[ProductGLCode]", "[fldMSARoastCombiOvenGradeID]", "[fldMSASousVideDicedGradeID]", "[fldMSARoastCold2GradeID]", "[fldMSARoastCold10GradeID]", "[fldModifiedDate]"
        };

        /// <summary>
        /// Reads the row the reader stands on; a column the query left out (-1) or a NULL keeps the
        /// field's default. The record is then neither new nor dirty.
        /// </summary>
        private void SetFromReader(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldfldProductCode > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCode))
                m_strfldProductCode = (string)drReader[oOrdinals.FieldfldProductCode];
            if (oOrdinals.FieldfldProductEANBarcode > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductEANBarcode))
                m_lngfldProductEANBarcode = (long)drReader[oOrdinals.FieldfldProductEANBarcode];
            if (oOrdinals.FieldfldProductGeneralStatement > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductGeneralStatement))
                m_strfldProductGeneralStatement = (string)drReader[oOrdinals.FieldfldProductGeneralStatement];
            if (oOrdinals.FieldfldProductDescription > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductDescription))
                m_strfldProductDescription = (string)drReader[oOrdinals.FieldfldProductDescription];
            if (oOrdinals.FieldfldProductFixWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductFixWeight))
                m_decfldProductFixWeight = (decimal)drReader[oOrdinals.FieldfldProductFixWeight];
            if (oOrdinals.FieldfldProductMinWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMinWeight))
                m_decfldProductMinWeight = (decimal)drReader[oOrdinals.FieldfldProductMinWeight];
            if (oOrdinals.FieldfldProductMaxWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMaxWeight))
                m_decfldProductMaxWeight = (decimal)drReader[oOrdinals.FieldfldProductMaxWeight];
            if (oOrdinals.FieldfldProductMSAGrade > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMSAGrade))
                m_shtfldProductMSAGrade = (short)drReader[oOrdinals.FieldfldProductMSAGrade];
            if (oOrdinals.FieldfldProductHungStyle > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductHungStyle))
                m_strfldProductHungStyle = (string)drReader[oOrdinals.FieldfldProductHungStyle];
            if (oOrdinals.FieldfldMSAGrillGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSAGrillGradeID))
                m_lngfldMSAGrillGradeID = (long)drReader[oOrdinals.FieldfldMSAGrillGradeID];
            if (oOrdinals.FieldfldMSACornGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSACornGradeID))
                m_lngfldMSACornGradeID = (long)drReader[oOrdinals.FieldfldMSACornGradeID];
            if (oOrdinals.FieldfldMSARoastGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSARoastGradeID))
                m_lngfldMSARoastGradeID = (long)drReader[oOrdinals.FieldfldMSARoastGradeID];
            if (oOrdinals.FieldfldMSAStirFryGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSAStirFryGradeID))
                m_lngfldMSAStirFryGradeID = (long)drReader[oOrdinals.FieldfldMSAStirFryGradeID];
            if (oOrdinals.FieldfldMSASlowCookGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSASlowCookGradeID))
                m_lngfldMSASlowCookGradeID = (long)drReader[oOrdinals.FieldfldMSASlowCookGradeID];
            if (oOrdinals.FieldfldMSAThinSliceGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSAThinSliceGradeID))
                m_lngfldMSAThinSliceGradeID = (long)drReader[oOrdinals.FieldfldMSAThinSliceGradeID];
            if (oOrdinals.FieldfldProductActive > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductActive))
                m_blnfldProductActive = (bool)drReader[oOrdinals.FieldfldProductActive];
            if (oOrdinals.FieldfldProductEnterPieces > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductEnterPieces))
                m_blnfldProductEnterPieces = (bool)drReader[oOrdinals.FieldfldProductEnterPieces];
            if (oOrdinals.FieldfldProductPrice > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPrice))
                m_decfldProductPrice = (decimal)drReader[oOrdinals.FieldfldProductPrice];
            if (oOrdinals.FieldfldProductUseExpiry > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductUseExpiry))
                m_blnfldProductUseExpiry = (bool)drReader[oOrdinals.FieldfldProductUseExpiry];
            if (oOrdinals.FieldfldProductTareWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductTareWeight))
                m_decfldProductTareWeight = (decimal)drReader[oOrdinals.FieldfldProductTareWeight];
            if (oOrdinals.FieldfldProductTypeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductTypeID))
                m_intfldProductTypeID = (int)drReader[oOrdinals.FieldfldProductTypeID];
            if (oOrdinals.FieldfldProductTax > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductTax))
                m_blnfldProductTax = (bool)drReader[oOrdinals.FieldfldProductTax];
            if (oOrdinals.FieldfldProductWeightBase > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductWeightBase))
                m_blnfldProductWeightBase = (bool)drReader[oOrdinals.FieldfldProductWeightBase];
            if (oOrdinals.FieldfldSpecieCode > -1 && !drReader.IsDBNull(oOrdinals.FieldfldSpecieCode))
                m_shtfldSpecieCode = (short)drReader[oOrdinals.FieldfldSpecieCode];
            if (oOrdinals.FieldfldProductPackage > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPackage))
                m_strfldProductPackage = (string)drReader[oOrdinals.FieldfldProductPackage];
            if (oOrdinals.FieldfldProductGrade > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductGrade))
                m_strfldProductGrade = (string)drReader[oOrdinals.FieldfldProductGrade];
            if (oOrdinals.FieldfldProductAccountingCode > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductAccountingCode))
                m_strfldProductAccountingCode = (string)drReader[oOrdinals.FieldfldProductAccountingCode];
            if (oOrdinals.FieldfldProductMinLevel > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMinLevel))
                m_decfldProductMinLevel = (decimal)drReader[oOrdinals.FieldfldProductMinLevel];
            if (oOrdinals.FieldfldProductValue > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductValue))
                m_decfldProductValue = (decimal)drReader[oOrdinals.FieldfldProductValue];
            if (oOrdinals.FieldfldProductLevel > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLevel))
                m_decfldProductLevel = (decimal)drReader[oOrdinals.FieldfldProductLevel];
            if (oOrdinals.FieldfldProductPieces > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPieces))
                m_intfldProductPieces = (int)drReader[oOrdinals.FieldfldProductPieces];
            if (oOrdinals.FieldfldProductMinLevel2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMinLevel2))
                m_decfldProductMinLevel2 = (decimal)drReader[oOrdinals.FieldfldProductMinLevel2];
            if (oOrdinals.FieldfldProductMaxLevel > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMaxLevel))
                m_decfldProductMaxLevel = (decimal)drReader[oOrdinals.FieldfldProductMaxLevel];
            if (oOrdinals.FieldfldProductLevelDays > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLevelDays))
                m_strfldProductLevelDays = (string)drReader[oOrdinals.FieldfldProductLevelDays];
            if (oOrdinals.FieldfldProductLevelDays2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLevelDays2))
                m_strfldProductLevelDays2 = (string)drReader[oOrdinals.FieldfldProductLevelDays2];
            if (oOrdinals.FieldfldProductLastPrint > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLastPrint))
                m_dfldProductLastPrint = (DateTime)drReader[oOrdinals.FieldfldProductLastPrint];
            if (oOrdinals.FieldfldProductTriger > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductTriger))
                m_blnfldProductTriger = (bool)drReader[oOrdinals.FieldfldProductTriger];
            if (oOrdinals.FieldfldProductLastWarning > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLastWarning))
                m_dfldProductLastWarning = (DateTime)drReader[oOrdinals.FieldfldProductLastWarning];
            if (oOrdinals.FieldfldProductMaxLevel2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductMaxLevel2))
                m_decfldProductMaxLevel2 = (decimal)drReader[oOrdinals.FieldfldProductMaxLevel2];
            if (oOrdinals.FieldfldProductLevelWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLevelWeight))
                m_decfldProductLevelWeight = (decimal)drReader[oOrdinals.FieldfldProductLevelWeight];
            if (oOrdinals.FieldfldProductCounter > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCounter))
                m_blnfldProductCounter = (bool)drReader[oOrdinals.FieldfldProductCounter];
            if (oOrdinals.FieldfldProductShelfSize > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductShelfSize))
                m_intfldProductShelfSize = (int)drReader[oOrdinals.FieldfldProductShelfSize];
            if (oOrdinals.FieldfldProductPicked > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPicked))
                m_intfldProductPicked = (int)drReader[oOrdinals.FieldfldProductPicked];
            if (oOrdinals.FieldfldProductLocationID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductLocationID))
                m_lngfldProductLocationID = (long)drReader[oOrdinals.FieldfldProductLocationID];
            if (oOrdinals.FieldfldProductCustCode > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustCode))
                m_strfldProductCustCode = (string)drReader[oOrdinals.FieldfldProductCustCode];
            if (oOrdinals.FieldfldProductNonInventory > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNonInventory))
                m_blnfldProductNonInventory = (bool)drReader[oOrdinals.FieldfldProductNonInventory];
            if (oOrdinals.FieldfldProductPackets > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPackets))
                m_decfldProductPackets = (decimal)drReader[oOrdinals.FieldfldProductPackets];
            if (oOrdinals.FieldfldProductPacked > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPacked))
                m_decfldProductPacked = (decimal)drReader[oOrdinals.FieldfldProductPacked];
            if (oOrdinals.FieldfldProductPackedWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPackedWeight))
                m_decfldProductPackedWeight = (decimal)drReader[oOrdinals.FieldfldProductPackedWeight];
            if (oOrdinals.FieldfldProductNutritionAllergens > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionAllergens))
                m_strfldProductNutritionAllergens = (string)drReader[oOrdinals.FieldfldProductNutritionAllergens];
            if (oOrdinals.FieldfldProductNutritionIngredients > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionIngredients))
                m_strfldProductNutritionIngredients = (string)drReader[oOrdinals.FieldfldProductNutritionIngredients];
            if (oOrdinals.FieldfldProductNutritionPotassium > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionPotassium))
                m_decfldProductNutritionPotassium = (decimal)drReader[oOrdinals.FieldfldProductNutritionPotassium];
            if (oOrdinals.FieldfldProductNutritionSodium > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionSodium))
                m_decfldProductNutritionSodium = (decimal)drReader[oOrdinals.FieldfldProductNutritionSodium];
            if (oOrdinals.FieldfldProductNutritionSugars > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionSugars))
                m_decfldProductNutritionSugars = (decimal)drReader[oOrdinals.FieldfldProductNutritionSugars];
            if (oOrdinals.FieldfldProductNutritionCarbTotal > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionCarbTotal))
                m_decfldProductNutritionCarbTotal = (decimal)drReader[oOrdinals.FieldfldProductNutritionCarbTotal];
            if (oOrdinals.FieldfldProductNutritionFat > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionFat))
                m_decfldProductNutritionFat = (decimal)drReader[oOrdinals.FieldfldProductNutritionFat];
            if (oOrdinals.FieldfldProductNutritionFatTotal > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionFatTotal))
                m_decfldProductNutritionFatTotal = (decimal)drReader[oOrdinals.FieldfldProductNutritionFatTotal];
            if (oOrdinals.FieldfldProductNutritionProtein > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionProtein))
                m_decfldProductNutritionProtein = (decimal)drReader[oOrdinals.FieldfldProductNutritionProtein];
            if (oOrdinals.FieldfldProductNutritionEnergy > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionEnergy))
                m_decfldProductNutritionEnergy = (decimal)drReader[oOrdinals.FieldfldProductNutritionEnergy];
            if (oOrdinals.FieldfldProductNutritionSize > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionSize))
                m_decfldProductNutritionSize = (decimal)drReader[oOrdinals.FieldfldProductNutritionSize];
            if (oOrdinals.FieldfldProductNutritionServes > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductNutritionServes))
                m_decfldProductNutritionServes = (decimal)drReader[oOrdinals.FieldfldProductNutritionServes];
            if (oOrdinals.FieldfldProductCategoryID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCategoryID))
                m_lngfldProductCategoryID = (long)drReader[oOrdinals.FieldfldProductCategoryID];
            if (oOrdinals.FieldfldProductCustom1 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustom1))
                m_strfldProductCustom1 = (string)drReader[oOrdinals.FieldfldProductCustom1];
            if (oOrdinals.FieldfldProductCustom2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustom2))
                m_strfldProductCustom2 = (string)drReader[oOrdinals.FieldfldProductCustom2];
            if (oOrdinals.FieldfldProductCustom3 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustom3))
                m_strfldProductCustom3 = (string)drReader[oOrdinals.FieldfldProductCustom3];
            if (oOrdinals.FieldfldProductCustomText1 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustomText1))
                m_strfldProductCustomText1 = (string)drReader[oOrdinals.FieldfldProductCustomText1];
            if (oOrdinals.FieldfldProductCustomText2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustomText2))
                m_strfldProductCustomText2 = (string)drReader[oOrdinals.FieldfldProductCustomText2];
            if (oOrdinals.FieldfldProductRetailReadyPackage > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductRetailReadyPackage))
                m_strfldProductRetailReadyPackage = (string)drReader[oOrdinals.FieldfldProductRetailReadyPackage];
            if (oOrdinals.FieldfldPriceRetailCost > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailCost))
                m_decfldPriceRetailCost = (decimal)drReader[oOrdinals.FieldfldPriceRetailCost];
            if (oOrdinals.FieldfldPriceRetailPrice1 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice1))
                m_decfldPriceRetailPrice1 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice1];
            if (oOrdinals.FieldfldPriceRetailPrice2 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice2))
                m_decfldPriceRetailPrice2 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice2];
            if (oOrdinals.FieldfldPriceRetailPrice3 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice3))
                m_decfldPriceRetailPrice3 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice3];
            if (oOrdinals.FieldfldPriceRetailPrice4 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice4))
                m_decfldPriceRetailPrice4 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice4];
            if (oOrdinals.FieldfldPriceRetailPrice5 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice5))
                m_decfldPriceRetailPrice5 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice5];
            if (oOrdinals.FieldfldPriceRetailPrice6 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice6))
                m_decfldPriceRetailPrice6 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice6];
            if (oOrdinals.FieldfldProductRetailReadyDescription > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductRetailReadyDescription))
                m_strfldProductRetailReadyDescription = (string)drReader[oOrdinals.FieldfldProductRetailReadyDescription];
            if (oOrdinals.FieldfldProductPickedTarget > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPickedTarget))
                m_intfldProductPickedTarget = (int)drReader[oOrdinals.FieldfldProductPickedTarget];
            if (oOrdinals.FieldfldProductPickedTargetWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPickedTargetWeight))
                m_decfldProductPickedTargetWeight = (decimal)drReader[oOrdinals.FieldfldProductPickedTargetWeight];
            if (oOrdinals.FieldfldProductRetailReadyFixWeight > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductRetailReadyFixWeight))
                m_decfldProductRetailReadyFixWeight = (decimal)drReader[oOrdinals.FieldfldProductRetailReadyFixWeight];
            if (oOrdinals.FieldfldProductPiecesDependent > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductPiecesDependent))
                m_blnfldProductPiecesDependent = (bool)drReader[oOrdinals.FieldfldProductPiecesDependent];
            if (oOrdinals.FieldfldPriceRetailPrice7 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice7))
                m_decfldPriceRetailPrice7 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice7];
            if (oOrdinals.FieldfldPriceRetailPrice8 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice8))
                m_decfldPriceRetailPrice8 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice8];
            if (oOrdinals.FieldfldPriceRetailPrice9 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice9))
                m_decfldPriceRetailPrice9 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice9];
            if (oOrdinals.FieldfldPriceRetailPrice10 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldPriceRetailPrice10))
                m_decfldPriceRetailPrice10 = (decimal)drReader[oOrdinals.FieldfldPriceRetailPrice10];
            if (oOrdinals.FieldfldProductHideReplenishment > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductHideReplenishment))
                m_blnfldProductHideReplenishment = (bool)drReader[oOrdinals.FieldfldProductHideReplenishment];
            if (oOrdinals.FieldfldProductWarningDays > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductWarningDays))
                m_intfldProductWarningDays = (int)drReader[oOrdinals.FieldfldProductWarningDays];
            if (oOrdinals.FieldfldMSAShabuShabuGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSAShabuShabuGradeID))
                m_lngfldMSAShabuShabuGradeID = (long)drReader[oOrdinals.FieldfldMSAShabuShabuGradeID];
            if (oOrdinals.FieldfldMSAYakinikuGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSAYakinikuGradeID))
                m_lngfldMSAYakinikuGradeID = (long)drReader[oOrdinals.FieldfldMSAYakinikuGradeID];
            if (oOrdinals.FieldfldProductFrozen > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductFrozen))
                m_blnfldProductFrozen = (bool)drReader[oOrdinals.FieldfldProductFrozen];
            if (oOrdinals.FieldfldProductExport > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductExport))
                m_blnfldProductExport = (bool)drReader[oOrdinals.FieldfldProductExport];
            if (oOrdinals.FieldfldProductCustom4 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustom4))
                m_strfldProductCustom4 = (string)drReader[oOrdinals.FieldfldProductCustom4];
            if (oOrdinals.FieldfldProductCustom5 > -1 && !drReader.IsDBNull(oOrdinals.FieldfldProductCustom5))
                m_strfldProductCustom5 = (string)drReader[oOrdinals.FieldfldProductCustom5];
            if (oOrdinals.FieldProductIsSynch > -1 && !drReader.IsDBNull(oOrdinals.FieldProductIsSynch))
                m_blnProductIsSynch = (bool)drReader[oOrdinals.FieldProductIsSynch];
            if (oOrdinals.FieldProductLabel > -1 && !drReader.IsDBNull(oOrdinals.FieldProductLabel))
                m_strProductLabel = (string)drReader[oOrdinals.FieldProductLabel];
            if (oOrdinals.FieldProductPrice2 > -1 && !drReader.IsDBNull(oOrdinals.FieldProductPrice2))
                m_decProductPrice2 = (decimal)drReader[oOrdinals.FieldProductPrice2];
            if (oOrdinals.FieldProductPosForeColor > -1 && !drReader.IsDBNull(oOrdinals.FieldProductPosForeColor))
                m_strProductPosForeColor = (string)drReader[oOrdinals.FieldProductPosForeColor];
            if (oOrdinals.FieldProductPosBackColor > -1 && !drReader.IsDBNull(oOrdinals.FieldProductPosBackColor))
                m_strProductPosBackColor = (string)drReader[oOrdinals.FieldProductPosBackColor];
            if (oOrdinals.FieldProductPosSortOrder > -1 && !drReader.IsDBNull(oOrdinals.FieldProductPosSortOrder))
                m_intProductPosSortOrder = (int)drReader[oOrdinals.FieldProductPosSortOrder];
            if (oOrdinals.FieldProductMinPrice > -1 && !drReader.IsDBNull(oOrdinals.FieldProductMinPrice))
                m_decProductMinPrice = (decimal)drReader[oOrdinals.FieldProductMinPrice];
            if (oOrdinals.FieldPosAllowDiscount > -1 && !drReader.IsDBNull(oOrdinals.FieldPosAllowDiscount))
                m_blnPosAllowDiscount = (bool)drReader[oOrdinals.FieldPosAllowDiscount];
            if (oOrdinals.FieldIgnoreVariableMeasure > -1 && !drReader.IsDBNull(oOrdinals.FieldIgnoreVariableMeasure))
                m_blnIgnoreVariableMeasure = (bool)drReader[oOrdinals.FieldIgnoreVariableMeasure];
            if (oOrdinals.FieldProductGLCode > -1 && !drReader.IsDBNull(oOrdinals.FieldProductGLCode))
                m_strProductGLCode = (string)drReader[oOrdinals.FieldProductGLCode];
            if (oOrdinals.FieldfldMSARoastCombiOvenGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSARoastCombiOvenGradeID))
                m_intfldMSARoastCombiOvenGradeID = (int)drReader[oOrdinals.FieldfldMSARoastCombiOvenGradeID];
            if (oOrdinals.FieldfldMSASousVideDicedGradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSASousVideDicedGradeID))
                m_intfldMSASousVideDicedGradeID = (int)drReader[oOrdinals.FieldfldMSASousVideDicedGradeID];
            if (oOrdinals.FieldfldMSARoastCold2GradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSARoastCold2GradeID))
                m_intfldMSARoastCold2GradeID = (int)drReader[oOrdinals.FieldfldMSARoastCold2GradeID];
            if (oOrdinals.FieldfldMSARoastCold10GradeID > -1 && !drReader.IsDBNull(oOrdinals.FieldfldMSARoastCold10GradeID))
                m_intfldMSARoastCold10GradeID = (int)drReader[oOrdinals.FieldfldMSARoastCold10GradeID];
            if (oOrdinals.FieldfldModifiedDate > -1 && !drReader.IsDBNull(oOrdinals.FieldfldModifiedDate))
                m_dfldModifiedDate = (DateTime)drReader[oOrdinals.FieldfldModifiedDate];
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "INSERT INTO [Product] ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate])\r\nVALUES (@fldProductCode, @fldProductEANBarcode, @fldProductGeneralStatement, @fldProductDescription, @fldProductFixWeight, @fldProductMinWeight, @fldProductMaxWeight, @fldProductMSAGrade, @fldProductHungStyle, @fldMSAGrillGradeID, @fldMSACornGradeID, @fldMSARoastGradeID, @fldMSAStirFryGradeID, @fldMSASlowCookGradeID, @fldMSAThinSliceGradeID, @fldProductActive, @fldProductEnterPieces, @fldProductPrice, @fldProductUseExpiry, @fldProductTareWeight, @fldProductTypeID, @fldProductTax, @fldProductWeightBase, @fldSpecieCode, @fldProductPackage, @fldProductGrade, @fldProductAccountingCode, @fldProductMinLevel, @fldProductValue, @fldProductLevel, @fldProductPieces, @fldProductMinLevel2, @fldProductMaxLevel, @fldProductLevelDays, @fldProductLevelDays2, @fldProductLastPrint, @fldProductTriger, @fldProductLastWarning, @fldProductMaxLevel2, @fldProductLevelWeight, @fldProductCounter, @fldProductShelfSize, @fldProductPicked, @fldProductLocationID, @fldProductCustCode, @fldProductNonInventory, @fldProductPackets, @fldProductPacked, @fldProductPackedWeight, @fldProductNutritionAllergens, @fldProductNutritionIngredients, @fldProductNutritionPotassium, @fldProductNutritionSodium, @fldProductNutritionSugars, @fldProductNutritionCarbTotal, @fldProductNutritionFat, @fldProductNutritionFatTotal, @fldProductNutritionProtein, @fldProductNutritionEnergy, @fldProductNutritionSize, @fldProductNutritionServes, @fldProductCategoryID, @fldProductCustom1, @fldProductCustom2, @fldProductCustom3, @fldProductCustomText1, @fldProductCustomText2, @fldProductRetailReadyPackage, @fldPriceRetailCost, @fldPriceRetailPrice1, @fldPriceRetailPrice2, @fldPriceRetailPrice3, @fldPriceRetailPrice4, @fldPriceRetailPrice5, @fldPriceRetailPrice6, @fldProductRetailReadyDescription, @fldProductPickedTarget, @fldProductPickedTargetWeight, @fldProductRetailReadyFixWeight, @fldProductPiecesDependent, @fldPriceRetailPrice7, @fldPriceRetailPrice8, @fldPriceRetailPrice9, @fldPriceRetailPrice10, @fldProductHideReplenishment, @fldProductWarningDays, @fldMSAShabuShabuGradeID, @fldMSAYakinikuGradeID, @fldProductFrozen, @fldProductExport, @fldProductCustom4, @fldProductCustom5, @ProductIsSynch, @ProductLabel, @ProductPrice2, @ProductPosForeColor, @ProductPosBackColor, @ProductPosSortOrder, @ProductMinPrice, @PosAllowDiscount, @IgnoreVariableMeasure, @ProductGLCode, @fldMSARoastCombiOvenGradeID, @fldMSASousVideDicedGradeID, @fldMSARoastCold2GradeID, @fldMSARoastCold10GradeID, @fldModifiedDate)";
            var scCommand = new SqlCommand(cmdText, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            AddColumnParams(scCommand);
            return scCommand;
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string commandText = @"UPDATE [Product]
SET [fldProductEANBarcode] = @fldProductEANBarcode, [fldProductGeneralStatement] = @fldProductGeneralStatement, [fldProductDescription] = @fldProductDescription, [fldProductFixWeight] = @fldProductFixWeight, [fldProductMinWeight] = @fldProductMinWeight, [fldProductMaxWeight] = @fldProductMaxWeight, [fldProductMSAGrade] = @fldProductMSAGrade, [fldProductHungStyle] = @fldProductHungStyle, [fldMSAGrillGradeID] = @fldMSAGrillGradeID, [fldMSACornGradeID] = @fldMSACornGradeID, [fldMSARoastGradeID] = @fldMSARoastGradeID, [fldMSAStirFryGradeID] = @fldMSAStirFryGradeID, [fldMSASlowCookGradeID] = @fldMSASlowCookGradeID, [fldMSAThinSliceGradeID] = @fldMSAThinSliceGradeID, [fldProductActive] = @fldProductActive, [fldProductEnterPieces] = @fldProductEnterPieces, [fldProductPrice] = @fldProductPrice, [fldProductUseExpiry] = @fldProductUseExpiry, [fldProductTareWeight] = @fldProductTareWeight, [fldProductTypeID] = @fldProductTypeID, [fldProductTax] = @fldProductTax, [fldProductWeightBase] = @fldProductWeightBase, [fldSpecieCode] = @fldSpecieCode, [fldProductPackage] = @fldProductPackage, [fldProductGrade] = @fldProductGrade, [fldProductAccountingCode] = @fldProductAccountingCode, [fldProductMinLevel] = @fldProductMinLevel, [fldProductValue] = @fldProductValue, [fldProductLevel] = @fldProductLevel, [fldProductPieces] = @fldProductPieces, [fldProductMinLevel2] = @fldProductMinLevel2, [fldProductMaxLevel] = @fldProductMaxLevel, [fldProductLevelDays] = @fldProductLevelDays, [fldProductLevelDays2] = @fldProductLevelDays2, [fldProductLastPrint] = @fldProductLastPrint, [fldProductTriger] = @fldProductTriger, [fldProductLastWarning] = @fldProductLastWarning, [fldProductMaxLevel2] = @fldProductMaxLevel2, [fldProductLevelWeight] = @fldProductLevelWeight, [fldProductCounter] = @fldProductCounter, [fldProductShelfSize] = @fldProductShelfSize, [fldProductPicked] = @fldProductPicked, [fldProductLocationID] = @fldProductLocationID, [fldProductCustCode] = @fldProductCustCode, [fldProductNonInventory] = @fldProductNonInventory, [fldProductPackets] = @fldProductPackets, [fldProductPacked] = @fldProductPacked, [fldProductPackedWeight] = @fldProductPackedWeight, [fldProductNutritionAllergens] = @fldProductNutritionAllergens, [fldProductNutritionIngredients] = @fldProductNutritionIngredients, [fldProductNutritionPotassium] = @fldProductNutritionPotassium, [fldProductNutritionSodium] = @fldProductNutritionSodium, [fldProductNutritionSugars] = @fldProductNutritionSugars, [fldProductNutritionCarbTotal] = @fldProductNutritionCarbTotal, [fldProductNutritionFat] = @fldProductNutritionFat, [fldProductNutritionFatTotal] = @fldProductNutritionFatTotal, [fldProductNutritionProtein] = @fldProductNutritionProtein, [fldProductNutritionEnergy] = @fldProductNutritionEnergy, [fldProductNutritionSize] = @fldProductNutritionSize, [fldProductNutritionServes] = @fldProductNutritionServes, [fldProductCategoryID] = @fldProductCategoryID, [fldProductCustom1] = @fldProductCustom1, [fldProductCustom2] = @fldProductCustom2, [fldProductCustom3] = @fldProductCustom3, [fldProductCustomText1] = @fldProductCustomText1, [fldProductCustomText2] = @fldProductCustomText2, [fldProductRetailReadyPackage] = @fldProductRetailReadyPackage, [fldPriceRetailCost] = @fldPriceRetailCost, [fldPriceRetailPrice1] = @fldPriceRetailPrice1, [fldPriceRetailPrice2] = @fldPriceRetailPrice2, [fldPriceRetailPrice3] = @fldPriceRetailPrice3, [fldPriceRetailPrice4] = @fldPriceRetailPrice4, [fldPriceRetailPrice5] = @fldPriceRetailPrice5, [fldPriceRetailPrice6] = @fldPriceRetailPrice6, [fldProductRetailReadyDescription] = @fldProductRetailReadyDescription, [fldProductPickedTarget] = @fldProductPickedTarget, [fldProductPickedTargetWeight] = @fldProductPickedTargetWeight, [fldProductRetailReadyFixWeight] = @fldProductRetailReadyFixWeight, [fldProductPiecesDependent] = @fldProductPiecesDependent, [fldPriceRetailPrice7] = @fldPriceRetailPrice7, [fldPriceRetailPrice8] = @fldPriceRetailPrice8, [fldPriceRetailPrice9] = @fldPriceRetailPrice9, [fldPriceRetailPrice10] = @fldPriceRetailPrice10, [fldProductHideReplenishment] = @fldProductHideReplenishment, [fldProductWarningDays] = @fldProductWarningDays, [fldMSAShabuShabuGradeID] = @fldMSAShabuShabuGradeID, [fldMSAYakinikuGradeID] = @fldMSAYakinikuGradeID, [fldProductFrozen] = @fldProductFrozen, [fldProductExport] = @fldProductExport, [fldProductCustom4] = @fldProductCustom4, [fldProductCustom5] = @fldProductCustom5, [ProductIsSynch] = @ProductIsSynch, [ProductLabel] = @ProductLabel, [ProductPrice2] = @ProductPrice2, [ProductPosForeColor] = @ProductPosForeColor, [ProductPosBackColor] = @ProductPosBackColor, [ProductPosSortOrder] = @ProductPosSortOrder, [ProductMinPrice] = @ProductMinPrice, [PosAllowDiscount] = @PosAllowDiscount, [IgnoreVariableMeasure] = @IgnoreVariableMeasure, [ProductGLCode] = @ProductGLCode, [fldMSARoastCombiOvenGradeID] = @fldMSARoastCombiOvenGradeID, [fldMSASousVideDicedGradeID] = @fldMSASousVideDicedGradeID, [fldMSARoastCold2GradeID] = @fldMSARoastCold2GradeID, [fldMSARoastCold10GradeID] = @fldMSARoastCold10GradeID, [fldModifiedDate] = @fldModifiedDate
WHERE ([fldProductCode] = @fldProductCode)";
            var scCommand = new SqlCommand(commandText, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            AddColumnParams(scCommand);
            return scCommand;
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string commandText = @"DELETE FROM [Product]
WHERE [fldProductCode] = @fldProductCode";
            return new SqlCommand(commandText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@fldProductCode", SqlDbType.NVarChar } }
            };
        }

        /// <summary>
        /// One parameter per column, in the order SetParamsInsert fills them by position.
        /// </summary>
        private static void AddColumnParams(SqlCommand scCommand)
        {
            scCommand.Parameters.AddRange(new SqlParameter[]
            {
                new SqlParameter("@fldProductCode", SqlDbType.NVarChar),
                new SqlParameter("@fldProductEANBarcode", SqlDbType.BigInt),
                new SqlParameter("@fldProductGeneralStatement", SqlDbType.NVarChar),
                new SqlParameter("@fldProductDescription", SqlDbType.NVarChar),
                new SqlParameter("@fldProductFixWeight", SqlDbType.Money),
                new SqlParameter("@fldProductMinWeight", SqlDbType.Money),
                new SqlParameter("@fldProductMaxWeight", SqlDbType.Money),
                new SqlParameter("@fldProductMSAGrade", SqlDbType.SmallInt),
                new SqlParameter("@fldProductHungStyle", SqlDbType.NVarChar),
                new SqlParameter("@fldMSAGrillGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSACornGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSARoastGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSAStirFryGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSASlowCookGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSAThinSliceGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldProductActive", SqlDbType.Bit),
                new SqlParameter("@fldProductEnterPieces", SqlDbType.Bit),
                new SqlParameter("@fldProductPrice", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductUseExpiry", SqlDbType.Bit),
                new SqlParameter("@fldProductTareWeight", SqlDbType.Money),
                new SqlParameter("@fldProductTypeID", SqlDbType.Int),
                new SqlParameter("@fldProductTax", SqlDbType.Bit),
                new SqlParameter("@fldProductWeightBase", SqlDbType.Bit),
                new SqlParameter("@fldSpecieCode", SqlDbType.SmallInt),
                new SqlParameter("@fldProductPackage", SqlDbType.NVarChar),
                new SqlParameter("@fldProductGrade", SqlDbType.NVarChar),
                new SqlParameter("@fldProductAccountingCode", SqlDbType.NVarChar),
                new SqlParameter("@fldProductMinLevel", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductValue", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductLevel", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductPieces", SqlDbType.Int),
                new SqlParameter("@fldProductMinLevel2", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductMaxLevel", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductLevelDays", SqlDbType.NVarChar),
                new SqlParameter("@fldProductLevelDays2", SqlDbType.NVarChar),
                new SqlParameter("@fldProductLastPrint", SqlDbType.DateTime),
                new SqlParameter("@fldProductTriger", SqlDbType.Bit),
                new SqlParameter("@fldProductLastWarning", SqlDbType.DateTime),
                new SqlParameter("@fldProductMaxLevel2", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductLevelWeight", SqlDbType.Money),
                new SqlParameter("@fldProductCounter", SqlDbType.Bit),
                new SqlParameter("@fldProductShelfSize", SqlDbType.Int),
                new SqlParameter("@fldProductPicked", SqlDbType.Int),
                new SqlParameter("@fldProductLocationID", SqlDbType.BigInt),
                new SqlParameter("@fldProductCustCode", SqlDbType.NVarChar),
                new SqlParameter("@fldProductNonInventory", SqlDbType.Bit),
                new SqlParameter("@fldProductPackets", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductPacked", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductPackedWeight", SqlDbType.Money),
                new SqlParameter("@fldProductNutritionAllergens", SqlDbType.NVarChar),
                new SqlParameter("@fldProductNutritionIngredients", SqlDbType.NVarChar),
                new SqlParameter("@fldProductNutritionPotassium", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionSodium", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionSugars", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionCarbTotal", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionFat", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionFatTotal", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionProtein", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionEnergy", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionSize", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductNutritionServes", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductCategoryID", SqlDbType.BigInt),
                new SqlParameter("@fldProductCustom1", SqlDbType.NVarChar),
                new SqlParameter("@fldProductCustom2", SqlDbType.NVarChar),
                new SqlParameter("@fldProductCustom3", SqlDbType.NVarChar),
                new SqlParameter("@fldProductCustomText1", SqlDbType.NVarChar),
                new SqlParameter("@fldProductCustomText2", SqlDbType.NVarChar),
                new SqlParameter("@fldProductRetailReadyPackage", SqlDbType.NVarChar),
                new SqlParameter("@fldPriceRetailCost", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice1", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice2", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice3", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice4", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice5", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice6", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductRetailReadyDescription", SqlDbType.NVarChar),
                new SqlParameter("@fldProductPickedTarget", SqlDbType.Int),
                new SqlParameter("@fldProductPickedTargetWeight", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductRetailReadyFixWeight", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductPiecesDependent", SqlDbType.Bit),
                new SqlParameter("@fldPriceRetailPrice7", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice8", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice9", SqlDbType.SmallMoney),
                new SqlParameter("@fldPriceRetailPrice10", SqlDbType.SmallMoney),
                new SqlParameter("@fldProductHideReplenishment", SqlDbType.Bit),
                new SqlParameter("@fldProductWarningDays", SqlDbType.Int),
                new SqlParameter("@fldMSAShabuShabuGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldMSAYakinikuGradeID", SqlDbType.BigInt),
                new SqlParameter("@fldProductFrozen", SqlDbType.Bit),
                new SqlParameter("@fldProductExport", SqlDbType.Bit),
                new SqlParameter("@fldProductCustom4", SqlDbType.NVarChar),
                new SqlParameter("@fldProductCustom5", SqlDbType.NVarChar),
                new SqlParameter("@ProductIsSynch", SqlDbType.Bit),
                new SqlParameter("@ProductLabel", SqlDbType.NVarChar),
                new SqlParameter("@ProductPrice2", SqlDbType.Decimal),
                new SqlParameter("@ProductPosForeColor", SqlDbType.Char),
                new SqlParameter("@ProductPosBackColor", SqlDbType.Char),
                new SqlParameter("@ProductPosSortOrder", SqlDbType.Int),
                new SqlParameter("@ProductMinPrice", SqlDbType.Decimal),
                new SqlParameter("@PosAllowDiscount", SqlDbType.Bit),
                new SqlParameter("@IgnoreVariableMeasure", SqlDbType.Bit),
                new SqlParameter("@ProductGLCode", SqlDbType.NVarChar),
                new SqlParameter("@fldMSARoastCombiOvenGradeID", SqlDbType.Int),
                new SqlParameter("@fldMSASousVideDicedGradeID", SqlDbType.Int),
                new SqlParameter("@fldMSARoastCold2GradeID", SqlDbType.Int),
                new SqlParameter("@fldMSARoastCold10GradeID", SqlDbType.Int),
                new SqlParameter("@fldModifiedDate", SqlDbType.DateTime)
            });
        }

        /// <summary>
        /// The UPDATE holds the same parameters in the same order as the INSERT.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            SetParamsInsert(scCommand);
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strfldProductCode;
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql =
"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
"MERGE INTO [Product] AS d\r\n" +
"USING [#Source] AS s\r\n" +
"ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))\r\n";
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                strSql += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }
            if (blnInsert)
            {
                strSql += "WHEN NOT MATCHED BY TARGET\r\n";
                strSql += "    THEN INSERT ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate])\r\n";
                strSql += "    VALUES (s.[fldProductCode], s.[fldProductEANBarcode], s.[fldProductGeneralStatement], s.[fldProductDescription], s.[fldProductFixWeight], s.[fldProductMinWeight], s.[fldProductMaxWeight], s.[fldProductMSAGrade], s.[fldProductHungStyle], s.[fldMSAGrillGradeID], s.[fldMSACornGradeID], s.[fldMSARoastGradeID], s.[fldMSAStirFryGradeID], s.[fldMSASlowCookGradeID], s.[fldMSAThinSliceGradeID], s.[fldProductActive], s.[fldProductEnterPieces], s.[fldProductPrice], s.[fldProductUseExpiry], s.[fldProductTareWeight], s.[fldProductTypeID], s.[fldProductTax], s.[fldProductWeightBase], s.[fldSpecieCode], s.[fldProductPackage], s.[fldProductGrade], s.[fldProductAccountingCode], s.[fldProductMinLevel], s.[fldProductValue], s.[fldProductLevel], s.[fldProductPieces], s.[fldProductMinLevel2], s.[fldProductMaxLevel], s.[fldProductLevelDays], s.[fldProductLevelDays2], s.[fldProductLastPrint], s.[fldProductTriger], s.[fldProductLastWarning], s.[fldProductMaxLevel2], s.[fldProductLevelWeight], s.[fldProductCounter], s.[fldProductShelfSize], s.[fldProductPicked], s.[fldProductLocationID], s.[fldProductCustCode], s.[fldProductNonInventory], s.[fldProductPackets], s.[fldProductPacked], s.[fldProductPackedWeight], s.[fldProductNutritionAllergens], s.[fldProductNutritionIngredients], s.[fldProductNutritionPotassium], s.[fldProductNutritionSodium], s.[fldProductNutritionSugars], s.[fldProductNutritionCarbTotal], s.[fldProductNutritionFat], s.[fldProductNutritionFatTotal], s.[fldProductNutritionProtein], s.[fldProductNutritionEnergy], s.[fldProductNutritionSize], s.[fldProductNutritionServes], s.[fldProductCategoryID], s.[fldProductCustom1], s.[fldProductCustom2], s.[fldProductCustom3], s.[fldProductCustomText1], s.[fldProductCustomText2], s.[fldProductRetailReadyPackage], s.[fldPriceRetailCost], s.[fldPriceRetailPrice1], s.[fldPriceRetailPrice2], s.[fldPriceRetailPrice3], s.[fldPriceRetailPrice4], s.[fldPriceRetailPrice5], s.[fldPriceRetailPrice6], s.[fldProductRetailReadyDescription], s.[fldProductPickedTarget], s.[fldProductPickedTargetWeight], s.[fldProductRetailReadyFixWeight], s.[fldProductPiecesDependent], s.[fldPriceRetailPrice7], s.[fldPriceRetailPrice8], s.[fldPriceRetailPrice9], s.[fldPriceRetailPrice10], s.[fldProductHideReplenishment], s.[fldProductWarningDays], s.[fldMSAShabuShabuGradeID], s.[fldMSAYakinikuGradeID], s.[fldProductFrozen], s.[fldProductExport], s.[fldProductCustom4], s.[fldProductCustom5], s.[ProductIsSynch], s.[ProductLabel], s.[ProductPrice2], s.[ProductPosForeColor], s.[ProductPosBackColor], s.[ProductPosSortOrder], s.[ProductMinPrice], s.[PosAllowDiscount], s.[IgnoreVariableMeasure], s.[ProductGLCode], s.[fldMSARoastCombiOvenGradeID], s.[fldMSASousVideDicedGradeID], s.[fldMSARoastCold2GradeID], s.[fldMSARoastCold10GradeID], s.[fldModifiedDate])\r\n";
            }
            if (blnDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSql += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSql += "    THEN UPDATE SET d.[fldProductEANBarcode] = s.[fldProductEANBarcode], d.[fldProductGeneralStatement] = s.[fldProductGeneralStatement], d.[fldProductDescription] = s.[fldProductDescription], d.[fldProductFixWeight] = s.[fldProductFixWeight], d.[fldProductMinWeight] = s.[fldProductMinWeight], d.[fldProductMaxWeight] = s.[fldProductMaxWeight], d.[fldProductMSAGrade] = s.[fldProductMSAGrade], d.[fldProductHungStyle] = s.[fldProductHungStyle], d.[fldMSAGrillGradeID] = s.[fldMSAGrillGradeID], d.[fldMSACornGradeID] = s.[fldMSACornGradeID], d.[fldMSARoastGradeID] = s.[fldMSARoastGradeID], d.[fldMSAStirFryGradeID] = s.[fldMSAStirFryGradeID], d.[fldMSASlowCookGradeID] = s.[fldMSASlowCookGradeID], d.[fldMSAThinSliceGradeID] = s.[fldMSAThinSliceGradeID], d.[fldProductActive] = s.[fldProductActive], d.[fldProductEnterPieces] = s.[fldProductEnterPieces], d.[fldProductPrice] = s.[fldProductPrice], d.[fldProductUseExpiry] = s.[fldProductUseExpiry], d.[fldProductTareWeight] = s.[fldProductTareWeight], d.[fldProductTypeID] = s.[fldProductTypeID], d.[fldProductTax] = s.[fldProductTax], d.[fldProductWeightBase] = s.[fldProductWeightBase], d.[fldSpecieCode] = s.[fldSpecieCode], d.[fldProductPackage] = s.[fldProductPackage], d.[fldProductGrade] = s.[fldProductGrade], d.[fldProductAccountingCode] = s.[fldProductAccountingCode], d.[fldProductMinLevel] = s.[fldProductMinLevel], d.[fldProductValue] = s.[fldProductValue], d.[fldProductLevel] = s.[fldProductLevel], d.[fldProductPieces] = s.[fldProductPieces], d.[fldProductMinLevel2] = s.[fldProductMinLevel2], d.[fldProductMaxLevel] = s.[fldProductMaxLevel], d.[fldProductLevelDays] = s.[fldProductLevelDays], d.[fldProductLevelDays2] = s.[fldProductLevelDays2], d.[fldProductLastPrint] = s.[fldProductLastPrint], d.[fldProductTriger] = s.[fldProductTriger], d.[fldProductLastWarning] = s.[fldProductLastWarning], d.[fldProductMaxLevel2] = s.[fldProductMaxLevel2], d.[fldProductLevelWeight] = s.[fldProductLevelWeight], d.[fldProductCounter] = s.[fldProductCounter], d.[fldProductShelfSize] = s.[fldProductShelfSize], d.[fldProductPicked] = s.[fldProductPicked], d.[fldProductLocationID] = s.[fldProductLocationID], d.[fldProductCustCode] = s.[fldProductCustCode], d.[fldProductNonInventory] = s.[fldProductNonInventory], d.[fldProductPackets] = s.[fldProductPackets], d.[fldProductPacked] = s.[fldProductPacked], d.[fldProductPackedWeight] = s.[fldProductPackedWeight], d.[fldProductNutritionAllergens] = s.[fldProductNutritionAllergens], d.[fldProductNutritionIngredients] = s.[fldProductNutritionIngredients], d.[fldProductNutritionPotassium] = s.[fldProductNutritionPotassium], d.[fldProductNutritionSodium] = s.[fldProductNutritionSodium], d.[fldProductNutritionSugars] = s.[fldProductNutritionSugars], d.[fldProductNutritionCarbTotal] = s.[fldProductNutritionCarbTotal], d.[fldProductNutritionFat] = s.[fldProductNutritionFat], d.[fldProductNutritionFatTotal] = s.[fldProductNutritionFatTotal], d.[fldProductNutritionProtein] = s.[fldProductNutritionProtein], d.[fldProductNutritionEnergy] = s.[fldProductNutritionEnergy], d.[fldProductNutritionSize] = s.[fldProductNutritionSize], d.[fldProductNutritionServes] = s.[fldProductNutritionServes], d.[fldProductCategoryID] = s.[fldProductCategoryID], d.[fldProductCustom1] = s.[fldProductCustom1], d.[fldProductCustom2] = s.[fldProductCustom2], d.[fldProductCustom3] = s.[fldProductCustom3], d.[fldProductCustomText1] = s.[fldProductCustomText1], d.[fldProductCustomText2] = s.[fldProductCustomText2], d.[fldProductRetailReadyPackage] = s.[fldProductRetailReadyPackage], d.[fldPriceRetailCost] = s.[fldPriceRetailCost], d.[fldPriceRetailPrice1] = s.[fldPriceRetailPrice1], d.[fldPriceRetailPrice2] = s.[fldPriceRetailPrice2], d.[fldPriceRetailPrice3] = s.[fldPriceRetailPrice3], d.[fldPriceRetailPrice4] = s.[fldPriceRetailPrice4], d.[fldPriceRetailPrice5] = s.[fldPriceRetailPrice5], d.[fldPriceRetailPrice6] = s.[fldPriceRetailPrice6], d.[fldProductRetailReadyDescription] = s.[fldProductRetailReadyDescription], d.[fldProductPickedTarget] = s.[fldProductPickedTarget], d.[fldProductPickedTargetWeight] = s.[fldProductPickedTargetWeight], d.[fldProductRetailReadyFixWeight] = s.[fldProductRetailReadyFixWeight], d.[fldProductPiecesDependent] = s.[fldProductPiecesDependent], d.[fldPriceRetailPrice7] = s.[fldPriceRetailPrice7], d.[fldPriceRetailPrice8] = s.[fldPriceRetailPrice8], d.[fldPriceRetailPrice9] = s.[fldPriceRetailPrice9], d.[fldPriceRetailPrice10] = s.[fldPriceRetailPrice10], d.[fldProductHideReplenishment] = s.[fldProductHideReplenishment], d.[fldProductWarningDays] = s.[fldProductWarningDays], d.[fldMSAShabuShabuGradeID] = s.[fldMSAShabuShabuGradeID], d.[fldMSAYakinikuGradeID] = s.[fldMSAYakinikuGradeID], d.[fldProductFrozen] = s.[fldProductFrozen], d.[fldProductExport] = s.[fldProductExport], d.[fldProductCustom4] = s.[fldProductCustom4], d.[fldProductCustom5] = s.[fldProductCustom5], d.[ProductIsSynch] = s.[ProductIsSynch], d.[ProductLabel] = s.[ProductLabel], d.[ProductPrice2] = s.[ProductPrice2], d.[ProductPosForeColor] = s.[ProductPosForeColor], d.[ProductPosBackColor] = s.[ProductPosBackColor], d.[ProductPosSortOrder] = s.[ProductPosSortOrder], d.[ProductMinPrice] = s.[ProductMinPrice], d.[PosAllowDiscount] = s.[PosAllowDiscount], d.[IgnoreVariableMeasure] = s.[IgnoreVariableMeasure], d.[ProductGLCode] = s.[ProductGLCode], d.[fldMSARoastCombiOvenGradeID] = s.[fldMSARoastCombiOvenGradeID], d.[fldMSASousVideDicedGradeID] = s.[fldMSASousVideDicedGradeID], d.[fldMSARoastCold2GradeID] = s.[fldMSARoastCold2GradeID], d.[fldMSARoastCold10GradeID] = s.[fldMSARoastCold10GradeID], d.[fldModifiedDate] = s.[fldModifiedDate]\r\n";
            }
            strSql += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSql += "SELECT * FROM @Output";
            return new SqlCommand(strSql, scConnection, stTransaction)
                   {
                       CommandTimeout = SQLTIMEOUT
                   };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql =
"DELETE d\r\n" +
"FROM [Product] d\r\n" +
"INNER JOIN [#Source] s ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))";
            return new SqlCommand(strSql, scConnection, stTransaction)
                   {
                       CommandTimeout = SQLTIMEOUT
                   };
        }

        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_strfldProductCode;
            drRow[1] = m_lngfldProductEANBarcode;
            drRow[2] = m_strfldProductGeneralStatement;
            drRow[3] = m_strfldProductDescription;
            drRow[4] = m_decfldProductFixWeight.HasValue ? m_decfldProductFixWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[5] = m_decfldProductMinWeight.HasValue ? m_decfldProductMinWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[6] = m_decfldProductMaxWeight.HasValue ? m_decfldProductMaxWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[7] = m_shtfldProductMSAGrade.HasValue ? m_shtfldProductMSAGrade.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[8] = m_strfldProductHungStyle??((object)System.DBNull.Value);
            drRow[9] = m_lngfldMSAGrillGradeID;
            drRow[10] = m_lngfldMSACornGradeID;
            drRow[11] = m_lngfldMSARoastGradeID;
            drRow[12] = m_lngfldMSAStirFryGradeID;
            drRow[13] = m_lngfldMSASlowCookGradeID;
            drRow[14] = m_lngfldMSAThinSliceGradeID;
            drRow[15] = m_blnfldProductActive;
            drRow[16] = m_blnfldProductEnterPieces;
            drRow[17] = m_decfldProductPrice.HasValue ? m_decfldProductPrice.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[18] = m_blnfldProductUseExpiry;
            drRow[19] = m_decfldProductTareWeight.HasValue ? m_decfldProductTareWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[20] = m_intfldProductTypeID.HasValue ? m_intfldProductTypeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[21] = m_blnfldProductTax.HasValue ? m_blnfldProductTax.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[22] = m_blnfldProductWeightBase.HasValue ? m_blnfldProductWeightBase.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[23] = m_shtfldSpecieCode.HasValue ? m_shtfldSpecieCode.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[24] = m_strfldProductPackage??((object)System.DBNull.Value);
            drRow[25] = m_strfldProductGrade??((object)System.DBNull.Value);
            drRow[26] = m_strfldProductAccountingCode??((object)System.DBNull.Value);
            drRow[27] = m_decfldProductMinLevel.HasValue ? m_decfldProductMinLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[28] = m_decfldProductValue.HasValue ? m_decfldProductValue.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[29] = m_decfldProductLevel.HasValue ? m_decfldProductLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[30] = m_intfldProductPieces.HasValue ? m_intfldProductPieces.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[31] = m_decfldProductMinLevel2.HasValue ? m_decfldProductMinLevel2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[32] = m_decfldProductMaxLevel.HasValue ? m_decfldProductMaxLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[33] = m_strfldProductLevelDays??((object)System.DBNull.Value);
            drRow[34] = m_strfldProductLevelDays2??((object)System.DBNull.Value);
            drRow[35] = m_dfldProductLastPrint.HasValue ? m_dfldProductLastPrint.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[36] = m_blnfldProductTriger.HasValue ? m_blnfldProductTriger.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[37] = m_dfldProductLastWarning.HasValue ? m_dfldProductLastWarning.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[38] = m_decfldProductMaxLevel2.HasValue ? m_decfldProductMaxLevel2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[39] = m_decfldProductLevelWeight.HasValue ? m_decfldProductLevelWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[40] = m_blnfldProductCounter.HasValue ? m_blnfldProductCounter.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[41] = m_intfldProductShelfSize.HasValue ? m_intfldProductShelfSize.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[42] = m_intfldProductPicked.HasValue ? m_intfldProductPicked.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[43] = m_lngfldProductLocationID.HasValue ? m_lngfldProductLocationID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[44] = m_strfldProductCustCode??((object)System.DBNull.Value);
            drRow[45] = m_blnfldProductNonInventory.HasValue ? m_blnfldProductNonInventory.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[46] = m_decfldProductPackets.HasValue ? m_decfldProductPackets.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[47] = m_decfldProductPacked.HasValue ? m_decfldProductPacked.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[48] = m_decfldProductPackedWeight.HasValue ? m_decfldProductPackedWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[49] = m_strfldProductNutritionAllergens??((object)System.DBNull.Value);
            drRow[50] = m_strfldProductNutritionIngredients??((object)System.DBNull.Value);
            drRow[51] = m_decfldProductNutritionPotassium.HasValue ? m_decfldProductNutritionPotassium.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[52] = m_decfldProductNutritionSodium.HasValue ? m_decfldProductNutritionSodium.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[53] = m_decfldProductNutritionSugars.HasValue ? m_decfldProductNutritionSugars.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[54] = m_decfldProductNutritionCarbTotal.HasValue ? m_decfldProductNutritionCarbTotal.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[55] = m_decfldProductNutritionFat.HasValue ? m_decfldProductNutritionFat.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[56] = m_decfldProductNutritionFatTotal.HasValue ? m_decfldProductNutritionFatTotal.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[57] = m_decfldProductNutritionProtein.HasValue ? m_decfldProductNutritionProtein.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[58] = m_decfldProductNutritionEnergy.HasValue ? m_decfldProductNutritionEnergy.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[59] = m_decfldProductNutritionSize.HasValue ? m_decfldProductNutritionSize.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[60] = m_decfldProductNutritionServes.HasValue ? m_decfldProductNutritionServes.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[61] = m_lngfldProductCategoryID.HasValue ? m_lngfldProductCategoryID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[62] = m_strfldProductCustom1??((object)System.DBNull.Value);
            drRow[63] = m_strfldProductCustom2??((object)System.DBNull.Value);
            drRow[64] = m_strfldProductCustom3??((object)System.DBNull.Value);
            drRow[65] = m_strfldProductCustomText1??((object)System.DBNull.Value);
            drRow[66] = m_strfldProductCustomText2??((object)System.DBNull.Value);
            drRow[67] = m_strfldProductRetailReadyPackage??((object)System.DBNull.Value);
            drRow[68] = m_decfldPriceRetailCost.HasValue ? m_decfldPriceRetailCost.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[69] = m_decfldPriceRetailPrice1.HasValue ? m_decfldPriceRetailPrice1.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[70] = m_decfldPriceRetailPrice2.HasValue ? m_decfldPriceRetailPrice2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[71] = m_decfldPriceRetailPrice3.HasValue ? m_decfldPriceRetailPrice3.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[72] = m_decfldPriceRetailPrice4.HasValue ? m_decfldPriceRetailPrice4.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[73] = m_decfldPriceRetailPrice5.HasValue ? m_decfldPriceRetailPrice5.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[74] = m_decfldPriceRetailPrice6.HasValue ? m_decfldPriceRetailPrice6.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[75] = m_strfldProductRetailReadyDescription??((object)System.DBNull.Value);
            drRow[76] = m_intfldProductPickedTarget.HasValue ? m_intfldProductPickedTarget.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[77] = m_decfldProductPickedTargetWeight.HasValue ? m_decfldProductPickedTargetWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[78] = m_decfldProductRetailReadyFixWeight.HasValue ? m_decfldProductRetailReadyFixWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[79] = m_blnfldProductPiecesDependent.HasValue ? m_blnfldProductPiecesDependent.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[80] = m_decfldPriceRetailPrice7.HasValue ? m_decfldPriceRetailPrice7.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[81] = m_decfldPriceRetailPrice8.HasValue ? m_decfldPriceRetailPrice8.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[82] = m_decfldPriceRetailPrice9.HasValue ? m_decfldPriceRetailPrice9.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[83] = m_decfldPriceRetailPrice10.HasValue ? m_decfldPriceRetailPrice10.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[84] = m_blnfldProductHideReplenishment.HasValue ? m_blnfldProductHideReplenishment.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[85] = m_intfldProductWarningDays.HasValue ? m_intfldProductWarningDays.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[86] = m_lngfldMSAShabuShabuGradeID;
            drRow[87] = m_lngfldMSAYakinikuGradeID;
            drRow[88] = m_blnfldProductFrozen.HasValue ? m_blnfldProductFrozen.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[89] = m_blnfldProductExport.HasValue ? m_blnfldProductExport.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[90] = m_strfldProductCustom4??((object)System.DBNull.Value);
            drRow[91] = m_strfldProductCustom5??((object)System.DBNull.Value);
            drRow[92] = m_blnProductIsSynch.HasValue ? m_blnProductIsSynch.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[93] = m_strProductLabel??((object)System.DBNull.Value);
            drRow[94] = m_decProductPrice2.HasValue ? m_decProductPrice2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[95] = m_strProductPosForeColor??((object)System.DBNull.Value);
            drRow[96] = m_strProductPosBackColor??((object)System.DBNull.Value);
            drRow[97] = m_intProductPosSortOrder.HasValue ? m_intProductPosSortOrder.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[98] = m_decProductMinPrice.HasValue ? m_decProductMinPrice.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[99] = m_blnPosAllowDiscount;
            drRow[100] = m_blnIgnoreVariableMeasure.HasValue ? m_blnIgnoreVariableMeasure.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[101] = m_strProductGLCode??((object)System.DBNull.Value);
            drRow[102] = m_intfldMSARoastCombiOvenGradeID.HasValue ? m_intfldMSARoastCombiOvenGradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[103] = m_intfldMSASousVideDicedGradeID.HasValue ? m_intfldMSASousVideDicedGradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[104] = m_intfldMSARoastCold2GradeID.HasValue ? m_intfldMSARoastCold2GradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[105] = m_intfldMSARoastCold10GradeID.HasValue ? m_intfldMSARoastCold10GradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[106] = m_dfldModifiedDate.HasValue ? m_dfldModifiedDate.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[107] = m_blnIsDirty;
        }

        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_strfldProductCode;
        }

        public sealed partial class Ordinals
        {
            public int FieldfldProductCode;
            public int FieldfldProductEANBarcode;
            public int FieldfldProductGeneralStatement;
            public int FieldfldProductDescription;
            public int FieldfldProductFixWeight;
            public int FieldfldProductMinWeight;
            public int FieldfldProductMaxWeight;
            public int FieldfldProductMSAGrade;
            public int FieldfldProductHungStyle;
            public int FieldfldMSAGrillGradeID;
            public int FieldfldMSACornGradeID;
            public int FieldfldMSARoastGradeID;
            public int FieldfldMSAStirFryGradeID;
            public int FieldfldMSASlowCookGradeID;
            public int FieldfldMSAThinSliceGradeID;
            public int FieldfldProductActive;
            public int FieldfldProductEnterPieces;
            public int FieldfldProductPrice;
            public int FieldfldProductUseExpiry;
            public int FieldfldProductTareWeight;
            public int FieldfldProductTypeID;
            public int FieldfldProductTax;
            public int FieldfldProductWeightBase;
            public int FieldfldSpecieCode;
            public int FieldfldProductPackage;
            public int FieldfldProductGrade;
            public int FieldfldProductAccountingCode;
            public int FieldfldProductMinLevel;
            public int FieldfldProductValue;
            public int FieldfldProductLevel;
            public int FieldfldProductPieces;
            public int FieldfldProductMinLevel2;
            public int FieldfldProductMaxLevel;
            public int FieldfldProductLevelDays;
            public int FieldfldProductLevelDays2;
            public int FieldfldProductLastPrint;
            public int FieldfldProductTriger;
            public int FieldfldProductLastWarning;
            public int FieldfldProductMaxLevel2;
            public int FieldfldProductLevelWeight;
            public int FieldfldProductCounter;
            public int FieldfldProductShelfSize;
            public int FieldfldProductPicked;
            public int FieldfldProductLocationID;
            public int FieldfldProductCustCode;
            public int FieldfldProductNonInventory;
            public int FieldfldProductPackets;
            public int FieldfldProductPacked;
            public int FieldfldProductPackedWeight;
            public int FieldfldProductNutritionAllergens;
            public int FieldfldProductNutritionIngredients;
            public int FieldfldProductNutritionPotassium;
            public int FieldfldProductNutritionSodium;
            public int FieldfldProductNutritionSugars;
            public int FieldfldProductNutritionCarbTotal;
            public int FieldfldProductNutritionFat;
            public int FieldfldProductNutritionFatTotal;
            public int FieldfldProductNutritionProtein;
            public int FieldfldProductNutritionEnergy;
            public int FieldfldProductNutritionSize;
            public int FieldfldProductNutritionServes;
            public int FieldfldProductCategoryID;
            public int FieldfldProductCustom1;
            public int FieldfldProductCustom2;
            public int FieldfldProductCustom3;
            public int FieldfldProductCustomText1;
            public int FieldfldProductCustomText2;
            public int FieldfldProductRetailReadyPackage;
            public int FieldfldPriceRetailCost;
            public int FieldfldPriceRetailPrice1;
            public int FieldfldPriceRetailPrice2;
            public int FieldfldPriceRetailPrice3;
            public int FieldfldPriceRetailPrice4;
            public int FieldfldPriceRetailPrice5;
            public int FieldfldPriceRetailPrice6;
            public int FieldfldProductRetailReadyDescription;
            public int FieldfldProductPickedTarget;
            public int FieldfldProductPickedTargetWeight;
            public int FieldfldProductRetailReadyFixWeight;
            public int FieldfldProductPiecesDependent;
            public int FieldfldPriceRetailPrice7;
            public int FieldfldPriceRetailPrice8;
            public int FieldfldPriceRetailPrice9;
            public int FieldfldPriceRetailPrice10;
            public int FieldfldProductHideReplenishment;
            public int FieldfldProductWarningDays;
            public int FieldfldMSAShabuShabuGradeID;
            public int FieldfldMSAYakinikuGradeID;
            public int FieldfldProductFrozen;
            public int FieldfldProductExport;
            public int FieldfldProductCustom4;
            public int FieldfldProductCustom5;
            public int FieldProductIsSynch;
            public int FieldProductLabel;
            public int FieldProductPrice2;
            public int FieldProductPosForeColor;
            public int FieldProductPosBackColor;
            public int FieldProductPosSortOrder;
            public int FieldProductMinPrice;
            public int FieldPosAllowDiscount;
            public int FieldIgnoreVariableMeasure;
            public int FieldProductGLCode;
            public int FieldfldMSARoastCombiOvenGradeID;
            public int FieldfldMSASousVideDicedGradeID;
            public int FieldfldMSARoastCold2GradeID;
            public int FieldfldMSARoastCold10GradeID;
            public int FieldfldModifiedDate;
        }
    }
}
