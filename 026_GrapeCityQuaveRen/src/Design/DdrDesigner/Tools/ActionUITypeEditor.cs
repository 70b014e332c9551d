/*
 * Lets a property grid edit a report item's Action in a modal editor. EditValue hands the
 * component to a PropertyItemProvider, runs the Edit command on it, then reads the item's Action
 * back as the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class ActionUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the grid show an ellipsis button, and that button calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
            {
                return base.EditValue(context, provider, value);
            }
            // Without a context or a component instance there is nothing to run the command on, so
            // the base editor returns the value unchanged.
            if (context.Instance == null || !(context.Instance is System.ComponentModel.IComponent))
            {
                return base.EditValue(context, provider, value);
            }

            var baseProvider = PropertyItemProvider.Create((System.ComponentModel.IComponent)context.Instance);
            System.Collections.ICollection properties;
            // The out collection is not used, and new int[1] passes a single zero index.
            baseProvider.ExecuteCommand(DdrCommands.Edit, new int[1], out properties);
            var reportItem = context.Instance as ReportItem;
            if (reportItem == null)
            {
                return value;
            }
            return reportItem.Action;
        }
    }
}
