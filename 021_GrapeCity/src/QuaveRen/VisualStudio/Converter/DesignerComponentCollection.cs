using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Holds the components sited in a designer host.
	/// </summary>
	internal class DesignerComponentCollection : ComponentCollection
	{
		private readonly DesignerHost _host;
		/// <summary>
		/// DesignerComponentCollection Constructor
		/// </summary>
		internal DesignerComponentCollection(DesignerHost host) : base(new IComponent[0])
		{
			this._host = host;

			// build a minimal ComponentCollection
			if (host.Sites != null)
			{
				foreach (ISite site in host.Sites.Values)
				{
					this.InnerList.Add(site.Component);
				}
			}
		}

		/// <summary>
		/// Gets a component from the collection whose site name is the same
		/// as the specified name.
		/// </summary>
		public override IComponent this[string name]
		{
			get
			{
				if (name == null)
				{
					return null;
				}
				// An empty name maps to the root component, and a null name yields null.
				if (name.Length == 0)
				{
					return this._host.RootComponent;
				}

				if (this._host.Sites.Count == 0)
				{
					return null;
				}

				ISite site;
				// TryGetValue leaves site null for an unknown name, so the lookup returns null
				// instead of throwing.
				this._host.Sites.TryGetValue(name, out site);
				if (site != null)
				{
					return site.Component;
				}
				return null;
			}
		}

		// Adds the specified component to the Sited Components collection.
		internal void Add(ISite site)
		{
			this.InnerList.Add(site.Component);
		}

		// Removes all of the components from the Sited Components collection.
		internal void Clear()
		{
			this.InnerList.Clear();
		}

		// Removes the specified component from the Sited Components collection.
		internal void Remove(ISite site)
		{
			// Removal matches by component, so the site only supplies the component to remove.
			this.InnerList.Remove(site.Component);
		}
	}
}
