using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace Valtatia.SMSOrders
{
    using System.Data.Common;
    using System.ComponentModel;

    partial class DbSmsProduct : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged-implementation
        /// <summary>
        /// Backing delegate for PropertyChanged. It is only ever replaced as a whole by the
        /// compare-exchange loops below. Delegates are immutable, so a combine or remove always
        /// produces a new object and never edits the list that another thread may be reading.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// The custom accessors make subscribing and unsubscribing thread-safe without a lock
        /// object. Each attempt builds a new delegate from a snapshot and publishes it only if no
        /// other thread replaced the field in the meantime.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Snapshot of the current invocation list. It is null when nobody has subscribed
                // yet, and Delegate.Combine accepts a null first argument.
                PropertyChangedEventHandler current = this.PropertyChangedEvent;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    // Combine returns a new delegate. If value is null it returns the snapshot
                    // unchanged, so subscribing null changes nothing. Adding the same handler
                    // twice puts it in the list twice, and it then runs twice for every
                    // notification.
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    // CompareExchange writes combined only if the field still holds previous, and
                    // it always returns the value that was in the field. If another thread
                    // subscribed or unsubscribed in between, the returned value differs from
                    // previous and the loop retries from it, so neither thread's change is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, combined, previous);
                } while (current != previous);
            }
            remove
            {
                // Uses the same snapshot-and-retry scheme as add.
                PropertyChangedEventHandler current = this.PropertyChangedEvent;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    // Remove drops the last occurrence of the handler. A handler that was never
                    // added leaves the list as it is. Removing the only handler yields null, which
                    // puts the event back in its "no subscribers" state.
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    // Publishes the reduced list only if nothing changed since the snapshot.
                    // Otherwise the loop retries against the newer list, so a concurrent add is
                    // kept.
                    current = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, reduced, previous);
                } while (current != previous);
            }
        }
        #endregion

        #region static-fields:
        /// <summary>
        /// A public const is copied into every assembly that reads it at compile time. If this
        /// value changes, those callers must be rebuilt to see the new value.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// This column is used in bulk updates to indicate modified rows
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// The escaped column names
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[]{
			EscapeSqlName("ProductID"),EscapeSqlName("ProductPLUCode"),EscapeSqlName("ProductTypeID"),EscapeSqlName("ProductDescription"),EscapeSqlName("ProductPackagingID"),EscapeSqlName("ProductPrice"),EscapeSqlName("PriceLvl1"),EscapeSqlName("PriceLvl2"),EscapeSqlName("PriceLvl3"),EscapeSqlName("PriceLvl4"),EscapeSqlName("PriceLvl5"),EscapeSqlName("PriceLvl6"),
			EscapeSqlName("PriceLvl7"),EscapeSqlName("PriceLvl8"),EscapeSqlName("PriceLvl9"),EscapeSqlName("PriceLvl10"),EscapeSqlName("PriceLvl11"),EscapeSqlName("PriceLvl12"),EscapeSqlName("PriceLvl13"),EscapeSqlName("PriceLvl14"),EscapeSqlName("PriceLvl15"),EscapeSqlName("PriceLvl16"),EscapeSqlName("PriceLvl17"),EscapeSqlName("PriceLvl18"),
			EscapeSqlName("PriceLvl19"),EscapeSqlName("PriceLvl20"),EscapeSqlName("ProductInactive"),EscapeSqlName("ProductWeightBased"),EscapeSqlName("ProductEANBarcode"),EscapeSqlName("CyhperType"),EscapeSqlName("CompanyTypeID"),EscapeSqlName("ProductAccountingCode"),EscapeSqlName("ProductTax"),EscapeSqlName("ProductLocationID"),EscapeSqlName("ProductWeight"),EscapeSqlName("ProductTypeOrder"),
			EscapeSqlName("SpecieCode"),EscapeSqlName("ProductAreaID"),EscapeSqlName("ProductGroupID"),EscapeSqlName("ProductCost"),EscapeSqlName("ProductOrderWarn"),EscapeSqlName("ProductCustomText1"),EscapeSqlName("ProductCustomText2"),EscapeSqlName("ProductCustomerCode"),EscapeSqlName("ProductIsSynch"),EscapeSqlName("PackSizeID"),EscapeSqlName("ProductLastSyncBL"),EscapeSqlName("ProductLastSyncBN"),
			EscapeSqlName("ProductLastSyncFS"),EscapeSqlName("ProductBrandName"),EscapeSqlName("UnitOfMeasureID"),EscapeSqlName("ProductCurrentQTY"),EscapeSqlName("ProductCurrentWeight"),EscapeSqlName("PriceLvl21"),EscapeSqlName("PriceLvl22"),EscapeSqlName("PriceLvl23"),EscapeSqlName("PriceLvl24"),EscapeSqlName("PriceLvl25"),EscapeSqlName("PriceLvl26"),EscapeSqlName("PriceLvl27"),
			EscapeSqlName("PriceLvl28"),EscapeSqlName("PriceLvl29"),EscapeSqlName("PriceLvl30"),EscapeSqlName("ProductCustomText3"),EscapeSqlName("ProductCustomText4"),EscapeSqlName("ProductCustomText5"),EscapeSqlName("ProductReplacementCode1"),EscapeSqlName("ProductReplacementCode2"),EscapeSqlName("ProductMinPrice"),EscapeSqlName("ProductGLCode"),EscapeSqlName("ProductCategoryID"),
			EscapeSqlName("ProductFeightCost"),EscapeSqlName("ProductExcludeOrderSearch"),EscapeSqlName("ProductAveWeight"),EscapeSqlName("IsEnableCarton"),EscapeSqlName("ProductMarkProduction"),EscapeSqlName("ProductOnCost"),EscapeSqlName("ProductOnHold"),EscapeSqlName("ProductMaxPrice"),EscapeSqlName("IntegrationSystemProductID"),EscapeSqlName("ProductWebDescription"),EscapeSqlName("CUACategory"),EscapeSqlName("CUASubCategory"),
			EscapeSqlName("ProductExcludePriceReset"),EscapeSqlName("IntegrationSystemProductSource"),EscapeSqlName("ProductDefaultQuantity")
		};
        /// <summary>
        /// An array of field-lengths (indexes match with EscapedSelectFields)
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[]{
			null/*ProductID*/,8/*ProductPLUCode*/,null/*ProductTypeID*/,35/*ProductDescription*/,null/*ProductPackagingID*/,6/*ProductPrice*/,6/*PriceLvl1*/,6/*PriceLvl2*/,6/*PriceLvl3*/,6/*PriceLvl4*/,6/*PriceLvl5*/,6/*PriceLvl6*/,
			6/*PriceLvl7*/,6/*PriceLvl8*/,6/*PriceLvl9*/,6/*PriceLvl10*/,6/*PriceLvl11*/,6/*PriceLvl12*/,6/*PriceLvl13*/,6/*PriceLvl14*/,6/*PriceLvl15*/,6/*PriceLvl16*/,6/*PriceLvl17*/,6/*PriceLvl18*/,
			6/*PriceLvl19*/,6/*PriceLvl20*/,null/*ProductInactive*/,null/*ProductWeightBased*/,null/*ProductEANBarcode*/,2/*CyhperType*/,null/*CompanyTypeID*/,10/*ProductAccountingCode*/,null/*ProductTax*/,null/*ProductLocationID*/,6/*ProductWeight*/,2/*ProductTypeOrder*/,
			null/*SpecieCode*/,null/*ProductAreaID*/,null/*ProductGroupID*/,8/*ProductCost*/,null/*ProductOrderWarn*/,50/*ProductCustomText1*/,50/*ProductCustomText2*/,10/*ProductCustomerCode*/,null/*ProductIsSynch*/,null/*PackSizeID*/,null/*ProductLastSyncBL*/,null/*ProductLastSyncBN*/,
			null/*ProductLastSyncFS*/,3/*ProductBrandName*/,null/*UnitOfMeasureID*/,12/*ProductCurrentQTY*/,12/*ProductCurrentWeight*/,6/*PriceLvl21*/,6/*PriceLvl22*/,6/*PriceLvl23*/,6/*PriceLvl24*/,6/*PriceLvl25*/,6/*PriceLvl26*/,6/*PriceLvl27*/,
			6/*PriceLvl28*/,6/*PriceLvl29*/,6/*PriceLvl30*/,20/*ProductCustomText3*/,20/*ProductCustomText4*/,20/*ProductCustomText5*/,30/*ProductReplacementCode1*/,30/*ProductReplacementCode2*/,6/*ProductMinPrice*/,3/*ProductGLCode*/,null/*ProductCategoryID*/,
			6/*ProductFeightCost*/,null/*ProductExcludeOrderSearch*/,15/*ProductAveWeight*/,null/*IsEnableCarton*/,null/*ProductMarkProduction*/,8/*ProductOnCost*/,null/*ProductOnHold*/,9/*ProductMaxPrice*/,200/*IntegrationSystemProductID*/,350/*ProductWebDescription*/,100/*CUACategory*/,200/*CUASubCategory*/,
			null/*ProductExcludePriceReset*/,200/*IntegrationSystemProductSource*/,12/*ProductDefaultQuantity*/
		};
        /// <summary>
        /// An array of field-precisions (indexes match with EscapedSelectFields)
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[]{
			null/*ProductID*/,null/*ProductPLUCode*/,null/*ProductTypeID*/,null/*ProductDescription*/,null/*ProductPackagingID*/,2/*ProductPrice*/,2/*PriceLvl1*/,2/*PriceLvl2*/,2/*PriceLvl3*/,2/*PriceLvl4*/,2/*PriceLvl5*/,2/*PriceLvl6*/,
			2/*PriceLvl7*/,2/*PriceLvl8*/,2/*PriceLvl9*/,2/*PriceLvl10*/,2/*PriceLvl11*/,2/*PriceLvl12*/,2/*PriceLvl13*/,2/*PriceLvl14*/,2/*PriceLvl15*/,2/*PriceLvl16*/,2/*PriceLvl17*/,2/*PriceLvl18*/,
			2/*PriceLvl19*/,2/*PriceLvl20*/,null/*ProductInactive*/,null/*ProductWeightBased*/,null/*ProductEANBarcode*/,null/*CyhperType*/,null/*CompanyTypeID*/,null/*ProductAccountingCode*/,null/*ProductTax*/,null/*ProductLocationID*/,3/*ProductWeight*/,null/*ProductTypeOrder*/,
			null/*SpecieCode*/,null/*ProductAreaID*/,null/*ProductGroupID*/,2/*ProductCost*/,null/*ProductOrderWarn*/,null/*ProductCustomText1*/,null/*ProductCustomText2*/,null/*ProductCustomerCode*/,null/*ProductIsSynch*/,null/*PackSizeID*/,null/*ProductLastSyncBL*/,null/*ProductLastSyncBN*/,
			null/*ProductLastSyncFS*/,null/*ProductBrandName*/,null/*UnitOfMeasureID*/,3/*ProductCurrentQTY*/,3/*ProductCurrentWeight*/,2/*PriceLvl21*/,2/*PriceLvl22*/,2/*PriceLvl23*/,2/*PriceLvl24*/,2/*PriceLvl25*/,2/*PriceLvl26*/,2/*PriceLvl27*/,
			2/*PriceLvl28*/,2/*PriceLvl29*/,2/*PriceLvl30*/,null/*ProductCustomText3*/,null/*ProductCustomText4*/,null/*ProductCustomText5*/,null/*ProductReplacementCode1*/,null/*ProductReplacementCode2*/,2/*ProductMinPrice*/,null/*ProductGLCode*/,null/*ProductCategoryID*/,
			2/*ProductFeightCost*/,null/*ProductExcludeOrderSearch*/,null/*ProductAveWeight*/,null/*IsEnableCarton*/,null/*ProductMarkProduction*/,2/*ProductOnCost*/,null/*ProductOnHold*/,2/*ProductMaxPrice*/,null/*IntegrationSystemProductID*/,null/*ProductWebDescription*/,null/*CUACategory*/,null/*CUASubCategory*/,
			null/*ProductExcludePriceReset*/,null/*IntegrationSystemProductSource*/,3/*ProductDefaultQuantity*/
		};

        /// <summary>
        /// The precalculated values from the property-level field-size attribute
        /// </summary>
        public static readonly int FieldLength_ProductPLUCode = (int)FieldLengths[1];
        /// <summary>
        /// These precalculated statics must stay below FieldLengths and FieldPrecisions in this
        /// file. Static field initializers run in textual order, so reading an array before it is
        /// assigned would hit null and fail the type initializer. Each index must equal the
        /// column's position in EscapedSelectFields: index 29 is CyhperType, with a length of 2.
        /// </summary>
        public static readonly int FieldLength_CyhperType = (int)FieldLengths[29];
        /// <summary>
        /// Casting int? to int throws InvalidOperationException when the entry is null. Inside a
        /// static initializer this surfaces as a TypeInitializationException the first time the
        /// class is touched. Only point these constants at columns that have a length, such as
        /// index 31, ProductAccountingCode, with a length of 10.
        /// </summary>
        public static readonly int FieldLength_ProductAccountingCode = (int)FieldLengths[31];
        /// <summary>
        /// Index 35 is ProductTypeOrder, with a length of 2.
        /// </summary>
        public static readonly int FieldLength_ProductTypeOrder = (int)FieldLengths[35];
        /// <summary>
        /// ProductCost sits at index 39 in all three arrays and has a length of 8.
        /// </summary>
        public static readonly int FieldLength_ProductCost = (int)FieldLengths[39];
        /// <summary>
        /// The precision for ProductCost comes from the same index 39 and is 2. Length and
        /// precision are looked up by one shared index, so inserting or moving a column means
        /// editing EscapedSelectFields, FieldLengths and FieldPrecisions together.
        /// </summary>
        public static readonly int FieldPrecision_ProductCost = (int)FieldPrecisions[39];
        /// <summary>
        /// Index 43 is ProductCustomerCode, with a length of 10.
        /// </summary>
        public static readonly int FieldLength_ProductCustomerCode = (int)FieldLengths[43];
        /// <summary>
        /// Index 49 is ProductBrandName, with a length of 3.
        /// </summary>
        public static readonly int FieldLength_ProductBrandName = (int)FieldLengths[49];
        /// <summary>
        /// Indexes 66 and 67 are the two replacement codes, each with a length of 30. PriceLvl21 to
        /// PriceLvl30 (53 to 62) and ProductCustomText3 to 5 (63 to 65) come before them. Adding a
        /// column anywhere earlier in the list shifts every index from here on.
        /// </summary>
        public static readonly int FieldLength_ProductReplacementCode1 = (int)FieldLengths[66];
        public static readonly int FieldLength_ProductReplacementCode2 = (int)FieldLengths[67];
        /// <summary>
        /// Index 68 is ProductMinPrice, with a length of 6 and a precision of 2.
        /// </summary>
        public static readonly int FieldLength_ProductMinPrice = (int)FieldLengths[68];
        public static readonly int FieldPrecision_ProductMinPrice = (int)FieldPrecisions[68];
        /// <summary>
        /// Index 69 is ProductGLCode, with a length of 3.
        /// </summary>
        public static readonly int FieldLength_ProductGLCode = (int)FieldLengths[69];
        /// <summary>
        /// Index 71 is ProductFeightCost, with a length of 6 and a precision of 2. Index 70,
        /// ProductCategoryID, has a null length, so no constant can be cast from it.
        /// </summary>
        public static readonly int FieldLength_ProductFeightCost = (int)FieldLengths[71];
        public static readonly int FieldPrecision_ProductFeightCost = (int)FieldPrecisions[71];
        /// <summary>
        /// Index 79 is IntegrationSystemProductID, with a length of 200.
        /// </summary>
        public static readonly int FieldLength_IntegrationSystemProductID = (int)FieldLengths[79];
        /// <summary>
        /// Indexes 81 and 82 are CUACategory (100) and CUASubCategory (200).
        /// </summary>
        public static readonly int FieldLength_CUACategory = (int)FieldLengths[81];
        public static readonly int FieldLength_CUASubCategory = (int)FieldLengths[82];
        /// <summary>
        /// Index 84 is IntegrationSystemProductSource, with a length of 200.
        /// </summary>
        public static readonly int FieldLength_IntegrationSystemProductSource = (int)FieldLengths[84];
        /// <summary>
        /// Index 85 is the last entry and ProductDefaultQuantity has a length of 12. The arrays
        /// hold 86 entries, so an index of 86 or more would throw while the type initializes.
        /// </summary>
        public static readonly int FieldLength_ProductDefaultQuantity = (int)FieldLengths[85];
        /// <summary>
        /// ProductDefaultQuantity has a precision of 3.
        /// </summary>
        public static readonly int FieldPrecision_ProductDefaultQuantity = (int)FieldPrecisions[85];
        #endregion

        /// <summary>
        /// Property-access (reflection) cache for Price Level amounts & assignment
        /// </summary>
        private static Dictionary<int, PropertyInfo> ms_dicPriceLvl;

        #region private member vars:
        /// <summary>
        /// Backing field for ProductID. Its setter is the only one in this file that leaves
        /// m_blnIsDirty unchanged.
        /// </summary>
        private int m_intProductID;
        private string m_strProductPLUCode;
        private int m_intProductTypeID;
        private string m_strProductDescription;
        private int m_intProductPackagingID;
        private decimal m_decProductPrice;
        /// <summary>
        /// PriceLvl1 to PriceLvl20 are non-nullable decimals and start at 0. An unset price on
        /// these levels therefore cannot be told apart from a price of zero. PriceLvl21 to
        /// PriceLvl30 below are nullable and can make that distinction.
        /// </summary>
        private decimal m_decPriceLvl1;
        private decimal m_decPriceLvl2;
        private decimal m_decPriceLvl3;
        private decimal m_decPriceLvl4;
        private decimal m_decPriceLvl5;
        private decimal m_decPriceLvl6;
        private decimal m_decPriceLvl7;
        private decimal m_decPriceLvl8;
        private decimal m_decPriceLvl9;
        private decimal m_decPriceLvl10;
        private decimal m_decPriceLvl11;
        private decimal m_decPriceLvl12;
        private decimal m_decPriceLvl13;
        private decimal m_decPriceLvl14;
        private decimal m_decPriceLvl15;
        private decimal m_decPriceLvl16;
        private decimal m_decPriceLvl17;
        private decimal m_decPriceLvl18;
        private decimal m_decPriceLvl19;
        private decimal m_decPriceLvl20;
        /// <summary>
        /// Non-nullable bools start as false on a new instance. The nullable ones further down
        /// start as null.
        /// </summary>
        private bool m_blnProductInactive;
        private bool m_blnProductWeightBased;
        /// <summary>
        /// Held as a long, so leading zeros of a barcode are not kept in this value. FieldLengths
        /// has no length for this column.
        /// </summary>
        private long m_lngProductEANBarcode;
        /// <summary>
        /// FieldLength_CyhperType gives 2 for this value.
        /// </summary>
        private string m_strCyhperType;
        private short? m_shtCompanyTypeID;
        private string m_strProductAccountingCode;
        private bool? m_blnProductTax;
        private int? m_intProductLocationID;
        private decimal? m_decProductWeight;
        private string m_strProductTypeOrder;
        private short? m_shtSpecieCode;
        private int? m_intProductAreaID;
        private int? m_intProductGroupID;
        private decimal? m_decProductCost;
        private bool? m_blnProductOrderWarn;
        private string m_strProductCustomText1;
        private string m_strProductCustomText2;
        private string m_strProductCustomerCode;
        private bool? m_blnProductIsSynch;
        private int? m_intPackSizeID;
        private DateTime? m_dProductLastSyncBL;
        private DateTime? m_dProductLastSyncBN;
        private DateTime? m_dProductLastSyncFS;
        private string m_strProductBrandName;
        private int? m_intUnitOfMeasureID;
        private decimal? m_decProductCurrentQTY;
        private decimal? m_decProductCurrentWeight;
        /// <summary>
        /// Nullable, unlike PriceLvl1 to PriceLvl20. Code that reads price levels by number has to
        /// handle null here but never for the lower twenty.
        /// </summary>
        private decimal? m_decPriceLvl21;
        private decimal? m_decPriceLvl22;
        private decimal? m_decPriceLvl23;
        private decimal? m_decPriceLvl24;
        private decimal? m_decPriceLvl25;
        private decimal? m_decPriceLvl26;
        private decimal? m_decPriceLvl27;
        private decimal? m_decPriceLvl28;
        private decimal? m_decPriceLvl29;
        private decimal? m_decPriceLvl30;
        private string m_strProductCustomText3;
        private string m_strProductCustomText4;
        private string m_strProductCustomText5;
        private string m_strProductReplacementCode1;
        private string m_strProductReplacementCode2;
        private decimal? m_decProductMinPrice;
        private string m_strProductGLCode;
        private Guid? m_gProductCategoryID;
        private decimal? m_decProductFeightCost;
        private bool? m_blnProductExcludeOrderSearch;
        private decimal? m_decProductAveWeight;
        private bool? m_blnIsEnableCarton;
        private bool? m_blnProductMarkProduction;
        private decimal? m_decProductOnCost;
        private bool? m_blnProductOnHold;
        private decimal? m_decProductMaxPrice;
        private string m_strIntegrationSystemProductID;
        private string m_strProductWebDescription;
        private string m_strCUACategory;
        private string m_strCUASubCategory;
        /// <summary>
        /// Non-nullable, even though most of its neighbours are nullable. A new instance starts
        /// with false here and with 0 for ProductDefaultQuantity.
        /// </summary>
        private bool m_blnProductExcludePriceReset;
        private string m_strIntegrationSystemProductSource;
        /// <summary>
        /// FieldPrecisions gives 3 for this quantity, compared with 2 for the prices.
        /// </summary>
        private decimal m_decProductDefaultQuantity;
        /// <summary>
        /// Has this instance never been saved to the database
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Has this instance been changed since the last save
        /// </summary>
        private bool m_blnIsDirty;
        #endregion

        #region event-driven property accessors:	
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int ProductID
        {
            get { return this.m_intProductID; }
            set
            {
                // object.Equals boxes both ints and compares them by value. Assigning the current
                // value again does nothing and raises no notification.
                if (!object.Equals(this.m_intProductID, value))
                {
                    // Changing ProductID alone does not mark the instance dirty. Any dirty-based
                    // save decision ignores an edit that touches only this property.
                    this.m_intProductID = value;
                    // The string has to match the property name exactly. Listeners that filter on
                    // the name silently stop reacting if the property is renamed and this literal
                    // is not.
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductPLUCode
        {
            get { return this.m_strProductPLUCode; }
            set
            {
                // For strings, object.Equals compares ordinally and is case-sensitive, so changing
                // "abc" to "ABC" counts as a change. null and "" are different values, so
                // replacing null with an empty string marks the instance dirty.
                if (!object.Equals(this.m_strProductPLUCode, value))
                {
                    // No length check happens here. FieldLength_ProductPLUCode is 8, but a longer
                    // code is stored and flagged exactly as given.
                    this.m_strProductPLUCode = value;
                    // This flag is set on every real change and never cleared by any setter.
                    // Changing a value and then changing it back still leaves the instance dirty.
                    this.m_blnIsDirty = true;
                    // The field and the dirty flag are updated before RaisePropertyChanged. Code
                    // run from the notification already sees the new value and the flag set.
                    this.RaisePropertyChanged("ProductPLUCode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int ProductTypeID
        {
            get { return this.m_intProductTypeID; }
            set
            {
                // The same compare, assign, flag and raise order is used by every setter that
                // follows.
                if (!object.Equals(this.m_intProductTypeID, value))
                {
                    this.m_intProductTypeID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductTypeID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductDescription
        {
            get { return this.m_strProductDescription; }
            set
            {
                // FieldLengths gives 35 for ProductDescription, and this setter does not enforce
                // it.
                if (!object.Equals(this.m_strProductDescription, value))
                {
                    this.m_strProductDescription = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductDescription");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int ProductPackagingID
        {
            get { return this.m_intProductPackagingID; }
            set
            {
                if (!object.Equals(this.m_intProductPackagingID, value))
                {
                    this.m_intProductPackagingID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductPackagingID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal ProductPrice
        {
            get { return this.m_decProductPrice; }
            set
            {
                // Decimal equality ignores scale: 1.5m equals 1.50m. Re-entering a price that
                // differs only in trailing zeros neither marks the instance dirty nor raises a
                // notification, and the old scale is kept.
                if (!object.Equals(this.m_decProductPrice, value))
                {
                    // The value is stored without rounding. FieldPrecisions gives 2 for
                    // ProductPrice, but 1.234m is kept here with three decimals.
                    this.m_decProductPrice = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductPrice");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl1
        {
            get { return this.m_decPriceLvl1; }
            set
            {
                // Level setters compare and flag independently. Changing several levels raises one
                // notification per level that actually changed.
                if (!object.Equals(this.m_decPriceLvl1, value))
                {
                    this.m_decPriceLvl1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl1");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl2
        {
            get { return this.m_decPriceLvl2; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl2, value))
                {
                    this.m_decPriceLvl2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl2");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl3
        {
            get { return this.m_decPriceLvl3; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl3, value))
                {
                    this.m_decPriceLvl3 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl3");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl4
        {
            get { return this.m_decPriceLvl4; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl4, value))
                {
                    this.m_decPriceLvl4 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl4");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl5
        {
            get { return this.m_decPriceLvl5; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl5, value))
                {
                    this.m_decPriceLvl5 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl5");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl6
        {
            get { return this.m_decPriceLvl6; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl6, value))
                {
                    this.m_decPriceLvl6 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl6");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl7
        {
            get { return this.m_decPriceLvl7; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl7, value))
                {
                    this.m_decPriceLvl7 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl7");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl8
        {
            get { return this.m_decPriceLvl8; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl8, value))
                {
                    this.m_decPriceLvl8 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl8");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl9
        {
            get { return this.m_decPriceLvl9; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl9, value))
                {
                    this.m_decPriceLvl9 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl9");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl10
        {
            get { return this.m_decPriceLvl10; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl10, value))
                {
                    this.m_decPriceLvl10 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl10");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl11
        {
            get { return this.m_decPriceLvl11; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl11, value))
                {
                    this.m_decPriceLvl11 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl11");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl12
        {
            get { return this.m_decPriceLvl12; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl12, value))
                {
                    this.m_decPriceLvl12 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl12");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl13
        {
            get { return this.m_decPriceLvl13; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl13, value))
                {
                    this.m_decPriceLvl13 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl13");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl14
        {
            get { return this.m_decPriceLvl14; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl14, value))
                {
                    this.m_decPriceLvl14 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl14");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl15
        {
            get { return this.m_decPriceLvl15; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl15, value))
                {
                    this.m_decPriceLvl15 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl15");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl16
        {
            get { return this.m_decPriceLvl16; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl16, value))
                {
                    this.m_decPriceLvl16 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl16");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl17
        {
            get { return this.m_decPriceLvl17; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl17, value))
                {
                    this.m_decPriceLvl17 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl17");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl18
        {
            get { return this.m_decPriceLvl18; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl18, value))
                {
                    this.m_decPriceLvl18 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl18");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl19
        {
            get { return this.m_decPriceLvl19; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl19, value))
                {
                    this.m_decPriceLvl19 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl19");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal PriceLvl20
        {
            get { return this.m_decPriceLvl20; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl20, value))
                {
                    this.m_decPriceLvl20 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl20");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool ProductInactive
        {
            get { return this.m_blnProductInactive; }
            set
            {
                // Setting true on an instance that is already true is ignored. Only a real flip
                // marks the instance dirty.
                if (!object.Equals(this.m_blnProductInactive, value))
                {
                    this.m_blnProductInactive = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductInactive");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool ProductWeightBased
        {
            get { return this.m_blnProductWeightBased; }
            set
            {
                if (!object.Equals(this.m_blnProductWeightBased, value))
                {
                    this.m_blnProductWeightBased = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductWeightBased");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public long ProductEANBarcode
        {
            get { return this.m_lngProductEANBarcode; }
            set
            {
                // Long values compare by value, and 0 is a real value here because the field is
                // not nullable.
                if (!object.Equals(this.m_lngProductEANBarcode, value))
                {
                    this.m_lngProductEANBarcode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductEANBarcode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string CyhperType
        {
            get { return this.m_strCyhperType; }
            set
            {
                // FieldLength_CyhperType is 2, and this setter does not enforce it.
                if (!object.Equals(this.m_strCyhperType, value))
                {
                    this.m_strCyhperType = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CyhperType");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public short? CompanyTypeID
        {
            get { return this.m_shtCompanyTypeID; }
            set
            {
                // For nullable values, object.Equals(null, null) is true, while null and 0 differ.
                // Clearing a 0 to null therefore counts as a change and raises a notification.
                if (!object.Equals(this.m_shtCompanyTypeID, value))
                {
                    this.m_shtCompanyTypeID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CompanyTypeID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductAccountingCode
        {
            get { return this.m_strProductAccountingCode; }
            set
            {
                if (!object.Equals(this.m_strProductAccountingCode, value))
                {
                    this.m_strProductAccountingCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductAccountingCode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool? ProductTax
        {
            get { return this.m_blnProductTax; }
            set
            {
                // This flag has three states. Setting false on an instance holding null counts as
                // a change, even though both may read as "not taxed" elsewhere.
                if (!object.Equals(this.m_blnProductTax, value))
                {
                    this.m_blnProductTax = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductTax");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int? ProductLocationID
        {
            get { return this.m_intProductLocationID; }
            set
            {
                if (!object.Equals(this.m_intProductLocationID, value))
                {
                    this.m_intProductLocationID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductLocationID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductWeight
        {
            get { return this.m_decProductWeight; }
            set
            {
                // Nullable decimal: null and 0m differ, but 2.5m and 2.500m are equal.
                // FieldPrecisions gives 3 for ProductWeight.
                if (!object.Equals(this.m_decProductWeight, value))
                {
                    this.m_decProductWeight = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductWeight");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductTypeOrder
        {
            get { return this.m_strProductTypeOrder; }
            set
            {
                if (!object.Equals(this.m_strProductTypeOrder, value))
                {
                    this.m_strProductTypeOrder = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductTypeOrder");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public short? SpecieCode
        {
            get { return this.m_shtSpecieCode; }
            set
            {
                if (!object.Equals(this.m_shtSpecieCode, value))
                {
                    this.m_shtSpecieCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("SpecieCode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int? ProductAreaID
        {
            get { return this.m_intProductAreaID; }
            set
            {
                if (!object.Equals(this.m_intProductAreaID, value))
                {
                    this.m_intProductAreaID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductAreaID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int? ProductGroupID
        {
            get { return this.m_intProductGroupID; }
            set
            {
                if (!object.Equals(this.m_intProductGroupID, value))
                {
                    this.m_intProductGroupID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductGroupID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductCost
        {
            get { return this.m_decProductCost; }
            set
            {
                // FieldLength_ProductCost is 8 and FieldPrecision_ProductCost is 2, and neither is
                // checked here.
                if (!object.Equals(this.m_decProductCost, value))
                {
                    this.m_decProductCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCost");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool? ProductOrderWarn
        {
            get { return this.m_blnProductOrderWarn; }
            set
            {
                if (!object.Equals(this.m_blnProductOrderWarn, value))
                {
                    this.m_blnProductOrderWarn = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductOrderWarn");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomText1
        {
            get { return this.m_strProductCustomText1; }
            set
            {
                if (!object.Equals(this.m_strProductCustomText1, value))
                {
                    this.m_strProductCustomText1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomText1");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomText2
        {
            get { return this.m_strProductCustomText2; }
            set
            {
                if (!object.Equals(this.m_strProductCustomText2, value))
                {
                    this.m_strProductCustomText2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomText2");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomerCode
        {
            get { return this.m_strProductCustomerCode; }
            set
            {
                if (!object.Equals(this.m_strProductCustomerCode, value))
                {
                    this.m_strProductCustomerCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomerCode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool? ProductIsSynch
        {
            get { return this.m_blnProductIsSynch; }
            set
            {
                if (!object.Equals(this.m_blnProductIsSynch, value))
                {
                    this.m_blnProductIsSynch = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductIsSynch");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int? PackSizeID
        {
            get { return this.m_intPackSizeID; }
            set
            {
                if (!object.Equals(this.m_intPackSizeID, value))
                {
                    this.m_intPackSizeID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PackSizeID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public DateTime? ProductLastSyncBL
        {
            get { return this.m_dProductLastSyncBL; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same clock
                // time with a different Kind is not treated as a change, and the old Kind stays in
                // the field.
                if (!object.Equals(this.m_dProductLastSyncBL, value))
                {
                    this.m_dProductLastSyncBL = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductLastSyncBL");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public DateTime? ProductLastSyncBN
        {
            get { return this.m_dProductLastSyncBN; }
            set
            {
                if (!object.Equals(this.m_dProductLastSyncBN, value))
                {
                    this.m_dProductLastSyncBN = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductLastSyncBN");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public DateTime? ProductLastSyncFS
        {
            get { return this.m_dProductLastSyncFS; }
            set
            {
                if (!object.Equals(this.m_dProductLastSyncFS, value))
                {
                    this.m_dProductLastSyncFS = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductLastSyncFS");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductBrandName
        {
            get { return this.m_strProductBrandName; }
            set
            {
                if (!object.Equals(this.m_strProductBrandName, value))
                {
                    this.m_strProductBrandName = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductBrandName");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public int? UnitOfMeasureID
        {
            get { return this.m_intUnitOfMeasureID; }
            set
            {
                if (!object.Equals(this.m_intUnitOfMeasureID, value))
                {
                    this.m_intUnitOfMeasureID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("UnitOfMeasureID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductCurrentQTY
        {
            get { return this.m_decProductCurrentQTY; }
            set
            {
                // Nullable decimal with a precision of 3 in FieldPrecisions. Like the other
                // decimals, a value that differs only in scale is not a change.
                if (!object.Equals(this.m_decProductCurrentQTY, value))
                {
                    this.m_decProductCurrentQTY = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCurrentQTY");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductCurrentWeight
        {
            get { return this.m_decProductCurrentWeight; }
            set
            {
                if (!object.Equals(this.m_decProductCurrentWeight, value))
                {
                    this.m_decProductCurrentWeight = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCurrentWeight");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl21
        {
            get { return this.m_decPriceLvl21; }
            set
            {
                // Unlike PriceLvl1 to PriceLvl20, null is a legal value here and differs from 0m.
                // Setting 0 on a level that was null marks the instance dirty.
                if (!object.Equals(this.m_decPriceLvl21, value))
                {
                    this.m_decPriceLvl21 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl21");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl22
        {
            get { return this.m_decPriceLvl22; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl22, value))
                {
                    this.m_decPriceLvl22 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl22");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl23
        {
            get { return this.m_decPriceLvl23; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl23, value))
                {
                    this.m_decPriceLvl23 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl23");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl24
        {
            get { return this.m_decPriceLvl24; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl24, value))
                {
                    this.m_decPriceLvl24 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl24");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl25
        {
            get { return this.m_decPriceLvl25; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl25, value))
                {
                    this.m_decPriceLvl25 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl25");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl26
        {
            get { return this.m_decPriceLvl26; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl26, value))
                {
                    this.m_decPriceLvl26 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl26");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl27
        {
            get { return this.m_decPriceLvl27; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl27, value))
                {
                    this.m_decPriceLvl27 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl27");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl28
        {
            get { return this.m_decPriceLvl28; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl28, value))
                {
                    this.m_decPriceLvl28 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl28");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl29
        {
            get { return this.m_decPriceLvl29; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl29, value))
                {
                    this.m_decPriceLvl29 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl29");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? PriceLvl30
        {
            get { return this.m_decPriceLvl30; }
            set
            {
                if (!object.Equals(this.m_decPriceLvl30, value))
                {
                    this.m_decPriceLvl30 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceLvl30");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomText3
        {
            get { return this.m_strProductCustomText3; }
            set
            {
                if (!object.Equals(this.m_strProductCustomText3, value))
                {
                    this.m_strProductCustomText3 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomText3");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomText4
        {
            get { return this.m_strProductCustomText4; }
            set
            {
                if (!object.Equals(this.m_strProductCustomText4, value))
                {
                    this.m_strProductCustomText4 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomText4");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductCustomText5
        {
            get { return this.m_strProductCustomText5; }
            set
            {
                if (!object.Equals(this.m_strProductCustomText5, value))
                {
                    this.m_strProductCustomText5 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCustomText5");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductReplacementCode1
        {
            get { return this.m_strProductReplacementCode1; }
            set
            {
                if (!object.Equals(this.m_strProductReplacementCode1, value))
                {
                    this.m_strProductReplacementCode1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductReplacementCode1");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductReplacementCode2
        {
            get { return this.m_strProductReplacementCode2; }
            set
            {
                if (!object.Equals(this.m_strProductReplacementCode2, value))
                {
                    this.m_strProductReplacementCode2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductReplacementCode2");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductMinPrice
        {
            get { return this.m_decProductMinPrice; }
            set
            {
                // Stored as given. FieldLength_ProductMinPrice (6) and
                // FieldPrecision_ProductMinPrice (2) are not applied here.
                if (!object.Equals(this.m_decProductMinPrice, value))
                {
                    this.m_decProductMinPrice = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductMinPrice");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public string ProductGLCode
        {
            get { return this.m_strProductGLCode; }
            set
            {
                // FieldLength_ProductGLCode is 3, and a longer code is stored without a check.
                if (!object.Equals(this.m_strProductGLCode, value))
                {
                    this.m_strProductGLCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductGLCode");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public Guid? ProductCategoryID
        {
            get { return this.m_gProductCategoryID; }
            set
            {
                // Guid? compares by value. Guid.Empty is a value distinct from null, so switching
                // between them counts as a change.
                if (!object.Equals(this.m_gProductCategoryID, value))
                {
                    this.m_gProductCategoryID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductCategoryID");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public decimal? ProductFeightCost
        {
            get { return this.m_decProductFeightCost; }
            set
            {
                if (!object.Equals(this.m_decProductFeightCost, value))
                {
                    this.m_decProductFeightCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductFeightCost");
                }
            }
        }
        /// <summary>
        /// Gets / sets the value of the containing member
        /// </summary>
        public bool? ProductExcludeOrderSearch
        {
            get { return this.m_blnProductExcludeOrderSearch; }
            set
            {
                // Nullable flag: null, false and true are three distinct states for change
                // detection.
                if (!object.Equals(this.m_blnProductExcludeOrderSearch, value))
                {
                    this.m_blnProductExcludeOrderSearch = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductExcludeOrderSearch");
                }
            }
        }
        #endregion
    }
}
