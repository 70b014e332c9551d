/*
 * Copies an order's in-memory field values into the parameters of SqlCommand objects, finding each
 * parameter only by its position in the command's Parameters collection. SetParamsUpdate fills
 * positions 0 through 103 with one field each, and SetParamsDelete fills only position 0 with the
 * order id. Neither method adds, names or types parameters, so each command must already hold its
 * parameters in exactly this order, and a shorter collection makes the indexer throw. Most
 * optional values become DBNull.Value when absent, so the database receives SQL NULL for them.
 * Both methods only read the shared order fields and change nothing on the object itself.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders;

internal partial class DbSmsOrder : INotifyPropertyChanged
{
    /// <summary>
    /// Writes every field of the order into an update command without executing it. Each field's
    /// position is what ties it to the command text. Inserting or removing a field here shifts
    /// every later index, so the command's parameter list must change in step, or values silently
    /// land in the wrong columns.
    /// </summary>
    protected void SetParamsUpdate(SqlCommand scCommand)
    {
        // Position 0 carries the order id, the same position SetParamsDelete writes, so both
        // update and delete commands must take the key as their first parameter.
        scCommand.Parameters[0].Value = m_intOrderID;
        // Positions 0 to 9 are copied straight across with no DBNull substitution, so whatever
        // each field holds is sent as it is, including defaults such as zero or false.
        scCommand.Parameters[1].Value = m_intEmployeeID;
        scCommand.Parameters[2].Value = m_dOrderedDate;
        // The order instructions string is assigned directly, so a null reference here is not
        // replaced by DBNull.Value, unlike the strings handled from position 13 onward.
        scCommand.Parameters[3].Value = m_strOrderInstructions;
        scCommand.Parameters[4].Value = m_blnOrderPackaged;
        scCommand.Parameters[5].Value = m_blnOrderPickup;
        scCommand.Parameters[6].Value = m_dOrderCheckoutDate;
        scCommand.Parameters[7].Value = m_blnOrderInactive;
        scCommand.Parameters[8].Value = m_strOrderNo;
        scCommand.Parameters[9].Value = m_blnOrderHalfPackaged;
        // From here most positions use a read-then-test pattern. The field is read once into a
        // local, and the parameter gets either the boxed value or DBNull.Value.
        SqlParameter obj = scCommand.Parameters[10];
        int? companyID;
        // The int? locals companyID and num are reused for every later nullable integer field, so
        // at later lines their names say nothing about which field they hold.
        int? num = companyID = m_intCompanyID;
        // For example, if m_intCompanyID holds 42 the parameter receives a boxed 42, and if it
        // holds no value it receives DBNull.Value, which ADO.NET sends as SQL NULL.
        // RuntimeHelpers.GetObjectValue only re-boxes a boxed value type and returns other objects
        // unchanged, so it does not alter what is sent.
        obj.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        scCommand.Parameters[11].Value = m_strOrderNote;
        scCommand.Parameters[12].Value = m_blnOrderDelivery;
        SqlParameter sp = scCommand.Parameters[13];
        // Strings follow a different pattern: a null reference is replaced by DBNull.Value, but an
        // empty string is not null and is therefore sent as an empty string, not as NULL.
        object accountID = (object)m_strOrderAccountID;
        if (accountID == null)
        {
            accountID = DBNull.Value;
        }
        sp.Value = RuntimeHelpers.GetObjectValue(accountID);
        SqlParameter obj2 = scCommand.Parameters[14];
        bool? flag;
        // bool? fields pass through the locals flag and flag2 in the same way. A false value is
        // sent as false, and only a field with no value becomes NULL, so such a column can hold
        // three states.
        bool? flag2 = flag = m_blnOrderReady;
        obj2.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj3 = scCommand.Parameters[15];
        flag2 = flag = m_blnOrderExported;
        obj3.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj4 = scCommand.Parameters[16];
        // num and companyID now carry the hook count. Only the value just read matters, since each
        // parameter is set before the locals are overwritten.
        num = companyID = m_intOrderHookCount;
        obj4.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj5 = scCommand.Parameters[17];
        num = companyID = m_intOrderCartonCount;
        obj5.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj6 = scCommand.Parameters[18];
        flag2 = flag = m_blnOrderSlip;
        obj6.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj7 = scCommand.Parameters[19];
        DateTime? dateTime;
        // DateTime? fields pass through dateTime and dateTime2. A date with no value is sent as
        // NULL, never as a default date.
        DateTime? dateTime2 = dateTime = m_dOrderLockDateTime;
        obj7.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj8 = scCommand.Parameters[20];
        flag2 = flag = m_blnOrderLocked;
        obj8.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj9 = scCommand.Parameters[21];
        flag2 = flag = m_blnOrderUploaded;
        obj9.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj10 = scCommand.Parameters[22];
        dateTime2 = dateTime = m_dOrderUpdatePackedDate;
        obj10.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj11 = scCommand.Parameters[23];
        decimal? num2;
        // decimal? fields pass through num2 and num3. A stored 0 is a real zero amount and is sent
        // as 0, while only a missing value becomes NULL.
        decimal? num3 = num2 = m_decOrderItemsOrdered;
        obj11.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj12 = scCommand.Parameters[24];
        num3 = num2 = m_decOrderItemsPicked;
        obj12.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj13 = scCommand.Parameters[25];
        num3 = num2 = m_decOrderTotal;
        obj13.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj14 = scCommand.Parameters[26];
        // The credit invoice number and the credit note below use the string pattern, so a null
        // reference in either becomes NULL.
        object value = m_strCreditInvoiceNum;
        if (value == null)
        {
            value = DBNull.Value;
        }
        obj14.Value = RuntimeHelpers.GetObjectValue(value);
        SqlParameter obj15 = scCommand.Parameters[27];
        object value2 = m_strCreditNote;
        if (value2 == null)
        {
            value2 = DBNull.Value;
        }
        obj15.Value = RuntimeHelpers.GetObjectValue(value2);
        SqlParameter obj16 = scCommand.Parameters[28];
        // Positions 28 to 30 are nullable integer ids, and each one becomes NULL when its field
        // holds no value.
        num = companyID = m_intCreditReasonID;
        obj16.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj17 = scCommand.Parameters[29];
        num = companyID = m_intSalesRepID;
        obj17.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj18 = scCommand.Parameters[30];
        num = companyID = m_intFreightCompanyID;
        obj18.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj19 = scCommand.Parameters[31];
        // The order discount at position 31 is separate from the company discount at 53 and the
        // manual discount at 95. Each is written from its own field, and nothing here combines
        // them.
        num3 = num2 = m_decOrderDiscount;
        obj19.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj20 = scCommand.Parameters[32];
        num = companyID = m_intOrdersLocationID;
        obj20.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj21 = scCommand.Parameters[33];
        flag2 = flag = m_blnOrderPrinted;
        obj21.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj22 = scCommand.Parameters[34];
        dateTime2 = dateTime = m_dOrderExportedDate;
        obj22.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj23 = scCommand.Parameters[35];
        object value3 = m_strOrderSource;
        if (value3 == null)
        {
            value3 = DBNull.Value;
        }
        obj23.Value = RuntimeHelpers.GetObjectValue(value3);
        SqlParameter obj24 = scCommand.Parameters[36];
        num3 = num2 = m_decOrderTotalInc;
        obj24.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj25 = scCommand.Parameters[37];
        // m_decOrderCreditID goes through the decimal? locals, so it takes the decimal pattern
        // despite its name.
        num3 = num2 = m_decOrderCreditID;
        obj25.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj26 = scCommand.Parameters[38];
        num = companyID = m_intOrderFreshCarton;
        obj26.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj27 = scCommand.Parameters[39];
        num = companyID = m_intOrderFrozenCarton;
        obj27.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj28 = scCommand.Parameters[40];
        num = companyID = m_intOrderPalletCount;
        obj28.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj29 = scCommand.Parameters[41];
        flag2 = flag = m_blnOrderIsFromStore;
        obj29.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj30 = scCommand.Parameters[42];
        object value4 = m_strOrderCreatedSource;
        if (value4 == null)
        {
            value4 = DBNull.Value;
        }
        obj30.Value = RuntimeHelpers.GetObjectValue(value4);
        SqlParameter obj31 = scCommand.Parameters[43];
        flag2 = flag = m_blnOrderIsSync;
        obj31.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj32 = scCommand.Parameters[44];
        // Flag and date pairs such as this export flag and the export date at position 45 are
        // written from separate fields. Nothing here keeps them consistent, so a true flag with no
        // date is sent as true and NULL.
        flag2 = flag = m_blnOrderExportedProDoc;
        obj32.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj33 = scCommand.Parameters[45];
        dateTime2 = dateTime = m_dOrderExportedDateProDoc;
        obj33.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj34 = scCommand.Parameters[46];
        flag2 = flag = m_blnOrderExportedSalesForce;
        obj34.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj35 = scCommand.Parameters[47];
        dateTime2 = dateTime = m_dOrderExportedDateSalesForce;
        obj35.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj36 = scCommand.Parameters[48];
        dateTime2 = dateTime = m_dOrderFirstPrintedDateTime;
        obj36.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj37 = scCommand.Parameters[49];
        object value5 = m_strSalesForceOrderSFID;
        if (value5 == null)
        {
            value5 = DBNull.Value;
        }
        obj37.Value = RuntimeHelpers.GetObjectValue(value5);
        SqlParameter obj38 = scCommand.Parameters[50];
        flag2 = flag = m_blnIsGroupInvoicing;
        obj38.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj39 = scCommand.Parameters[51];
        // The MYOB invoice text follows the string pattern, so null becomes NULL and any other
        // value, empty included, is sent unchanged.
        object value6 = m_strOrderMYOBInv;
        if (value6 == null)
        {
            value6 = DBNull.Value;
        }
        obj39.Value = RuntimeHelpers.GetObjectValue(value6);
        SqlParameter obj40 = scCommand.Parameters[52];
        Guid? gUID;
        // Guid? fields pass through gUID and gUID2. A missing remote id is sent as NULL, not as
        // Guid.Empty.
        Guid? gUID2 = gUID = m_gOrderRemoteID;
        obj40.Value = RuntimeHelpers.GetObjectValue(gUID2.HasValue ? ((object)gUID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj41 = scCommand.Parameters[53];
        num3 = num2 = m_decOrderCompanyDiscount;
        obj41.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj42 = scCommand.Parameters[54];
        dateTime2 = dateTime = m_dOrderPrintedDate;
        obj42.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj43 = scCommand.Parameters[55];
        num3 = num2 = m_decOrderWeightPicked;
        obj43.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj44 = scCommand.Parameters[56];
        object value7 = m_strOrderPurchaseOrderNo;
        if (value7 == null)
        {
            value7 = DBNull.Value;
        }
        obj44.Value = RuntimeHelpers.GetObjectValue(value7);
        SqlParameter obj45 = scCommand.Parameters[57];
        object value8 = m_strOrderConNoteNo;
        if (value8 == null)
        {
            value8 = DBNull.Value;
        }
        obj45.Value = RuntimeHelpers.GetObjectValue(value8);
        SqlParameter obj46 = scCommand.Parameters[58];
        flag2 = flag = m_blnOrderPOAUploaded;
        obj46.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj47 = scCommand.Parameters[59];
        flag2 = flag = m_blnOrderASNUploaded;
        obj47.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj48 = scCommand.Parameters[60];
        dateTime2 = dateTime = m_dOrderEmailedDate;
        obj48.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj49 = scCommand.Parameters[61];
        // The updated date is sent as whatever the field holds. This method does not stamp the
        // current time, so any new updated-date value must be placed in the field before the call.
        dateTime2 = dateTime = m_dOrderUpdatedDate;
        obj49.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj50 = scCommand.Parameters[62];
        object value9 = m_strOrderCurrencyCode;
        if (value9 == null)
        {
            value9 = DBNull.Value;
        }
        obj50.Value = RuntimeHelpers.GetObjectValue(value9);
        SqlParameter obj51 = scCommand.Parameters[63];
        num3 = num2 = m_decOrderExchangeRate;
        obj51.Value = RuntimeHelpers.GetObjectValue(num3.HasValue ? ((object)num2.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj52 = scCommand.Parameters[64];
        dateTime2 = dateTime = m_dOrderExchangeRateDate;
        obj52.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj53 = scCommand.Parameters[65];
        object value10 = m_strOrderExchangeRateDealNumber;
        if (value10 == null)
        {
            value10 = DBNull.Value;
        }
        obj53.Value = RuntimeHelpers.GetObjectValue(value10);
        SqlParameter obj54 = scCommand.Parameters[66];
        // The exchange-rate lock flag is written independently of the rate and rate date above it,
        // and each of the three becomes NULL on its own when absent.
        flag2 = flag = m_blnOrderExchangeRateLocked;
        obj54.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj55 = scCommand.Parameters[67];
        flag2 = flag = m_blnOrderPOReceiveConfirmed;
        obj55.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj56 = scCommand.Parameters[68];
        flag2 = flag = m_blnOrderProcessed;
        obj56.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        // The processed date is taken from its own field, even when the processed flag just
        // written is false.
        SqlParameter obj57 = scCommand.Parameters[69];
        dateTime2 = dateTime = m_dOrderProcessedDate;
        obj57.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj58 = scCommand.Parameters[70];
        flag2 = flag = m_blnOrderEmailed;
        obj58.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj59 = scCommand.Parameters[71];
        object value11 = m_strOrderASNNumber;
        if (value11 == null)
        {
            value11 = DBNull.Value;
        }
        obj59.Value = RuntimeHelpers.GetObjectValue(value11);
        SqlParameter obj60 = scCommand.Parameters[72];
        // The incoterm id follows the nullable integer pattern through the reused num and
        // companyID locals.
        num = companyID = m_intIncotermID;
        obj60.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj61 = scCommand.Parameters[73];
        flag2 = flag = m_blnOrderEmailNotified;
        obj61.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj62 = scCommand.Parameters[74];
        dateTime2 = dateTime = m_dOrderEmailNotifiedDate;
        obj62.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj63 = scCommand.Parameters[75];
        flag2 = flag = m_blnOrderApplyFreight;
        obj63.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj64 = scCommand.Parameters[76];
        object value12 = m_strOrderBuyerCode;
        if (value12 == null)
        {
            value12 = DBNull.Value;
        }
        obj64.Value = RuntimeHelpers.GetObjectValue(value12);
        SqlParameter obj65 = scCommand.Parameters[77];
        object value13 = m_strOrderSupplierCode;
        if (value13 == null)
        {
            value13 = DBNull.Value;
        }
        obj65.Value = RuntimeHelpers.GetObjectValue(value13);
        SqlParameter obj66 = scCommand.Parameters[78];
        object value14 = m_strOrderShipToDCCode;
        if (value14 == null)
        {
            value14 = DBNull.Value;
        }
        obj66.Value = RuntimeHelpers.GetObjectValue(value14);
        SqlParameter obj67 = scCommand.Parameters[79];
        // The version number is treated as a reference value: null becomes NULL, and anything else
        // is passed on unchanged.
        object value15 = m_strOrderVersionNo;
        if (value15 == null)
        {
            value15 = DBNull.Value;
        }
        obj67.Value = RuntimeHelpers.GetObjectValue(value15);
        SqlParameter obj68 = scCommand.Parameters[80];
        dateTime2 = dateTime = m_dOrderDeliveryDate;
        obj68.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj69 = scCommand.Parameters[81];
        object value16 = m_strOrderLockMachine;
        if (value16 == null)
        {
            value16 = DBNull.Value;
        }
        obj69.Value = RuntimeHelpers.GetObjectValue(value16);
        SqlParameter obj70 = scCommand.Parameters[82];
        object value17 = m_strOrderLockBy;
        if (value17 == null)
        {
            value17 = DBNull.Value;
        }
        obj70.Value = RuntimeHelpers.GetObjectValue(value17);
        SqlParameter obj71 = scCommand.Parameters[83];
        num = companyID = m_intPaymentTermID;
        obj71.Value = RuntimeHelpers.GetObjectValue(num.HasValue ? ((object)companyID.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj72 = scCommand.Parameters[84];
        // m_strOrderCreditDays goes through the reference pattern, so it is sent as held, with
        // null mapped to NULL.
        object value18 = m_strOrderCreditDays;
        if (value18 == null)
        {
            value18 = DBNull.Value;
        }
        obj72.Value = RuntimeHelpers.GetObjectValue(value18);
        SqlParameter obj73 = scCommand.Parameters[85];
        flag2 = flag = m_blnOrderPickSlipPrinted;
        obj73.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj74 = scCommand.Parameters[86];
        dateTime2 = dateTime = m_dOrderPickSlipPrintedDate;
        obj74.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        // Positions 87 and 88 return to direct assignment like positions 0 to 9, so these two
        // fields get no DBNull substitution.
        scCommand.Parameters[87].Value = m_blnOrderExcludeReport;
        scCommand.Parameters[88].Value = m_blnOrderPriceReset;
        SqlParameter obj75 = scCommand.Parameters[89];
        dateTime2 = dateTime = m_dOrderPriceResetDate;
        obj75.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj76 = scCommand.Parameters[90];
        object value19 = m_strExternalOrderID;
        if (value19 == null)
        {
            value19 = DBNull.Value;
        }
        obj76.Value = RuntimeHelpers.GetObjectValue(value19);
        // The confirmation SMS flag at 91 is assigned directly, while its date at 92 still becomes
        // NULL when absent.
        scCommand.Parameters[91].Value = m_blnOrderConfirmationSMS;
        SqlParameter obj77 = scCommand.Parameters[92];
        dateTime2 = dateTime = m_dOrderConfirmationSMSDate;
        obj77.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj78 = scCommand.Parameters[93];
        flag2 = flag = m_blnOrderExportedBC;
        obj78.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj79 = scCommand.Parameters[94];
        dateTime2 = dateTime = m_dOrderExportedBCDate;
        obj79.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        // Positions 95 and 96 are also assigned directly, so the manual discount and order type id
        // are always sent as real values of their fields.
        scCommand.Parameters[95].Value = m_decOrderManualDiscount;
        scCommand.Parameters[96].Value = m_intOrderTypeID;
        SqlParameter obj80 = scCommand.Parameters[97];
        long? num4;
        // The linked order id uses its own long? locals num4 and num5, because it is the only
        // long-sized field written in this method.
        long? num5 = num4 = m_lngLinkedOrderID;
        obj80.Value = RuntimeHelpers.GetObjectValue(num5.HasValue ? ((object)num4.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj81 = scCommand.Parameters[98];
        object value20 = m_strPickUpLocation;
        if (value20 == null)
        {
            value20 = DBNull.Value;
        }
        obj81.Value = RuntimeHelpers.GetObjectValue(value20);
        // The fuel levy flag at 99 is assigned directly, unlike the nullable export flag that
        // follows it.
        scCommand.Parameters[99].Value = m_blnFuelLevyApplied;
        SqlParameter obj82 = scCommand.Parameters[100];
        // Positions 100 to 103 cover the export flag, export date, lock flag and delay timestamp,
        // and each becomes NULL when its field holds no value.
        flag2 = flag = m_blnExportedSyrelix;
        obj82.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj83 = scCommand.Parameters[101];
        dateTime2 = dateTime = m_dExportedSyrelixDate;
        obj83.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj84 = scCommand.Parameters[102];
        flag2 = flag = m_blnSyrelixOrderLocked;
        obj84.Value = RuntimeHelpers.GetObjectValue(flag2.HasValue ? ((object)flag.GetValueOrDefault()) : ((object)DBNull.Value));
        SqlParameter obj85 = scCommand.Parameters[103];
        // Position 103 is the last one written, so the update command needs at least 104
        // parameters. Any parameters beyond that keep whatever values they already had.
        dateTime2 = dateTime = m_dSyrelixOrderDelayTimeStamp;
        obj85.Value = RuntimeHelpers.GetObjectValue(dateTime2.HasValue ? ((object)dateTime.GetValueOrDefault()) : ((object)DBNull.Value));
    }

    /// <summary>
    /// Prepares a delete command by setting only position 0 to the order id, the same key position
    /// the update uses. Any other parameters the command holds are left as they were.
    /// </summary>
    protected void SetParamsDelete(SqlCommand scCommand)
    {
        // Assigned directly, like the update's first position, so the delete targets the row
        // identified by this single value.
        scCommand.Parameters[0].Value = m_intOrderID;
    }
}
