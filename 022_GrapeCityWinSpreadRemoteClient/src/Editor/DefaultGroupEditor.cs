using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.EndPoints;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Provides a UI for editing <see cref="SpreadView.DefaultGroup"/> property.
    /// </summary>
    public class DefaultGroupEditor :
        UITypeEditor
    {
        /// <summary>
        /// Edits the specified object's value using the editor style indicated by <see cref="UITypeEditor.GetEditStyle()"/>.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Needs both a proxy and its SheetViewAspect. Without them nothing is shown and the
            // value is returned as it came in.
            if (context.Instance is ObjectProxy instance && instance.TryGetAspect<SheetViewAspect>(out SheetViewAspect aspect))
            {
                // The request carries the sheet instance, not the value, so the server edits the
                // sheet's grouping itself.
                var response = aspect.Client.SendRequest<ShowDefaultGroupEditorResponse>(new ShowDefaultGroupEditorRequest(context.Instance));
                if (response.IsCancelled)
                { 
                     // On cancel the incoming value is returned, so the property keeps it.
                     return value;
                }
            }

            // If the dialog was not cancelled, the incoming value is returned unchanged.
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the <see cref="UITypeEditor.EditValue(System.IServiceProvider,object)"/> method
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
