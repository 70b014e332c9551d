/*
 * Gathers a sales invoice header together with its line results and a FluentResults Result
 * recording how those lines went. The constructor sets that Result to success, so a caller only
 * needs to replace it when a line fails. The line list starts null and must be assigned before it
 * is read or enumerated.
 */
using FluentResults;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesInvoiceRequest
    {
        #region Private Variables

        private string _InvoiceNumber;
        private string _OrderNumber;
        private string _SellToCustomerNo;
        private string _YourReference;
        /// <summary>
        /// Both dates are plain strings, so nothing here parses or checks their format; whatever
        /// text the caller supplies is passed on unchanged.
        /// </summary>
        private string _DocumentDate;
        private string _PostingDate;
        private List<SyncSalesInvoiceLineResult> _SalesInvoiceLines = null;
        private Result _LineResult;
        #endregion

        #region Properties

        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }

        public string OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }
        public string SellToCustomerNo
        {
            get { return _SellToCustomerNo; }
            set { _SellToCustomerNo = value; }
        }

        public string YourReference
        {
            get { return _YourReference; }
            set { _YourReference = value; }
        }

        public string DocumentDate
        {
            get { return _DocumentDate; }
            set { _DocumentDate = value; }
        }

        public string PostingDate
        {
            get { return _PostingDate; }
            set { _PostingDate = value; }
        }

        public List<SyncSalesInvoiceLineResult> SalesInvoiceLines
        {
            get
            {
                return _SalesInvoiceLines;
            }

            set
            {
                _SalesInvoiceLines = value;
            }
        }

        public Result LineResult
        {
            get { return _LineResult; }
            set { _LineResult = value; }
        }

        #endregion

        #region Constructor

        public CreateSalesInvoiceRequest()
        {
            // Starting from Result.Ok() means LineResult is never null on a fresh instance.
            LineResult = Result.Ok();
        }

        #endregion
    }
}
