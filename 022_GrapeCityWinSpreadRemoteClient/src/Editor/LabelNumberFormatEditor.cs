/*
 * Design-time type editor that hands the editing of a label number format to the server. When the
 * edited instance is an object proxy, it sends the current value in a show-editor request and
 * returns the server's new instance. It returns the original value unchanged if the user cancels
 * or if the instance is not a proxy.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.EndPoints;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LabelNumberFormatEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ObjectProxy proxy = context.Instance as ObjectProxy;
            // A context instance that is not a proxy has no client to send through, so the value
            // is passed back as is.
            if (proxy != null)
            {
                var response = proxy.Client.SendRequest<ShowLabelNumberFormatEditorResponse>(new ShowLabelNumberFormatEditorRequest(proxy, value));
                // On cancel the old value is returned, so the property is not overwritten.
                if (!response.IsCancelled)
                {
                    return response.Instance;
                }
            }
            return value;
        }

        /// <summary>
        /// Modal style makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
