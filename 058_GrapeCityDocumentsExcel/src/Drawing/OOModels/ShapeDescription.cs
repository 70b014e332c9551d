/*
 * Holds one description string and has no clone method of its own.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeDescription 
{
	private string description;

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}
}
}
