/*
 * Binds a purchase invoice line reply to IPurchaseOrderLineResponse and keeps only the line number
 * as a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaPurchaseInvoiceLineResponse : IPurchaseOrderLineResponse
    {
        #region Members

        private long _LineNumber;

        #endregion

        #region Consructors

        public RenvariaPurchaseInvoiceLineResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads LineNo without an underscore, where DraraToPurchaseInvoiceLineResponse reads
        /// Line_No for the same property.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("LineNo")]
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
