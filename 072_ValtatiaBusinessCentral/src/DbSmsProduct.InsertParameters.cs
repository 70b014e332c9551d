/*
 * Copies the fields of a product object into the positional parameters of an already prepared
 * SqlCommand, and provides a guarded helper for raising property-change notifications.
 * SetParamsInsert writes indexes 0 through 79 in one fixed order, so the command's parameter list
 * must be built in that same order before the call and executed afterwards. Fields at indexes 0 to
 * 28 and 30 are assigned directly. Every later slot first checks its field and turns an empty
 * value into DBNull.Value. RaisePropertyChanged is independent of the command work, and neither
 * method calls the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Raise relevant event
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // The handler is invoked only when at least one subscriber is attached, so with none
            // the call does nothing. The sender is always this instance, and the property name is
            // passed through unchanged inside a new PropertyChangedEventArgs.
            if (PropertyChangedEvent != null)
                PropertyChangedEvent((object)this, new PropertyChangedEventArgs(strPropertyName));
        }

        /// <summary>
        /// Binds values by position, not by parameter name: Parameters[i] must already exist for
        /// every i from 0 to 79. If one is missing, the indexer throws ArgumentOutOfRangeException
        /// partway through, leaving earlier parameters set and later ones untouched. A null
        /// scCommand fails at the first assignment. The method only sets Value; it does not open a
        /// connection, execute or clear the command, so the same command can be refilled with
        /// another product's values and run again.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // Indexes 0 to 28 take each field's value directly, with no conversion step. Whatever
            // the field holds goes into Value as is. This differs from the later slots, where an
            // empty value is swapped for DBNull.Value.
            scCommand.Parameters[0].Value = (object)m_strProductPLUCode;
            scCommand.Parameters[1].Value = (object)m_intProductTypeID;
            scCommand.Parameters[2].Value = (object)m_strProductDescription;
            scCommand.Parameters[3].Value = (object)m_intProductPackagingID;
            scCommand.Parameters[4].Value = (object)m_decProductPrice;
            // The twenty price-level fields 1 to 20 fill the contiguous slots 5 to 24, so level n
            // sits at index n + 4. For example, level 7 is at index 11 and level 20 is at index
            // 24.
            scCommand.Parameters[5].Value = (object)m_decPriceLvl1;
            scCommand.Parameters[6].Value = (object)m_decPriceLvl2;
            scCommand.Parameters[7].Value = (object)m_decPriceLvl3;
            scCommand.Parameters[8].Value = (object)m_decPriceLvl4;
            scCommand.Parameters[9].Value = (object)m_decPriceLvl5;
            scCommand.Parameters[10].Value = (object)m_decPriceLvl6;
            scCommand.Parameters[11].Value = (object)m_decPriceLvl7;
            scCommand.Parameters[12].Value = (object)m_decPriceLvl8;
            scCommand.Parameters[13].Value = (object)m_decPriceLvl9;
            scCommand.Parameters[14].Value = (object)m_decPriceLvl10;
            scCommand.Parameters[15].Value = (object)m_decPriceLvl11;
            scCommand.Parameters[16].Value = (object)m_decPriceLvl12;
            scCommand.Parameters[17].Value = (object)m_decPriceLvl13;
            scCommand.Parameters[18].Value = (object)m_decPriceLvl14;
            scCommand.Parameters[19].Value = (object)m_decPriceLvl15;
            scCommand.Parameters[20].Value = (object)m_decPriceLvl16;
            scCommand.Parameters[21].Value = (object)m_decPriceLvl17;
            scCommand.Parameters[22].Value = (object)m_decPriceLvl18;
            scCommand.Parameters[23].Value = (object)m_decPriceLvl19;
            scCommand.Parameters[24].Value = (object)m_decPriceLvl20;
            // Indexes 25 to 28 return to single product fields, still copied without any null
            // check, before the nullable handling begins at index 29.
            scCommand.Parameters[25].Value = (object)m_blnProductInactive;
            scCommand.Parameters[26].Value = (object)m_blnProductWeightBased;
            scCommand.Parameters[27].Value = (object)m_lngProductEANBarcode;
            scCommand.Parameters[28].Value = (object)m_strCyhperType;
            // From index 29 on, each nullable value-type field follows one pattern: read the field
            // into a local, store DBNull.Value when HasValue is false, otherwise box the
            // underlying value. SqlClient sends DBNull.Value as SQL NULL but treats a plain null
            // Value as a parameter that was not supplied. This step is therefore what lets an
            // empty field reach the database as NULL.
            SqlParameter spCompanyTypeID = scCommand.Parameters[29];
            // The test and the unwrap work on this local rather than on the field, and the same
            // short? local is used again later for the specie code at index 35.
            short? shtValue = m_shtCompanyTypeID;
            object objCompanyTypeID;
            if (!shtValue.HasValue)
            {
                objCompanyTypeID = (object)DBNull.Value;
            }
            else
            {
                // GetValueOrDefault runs only in this branch, where HasValue was true, so its
                // default of zero never replaces a missing value here; a missing value has already
                // taken the DBNull.Value branch.
                shtValue = m_shtCompanyTypeID;
                // Example: a company type of 3 becomes a boxed short 3 in parameter 29, while null
                // becomes DBNull.Value. RuntimeHelpers.GetObjectValue returns a boxed copy for a
                // boxed value type and the same reference otherwise, so the stored value is not
                // altered.
                objCompanyTypeID = RuntimeHelpers.GetObjectValue((object)shtValue.GetValueOrDefault());
            }
            // Only Value is replaced; the parameter's type, size and direction stay as the command
            // was configured.
            spCompanyTypeID.Value = RuntimeHelpers.GetObjectValue(objCompanyTypeID);
            scCommand.Parameters[30].Value = (object)m_strProductAccountingCode;
            // The nullable bool follows the same pattern: true or false is passed as a boxed bool,
            // and only a missing value becomes NULL, so false and NULL remain distinct in the
            // database.
            SqlParameter spProductTax = scCommand.Parameters[31];
            bool? blnValue = m_blnProductTax;
            object objProductTax;
            if (!blnValue.HasValue)
            {
                objProductTax = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductTax;
                objProductTax = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductTax.Value = RuntimeHelpers.GetObjectValue(objProductTax);
            // Example: a location ID of 12 is written as a boxed int 12 to index 32, while an
            // unset location writes DBNull.Value. Zero is a real value here and is sent as 0, not
            // as NULL.
            SqlParameter spProductLocationID = scCommand.Parameters[32];
            int? intValue = m_intProductLocationID;
            object objProductLocationID;
            if (!intValue.HasValue)
            {
                objProductLocationID = (object)DBNull.Value;
            }
            else
            {
                intValue = m_intProductLocationID;
                objProductLocationID = RuntimeHelpers.GetObjectValue((object)intValue.GetValueOrDefault());
            }
            spProductLocationID.Value = RuntimeHelpers.GetObjectValue(objProductLocationID);
            SqlParameter spProductWeight = scCommand.Parameters[33];
            // decValue is shared by every later nullable decimal block, from cost and current
            // quantity through price levels 21 to 30, minimum and maximum price. Each block loads
            // its own field into it before the HasValue test.
            Decimal? decValue = m_decProductWeight;
            object objProductWeight;
            if (!decValue.HasValue)
            {
                objProductWeight = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductWeight;
                objProductWeight = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductWeight.Value = RuntimeHelpers.GetObjectValue(objProductWeight);
            SqlParameter spProductTypeOrder = scCommand.Parameters[34];
            // Reference-type fields use a plain null check instead of HasValue. Only a null
            // reference becomes DBNull.Value; any non-null string, whatever its content or length,
            // is passed through to the parameter as is.
            object objProductTypeOrder = (object)m_strProductTypeOrder;
            object objProductTypeOrderValue;
            if (objProductTypeOrder != null)
                objProductTypeOrderValue = objProductTypeOrder;
            else
                objProductTypeOrderValue = (object)DBNull.Value;
            spProductTypeOrder.Value = RuntimeHelpers.GetObjectValue(objProductTypeOrderValue);
            SqlParameter spSpecieCode = scCommand.Parameters[35];
            // Reassigning before the HasValue check is required: without it, the test would still
            // see the company type value left in shtValue from index 29, and the specie code would
            // inherit that value.
            shtValue = m_shtSpecieCode;
            object objSpecieCode;
            if (!shtValue.HasValue)
            {
                objSpecieCode = (object)DBNull.Value;
            }
            else
            {
                shtValue = m_shtSpecieCode;
                objSpecieCode = RuntimeHelpers.GetObjectValue((object)shtValue.GetValueOrDefault());
            }
            spSpecieCode.Value = RuntimeHelpers.GetObjectValue(objSpecieCode);
            SqlParameter spProductAreaID = scCommand.Parameters[36];
            // intValue, first loaded for the location at index 32, is reused for area, group, pack
            // size and unit of measure, and each of those blocks reloads it from its own field at
            // this point.
            intValue = m_intProductAreaID;
            object objProductAreaID;
            if (!intValue.HasValue)
            {
                objProductAreaID = (object)DBNull.Value;
            }
            else
            {
                intValue = m_intProductAreaID;
                objProductAreaID = RuntimeHelpers.GetObjectValue((object)intValue.GetValueOrDefault());
            }
            spProductAreaID.Value = RuntimeHelpers.GetObjectValue(objProductAreaID);
            SqlParameter spProductGroupID = scCommand.Parameters[37];
            intValue = m_intProductGroupID;
            object objProductGroupID;
            if (!intValue.HasValue)
            {
                objProductGroupID = (object)DBNull.Value;
            }
            else
            {
                intValue = m_intProductGroupID;
                objProductGroupID = RuntimeHelpers.GetObjectValue((object)intValue.GetValueOrDefault());
            }
            spProductGroupID.Value = RuntimeHelpers.GetObjectValue(objProductGroupID);
            // Example: a cost of 4.50m goes to index 38 as a boxed decimal 4.50, and a null cost
            // goes as DBNull.Value. Cost is copied as held and is not combined here with the
            // on-cost or freight fields.
            SqlParameter spProductCost = scCommand.Parameters[38];
            decValue = m_decProductCost;
            object objProductCost;
            if (!decValue.HasValue)
            {
                objProductCost = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductCost;
                objProductCost = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductCost.Value = RuntimeHelpers.GetObjectValue(objProductCost);
            // The nullable bool slots are 31, 39, 43, 71, 73, 74 and 76. All of them share the
            // blnValue local and send false as a value rather than as NULL.
            SqlParameter spProductOrderWarn = scCommand.Parameters[39];
            blnValue = m_blnProductOrderWarn;
            object objProductOrderWarn;
            if (!blnValue.HasValue)
            {
                objProductOrderWarn = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductOrderWarn;
                objProductOrderWarn = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductOrderWarn.Value = RuntimeHelpers.GetObjectValue(objProductOrderWarn);
            // Custom texts 1 and 2 take indexes 40 and 41, while texts 3 to 5 sit much later at 62
            // to 64. Their position in the command therefore does not follow their number.
            SqlParameter spProductCustomText1 = scCommand.Parameters[40];
            object objProductCustomText1 = (object)m_strProductCustomText1;
            object objProductCustomText1Value;
            if (objProductCustomText1 != null)
                objProductCustomText1Value = objProductCustomText1;
            else
                objProductCustomText1Value = (object)DBNull.Value;
            spProductCustomText1.Value = RuntimeHelpers.GetObjectValue(objProductCustomText1Value);
            SqlParameter spProductCustomText2 = scCommand.Parameters[41];
            object objProductCustomText2 = (object)m_strProductCustomText2;
            object objProductCustomText2Value;
            if (objProductCustomText2 != null)
                objProductCustomText2Value = objProductCustomText2;
            else
                objProductCustomText2Value = (object)DBNull.Value;
            spProductCustomText2.Value = RuntimeHelpers.GetObjectValue(objProductCustomText2Value);
            // The customer code at index 42 follows the same string rule and is written as NULL
            // whenever the field holds no reference.
            SqlParameter spProductCustomerCode = scCommand.Parameters[42];
            object objProductCustomerCode = (object)m_strProductCustomerCode;
            object objProductCustomerCodeValue;
            if (objProductCustomerCode != null)
                objProductCustomerCodeValue = objProductCustomerCode;
            else
                objProductCustomerCodeValue = (object)DBNull.Value;
            spProductCustomerCode.Value = RuntimeHelpers.GetObjectValue(objProductCustomerCodeValue);
            // The sync flag at index 43 is a nullable bool, so an unknown sync state stays NULL
            // instead of defaulting to false.
            SqlParameter spProductIsSynch = scCommand.Parameters[43];
            blnValue = m_blnProductIsSynch;
            object objProductIsSynch;
            if (!blnValue.HasValue)
            {
                objProductIsSynch = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductIsSynch;
                objProductIsSynch = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductIsSynch.Value = RuntimeHelpers.GetObjectValue(objProductIsSynch);
            // Pack size at index 44 reuses intValue, and an unset pack size is sent as NULL, not
            // 0.
            SqlParameter spPackSizeID = scCommand.Parameters[44];
            intValue = m_intPackSizeID;
            object objPackSizeID;
            if (!intValue.HasValue)
            {
                objPackSizeID = (object)DBNull.Value;
            }
            else
            {
                intValue = m_intPackSizeID;
                objPackSizeID = RuntimeHelpers.GetObjectValue((object)intValue.GetValueOrDefault());
            }
            spPackSizeID.Value = RuntimeHelpers.GetObjectValue(objPackSizeID);
            SqlParameter spProductLastSyncBL = scCommand.Parameters[45];
            // Three nullable DateTime fields at indexes 45, 46 and 47 share dtValue. An unset
            // timestamp is stored as NULL, and a set one is passed exactly as held, with no time
            // zone conversion in this method.
            DateTime? dtValue = m_dProductLastSyncBL;
            object objProductLastSyncBL;
            if (!dtValue.HasValue)
            {
                objProductLastSyncBL = (object)DBNull.Value;
            }
            else
            {
                dtValue = m_dProductLastSyncBL;
                objProductLastSyncBL = RuntimeHelpers.GetObjectValue((object)dtValue.GetValueOrDefault());
            }
            spProductLastSyncBL.Value = RuntimeHelpers.GetObjectValue(objProductLastSyncBL);
            SqlParameter spProductLastSyncBN = scCommand.Parameters[46];
            // dtValue is reloaded from its own field so the timestamp at index 45 cannot carry
            // over into index 46.
            dtValue = m_dProductLastSyncBN;
            object objProductLastSyncBN;
            if (!dtValue.HasValue)
            {
                objProductLastSyncBN = (object)DBNull.Value;
            }
            else
            {
                dtValue = m_dProductLastSyncBN;
                objProductLastSyncBN = RuntimeHelpers.GetObjectValue((object)dtValue.GetValueOrDefault());
            }
            spProductLastSyncBN.Value = RuntimeHelpers.GetObjectValue(objProductLastSyncBN);
            SqlParameter spProductLastSyncFS = scCommand.Parameters[47];
            // The last DateTime slot, index 47, is reloaded the same way; each of the three can be
            // NULL on its own.
            dtValue = m_dProductLastSyncFS;
            object objProductLastSyncFS;
            if (!dtValue.HasValue)
            {
                objProductLastSyncFS = (object)DBNull.Value;
            }
            else
            {
                dtValue = m_dProductLastSyncFS;
                objProductLastSyncFS = RuntimeHelpers.GetObjectValue((object)dtValue.GetValueOrDefault());
            }
            spProductLastSyncFS.Value = RuntimeHelpers.GetObjectValue(objProductLastSyncFS);
            // The brand name at index 48 is a string slot, so only a null reference turns into
            // NULL here.
            SqlParameter spProductBrandName = scCommand.Parameters[48];
            object objProductBrandName = (object)m_strProductBrandName;
            object objProductBrandNameValue;
            if (objProductBrandName != null)
                objProductBrandNameValue = objProductBrandName;
            else
                objProductBrandNameValue = (object)DBNull.Value;
            spProductBrandName.Value = RuntimeHelpers.GetObjectValue(objProductBrandNameValue);
            // Index 49 is the last use of intValue in the method. Every int slot after 28, namely
            // 32, 36, 37, 44 and 49, uses this same shared local.
            SqlParameter spUnitOfMeasureID = scCommand.Parameters[49];
            intValue = m_intUnitOfMeasureID;
            object objUnitOfMeasureID;
            if (!intValue.HasValue)
            {
                objUnitOfMeasureID = (object)DBNull.Value;
            }
            else
            {
                intValue = m_intUnitOfMeasureID;
                objUnitOfMeasureID = RuntimeHelpers.GetObjectValue((object)intValue.GetValueOrDefault());
            }
            spUnitOfMeasureID.Value = RuntimeHelpers.GetObjectValue(objUnitOfMeasureID);
            // Quantity and weight at indexes 50 and 51 are independent nullable decimals, so one
            // can be NULL while the other holds a value. Neither is derived from the other here.
            SqlParameter spProductCurrentQTY = scCommand.Parameters[50];
            decValue = m_decProductCurrentQTY;
            object objProductCurrentQTY;
            if (!decValue.HasValue)
            {
                objProductCurrentQTY = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductCurrentQTY;
                objProductCurrentQTY = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductCurrentQTY.Value = RuntimeHelpers.GetObjectValue(objProductCurrentQTY);
            SqlParameter spProductCurrentWeight = scCommand.Parameters[51];
            decValue = m_decProductCurrentWeight;
            object objProductCurrentWeight;
            if (!decValue.HasValue)
            {
                objProductCurrentWeight = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductCurrentWeight;
                objProductCurrentWeight = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductCurrentWeight.Value = RuntimeHelpers.GetObjectValue(objProductCurrentWeight);
            // Price levels 21 to 30 go through the HasValue check, unlike levels 1 to 20, and sit
            // at indexes 52 to 61, so level n is at index n + 31. For example, level 25 is at
            // index 56. A missing level here becomes NULL rather than a number.
            SqlParameter spPriceLvl21 = scCommand.Parameters[52];
            decValue = m_decPriceLvl21;
            object objPriceLvl21;
            if (!decValue.HasValue)
            {
                objPriceLvl21 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl21;
                objPriceLvl21 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl21.Value = RuntimeHelpers.GetObjectValue(objPriceLvl21);
            SqlParameter spPriceLvl22 = scCommand.Parameters[53];
            decValue = m_decPriceLvl22;
            object objPriceLvl22;
            if (!decValue.HasValue)
            {
                objPriceLvl22 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl22;
                objPriceLvl22 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl22.Value = RuntimeHelpers.GetObjectValue(objPriceLvl22);
            SqlParameter spPriceLvl23 = scCommand.Parameters[54];
            decValue = m_decPriceLvl23;
            object objPriceLvl23;
            if (!decValue.HasValue)
            {
                objPriceLvl23 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl23;
                objPriceLvl23 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl23.Value = RuntimeHelpers.GetObjectValue(objPriceLvl23);
            SqlParameter spPriceLvl24 = scCommand.Parameters[55];
            decValue = m_decPriceLvl24;
            object objPriceLvl24;
            if (!decValue.HasValue)
            {
                objPriceLvl24 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl24;
                objPriceLvl24 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl24.Value = RuntimeHelpers.GetObjectValue(objPriceLvl24);
            // Level 25 follows the same shared-decValue pattern, and its field is reloaded before
            // the test so that level 24's value cannot leak in.
            SqlParameter spPriceLvl25 = scCommand.Parameters[56];
            decValue = m_decPriceLvl25;
            object objPriceLvl25;
            if (!decValue.HasValue)
            {
                objPriceLvl25 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl25;
                objPriceLvl25 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl25.Value = RuntimeHelpers.GetObjectValue(objPriceLvl25);
            SqlParameter spPriceLvl26 = scCommand.Parameters[57];
            decValue = m_decPriceLvl26;
            object objPriceLvl26;
            if (!decValue.HasValue)
            {
                objPriceLvl26 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl26;
                objPriceLvl26 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl26.Value = RuntimeHelpers.GetObjectValue(objPriceLvl26);
            SqlParameter spPriceLvl27 = scCommand.Parameters[58];
            decValue = m_decPriceLvl27;
            object objPriceLvl27;
            if (!decValue.HasValue)
            {
                objPriceLvl27 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl27;
                objPriceLvl27 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl27.Value = RuntimeHelpers.GetObjectValue(objPriceLvl27);
            SqlParameter spPriceLvl28 = scCommand.Parameters[59];
            decValue = m_decPriceLvl28;
            object objPriceLvl28;
            if (!decValue.HasValue)
            {
                objPriceLvl28 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl28;
                objPriceLvl28 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl28.Value = RuntimeHelpers.GetObjectValue(objPriceLvl28);
            SqlParameter spPriceLvl29 = scCommand.Parameters[60];
            decValue = m_decPriceLvl29;
            object objPriceLvl29;
            if (!decValue.HasValue)
            {
                objPriceLvl29 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl29;
                objPriceLvl29 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl29.Value = RuntimeHelpers.GetObjectValue(objPriceLvl29);
            // Level 30 at index 61 closes the price-level run, and the next slots return to string
            // fields.
            SqlParameter spPriceLvl30 = scCommand.Parameters[61];
            decValue = m_decPriceLvl30;
            object objPriceLvl30;
            if (!decValue.HasValue)
            {
                objPriceLvl30 = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decPriceLvl30;
                objPriceLvl30 = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spPriceLvl30.Value = RuntimeHelpers.GetObjectValue(objPriceLvl30);
            // Custom texts 3 to 5 fill indexes 62, 63 and 64 as strings, each becoming NULL on its
            // own when its field is null.
            SqlParameter spProductCustomText3 = scCommand.Parameters[62];
            object objProductCustomText3 = (object)m_strProductCustomText3;
            object objProductCustomText3Value;
            if (objProductCustomText3 != null)
                objProductCustomText3Value = objProductCustomText3;
            else
                objProductCustomText3Value = (object)DBNull.Value;
            spProductCustomText3.Value = RuntimeHelpers.GetObjectValue(objProductCustomText3Value);
            SqlParameter spProductCustomText4 = scCommand.Parameters[63];
            object objProductCustomText4 = (object)m_strProductCustomText4;
            object objProductCustomText4Value;
            if (objProductCustomText4 != null)
                objProductCustomText4Value = objProductCustomText4;
            else
                objProductCustomText4Value = (object)DBNull.Value;
            spProductCustomText4.Value = RuntimeHelpers.GetObjectValue(objProductCustomText4Value);
            SqlParameter spProductCustomText5 = scCommand.Parameters[64];
            object objProductCustomText5 = (object)m_strProductCustomText5;
            object objProductCustomText5Value;
            if (objProductCustomText5 != null)
                objProductCustomText5Value = objProductCustomText5;
            else
                objProductCustomText5Value = (object)DBNull.Value;
            spProductCustomText5.Value = RuntimeHelpers.GetObjectValue(objProductCustomText5Value);
            // Replacement codes 1 and 2 fill indexes 65 and 66 as strings, each independently NULL
            // when unset.
            SqlParameter spProductReplacementCode1 = scCommand.Parameters[65];
            object objProductReplacementCode1 = (object)m_strProductReplacementCode1;
            object objProductReplacementCode1Value;
            if (objProductReplacementCode1 != null)
                objProductReplacementCode1Value = objProductReplacementCode1;
            else
                objProductReplacementCode1Value = (object)DBNull.Value;
            spProductReplacementCode1.Value = RuntimeHelpers.GetObjectValue(objProductReplacementCode1Value);
            SqlParameter spProductReplacementCode2 = scCommand.Parameters[66];
            object objProductReplacementCode2 = (object)m_strProductReplacementCode2;
            object objProductReplacementCode2Value;
            if (objProductReplacementCode2 != null)
                objProductReplacementCode2Value = objProductReplacementCode2;
            else
                objProductReplacementCode2Value = (object)DBNull.Value;
            spProductReplacementCode2.Value = RuntimeHelpers.GetObjectValue(objProductReplacementCode2Value);
            // Minimum price at index 67 and maximum price at index 77 are written separately, and
            // this method does not compare them. Each is sent as held, or as NULL when it has no
            // value.
            SqlParameter spProductMinPrice = scCommand.Parameters[67];
            decValue = m_decProductMinPrice;
            object objProductMinPrice;
            if (!decValue.HasValue)
            {
                objProductMinPrice = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductMinPrice;
                objProductMinPrice = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductMinPrice.Value = RuntimeHelpers.GetObjectValue(objProductMinPrice);
            // The GL code at index 68 is another string slot handled with the same null-to-DBNull
            // rule.
            SqlParameter spProductGLCode = scCommand.Parameters[68];
            object objProductGLCode = (object)m_strProductGLCode;
            object objProductGLCodeValue;
            if (objProductGLCode != null)
                objProductGLCodeValue = objProductGLCode;
            else
                objProductGLCodeValue = (object)DBNull.Value;
            spProductGLCode.Value = RuntimeHelpers.GetObjectValue(objProductGLCodeValue);
            SqlParameter spProductCategoryID = scCommand.Parameters[69];
            // The category ID is the only nullable Guid in the method. A set value is boxed as a
            // Guid, and an unset one becomes NULL.
            Guid? gValue = m_gProductCategoryID;
            object objProductCategoryID;
            if (!gValue.HasValue)
            {
                objProductCategoryID = (object)DBNull.Value;
            }
            else
            {
                gValue = m_gProductCategoryID;
                objProductCategoryID = RuntimeHelpers.GetObjectValue((object)gValue.GetValueOrDefault());
            }
            spProductCategoryID.Value = RuntimeHelpers.GetObjectValue(objProductCategoryID);
            SqlParameter spProductFeightCost = scCommand.Parameters[70];
            // Index 70 is read from m_decProductFeightCost through decValue, in the same way as
            // the cost at index 38.
            decValue = m_decProductFeightCost;
            object objProductFeightCost;
            if (!decValue.HasValue)
            {
                objProductFeightCost = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductFeightCost;
                objProductFeightCost = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductFeightCost.Value = RuntimeHelpers.GetObjectValue(objProductFeightCost);
            // Excluding a product from order search is a three-state value here: true, false, or
            // NULL when the field has no value.
            SqlParameter spProductExcludeOrderSearch = scCommand.Parameters[71];
            blnValue = m_blnProductExcludeOrderSearch;
            object objProductExcludeOrderSearch;
            if (!blnValue.HasValue)
            {
                objProductExcludeOrderSearch = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductExcludeOrderSearch;
                objProductExcludeOrderSearch = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductExcludeOrderSearch.Value = RuntimeHelpers.GetObjectValue(objProductExcludeOrderSearch);
            SqlParameter spProductAveWeight = scCommand.Parameters[72];
            // Average weight at index 72 is copied as held and is not computed here from the
            // current weight or quantity at indexes 50 and 51.
            decValue = m_decProductAveWeight;
            object objProductAveWeight;
            if (!decValue.HasValue)
            {
                objProductAveWeight = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductAveWeight;
                objProductAveWeight = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductAveWeight.Value = RuntimeHelpers.GetObjectValue(objProductAveWeight);
            SqlParameter spIsEnableCarton = scCommand.Parameters[73];
            blnValue = m_blnIsEnableCarton;
            object objIsEnableCarton;
            if (!blnValue.HasValue)
            {
                objIsEnableCarton = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnIsEnableCarton;
                objIsEnableCarton = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spIsEnableCarton.Value = RuntimeHelpers.GetObjectValue(objIsEnableCarton);
            SqlParameter spProductMarkProduction = scCommand.Parameters[74];
            // The production mark at index 74 sits next to the carton flag at 73, but each is
            // tested and written separately.
            blnValue = m_blnProductMarkProduction;
            object objProductMarkProduction;
            if (!blnValue.HasValue)
            {
                objProductMarkProduction = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductMarkProduction;
                objProductMarkProduction = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductMarkProduction.Value = RuntimeHelpers.GetObjectValue(objProductMarkProduction);
            SqlParameter spProductOnCost = scCommand.Parameters[75];
            // The on-cost field at index 75 is another nullable decimal loaded into decValue
            // before the HasValue test.
            decValue = m_decProductOnCost;
            object objProductOnCost;
            if (!decValue.HasValue)
            {
                objProductOnCost = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductOnCost;
                objProductOnCost = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductOnCost.Value = RuntimeHelpers.GetObjectValue(objProductOnCost);
            SqlParameter spProductOnHold = scCommand.Parameters[76];
            blnValue = m_blnProductOnHold;
            object objProductOnHold;
            if (!blnValue.HasValue)
            {
                objProductOnHold = (object)DBNull.Value;
            }
            else
            {
                blnValue = m_blnProductOnHold;
                objProductOnHold = RuntimeHelpers.GetObjectValue((object)blnValue.GetValueOrDefault());
            }
            spProductOnHold.Value = RuntimeHelpers.GetObjectValue(objProductOnHold);
            SqlParameter spProductMaxPrice = scCommand.Parameters[77];
            decValue = m_decProductMaxPrice;
            object objProductMaxPrice;
            if (!decValue.HasValue)
            {
                objProductMaxPrice = (object)DBNull.Value;
            }
            else
            {
                decValue = m_decProductMaxPrice;
                objProductMaxPrice = RuntimeHelpers.GetObjectValue((object)decValue.GetValueOrDefault());
            }
            spProductMaxPrice.Value = RuntimeHelpers.GetObjectValue(objProductMaxPrice);
            // The last two slots, indexes 78 and 79, are strings. Index 79 is the highest one
            // written, so a command with exactly 80 parameters is completely filled, and any
            // parameter beyond 79 keeps whatever Value it already had.
            SqlParameter spIntegrationSystemProductID = scCommand.Parameters[78];
            object objIntegrationSystemProductID = (object)m_strIntegrationSystemProductID;
            object objIntegrationSystemProductIDValue;
            if (objIntegrationSystemProductID != null)
                objIntegrationSystemProductIDValue = objIntegrationSystemProductID;
            else
                objIntegrationSystemProductIDValue = (object)DBNull.Value;
            spIntegrationSystemProductID.Value = RuntimeHelpers.GetObjectValue(objIntegrationSystemProductIDValue);
            SqlParameter spProductWebDescription = scCommand.Parameters[79];
            object objProductWebDescription = (object)m_strProductWebDescription;
            object objProductWebDescriptionValue;
            if (objProductWebDescription != null)
                objProductWebDescriptionValue = objProductWebDescription;
            else
                objProductWebDescriptionValue = (object)DBNull.Value;
            // No object field changes during the method, so no RaisePropertyChanged call is made;
            // the caller still has to execute scCommand to use the values.
            spProductWebDescription.Value = RuntimeHelpers.GetObjectValue(objProductWebDescriptionValue);
        }
    }

}
