/*
 * Bundles a sales credit header, its line results and a FluentResults Result for those lines. The
 * dates are kept as strings, so no parsing or format check happens here and whatever text the
 * caller supplies is passed on unchanged. The constructor only sets LineResult; the other
 * properties stay null until assigned.
 */
using FluentResults;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesCreditRequest
    {
        public String OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value ; }
        }
        public String SellToCustomerNo
        {
            get { return _SellToCustomerNo; }
            set { _SellToCustomerNo = value; }
        }
        public String YourReference
        {
            get { return _YourReference; }
            set { _YourReference = value; }
        }
        public String DocumentDate
        {
            get { return _DocumentDate; }
            set { _DocumentDate = value; }
        }
        public String PostingDate
        {
            get { return _PostingDate; }
            set { _PostingDate = value; }
        }
        /// <summary>
        /// Null until a caller assigns a list, since the constructor does not create one.
        /// </summary>
        public List<SyncSalesCreditLinesResult> SalesCreditLines
        {
            get { return _SalesCreditLines; }
            set { _SalesCreditLines = value; }
        }
        public Result LineResult
        {
            get { return _LineResult; }
            set { _LineResult = value; }
        }
        /// <summary>
        /// LineResult begins as a successful Result with no errors, so failures must be recorded by
        /// replacing it.
        /// </summary>
        public CreateSalesCreditRequest()
        {
            LineResult = Result.Ok();
        }
        private string _OrderNumber;
        private string _SellToCustomerNo;
        private string _YourReference;
        private string _DocumentDate;
        private string _PostingDate;
        private List<SyncSalesCreditLinesResult> _SalesCreditLines;
        private Result _LineResult;
    }
}
