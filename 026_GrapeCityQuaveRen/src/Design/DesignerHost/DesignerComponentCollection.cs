/*
 * Keeps a flat list of the components sited in a designer host. The constructor copies the
 * component of every site in the host's Sites map, and Add, Remove and Clear change only that
 * list. The name indexer reads the host's map directly instead of the list.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	internal class DesignerComponentCollection : ComponentCollection
	{
		private readonly DesignerHost _host;

		internal DesignerComponentCollection(DesignerHost host)
			: base(new IComponent[0])
		{
			if (host == null)
				throw new ArgumentNullException("host");

			_host = host;
			if (_host.Sites != null)
			{
				var components = _host.Sites.Values.Cast<ISite>().Select(site => site.Component);
				InnerList.AddRange(components.ToList());
			}
		}

		public override IComponent this[string name]
		{
			get
			{
				// A null or empty name maps to the host's root component rather than to a site
				// lookup.
				if (string.IsNullOrEmpty(name))
					return _host.RootComponent;
				// A missing name yields null.
				ISite site;
				return _host.Sites.TryGetValue(name, out site) ? site.Component : null;
			}
		}

		internal void Add(ISite site)
		{
			InnerList.Add(site.Component);
		}

		internal void Clear()
		{
			InnerList.Clear();
		}

		internal void Remove(ISite site)
		{
			InnerList.Remove(site.Component);
		}
	}
}
