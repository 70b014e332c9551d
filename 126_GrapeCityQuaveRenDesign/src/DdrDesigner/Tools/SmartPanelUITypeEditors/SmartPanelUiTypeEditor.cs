/*
 * A property-grid editor that runs a designer command on the selected component instead of editing
 * a value. It reports a modal style so the grid shows a button. When that button is clicked, it
 * wraps the component as T and executes the command id fixed at construction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors
{
    internal abstract class SmartPanelUiTypeEditor<T> : UITypeEditor where T : System.ComponentModel.IComponent
    {
        private readonly CommandID _commandId;

        protected SmartPanelUiTypeEditor(CommandID commandId)
        {
            _commandId = commandId;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context?.Instance != null)
            {
                // The cast throws if the instance is not a T. The one-element zero array is the
                // command argument, and the returned collection is discarded.
                PropertyItemProvider.Create((T)context.Instance).ExecuteCommand(_commandId, new int[1], out ICollection _);
                return null;
            }

            // With no context or instance, the base editor is used, which returns the value
            // unchanged.
            return base.EditValue(context, provider, value);
        }
    }
}
