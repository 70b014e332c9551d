/*
 * Holds one product's values as a change-tracking object for data binding, with a typed backing
 * field for each column named in EscapedSelectFields and a public property over most of them.
 * Every setter compares the incoming value with the stored one through object.Equals and does
 * nothing when they match. On a real change it raises the shared m_blnIsDirty flag, stores the
 * value and passes the property's name to RaisePropertyChanged. The ProductID setter stores and
 * notifies without touching the dirty flag, so assigning a key alone leaves the object clean.
 * Listeners attach through the PropertyChanged event, whose accessors write to a private delegate
 * field.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Dynamic;
using System.Data.SqlClient;
using System.Text.Json;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        #region Private Member Variables
        /// <summary>
        /// Backing delegate for the PropertyChanged event. The event's add and remove accessors
        /// combine handlers into it and take them out, and it is null until the first handler is
        /// attached.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Public compile-time constant. Its value is copied into any assembly that references it,
        /// so changing it only takes effect there once those callers are rebuilt.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Protected, so derived classes can read it. Its text does not match any bracketed column
        /// name in EscapedSelectFields, so it cannot be mistaken for a selected column.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// Key field. It is the one field whose property setter does not set m_blnIsDirty when it
        /// changes.
        /// </summary>
        private int m_intProductID;
        /// <summary>
        /// String fields start as null. Under object.Equals, null and the empty string are
        /// different values, so moving between them counts as a change and marks the object dirty.
        /// </summary>
        private string m_strProductPLUCode;
        private int m_intProductTypeID;
        private string m_strProductDescription;
        private int m_intProductPackagingID;
        /// <summary>
        /// The base price and PriceLvl1 to PriceLvl20 are non-nullable decimals. They start at 0 on
        /// a new object, so "no price" cannot be told apart from a price of zero.
        /// </summary>
        private decimal m_decProductPrice;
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
        /// Plain bools start false. Only the nullable bools further down can also record an unknown
        /// state.
        /// </summary>
        private bool m_blnProductInactive;
        private bool m_blnProductWeightBased;
        /// <summary>
        /// Held as a number, so leading zeros of a barcode are not kept. For example, the digits
        /// 0012345678905 come back as 12345678905. A long holds up to 19 digits, which leaves room
        /// for a 13-digit code.
        /// </summary>
        private long m_lngProductEANBarcode;
        private string m_strCyhperType;
        /// <summary>
        /// From here down, value-type fields are nullable, so they can hold a database NULL instead
        /// of defaulting to 0, false or an empty date. A short? holds -32768 to 32767 when it has a
        /// value.
        /// </summary>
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
        /// <summary>
        /// Nullable DateTime fields. Their setters compare only the tick count, so two values with
        /// the same ticks but a different DateTimeKind count as equal.
        /// </summary>
        private DateTime? m_dProductLastSyncBL;
        private DateTime? m_dProductLastSyncBN;
        private DateTime? m_dProductLastSyncFS;
        private string m_strProductBrandName;
        private int? m_intUnitOfMeasureID;
        private decimal? m_decProductCurrentQTY;
        private decimal? m_decProductCurrentWeight;
        /// <summary>
        /// PriceLvl21 to PriceLvl30 are nullable, unlike levels 1 to 20. A level with no value
        /// reads null here, while the lower levels read 0.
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
        /// <summary>
        /// Nullable Guid. Guid.Empty and null are different values, so switching between them marks
        /// the object dirty.
        /// </summary>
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
        private bool m_blnIsNew;
        /// <summary>
        /// Shared change flag. Every property setter except ProductID's sets it to true on a real
        /// change, and none of them sets it back to false, so through these properties it can only
        /// go from false to true.
        /// </summary>
        private bool m_blnIsDirty;
        #endregion


        #region Select Fields
        /// <summary>
        /// Holds 81 column names, each wrapped in square brackets as SQL Server quotes identifiers.
        /// They run in the same order as the backing fields, from ProductID through
        /// ProductWebDescription. A new column added to the class needs its field, this entry and
        /// its property kept in step.
        /// </summary>
        public static readonly string[] EscapedSelectFields =
            new string[]
            {
                "[ProductID]", "[ProductPLUCode]", "[ProductTypeID]", "[ProductDescription]", "[ProductPackagingID]", "[ProductPrice]", "[PriceLvl1]", "[PriceLvl2]", "[PriceLvl3]", "[PriceLvl4]", "[PriceLvl5]", "[PriceLvl6]", "[PriceLvl7]", "[PriceLvl8]", "[PriceLvl9]", "[PriceLvl10]", "[PriceLvl11]", "[PriceLvl12]", "[PriceLvl13]", "[PriceLvl14]", "[PriceLvl15]", "[PriceLvl16]", "[PriceLvl17]", "[PriceLvl18]", "[PriceLvl19]", "[PriceLvl20]", "[ProductInactive]", "[ProductWeightBased]", "[ProductEANBarcode]", "[CyhperType]", "[CompanyTypeID]", "[ProductAccountingCode]", "[ProductTax]", "[ProductLocationID]", "[ProductWeight]", "[ProductTypeOrder]", "[SpecieCode]", "[ProductAreaID]", "[ProductGroupID]", "[ProductCost]", "[ProductOrderWarn]", "[ProductCustomText1]", "[ProductCustomText2]", "[ProductCustomerCode]", "[ProductIsSynch]", "[PackSizeID]", "[ProductLastSyncBL]", "[ProductLastSyncBN]", "[ProductLastSyncFS]", "[ProductBrandName]", "[UnitOfMeasureID]", "[ProductCurrentQTY]", "[ProductCurrentWeight]", "[PriceLvl21]", "[PriceLvl22]", "[PriceLvl23]", "[PriceLvl24]", "[PriceLvl25]", "[PriceLvl26]", "[PriceLvl27]", "[PriceLvl28]", "[PriceLvl29]", "[PriceLvl30]", "[ProductCustomText3]", "[ProductCustomText4]", "[ProductCustomText5]", "[ProductReplacementCode1]", "[ProductReplacementCode2]", "[ProductMinPrice]", "[ProductGLCode]", "[ProductCategoryID]", "[ProductFeightCost]", "[ProductExcludeOrderSearch]", "[ProductAveWeight]", "[IsEnableCarton]", "[ProductMarkProduction]", "[ProductOnCost]", "[ProductOnHold]", "[ProductMaxPrice]", "[IntegrationSystemProductID]", "[ProductWebDescription]"
            };
        #endregion


        #region Public Properties
        /// <summary>
        /// Custom add and remove accessors route subscriptions to the PropertyChangedEvent field
        /// instead of a compiler-generated one. Removing a handler that was never added leaves the
        /// delegate unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { PropertyChangedEvent += value; } remove { PropertyChangedEvent -= value; } }
        public int ProductID
        {
            get { return m_intProductID; }
            // Setting the key stores it and notifies under "ProductID", but leaves m_blnIsDirty
            // alone. An object whose only change is its key therefore still reads as unchanged.
            set
            {
                // object.Equals boxes both ints and compares their values. Re-assigning the
                // current value, for example 42 over 42, skips the store and raises no
                // notification.
                if (!object.Equals(m_intProductID, value))
                {
                    m_intProductID = value;
                    RaisePropertyChanged("ProductID");
                }
            }
        }
        public string ProductPLUCode
        {
            get { return m_strProductPLUCode; }
            set
            {
                // String comparison here is ordinal and case-sensitive. Changing "abc" to "ABC" is
                // a change, marks the object dirty and notifies, while assigning "abc" again does
                // nothing.
                if (!object.Equals(m_strProductPLUCode, value))
                {
                    // The flag is raised before the new value is stored and before
                    // RaisePropertyChanged runs. Any handler reacting to the notification
                    // therefore already sees the object as dirty.
                    m_blnIsDirty = true;
                    m_strProductPLUCode = value;
                    // The name passed here is a string literal, so it must be kept equal to the
                    // property name by hand. Listeners that match on the name will miss the change
                    // if the two drift apart.
                    RaisePropertyChanged("ProductPLUCode");
                }
            }
        }
        public int ProductTypeID
        {
            get { return m_intProductTypeID; }
            set
            {
                // Same guard as the other setters: an unchanged integer causes no dirty mark and
                // no notification.
                if (!object.Equals(m_intProductTypeID, value))
                {
                    m_blnIsDirty = true;
                    m_intProductTypeID = value;
                    RaisePropertyChanged("ProductTypeID");
                }
            }
        }
        public string ProductDescription
        {
            get { return m_strProductDescription; }
            set
            {
                // A description set to the same text it already holds is ignored, so rebinding a
                // form with unchanged text does not dirty the object.
                if (!object.Equals(m_strProductDescription, value))
                {
                    m_blnIsDirty = true;
                    m_strProductDescription = value;
                    RaisePropertyChanged("ProductDescription");
                }
            }
        }
        public int ProductPackagingID
        {
            get { return m_intProductPackagingID; }
            set
            {
                // Every int identifier setter follows the same compare, flag, store, notify order.
                // Only the field and the name passed on differ.
                if (!object.Equals(m_intProductPackagingID, value))
                {
                    m_blnIsDirty = true;
                    m_intProductPackagingID = value;
                    RaisePropertyChanged("ProductPackagingID");
                }
            }
        }
        public decimal ProductPrice
        {
            get { return m_decProductPrice; }
            set
            {
                // Decimal equality compares numeric value and ignores scale. Assigning 1.00m over
                // a stored 1.0m counts as equal, so the stored value keeps its old scale and no
                // notification is raised.
                if (!object.Equals(m_decProductPrice, value))
                {
                    m_blnIsDirty = true;
                    m_decProductPrice = value;
                    RaisePropertyChanged("ProductPrice");
                }
            }
        }
        /// <summary>
        /// PriceLvl1 through PriceLvl20 share one pattern: a non-nullable decimal whose setter
        /// marks the object dirty and notifies under its own level name.
        /// </summary>
        public decimal PriceLvl1
        {
            get { return m_decPriceLvl1; }
            set
            {
                // Because 0 is the default, setting a fresh object's level to 0 is not a change.
                // Setting it to 0.01m is a change.
                if (!object.Equals(m_decPriceLvl1, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl1 = value;
                    RaisePropertyChanged("PriceLvl1");
                }
            }
        }
        public decimal PriceLvl2
        {
            get { return m_decPriceLvl2; }
            set
            {
                if (!object.Equals(m_decPriceLvl2, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl2 = value;
                    RaisePropertyChanged("PriceLvl2");
                }
            }
        }
        public decimal PriceLvl3
        {
            get { return m_decPriceLvl3; }
            set
            {
                if (!object.Equals(m_decPriceLvl3, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl3 = value;
                    RaisePropertyChanged("PriceLvl3");
                }
            }
        }
        public decimal PriceLvl4
        {
            get { return m_decPriceLvl4; }
            set
            {
                if (!object.Equals(m_decPriceLvl4, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl4 = value;
                    RaisePropertyChanged("PriceLvl4");
                }
            }
        }
        public decimal PriceLvl5
        {
            get { return m_decPriceLvl5; }
            set
            {
                if (!object.Equals(m_decPriceLvl5, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl5 = value;
                    RaisePropertyChanged("PriceLvl5");
                }
            }
        }
        public decimal PriceLvl6
        {
            get { return m_decPriceLvl6; }
            set
            {
                if (!object.Equals(m_decPriceLvl6, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl6 = value;
                    RaisePropertyChanged("PriceLvl6");
                }
            }
        }
        public decimal PriceLvl7
        {
            get { return m_decPriceLvl7; }
            set
            {
                if (!object.Equals(m_decPriceLvl7, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl7 = value;
                    RaisePropertyChanged("PriceLvl7");
                }
            }
        }
        public decimal PriceLvl8
        {
            get { return m_decPriceLvl8; }
            set
            {
                if (!object.Equals(m_decPriceLvl8, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl8 = value;
                    RaisePropertyChanged("PriceLvl8");
                }
            }
        }
        public decimal PriceLvl9
        {
            get { return m_decPriceLvl9; }
            set
            {
                if (!object.Equals(m_decPriceLvl9, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl9 = value;
                    RaisePropertyChanged("PriceLvl9");
                }
            }
        }
        public decimal PriceLvl10
        {
            get { return m_decPriceLvl10; }
            set
            {
                if (!object.Equals(m_decPriceLvl10, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl10 = value;
                    // Each level's literal name has to match its property, for example
                    // "PriceLvl10" here. A copied setter left with the wrong number would report a
                    // change under another level's name.
                    RaisePropertyChanged("PriceLvl10");
                }
            }
        }
        public decimal PriceLvl11
        {
            get { return m_decPriceLvl11; }
            set
            {
                if (!object.Equals(m_decPriceLvl11, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl11 = value;
                    RaisePropertyChanged("PriceLvl11");
                }
            }
        }
        public decimal PriceLvl12
        {
            get { return m_decPriceLvl12; }
            set
            {
                if (!object.Equals(m_decPriceLvl12, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl12 = value;
                    RaisePropertyChanged("PriceLvl12");
                }
            }
        }
        public decimal PriceLvl13
        {
            get { return m_decPriceLvl13; }
            set
            {
                if (!object.Equals(m_decPriceLvl13, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl13 = value;
                    RaisePropertyChanged("PriceLvl13");
                }
            }
        }
        public decimal PriceLvl14
        {
            get { return m_decPriceLvl14; }
            set
            {
                if (!object.Equals(m_decPriceLvl14, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl14 = value;
                    RaisePropertyChanged("PriceLvl14");
                }
            }
        }
        public decimal PriceLvl15
        {
            get { return m_decPriceLvl15; }
            set
            {
                if (!object.Equals(m_decPriceLvl15, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl15 = value;
                    RaisePropertyChanged("PriceLvl15");
                }
            }
        }
        public decimal PriceLvl16
        {
            get { return m_decPriceLvl16; }
            set
            {
                if (!object.Equals(m_decPriceLvl16, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl16 = value;
                    RaisePropertyChanged("PriceLvl16");
                }
            }
        }
        public decimal PriceLvl17
        {
            get { return m_decPriceLvl17; }
            set
            {
                if (!object.Equals(m_decPriceLvl17, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl17 = value;
                    RaisePropertyChanged("PriceLvl17");
                }
            }
        }
        public decimal PriceLvl18
        {
            get { return m_decPriceLvl18; }
            set
            {
                if (!object.Equals(m_decPriceLvl18, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl18 = value;
                    RaisePropertyChanged("PriceLvl18");
                }
            }
        }
        public decimal PriceLvl19
        {
            get { return m_decPriceLvl19; }
            set
            {
                if (!object.Equals(m_decPriceLvl19, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl19 = value;
                    RaisePropertyChanged("PriceLvl19");
                }
            }
        }
        public decimal PriceLvl20
        {
            get { return m_decPriceLvl20; }
            set
            {
                if (!object.Equals(m_decPriceLvl20, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl20 = value;
                    // Last of the non-nullable price levels. Levels above 20 use decimal? and can
                    // be null.
                    RaisePropertyChanged("PriceLvl20");
                }
            }
        }
        public bool ProductInactive
        {
            get { return m_blnProductInactive; }
            set
            {
                // Toggling from false to true marks the object dirty. Setting true again after
                // that is ignored.
                if (!object.Equals(m_blnProductInactive, value))
                {
                    m_blnIsDirty = true;
                    m_blnProductInactive = value;
                    RaisePropertyChanged("ProductInactive");
                }
            }
        }
        public bool ProductWeightBased
        {
            get { return m_blnProductWeightBased; }
            set
            {
                // A non-nullable bool, so it is always true or false and never unknown.
                if (!object.Equals(m_blnProductWeightBased, value))
                {
                    m_blnIsDirty = true;
                    m_blnProductWeightBased = value;
                    RaisePropertyChanged("ProductWeightBased");
                }
            }
        }
        public long ProductEANBarcode
        {
            get { return m_lngProductEANBarcode; }
            set
            {
                // Compares the two longs by value. A barcode of 0 is the default on a new object,
                // so assigning 0 there is not a change.
                if (!object.Equals(m_lngProductEANBarcode, value))
                {
                    m_blnIsDirty = true;
                    m_lngProductEANBarcode = value;
                    RaisePropertyChanged("ProductEANBarcode");
                }
            }
        }
        public string CyhperType
        {
            get { return m_strCyhperType; }
            set
            {
                // Stored and compared as written, with the same case-sensitive rule as the other
                // strings.
                if (!object.Equals(m_strCyhperType, value))
                {
                    m_blnIsDirty = true;
                    m_strCyhperType = value;
                    RaisePropertyChanged("CyhperType");
                }
            }
        }
        public short? CompanyTypeID
        {
            get { return m_shtCompanyTypeID; }
            set
            {
                // Nullable values box to null when empty, and object.Equals(null, null) is true,
                // so assigning null over null is ignored. Changing null to 5 or 5 to null counts
                // as a change.
                if (!object.Equals(m_shtCompanyTypeID, value))
                {
                    m_blnIsDirty = true;
                    m_shtCompanyTypeID = value;
                    RaisePropertyChanged("CompanyTypeID");
                }
            }
        }
        public string ProductAccountingCode
        {
            get { return m_strProductAccountingCode; }
            set
            {
                if (!object.Equals(m_strProductAccountingCode, value))
                {
                    m_blnIsDirty = true;
                    m_strProductAccountingCode = value;
                    RaisePropertyChanged("ProductAccountingCode");
                }
            }
        }
        public bool? ProductTax
        {
            get { return m_blnProductTax; }
            set
            {
                // Three states: null, false and true. null and false are different here, so moving
                // a product from null to false marks it dirty.
                if (!object.Equals(m_blnProductTax, value))
                {
                    m_blnIsDirty = true;
                    m_blnProductTax = value;
                    RaisePropertyChanged("ProductTax");
                }
            }
        }
        public int? ProductLocationID
        {
            get { return m_intProductLocationID; }
            set
            {
                // Behaves like the other int? identifiers: only a move between null and a number,
                // or between two different numbers, counts as a change.
                if (!object.Equals(m_intProductLocationID, value))
                {
                    m_blnIsDirty = true;
                    m_intProductLocationID = value;
                    RaisePropertyChanged("ProductLocationID");
                }
            }
        }
        public decimal? ProductWeight
        {
            get { return m_decProductWeight; }
            set
            {
                // Nullable decimal, compared by numeric value when both sides have one. A weight
                // moving from 2.5m to 2.50m is not a change, but null to 0m is.
                if (!object.Equals(m_decProductWeight, value))
                {
                    m_blnIsDirty = true;
                    m_decProductWeight = value;
                    RaisePropertyChanged("ProductWeight");
                }
            }
        }
        public string ProductTypeOrder
        {
            get { return m_strProductTypeOrder; }
            set
            {
                // Held as a string, so its values compare as text, not as numbers.
                if (!object.Equals(m_strProductTypeOrder, value))
                {
                    m_blnIsDirty = true;
                    m_strProductTypeOrder = value;
                    RaisePropertyChanged("ProductTypeOrder");
                }
            }
        }
        public short? SpecieCode
        {
            get { return m_shtSpecieCode; }
            set
            {
                // Nullable short. Values outside -32768 to 32767 cannot be assigned without an
                // explicit cast at the caller.
                if (!object.Equals(m_shtSpecieCode, value))
                {
                    m_blnIsDirty = true;
                    m_shtSpecieCode = value;
                    RaisePropertyChanged("SpecieCode");
                }
            }
        }
        public int? ProductAreaID
        {
            get { return m_intProductAreaID; }
            set
            {
                if (!object.Equals(m_intProductAreaID, value))
                {
                    m_blnIsDirty = true;
                    m_intProductAreaID = value;
                    RaisePropertyChanged("ProductAreaID");
                }
            }
        }
        public int? ProductGroupID
        {
            get { return m_intProductGroupID; }
            set
            {
                if (!object.Equals(m_intProductGroupID, value))
                {
                    m_blnIsDirty = true;
                    m_intProductGroupID = value;
                    RaisePropertyChanged("ProductGroupID");
                }
            }
        }
        public decimal? ProductCost
        {
            get { return m_decProductCost; }
            set
            {
                // Accepts any decimal value, including negative ones. The setter only checks
                // whether it differs from the stored cost.
                if (!object.Equals(m_decProductCost, value))
                {
                    m_blnIsDirty = true;
                    m_decProductCost = value;
                    RaisePropertyChanged("ProductCost");
                }
            }
        }
        public bool? ProductOrderWarn
        {
            get { return m_blnProductOrderWarn; }
            set
            {
                if (!object.Equals(m_blnProductOrderWarn, value))
                {
                    m_blnIsDirty = true;
                    m_blnProductOrderWarn = value;
                    RaisePropertyChanged("ProductOrderWarn");
                }
            }
        }
        public string ProductCustomText1
        {
            get { return m_strProductCustomText1; }
            set
            {
                // The custom text fields take any string or null. Equality is ordinal, so a
                // trailing space makes a value different.
                if (!object.Equals(m_strProductCustomText1, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomText1 = value;
                    RaisePropertyChanged("ProductCustomText1");
                }
            }
        }
        public string ProductCustomText2
        {
            get { return m_strProductCustomText2; }
            set
            {
                if (!object.Equals(m_strProductCustomText2, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomText2 = value;
                    RaisePropertyChanged("ProductCustomText2");
                }
            }
        }
        public string ProductCustomerCode
        {
            get { return m_strProductCustomerCode; }
            set
            {
                if (!object.Equals(m_strProductCustomerCode, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomerCode = value;
                    RaisePropertyChanged("ProductCustomerCode");
                }
            }
        }
        public bool? ProductIsSynch
        {
            get { return m_blnProductIsSynch; }
            set
            {
                // Like the other bool? properties, null, false and true are three distinct values
                // for change detection.
                if (!object.Equals(m_blnProductIsSynch, value))
                {
                    m_blnIsDirty = true;
                    m_blnProductIsSynch = value;
                    RaisePropertyChanged("ProductIsSynch");
                }
            }
        }
        public int? PackSizeID
        {
            get { return m_intPackSizeID; }
            set
            {
                if (!object.Equals(m_intPackSizeID, value))
                {
                    m_blnIsDirty = true;
                    m_intPackSizeID = value;
                    RaisePropertyChanged("PackSizeID");
                }
            }
        }
        public DateTime? ProductLastSyncBL
        {
            get { return m_dProductLastSyncBL; }
            set
            {
                // Two DateTime values with the same ticks compare equal even when one is marked
                // UTC and the other Local. Re-assigning such a value is therefore ignored.
                if (!object.Equals(m_dProductLastSyncBL, value))
                {
                    m_blnIsDirty = true;
                    m_dProductLastSyncBL = value;
                    RaisePropertyChanged("ProductLastSyncBL");
                }
            }
        }
        public DateTime? ProductLastSyncBN
        {
            get { return m_dProductLastSyncBN; }
            set
            {
                // Same comparison rule as the other sync timestamps. Clearing a set time to null
                // is a change.
                if (!object.Equals(m_dProductLastSyncBN, value))
                {
                    m_blnIsDirty = true;
                    m_dProductLastSyncBN = value;
                    RaisePropertyChanged("ProductLastSyncBN");
                }
            }
        }
        public DateTime? ProductLastSyncFS
        {
            get { return m_dProductLastSyncFS; }
            set
            {
                if (!object.Equals(m_dProductLastSyncFS, value))
                {
                    // A timestamp that differs by a single tick counts as a change and dirties the
                    // object.
                    m_blnIsDirty = true;
                    m_dProductLastSyncFS = value;
                    RaisePropertyChanged("ProductLastSyncFS");
                }
            }
        }
        public string ProductBrandName
        {
            get { return m_strProductBrandName; }
            set
            {
                if (!object.Equals(m_strProductBrandName, value))
                {
                    // Brand names follow the same case-sensitive string comparison as the other
                    // text properties.
                    m_blnIsDirty = true;
                    m_strProductBrandName = value;
                    RaisePropertyChanged("ProductBrandName");
                }
            }
        }
        public int? UnitOfMeasureID
        {
            get { return m_intUnitOfMeasureID; }
            set
            {
                if (!object.Equals(m_intUnitOfMeasureID, value))
                {
                    m_blnIsDirty = true;
                    m_intUnitOfMeasureID = value;
                    RaisePropertyChanged("UnitOfMeasureID");
                }
            }
        }
        public decimal? ProductCurrentQTY
        {
            get { return m_decProductCurrentQTY; }
            set
            {
                // Nullable decimal, so a quantity of 0 and an unknown quantity (null) stay
                // distinct and switching between them is a change.
                if (!object.Equals(m_decProductCurrentQTY, value))
                {
                    m_blnIsDirty = true;
                    m_decProductCurrentQTY = value;
                    RaisePropertyChanged("ProductCurrentQTY");
                }
            }
        }
        public decimal? ProductCurrentWeight
        {
            get { return m_decProductCurrentWeight; }
            set
            {
                // Uses value equality for decimals, so 10.0m and 10m count as the same weight.
                if (!object.Equals(m_decProductCurrentWeight, value))
                {
                    m_blnIsDirty = true;
                    m_decProductCurrentWeight = value;
                    RaisePropertyChanged("ProductCurrentWeight");
                }
            }
        }
        public decimal? PriceLvl21
        {
            get { return m_decPriceLvl21; }
            set
            {
                // First of the nullable price levels. A new object reads null here, where
                // PriceLvl1 to PriceLvl20 read 0.
                if (!object.Equals(m_decPriceLvl21, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl21 = value;
                    RaisePropertyChanged("PriceLvl21");
                }
            }
        }
        public decimal? PriceLvl22
        {
            get { return m_decPriceLvl22; }
            set
            {
                if (!object.Equals(m_decPriceLvl22, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl22 = value;
                    RaisePropertyChanged("PriceLvl22");
                }
            }
        }
        public decimal? PriceLvl23
        {
            get { return m_decPriceLvl23; }
            set
            {
                if (!object.Equals(m_decPriceLvl23, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl23 = value;
                    RaisePropertyChanged("PriceLvl23");
                }
            }
        }
        public decimal? PriceLvl24
        {
            get { return m_decPriceLvl24; }
            set
            {
                if (!object.Equals(m_decPriceLvl24, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl24 = value;
                    RaisePropertyChanged("PriceLvl24");
                }
            }
        }
        public decimal? PriceLvl25
        {
            get { return m_decPriceLvl25; }
            set
            {
                if (!object.Equals(m_decPriceLvl25, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl25 = value;
                    RaisePropertyChanged("PriceLvl25");
                }
            }
        }
        public decimal? PriceLvl26
        {
            get { return m_decPriceLvl26; }
            set
            {
                // Setting a nullable level to 0 when it holds null marks the object dirty, because
                // null and 0 differ.
                if (!object.Equals(m_decPriceLvl26, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl26 = value;
                    RaisePropertyChanged("PriceLvl26");
                }
            }
        }
        public decimal? PriceLvl27
        {
            get { return m_decPriceLvl27; }
            set
            {
                if (!object.Equals(m_decPriceLvl27, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl27 = value;
                    RaisePropertyChanged("PriceLvl27");
                }
            }
        }
        public decimal? PriceLvl28
        {
            get { return m_decPriceLvl28; }
            set
            {
                if (!object.Equals(m_decPriceLvl28, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl28 = value;
                    RaisePropertyChanged("PriceLvl28");
                }
            }
        }
        public decimal? PriceLvl29
        {
            get { return m_decPriceLvl29; }
            set
            {
                if (!object.Equals(m_decPriceLvl29, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl29 = value;
                    RaisePropertyChanged("PriceLvl29");
                }
            }
        }
        public decimal? PriceLvl30
        {
            get { return m_decPriceLvl30; }
            set
            {
                // Last price level with a property in this class. It follows the same nullable
                // rules as levels 21 to 29.
                if (!object.Equals(m_decPriceLvl30, value))
                {
                    m_blnIsDirty = true;
                    m_decPriceLvl30 = value;
                    RaisePropertyChanged("PriceLvl30");
                }
            }
        }
        public string ProductCustomText3
        {
            get { return m_strProductCustomText3; }
            set
            {
                // CustomText3 to CustomText5 behave like CustomText1 and CustomText2: ordinal
                // string comparison, with null and empty treated as different.
                if (!object.Equals(m_strProductCustomText3, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomText3 = value;
                    RaisePropertyChanged("ProductCustomText3");
                }
            }
        }
        public string ProductCustomText4
        {
            get { return m_strProductCustomText4; }
            set
            {
                if (!object.Equals(m_strProductCustomText4, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomText4 = value;
                    RaisePropertyChanged("ProductCustomText4");
                }
            }
        }
        public string ProductCustomText5
        {
            get { return m_strProductCustomText5; }
            set
            {
                if (!object.Equals(m_strProductCustomText5, value))
                {
                    m_blnIsDirty = true;
                    m_strProductCustomText5 = value;
                    RaisePropertyChanged("ProductCustomText5");
                }
            }
        }
        public string ProductReplacementCode1
        {
            get { return m_strProductReplacementCode1; }
            set
            {
                // Replacement codes are free text. The setter neither validates nor trims them
                // before comparing.
                if (!object.Equals(m_strProductReplacementCode1, value))
                {
                    m_blnIsDirty = true;
                    m_strProductReplacementCode1 = value;
                    RaisePropertyChanged("ProductReplacementCode1");
                }
            }
        }
        public string ProductReplacementCode2
        {
            get { return m_strProductReplacementCode2; }
            set
            {
                if (!object.Equals(m_strProductReplacementCode2, value))
                {
                    m_blnIsDirty = true;
                    m_strProductReplacementCode2 = value;
                    RaisePropertyChanged("ProductReplacementCode2");
                }
            }
        }
        public decimal? ProductMinPrice
        {
            get { return m_decProductMinPrice; }
            set
            {
                // Accepts null or any decimal. The setter does not compare it against the price
                // levels or any other field.
                if (!object.Equals(m_decProductMinPrice, value))
                {
                    m_blnIsDirty = true;
                    m_decProductMinPrice = value;
                    RaisePropertyChanged("ProductMinPrice");
                }
            }
        }
        public string ProductGLCode
        {
            get { return m_strProductGLCode; }
            set
            {
                // Stored exactly as given and compared ordinally, like the accounting code above.
                if (!object.Equals(m_strProductGLCode, value))
                {
                    m_blnIsDirty = true;
                    m_strProductGLCode = value;
                    RaisePropertyChanged("ProductGLCode");
                }
            }
        }
        public Guid? ProductCategoryID
        {
            get { return m_gProductCategoryID; }
            set
            {
                // A Guid compares by its 16-byte value. Two Guid instances parsed from the same
                // text are equal, so re-assigning the same id is ignored.
                if (!object.Equals(m_gProductCategoryID, value))
                {
                    m_blnIsDirty = true;
                    m_gProductCategoryID = value;
                    RaisePropertyChanged("ProductCategoryID");
                }
            }
        }
        public decimal? ProductFeightCost
        {
            get { return m_decProductFeightCost; }
            set
            {
                // Nullable decimal with value equality, so 0m and null differ while 5.0m and 5.00m
                // do not. The property keeps the name ProductFeightCost as written.
                if (!object.Equals(m_decProductFeightCost, value))
                {
                    m_blnIsDirty = true;
                    m_decProductFeightCost = value;
                    RaisePropertyChanged("ProductFeightCost");
                }
            }
        }
        #endregion
    }
}
