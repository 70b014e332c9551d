/*
 * Supplies an ITypeDescriptorContext to type editors launched from designer action controls. It
 * exposes the designer host's container, the wrapped descriptor of a ComponentProperty, and
 * services from the given provider. Instance is resolved once, either through a caller-supplied
 * function or through a lookup over the component, its custom descriptor and the current
 * selection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    /// Provides an implementation of the <see cref="ITypeDescriptorContext"/> interface for Type Editors.
    /// </summary>
    internal class TypeEditorTypeDescriptorContext : ITypeDescriptorContext
    {
        private readonly IContainer _container;
        private readonly IServiceProvider _serviceProvider;
        private ComponentProperty _componentProperty;
        private readonly Func<ComponentProperty, object> _getComponent;
        /// <summary>
        /// Caches the resolved Instance. A null result is not cached and is looked up again on the
        /// next access.
        /// </summary>
        private object _instance;

        public TypeEditorTypeDescriptorContext(IServiceProvider serviceProvider, ComponentProperty componentProperty)
            : this(serviceProvider, componentProperty, null)
        {
        }

        /// <summary>
        /// A provider is required. A missing IDesignerHost only traces a message and leaves
        /// Container null.
        /// </summary>
        public TypeEditorTypeDescriptorContext(IServiceProvider serviceProvider, ComponentProperty componentProperty, Func<ComponentProperty, object> getComponent)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            this._serviceProvider = serviceProvider;
            
            IDesignerHost host = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (host == null)
            {
                Trace.TraceInformation("Designer host not found. Expected designer host to be available for the TypeEditorTypeDescriptorContext.");
            }
            else
            {
                _container = host.Container;
            }

            this._componentProperty = componentProperty;
            this._getComponent = getComponent;
        }

        /// <summary>
        /// Both change notifications throw NotSupportedException, so calling them through this
        /// context always fails.
        /// </summary>
        public bool OnComponentChanging()
        {
            throw new NotSupportedException();
        }
        
        public void OnComponentChanged()
        {
            throw new NotSupportedException();
        }

        public IContainer Container
        {
            get { return _container; }
        }

        /// <summary>
        /// The getComponent function, when it is supplied, replaces GetReportItem entirely.
        /// </summary>
        public object Instance
        {
            get
            {
                if (_instance == null)
                {
                        _instance = this._getComponent != null ? this._getComponent(_componentProperty) : GetReportItem();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Checks run in order: the component itself if it is a report item or item child; then the
        /// owner from its custom type descriptor; then the primary selection if it is an ARControl,
        /// Section or ReportItem. Otherwise the component itself is used.
        /// </summary>
        private object GetReportItem()
        {
            if (this._componentProperty.Component is ReportItem ||
                this._componentProperty.Component is IReportItemChild)
            {
                return this._componentProperty.Component;
            }

            if (_componentProperty.Component is ICustomTypeDescriptor descriptor)
            {
                return descriptor.GetPropertyOwner(PropertyDescriptor);
            }

            var selectionService = _serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;

            if (selectionService == null)
            {
                return this._componentProperty.Component;
            }

            if (selectionService.PrimarySelection is ARControl control)
            {
                return control;
            }

            if (selectionService.PrimarySelection is Section section)
            {
                return section;
            }

            return (selectionService.PrimarySelection as ReportItem) ?? this._componentProperty.Component;
        }

        /// <summary>
        /// Returns the PropertyDescriptorEx wrapper that ComponentProperty builds.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return _componentProperty.Property;
            }
        }

        /// <summary>
        /// Every service request is forwarded to the provider given at construction.
        /// </summary>
        public object GetService(Type serviceType)
        {
                return this._serviceProvider.GetService(serviceType);
        }
    }
}
