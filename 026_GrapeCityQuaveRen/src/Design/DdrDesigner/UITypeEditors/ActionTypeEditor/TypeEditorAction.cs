/*
 * Base for a named entry in an action drop-down: Name is the list text, and EditValue produces the
 * new property value when the entry is picked.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor
{
    public abstract class TypeEditorAction
    {
        public string Name { get; private set; }

        protected TypeEditorAction(string name)
        {
            Name = name;
        }

        public abstract object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value);
    }
}
