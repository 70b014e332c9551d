/*
 * Binds a sales invoice line reply to ISalesInvoiceLineResponse and keeps only the line number as
 * a long.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToSalesInvoiceLineResponse : ISalesInvoiceLineResponse
    {
        #region Members

        private long _LineNumber;

        #endregion

        #region Consructors

        public DraraToSalesInvoiceLineResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Maps Line_No with an underscore, whereas RenvariaSalesInvoiceLineResponse reads LineNo
        /// for the same property.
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
