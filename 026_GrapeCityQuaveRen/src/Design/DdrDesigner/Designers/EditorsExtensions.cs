/*
 * Fluent helper that sets a designer action container's indent level and returns the same
 * container, so calls can be chained. The default level is one.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal static class EditorsExtensions
    {
        public static T Indent<T>(this T containerControl, int indentions = 1) where T : DesignerActionContainer
        {
            containerControl.Indentions = indentions;
            return containerControl;
        }
    }
}
