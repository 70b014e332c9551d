/*
 * Maps the columns of a SqlDataReader result to the positions of the SMS product fields, so that
 * rows can be read by index instead of by name, and records counts of inserted, updated and
 * deleted rows. The Ordinals constructor reads every column name once and lowercases it. It then
 * looks up each expected product field name, optionally prefixed, and stores the position it
 * finds. A name that is absent stores -1, which is not a valid column index for the reader.
 * Changes is a small immutable tally whose total is fixed when it is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
    /// <summary>
    /// This class represent the DbProduct table in the SMS SqlServer database
    /// </summary>
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        ///<summary>
        ///This sealed class has indexes for all of the fields of the [SMS] product table.
        /// It is used for OPTIMIZATION ONLY to speed up the creation of a business object
        /// collection when retrieving external data from a SqlDataReader.
        ///</summary>
        public sealed partial class Ordinals
        {
            /// <summary>
            /// Type-specific enumeration of field indexes.
            /// </summary>
            public Ordinals(SqlDataReader reader, string fieldPrefix = null)
            {
                // Obtain a list of available fields
                List<string> names = new List<string>();

                // Names are added in ordinal order, so a name's position in this list equals its
                // column index in the reader. When the reader is not on a valid result set,
                // FieldCount is zero, the list stays empty and every lookup below yields -1.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Lowercasing makes the lookups match regardless of how the query cased its
                    // column names. For example, a column returned as ProductID is stored as
                    // productid and still matches the lookup below.
                    names.Add(reader.GetName(i).ToLower());
                }

                // Each lookup puts the prefix in front of a fixed lowercase name, or nothing when
                // the prefix is null. The prefix itself is not lowercased, so it can only match
                // when it is written in lowercase. For example, with prefix "p_" and a column
                // P_ProductID at position 3, the list holds "p_productid" and FieldProductID
                // becomes 3; without that column it becomes -1.
                this.FieldProductID = names.IndexOf((fieldPrefix ?? string.Empty) + "productid");
                this.FieldProductPLUCode = names.IndexOf((fieldPrefix ?? string.Empty) + "productplucode");
                this.FieldProductTypeID = names.IndexOf((fieldPrefix ?? string.Empty) + "producttypeid");
                this.FieldProductDescription = names.IndexOf((fieldPrefix ?? string.Empty) + "productdescription");
                this.FieldProductPackagingID = names.IndexOf((fieldPrefix ?? string.Empty) + "productpackagingid");
                // IndexOf returns the first match. If a query returns two columns whose lowercased
                // names are equal, such as ProductPrice and productprice, the earlier position is
                // kept and the later column is never referenced.
                this.FieldProductPrice = names.IndexOf((fieldPrefix ?? string.Empty) + "productprice");
                // Price levels 1 to 20 resolve one by one, each from its own name. A query that
                // selects only some levels gets -1 for the rest, with no effect on the levels it
                // did select.
                this.FieldPriceLvl1 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl1");
                this.FieldPriceLvl2 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl2");
                this.FieldPriceLvl3 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl3");
                this.FieldPriceLvl4 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl4");
                this.FieldPriceLvl5 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl5");
                this.FieldPriceLvl6 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl6");
                this.FieldPriceLvl7 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl7");
                this.FieldPriceLvl8 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl8");
                this.FieldPriceLvl9 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl9");
                this.FieldPriceLvl10 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl10");
                this.FieldPriceLvl11 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl11");
                this.FieldPriceLvl12 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl12");
                this.FieldPriceLvl13 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl13");
                this.FieldPriceLvl14 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl14");
                this.FieldPriceLvl15 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl15");
                this.FieldPriceLvl16 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl16");
                this.FieldPriceLvl17 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl17");
                this.FieldPriceLvl18 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl18");
                this.FieldPriceLvl19 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl19");
                this.FieldPriceLvl20 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl20");
                // Every assignment is independent of the others, so the order of these lines need
                // not follow the column order of the query. A column may appear anywhere in the
                // result set and still be found.
                this.FieldProductInactive = names.IndexOf((fieldPrefix ?? string.Empty) + "productinactive");
                this.FieldProductWeightBased = names.IndexOf((fieldPrefix ?? string.Empty) + "productweightbased");
                this.FieldProductEANBarcode = names.IndexOf((fieldPrefix ?? string.Empty) + "producteanbarcode");
                this.FieldCyhperType = names.IndexOf((fieldPrefix ?? string.Empty) + "cyhpertype");
                this.FieldCompanyTypeID = names.IndexOf((fieldPrefix ?? string.Empty) + "companytypeid");
                this.FieldProductAccountingCode = names.IndexOf((fieldPrefix ?? string.Empty) + "productaccountingcode");
                this.FieldProductTax = names.IndexOf((fieldPrefix ?? string.Empty) + "producttax");
                this.FieldProductLocationID = names.IndexOf((fieldPrefix ?? string.Empty) + "productlocationid");
                this.FieldProductWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "productweight");
                this.FieldProductTypeOrder = names.IndexOf((fieldPrefix ?? string.Empty) + "producttypeorder");
                this.FieldSpecieCode = names.IndexOf((fieldPrefix ?? string.Empty) + "speciecode");
                this.FieldProductAreaID = names.IndexOf((fieldPrefix ?? string.Empty) + "productareaid");
                this.FieldProductGroupID = names.IndexOf((fieldPrefix ?? string.Empty) + "productgroupid");
                this.FieldProductCost = names.IndexOf((fieldPrefix ?? string.Empty) + "productcost");
                this.FieldProductOrderWarn = names.IndexOf((fieldPrefix ?? string.Empty) + "productorderwarn");
                this.FieldProductCustomText1 = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomtext1");
                this.FieldProductCustomText2 = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomtext2");
                this.FieldProductCustomerCode = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomercode");
                this.FieldProductIsSynch = names.IndexOf((fieldPrefix ?? string.Empty) + "productissynch");
                this.FieldPackSizeID = names.IndexOf((fieldPrefix ?? string.Empty) + "packsizeid");
                this.FieldProductLastSyncBL = names.IndexOf((fieldPrefix ?? string.Empty) + "productlastsyncbl");
                this.FieldProductLastSyncBN = names.IndexOf((fieldPrefix ?? string.Empty) + "productlastsyncbn");
                this.FieldProductLastSyncFS = names.IndexOf((fieldPrefix ?? string.Empty) + "productlastsyncfs");
                this.FieldProductBrandName = names.IndexOf((fieldPrefix ?? string.Empty) + "productbrandname");
                this.FieldUnitOfMeasureID = names.IndexOf((fieldPrefix ?? string.Empty) + "unitofmeasureid");
                this.FieldProductCurrentQTY = names.IndexOf((fieldPrefix ?? string.Empty) + "productcurrentqty");
                this.FieldProductCurrentWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "productcurrentweight");
                // Price levels 21 to 30 are looked up here rather than next to levels 1 to 20.
                // They resolve the same way, and their position in this list has no effect on the
                // result.
                this.FieldPriceLvl21 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl21");
                this.FieldPriceLvl22 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl22");
                this.FieldPriceLvl23 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl23");
                this.FieldPriceLvl24 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl24");
                this.FieldPriceLvl25 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl25");
                this.FieldPriceLvl26 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl26");
                this.FieldPriceLvl27 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl27");
                this.FieldPriceLvl28 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl28");
                this.FieldPriceLvl29 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl29");
                this.FieldPriceLvl30 = names.IndexOf((fieldPrefix ?? string.Empty) + "pricelvl30");
                this.FieldProductCustomText3 = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomtext3");
                this.FieldProductCustomText4 = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomtext4");
                this.FieldProductCustomText5 = names.IndexOf((fieldPrefix ?? string.Empty) + "productcustomtext5");
                this.FieldProductReplacementCode1 = names.IndexOf((fieldPrefix ?? string.Empty) + "productreplacementcode1");
                this.FieldProductReplacementCode2 = names.IndexOf((fieldPrefix ?? string.Empty) + "productreplacementcode2");
                this.FieldProductMinPrice = names.IndexOf((fieldPrefix ?? string.Empty) + "productminprice");
                this.FieldProductGLCode = names.IndexOf((fieldPrefix ?? string.Empty) + "productglcode");
                this.FieldProductCategoryID = names.IndexOf((fieldPrefix ?? string.Empty) + "productcategoryid");
                this.FieldProductFeightCost = names.IndexOf((fieldPrefix ?? string.Empty) + "productfeightcost");
                this.FieldProductExcludeOrderSearch = names.IndexOf((fieldPrefix ?? string.Empty) + "productexcludeordersearch");
                this.FieldProductAveWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "productaveweight");
                this.FieldIsEnableCarton = names.IndexOf((fieldPrefix ?? string.Empty) + "isenablecarton");
                this.FieldProductMarkProduction = names.IndexOf((fieldPrefix ?? string.Empty) + "productmarkproduction");
                this.FieldProductOnCost = names.IndexOf((fieldPrefix ?? string.Empty) + "productoncost");
                this.FieldProductOnHold = names.IndexOf((fieldPrefix ?? string.Empty) + "productonhold");
                this.FieldProductMaxPrice = names.IndexOf((fieldPrefix ?? string.Empty) + "productmaxprice");
                // A narrower query that selects only a few product columns leaves the missing
                // fields at -1 while the selected ones still get their real positions. The same
                // Ordinals shape therefore serves both full and partial selections.
                this.FieldIntegrationSystemProductID = names.IndexOf((fieldPrefix ?? string.Empty) + "integrationsystemproductid");
                this.FieldProductWebDescription = names.IndexOf((fieldPrefix ?? string.Empty) + "productwebdescription");
                this.FieldCUACategory = names.IndexOf((fieldPrefix ?? string.Empty) + "cuacategory");
                this.FieldCUASubCategory = names.IndexOf((fieldPrefix ?? string.Empty) + "cuasubcategory");
            }
        }

        /// <summary>
        /// Holds row counts from a change operation. All fields are readonly and set only by the
        /// constructor, so a value cannot be altered after creation. A default instance, made
        /// without this constructor, has all four counts at zero.
        /// </summary>
        public struct Changes
        {
            public readonly int Total;
            public readonly int Inserted;
            public readonly int Updated;
            public readonly int Deleted;

            public Changes(int insertedCount, int updatedCount, int deletedCount)
            {
                // Total is computed once here and is never recomputed from the other fields. For
                // example, 3 inserted, 2 updated and 1 deleted give a Total of 6. The counts are
                // not checked, so negative values are summed as given, and in an unchecked context
                // a sum beyond int.MaxValue wraps to a negative number.
                this.Total = insertedCount + updatedCount + deletedCount;
                this.Inserted = insertedCount;
                this.Updated = updatedCount;
                this.Deleted = deletedCount;
            }
        }
    }
}
