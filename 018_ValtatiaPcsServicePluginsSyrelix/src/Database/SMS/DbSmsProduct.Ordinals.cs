/*
 * Maps the columns of a SQL Server result set to product field positions, and records how many
 * rows a data-changing operation inserted, updated and deleted. The Ordinals constructor reads
 * every column name from the reader once and lowercases it. It then looks up each expected product
 * column by name, with an optional prefix, and stores that column's position or -1 when the column
 * is absent. Changes is a small immutable tally whose total is computed once, when it is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using Valtatia.SMSOrders;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// Product data model
    /// This model represents a product in the SMS database
    /// </summary>
    public partial class DbSmsProduct: INotifyPropertyChanged
    {
        /// <summary>
        /// Column indexes after reading all fields from a table (each field has a matching index)
        /// </summary>
        public sealed partial class Ordinals
        {
            /// <summary>
            /// Takes a reader that already has its result schema and an optional column prefix; a
            /// null prefix is treated as empty. The column names are lowercased but the prefix is
            /// not, so the prefix must be given in lowercase to match. For example, with prefix
            /// "p_" a column named "P_ProductID" becomes "p_productid" and is found. With prefix
            /// "P_" the lookup text is "P_productid", nothing matches, and the field gets -1.
            /// </summary>
            public Ordinals(SqlDataReader reader, string fieldPrefix = null)
            {
                // Names are added in column order, so a name's position in this list equals the
                // reader's ordinal for that column.
                var names = new List<string>();

                // A reader with zero columns leaves the list empty, and every field lookup below
                // then yields -1.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Lowercasing makes the lookups ignore the case of the database column names.
                    // ToLower follows the current culture's casing rules.
                    names.Add(reader.GetName(i).ToLower());
                }
                
                // IndexOf returns the first matching position. If a result set has the same column
                // name twice, as a join can produce, the first occurrence wins, and a column that
                // is missing gives -1. A prefix lets a caller pick out one table's columns when
                // the query gives them aliases that start with that prefix.
                FieldProductID = names.IndexOf((fieldPrefix ?? string.Empty) +"productid");
                FieldProductPLUCode = names.IndexOf((fieldPrefix ?? string.Empty) +"productplucode");
                FieldProductTypeID = names.IndexOf((fieldPrefix ?? string.Empty) +"producttypeid");
                FieldProductDescription = names.IndexOf((fieldPrefix ?? string.Empty) +"productdescription");
                FieldProductPackagingID = names.IndexOf((fieldPrefix ?? string.Empty) +"productpackagingid");
                FieldProductPrice = names.IndexOf((fieldPrefix ?? string.Empty) +"productprice");
                // Price levels 1 to 20 are looked up here and levels 21 to 30 further down. The
                // order of these assignments does not matter, because each lookup is by name
                // rather than by position.
                FieldPriceLvl1 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl1");
                FieldPriceLvl2 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl2");
                FieldPriceLvl3 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl3");
                FieldPriceLvl4 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl4");
                FieldPriceLvl5 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl5");
                FieldPriceLvl6 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl6");
                FieldPriceLvl7 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl7");
                FieldPriceLvl8 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl8");
                FieldPriceLvl9 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl9");
                FieldPriceLvl10 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl10");
                FieldPriceLvl11 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl11");
                FieldPriceLvl12 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl12");
                FieldPriceLvl13 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl13");
                FieldPriceLvl14 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl14");
                FieldPriceLvl15 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl15");
                FieldPriceLvl16 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl16");
                FieldPriceLvl17 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl17");
                FieldPriceLvl18 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl18");
                FieldPriceLvl19 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl19");
                FieldPriceLvl20 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl20");
                FieldProductInactive = names.IndexOf((fieldPrefix ?? string.Empty) +"productinactive");
                FieldProductWeightBased = names.IndexOf((fieldPrefix ?? string.Empty) +"productweightbased");
                FieldProductEANBarcode = names.IndexOf((fieldPrefix ?? string.Empty) +"producteanbarcode");
                // Each lookup text must match the lowercased column name letter for letter. There
                // is no partial or approximate matching, so any difference in spelling leaves the
                // field at -1.
                FieldCyhperType = names.IndexOf((fieldPrefix ?? string.Empty) +"cyhpertype");
                FieldCompanyTypeID = names.IndexOf((fieldPrefix ?? string.Empty) +"companytypeid");
                FieldProductAccountingCode = names.IndexOf((fieldPrefix ?? string.Empty) +"productaccountingcode");
                FieldProductTax = names.IndexOf((fieldPrefix ?? string.Empty) +"producttax");
                FieldProductLocationID = names.IndexOf((fieldPrefix ?? string.Empty) +"productlocationid");
                FieldProductWeight = names.IndexOf((fieldPrefix ?? string.Empty) +"productweight");
                FieldProductTypeOrder = names.IndexOf((fieldPrefix ?? string.Empty) +"producttypeorder");
                FieldSpecieCode = names.IndexOf((fieldPrefix ?? string.Empty) +"speciecode");
                FieldProductAreaID = names.IndexOf((fieldPrefix ?? string.Empty) +"productareaid");
                FieldProductGroupID = names.IndexOf((fieldPrefix ?? string.Empty) +"productgroupid");
                FieldProductCost = names.IndexOf((fieldPrefix ?? string.Empty) +"productcost");
                FieldProductOrderWarn = names.IndexOf((fieldPrefix ?? string.Empty) +"productorderwarn");
                FieldProductCustomText1 = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomtext1");
                FieldProductCustomText2 = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomtext2");
                FieldProductCustomerCode = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomercode");
                FieldProductIsSynch = names.IndexOf((fieldPrefix ?? string.Empty) +"productissynch");
                FieldPackSizeID = names.IndexOf((fieldPrefix ?? string.Empty) +"packsizeid");
                FieldProductLastSyncBL = names.IndexOf((fieldPrefix ?? string.Empty) +"productlastsyncbl");
                FieldProductLastSyncBN = names.IndexOf((fieldPrefix ?? string.Empty) +"productlastsyncbn");
                FieldProductLastSyncFS = names.IndexOf((fieldPrefix ?? string.Empty) +"productlastsyncfs");
                FieldProductBrandName = names.IndexOf((fieldPrefix ?? string.Empty) +"productbrandname");
                FieldUnitOfMeasureID = names.IndexOf((fieldPrefix ?? string.Empty) +"unitofmeasureid");
                FieldProductCurrentQTY = names.IndexOf((fieldPrefix ?? string.Empty) +"productcurrentqty");
                FieldProductCurrentWeight = names.IndexOf((fieldPrefix ?? string.Empty) +"productcurrentweight");
                // This is the second block of price levels, 21 to 30. Like every other field here,
                // each one is resolved independently against the same name list.
                FieldPriceLvl21 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl21");
                FieldPriceLvl22 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl22");
                FieldPriceLvl23 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl23");
                FieldPriceLvl24 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl24");
                FieldPriceLvl25 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl25");
                FieldPriceLvl26 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl26");
                FieldPriceLvl27 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl27");
                FieldPriceLvl28 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl28");
                FieldPriceLvl29 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl29");
                FieldPriceLvl30 = names.IndexOf((fieldPrefix ?? string.Empty) +"pricelvl30");
                FieldProductCustomText3 = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomtext3");
                FieldProductCustomText4 = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomtext4");
                FieldProductCustomText5 = names.IndexOf((fieldPrefix ?? string.Empty) +"productcustomtext5");
                FieldProductReplacementCode1 = names.IndexOf((fieldPrefix ?? string.Empty) +"productreplacementcode1");
                FieldProductReplacementCode2 = names.IndexOf((fieldPrefix ?? string.Empty) +"productreplacementcode2");
                FieldProductMinPrice = names.IndexOf((fieldPrefix ?? string.Empty) +"productminprice");
                FieldProductGLCode = names.IndexOf((fieldPrefix ?? string.Empty) +"productglcode");
                FieldProductCategoryID = names.IndexOf((fieldPrefix ?? string.Empty) +"productcategoryid");
                FieldProductFeightCost = names.IndexOf((fieldPrefix ?? string.Empty) +"productfeightcost");
                FieldProductExcludeOrderSearch = names.IndexOf((fieldPrefix ?? string.Empty) +"productexcludeordersearch");
                FieldProductAveWeight = names.IndexOf((fieldPrefix ?? string.Empty) +"productaveweight");
                FieldIsEnableCarton = names.IndexOf((fieldPrefix ?? string.Empty) +"isenablecarton");
                FieldProductMarkProduction = names.IndexOf((fieldPrefix ?? string.Empty) +"productmarkproduction");
                FieldProductOnCost = names.IndexOf((fieldPrefix ?? string.Empty) +"productoncost");
                FieldProductOnHold = names.IndexOf((fieldPrefix ?? string.Empty) +"productonhold");
                FieldProductMaxPrice = names.IndexOf((fieldPrefix ?? string.Empty) +"productmaxprice");
                FieldIntegrationSystemProductID = names.IndexOf((fieldPrefix ?? string.Empty) +"integrationsystemproductid");
                FieldProductWebDescription = names.IndexOf((fieldPrefix ?? string.Empty) +"productwebdescription");
                FieldCUACategory = names.IndexOf((fieldPrefix ?? string.Empty) +"cuacategory");
                FieldCUASubCategory = names.IndexOf((fieldPrefix ?? string.Empty) +"cuasubcategory");
                FieldProductExcludePriceReset = names.IndexOf((fieldPrefix ?? string.Empty) +"productexcludepricereset");
                FieldIntegrationSystemProductSource = names.IndexOf((fieldPrefix ?? string.Empty) +"integrationsystemproductsource");
                // This is the last lookup. Each field assigned above holds either a valid ordinal
                // for this reader or -1, and it describes only readers with the same column layout
                // as the one passed in.
                FieldProductDefaultQuantity = names.IndexOf((fieldPrefix ?? string.Empty) +"productdefaultquantity");
            }
        }

        /// <summary>
        /// Records affected by an operation that changes data
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// Total is stored rather than computed on each read. The fields are readonly, so the
            /// counts cannot drift apart after construction. A default instance has every field,
            /// Total included, at zero, so it is still consistent.
            /// </summary>
            public readonly int Total;
            public readonly int Inserted;
            public readonly int Updated;
            public readonly int Deleted;

            /// <summary>
            /// The counts are not validated, so a negative argument lowers Total. For example, (2,
            /// 3, 1) gives Inserted 2, Updated 3, Deleted 1 and Total 6. In C#'s default unchecked
            /// context, a sum that exceeds int.MaxValue wraps around instead of throwing.
            /// </summary>
            public Changes(int insertedCount, int updatedCount, int deletedCount)
            {
                // Total depends only on the parameters, not on the fields assigned after it, so
                // the order of these assignments does not affect the result.
                Total = insertedCount + updatedCount + deletedCount;
                Inserted = insertedCount;
                Updated = updatedCount;
                Deleted = deletedCount;
            }
        }
    }
}
