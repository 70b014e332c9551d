/*
 * Lets callers run the same editing code at design time and at run time: design mode is on only
 * when the root component has a site, whose container is taken as the designer host. At design
 * time, edits are wrapped in component change notifications or in a designer transaction;
 * otherwise the supplied action runs directly with a null property or transaction.
 */
using System;
namespace GrapeCity.QuaveRen
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using GrapeCity.QuaveRen.Design;
    using GrapeCity.QuaveRen.Drawing;

    internal sealed class DesignTimeHelper
    {
        private readonly bool _designTime;
        private bool _initializing;
        private readonly IDesignerHost _host;
        private readonly IComponentChangeService _componentChangeService;
        private IInheritanceService _inheritanceService;
        public DesignTimeHelper(IComponent rootComponent)
        {
            if (rootComponent == null)
            {
                throw new ArgumentNullException(nameof(rootComponent));
            }
            var site = rootComponent.Site;
            if (site == null)
            {
                return;
            }
            _designTime = true;
            // Throws InvalidCastException if the site's container is not an IDesignerHost.
            _host = (IDesignerHost)site.Container;
            _componentChangeService = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
        }
        public bool IsDesignTime => _designTime;
        public IDesignerHost Host => _host;
        private IInheritanceService InheritanceService
        {
            // Looked up lazily and cached; if the host has no such service the result stays null
            // and the lookup repeats on each access, and outside design time no lookup is made.
            get { return this._designTime && _inheritanceService == null ? _inheritanceService = _host.GetService(typeof(IInheritanceService)) as IInheritanceService : _inheritanceService; }
        }
        public bool IsInherited(IComponent component)
        {
            return _designTime && IsInheritedImpl(component);
        }
        private bool IsInheritedImpl(IComponent component)
        {
            return InheritanceService != null &&
                InheritanceService.GetInheritanceAttribute(component).InheritanceLevel !=
                InheritanceLevel.NotInherited;
        }
        public void DestroyComponent(IComponent component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            if (_designTime)
            {
                _host.DestroyComponent(component);
            }
        }

        public void UpdateCollection(object component, string propertyName, Action<PropertyDescriptor> action)
        {
            // The property is resolved even at run time, though only the design-time path passes
            // it on; an unknown name yields null.
            PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName];
            if (!_designTime)
            {
                action(null);
                return;
            }
            // The changing and changed notifications bracket the action; if the action throws,
            // OnComponentChanged is not raised.
            _componentChangeService.OnComponentChanging(component, property);
            action(property);
            _componentChangeService.OnComponentChanged(component, property, null, null);
        }

        public void DoTransaction(string transactionName, Action<DesignerTransaction> action)
        {
            if (!_designTime)
            {
                action(null);
                return;
            }
            using (var tran = _host.CreateTransaction(transactionName))
            {
                action(tran);
                // If the action throws, Commit is skipped and disposing the uncommitted
                // transaction cancels it.
                tran.Commit();
            }
        }

        /// <summary>
        /// Split form of UpdateCollection for edits that span several calls; each call must be
        /// paired with EndUpdateCollection for the same component and property.
        /// </summary>
        public void BeginUpdateCollection(object component, string propertyName)
        {
            if (_designTime)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName];
                _componentChangeService.OnComponentChanging(component, property);
            }
        }

        public void EndUpdateCollection(object component, string propertyName)
        {
            if (_designTime)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName];
                _componentChangeService.OnComponentChanged(component, property, null, null);
            }
        }
    }
}
