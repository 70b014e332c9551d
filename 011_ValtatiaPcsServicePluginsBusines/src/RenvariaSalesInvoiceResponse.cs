/*
 * Binds a sales invoice reply to ISalesInvoiceResponse and keeps only the document number.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesInvoiceResponse : ISalesInvoiceResponse
    {
        #region Members

        private string _No;

        #endregion


        #region Consructors

        public RenvariaSalesInvoiceResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Pins the key to No, so a property rename or a naming policy cannot change what it binds
        /// to.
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
