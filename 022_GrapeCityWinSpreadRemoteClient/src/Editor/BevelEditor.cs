namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using GrapeCity.Win.Spread.Protocol;
    using GrapeCity.Win.Spread.Protocol.EndPoints;
    using Microsoft.DotNet.DesignTools.Client.Proxies;

    /// <summary>
    /// Provides a UI for editing a bevel value.
    /// </summary>
    public class BevelEditor: 
        UITypeEditor
    {
        /// <summary>
        /// Edits the specified object's value using the editor style indicated by <see cref="UITypeEditor.GetEditStyle()"/>.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Only proxies to server objects can be edited. For any other instance the value comes
            // back unchanged.
            if (context.Instance is ObjectProxy instance)
            {
                // Modal on the server. The response carries either a cancel flag or the edited
                // bevel.
                var response = instance.Client.SendRequest<ShowBevelEditorResponse>(new ShowBevelEditorRequest(value));
                
                if (!response.IsCancelled)
                {
                    return response.Instance;
                }
            }
            // Also reached on cancel, so the property keeps its old value.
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
