/*
 * Holds a retail receiving header as a plain data object for System.Text.Json, mapping two
 * properties to underscore-named JSON keys while keeping its line list out of the JSON.
 */
namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;

    public class RetailReceivingHeader
    {
        private string _No;
        private string _ReferenceNumber;
        private string _LocationCode;
        /// <summary>
        /// Stays null until assigned, because the empty constructor creates no list.
        /// </summary>
        private List<RetailReceivingLine> _RetailReceivingLines;

        public RetailReceivingHeader()
        {
        }

        public string No
        {
            get { return _No; }
            set { _No = value; }
        }

        [JsonPropertyName("Reference_No")]
        public string ReferenceNumber
        {
            get { return _ReferenceNumber; }
            set { _ReferenceNumber = value; }
        }

        [JsonPropertyName("Location_Code")]
        public string LocationCode
        {
            get { return _LocationCode; }
            set { _LocationCode = value; }
        }

        /// <summary>
        /// Skipped when writing and reading JSON, so a deserialized header leaves this null until
        /// it is set separately.
        /// </summary>
        [JsonIgnore]
        public List<RetailReceivingLine> RetailReceivingLines
        {
            get { return _RetailReceivingLines; }
            set { _RetailReceivingLines = value; }
        }
    }
}
