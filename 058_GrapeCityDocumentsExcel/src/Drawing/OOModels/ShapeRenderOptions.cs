/*
 * Holds a limits setting that starts at 100000.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ShapeRenderOptions 
{
	private OoIntSettingD limits = new OoIntSettingD();

	public ShapeRenderOptions()
	{
		limits.Value = 100000;
	}

	[DefaultValue(100000)]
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

	/// <summary>
	/// Copy with its own Limits object, separate from the source.
	/// </summary>
	public ShapeRenderOptions DeepClone()
	{
		var clone = (ShapeRenderOptions)MemberwiseClone();
		if (limits != null)
		{
			// Only Value is carried into the new OoIntSettingD. A source whose Limits was set to
			// null gives a copy with null Limits.
			clone.limits = new OoIntSettingD();
			clone.limits.Value = limits.Value;
		}
		return clone;
	}
}
}
