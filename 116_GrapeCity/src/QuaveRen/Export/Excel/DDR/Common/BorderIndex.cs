/*
 * Numbers the four cell edges from 0 to 3, in the order top, bottom, left, right.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	/// <summary>
	/// Border indices
	/// </summary>
	internal enum BorderIndex
	{
		Top             = 0,
		Bottom          = 1,
		Left            = 2,
		Right           = 3, 
	}
}
