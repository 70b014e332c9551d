/*
 * Names the three axis-aligned plane orientations used by the view's cube faces.
 */
namespace C1.WPF.SpreadSheet.DorviRo3D
{
	internal enum PlaneType
	{
		XY,
		YZ,
		XZ,
	}
}
