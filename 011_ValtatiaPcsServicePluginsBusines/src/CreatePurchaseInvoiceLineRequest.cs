/*
 * Carries one purchase invoice line as plain properties over private fields. The only logic is the
 * constructor, which presets the line type, so a caller that sets DocumentNo, LineNo, No, Quantity
 * and the price gets an item line without naming it.
 */
using FluentResults;
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreatePurchaseInvoiceLineRequest
    {
        public string DocumentNo
        {
            get { return _DocumentNo; }
            set { _DocumentNo = value; }
        }
        public long LineNo
        {
            get { return _LineNo; }
            set { _LineNo = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        public string No
        {
            get { return _No; }
            set { _No = value; }
        }
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        public string UnitOfMeasureCode
        {
            get { return _UnitOfMeasureCode; }
            set { _UnitOfMeasureCode = value; }
        }
        /// <summary>
        /// Held as double, unlike the decimal Quantity, so moving a value between the two needs an
        /// explicit cast.
        /// </summary>
        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        /// <summary>
        /// Type starts as "Item", and any value set later replaces it.
        /// </summary>
        public CreatePurchaseInvoiceLineRequest()
        {
            Type = "Item";
        }

        private string _DocumentNo;
        private long _LineNo;
        private string _Type;
        private string _No;
        private decimal _Quantity;
        private string _UnitOfMeasureCode;
        private double _UnitPrice;
    }
}
