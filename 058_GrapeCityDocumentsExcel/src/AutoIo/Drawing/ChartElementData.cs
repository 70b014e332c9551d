/*
 * Groups the parts of one chart element: two axis entry lists, effects, data labels, a label style
 * and the series list. Each slot is a plain field behind a property that stores and returns the
 * reference as given, so every slot starts null and nothing is created when it is read.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ChartElementData
{
	private EntryList primaryAxis;

	private EntryList secondaryAxis;

	private EffectWrapper effects;

	private DataLabelList dataLabels;

	private LabelData labelStyle;

	private ChartSeriesList seriesList;

	public EntryList PrimaryAxis
	{
		get
		{
			return primaryAxis;
		}
		set
		{
			primaryAxis = value;
		}
	}

	public EntryList SecondaryAxis
	{
		get
		{
			return secondaryAxis;
		}
		set
		{
			secondaryAxis = value;
		}
	}

	public EffectWrapper Effects
	{
		get
		{
			return effects;
		}
		set
		{
			effects = value;
		}
	}

	public DataLabelList DataLabels
	{
		get
		{
			return dataLabels;
		}
		set
		{
			dataLabels = value;
		}
	}

	public LabelData LabelStyle
	{
		get
		{
			return labelStyle;
		}
		set
		{
			labelStyle = value;
		}
	}

	public ChartSeriesList SeriesList
	{
		get
		{
			return seriesList;
		}
		set
		{
			seriesList = value;
		}
	}
}
