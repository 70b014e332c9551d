/*
 * Border styles for drawing input fields: none, solid, dashed or inset.
 */
using GCDesign = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	internal enum BorderDrawingStylePDF
	{
		None,
		Solid,
		Dashed,
		Inset
	}
}
