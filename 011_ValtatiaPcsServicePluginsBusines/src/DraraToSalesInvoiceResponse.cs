/*
 * Binds a sales invoice reply to ISalesInvoiceResponse and keeps only the document number.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToSalesInvoiceResponse : ISalesInvoiceResponse
    {
        #region Members

        private string _No;

        #endregion


        #region Consructors

        public DraraToSalesInvoiceResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Pins the JSON key to No, so renaming the property or setting a naming policy leaves the
        /// bound key unchanged.
        /// </summary>
        [JsonPropertyName("No")]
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
