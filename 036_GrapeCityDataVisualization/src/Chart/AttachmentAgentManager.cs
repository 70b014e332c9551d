/*
 * Holds a fixed set of attachment agents and returns the first one whose type key matches and
 * whose filter accepts the given object, or null when none qualifies.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public class AttachmentAgentManager : IAttachmentAgentManager
	{
		private readonly List<AttachmentAgent> _agents;

		public AttachmentAgentManager(params AttachmentAgent[] attachmentAgents)
		{
			this._agents = new List<AttachmentAgent>();
			this._agents.push(attachmentAgents);
		}

		public IAttachmentAgent _queryAttachmentAgent(string type, IQueryInterface obj)
		{
			// Agents are checked in construction order, so the first qualifying agent shadows
			// later ones with the same type.
			foreach (var agent in this._agents)
			{
				if (agent._type() == type)
				{
					if (agent._filter(obj))
					{
						return agent;
					}
				}
			}
			return null;
		}
		public List<AttachmentAgent> _attachmentAgents()
		{
			return this._agents;
		}
	}
}
