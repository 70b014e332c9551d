/*
 * Provides a site for a component held inside a property of another component, so design-time
 * services and naming resolve through the owner's site. The parent site is fetched through a
 * delegate on each access, so a site given to the owner after construction is still used. Service
 * lookups ask the component itself first and fall back to the parent site.
 */
using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using ArgumentNullException = System.ArgumentNullException;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class ItemSite : ISite, IServiceProvider
    {
        private readonly Func<ISite> _getParentSite;
        private string _propertyName;

        public PropertyDescriptor Property { get; private set; }

        /// <summary>
        /// Captures owner rather than owner.Site, so the parent site is read only when needed.
        /// </summary>
        public ItemSite(IComponent owner, IComponent component, string propertyName): this(() => owner.Site, component, propertyName)
        {
        }

        public ItemSite(IComponent owner, IComponent component, PropertyDescriptor property) : this(() => owner.Site, component, property.Name)
        {
            Property = property;
        }

        public ItemSite(Func<ISite> getParentSite, IComponent component, string propertyName)
        {
            if (getParentSite == null)
            {
                throw new ArgumentNullException(nameof(getParentSite));
            }

            _getParentSite = getParentSite;
            _propertyName = propertyName;
            Component = component;
        }

        /// <summary>
        /// A non-null service from the component wins. The parent site is asked only when the
        /// component is not a service provider or returns null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return (Component as IServiceProvider)
                       .IfNotNull(x => (object)x.GetService(serviceType))
                   ??
                   _getParentSite().IfNotNull(x => (object)x.GetService(serviceType));
        }

        public IComponent Component { get; private set; }

        /// <summary>
        /// Resolved through GetService on each read, so it follows the component-then-parent lookup
        /// order.
        /// </summary>
        public IContainer Container => GetService(typeof(IContainer)) as IContainer;

        public bool DesignMode
        {
            get { return _getParentSite().IfNotNull(x => x.DesignMode); }
        }

        public string Name
        {
            get
            {
                // Joins the parent and property names with a dot, so parent "table1" and property
                // "Border" give "table1.Border". If either part is null or empty, the other is
                // returned alone.
                var parentName = _getParentSite().IfNotNull(x => x.Name);
                return string.IsNullOrEmpty(parentName)
                    ? _propertyName
                    : (string.IsNullOrEmpty(_propertyName)
                        ? parentName
                        : parentName + '.' + _propertyName);
            }

            // Replaces only the property part; the parent prefix is still added on read.
            set { _propertyName = value; }
        }
    }
}
