/*
 * Gives type editors and converters the ITypeDescriptorContext for one ComponentProperty. Services
 * come from the supplied provider, Container comes from an IDesignerHost if the provider has one,
 * and Instance is resolved once and cached. Change-notification calls are unsupported.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
  internal class TypeEditorTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
  {
    private readonly IContainer _container;
    private readonly IServiceProvider _serviceProvider;
    private ComponentProperty _componentProperty;
    private readonly Func<ComponentProperty, object> _getComponent;
    private object _instance;

    public TypeEditorTypeDescriptorContext(IServiceProvider serviceProvider, ComponentProperty componentProperty)
      : this(serviceProvider, componentProperty, null)
    {
    }

    public TypeEditorTypeDescriptorContext(IServiceProvider serviceProvider, ComponentProperty componentProperty, Func<ComponentProperty, object> getComponent)
    {
      if (serviceProvider == null)
      {
        throw new ArgumentNullException(nameof(serviceProvider));
      }

      _serviceProvider = serviceProvider;

      var designerHost = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
      if (designerHost != null)
      {
        // Without a designer host, Container stays null.
        _container = designerHost.Container;
      }

      _componentProperty = componentProperty;
      _getComponent = getComponent;
    }

    #region ITypeDescriptorContext members

    /// <summary>
    /// Editors that call either notification method get NotSupportedException; writes made through
    /// ComponentProperty.SetValue do not use them.
    /// </summary>
    public bool OnComponentChanging() => throw new NotSupportedException();

    public void OnComponentChanged() => throw new NotSupportedException();

    public IContainer Container => _container;

    /// <summary>
    /// A supplied getComponent delegate replaces the default lookup entirely. Because ?? drives the
    /// caching, a null result is looked up again on the next access.
    /// </summary>
    public object Instance => _instance ?? (_instance = _getComponent != null ? _getComponent(_componentProperty) : GetReportItem());

    /// <summary>
    /// Checks run in order: a ReportItem component, an IReportItemChild component, a custom type
    /// descriptor's owner, then the current selection, and finally the component itself.
    /// </summary>
    private object GetReportItem()
    {
      // The PropertyDescriptor component of the designer hosting this might be any kind of object in certain cases.
      switch (_componentProperty.Component)
      {
        case ReportItem reportItem:
          return reportItem;
        // GetUnhostedReportItems scenario - PropertyDescriptor component is our INamedItem with property ActionControlName and unhosted report items 
        case IReportItemChild reportItemChild:
          return _componentProperty.Component;
        // or a custom property descriptor owner
        case ICustomTypeDescriptor customProperty:
          // The custom descriptor is asked which object owns this context's property descriptor.
          return customProperty.GetPropertyOwner(PropertyDescriptor);
      }
      // or one of the custom designer objects that we might need at some point - Table, List, Tablix etc
      if (_serviceProvider.GetService(typeof(ISelectionService)) is ISelectionService selectionService)
      {
        // The primary selection is tried as an ARControl, then a Section, then a ReportItem; any
        // other selection falls back to the component.
        if (selectionService.PrimarySelection is ARControl control)
          return control;
        return selectionService.PrimarySelection is GrapeCity.QuaveRen.SectionReportModel.Section section
            ? section
            : (selectionService.PrimarySelection as ReportItem ?? _componentProperty.Component);
      }

      return _componentProperty.Component;
    }

    /// <summary>
    /// This is the PropertyDescriptorEx held by the ComponentProperty, read through its obsolete
    /// accessor.
    /// </summary>
    public PropertyDescriptor PropertyDescriptor => _componentProperty.Property;
    #endregion

    #region IServiceProvider members

    public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
    #endregion
  }
}
