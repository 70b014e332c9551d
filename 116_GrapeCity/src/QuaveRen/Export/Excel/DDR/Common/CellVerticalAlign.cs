/*
 * Lists vertical alignment codes, with Top, Center and Bottom at 0 to 2 and NotMapped entries at
 * 3, 4 and -4142.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	/// <summary>
	/// Vertical alignments
	/// </summary>
	internal enum CellVerticalAlign
	{
		Top             = 0x00,     
		Center          = 0x01,    
		Bottom          = 0x02,    
		NotMapped1      = 0x03,
		NotMapped2      = 0x04,
		NotMapped3      = -4142,
	}
}
