/*
 * Holds a label format triple plus label and marker presets. DeepClone clones the format when it
 * is present and copies the two preset fields member-wise as they stand.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartLabelOptions 
{
	private IntTriple format;

	private LightingPreset label;

	private LightRigDirection marker;

	public ChartLabelOptions DeepClone()
	{
		ChartLabelOptions clone = (ChartLabelOptions)MemberwiseClone();
		if (format != null)
		{
			clone.format = format.Clone();
		}
		return clone;
	}

	public IntTriple Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public LightingPreset Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public LightRigDirection Marker
	{
		get
		{
			return marker;
		}
		set
		{
			marker = value;
		}
	}
}
}
