/*
 * Site for a component nested under a property of another component, deferring to a parent site
 * that is fetched afresh on each use. Services are looked up on the component first, then on the
 * parent site, and the name joins the parent's name with the property name.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ItemSite: ISite
	{
		private readonly Func<ISite> _getParentSite;
		private string _propertyName;

		public PropertyDescriptor Property { get; private set; }

		public ItemSite(IComponent owner, IComponent component, string propertyName) : this(
			() => owner.Site, component, propertyName)
		{ }

		public ItemSite(IComponent owner, IComponent component, PropertyDescriptor property) : this(
			() => owner.Site, component, property.Name)
		{
			Property = property;
		}

		public ItemSite(Func<ISite> getParentSite, IComponent component, string propertyName)
		{
			if(getParentSite==null)
				throw new ArgumentNullException(nameof(getParentSite));
			_getParentSite = getParentSite;
			_propertyName = propertyName;
			Component = component;
		}

		public object GetService(Type serviceType)
		{
			// A component that provides services itself wins, and only a null result falls through
			// to the parent. With no parent site the result is null.
			object service = (Component as IServiceProvider)?.GetService(serviceType);
			if (service == null)
			{
				var site = _getParentSite();
				if (site == null)
					return null;
				service = site.GetService(serviceType);
			}
			return service;
		}
		public IComponent Component { get; private set; }
		public IContainer Container => GetService(typeof(IContainer)) as IContainer;
		public bool DesignMode => _getParentSite()?.DesignMode??false;
		public string Name
		{
			get
			{
				// For example, parent "table1" and property "Header" give "table1.Header". With no
				// parent name only the property name is returned, and setting Name replaces only
				// that property part.
				var result = _getParentSite()?.Name;
				if (!string.IsNullOrEmpty(result))
				{
					if (!string.IsNullOrEmpty(_propertyName))
					{
						return result + "." + _propertyName;
					}
					return result;
				}
				return _propertyName;
			}
			set { _propertyName = value; }
		}
	}
}
