/*
 * Base pages for designer action panels that lay out property editors. The non-generic class has
 * helpers that build TypedValueEditor controls with the label above. They can target a named
 * property, a property with a parent component and parent property, or a Styles value whose name
 * is used as the property name. It also adds headings and table containers, and its Add variants
 * append each editor to Controls as well. The generic subclass ties a page to a designer: Attach
 * stores the designer, registers a vertical StackLayoutManager for disposal and calls
 * InitializeControls with layout suspended. Update later rebinds the existing editors to another
 * designer without rebuilding them.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal abstract class ItemBasePage : DesignerActionPage
    {
        protected ItemBasePage(IServiceProvider serviceProvider, string panelName = "") : base(serviceProvider, panelName)
        {

        }

        /// <summary>
        /// Building the grid is left to TableLayoutContainer.Create. The container is added and
        /// also returned so the caller can adjust it.
        /// </summary>
        protected TableLayoutContainer AddTable(TypedValueEditor[,] editors)
        {
            var container = TableLayoutContainer.Create(ServiceProvider, editors);
            Controls.Add(container);
            return container;
        }

        protected void AddHeader(string label)
        {
            Controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = label });
        }

        protected TypedValueEditor AddEditor(string labelText, object component, string propertyName)
        {
            var editor = CreateEditor(labelText, component, propertyName);
            Controls.Add(editor);
            return editor;
        }

        protected TypedValueEditor CreateEditor(string labelText, object component, string propertyName)
        {
            return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName);
        }

        protected TypedValueEditor CreateEditor(string labelText, object component, string propertyName, object parentComponent, string parentPropertyName)
        {
            return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName, parentComponent, parentPropertyName);
        }

        protected TypedValueEditor CreateEditor(string labelText, object component, Styles style)
        {
            // The enum member name becomes the property name, so each Styles member used here must
            // match a property on the component.
            var property= style.ToString();
            return CreateEditor(labelText, component, property);
        }

        protected TypedValueEditor AddEditor(string labelText, object component, Styles style)
        {
            var editor = CreateEditor(labelText, component, style);
            Controls.Add(editor);
            return editor;
        }
    }

    internal abstract class ItemBasePage<T> : ItemBasePage where T : ItemDesignerBase
    {
        protected ItemBasePage(IServiceProvider serviceProvider, string panelName) : base(serviceProvider, panelName)
        {
        }

        protected T Designer { get; private set; }

        public DesignerActionPage Attach(T designer)
        {
            Designer = designer;
            // Registering the layout manager in ComponentsToDispose makes it go away together with
            // the page.
            ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider) { Direction = StackLayoutDirection.Vertical });
            using (new SuspendLayoutTransaction(this, true))
            {
                InitializeControls(Controls, designer);
            }

            return this;
        }

        public void Update(T designer)
        {
            Designer = designer;
            // Only browsable properties are rebound. Each editor gets a new ComponentProperty
            // created on the designer itself with the same property name, so the designer must
            // expose properties with those names.
            foreach (var control in Controls.OfType<TypedValueEditor>().Where(control => control.ComponentProperty.Property.IsBrowsable))
            {
                control.ComponentProperty =
                    ComponentProperty.Create(designer, control.ComponentProperty.Property.Name);
            }

            // Editors inside table containers are rebound the same way. Only top-level editors and
            // table items are visited.
            foreach (var control in Controls.OfType<TableLayoutContainer>().SelectMany(i=>i.Items).Where(control => control.ComponentProperty.Property.IsBrowsable))
            {
                control.ComponentProperty =
                    ComponentProperty.Create(designer, control.ComponentProperty.Property.Name);
            }
        }

        /// <summary>
        /// Attach calls this with layout suspended, and implementations add their controls to the
        /// given collection.
        /// </summary>
        protected abstract void InitializeControls(Control.ControlCollection controls, T designer);
    }
}
