using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using DesignerHost = GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal class DesignerComponentCollection : ComponentCollection
	{
		private readonly DesignerHost _host;

		/// <summary>
		/// The collection starts empty and is filled from the host's sites, so its contents match
		/// the components sited at the time it is created.
		/// </summary>
		internal DesignerComponentCollection(DesignerHost host) : base(new IComponent[0])
		{
			_host = host;
			if (_host.Sites != null)
			{
				foreach (ISite site in _host.Sites.Values)
				{
					InnerList.Add(site.Component);
				}
			}
		}

		public override IComponent this[string name]
		{
			get
			{
				if (name == null)
				{
					// Return null if no name is provided.
					return null;
				}
				// By convention, an empty name refers to the root component even if it has no site
				// entry.
				if (string.Empty.Equals(name))
					// Return the root component if the name is empty.
				{
					return _host.RootComponent;
				}

				// Sites is dereferenced here without a null check, unlike in the constructor.
				if (_host.Sites.Count == 0)
				{
					return null;
				}

				// If nothing else, look through the sites to see what we can find. 
				//
				_host.Sites.TryGetValue(name, out var site);
				if (site != null)
				{
					return site.Component;
				}

				return null;
			}
		}

		/// <summary>
		/// Add and Remove must be called as sites change so the list stays in step with the host's
		/// site table.
		/// </summary>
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
