/*
 * Binds a purchase invoice reply to IPurchaseOrderResponse and keeps only its document number.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToPurchaseInvoiceResponse : IPurchaseOrderResponse
    {
        #region Members

        private string _No;

        #endregion


        #region Consructors

        public DraraToPurchaseInvoiceResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Carries no JsonPropertyName, so under default System.Text.Json naming it binds to a key
        /// spelled No.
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
