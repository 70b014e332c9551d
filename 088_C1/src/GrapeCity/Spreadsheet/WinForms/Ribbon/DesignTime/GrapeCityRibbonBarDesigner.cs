/*
 * Customizes how the ribbon bar is handled in the Windows Forms designer. The serializer hands
 * code generation to the serializer registered for RibbonBar's base type. While that runs, it
 * swaps in a type-descriptor filter that drops the DataSource, DataMember and Items properties,
 * then puts the previous filter back. When the bar has a Spread, it appends a comment and an
 * Attach call to the generated statements. The designer clears the Text of a newly created bar and
 * offers a smart-tag list whose Spread item attaches or detaches the bar and raises change
 * notifications.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.WinForms.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.DesignTime
{
    internal class GrapeCityRibbonBarSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Filter registered only for the span of one Serialize call; it forwards to the filter
        /// that was registered before it, then applies its own removals.
        /// </summary>
        private class GrapeCityRibbonBarFilterService : ITypeDescriptorFilterService
        {
            /// <summary>
            /// Previous filter, kept so calls can be forwarded and so Serialize can register it
            /// again afterwards; null when none was registered.
            /// </summary>
            public ITypeDescriptorFilterService _oldService;

            public GrapeCityRibbonBarFilterService(ITypeDescriptorFilterService oldService)
            {
                _oldService = oldService;
            }

            /// <summary>
            /// Returns true without changing the dictionary, so attributes pass through unfiltered
            /// and the previous filter is not consulted for them.
            /// </summary>
            public bool FilterAttributes(IComponent component, IDictionary attributes)
            {
                return true;
            }

            /// <summary>
            /// The result of the previous filter is ignored; true tells the host the filtered set
            /// may be cached.
            /// </summary>
            public bool FilterEvents(IComponent component, IDictionary events)
            {
                if (_oldService != null)
                {
                    _oldService.FilterEvents(component, events);
                }

                return true;
            }

            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (_oldService != null)
                {
                    _oldService.FilterProperties(component, properties);
                }

                // Keys are gathered first and removed afterwards because removing entries from an
                // IDictionary while enumerating it invalidates the enumerator.
                List<object> list = new List<object>();
                foreach (DictionaryEntry property in properties)
                {
                    PropertyDescriptor propertyDescriptor = (PropertyDescriptor)property.Value;
                    // Matching uses the descriptor's Name, case-sensitively, while removal uses
                    // the dictionary key found next to it.
                    if (propertyDescriptor.Name.Equals("DataSource") || propertyDescriptor.Name.Equals("DataMember") || propertyDescriptor.Name.Equals("Items"))
                    {
                        list.Add(property.Key);
                    }
                }

                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        properties.Remove(item);
                    }
                }

                return true;
            }
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The serializer is looked up for RibbonBar's base type, not for RibbonBar, and it
            // produces the ordinary control code that this method then extends.
            CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(RibbonBar).BaseType, typeof(CodeDomSerializer));
            ITypeDescriptorFilterService typeDescriptorFilterService = null;
            Type serviceType = typeof(ITypeDescriptorFilterService);
            bool flag = false;
            // Without an IServiceContainer no filter is swapped, so the three properties are
            // serialized normally, and flag stays false so nothing is restored.
            IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (serviceContainer != null)
            {
                typeDescriptorFilterService = serviceContainer.GetService(serviceType) as ITypeDescriptorFilterService;
                // The current registration is removed before adding because
                // IServiceContainer.AddService does not accept a service type that is already
                // registered.
                serviceContainer.RemoveService(serviceType);
                serviceContainer.AddService(serviceType, new GrapeCityRibbonBarFilterService(typeDescriptorFilterService));
                flag = true;
            }

            object result = codeDomSerializer.Serialize(manager, value);
            if (flag)
            {
                // Restores the previous filter. If that filter was null, a null service is
                // registered in its place.
                serviceContainer.RemoveService(serviceType);
                serviceContainer.AddService(serviceType, typeDescriptorFilterService);
            }

            // The Attach call is added only when the base serializer returned a statement
            // collection and the bar is attached to a Spread.
            if (result is CodeStatementCollection && value is RibbonBar)
            {
                RibbonBar ribbonBar = value as RibbonBar;
                if (ribbonBar.Spread != null)
                {
                    CodeStatementCollection codeStatementCollection = (CodeStatementCollection)result;
                    CodeExpression codeExpression = GetExpression(manager, value);
                    // When no expression is recorded for the bar yet, this.<name> is built and
                    // recorded so later references to the bar reuse the same expression.
                    if (codeExpression == null)
                    {
                        string name = manager.GetName(value);
                        codeExpression = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                        SetExpression(manager, value, codeExpression);
                    }

                    CodeExpression codeExpression2 = SerializeToExpression(manager, ribbonBar.Spread);
                    // Produces this.<bar>.Attach(<spread>, true), the same call the action list
                    // makes at design time, preceded by a comment naming both components.
                    CodeExpression[] parameters = new CodeExpression[2] { codeExpression2, new CodePrimitiveExpression(true) };
                    CodeMethodInvokeExpression codeMethodInvokeExpression = new CodeMethodInvokeExpression(codeExpression, "Attach", parameters);
                    codeStatementCollection.Add(new CodeCommentStatement("Attach " + GetUniqueName(manager, ribbonBar.Spread) + " to " + GetUniqueName(manager, value)));
                    codeStatementCollection.Add(codeMethodInvokeExpression);
                }
            }

            return result;
        }
    }
    internal class GrapeCityRibbonBarDesigner : ControlDesigner
    {
      /// <summary>
      /// With AutoResizeHandles on, the designer bases the resize handles it offers on the
      /// control's AutoSize setting.
      /// </summary>
      public GrapeCityRibbonBarDesigner() => this.AutoResizeHandles = true;

      public override void InitializeNewComponent(IDictionary defaultValues)
      {
        base.InitializeNewComponent(defaultValues);
        // Text is cleared only when a writable, browsable string property named Text exists;
        // otherwise whatever base initialization set is kept.
        PropertyDescriptor property = TypeDescriptor.GetProperties((object) this.Component)["Text"];
        if (property == null || property.PropertyType != typeof (string) || property.IsReadOnly || !property.IsBrowsable)
          return;
        property.SetValue((object) this.Component, (object) string.Empty);
      }

      public override DesignerActionListCollection ActionLists
      {
        get
        {
          // A new collection and action list are built on each get, so the list always wraps the
          // current component.
          DesignerActionListCollection actionLists = new DesignerActionListCollection();
          actionLists.Add((DesignerActionList) new global::RibbonBarActionList(this.Component));
          return actionLists;
        }
      }
    }
}

  internal class RibbonBarActionList : DesignerActionList
  {
    public RibbonBarActionList(IComponent component) : base(component)
    {
    }

    public RalraNo Spread
    {
      get => this.TypedComponent.Spread;
          // Null detaches the bar; any other value first detaches an existing attachment so Attach
          // always starts from a detached bar.
          set
          {
              if (value == null)
              {
                  this.TypedComponent.Detach();
              }
              else
              {
                  if (TypedComponent.Spread != null)
                  {
                      TypedComponent.Detach();
                  }

                  TypedComponent.Attach(value, true);
              }

              // Changes made through the smart tag bypass the property grid, so the change service
              // is told explicitly; without this the design host would not register that the
              // component changed.
              IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
              componentChangeService.OnComponentChanging(base.Component, null);
              componentChangeService.OnComponentChanged(base.Component, null, null, null);
          }
    }

    private RibbonBar TypedComponent => (RibbonBar) this.Component;

    public override DesignerActionItemCollection GetSortedActionItems()
    {
      DesignerActionItemCollection sortedActionItems = new DesignerActionItemCollection();
      // Display text comes from a resource set in the assembly of RalraNo, under a key that names
      // another action list.
      ResourceManager resourceManager = new ResourceManager("FarPoint.Win.Spread.DesignTime.Description", typeof (RalraNo).Assembly);
      // The first argument must stay "Spread" because the designer binds this item to the action
      // list's property of that name.
      sortedActionItems.Add((DesignerActionItem) new DesignerActionPropertyItem("Spread", resourceManager.GetString("FormulaTextBoxDesignerActionList.AttachTo")));
      return sortedActionItems;
    }
    internal static ResourceManager GetCommonStrings()
        {
          // Builds a new ResourceManager over the ribbon assembly's common strings on every call.
          return new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
        }
}
