using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LineEditor : UITypeEditor
    {
        /// <summary>
        /// Opens the dialog box to edit a value using the specified editing style.
        /// </summary>
        /// <param name="context">
        /// A <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <param name="provider">An <see cref="IServiceProvider"/> this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The dialog runs on the server. Only a proxied instance has a client to send through;
            // otherwise the value is returned unchanged.
            if (context.Instance is ObjectProxy viewModel)
            {
                var response = viewModel.Client.SendRequest<ShowLineEditorResponse>(new ShowLineEditorRequest(value));
                // Cancelling keeps the original value, as the EditValue contract expects.
                if (!response.IsCancelled)
                    value = response.Instance;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that opens EditValue.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
