/*
 * Design-time support for the formula text box. The designer clears the Text a newly created box
 * starts with and offers one smart-tag entry. That entry comes from an action list whose Spread
 * property attaches the box to a RalraNo or detaches it. Each read of ActionLists builds a new
 * action list around the same component. The list reads and writes through that component and
 * brackets every change with component-change notifications.
 */
using FarPoint.Win.Spread;
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Designers;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Designers.Actions;
using FarPoint.Win.Spread.Controls;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class FormulaTextBoxDesigner : ControlDesigner
    {
        public FormulaTextBoxDesigner()
        {
            // Lets resize handle allocation follow the control's AutoSize setting.
            AutoResizeHandles = true;
        }
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            // Text is cleared only when the property exists, is a string, and is writable and
            // browsable; otherwise the base initialization's value stays.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(Component)["Text"];
            if (descriptor != null && descriptor.PropertyType == typeof(string) && !descriptor.IsReadOnly && descriptor.IsBrowsable)
            {
                descriptor.SetValue(Component, "");
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                var actionLists = new DesignerActionListCollection();
                // The list is bound to this designer's component, so its Spread property edits the
                // box being designed.
                actionLists.Add(new FormulaTextBoxDesignerActionList(Component));
                return actionLists;
            }
        }
    }

    class FormulaTextBoxDesignerActionList : DesignerActionList
    {
        [System.Reflection.ObfuscationAttribute(Exclude = true)]
        public RalraNo Spread
        {
            get
            {
                // The current attachment is read through the RichTextBoxEx view of the component.
                return ((RichTextBoxEx)Owner).Spread;
            }
            set
            {
                var changeService = (System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
                // Raising changing before the change and changed after it makes the designer save
                // the old attachment for undo and regenerate code for the new one.
                changeService.OnComponentChanging(Component, null);
                // Null means detach; a non-null value first drops any existing attachment and then
                // attaches to the new one.
                if (value == null)
                {
                    Owner.Detach();
                }
                else
                {
                    if (((RichTextBoxEx)Owner).Spread != null)
                        Owner.Detach();
                    Owner.Attach(value);
                }

                changeService.OnComponentChanged(Component, null, null, null);
            }
        }
        FormulaTextBox Owner
        {
            get
            {
                // Every member of the list goes through this cast of the wrapped component.
                return (FormulaTextBox)Component;
            }
        }

        public FormulaTextBoxDesignerActionList(System.ComponentModel.IComponent component) : base(component)
        {
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            var items = new DesignerActionItemCollection();
            // The caption is a localized resource string, and the item binds to the Spread
            // property by name, so the smart-tag panel edits it through the getter and setter
            // above.
            var attachToCaption = FarPoint.Win.Spread.DesignTime.Description.FormulaTextBoxDesignerActionList_AttachTo;
            items.Add(new DesignerActionPropertyItem(nameof(Spread), attachToCaption, null, null));
            return items;
        }
    }
}
