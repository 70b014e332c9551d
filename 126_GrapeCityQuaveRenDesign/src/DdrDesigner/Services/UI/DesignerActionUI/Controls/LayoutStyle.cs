/*
 * Chooses whether an edit control has no label or a label above it.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal enum LayoutStyle
	{
		NoLabel 	= 0x0000,
		LabelAbove 	= 0x0001,
	}
}
