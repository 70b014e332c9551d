/*
 * Keeps display settings for a chart series and records whether Count was ever set. DeepClone
 * gives the copy its own label format, while Limits is not replaced and stays the same
 * OoIntSettingD object as in the source.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartDisplayOptions 
{
	private IntTriple labelFormat;

	private CameraPreset errorBars;

	private int count;

	private bool isCountAssigned;

	private OoIntSettingD limits = new OoIntSettingD();

	public ChartDisplayOptions()
	{
		// Starts Limits.Value at 100000, the same number given in the DefaultValue attribute on
		// Limits.
		limits.Value = 100000;
	}

	public ChartDisplayOptions DeepClone()
	{
		ChartDisplayOptions clone = (ChartDisplayOptions)MemberwiseClone();
		if (labelFormat != null)
		{
			clone.labelFormat = labelFormat.Clone();
		}
		return clone;
	}

	public IntTriple LabelFormat
	{
		get
		{
			return labelFormat;
		}
		set
		{
			labelFormat = value;
		}
	}

	public CameraPreset ErrorBars
	{
		get
		{
			return errorBars;
		}
		set
		{
			errorBars = value;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
			// Any assignment marks the count as assigned, even Count = 0, so callers can tell an
			// explicit 0 from the untouched default 0.
			isCountAssigned = true;
		}
	}

	/// <summary>
	/// Setting this to false does not touch Count, so the stored count is kept but reads as not
	/// assigned.
	/// </summary>
	public bool IsCountAssigned
	{
		get
		{
			return isCountAssigned;
		}
		set
		{
			isCountAssigned = value;
		}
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
}
}
