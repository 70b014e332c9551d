/*
 * Binds a sales credit reply to ISalesCreditResponse and keeps only its document number.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesCreditResponse : ISalesCreditResponse
    {

        #region Members

        private string _No;

        #endregion


        #region Consructors

        public RenvariaSalesCreditResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// The explicit No key still holds if the property is renamed or a naming policy is set.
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
