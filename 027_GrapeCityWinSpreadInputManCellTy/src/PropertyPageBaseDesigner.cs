/*
 * Designs a PropertyPageBase surface by giving each Control component added to the design surface
 * its own smart-tag action list, kept in a table keyed by component. Each list offers a
 * Localizable toggle. For controls that qualify, it also offers a SelectedPropertyName entry whose
 * drop-down lists the property names of the type the page reports through GetEidtControlType.
 * Values are read through the PropertyPageBase and written through the control's own
 * TypeDescriptor properties of the same names. The page's Size property is redirected to the
 * control's client size.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Provides a designer that can be used to extend the design mode behavior of a <see cref="PropertyPageBase"/> object.
    /// </summary>
    internal class PropertyPageBaseDesigner : DocumentDesigner
    {
        /// <summary>
        /// Maps each component to the action list registered for it, so add and remove events can
        /// tell whether a list already exists.
        /// </summary>
        private Hashtable _propertyPageBaseProviderPropertyActionLists = new Hashtable();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPageBaseDesigner" /> class.
        /// </summary>
        public PropertyPageBaseDesigner()
        {
            this.AutoResizeHandles = true;
        }

        /// <summary>
        /// Indicates the size of the control being designed.
        /// </summary>
        private Size Size
        {
            // Shadowed in PreFilterProperties, so the Size shown and set in the designer is the
            // client area, not the outer bounds including borders.
            get { return Control.ClientSize; }
            set { Control.ClientSize = value; }
        }

        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        /// <param name="component">The component to design.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _propertyPageBaseProviderPropertyActionLists.Clear();

            // Add and remove notifications drive the action list table; without this service no
            // lists are ever registered.
            IComponentChangeService services = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (services != null)
            {
                services.ComponentAdded += PropertyPageBaseDesigner_ComponentAdded;
                services.ComponentRemoved += PropertyPageBaseDesigner_ComponentRemoved;
            }
        }

        /// <summary>
        /// Adjusts the set of properties the component will expose through a TypeDescriptor.
        /// </summary>
        /// <param name="properties">An <see cref="IDictionary"/> that contains the properties for the class of the component being designed.</param>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Only Size is redirected; a name added here needs a same-named property on this
            // designer to route through.
            string[] propertyNames = new string[]
            {
                "Size"
            };

            Attribute[] attributes = new Attribute[0];
            for (int i = 0; i < propertyNames.Length; i++)
            {
                PropertyDescriptor original = (PropertyDescriptor)properties[propertyNames[i]];
                // The descriptor is rebuilt against this designer type with no extra attributes,
                // so reads and writes of Size go through the private Size property above; a name
                // missing from the dictionary is left alone.
                if (original != null)
                    properties[propertyNames[i]] = TypeDescriptor.CreateProperty(typeof(PropertyPageBaseDesigner), original, attributes);
            }
        }

        /// <summary>
        /// Handles components added for a <see cref="PropertyPageBase"/>.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">A <see cref="ComponentEventArgs" /> that contains the event data.</param>
        private void PropertyPageBaseDesigner_ComponentAdded(object sender, ComponentEventArgs e)
        {
            // The ContainsKey check keeps a component from getting two lists if it is added again
            // before being removed.
            if (e.Component != null && !_propertyPageBaseProviderPropertyActionLists.ContainsKey(e.Component))
            {
                DesignerActionService das = (DesignerActionService)GetService(typeof(DesignerActionService));
                // Non-control components and a missing action service leave the table unchanged,
                // so a later add can still register them.
                if (das != null && e.Component is System.Windows.Forms.Control)
                {
                    // The list is built with the page component, which it reads values from, and
                    // the added control, which it writes values to.
                    PropertyPageBaseProvidePropertyDesignerActionList pv = new PropertyPageBaseProvidePropertyDesignerActionList(this.Component, e.Component as System.Windows.Forms.Control);
                    _propertyPageBaseProviderPropertyActionLists.Add(e.Component, pv);
                    das.Add(e.Component, pv);
                }
            }
        }
        /// <summary>
        /// Handles components remove for a <see cref="PropertyPageBase"/>.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">A <see cref="ComponentEventArgs" /> that contains the event data.</param>
        private void PropertyPageBaseDesigner_ComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Only the table entry is dropped, so the same component added later gets a fresh
            // list.
            if (e.Component != null && _propertyPageBaseProviderPropertyActionLists.ContainsKey(e.Component))
            {
                _propertyPageBaseProviderPropertyActionLists.Remove(e.Component);
            }
        }

        /// <summary>
        /// Drop-down editor for SelectedPropertyName that returns the name of the property picked
        /// from a sorted list.
        /// </summary>
        internal class SelectdPropertyTypeEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (provider != null)
                {
                    IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (edSvc != null)
                    {
                        ListBox selectorClb = new ListBox();
                        // A mouse release closes the drop-down, so one click both selects and
                        // commits.
                        selectorClb.MouseUp += (e, g) => edSvc.CloseDropDown();
                        selectorClb.Sorted = true;
                        // The context instance is the action list, which leads to the page; any
                        // other instance leaves the list empty.
                        PropertyPageBaseProvidePropertyDesignerActionList pb = context.Instance as PropertyPageBaseProvidePropertyDesignerActionList;
                        if (pb != null)
                        {
                            PropertyPageBase ppb = pb.Component as PropertyPageBase;
                            if (ppb != null)
                            {
                                Type type = ppb.GetEidtControlType();
                                // Names come from TypeDescriptor, so a type exposing Text and Name
                                // shows them as Name, then Text, after sorting.
                                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(type);
                                for (int i = 0; i < pdc.Count; i++)
                                {
                                    selectorClb.Items.Add(pdc[i].Name);
                                }
                            }
                        }
                        // Blocks until the drop-down closes, so SelectedItem below is the final
                        // pick.
                        edSvc.DropDownControl(selectorClb);
                        if (selectorClb.SelectedItem != null)
                        {
                            value = selectorClb.SelectedItem.ToString();
                        }
                        else
                        {
                            // Closing with nothing selected keeps the previous value, or an empty
                            // name when there was none.
                            value = value ?? string.Empty;
                        }
                    }
                }
                return value;
            }
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }
        }
        /// <summary>
        /// Holds the page, which is null when the component is not a PropertyPageBase, and the
        /// control this list belongs to.
        /// </summary>
        private class PropertyPageBaseProvidePropertyDesignerActionList : DesignerActionList
        {
            private PropertyPageBase _component;
            private System.Windows.Forms.Control _control;
            public PropertyPageBaseProvidePropertyDesignerActionList(IComponent component, System.Windows.Forms.Control control)
                : base(component)
            {
                _component = component as PropertyPageBase;
                _control = control;
            }
            /// <summary>
            /// Returns the <see cref="DesignerActionItemCollection"/> .
            /// </summary>
            /// <returns>The <see cref="DesignerActionItemCollection"/> that contains the items in this list.</returns>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();
                // SelectedPropertyName appears only for controls that qualify, while Localizable
                // is always listed; its caption adds the site name of the component passed to the
                // constructor.
                if (CanExtendSelectedProperty())
                {
                    items.Add(new DesignerActionPropertyItem("SelectedPropertyName", "SelectedPropertyName", "Appearance", "A string value indicate the selected property name."));
                }
                items.Add(new DesignerActionPropertyItem("Localizable", "Localizable on " + Component.Site.Name, "Appearance", "A bool value indicate whether the control can localizable."));
                return items;
            }
            protected virtual bool CanExtendSelectedProperty()
            {
                if (_component != null && _control != null)
                {
                    // Component editor pages never qualify, even if they implement
                    // IPropertyBindable.
                    if (!(_control is System.Windows.Forms.Design.ComponentEditorPage))
                    {
                        if (_control is IPropertyBindable)
                        {
                            return true;
                        }
                        else
                        {
                            // Types are compared by full name, so a control whose type derives
                            // from a supported type but is not itself listed does not qualify.
                            foreach (Type supportControl in _component.SupportControls)
                            {
                                if (supportControl.FullName == _control.GetType().FullName)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Hidden from code serialization, since the value is stored on the control; editing
            /// uses the property-name drop-down.
            /// </summary>
            [EditorAttribute(typeof(SelectdPropertyTypeEditor), typeof(UITypeEditor))]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public string SelectedPropertyName
            {
                get
                {
                    return _component.GetSelectedPropertyName(_control);
                }
                set
                {
                    // Looked up by name through TypeDescriptor, which also returns properties
                    // contributed by extender providers; if the control has no property by this
                    // name, the new value is dropped.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(_control)["SelectedPropertyName"];
                    if (pd != null)
                    {
                        pd.SetValue(_control, value);
                    }
                }
            }

            public bool Localizable
            {
                get
                {
                    return _component.GetLocalizable(_control);
                }
                set
                {
                    // Same name-based write as SelectedPropertyName: a missing Localizable
                    // descriptor leaves the control unchanged.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(_control)["Localizable"];
                    if (pd != null)
                    {
                        pd.SetValue(_control, value);
                    }
                }
            }
        }
    }
}
