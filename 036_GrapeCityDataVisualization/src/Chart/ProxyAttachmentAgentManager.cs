/*
 * Wraps an AttachmentAgentManager for one proxy object. Construction registers the proxy with
 * every non-null agent the manager lists, and queries are then forwarded to the wrapped manager.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class ProxyAttachmentAgentManager : IAttachmentAgentManager
    {
        private readonly AttachmentAgentManager _attachmentAgentManager;

        public ProxyAttachmentAgentManager(AttachmentAgentManager attachmentAgentManager, IQueryInterface proxy)
        {
            _attachmentAgentManager = attachmentAgentManager;
            // A null proxy skips registration, and the wrapper only forwards queries.
            if (null != proxy)
            {
                var agents = this._attachmentAgentManager._attachmentAgents();
                foreach (var agent in agents)
                {
                    if (null != agent)
                    {
                        agent._addProxy(proxy);
                    }
                }
            }
        }

        public IAttachmentAgent _queryAttachmentAgent(string type, IQueryInterface obj)
        {
            if (_attachmentAgentManager != null)
            {
                // Without a manager, every query returns null rather than throwing.
                return _attachmentAgentManager._queryAttachmentAgent(type, obj);
            }

            return null;
        }
    }
}
