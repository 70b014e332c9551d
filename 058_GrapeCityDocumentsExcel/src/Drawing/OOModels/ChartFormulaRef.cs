/*
 * Wraps one formula string. DeepClone is a member-wise copy, and the string it shares cannot be
 * changed in place.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartFormulaRef 
{
	private string formula;

	public string Formula
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
		}
	}

	public ChartFormulaRef DeepClone()
	{
		return (ChartFormulaRef)MemberwiseClone();
	}
}
}
