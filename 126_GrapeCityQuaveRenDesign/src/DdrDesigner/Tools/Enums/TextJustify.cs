/*
 * Justification modes: automatic, distribute, or distribute across all lines.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums
{
	internal enum TextJustify
	{
		Auto,
		Distribute,
		DistributeAllLines
	}
}
