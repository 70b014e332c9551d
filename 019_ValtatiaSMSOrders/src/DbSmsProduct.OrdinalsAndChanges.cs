/*
 * Maps the column names of a SqlDataReader result to zero-based ordinals so product rows can be
 * read by position, and carries counts of inserted, updated and deleted rows. An Ordinals instance
 * is built from a reader whose schema is available: it lowercases every column name into a list,
 * then looks up each expected product column by name, optionally behind a prefix, storing -1 when
 * the column is absent. Changes is a small value type holding three counts together with their
 * sum, which is computed once when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct
    {
        /// <summary>
        /// Resolves each product column's position once per reader, so later row reads can index by
        /// ordinal instead of searching by name per row; an instance only matches the reader (and
        /// prefix) it was built from.
        /// </summary>
        public sealed class Ordinals
        {
            /// <summary>
            /// Each field holds the zero-based ordinal of its column in the reader, or -1 when no
            /// column of that exact (prefixed, lowercased) name exists, so callers must test for -1
            /// before reading by this index.
            /// </summary>
            public int FieldProductID;
            public int FieldProductPLUCode;
            public int FieldProductTypeID;
            public int FieldProductDescription;
            public int FieldProductPackagingID;
            public int FieldProductPrice;
            /// <summary>
            /// Price levels 1 to 20 are declared here and levels 21 to 30 further down; each level
            /// is looked up independently, so the split order has no effect on the resolved
            /// indexes.
            /// </summary>
            public int FieldPriceLvl1;
            public int FieldPriceLvl2;
            public int FieldPriceLvl3;
            public int FieldPriceLvl4;
            public int FieldPriceLvl5;
            public int FieldPriceLvl6;
            public int FieldPriceLvl7;
            public int FieldPriceLvl8;
            public int FieldPriceLvl9;
            public int FieldPriceLvl10;
            public int FieldPriceLvl11;
            public int FieldPriceLvl12;
            public int FieldPriceLvl13;
            public int FieldPriceLvl14;
            public int FieldPriceLvl15;
            public int FieldPriceLvl16;
            public int FieldPriceLvl17;
            public int FieldPriceLvl18;
            public int FieldPriceLvl19;
            public int FieldPriceLvl20;
            public int FieldProductInactive;
            public int FieldProductWeightBased;
            public int FieldProductEANBarcode;
            /// <summary>
            /// The lookup for this field uses the literal "cyhpertype", so only a column carrying
            /// exactly that spelling, ignoring case, resolves to an index.
            /// </summary>
            public int FieldCyhperType;
            public int FieldCompanyTypeID;
            public int FieldProductAccountingCode;
            public int FieldProductTax;
            public int FieldProductLocationID;
            public int FieldProductWeight;
            public int FieldProductTypeOrder;
            public int FieldSpecieCode;
            public int FieldProductAreaID;
            public int FieldProductGroupID;
            public int FieldProductCost;
            public int FieldProductOrderWarn;
            public int FieldProductCustomText1;
            public int FieldProductCustomText2;
            public int FieldProductCustomerCode;
            public int FieldProductIsSynch;
            public int FieldPackSizeID;
            public int FieldProductLastSyncBL;
            public int FieldProductLastSyncBN;
            public int FieldProductLastSyncFS;
            public int FieldProductBrandName;
            public int FieldUnitOfMeasureID;
            public int FieldProductCurrentQTY;
            public int FieldProductCurrentWeight;
            public int FieldPriceLvl21;
            public int FieldPriceLvl22;
            public int FieldPriceLvl23;
            public int FieldPriceLvl24;
            public int FieldPriceLvl25;
            public int FieldPriceLvl26;
            public int FieldPriceLvl27;
            public int FieldPriceLvl28;
            public int FieldPriceLvl29;
            public int FieldPriceLvl30;
            public int FieldProductCustomText3;
            public int FieldProductCustomText4;
            public int FieldProductCustomText5;
            public int FieldProductReplacementCode1;
            public int FieldProductReplacementCode2;
            public int FieldProductMinPrice;
            public int FieldProductGLCode;
            public int FieldProductCategoryID;
            /// <summary>
            /// Resolved from the literal "productfeightcost"; a column spelled any other way leaves
            /// this field at -1.
            /// </summary>
            public int FieldProductFeightCost;
            public int FieldProductExcludeOrderSearch;
            public int FieldProductAveWeight;
            public int FieldIsEnableCarton;
            public int FieldProductMarkProduction;
            public int FieldProductOnCost;
            public int FieldProductOnHold;
            public int FieldProductMaxPrice;
            public int FieldIntegrationSystemProductID;
            public int FieldProductWebDescription;
            public int FieldCUACategory;
            public int FieldCUASubCategory;
            public int FieldProductExcludePriceReset;
            public int FieldIntegrationSystemProductSource;
            public int FieldProductDefaultQuantity;

            /// <summary>
            /// drReader must be non-null with its column metadata available, since FieldCount and
            /// GetName are read immediately; a null strFieldPrefix is treated as an empty prefix,
            /// so plain column names are matched.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Names are added in ordinal order starting at 0, so a name's index in this list
                // equals its ordinal in the reader, which is what lets IndexOf results be used
                // directly as ordinals.
                List<string> fields = new List<string>();
                // With zero columns loopTo is -1, the loop body never runs, and every lookup below
                // yields -1.
                int loopTo = checked(drReader.FieldCount - 1);
                for (int intFieldCounter = 0; intFieldCounter <= loopTo; intFieldCounter = checked(intFieldCounter + 1))
                    fields.Add(drReader.GetName(intFieldCounter).ToLower());

                // IndexOf compares whole strings and returns the first hit, so a duplicated column
                // name resolves to its earliest ordinal. Example: columns "ProductID" and
                // "P_ProductPrice" with prefix "p_" become "productid" and "p_productprice"; this
                // lookup searches "p_productid" and gets -1, while FieldProductPrice finds
                // "p_productprice" at 1.
                FieldProductID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productid");
                FieldProductPLUCode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productplucode");
                FieldProductTypeID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "producttypeid");
                FieldProductDescription = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productdescription");
                FieldProductPackagingID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productpackagingid");
                FieldProductPrice = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productprice");
                // Whole-string comparison means "pricelvl1" does not match "pricelvl10" through
                // "pricelvl19"; each level resolves only to its own column.
                FieldPriceLvl1 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl1");
                FieldPriceLvl2 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl2");
                FieldPriceLvl3 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl3");
                FieldPriceLvl4 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl4");
                FieldPriceLvl5 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl5");
                FieldPriceLvl6 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl6");
                FieldPriceLvl7 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl7");
                FieldPriceLvl8 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl8");
                FieldPriceLvl9 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl9");
                FieldPriceLvl10 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl10");
                FieldPriceLvl11 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl11");
                FieldPriceLvl12 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl12");
                FieldPriceLvl13 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl13");
                FieldPriceLvl14 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl14");
                FieldPriceLvl15 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl15");
                FieldPriceLvl16 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl16");
                FieldPriceLvl17 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl17");
                FieldPriceLvl18 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl18");
                FieldPriceLvl19 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl19");
                FieldPriceLvl20 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl20");
                // The same prefix is prepended to every key, so all columns of one product must
                // share it; a reader mixing prefixed and unprefixed product columns leaves the
                // unprefixed ones at -1 whenever a prefix is given.
                FieldProductInactive = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productinactive");
                FieldProductWeightBased = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productweightbased");
                FieldProductEANBarcode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "producteanbarcode");
                FieldCyhperType = fields.IndexOf((strFieldPrefix ?? string.Empty) + "cyhpertype");
                FieldCompanyTypeID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "companytypeid");
                FieldProductAccountingCode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productaccountingcode");
                FieldProductTax = fields.IndexOf((strFieldPrefix ?? string.Empty) + "producttax");
                FieldProductLocationID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productlocationid");
                // Matches only a column named exactly "productweight", never "productweightbased"
                // or "productcurrentweight", which resolve to their own fields.
                FieldProductWeight = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productweight");
                FieldProductTypeOrder = fields.IndexOf((strFieldPrefix ?? string.Empty) + "producttypeorder");
                FieldSpecieCode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "speciecode");
                FieldProductAreaID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productareaid");
                FieldProductGroupID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productgroupid");
                FieldProductCost = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcost");
                FieldProductOrderWarn = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productorderwarn");
                FieldProductCustomText1 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomtext1");
                FieldProductCustomText2 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomtext2");
                FieldProductCustomerCode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomercode");
                FieldProductIsSynch = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productissynch");
                FieldPackSizeID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "packsizeid");
                FieldProductLastSyncBL = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productlastsyncbl");
                FieldProductLastSyncBN = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productlastsyncbn");
                FieldProductLastSyncFS = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productlastsyncfs");
                FieldProductBrandName = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productbrandname");
                FieldUnitOfMeasureID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "unitofmeasureid");
                FieldProductCurrentQTY = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcurrentqty");
                FieldProductCurrentWeight = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcurrentweight");
                // Levels 21 to 30 follow the same rule as levels 1 to 20: an absent level leaves
                // its field at -1 rather than raising an error, so readers with fewer price levels
                // are accepted.
                FieldPriceLvl21 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl21");
                FieldPriceLvl22 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl22");
                FieldPriceLvl23 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl23");
                FieldPriceLvl24 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl24");
                FieldPriceLvl25 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl25");
                FieldPriceLvl26 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl26");
                FieldPriceLvl27 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl27");
                FieldPriceLvl28 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl28");
                FieldPriceLvl29 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl29");
                FieldPriceLvl30 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "pricelvl30");
                FieldProductCustomText3 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomtext3");
                FieldProductCustomText4 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomtext4");
                FieldProductCustomText5 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcustomtext5");
                FieldProductReplacementCode1 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productreplacementcode1");
                FieldProductReplacementCode2 = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productreplacementcode2");
                FieldProductMinPrice = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productminprice");
                FieldProductGLCode = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productglcode");
                FieldProductCategoryID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productcategoryid");
                FieldProductFeightCost = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productfeightcost");
                FieldProductExcludeOrderSearch = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productexcludeordersearch");
                FieldProductAveWeight = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productaveweight");
                FieldIsEnableCarton = fields.IndexOf((strFieldPrefix ?? string.Empty) + "isenablecarton");
                FieldProductMarkProduction = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productmarkproduction");
                FieldProductOnCost = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productoncost");
                FieldProductOnHold = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productonhold");
                FieldProductMaxPrice = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productmaxprice");
                FieldIntegrationSystemProductID = fields.IndexOf((strFieldPrefix ?? string.Empty) + "integrationsystemproductid");
                FieldProductWebDescription = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productwebdescription");
                FieldCUACategory = fields.IndexOf((strFieldPrefix ?? string.Empty) + "cuacategory");
                FieldCUASubCategory = fields.IndexOf((strFieldPrefix ?? string.Empty) + "cuasubcategory");
                FieldProductExcludePriceReset = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productexcludepricereset");
                FieldIntegrationSystemProductSource = fields.IndexOf((strFieldPrefix ?? string.Empty) + "integrationsystemproductsource");
                // No lookup throws when a column is missing; the constructor always completes, and
                // every field it could not resolve is left at -1.
                FieldProductDefaultQuantity = fields.IndexOf((strFieldPrefix ?? string.Empty) + "productdefaultquantity");
            }
        }

        /// <summary>
        /// As a struct, Changes is copied on assignment and when passed by value, and its default
        /// value has all four counts at zero.
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// Set only by the constructor; since the fields are public and writable, changing
            /// Inserted, Updated or Deleted afterwards does not update Total.
            /// </summary>
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            /// <summary>
            /// The three arguments are stored as given, with no range check, so negative counts are
            /// kept and lower the Total.
            /// </summary>
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // The checked sum throws OverflowException instead of wrapping; for example
                // int.MaxValue inserted plus 1 updated fails here, whereas 3 inserted, 2 updated
                // and 1 deleted gives a Total of 6.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
