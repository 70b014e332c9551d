/*
 * Defines the base for attachment agents, which answer interface lookups for an object by asking
 * their registered proxies first and the object itself last. Subclasses give a type key, may
 * narrow which objects they accept through _filter, and react when an overlay item view is
 * attached.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class AttachmentAgent : IAttachmentAgent
	{
		private List<IQueryInterface> _proxies;

		public AttachmentAgent()
		{
			this._proxies = new List<IQueryInterface>();
		}

		/// <summary>
		/// Type key that AttachmentAgentManager compares against the requested type when picking an
		/// agent.
		/// </summary>
		public abstract string _type();
		
		public virtual bool _filter(IQueryInterface obj)
		{ 
			return true; 
		}
				
		public IQueryInterface _queryInterface(IQueryInterface obj, string name)
		{
			// Proxies are asked in list order and the first non-null answer wins; when none
			// answers, obj itself is asked, so obj must then be non-null.
			foreach (var proxy in this._proxies)
			{
				var result = proxy.queryInterface(name);
				if (result != null)
				{
					return result;
				}
			}
			return obj.queryInterface(name);
		}
		
		public void _addProxy(IQueryInterface proxy)
		{
			// unshift puts the newest proxy at the front, so it is consulted before older ones.
			this._proxies.unshift(proxy);
		}
		
		public void _clearAllProxy()
		{
			this._proxies = new List<IQueryInterface>();
		}
		
		public abstract void _onAttached(IOverlayItemView overlayItemView);
	}
}
