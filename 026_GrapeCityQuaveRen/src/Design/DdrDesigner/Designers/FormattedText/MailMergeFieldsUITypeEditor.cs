/*
 * Opens mail-merge field editing from a property grid as a modal edit. EditValue casts the
 * context's instance to CustomReportItem, wraps it in a PropertyItemProvider and runs the
 * EditMailMergeFields command with a one-element int array. It returns null after that command
 * completes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    internal sealed class MailMergeFieldsUITypeEditor:System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context there is no instance to edit, so the base editor handles the call.
            if (context == null) 
                return base.EditValue(context, provider, value);

            // The direct cast throws InvalidCastException if the instance is not a
            // CustomReportItem.
            var customReportItem = (CustomReportItem)context.Instance;
            var propertyItemProvider = PropertyItemProvider.Create(customReportItem);
            ICollection netLists;
            propertyItemProvider.ExecuteCommand(DdrCommands.EditMailMergeFields, new int[1], out netLists);

            return null;
        }
    }


}
