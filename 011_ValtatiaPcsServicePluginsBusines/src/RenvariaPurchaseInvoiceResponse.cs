/*
 * Binds a purchase invoice reply to IPurchaseOrderResponse and keeps only the document number.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaPurchaseInvoiceResponse : IPurchaseOrderResponse
    {
        #region Members

        private string _No;

        #endregion


        #region Consructors

        public RenvariaPurchaseInvoiceResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Has no attribute, so under default System.Text.Json naming the key must be spelled
        /// exactly No.
        /// </summary>
        public string No
        {
            get
            {
                return _No;
            }
            set
            {
                _No = value;
            }
        }

        #endregion
    }
}
