/*
 * Builds the ADO.NET commands that read and write the [Orders] table, with one static factory per
 * operation: count, select, insert, update and delete. Each factory takes a connection and an
 * optional transaction, applies the class-wide SQLTIMEOUT and returns a command that has not been
 * run, so running and disposing it is up to the caller. The count and select builders put their
 * SQL together from filter clauses and parameters the caller supplies. The insert, update and
 * delete builders declare typed parameters with no values, so one command can be filled and run
 * once per row. The select, insert and update statements name the same order columns, and
 * [OrderID] is only read or matched, never written.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.ComponentModel;
    using Microsoft.VisualBasic.CompilerServices;

    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        #region Static Methods

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The CRLF breaks are only whitespace to SQL Server and don't change what the
            // statement means. Every part appended below starts with one, which keeps it apart
            // from the text before it.
            string strCommand = "SELECT COUNT(*)" + "\r\n" +
                            "FROM [Orders]";
            // Each clause gets its own parentheses and the clauses are joined with AND, so an OR
            // inside one clause can't bind across the others. For example, {"[CompanyID] =
            // @CompanyID", "[OrderInactive] = 0 OR [OrderInactive] IS NULL"} becomes WHERE
            // ([CompanyID] = @CompanyID) AND ([OrderInactive] = 0 OR [OrderInactive] IS NULL). A
            // null array and an empty array both leave out the WHERE entirely.
            if (astrWhere != null && astrWhere.Length > 0)
                strCommand += "\r\n" + "WHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            // Passing the transaction here ties the command to it. When the connection has an open
            // transaction, SqlClient requires the command's Transaction to be that same one. Null
            // is accepted when no transaction is open.
            SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction);
            // CommandTimeout is counted in seconds, and a value of 0 would mean the command waits
            // with no limit.
            scCommand.CommandTimeout = SQLTIMEOUT;
            // The caller's SqlParameter objects go into the collection as they are. A parameter
            // can belong to only one command's collection at a time. Handing the same array first
            // to CreateCount and then to CreateSelect therefore raises an ArgumentException,
            // unless the first command's Parameters are cleared before the second call.
            if (aspParams != null && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            // ExecuteScalar on the returned command gives the count as a single int.
            return scCommand;
        }

        /// <summary>
        /// This overload adds no row limit. It passes -1, which the overload below reads as "no TOP
        /// clause".
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds a select of the full order row. An intLimit below zero returns every matching
        /// row; zero or more adds TOP (n), so 0 returns no rows and 25 returns at most 25. Filters
        /// and parameters follow the same rules as CreateCount. Sort entries are raw ORDER BY terms
        /// such as "[OrderedDate] DESC".
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strCommand;
            // For example, intLimit 25 gives "SELECT TOP (25) " before the column list, and -1
            // leaves plain "SELECT ". TOP with the number in parentheses is valid for a literal as
            // well as an expression.
            if (intLimit < 0)
                strCommand = "SELECT ";
            else
                strCommand = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            // Naming the columns one by one, instead of using *, fixes each column's ordinal in a
            // reader over the result to this order. Code that reads fields by position depends on
            // it. The list holds [OrderID] followed by the same columns that CreateInsert and
            // CreateUpdate write.
            strCommand += "[OrderID], [EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation]" + "\r\n" +
                            "FROM [Orders]";
            // This is the same parenthesised AND join as in CreateCount, so one clause list
            // filters both commands the same way.
            if (astrWhere != null && astrWhere.Length > 0)
                strCommand += "\r\n" + "WHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            // Sort terms are joined with commas in the order given, so the first term is the main
            // sort and later ones only break ties. With no sort terms, SQL Server guarantees no
            // row order. Combined with a TOP limit, which rows are returned is then not defined
            // either.
            if (astrSort != null && astrSort.Length > 0)
                strCommand += "\r\n" + "ORDER BY " + string.Join(", ", astrSort);
            SqlCommand scCommand = new SqlCommand(strCommand, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // As in CreateCount, the caller's parameter objects are attached directly and can't
            // belong to another command at the same time.
            if (aspParams != null && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            // ExecuteReader on this command returns rows whose fields follow the column order
            // above.
            return scCommand;
        }

        /// <summary>
        /// Builds a reusable insert for one order row that returns the new [OrderID]. [OrderID] is
        /// left out of the column list and read back from the inserted row. Every other column
        /// takes its value from the parameter of the same name.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The batch runs three statements. It declares a one-column table variable, inserts
            // the row while the OUTPUT clause copies the inserted [OrderID] into that variable,
            // and then selects it. The result set is a single row holding the new key, so
            // ExecuteScalar returns it. Sending OUTPUT into a table variable, rather than straight
            // to the client, keeps the insert valid if [Orders] has enabled triggers; SQL Server
            // rejects an OUTPUT clause without INTO on such a table.
            string strInsert = "DECLARE @Output TABLE([OrderID] INT);" + "\r\n" +
                          "INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation])" + "\r\n" +
                          "OUTPUT INSERTED.[OrderID] INTO @Output" + "\r\n" +
                          "VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderAccountID, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrdersLocationID, @OrderPrinted, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID, @OrderFreshCarton, @OrderFrozenCarton, @OrderPalletCount, @OrderIsFromStore, @OrderCreatedSource, @OrderIsSync, @OrderExportedProDoc, @OrderExportedDateProDoc, @OrderExportedSalesForce, @OrderExportedDateSalesForce, @OrderFirstPrintedDateTime, @SalesForceOrderSFID, @IsGroupInvoicing, @OrderMYOBInv, @OrderRemoteID, @OrderCompanyDiscount, @OrderPrintedDate, @OrderWeightPicked, @OrderPurchaseOrderNo, @OrderConNoteNo, @OrderPOAUploaded, @OrderASNUploaded, @OrderEmailedDate, @OrderUpdatedDate, @OrderCurrencyCode, @OrderExchangeRate, @OrderExchangeRateDate, @OrderExchangeRateDealNumber, @OrderExchangeRateLocked, @OrderPOReceiveConfirmed, @OrderProcessed, @OrderProcessedDate, @OrderEmailed, @OrderASNNumber, @IncotermID, @OrderEmailNotified, @OrderEmailNotifiedDate, @OrderApplyFreight, @OrderBuyerCode, @OrderSupplierCode, @OrderShipToDCCode, @OrderVersionNo, @OrderDeliveryDate, @OrderLockMachine, @OrderLockBy, @PaymentTermID, @OrderCreditDays, @OrderPickSlipPrinted, @OrderPickSlipPrintedDate, @OrderExcludeReport, @OrderPriceReset, @OrderPriceResetDate, @ExternalOrderID, @OrderConfirmationSMS, @OrderConfirmationSMSDate, @OrderExportedBC, @OrderExportedBCDate, @OrderManualDiscount, @OrderTypeID, @LinkedOrderID, @PickUpLocation);" + "\r\n" +
                          "SELECT * FROM @Output";
            // Each parameter is declared with only a name and a SqlDbType, and no value. Before
            // every run the caller must give each one a Value, using DBNull.Value for a database
            // NULL, because a parameter left at null is reported as not supplied. SqlClient binds
            // parameters by name, so this list needn't follow the VALUES order, but every @name
            // used there must be present. NVarChar entries have no declared size and Decimal
            // entries no precision or scale, so SqlClient derives these from each value when the
            // command runs.
            SqlCommand scInsert = new SqlCommand(strInsert, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters =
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
            } };
            // The command keeps its parameter objects, so a caller inserting several orders can
            // set new values and run it again on the same connection and transaction, getting one
            // new [OrderID] back per run.
            return scInsert;
        }

        /// <summary>
        /// Builds a reusable update that rewrites every stored column of one order, matched by
        /// [OrderID]. Nothing is written selectively. A column the caller did not mean to change
        /// still receives its parameter's value, so every parameter must hold the row's current
        /// data for the columns that should stay as they are.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The WHERE matches one [OrderID]. If no row has that id, the statement changes zero
            // rows and raises no error, so a return of 0 from ExecuteNonQuery is the only sign
            // that the order was not found.
            string strUpdate = "UPDATE [Orders]" + "\r\n" +
                          "SET [EmployeeID] = @EmployeeID, [OrderedDate] = @OrderedDate, [OrderInstructions] = @OrderInstructions, [OrderPackaged] = @OrderPackaged, [OrderPickup] = @OrderPickup, [OrderCheckoutDate] = @OrderCheckoutDate, [OrderInactive] = @OrderInactive, [OrderNo] = @OrderNo, [OrderHalfPackaged] = @OrderHalfPackaged, [CompanyID] = @CompanyID, [OrderNote] = @OrderNote, [OrderDelivery] = @OrderDelivery, [OrderAccountID] = @OrderAccountID, [OrderReady] = @OrderReady, [OrderExported] = @OrderExported, [OrderHookCount] = @OrderHookCount, [OrderCartonCount] = @OrderCartonCount, [OrderSlip] = @OrderSlip, [OrderLockDateTime] = @OrderLockDateTime, [OrderLocked] = @OrderLocked, [OrderUploaded] = @OrderUploaded, [OrderUpdatePackedDate] = @OrderUpdatePackedDate, [OrderItemsOrdered] = @OrderItemsOrdered, [OrderItemsPicked] = @OrderItemsPicked, [OrderTotal] = @OrderTotal, [CreditInvoiceNum] = @CreditInvoiceNum, [CreditNote] = @CreditNote, [CreditReasonID] = @CreditReasonID, [SalesRepID] = @SalesRepID, [FreightCompanyID] = @FreightCompanyID, [OrderDiscount] = @OrderDiscount, [OrdersLocationID] = @OrdersLocationID, [OrderPrinted] = @OrderPrinted, [OrderExportedDate] = @OrderExportedDate, [OrderSource] = @OrderSource, [OrderTotalInc] = @OrderTotalInc, [OrderCreditID] = @OrderCreditID, [OrderFreshCarton] = @OrderFreshCarton, [OrderFrozenCarton] = @OrderFrozenCarton, [OrderPalletCount] = @OrderPalletCount, [OrderIsFromStore] = @OrderIsFromStore, [OrderCreatedSource] = @OrderCreatedSource, [OrderIsSync] = @OrderIsSync, [OrderExportedProDoc] = @OrderExportedProDoc, [OrderExportedDateProDoc] = @OrderExportedDateProDoc, [OrderExportedSalesForce] = @OrderExportedSalesForce, [OrderExportedDateSalesForce] = @OrderExportedDateSalesForce, [OrderFirstPrintedDateTime] = @OrderFirstPrintedDateTime, [SalesForceOrderSFID] = @SalesForceOrderSFID, [IsGroupInvoicing] = @IsGroupInvoicing, [OrderMYOBInv] = @OrderMYOBInv, [OrderRemoteID] = @OrderRemoteID, [OrderCompanyDiscount] = @OrderCompanyDiscount, [OrderPrintedDate] = @OrderPrintedDate, [OrderWeightPicked] = @OrderWeightPicked, [OrderPurchaseOrderNo] = @OrderPurchaseOrderNo, [OrderConNoteNo] = @OrderConNoteNo, [OrderPOAUploaded] = @OrderPOAUploaded, [OrderASNUploaded] = @OrderASNUploaded, [OrderEmailedDate] = @OrderEmailedDate, [OrderUpdatedDate] = @OrderUpdatedDate, [OrderCurrencyCode] = @OrderCurrencyCode, [OrderExchangeRate] = @OrderExchangeRate, [OrderExchangeRateDate] = @OrderExchangeRateDate, [OrderExchangeRateDealNumber] = @OrderExchangeRateDealNumber, [OrderExchangeRateLocked] = @OrderExchangeRateLocked, [OrderPOReceiveConfirmed] = @OrderPOReceiveConfirmed, [OrderProcessed] = @OrderProcessed, [OrderProcessedDate] = @OrderProcessedDate, [OrderEmailed] = @OrderEmailed, [OrderASNNumber] = @OrderASNNumber, [IncotermID] = @IncotermID, [OrderEmailNotified] = @OrderEmailNotified, [OrderEmailNotifiedDate] = @OrderEmailNotifiedDate, [OrderApplyFreight] = @OrderApplyFreight, [OrderBuyerCode] = @OrderBuyerCode, [OrderSupplierCode] = @OrderSupplierCode, [OrderShipToDCCode] = @OrderShipToDCCode, [OrderVersionNo] = @OrderVersionNo, [OrderDeliveryDate] = @OrderDeliveryDate, [OrderLockMachine] = @OrderLockMachine, [OrderLockBy] = @OrderLockBy, [PaymentTermID] = @PaymentTermID, [OrderCreditDays] = @OrderCreditDays, [OrderPickSlipPrinted] = @OrderPickSlipPrinted, [OrderPickSlipPrintedDate] = @OrderPickSlipPrintedDate, [OrderExcludeReport] = @OrderExcludeReport, [OrderPriceReset] = @OrderPriceReset, [OrderPriceResetDate] = @OrderPriceResetDate, [ExternalOrderID] = @ExternalOrderID, [OrderConfirmationSMS] = @OrderConfirmationSMS, [OrderConfirmationSMSDate] = @OrderConfirmationSMSDate, [OrderExportedBC] = @OrderExportedBC, [OrderExportedBCDate] = @OrderExportedBCDate, [OrderManualDiscount] = @OrderManualDiscount, [OrderTypeID] = @OrderTypeID, [LinkedOrderID] = @LinkedOrderID, [PickUpLocation] = @PickUpLocation" + "\r\n" +
                          "WHERE ([OrderID] = @OrderID)";
            // @OrderID comes first in the list, but SqlClient binds by name, so its position has
            // no effect. The other parameters repeat CreateInsert's names and types, so both
            // commands can be filled from the same row values. As with the insert, each one needs
            // a Value, DBNull.Value for NULL, before every run.
            SqlCommand scUpdate = new SqlCommand(strUpdate, scConnection, stTransaction)
            {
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
                { "@PickUpLocation", SqlDbType.NVarChar }
            } };
            // The caller sets @OrderID and all other parameters, runs the command with
            // ExecuteNonQuery, and may set new values and run it again for further orders before
            // disposing it.
            return scUpdate;
        }

        /// <summary>
        /// Builds a reusable delete of one order by its [OrderID]. The statement names only the
        /// [Orders] table.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The number of rows affected, returned by ExecuteNonQuery, tells the caller whether
            // anything was removed. An id with no matching row deletes nothing and raises no
            // error.
            string strDelete = "DELETE FROM [Orders]" + "\r\n" +
                          "WHERE [OrderID] = @OrderID";
            // As with the update, @OrderID has no value yet and must be set before each run. Under
            // the default ANSI_NULLS setting, = never matches NULL, so a DBNull.Value id deletes
            // no row.
            SqlCommand scDelete = new SqlCommand(strDelete, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
            {
                { "@OrderID", SqlDbType.Int }
            }
            };
            // Run inside the transaction that was passed in, the delete is undone if that
            // transaction is rolled back.
            return scDelete;
        }

        #endregion
    }
}
