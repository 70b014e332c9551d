using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// DesignTimeHelepr simplifies communication with the host container and provides type independent
    /// implementation of some common useful code patterns such as GUI updates or entire transactions.
    /// **The intention is to isolate as much design time stuff from the elements as possible.**
    /// </summary>
    internal sealed class DesignTimeHelper
    {
        private readonly bool _designTime;
        private bool _initializing;
        private readonly IDesignerHost _host;
        private readonly IComponentChangeService _componentChangeService;
        private IInheritanceService _inheritanceService;

        /// <summary>
        /// Creates new DesignTimeHelper for given element.
        /// </summary>
        /// <param name="rootComponent">element</param>
        public DesignTimeHelper(IComponent rootComponent)
        {
            if (rootComponent == null)
                throw new ArgumentNullException(nameof(rootComponent));
            // A sited component means a designer host owns it; with no site every member below
            // falls back to plain runtime behaviour.
            var site = rootComponent.Site;
            if (site != null)
            {
                _designTime = true;
                // The container is cast directly, so a site whose container is not an
                // IDesignerHost throws here.
                _host = (IDesignerHost)site.Container;
                _componentChangeService = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
            }
        }

        /// <summary>
        /// True if we are at design time
        /// </summary>
        public bool IsDesignTime => _designTime;


        /// <summary>
        /// Returns current host
        /// </summary>
        public IDesignerHost Host => _host;

        /// <summary>
        /// Looked up lazily and cached once found; a null result is fetched again on the next call.
        /// </summary>
        private IInheritanceService InheritanceService
        {
            get
            {
                if (_designTime &&_inheritanceService == null)
                    _inheritanceService = _host.GetService(typeof(IInheritanceService)) as IInheritanceService;
                return _inheritanceService;
            }
        }

        /// <summary>
        /// Determines if the component is inherited from its base class
        /// </summary>
        /// <param name="component">Component</param>
        /// <returns>if the component is inherited from its base class</returns>
        public bool IsInherited(IComponent component)
        {
            if (_designTime)
                return IsInheritedImpl(component);
            return false;
        }

        /// <summary>
        /// Destroys the component - this also implies removing the component from the report
        /// </summary>
        /// <param name="component"></param>
        public void DestroyComponent(IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException(nameof(component));
            if (_designTime)
                _host.DestroyComponent(component);
        }

        /// <summary>
        /// Outside design time the action gets a null descriptor and no change notifications are
        /// raised.
        /// </summary>
        public void UpdateCollection(object component, string propertyName, Action<PropertyDescriptor> action)
        {
            var collectionProperty = TypeDescriptor.GetProperties(component)[propertyName];
            if (!_designTime)
            {
                action(null);
                return;
            }
            // see DevEx advice on proper component and GUI update. This sequence is needed in order 
            // to manipulate the collection with PropertyGrid at design time and have it to update itself correctly
            _componentChangeService.OnComponentChanging(component, collectionProperty);
            action(collectionProperty);
            _componentChangeService.OnComponentChanged(component, collectionProperty, null, null);
        }

        /// <summary>
        /// At design time the action runs inside one host transaction, committed only if it returns
        /// without throwing; otherwise the action receives null.
        /// </summary>
        public void DoTransaction(string transactionName, Action<DesignerTransaction> action)
        {
            if (!_designTime)
            {
                action(null);
                return;
            }
            using (DesignerTransaction trans = _host.CreateTransaction(transactionName))
            {
                action(trans);
                trans.Commit();
            }
        }

        /// <summary>
        /// Must be paired with EndUpdateCollection for the same component and property so that
        /// Changing and Changed notifications match.
        /// </summary>
        public void BeginUpdateCollection(object component, string propertyName)
        {
            if (_designTime)
            {
                var collectionProperty = TypeDescriptor.GetProperties(component)[propertyName];
                _componentChangeService.OnComponentChanging(component, collectionProperty);
            }
        }

        public void EndUpdateCollection(object component, string propertyName)
        {
            if (_designTime)
            {
                var collectionProperty = TypeDescriptor.GetProperties(component)[propertyName];
                _componentChangeService.OnComponentChanged(component, collectionProperty, null, null);
            }
        }

        private bool IsInheritedImpl(IComponent component)
        {
            if (InheritanceService != null)
            {
                var level = InheritanceService.GetInheritanceAttribute(component).InheritanceLevel;
                // Any inheritance level other than NotInherited counts as inherited.
                return level != InheritanceLevel.NotInherited;
            }

            return false;
        }
    }
}
