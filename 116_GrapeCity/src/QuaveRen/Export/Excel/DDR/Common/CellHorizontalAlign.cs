/*
 * Lists horizontal alignment codes 0 to 7, with NotMapped entries at 4 and 6, plus NotMapped1 at
 * -4142, the same value as SpecialValues.Undefined.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	/// <summary>
	/// Horizontal alignments
	/// </summary>
	internal enum CellHorizontalAlign
	{
		NotMapped1      = -4142,
		General         = 0x00, 
		Left            = 0x01,     
		Center          = 0x02,    
		Right           = 0x03,   
		NotMapped2      = 0x04,
		Justify         = 0x05,   
		NotMapped4      = 0x06,
		Distributed     = 0x07,
	}
}
