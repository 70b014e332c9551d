/*
 * Presents one chart series as flat properties that forward to seven lazily created backing
 * objects. Color, Background, Font, Language and Alignment all share one ParagraphData, while
 * axis, legend, title, marker, error bar and trendline each get their own holder. Getters use
 * null-conditional access and return null until the backing object exists, and setters create it
 * on first use.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ChartSeriesEntry
{
	/// <summary>
	/// Shared by five properties: setting Font alone creates it, after which Color still reads null
	/// until it is assigned.
	/// </summary>
	private ParagraphData paragraph;

	private AxisHolder axis;

	private LegendHolder legend;

	private TitleHolder title;

	private MarkerHolder marker;

	private ErrorBarHolder errorBar;

	private TrendlineHolder trendline;

	public IntegerValue Color
	{
		get
		{
			return paragraph?.Color;
		}
		set
		{
			// Creation happens only in a setter, never in a getter, so reading an unset entry
			// allocates nothing.
			if (paragraph == null)
			{
				paragraph = new ParagraphData();
			}
			paragraph.Color = value;
		}
	}

	public IntegerValue Background
	{
		get
		{
			return paragraph?.Background;
		}
		set
		{
			if (paragraph == null)
			{
				paragraph = new ParagraphData();
			}
			paragraph.Background = value;
		}
	}

	public string Font
	{
		get
		{
			return paragraph?.Font;
		}
		set
		{
			if (paragraph == null)
			{
				paragraph = new ParagraphData();
			}
			paragraph.Font = value;
		}
	}

	public string Language
	{
		get
		{
			return paragraph?.Language;
		}
		set
		{
			if (paragraph == null)
			{
				paragraph = new ParagraphData();
			}
			paragraph.Language = value;
		}
	}

	public string Alignment
	{
		get
		{
			return paragraph?.Alignment;
		}
		set
		{
			if (paragraph == null)
			{
				paragraph = new ParagraphData();
			}
			paragraph.Alignment = value;
		}
	}

	/// <summary>
	/// Axis goes through an AxisHolder to AxisData, which declares no members, so setting it
	/// records only an object reference.
	/// </summary>
	public AxisData Axis
	{
		get
		{
			return axis?.Axis;
		}
		set
		{
			if (axis == null)
			{
				axis = new AxisHolder();
			}
			axis.Axis = value;
		}
	}

	public LegendData Legend
	{
		get
		{
			return legend?.Legend;
		}
		set
		{
			if (legend == null)
			{
				legend = new LegendHolder();
			}
			legend.Legend = value;
		}
	}

	public TitleData Title
	{
		get
		{
			return title?.Title;
		}
		set
		{
			if (title == null)
			{
				title = new TitleHolder();
			}
			title.Title = value;
		}
	}

	public MarkerData Marker
	{
		get
		{
			return marker?.Marker;
		}
		set
		{
			if (marker == null)
			{
				marker = new MarkerHolder();
			}
			marker.Marker = value;
		}
	}

	public ErrorBarData ErrorBar
	{
		get
		{
			return errorBar?.ErrorBar;
		}
		set
		{
			if (errorBar == null)
			{
				errorBar = new ErrorBarHolder();
			}
			errorBar.ErrorBar = value;
		}
	}

	public TrendlineData Trendline
	{
		get
		{
			return trendline?.Trendline;
		}
		set
		{
			if (trendline == null)
			{
				trendline = new TrendlineHolder();
			}
			trendline.Trendline = value;
		}
	}
}
