/*
 * Holds a limits setting that starts null. DeepClone is member-wise, so an OoIntSettingD that has
 * been set is shared with the copy.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeSizeLimit 
{
	private OoIntSettingD limits;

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

	public ShapeSizeLimit DeepClone()
	{
		return (ShapeSizeLimit)MemberwiseClone();
	}
}
}
