/*
 * Holds numbers System.Text.Json reads back from JSON for a sales invoice and one of its lines.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SalesInvoiceResponse
    {
        private string _No;

        public string No
        {
            set { _No = value;}
            get { return _No;}
        }
    }

    public class SalesInvoiceLineResponse
    {
        private long _LineNumber;

        /// <summary>
        /// Binds the JSON key "Line_No"; a value that is not an integer makes deserialization fail.
        /// </summary>
        [JsonPropertyName("Line_No")]
        public long LineNumber
        {
            set { _LineNumber = value;}
            get { return _LineNumber;}
        }
    }
}
