/*
 * Holds a product's identifying number together with the values to update, as plain properties
 * over private fields with no constructor or validation. Unlike the line request classes, both
 * prices here are decimal. No JSON names are declared, so a serializer uses the property names as
 * written.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class PatchProductRequest
    {
        #region Private Variables

        private string _No;
        /// <summary>
        /// A bool that defaults to false, so a new instance reads as not blocked until it is set.
        /// </summary>
        private bool _Blocked;
        private string _Description;
        private string _BaseUnitOfMeasure;
        /// <summary>
        /// Stored as given; no length or check-digit validation happens here.
        /// </summary>
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;
        private string _GeneralProductPostingGroup;

        #endregion

        #region Properties

        public string No
        {
            get { return _No; }
            set { _No = value; }
        }

        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string BaseUnitOfMeasure
        {
            get { return _BaseUnitOfMeasure; }
            set { _BaseUnitOfMeasure = value; }
        }
        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }

        public decimal UnitCost
        {
            get { return _UnitCost; }
            set { _UnitCost = value; }
        }

        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
        
        public string GeneralProductPostingGroup
        {
            get { return _GeneralProductPostingGroup; }
            set { _GeneralProductPostingGroup = value; }
        }

        #endregion

    }
}
