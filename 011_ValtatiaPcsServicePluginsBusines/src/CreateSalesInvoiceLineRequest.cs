/*
 * Holds one sales invoice line as plain get/set properties over private fields, with no
 * validation, so any value, including null strings or a zero quantity, is kept exactly as the
 * caller gives it.
 */
using System;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesInvoiceLineRequest
    {
        #region Private Variables

        private string _DocumentNo;
        private long _LineNo;
        private string _Type;
        private string _No;
        /// <summary>
        /// Quantity is decimal while UnitPrice below is double, so code that multiplies them needs
        /// an explicit conversion.
        /// </summary>
        private decimal _Quantity;
        private string _UnitOfMeasureCode;
        private double _UnitPrice;

        #endregion

        #region Properties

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

        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        #endregion

        #region Constructor

        public CreateSalesInvoiceLineRequest()
        {
            // Every new line starts with Type "Item"; the setter is public, so a caller may
            // replace it afterwards.
            Type = "Item";
        }

        #endregion

    }
}
