/*
 * Builds a DbSmsProduct from the current row of a SqlDataReader by reading 81 columns by ordinal
 * position, and exposes several nullable properties that track edits. The reader constructor maps
 * ordinals 0 to 29 and 31 straight through the Visual Basic Conversions helpers. Most other
 * columns are tested with IsDBNull first, so a database NULL becomes a null field. Property
 * setters compare the old and new values, and only on a real change store the value, set the dirty
 * flag and raise PropertyChanged. The parameterless constructor instead marks the object as new,
 * for products created in code.
 */
using System;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;
using Microsoft.VisualBasic.CompilerServices;


namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The reader must already be positioned on a row, and its select list must return the
        /// columns in exactly this order, because every field is read by ordinal rather than by
        /// name. Inserting a column into the query shifts every later field. This constructor never
        /// calls Read or Close, so the caller keeps control of the reader.
        /// </summary>
        protected DbSmsProduct(SqlDataReader drReader)
        {
            // Ordinals 0 to 29 have no IsDBNull guard, unlike most later columns, so the query
            // must supply a value for each of them.
            m_intProductID = Conversions.ToInteger(drReader[0]);
            m_strProductPLUCode = Conversions.ToString(drReader[1]);
            m_intProductTypeID = Conversions.ToInteger(drReader[2]);
            m_strProductDescription = Conversions.ToString(drReader[3]);
            m_intProductPackagingID = Conversions.ToInteger(drReader[4]);
            // Price levels 1 to 20 are read without a null check into fields assigned straight
            // from ToDecimal. Levels 21 to 30, further down, are guarded and may stay null.
            m_decProductPrice = Conversions.ToDecimal(drReader[5]);
            m_decPriceLvl1 = Conversions.ToDecimal(drReader[6]);
            m_decPriceLvl2 = Conversions.ToDecimal(drReader[7]);
            m_decPriceLvl3 = Conversions.ToDecimal(drReader[8]);
            m_decPriceLvl4 = Conversions.ToDecimal(drReader[9]);
            m_decPriceLvl5 = Conversions.ToDecimal(drReader[10]);
            m_decPriceLvl6 = Conversions.ToDecimal(drReader[11]);
            m_decPriceLvl7 = Conversions.ToDecimal(drReader[12]);
            m_decPriceLvl8 = Conversions.ToDecimal(drReader[13]);
            m_decPriceLvl9 = Conversions.ToDecimal(drReader[14]);
            m_decPriceLvl10 = Conversions.ToDecimal(drReader[15]);
            m_decPriceLvl11 = Conversions.ToDecimal(drReader[16]);
            m_decPriceLvl12 = Conversions.ToDecimal(drReader[17]);
            m_decPriceLvl13 = Conversions.ToDecimal(drReader[18]);
            m_decPriceLvl14 = Conversions.ToDecimal(drReader[19]);
            m_decPriceLvl15 = Conversions.ToDecimal(drReader[20]);
            m_decPriceLvl16 = Conversions.ToDecimal(drReader[21]);
            m_decPriceLvl17 = Conversions.ToDecimal(drReader[22]);
            m_decPriceLvl18 = Conversions.ToDecimal(drReader[23]);
            m_decPriceLvl19 = Conversions.ToDecimal(drReader[24]);
            m_decPriceLvl20 = Conversions.ToDecimal(drReader[25]);
            m_blnProductInactive = Conversions.ToBoolean(drReader[26]);
            m_blnProductWeightBased = Conversions.ToBoolean(drReader[27]);
            // The barcode is converted to a 64-bit long. A 13-digit value such as 9300000000000
            // fits well within its range.
            m_lngProductEANBarcode = Conversions.ToLong(drReader[28]);
            m_strCyhperType = Conversions.ToString(drReader[29]);

            // This is the pattern used for most nullable columns. When the column is NULL, the
            // field is set to null rather than to a default. For example, a NULL in ordinal 30
            // leaves m_shtCompanyTypeID null instead of 0.
            if (!drReader.IsDBNull(30))
                m_shtCompanyTypeID = Conversions.ToShort(drReader[30]);
            else
                m_shtCompanyTypeID = null;
            // Ordinal 31 sits between two guarded columns but is converted directly with no
            // IsDBNull check.
            m_strProductAccountingCode = Conversions.ToString(drReader[31]);

            if (!drReader.IsDBNull(32))
                m_blnProductTax = Conversions.ToBoolean(drReader[32]);
            else
                m_blnProductTax = null;

            if (!drReader.IsDBNull(33))
                m_intProductLocationID = Conversions.ToInteger(drReader[33]);
            else
                m_intProductLocationID = null;

            if (!drReader.IsDBNull(34))
                m_decProductWeight = Conversions.ToDecimal(drReader[34]);
            else
                m_decProductWeight = null;
            // For string columns, DBNull is first swapped for a null reference, and
            // Conversions.ToString returns null for a null argument. A NULL column therefore ends
            // up as a null string.
            m_strProductTypeOrder = Conversions.ToString(drReader.IsDBNull(35) ? null : drReader[35]);

            if (!drReader.IsDBNull(36))
                m_shtSpecieCode = Conversions.ToShort(drReader[36]);
            else
                m_shtSpecieCode = null;

            if (!drReader.IsDBNull(37))
                m_intProductAreaID = Conversions.ToInteger(drReader[37]);
            else
                m_intProductAreaID = null;

            if (!drReader.IsDBNull(38))
                m_intProductGroupID = Conversions.ToInteger(drReader[38]);
            else
                m_intProductGroupID = null;

            if (!drReader.IsDBNull(39))
                m_decProductCost = Conversions.ToDecimal(drReader[39]);
            else
                m_decProductCost = null;

            if (!drReader.IsDBNull(40))
                m_blnProductOrderWarn = Conversions.ToBoolean(drReader[40]);
            else
                m_blnProductOrderWarn = null;
            // The custom text and customer code columns follow the same string pattern, so each
            // one is either the stored text or null.
            m_strProductCustomText1 = Conversions.ToString(drReader.IsDBNull(41) ? null : drReader[41]);
            m_strProductCustomText2 = Conversions.ToString(drReader.IsDBNull(42) ? null : drReader[42]);
            m_strProductCustomerCode = Conversions.ToString(drReader.IsDBNull(43) ? null : drReader[43]);

            if (!drReader.IsDBNull(44))
                m_blnProductIsSynch = Conversions.ToBoolean(drReader[44]);
            else
                m_blnProductIsSynch = null;

            if (!drReader.IsDBNull(45))
                m_intPackSizeID = Conversions.ToInteger(drReader[45]);
            else
                m_intPackSizeID = null;

            // The sync timestamps are converted with Conversions.ToDate into nullable DateTime
            // fields. NULL means no value was stored.
            if (!drReader.IsDBNull(46))
                m_dProductLastSyncBL = Conversions.ToDate(drReader[46]);
            else
                m_dProductLastSyncBL = null;

            if (!drReader.IsDBNull(47))
                m_dProductLastSyncBN = Conversions.ToDate(drReader[47]);
            else
                m_dProductLastSyncBN = null;

            if (!drReader.IsDBNull(48))
                m_dProductLastSyncFS = Conversions.ToDate(drReader[48]);
            else
                m_dProductLastSyncFS = null;
            m_strProductBrandName = Conversions.ToString(drReader.IsDBNull(49) ? null : drReader[49]);

            if (!drReader.IsDBNull(50))
                m_intUnitOfMeasureID = Conversions.ToInteger(drReader[50]);
            else
                m_intUnitOfMeasureID = null;

            if (!drReader.IsDBNull(51))
                m_decProductCurrentQTY = Conversions.ToDecimal(drReader[51]);
            else
                m_decProductCurrentQTY = null;

            if (!drReader.IsDBNull(52))
                m_decProductCurrentWeight = Conversions.ToDecimal(drReader[52]);
            else
                m_decProductCurrentWeight = null;

            // From here to ordinal 62, price levels 21 to 30 are each guarded by IsDBNull. A
            // missing level stays null and is not treated as a price of zero.
            if (!drReader.IsDBNull(53))
                m_decPriceLvl21 = Conversions.ToDecimal(drReader[53]);
            else
                m_decPriceLvl21 = null;

            if (!drReader.IsDBNull(54))
                m_decPriceLvl22 = Conversions.ToDecimal(drReader[54]);
            else
                m_decPriceLvl22 = null;

            if (!drReader.IsDBNull(55))
                m_decPriceLvl23 = Conversions.ToDecimal(drReader[55]);
            else
                m_decPriceLvl23 = null;

            if (!drReader.IsDBNull(56))
                m_decPriceLvl24 = Conversions.ToDecimal(drReader[56]);
            else
                m_decPriceLvl24 = null;

            if (!drReader.IsDBNull(57))
                m_decPriceLvl25 = Conversions.ToDecimal(drReader[57]);
            else
                m_decPriceLvl25 = null;

            if (!drReader.IsDBNull(58))
                m_decPriceLvl26 = Conversions.ToDecimal(drReader[58]);
            else
                m_decPriceLvl26 = null;

            if (!drReader.IsDBNull(59))
                m_decPriceLvl27 = Conversions.ToDecimal(drReader[59]);
            else
                m_decPriceLvl27 = null;

            if (!drReader.IsDBNull(60))
                m_decPriceLvl28 = Conversions.ToDecimal(drReader[60]);
            else
                m_decPriceLvl28 = null;

            if (!drReader.IsDBNull(61))
                m_decPriceLvl29 = Conversions.ToDecimal(drReader[61]);
            else
                m_decPriceLvl29 = null;

            if (!drReader.IsDBNull(62))
                m_decPriceLvl30 = Conversions.ToDecimal(drReader[62]);
            else
                m_decPriceLvl30 = null;
            m_strProductCustomText3 = Conversions.ToString(drReader.IsDBNull(63) ? null : drReader[63]);
            m_strProductCustomText4 = Conversions.ToString(drReader.IsDBNull(64) ? null : drReader[64]);
            m_strProductCustomText5 = Conversions.ToString(drReader.IsDBNull(65) ? null : drReader[65]);
            m_strProductReplacementCode1 = Conversions.ToString(drReader.IsDBNull(66) ? null : drReader[66]);
            m_strProductReplacementCode2 = Conversions.ToString(drReader.IsDBNull(67) ? null : drReader[67]);

            if (!drReader.IsDBNull(68))
                m_decProductMinPrice = Conversions.ToDecimal(drReader[68]);
            else
                m_decProductMinPrice = null;
            m_strProductGLCode = Conversions.ToString(drReader.IsDBNull(69) ? null : drReader[69]);

            // Unlike the other columns, this one is unboxed with a direct cast instead of a
            // conversion helper. The column must therefore come back as a Guid, or the cast throws
            // InvalidCastException.
            if (!drReader.IsDBNull(70))
                m_gProductCategoryID = (Guid?)(drReader[70]);
            else
                m_gProductCategoryID = null;

            if (!drReader.IsDBNull(71))
                m_decProductFeightCost = Conversions.ToDecimal(drReader[71]);
            else
                m_decProductFeightCost = null;

            if (!drReader.IsDBNull(72))
                m_blnProductExcludeOrderSearch = Conversions.ToBoolean(drReader[72]);
            else
                m_blnProductExcludeOrderSearch = null;

            if (!drReader.IsDBNull(73))
                m_decProductAveWeight = Conversions.ToDecimal(drReader[73]);
            else
                m_decProductAveWeight = null;

            if (!drReader.IsDBNull(74))
                m_blnIsEnableCarton = Conversions.ToBoolean(drReader[74]);
            else
                m_blnIsEnableCarton = null;

            if (!drReader.IsDBNull(75))
                m_blnProductMarkProduction = Conversions.ToBoolean(drReader[75]);
            else
                m_blnProductMarkProduction = null;

            if (!drReader.IsDBNull(76))
                m_decProductOnCost = Conversions.ToDecimal(drReader[76]);
            else
                m_decProductOnCost = null;

            if (!drReader.IsDBNull(77))
                m_blnProductOnHold = Conversions.ToBoolean(drReader[77]);
            else
                m_blnProductOnHold = null;

            if (!drReader.IsDBNull(78))
                m_decProductMaxPrice = Conversions.ToDecimal(drReader[78]);
            else
                m_decProductMaxPrice = null;
            m_strIntegrationSystemProductID = Conversions.ToString(drReader.IsDBNull(79) ? null : drReader[79]);
            // Ordinal 80 is the last column read. A new column would be appended to the query and
            // read here at ordinal 81.
            m_strProductWebDescription = Conversions.ToString(drReader.IsDBNull(80) ? null : drReader[80]);

        }

        /// <summary>
        /// Each property below follows the same change-tracking pattern. The setter boxes both
        /// nullable values and compares them with object.Equals, and two nulls count as equal. For
        /// example, if the field holds true, assigning true again does nothing. Assigning false
        /// stores the value, sets the dirty flag and raises PropertyChanged.
        /// </summary>
        public bool? ProductExcludeOrderSearch
        {
            get
            {
                return m_blnProductExcludeOrderSearch;
            }
            set
            {
                if (!(object.Equals(m_blnProductExcludeOrderSearch, value)))
                {
                    m_blnProductExcludeOrderSearch = value;
                    // The field and the dirty flag are both updated before the event is raised.
                    // Handlers that run during RaisePropertyChanged therefore already see the new
                    // value.
                    m_blnIsDirty = true;
                    // The literal must match the property name exactly. Anything listening for
                    // PropertyChanged by name would not recognise a misspelt name.
                    RaisePropertyChanged("ProductExcludeOrderSearch");
                }
            }
        }

        public decimal? ProductAveWeight
        {
            get
            {
                return m_decProductAveWeight;
            }
            set
            {
                // For boxed decimals, object.Equals uses decimal equality, which ignores scale.
                // Changing 1.0 to 1.00 does not mark the object dirty or raise the event, and the
                // field keeps 1.0.
                if (!(object.Equals(m_decProductAveWeight, value)))
                {
                    m_decProductAveWeight = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductAveWeight");
                }
            }
        }

        public bool? IsEnableCarton
        {
            get
            {
                return m_blnIsEnableCarton;
            }
            set
            {
                // A null-to-false change counts as a change here, because a boxed false is not
                // equal to null. Only the exact same nullable state is skipped.
                if (!(object.Equals(m_blnIsEnableCarton, value)))
                {
                    m_blnIsEnableCarton = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("IsEnableCarton");
                }
            }
        }

        public bool? ProductMarkProduction
        {
            get
            {
                return m_blnProductMarkProduction;
            }
            set
            {
                if (!(object.Equals(m_blnProductMarkProduction, value)))
                {
                    m_blnProductMarkProduction = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductMarkProduction");
                }
            }
        }

        /// <summary>
        /// This setter follows the decimal comparison rule described for ProductAveWeight.
        /// </summary>
        public decimal? ProductOnCost
        {
            get
            {
                return m_decProductOnCost;
            }
            set
            {
                if (!(object.Equals(m_decProductOnCost, value)))
                {
                    m_decProductOnCost = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductOnCost");
                }
            }
        }

        public bool? ProductOnHold
        {
            get
            {
                return m_blnProductOnHold;
            }
            set
            {
                // The equality guard stops repeated assignments of the same value from raising
                // events, so a UI loop that writes a bound value back does not mark the record
                // dirty.
                if (!(object.Equals(m_blnProductOnHold, value)))
                {
                    m_blnProductOnHold = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductOnHold");
                }
            }
        }

        public decimal? ProductMaxPrice
        {
            get
            {
                return m_decProductMaxPrice;
            }
            set
            {
                // A newly assigned maximum price is not compared with the minimum price or any
                // price level. The setter only tracks the change.
                if (!(object.Equals(m_decProductMaxPrice, value)))
                {
                    m_decProductMaxPrice = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductMaxPrice");
                }
            }
        }

        public string IntegrationSystemProductID
        {
            get
            {
                return m_strIntegrationSystemProductID;
            }
            set
            {
                // For strings, object.Equals compares content case-sensitively. Changing "abc" to
                // "ABC" marks the object dirty, and so does changing null to an empty string,
                // since the two are not equal.
                if (!(object.Equals(m_strIntegrationSystemProductID, value)))
                {
                    m_strIntegrationSystemProductID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("IntegrationSystemProductID");
                }
            }
        }

        public string ProductWebDescription
        {
            get
            {
                return m_strProductWebDescription;
            }
            set
            {
                // This setter uses the same string comparison as IntegrationSystemProductID, so
                // whitespace-only or case-only edits still count as changes.
                if (!(object.Equals(m_strProductWebDescription, value)))
                {
                    m_strProductWebDescription = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductWebDescription");
                }
            }
        }

        /// <summary>
        /// The reader constructor never assigns m_blnIsNew. Only objects created through this
        /// constructor set it here, and every field read from the database keeps its type's default
        /// until a property is assigned.
        /// </summary>
        public DbSmsProduct()
        {
            m_blnIsNew = true;
        }
    }
}
