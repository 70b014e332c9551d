/*
 * Design-time support for the name box. The designer clears the Text of a newly created box and
 * sizes its height to fit its font plus vertical margin. It offers one smart-tag entry, an action
 * list whose Spread property attaches the box to a RalraNo or detaches it. Each read of
 * ActionLists builds a new list around the same component. The list reads and writes through that
 * component and brackets every change with component-change notifications.
 */
using System;
using FarPoint.Win.Spread;
using System.ComponentModel;
using System.Drawing;
using Microsoft.DotNet.DesignTools.Designers;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Designers.Actions;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class NameTextBoxDesigner : ControlDesigner
    {
        public NameTextBoxDesigner()
        {
            // Lets resize handle allocation follow the control's AutoSize setting.
            AutoResizeHandles = true;
        }
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            // Text is cleared only when the property exists, is a string, and is writable and
            // browsable.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(Component)["Text"];
            if (descriptor != null && descriptor.PropertyType == typeof(string) && !descriptor.IsReadOnly && descriptor.IsBrowsable)
            {
                descriptor.SetValue(Component, "");
            }
            // Fallback height when the Font property cannot be read or written: the height of the
            // default control font.
            int defaultHeight = Control.DefaultFont.Height;
            descriptor = TypeDescriptor.GetProperties(Component)["Font"];
            if (descriptor != null && descriptor.PropertyType == typeof(Font) && !descriptor.IsReadOnly && descriptor.IsBrowsable)
            {
                // The box's own font height plus its top and bottom margins; for example, a font
                // height of 15 and margins of 3 and 3 give 21.
                Font actualFont = (Font)descriptor.GetValue(Component);
                defaultHeight = actualFont.Height;
                // The margin is read from the NameBox view of the component.
                var nameFormularEditBox = (NameBox)Component;
                defaultHeight += nameFormularEditBox.Margin.Vertical;
            }

            descriptor = TypeDescriptor.GetProperties(Component)["Height"];
            // The height is written only when Height is writable and the caller did not supply a
            // Size, so a size drawn by the user on the surface is kept.
            if (descriptor != null && descriptor.PropertyType == typeof(int) && !descriptor.IsReadOnly && !defaultValues.Contains("Size"))
            {
                descriptor.SetValue(Component, defaultHeight);
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                var actionLists = new DesignerActionListCollection();
                actionLists.Add(new NameTextBoxDesignerActionList(Component));
                return actionLists;
            }
        }
    }

    class NameTextBoxDesignerActionList : DesignerActionList
    {
        [System.Reflection.ObfuscationAttribute(Exclude = true)]
        public RalraNo Spread
        {
            get
            {
                // The current attachment is read directly from the NameBox.
                return Owner.Spread;
            }
            set
            {
                var changeService = (System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
                // Raising changing before the change and changed after it marks the component
                // dirty with the old attachment kept for undo, so the designer records the new one.
                changeService.OnComponentChanging(Component, null);
                // Null means detach; a non-null value first drops any existing attachment and then
                // attaches to the new one.
                if (value == null)
                {
                    Owner.Detach();
                }
                else
                {
                    if (Owner.Spread != null)
                        Owner.Detach();
                    Owner.Attach(value);
                }

                changeService.OnComponentChanged(Component, null, null, null);
            }
        }
        NameBox Owner
        {
            get
            {
                // Every member of the list goes through this cast of the wrapped component.
                return (NameBox)Component;
            }
        }

        public NameTextBoxDesignerActionList(System.ComponentModel.IComponent component) : base(component)
        {
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            var items = new DesignerActionItemCollection();
            // The caption reuses the formula text box resource string, and the item binds to
            // Spread by name.
            var attachToCaption = FarPoint.Win.Spread.DesignTime.Description.FormulaTextBoxDesignerActionList_AttachTo;
            items.Add(new DesignerActionPropertyItem(nameof(Spread), attachToCaption, null, null));
            return items;
        }
    }
}
