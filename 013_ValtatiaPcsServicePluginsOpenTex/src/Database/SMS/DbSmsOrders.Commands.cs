/*
 * Builds three parameterised SqlCommand objects for the Orders table: an insert that returns the
 * key the server generates, an update that rewrites every listed column of one row found by
 * OrderID, and a delete by OrderID. Each factory is static and returns a new command tied to the
 * connection and transaction it is given, with the class's SQLTIMEOUT as its timeout. Nothing runs
 * here: the caller opens the connection, gives each parameter a value, executes the command and
 * disposes it. The insert and the update use the same columns and parameter types, so their lists
 * have to change together.
 */
using Valtatia.PcsServicePlugins.OpenText.Extensions;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    public partial class DbSmsOrders:INotifyPropertyChanged
    {
        protected static SqlCommand CreateInsert(SqlConnection conn, SqlTransaction trans)
        {

            // The batch declares a table variable and inserts one row, with OUTPUT copying the new
            // OrderID into that variable. It then selects the variable, which gives one row with
            // one int column. If the server assigns 1001, ExecuteScalar returns 1001. OrderID is
            // not in the column list, so the server supplies its value. OUTPUT INTO keeps the
            // statement valid if the table has enabled triggers, because SQL Server refuses a bare
            // OUTPUT clause in that case. Columns and VALUES placeholders pair by position. A
            // column added to one list needs its placeholder at the same place in the other.
            return new SqlCommand(@"DECLARE @Output TABLE([OrderID] INT);
INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked])
OUTPUT INSERTED.[OrderID] INTO @Output
VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderAccountID, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrdersLocationID, @OrderPrinted, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID, @OrderFreshCarton, @OrderFrozenCarton, @OrderPalletCount, @OrderIsFromStore, @OrderCreatedSource, @OrderIsSync, @OrderExportedProDoc, @OrderExportedDateProDoc, @OrderExportedSalesForce, @OrderExportedDateSalesForce, @OrderFirstPrintedDateTime, @SalesForceOrderSFID, @IsGroupInvoicing, @OrderMYOBInv, @OrderRemoteID, @OrderCompanyDiscount, @OrderPrintedDate, @OrderWeightPicked, @OrderPurchaseOrderNo, @OrderConNoteNo, @OrderPOAUploaded, @OrderASNUploaded, @OrderEmailedDate, @OrderUpdatedDate, @OrderCurrencyCode, @OrderExchangeRate, @OrderExchangeRateDate, @OrderExchangeRateDealNumber, @OrderExchangeRateLocked, @OrderPOReceiveConfirmed, @OrderProcessed, @OrderProcessedDate, @OrderEmailed, @OrderASNNumber, @IncotermID, @OrderEmailNotified, @OrderEmailNotifiedDate, @OrderApplyFreight, @OrderBuyerCode, @OrderSupplierCode, @OrderShipToDCCode, @OrderVersionNo, @OrderDeliveryDate, @OrderLockMachine, @OrderLockBy, @PaymentTermID, @OrderCreditDays, @OrderPickSlipPrinted, @OrderPickSlipPrintedDate, @OrderExcludeReport, @OrderPriceReset, @OrderPriceResetDate, @ExternalOrderID, @OrderConfirmationSMS, @OrderConfirmationSMSDate, @OrderExportedBC, @OrderExportedBCDate, @OrderManualDiscount, @OrderTypeID, @LinkedOrderID, @PickUpLocation, @FuelLevyApplied, @ExportedSyrelix, @ExportedSyrelixDate, @SyrelixOrderLocked);
SELECT * FROM @Output", conn, trans)
            {
                // Parameters are declared with a type only and no value, so the caller must assign
                // every one before executing. SqlClient refuses to send a parameter whose Value is
                // null, so a SQL NULL has to be given as DBNull.Value. Sizes, precision and scale
                // are also unset and are taken from each value when the command runs. Binding is
                // by name, so the order here does not matter, but each name must match a
                // placeholder in the text exactly. A SqlDbType.DateTime parameter cannot hold
                // DateTime.MinValue and overflows on execution, while @ExportedSyrelixDate is
                // DateTime2 and takes the full .NET range. The two SmallMoney discounts hold
                // roughly ±214,748 with four decimal places, and larger values overflow when the
                // command executes.
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@EmployeeID", SqlDbType.Int },
                    { "@OrderedDate", SqlDbType.DateTime },
                    { "@OrderInstructions", SqlDbType.NVarChar },
                    { "@OrderPackaged", SqlDbType.Bit },
                    { "@OrderPickup", SqlDbType.Bit },
                    { "@OrderCheckoutDate", SqlDbType.DateTime },
                    { "@OrderInactive", SqlDbType.Bit },
                    { "@OrderNo", SqlDbType.NVarChar },
                    { "@OrderHalfPackaged", SqlDbType.Bit },
                    { "@CompanyID", SqlDbType.Int },
                    { "@OrderNote", SqlDbType.NVarChar },
                    { "@OrderDelivery", SqlDbType.Bit },
                    { "@OrderAccountID", SqlDbType.NVarChar },
                    { "@OrderReady", SqlDbType.Bit },
                    { "@OrderExported", SqlDbType.Bit },
                    { "@OrderHookCount", SqlDbType.Int },
                    { "@OrderCartonCount", SqlDbType.Int },
                    { "@OrderSlip", SqlDbType.Bit },
                    { "@OrderLockDateTime", SqlDbType.DateTime },
                    { "@OrderLocked", SqlDbType.Bit },
                    { "@OrderUploaded", SqlDbType.Bit },
                    { "@OrderUpdatePackedDate", SqlDbType.DateTime },
                    { "@OrderItemsOrdered", SqlDbType.Decimal },
                    { "@OrderItemsPicked", SqlDbType.Decimal },
                    { "@OrderTotal", SqlDbType.Decimal },
                    { "@CreditInvoiceNum", SqlDbType.NVarChar },
                    { "@CreditNote", SqlDbType.NVarChar },
                    { "@CreditReasonID", SqlDbType.Int },
                    { "@SalesRepID", SqlDbType.Int },
                    { "@FreightCompanyID", SqlDbType.Int },
                    { "@OrderDiscount", SqlDbType.SmallMoney },
                    { "@OrdersLocationID", SqlDbType.Int },
                    { "@OrderPrinted", SqlDbType.Bit },
                    { "@OrderExportedDate", SqlDbType.DateTime },
                    { "@OrderSource", SqlDbType.NVarChar },
                    { "@OrderTotalInc", SqlDbType.Decimal },
                    { "@OrderCreditID", SqlDbType.Decimal },
                    { "@OrderFreshCarton", SqlDbType.Int },
                    { "@OrderFrozenCarton", SqlDbType.Int },
                    { "@OrderPalletCount", SqlDbType.Int },
                    { "@OrderIsFromStore", SqlDbType.Bit },
                    { "@OrderCreatedSource", SqlDbType.NVarChar },
                    { "@OrderIsSync", SqlDbType.Bit },
                    { "@OrderExportedProDoc", SqlDbType.Bit },
                    { "@OrderExportedDateProDoc", SqlDbType.DateTime },
                    { "@OrderExportedSalesForce", SqlDbType.Bit },
                    { "@OrderExportedDateSalesForce", SqlDbType.DateTime },
                    { "@OrderFirstPrintedDateTime", SqlDbType.DateTime },
                    { "@SalesForceOrderSFID", SqlDbType.NVarChar },
                    { "@IsGroupInvoicing", SqlDbType.Bit },
                    { "@OrderMYOBInv", SqlDbType.NVarChar },
                    { "@OrderRemoteID", SqlDbType.UniqueIdentifier },
                    { "@OrderCompanyDiscount", SqlDbType.SmallMoney },
                    { "@OrderPrintedDate", SqlDbType.DateTime },
                    { "@OrderWeightPicked", SqlDbType.Decimal },
                    { "@OrderPurchaseOrderNo", SqlDbType.NVarChar },
                    { "@OrderConNoteNo", SqlDbType.NVarChar },
                    { "@OrderPOAUploaded", SqlDbType.Bit },
                    { "@OrderASNUploaded", SqlDbType.Bit },
                    { "@OrderEmailedDate", SqlDbType.DateTime },
                    { "@OrderUpdatedDate", SqlDbType.DateTime },
                    { "@OrderCurrencyCode", SqlDbType.NVarChar },
                    { "@OrderExchangeRate", SqlDbType.Decimal },
                    { "@OrderExchangeRateDate", SqlDbType.DateTime },
                    { "@OrderExchangeRateDealNumber", SqlDbType.NVarChar },
                    { "@OrderExchangeRateLocked", SqlDbType.Bit },
                    { "@OrderPOReceiveConfirmed", SqlDbType.Bit },
                    { "@OrderProcessed", SqlDbType.Bit },
                    { "@OrderProcessedDate", SqlDbType.DateTime },
                    { "@OrderEmailed", SqlDbType.Bit },
                    { "@OrderASNNumber", SqlDbType.NVarChar },
                    { "@IncotermID", SqlDbType.Int },
                    { "@OrderEmailNotified", SqlDbType.Bit },
                    { "@OrderEmailNotifiedDate", SqlDbType.DateTime },
                    { "@OrderApplyFreight", SqlDbType.Bit },
                    { "@OrderBuyerCode", SqlDbType.NVarChar },
                    { "@OrderSupplierCode", SqlDbType.NVarChar },
                    { "@OrderShipToDCCode", SqlDbType.NVarChar },
                    { "@OrderVersionNo", SqlDbType.NVarChar },
                    { "@OrderDeliveryDate", SqlDbType.DateTime },
                    { "@OrderLockMachine", SqlDbType.NVarChar },
                    { "@OrderLockBy", SqlDbType.NVarChar },
                    { "@PaymentTermID", SqlDbType.Int },
                    { "@OrderCreditDays", SqlDbType.NVarChar },
                    { "@OrderPickSlipPrinted", SqlDbType.Bit },
                    { "@OrderPickSlipPrintedDate", SqlDbType.DateTime },
                    { "@OrderExcludeReport", SqlDbType.Bit },
                    { "@OrderPriceReset", SqlDbType.Bit },
                    { "@OrderPriceResetDate", SqlDbType.DateTime },
                    { "@ExternalOrderID", SqlDbType.NVarChar },
                    { "@OrderConfirmationSMS", SqlDbType.Bit },
                    { "@OrderConfirmationSMSDate", SqlDbType.DateTime },
                    { "@OrderExportedBC", SqlDbType.Bit },
                    { "@OrderExportedBCDate", SqlDbType.DateTime },
                    { "@OrderManualDiscount", SqlDbType.Decimal },
                    { "@OrderTypeID", SqlDbType.Int },
                    { "@LinkedOrderID", SqlDbType.BigInt },
                    { "@PickUpLocation", SqlDbType.NVarChar },
                    { "@FuelLevyApplied", SqlDbType.Bit },
                    { "@ExportedSyrelix", SqlDbType.Bit },
                    { "@ExportedSyrelixDate", SqlDbType.DateTime2 },
                    { "@SyrelixOrderLocked", SqlDbType.Bit }
                }

            };
        }
        protected static SqlCommand CreateUpdate(SqlConnection conn, SqlTransaction trans)
        {
            // The WHERE clause matches on OrderID alone and does not check what the row currently
            // holds, so these values replace whatever is stored under that ID. ExecuteNonQuery
            // reports the affected-row count. For example, with @OrderID set to 42 it gives a
            // positive count when a row with ID 42 exists and 0 when none does. The 0 case raises
            // no error, so a caller that needs the row to exist must test the count. OrderID is
            // not in the SET list, so this command never changes the key.
            return new SqlCommand(@"UPDATE [Orders]
SET [EmployeeID] = @EmployeeID, [OrderedDate] = @OrderedDate, [OrderInstructions] = @OrderInstructions, [OrderPackaged] = @OrderPackaged, [OrderPickup] = @OrderPickup, [OrderCheckoutDate] = @OrderCheckoutDate, [OrderInactive] = @OrderInactive, [OrderNo] = @OrderNo, [OrderHalfPackaged] = @OrderHalfPackaged, [CompanyID] = @CompanyID, [OrderNote] = @OrderNote, [OrderDelivery] = @OrderDelivery, [OrderAccountID] = @OrderAccountID, [OrderReady] = @OrderReady, [OrderExported] = @OrderExported, [OrderHookCount] = @OrderHookCount, [OrderCartonCount] = @OrderCartonCount, [OrderSlip] = @OrderSlip, [OrderLockDateTime] = @OrderLockDateTime, [OrderLocked] = @OrderLocked, [OrderUploaded] = @OrderUploaded, [OrderUpdatePackedDate] = @OrderUpdatePackedDate, [OrderItemsOrdered] = @OrderItemsOrdered, [OrderItemsPicked] = @OrderItemsPicked, [OrderTotal] = @OrderTotal, [CreditInvoiceNum] = @CreditInvoiceNum, [CreditNote] = @CreditNote, [CreditReasonID] = @CreditReasonID, [SalesRepID] = @SalesRepID, [FreightCompanyID] = @FreightCompanyID, [OrderDiscount] = @OrderDiscount, [OrdersLocationID] = @OrdersLocationID, [OrderPrinted] = @OrderPrinted, [OrderExportedDate] = @OrderExportedDate, [OrderSource] = @OrderSource, [OrderTotalInc] = @OrderTotalInc, [OrderCreditID] = @OrderCreditID, [OrderFreshCarton] = @OrderFreshCarton, [OrderFrozenCarton] = @OrderFrozenCarton, [OrderPalletCount] = @OrderPalletCount, [OrderIsFromStore] = @OrderIsFromStore, [OrderCreatedSource] = @OrderCreatedSource, [OrderIsSync] = @OrderIsSync, [OrderExportedProDoc] = @OrderExportedProDoc, [OrderExportedDateProDoc] = @OrderExportedDateProDoc, [OrderExportedSalesForce] = @OrderExportedSalesForce, [OrderExportedDateSalesForce] = @OrderExportedDateSalesForce, [OrderFirstPrintedDateTime] = @OrderFirstPrintedDateTime, [SalesForceOrderSFID] = @SalesForceOrderSFID, [IsGroupInvoicing] = @IsGroupInvoicing, [OrderMYOBInv] = @OrderMYOBInv, [OrderRemoteID] = @OrderRemoteID, [OrderCompanyDiscount] = @OrderCompanyDiscount, [OrderPrintedDate] = @OrderPrintedDate, [OrderWeightPicked] = @OrderWeightPicked, [OrderPurchaseOrderNo] = @OrderPurchaseOrderNo, [OrderConNoteNo] = @OrderConNoteNo, [OrderPOAUploaded] = @OrderPOAUploaded, [OrderASNUploaded] = @OrderASNUploaded, [OrderEmailedDate] = @OrderEmailedDate, [OrderUpdatedDate] = @OrderUpdatedDate, [OrderCurrencyCode] = @OrderCurrencyCode, [OrderExchangeRate] = @OrderExchangeRate, [OrderExchangeRateDate] = @OrderExchangeRateDate, [OrderExchangeRateDealNumber] = @OrderExchangeRateDealNumber, [OrderExchangeRateLocked] = @OrderExchangeRateLocked, [OrderPOReceiveConfirmed] = @OrderPOReceiveConfirmed, [OrderProcessed] = @OrderProcessed, [OrderProcessedDate] = @OrderProcessedDate, [OrderEmailed] = @OrderEmailed, [OrderASNNumber] = @OrderASNNumber, [IncotermID] = @IncotermID, [OrderEmailNotified] = @OrderEmailNotified, [OrderEmailNotifiedDate] = @OrderEmailNotifiedDate, [OrderApplyFreight] = @OrderApplyFreight, [OrderBuyerCode] = @OrderBuyerCode, [OrderSupplierCode] = @OrderSupplierCode, [OrderShipToDCCode] = @OrderShipToDCCode, [OrderVersionNo] = @OrderVersionNo, [OrderDeliveryDate] = @OrderDeliveryDate, [OrderLockMachine] = @OrderLockMachine, [OrderLockBy] = @OrderLockBy, [PaymentTermID] = @PaymentTermID, [OrderCreditDays] = @OrderCreditDays, [OrderPickSlipPrinted] = @OrderPickSlipPrinted, [OrderPickSlipPrintedDate] = @OrderPickSlipPrintedDate, [OrderExcludeReport] = @OrderExcludeReport, [OrderPriceReset] = @OrderPriceReset, [OrderPriceResetDate] = @OrderPriceResetDate, [ExternalOrderID] = @ExternalOrderID, [OrderConfirmationSMS] = @OrderConfirmationSMS, [OrderConfirmationSMSDate] = @OrderConfirmationSMSDate, [OrderExportedBC] = @OrderExportedBC, [OrderExportedBCDate] = @OrderExportedBCDate, [OrderManualDiscount] = @OrderManualDiscount, [OrderTypeID] = @OrderTypeID, [LinkedOrderID] = @LinkedOrderID, [PickUpLocation] = @PickUpLocation, [FuelLevyApplied] = @FuelLevyApplied, [ExportedSyrelix] = @ExportedSyrelix, [ExportedSyrelixDate] = @ExportedSyrelixDate, [SyrelixOrderLocked] = @SyrelixOrderLocked
WHERE ([OrderID] = @OrderID)", conn, trans)
            {
                // @OrderID is listed first here but used last in the text, which works because
                // SqlClient binds by name. The other parameters repeat the insert's types one for
                // one, including DateTime2 for @ExportedSyrelixDate and SmallMoney for the
                // discounts, so a type changed in one list has to be changed in the other as well.
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@OrderID", SqlDbType.Int },
                    { "@EmployeeID", SqlDbType.Int },
                    { "@OrderedDate", SqlDbType.DateTime },
                    { "@OrderInstructions", SqlDbType.NVarChar },
                    { "@OrderPackaged", SqlDbType.Bit },
                    { "@OrderPickup", SqlDbType.Bit },
                    { "@OrderCheckoutDate", SqlDbType.DateTime },
                    { "@OrderInactive", SqlDbType.Bit },
                    { "@OrderNo", SqlDbType.NVarChar },
                    { "@OrderHalfPackaged", SqlDbType.Bit },
                    { "@CompanyID", SqlDbType.Int },
                    { "@OrderNote", SqlDbType.NVarChar },
                    { "@OrderDelivery", SqlDbType.Bit },
                    { "@OrderAccountID", SqlDbType.NVarChar },
                    { "@OrderReady", SqlDbType.Bit },
                    { "@OrderExported", SqlDbType.Bit },
                    { "@OrderHookCount", SqlDbType.Int },
                    { "@OrderCartonCount", SqlDbType.Int },
                    { "@OrderSlip", SqlDbType.Bit },
                    { "@OrderLockDateTime", SqlDbType.DateTime },
                    { "@OrderLocked", SqlDbType.Bit },
                    { "@OrderUploaded", SqlDbType.Bit },
                    { "@OrderUpdatePackedDate", SqlDbType.DateTime },
                    { "@OrderItemsOrdered", SqlDbType.Decimal },
                    { "@OrderItemsPicked", SqlDbType.Decimal },
                    { "@OrderTotal", SqlDbType.Decimal },
                    { "@CreditInvoiceNum", SqlDbType.NVarChar },
                    { "@CreditNote", SqlDbType.NVarChar },
                    { "@CreditReasonID", SqlDbType.Int },
                    { "@SalesRepID", SqlDbType.Int },
                    { "@FreightCompanyID", SqlDbType.Int },
                    { "@OrderDiscount", SqlDbType.SmallMoney },
                    { "@OrdersLocationID", SqlDbType.Int },
                    { "@OrderPrinted", SqlDbType.Bit },
                    { "@OrderExportedDate", SqlDbType.DateTime },
                    { "@OrderSource", SqlDbType.NVarChar },
                    { "@OrderTotalInc", SqlDbType.Decimal },
                    { "@OrderCreditID", SqlDbType.Decimal },
                    { "@OrderFreshCarton", SqlDbType.Int },
                    { "@OrderFrozenCarton", SqlDbType.Int },
                    { "@OrderPalletCount", SqlDbType.Int },
                    { "@OrderIsFromStore", SqlDbType.Bit },
                    { "@OrderCreatedSource", SqlDbType.NVarChar },
                    { "@OrderIsSync", SqlDbType.Bit },
                    { "@OrderExportedProDoc", SqlDbType.Bit },
                    { "@OrderExportedDateProDoc", SqlDbType.DateTime },
                    { "@OrderExportedSalesForce", SqlDbType.Bit },
                    { "@OrderExportedDateSalesForce", SqlDbType.DateTime },
                    { "@OrderFirstPrintedDateTime", SqlDbType.DateTime },
                    { "@SalesForceOrderSFID", SqlDbType.NVarChar },
                    { "@IsGroupInvoicing", SqlDbType.Bit },
                    { "@OrderMYOBInv", SqlDbType.NVarChar },
                    { "@OrderRemoteID", SqlDbType.UniqueIdentifier },
                    { "@OrderCompanyDiscount", SqlDbType.SmallMoney },
                    { "@OrderPrintedDate", SqlDbType.DateTime },
                    { "@OrderWeightPicked", SqlDbType.Decimal },
                    { "@OrderPurchaseOrderNo", SqlDbType.NVarChar },
                    { "@OrderConNoteNo", SqlDbType.NVarChar },
                    { "@OrderPOAUploaded", SqlDbType.Bit },
                    { "@OrderASNUploaded", SqlDbType.Bit },
                    { "@OrderEmailedDate", SqlDbType.DateTime },
                    { "@OrderUpdatedDate", SqlDbType.DateTime },
                    { "@OrderCurrencyCode", SqlDbType.NVarChar },
                    { "@OrderExchangeRate", SqlDbType.Decimal },
                    { "@OrderExchangeRateDate", SqlDbType.DateTime },
                    { "@OrderExchangeRateDealNumber", SqlDbType.NVarChar },
                    { "@OrderExchangeRateLocked", SqlDbType.Bit },
                    { "@OrderPOReceiveConfirmed", SqlDbType.Bit },
                    { "@OrderProcessed", SqlDbType.Bit },
                    { "@OrderProcessedDate", SqlDbType.DateTime },
                    { "@OrderEmailed", SqlDbType.Bit },
                    { "@OrderASNNumber", SqlDbType.NVarChar },
                    { "@IncotermID", SqlDbType.Int },
                    { "@OrderEmailNotified", SqlDbType.Bit },
                    { "@OrderEmailNotifiedDate", SqlDbType.DateTime },
                    { "@OrderApplyFreight", SqlDbType.Bit },
                    { "@OrderBuyerCode", SqlDbType.NVarChar },
                    { "@OrderSupplierCode", SqlDbType.NVarChar },
                    { "@OrderShipToDCCode", SqlDbType.NVarChar },
                    { "@OrderVersionNo", SqlDbType.NVarChar },
                    { "@OrderDeliveryDate", SqlDbType.DateTime },
                    { "@OrderLockMachine", SqlDbType.NVarChar },
                    { "@OrderLockBy", SqlDbType.NVarChar },
                    { "@PaymentTermID", SqlDbType.Int },
                    { "@OrderCreditDays", SqlDbType.NVarChar },
                    { "@OrderPickSlipPrinted", SqlDbType.Bit },
                    { "@OrderPickSlipPrintedDate", SqlDbType.DateTime },
                    { "@OrderExcludeReport", SqlDbType.Bit },
                    { "@OrderPriceReset", SqlDbType.Bit },
                    { "@OrderPriceResetDate", SqlDbType.DateTime },
                    { "@ExternalOrderID", SqlDbType.NVarChar },
                    { "@OrderConfirmationSMS", SqlDbType.Bit },
                    { "@OrderConfirmationSMSDate", SqlDbType.DateTime },
                    { "@OrderExportedBC", SqlDbType.Bit },
                    { "@OrderExportedBCDate", SqlDbType.DateTime },
                    { "@OrderManualDiscount", SqlDbType.Decimal },
                    { "@OrderTypeID", SqlDbType.Int },
                    { "@LinkedOrderID", SqlDbType.BigInt },
                    { "@PickUpLocation", SqlDbType.NVarChar },
                    { "@FuelLevyApplied", SqlDbType.Bit },
                    { "@ExportedSyrelix", SqlDbType.Bit },
                    { "@ExportedSyrelixDate", SqlDbType.DateTime2 },
                    { "@SyrelixOrderLocked", SqlDbType.Bit }
                }
            };
        }
        protected static SqlCommand CreateDelete(SqlConnection conn, SqlTransaction trans)
        {
            // @OrderID needs a value before execution. With 42 assigned, ExecuteNonQuery returns
            // the number of rows removed, and it returns 0 without raising an error when no order
            // has ID 42. A value given as DBNull.Value compares as NULL in the WHERE clause under
            // the default ANSI_NULLS setting. It then matches nothing and deletes 0 rows. The
            // parameter is Int, so a value outside that range, such as a long above 2,147,483,647,
            // fails when the command runs instead of being truncated.
            return new SqlCommand(@"DELETE FROM [Orders]
WHERE [OrderID] = @OrderID", conn, trans)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@OrderID", SqlDbType.Int }
                }
            };
        }
    }



}
