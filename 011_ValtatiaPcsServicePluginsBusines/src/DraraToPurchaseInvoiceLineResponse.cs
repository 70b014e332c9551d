/*
 * Binds a purchase invoice line reply to IPurchaseOrderLineResponse and keeps only its line
 * number.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToPurchaseInvoiceLineResponse : IPurchaseOrderLineResponse
    {
        #region Members

        private long _LineNumber;

        #endregion

        #region Consructors

        public DraraToPurchaseInvoiceLineResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Maps the underscored Line_No key, while the Renvaria line types bind the same long
        /// property to LineNo instead.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("Line_No")]
        public long LineNumber
        {
            get
            {
                return _LineNumber;
            }
            set
            {
                _LineNumber = value;
            }
        }
        #endregion
    }
}
