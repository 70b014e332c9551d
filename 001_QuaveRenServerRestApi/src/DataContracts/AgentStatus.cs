/*
 * Holds one flag telling whether an agent is activated.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class AgentStatus
    {
        #region Public Properties

        public bool Activated { get; set; }

        #endregion
    }
}
