/*
 * Carries one sales credit line as plain properties over private fields, in the same shape as the
 * purchase invoice line. The constructor presets Type to "Item", so callers only fill in the
 * document, line number, item, quantity, unit and price.
 */
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesCreditLineRequest
    {
        public String DocumentNo
        {
            get { return _DocumentNo; }
            set { _DocumentNo = value; }
        }
        public long LineNo
        {
            get { return _LineNo; }
            set { _LineNo = value; }
        }

        public String Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        public String No
        {
            get { return _No; }
            set { _No = value; }
        }
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        public String UnitOfMeasureCode
        {
            get { return _UnitOfMeasureCode; }
            set { _UnitOfMeasureCode = value; }
        }
        /// <summary>
        /// UnitPrice is a double while Quantity is decimal, so arithmetic that combines them
        /// requires an explicit conversion.
        /// </summary>
        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        /// <summary>
        /// Any Type set after construction replaces the preset "Item".
        /// </summary>
        public CreateSalesCreditLineRequest()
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
