/*
 * Provides the designer's collection editor for tool lists, offering Button and LinkButton as the
 * types a user can add and opening as a modal dialog when there is an instance to edit.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
    public class ToolsTypeEditor : CollectionEditor
    {
        Type[] types = { typeof(Button), typeof(LinkButton) };
        public ToolsTypeEditor(Type type) : base(type) { }
        protected override Type[] CreateNewItemTypes()
        {
            return types;
        }
        protected override object CreateInstance(Type type)
        {
            return base.CreateInstance(type);
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            // Without a context or an instance, the base editor chooses the style.
            return base.GetEditStyle(context);
        }
    }
}
