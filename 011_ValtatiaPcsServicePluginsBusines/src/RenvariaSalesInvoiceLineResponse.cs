/*
 * Binds a sales invoice line reply to ISalesInvoiceLineResponse and keeps only the line number as
 * a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesInvoiceLineResponse : ISalesInvoiceLineResponse
    {
        #region Members

        private long _LineNumber;

        #endregion

        #region Consructors

        public RenvariaSalesInvoiceLineResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads LineNo, not the Line_No key used by DraraToSalesInvoiceLineResponse.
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
