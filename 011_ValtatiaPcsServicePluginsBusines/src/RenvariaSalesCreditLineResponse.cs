/*
 * Reads the line number of a sales credit line from JSON, where the key LineNo fills LineNumber;
 * the empty constructor sets nothing, so LineNumber stays 0 until it is set.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesCreditLineResponse : ISalesCreditLineResponse
    {
        #region Private Variables
        private long _LineNumber;
        #endregion

        #region Properties
        [JsonPropertyName("LineNo")]
        public long LineNumber
        {
            get { return _LineNumber; }
            set { _LineNumber = value; }
        }

        #endregion

        #region Constructor

        public RenvariaSalesCreditLineResponse()
        {
            
        }

        #endregion
    }
}
