#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#region Imports

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;

using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

#endregion

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {

        #region Constructor

        protected DbSmsOrders(SqlDataReader drReader)
        {
            this.m_intOrderID = Conversions.ToInteger(drReader[0]);
            this.m_intEmployeeID = Conversions.ToInteger(drReader[1]);
            this.m_dOrderedDate = Conversions.ToDate(drReader[2]);
            this.m_strOrderInstructions = Conversions.ToString(drReader[3]);
            this.m_blnOrderPackaged = Conversions.ToBoolean(drReader[4]);
            this.m_blnOrderPickup = Conversions.ToBoolean(drReader[5]);
            this.m_dOrderCheckoutDate = Conversions.ToDate(drReader[6]);
            this.m_blnOrderInactive = Conversions.ToBoolean(drReader[7]);
            this.m_strOrderNo = Conversions.ToString(drReader[8]);
            this.m_blnOrderHalfPackaged = Conversions.ToBoolean(drReader[9]);
            this.m_intCompanyID = drReader.IsDBNull(10) ? (int?)null : Conversions.ToInteger(drReader[10]);
            this.m_strOrderNote = Conversions.ToString(drReader[11]);
            this.m_blnOrderDelivery = Conversions.ToBoolean(drReader[12]);
            this.m_strOrderAccountID = Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
            this.m_blnOrderReady = drReader.IsDBNull(14) ? (bool?)null : Conversions.ToBoolean(drReader[14]);
            this.m_blnOrderExported = drReader.IsDBNull(15) ? (bool?)null : Conversions.ToBoolean(drReader[15]);
            this.m_intOrderHookCount = drReader.IsDBNull(16) ? (int?)null : Conversions.ToInteger(drReader[16]);
            this.m_intOrderCartonCount = drReader.IsDBNull(17) ? (int?)null : Conversions.ToInteger(drReader[17]);
            this.m_blnOrderSlip = drReader.IsDBNull(18) ? (bool?)null : Conversions.ToBoolean(drReader[18]);
            this.m_dOrderLockDateTime = drReader.IsDBNull(19) ? (DateTime?)null : Conversions.ToDate(drReader[19]);
            this.m_blnOrderLocked = drReader.IsDBNull(20) ? (bool?)null : Conversions.ToBoolean(drReader[20]);
            this.m_blnOrderUploaded = drReader.IsDBNull(21) ? (bool?)null : Conversions.ToBoolean(drReader[21]);
            this.m_dOrderUpdatePackedDate = drReader.IsDBNull(22) ? (DateTime?)null : Conversions.ToDate(drReader[22]);
            this.m_decOrderItemsOrdered = drReader.IsDBNull(23) ? (decimal?)null : Conversions.ToDecimal(drReader[23]);
            this.m_decOrderItemsPicked = drReader.IsDBNull(24) ? (decimal?)null : Conversions.ToDecimal(drReader[24]);
            this.m_decOrderTotal = drReader.IsDBNull(25) ? (decimal?)null : Conversions.ToDecimal(drReader[25]);
            this.m_strCreditInvoiceNum = Conversions.ToString(drReader.IsDBNull(26) ? null : drReader[26]);
            this.m_strCreditNote = Conversions.ToString(drReader.IsDBNull(27) ? null : drReader[27]);
            this.m_intCreditReasonID = drReader.IsDBNull(28) ? (int?)null : Conversions.ToInteger(drReader[28]);
            this.m_intSalesRepID = drReader.IsDBNull(29) ? (int?)null : Conversions.ToInteger(drReader[29]);
            this.m_intFreightCompanyID = drReader.IsDBNull(30) ? (int?)null : Conversions.ToInteger(drReader[30]);
            this.m_decOrderDiscount = drReader.IsDBNull(31) ? (decimal?)null : Conversions.ToDecimal(drReader[31]);
            this.m_intOrdersLocationID = drReader.IsDBNull(32) ? (int?)null : Conversions.ToInteger(drReader[32]);
            this.m_blnOrderPrinted = drReader.IsDBNull(33) ? (bool?)null : Conversions.ToBoolean(drReader[33]);
            this.m_dOrderExportedDate = drReader.IsDBNull(34) ? (DateTime?)null : Conversions.ToDate(drReader[34]);
            this.m_strOrderSource = Conversions.ToString(drReader.IsDBNull(35) ? null : drReader[35]);
            this.m_decOrderTotalInc = drReader.IsDBNull(36) ? (decimal?)null : Conversions.ToDecimal(drReader[36]);
            this.m_decOrderCreditID = drReader.IsDBNull(37) ? (decimal?)null : Conversions.ToDecimal(drReader[37]);
            this.m_intOrderFreshCarton = drReader.IsDBNull(38) ? (int?)null : Conversions.ToInteger(drReader[38]);
            this.m_intOrderFrozenCarton = drReader.IsDBNull(39) ? (int?)null : Conversions.ToInteger(drReader[39]);
            this.m_intOrderPalletCount = drReader.IsDBNull(40) ? (int?)null : Conversions.ToInteger(drReader[40]);
            this.m_blnOrderIsFromStore = drReader.IsDBNull(41) ? (bool?)null : Conversions.ToBoolean(drReader[41]);
            this.m_strOrderCreatedSource = Conversions.ToString(drReader.IsDBNull(42) ? null : drReader[42]);
            this.m_blnOrderIsSync = drReader.IsDBNull(43) ? (bool?)null : Conversions.ToBoolean(drReader[43]);
            this.m_blnOrderExportedProDoc = drReader.IsDBNull(44) ? (bool?)null : Conversions.ToBoolean(drReader[44]);
            this.m_dOrderExportedDateProDoc = drReader.IsDBNull(45) ? (DateTime?)null : Conversions.ToDate(drReader[45]);
            this.m_blnOrderExportedSalesForce = drReader.IsDBNull(46) ? (bool?)null : Conversions.ToBoolean(drReader[46]);
            this.m_dOrderExportedDateSalesForce = drReader.IsDBNull(47) ? (DateTime?)null : Conversions.ToDate(drReader[47]);
            this.m_dOrderFirstPrintedDateTime = drReader.IsDBNull(48) ? (DateTime?)null : Conversions.ToDate(drReader[48]);
            this.m_strSalesForceOrderSFID = Conversions.ToString(drReader.IsDBNull(49) ? null : drReader[49]);
            this.m_blnIsGroupInvoicing = drReader.IsDBNull(50) ? (bool?)null : Conversions.ToBoolean(drReader[50]);
            this.m_strOrderMYOBInv = Conversions.ToString(drReader.IsDBNull(51) ? null : drReader[51]);
            this.m_gOrderRemoteID = drReader.IsDBNull(52) ? (Guid?)null : (Guid)drReader[52];
            this.m_decOrderCompanyDiscount = drReader.IsDBNull(53) ? (decimal?)null : Conversions.ToDecimal(drReader[53]);
            this.m_dOrderPrintedDate = drReader.IsDBNull(54) ? (DateTime?)null : Conversions.ToDate(drReader[54]);
            this.m_decOrderWeightPicked = drReader.IsDBNull(55) ? (decimal?)null : Conversions.ToDecimal(drReader[55]);
            this.m_strOrderPurchaseOrderNo = Conversions.ToString(drReader.IsDBNull(56) ? null : drReader[56]);
            this.m_strOrderConNoteNo = Conversions.ToString(drReader.IsDBNull(57) ? null : drReader[57]);
            this.m_blnOrderPOAUploaded = drReader.IsDBNull(58) ? (bool?)null : Conversions.ToBoolean(drReader[58]);
            this.m_blnOrderASNUploaded = drReader.IsDBNull(59) ? (bool?)null : Conversions.ToBoolean(drReader[59]);
            this.m_dOrderEmailedDate = drReader.IsDBNull(60) ? (DateTime?)null : Conversions.ToDate(drReader[60]);
            this.m_dOrderUpdatedDate = drReader.IsDBNull(61) ? (DateTime?)null : Conversions.ToDate(drReader[61]);
            this.m_strOrderCurrencyCode = Conversions.ToString(drReader.IsDBNull(62) ? null : drReader[62]);
            this.m_decOrderExchangeRate = drReader.IsDBNull(63) ? (decimal?)null : Conversions.ToDecimal(drReader[63]);
            this.m_dOrderExchangeRateDate = drReader.IsDBNull(64) ? (DateTime?)null : Conversions.ToDate(drReader[64]);
            this.m_strOrderExchangeRateDealNumber = Conversions.ToString(drReader.IsDBNull(65) ? null : drReader[65]);
            this.m_blnOrderExchangeRateLocked = drReader.IsDBNull(66) ? (bool?)null : Conversions.ToBoolean(drReader[66]);
            this.m_blnOrderPOReceiveConfirmed = drReader.IsDBNull(67) ? (bool?)null : Conversions.ToBoolean(drReader[67]);
            this.m_blnOrderProcessed = drReader.IsDBNull(68) ? (bool?)null : Conversions.ToBoolean(drReader[68]);
            this.m_dOrderProcessedDate = drReader.IsDBNull(69) ? (DateTime?)null : Conversions.ToDate(drReader[69]);
            this.m_blnOrderEmailed = drReader.IsDBNull(70) ? (bool?)null : Conversions.ToBoolean(drReader[70]);
            this.m_strOrderASNNumber = Conversions.ToString(drReader.IsDBNull(71) ? null : drReader[71]);
            this.m_intIncotermID = drReader.IsDBNull(72) ? (int?)null : Conversions.ToInteger(drReader[72]);
            this.m_blnOrderEmailNotified = drReader.IsDBNull(73) ? (bool?)null : Conversions.ToBoolean(drReader[73]);
            this.m_dOrderEmailNotifiedDate = drReader.IsDBNull(74) ? (DateTime?)null : Conversions.ToDate(drReader[74]);
            this.m_blnOrderApplyFreight = drReader.IsDBNull(75) ? (bool?)null : Conversions.ToBoolean(drReader[75]);
            this.m_strOrderBuyerCode = Conversions.ToString(drReader.IsDBNull(76) ? null : drReader[76]);
            this.m_strOrderSupplierCode = Conversions.ToString(drReader.IsDBNull(77) ? null : drReader[77]);
            this.m_strOrderShipToDCCode = Conversions.ToString(drReader.IsDBNull(78) ? null : drReader[78]);
            this.m_strOrderVersionNo = Conversions.ToString(drReader.IsDBNull(79) ? null : drReader[79]);
            this.m_dOrderDeliveryDate = drReader.IsDBNull(80) ? (DateTime?)null : Conversions.ToDate(drReader[80]);
            this.m_strOrderLockMachine = Conversions.ToString(drReader.IsDBNull(81) ? null : drReader[81]);
            this.m_strOrderLockBy = Conversions.ToString(drReader.IsDBNull(82) ? null : drReader[82]);
            this.m_intPaymentTermID = drReader.IsDBNull(83) ? (int?)null : Conversions.ToInteger(drReader[83]);
            this.m_strOrderCreditDays = Conversions.ToString(drReader.IsDBNull(84) ? null : drReader[84]);
            this.m_blnOrderPickSlipPrinted = drReader.IsDBNull(85) ? (bool?)null : Conversions.ToBoolean(drReader[85]);
            this.m_dOrderPickSlipPrintedDate = drReader.IsDBNull(86) ? (DateTime?)null : Conversions.ToDate(drReader[86]);
            this.m_blnOrderExcludeReport = Conversions.ToBoolean(drReader[87]);
            this.m_blnOrderPriceReset = Conversions.ToBoolean(drReader[88]);
            this.m_dOrderPriceResetDate = drReader.IsDBNull(89) ? (DateTime?)null : Conversions.ToDate(drReader[89]);
            this.m_strExternalOrderID = Conversions.ToString(drReader.IsDBNull(90) ? null : drReader[90]);
            this.m_blnOrderConfirmationSMS = Conversions.ToBoolean(drReader[91]);
            this.m_dOrderConfirmationSMSDate = drReader.IsDBNull(92) ? (DateTime?)null : Conversions.ToDate(drReader[92]);
            this.m_blnOrderExportedBC = drReader.IsDBNull(93) ? (bool?)null : Conversions.ToBoolean(drReader[93]);
            this.m_dOrderExportedBCDate = drReader.IsDBNull(94) ? (DateTime?)null : Conversions.ToDate(drReader[94]);
            this.m_decOrderManualDiscount = Conversions.ToDecimal(drReader[95]);
            this.m_intOrderTypeID = Conversions.ToInteger(drReader[96]);
            this.m_lngLinkedOrderID = drReader.IsDBNull(97) ? (long?)null : Conversions.ToLong(drReader[97]);
            this.m_strPickUpLocation = Conversions.ToString(drReader.IsDBNull(98) ? null : drReader[98]);
        }
        #endregion

    }
}
#pragma warning restore 108
#pragma warning restore 114
#pragma warning restore 162
#pragma warning restore 219
#pragma warning restore 414
