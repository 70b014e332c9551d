/*
 * Holds a limits setting that is created empty along with the object. DeepClone is member-wise, so
 * the copy and the source share that OoIntSettingD.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeGroupData 
{
	private OoIntSettingD limits = new OoIntSettingD();

	public OoIntSettingD Limits
	{
		get
		{
			return limits;
		}
		set
		{
			limits = value;
		}
	}

	public ShapeGroupData DeepClone()
	{
		return (ShapeGroupData)MemberwiseClone();
	}
}
}
