/*
 * Has no state, and DeepClone just returns a new ShapeBookmark via MemberwiseClone.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeBookmark 
{
	public ShapeBookmark DeepClone()
	{
		return (ShapeBookmark)MemberwiseClone();
	}
}
}
