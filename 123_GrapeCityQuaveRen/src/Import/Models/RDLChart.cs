/*
 * Plain data holders for a chart definition read during report import, with no logic beyond
 * defaults. A Chart carries titles, data, separate category and series member hierarchies, chart
 * areas with their axes, legends and a palette. Most object and collection fields start allocated,
 * so code can fill them without null checks, while many ExpressionInfo fields start null until
 * set. The only computed value is ChartSeries.Subtype, which falls back to a default chosen from
 * the series Type.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Import.Models
{
    internal sealed class Chart : DataRegion
    {
        public Title Title = new Title();
        public Title ChartNoDataMessage = new Title();
        public ChartData ChartData = new ChartData();
        /// <summary>
        /// Category and series hierarchies are two independent ChartHeirarchy instances, each the
        /// root of its own ChartMember tree.
        /// </summary>
        public ChartHeirarchy ChartCategoryHierarchy = new ChartHeirarchy();
        public ChartHeirarchy ChartSeriesHierarchy = new ChartHeirarchy();
        public Collection<ChartArea> ChartAreas = new Collection<ChartArea>();
        public Collection<ChartLegend> Legends = new Collection<ChartLegend>();
        /// <summary>
        /// The palette is an expression built from the string "Office"; CustomPaletteColors starts
        /// empty and is separate from it.
        /// </summary>
        public ExpressionInfo Palette = ExpressionInfo.FromString("Office");
        public Collection<ExpressionInfo> CustomPaletteColors = new Collection<ExpressionInfo>();
        public PageBreak PageBreak = new PageBreak();
    }

    internal class ChartArea
    {
        public Style Style = new Style();
        public Collection<ChartAxis> CategoryAxes = new Collection<ChartAxis>();
        public Collection<ChartAxis> ValueAxes = new Collection<ChartAxis>();
    }

    internal class ChartHeirarchy
    {
        public Collection<ChartMember> ChartMembers = new Collection<ChartMember>();
    }
    /// <summary>
    /// A node in a chart hierarchy; ChartMembers nests further ChartMember nodes, so the tree is as
    /// deep as that nesting.
    /// </summary>
    internal class ChartMember
    {
        /// <summary>
        /// DataElementName has no default and stays null until assigned, unlike Label, Grouping and
        /// SortExpressions.
        /// </summary>
        public string DataElementName;
        public ExpressionInfo Label = ExpressionInfo.EmptyString;
        public DataElementOutput DataElementOutput;
        public Grouping Grouping = new Grouping();
        public Collection<SortExpression> SortExpressions = new Collection<SortExpression>();
        public Collection<ChartMember> ChartMembers = new Collection<ChartMember>();
    }
    internal class ChartSeries
    {
        public string Name;
        public ExpressionInfo Visible;
        /// <summary>
        /// Starts as an empty string so the Subtype fallback applies until a value is set.
        /// </summary>
        private string _subtype = "";
        /// <summary>
        /// When the stored subtype is null or empty, the getter derives one from Type: "Column"
        /// gives "Plain" and "Shape" gives "Pie". For example, a new series with default Type
        /// "Column" and no Subtype set reads "Plain".
        /// </summary>
        public string Subtype
        {
            get
            {
                if (string.IsNullOrEmpty(_subtype))
                {
                    switch (Type)
                    {
                        case "Column":
                            return "Plain";
                        case "Shape":
                            return "Pie";
                        default:
                            // For any other Type the stored value comes back unchanged, which may
                            // be empty or null.
                            return _subtype;
                    }
                }

                return _subtype;
            }
            set
            {
                _subtype = value;
            }
        }
        public string Type = "Column";
        public string ValueAxisName = "Primary";
        public string CategoryAxisName = "Primary";
        public Collection<DataPoint> DataPoints = new Collection<DataPoint>();
        public ChartItemInLegend ChartItemInLegend = new ChartItemInLegend();
    }

    internal sealed class DataPoint
    {
        public string DataElementName;
        /// <summary>
        /// Not allocated by default; it stays null until a DataPointValue is assigned, and all of
        /// that class's fields also start null.
        /// </summary>
        public DataPointValue ChartDataPointValues;
        public DataLabel ChartDataLabel = new DataLabel();
        public Action Action = new Action();
        public Style Style = new Style();
        public Marker Marker = new Marker();
        public DataElementOutput DataElementOutput = DataElementOutput.Output;
        public ExpressionInfo ToolTip = ExpressionInfo.EmptyString;
        public ChartItemInLegend ChartItemInLegend = new ChartItemInLegend();
        public DataPoint()
        {
            // Each new data point overrides its style's default border color with an expression
            // made from an empty string.
            Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
        }
    }

    internal sealed class DataPointValue
    {
        public ExpressionInfo X;
        public ExpressionInfo Y;
        public ExpressionInfo High;
        public ExpressionInfo Low;
        public ExpressionInfo Size;
        public ExpressionInfo Start;
        public ExpressionInfo End;
        public ExpressionInfo Mean;
        public ExpressionInfo Median;
    }

    internal sealed class ChartLegend
    {
        public Title Title;
        /// <summary>
        /// The legend starts with Hidden parsed from "false" and Position "Right".
        /// </summary>
        public ExpressionInfo Hidden = ExpressionInfo.Parse("false");
        public Style Style = new Style();
        public string Position = "Right";
        public ExpressionInfo MaxAutoSize;
        public string Name;
        public ChartLegend()
        {
            // New legends start with an 8pt font size in their style.
            Style.FontSize = ExpressionInfo.FromString("8pt");
        }
    }

    internal sealed class SortExpression
    {
        public ExpressionInfo Value = ExpressionInfo.EmptyString;
        public SortByDirection Direction;
    }

    /// <summary>
    /// Every ExpressionInfo and string field here starts null. Only Style, Title and the grid line
    /// and tick mark objects are allocated, and major and minor each get their own instances.
    /// </summary>
    internal sealed class ChartAxis
    {
        public ExpressionInfo Visible;
        public ExpressionInfo Reverse;
        public ExpressionInfo CrossAt;
        public ExpressionInfo Min;
        public ExpressionInfo Max;
        public ExpressionInfo LogScale;
        public ExpressionInfo LogBase;
        public ExpressionInfo HideLabels;
        public ExpressionInfo LabelsAngle;
        public string Location;
        public Style Style = new Style();
        public Title Title = new Title();
        public ExpressionInfo Interval;
        public GridLines MajorGridLines = new GridLines();
        public TickMarks MajorTickMarks = new TickMarks();
        public GridLines MinorGridLines = new GridLines();
        public TickMarks MinorTickMarks = new TickMarks();
        public string Name;
    }

    internal sealed class GridLines
    {
        public ExpressionInfo Enabled;
        public Style Style = new Style();
        public ExpressionInfo Interval;
    }

    internal sealed class TickMarks
    {
        public ExpressionInfo Enabled;
        public ExpressionInfo Interval;
        public ExpressionInfo Type;
        public ExpressionInfo Length;
        public Style Style = new Style();
    }
}
