/*
 * Sets a designer action container's indentation count and returns that same container as its own
 * type, so calls can chain.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class EditorsExtensions
	{
		public static T Indent<T>(this T containerControl, int indentions) where T : DesignerActionContainer
		{
			containerControl.Indentions = indentions;
			return containerControl;
		}
	}
}
