/*
 * Holds one product row with change tracking and data binding. Each property setter compares the
 * incoming value with its backing field, stores it only when they differ, sets the dirty flag and
 * then raises PropertyChanged under the property's own name. The parameterless constructor marks
 * an instance as new. The protected constructor fills every backing field from the current row of
 * a SqlDataReader by fixed column position, 0 to 85, turning database nulls into empty Nullable
 * values or null strings, and goes around the setters so a loaded row starts clean.
 */
#pragma warning disable 1591

namespace Valtatia.SMSOrders {
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    
    
    /// <summary>
    ///A Product from the database. 
    ///</summary>
    internal partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged {

        /// <summary>
        /// Average weight as a nullable decimal; it comes from column 73 and is null when that
        /// column is DBNull. All the setters in this class share the pattern shown here, so a
        /// change to how dirtiness or notification works has to be repeated in each one.
        /// </summary>
        public System.Nullable<decimal> ProductAveWeight {
            get {
                return this.m_decProductAveWeight;
            }
            set {
                // object.Equals boxes both Nullable values; two empty values both box to null and
                // count as equal, so assigning null over null does nothing. Decimal equality
                // ignores scale: with 5.0 stored, assigning 5.00 counts as equal, leaves the dirty
                // flag alone and raises no event.
                if ((object.Equals(this.m_decProductAveWeight, value) == false)) {
                    this.m_decProductAveWeight = value;
                    // The flag is only ever set to true here, never cleared. Changing a value and
                    // then setting it back to the loaded value still leaves the object marked
                    // dirty.
                    this.m_blnIsDirty = true;
                    // The flag is set before the event is raised, so a handler that checks it
                    // already sees the change. The literal must match the property name exactly,
                    // because listeners match on this string.
                    this.RaisePropertyChanged("ProductAveWeight");
                }
            }
        }

        /// <summary>
        /// A three-state flag: null means column 74 was DBNull, which differs from an explicit
        /// false. The equality check treats null and false as different, so assigning false over
        /// null marks the object dirty.
        /// </summary>
        public System.Nullable<bool> IsEnableCarton {
            get {
                return this.m_blnIsEnableCarton;
            }
            set {
                if ((object.Equals(this.m_blnIsEnableCarton, value) == false)) {
                    this.m_blnIsEnableCarton = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("IsEnableCarton");
                }
            }
        }

        /// <summary>
        /// Nullable flag loaded from column 75. Null and false count as different values in the
        /// setter's comparison.
        /// </summary>
        public System.Nullable<bool> ProductMarkProduction {
            get {
                return this.m_blnProductMarkProduction;
            }
            set {
                if ((object.Equals(this.m_blnProductMarkProduction, value) == false)) {
                    this.m_blnProductMarkProduction = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductMarkProduction");
                }
            }
        }

        /// <summary>
        /// Nullable decimal loaded from column 76. As in the other decimal setters, values that
        /// differ only in trailing zeros count as equal.
        /// </summary>
        public System.Nullable<decimal> ProductOnCost {
            get {
                return this.m_decProductOnCost;
            }
            set {
                if ((object.Equals(this.m_decProductOnCost, value) == false)) {
                    this.m_decProductOnCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductOnCost");
                }
            }
        }

        /// <summary>
        /// Nullable flag loaded from column 77; null, true and false are three distinct states.
        /// </summary>
        public System.Nullable<bool> ProductOnHold {
            get {
                return this.m_blnProductOnHold;
            }
            set {
                if ((object.Equals(this.m_blnProductOnHold, value) == false)) {
                    this.m_blnProductOnHold = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductOnHold");
                }
            }
        }

        /// <summary>
        /// Nullable upper price bound loaded from column 78. A minimum price is read from column 68
        /// into its own field. This setter does not compare the two.
        /// </summary>
        public System.Nullable<decimal> ProductMaxPrice {
            get {
                return this.m_decProductMaxPrice;
            }
            set {
                if ((object.Equals(this.m_decProductMaxPrice, value) == false)) {
                    this.m_decProductMaxPrice = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductMaxPrice");
                }
            }
        }

        /// <summary>
        /// String properties compare with ordinal, case-sensitive equality: changing "abc" to "ABC"
        /// marks the object dirty. Null and the empty string also count as different, so assigning
        /// "" over a null loaded from DBNull column 79 sets the flag.
        /// </summary>
        public string IntegrationSystemProductID {
            get {
                return this.m_strIntegrationSystemProductID;
            }
            set {
                if ((object.Equals(this.m_strIntegrationSystemProductID, value) == false)) {
                    this.m_strIntegrationSystemProductID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("IntegrationSystemProductID");
                }
            }
        }

        /// <summary>
        /// Loaded from column 80, null when the column is DBNull. The setter accepts any string,
        /// including null, without length checks.
        /// </summary>
        public string ProductWebDescription {
            get {
                return this.m_strProductWebDescription;
            }
            set {
                if ((object.Equals(this.m_strProductWebDescription, value) == false)) {
                    this.m_strProductWebDescription = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductWebDescription");
                }
            }
        }

        /// <summary>
        /// Loaded from column 81; the same ordinal string comparison decides whether an assignment
        /// counts as a change.
        /// </summary>
        public string CUACategory {
            get {
                return this.m_strCUACategory;
            }
            set {
                if ((object.Equals(this.m_strCUACategory, value) == false)) {
                    this.m_strCUACategory = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CUACategory");
                }
            }
        }

        /// <summary>
        /// Loaded from column 82. The setter applies no link or check against the category property
        /// above; each is stored on its own.
        /// </summary>
        public string CUASubCategory {
            get {
                return this.m_strCUASubCategory;
            }
            set {
                if ((object.Equals(this.m_strCUASubCategory, value) == false)) {
                    this.m_strCUASubCategory = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CUASubCategory");
                }
            }
        }

        /// <summary>
        /// Unlike the other flags near it, this one is a plain bool. It is read from column 83 with
        /// no DBNull check, so it has only two states and a new instance starts as false.
        /// </summary>
        public bool ProductExcludePriceReset {
            get {
                return this.m_blnProductExcludePriceReset;
            }
            set {
                if ((object.Equals(this.m_blnProductExcludePriceReset, value) == false)) {
                    this.m_blnProductExcludePriceReset = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductExcludePriceReset");
                }
            }
        }

        /// <summary>
        /// Loaded from column 84; DBNull becomes null, and assigning null again afterwards is a
        /// no-op.
        /// </summary>
        public string IntegrationSystemProductSource {
            get {
                return this.m_strIntegrationSystemProductSource;
            }
            set {
                if ((object.Equals(this.m_strIntegrationSystemProductSource, value) == false)) {
                    this.m_strIntegrationSystemProductSource = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("IntegrationSystemProductSource");
                }
            }
        }

        /// <summary>
        /// A plain decimal read from column 85 with no DBNull check. New instances start at 0, and
        /// assigning 0 to a new instance does not mark it dirty.
        /// </summary>
        public decimal ProductDefaultQuantity {
            get {
                return this.m_decProductDefaultQuantity;
            }
            set {
                if ((object.Equals(this.m_decProductDefaultQuantity, value) == false)) {
                    this.m_decProductDefaultQuantity = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductDefaultQuantity");
                }
            }
        }

        /// <summary>
        /// Only the new-row flag is set. Every other field keeps its type default (null, false or
        /// 0), and the dirty flag stays false until a setter receives a different value.
        /// </summary>
        public DbSmsProduct() {
            this.m_blnIsNew = true;
        }
        
        /// <summary>
        /// The reader must already be on a row, with Read having returned true, and must supply at
        /// least 86 columns in exactly the order read below. Values are taken by position, so
        /// reordering or inserting columns in the query shifts every later field. The new-row flag
        /// is left at its default of false. Fields are written directly, so loading raises no
        /// PropertyChanged events and leaves the dirty flag unset.
        /// </summary>
        protected DbSmsProduct(SqlDataReader drReader) {
            // Columns 0 to 29 are converted with no DBNull check, and their fields are
            // non-nullable.
            this.m_intProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[0]);
            this.m_strProductPLUCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[1]);
            this.m_intProductTypeID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[2]);
            this.m_strProductDescription = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[3]);
            this.m_intProductPackagingID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[4]);
            this.m_decProductPrice = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[5]);
            // Price levels 1 to 20 sit in consecutive columns 6 to 25, so level n is read from
            // column n + 5; for example, level 12 comes from column 17.
            this.m_decPriceLvl1 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[6]);
            this.m_decPriceLvl2 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[7]);
            this.m_decPriceLvl3 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[8]);
            this.m_decPriceLvl4 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[9]);
            this.m_decPriceLvl5 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[10]);
            this.m_decPriceLvl6 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[11]);
            this.m_decPriceLvl7 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[12]);
            this.m_decPriceLvl8 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[13]);
            this.m_decPriceLvl9 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[14]);
            this.m_decPriceLvl10 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[15]);
            this.m_decPriceLvl11 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[16]);
            this.m_decPriceLvl12 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[17]);
            this.m_decPriceLvl13 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[18]);
            this.m_decPriceLvl14 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[19]);
            this.m_decPriceLvl15 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[20]);
            this.m_decPriceLvl16 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[21]);
            this.m_decPriceLvl17 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[22]);
            this.m_decPriceLvl18 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[23]);
            this.m_decPriceLvl19 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[24]);
            this.m_decPriceLvl20 = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[25]);
            // Two non-nullable flags, read from columns 26 and 27 through the Visual Basic boolean
            // conversion.
            this.m_blnProductInactive = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[26]);
            this.m_blnProductWeightBased = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[27]);
            // Column 28 is converted to a 64-bit integer.
            this.m_lngProductEANBarcode = Microsoft.VisualBasic.CompilerServices.Conversions.ToLong(drReader[28]);
            // The field name is used exactly as it is spelled here; column 29 is read as a string.
            this.m_strCyhperType = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[29]);
            // From column 30 onward most fields are nullable. IsDBNull is checked first, and a
            // database null becomes an empty Nullable instead of being passed to the conversion.
            this.m_shtCompanyTypeID = (drReader.IsDBNull(30) ? new System.Nullable<short>() : new System.Nullable<short>(Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(drReader[30])));
            this.m_strProductAccountingCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[31]);
            this.m_blnProductTax = ((drReader.IsDBNull(32) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[32]))));
            this.m_intProductLocationID = (drReader.IsDBNull(33) ? new System.Nullable<int>() : new System.Nullable<int>(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[33])));
            this.m_decProductWeight = (drReader.IsDBNull(34) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[34])));
            // For string columns, DBNull is replaced by null before the conversion, so the
            // conversion never receives a DBNull object.
            this.m_strProductTypeOrder = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(35) ? null : drReader[35]));
            this.m_shtSpecieCode = (drReader.IsDBNull(36) ? new System.Nullable<short>() : new System.Nullable<short>(Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(drReader[36])));
            this.m_intProductAreaID = (drReader.IsDBNull(37) ? new System.Nullable<int>() : new System.Nullable<int>(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[37])));
            this.m_intProductGroupID = (drReader.IsDBNull(38) ? new System.Nullable<int>() : new System.Nullable<int>(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[38])));
            this.m_decProductCost = (drReader.IsDBNull(39) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[39])));
            this.m_blnProductOrderWarn = ((drReader.IsDBNull(40) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[40]))));
            this.m_strProductCustomText1 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(41) ? null : drReader[41]));
            this.m_strProductCustomText2 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(42) ? null : drReader[42]));
            this.m_strProductCustomerCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(43) ? null : drReader[43]));
            this.m_blnProductIsSynch = ((drReader.IsDBNull(44) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[44]))));
            this.m_intPackSizeID = (drReader.IsDBNull(45) ? new System.Nullable<int>() : new System.Nullable<int>(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[45])));
            // Columns 46 to 48 are three separate optional timestamps, each converted with the
            // Visual Basic date conversion and left empty on DBNull.
            this.m_dProductLastSyncBL = (drReader.IsDBNull(46) ? new System.Nullable<System.DateTime>() : new System.Nullable<System.DateTime>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[46])));
            this.m_dProductLastSyncBN = (drReader.IsDBNull(47) ? new System.Nullable<System.DateTime>() : new System.Nullable<System.DateTime>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[47])));
            this.m_dProductLastSyncFS = (drReader.IsDBNull(48) ? new System.Nullable<System.DateTime>() : new System.Nullable<System.DateTime>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[48])));
            this.m_strProductBrandName = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(49) ? null : drReader[49]));
            this.m_intUnitOfMeasureID = (drReader.IsDBNull(50) ? new System.Nullable<int>() : new System.Nullable<int>(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[50])));
            this.m_decProductCurrentQTY = (drReader.IsDBNull(51) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[51])));
            this.m_decProductCurrentWeight = (drReader.IsDBNull(52) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[52])));
            // Price levels 21 to 30, in columns 53 to 62, are nullable, unlike levels 1 to 20.
            // Level n here is read from column n + 32; for example, level 25 comes from column 57.
            this.m_decPriceLvl21 = (drReader.IsDBNull(53) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[53])));
            this.m_decPriceLvl22 = (drReader.IsDBNull(54) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[54])));
            this.m_decPriceLvl23 = (drReader.IsDBNull(55) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[55])));
            this.m_decPriceLvl24 = (drReader.IsDBNull(56) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[56])));
            this.m_decPriceLvl25 = (drReader.IsDBNull(57) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[57])));
            this.m_decPriceLvl26 = (drReader.IsDBNull(58) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[58])));
            this.m_decPriceLvl27 = (drReader.IsDBNull(59) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[59])));
            this.m_decPriceLvl28 = (drReader.IsDBNull(60) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[60])));
            this.m_decPriceLvl29 = (drReader.IsDBNull(61) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[61])));
            this.m_decPriceLvl30 = (drReader.IsDBNull(62) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[62])));
            // Custom text fields 3 to 5 use columns 63 to 65. Text fields 1 and 2 are read
            // earlier, from columns 41 and 42.
            this.m_strProductCustomText3 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(63) ? null : drReader[63]));
            this.m_strProductCustomText4 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(64) ? null : drReader[64]));
            this.m_strProductCustomText5 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(65) ? null : drReader[65]));
            this.m_strProductReplacementCode1 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(66) ? null : drReader[66]));
            this.m_strProductReplacementCode2 = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(67) ? null : drReader[67]));
            // Nullable minimum price from column 68, stored separately from the maximum price read
            // at column 78.
            this.m_decProductMinPrice = (drReader.IsDBNull(68) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[68])));
            this.m_strProductGLCode = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(69) ? null : drReader[69]));
            // This is a direct unboxing cast, not a conversion: when the column is not DBNull it
            // must hold a Guid, and any other type throws InvalidCastException.
            this.m_gProductCategoryID = (drReader.IsDBNull(70) ? new System.Nullable<System.Guid>() : new System.Nullable<System.Guid>(((System.Guid)(drReader[70]))));
            this.m_decProductFeightCost = (drReader.IsDBNull(71) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[71])));
            this.m_blnProductExcludeOrderSearch = ((drReader.IsDBNull(72) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[72]))));
            // Columns 73 to 85 fill the backing fields of the properties declared above. They are
            // assigned directly, so none of those setters' comparisons, dirty marking or events
            // run during loading.
            this.m_decProductAveWeight = (drReader.IsDBNull(73) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[73])));
            this.m_blnIsEnableCarton = ((drReader.IsDBNull(74) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[74]))));
            this.m_blnProductMarkProduction = ((drReader.IsDBNull(75) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[75]))));
            this.m_decProductOnCost = (drReader.IsDBNull(76) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[76])));
            this.m_blnProductOnHold = ((drReader.IsDBNull(77) ? new System.Nullable<bool>() : new System.Nullable<bool>(Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[77]))));
            this.m_decProductMaxPrice = (drReader.IsDBNull(78) ? new System.Nullable<decimal>() : new System.Nullable<decimal>(Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[78])));
            this.m_strIntegrationSystemProductID = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(79) ? null : drReader[79]));
            this.m_strProductWebDescription = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(80) ? null : drReader[80]));
            this.m_strCUACategory = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(81) ? null : drReader[81]));
            this.m_strCUASubCategory = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(82) ? null : drReader[82]));
            // Column 83 is read with no IsDBNull guard, matching the plain bool field it fills.
            this.m_blnProductExcludePriceReset = Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[83]);
            this.m_strIntegrationSystemProductSource = Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(84) ? null : drReader[84]));
            // Column 85 is the last one read, which is why the reader must return at least 86
            // columns. It is also read without a DBNull check, into a plain decimal.
            this.m_decProductDefaultQuantity = Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[85]);
        }
    }
}
#pragma warning restore 1591
