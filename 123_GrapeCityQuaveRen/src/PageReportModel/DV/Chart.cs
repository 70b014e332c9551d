/*
 * Defines a chart data region together with its header and footer, plot area, bar settings and
 * legend options, and gives most of these parts a SetDefault method. Chart.SetDefault copies
 * border and background values from the default style and sets 8pt fonts. It then calls SetDefault
 * on the plot area, header, footer, global legend and each plot, and PlotArea passes this on to
 * its legends and axes. The chart creates one localization service and hands it to the header,
 * footer, and every legend and axis made through its Create methods, so their titles are read and
 * written through it. GetExpressions gathers the expressions of all these parts into one array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// A chart with supported types include: bar,column,line,area, candle, pie, donut, pareto, combo, and bullet.
	/// </summary>
	[ToolboxItem(false)]
	[DisplayNameKey("DvChartDisplayName")]
	public class Chart : DataRegion
	{
		/// <summary>
		/// The shared font size that every SetDefault in this file, and Axis.SetDefault, assigns to
		/// its styles.
		/// </summary>
		public static readonly ExpressionInfo DefaultFontSize = ExpressionInfo.FromString("8pt");
		/// <summary>
		/// Padding in points: SetPaddings turns 2 into "2pt", and the header top and footer bottom
		/// use twice this, 4pt.
		/// </summary>
		public static readonly int DefaultPadding = 2;
		private ILocalizationService _localizationService;

		public Chart()
		{
			// The localizer must exist before the header and footer are created, because each
			// receives it in its constructor. With the order swapped they would get null and keep
			// their titles only in their own field.
			_localizationService = new ReportItemLocalizer(this);
			Header = CreateHeader();
			Footer = CreateFooter();
		}


		/// <summary>
		/// Creates chart header.
		/// </summary>
		public HeaderFooterOption CreateHeader()
		{
			return new HeaderFooterOption("Header", _localizationService);
		}

		/// <summary>
		/// Creates chart footer.
		/// </summary>
		public HeaderFooterOption CreateFooter()
		{
			return new HeaderFooterOption("Footer", _localizationService);
		}

		/// <summary>
		/// Creates legend object with the specified name.
		/// </summary>
		public LegendOption CreateLegend(string name)
		{
			return new LegendOption(name, _localizationService);
		}

		/// <summary>
		/// Creates legend object which can be added to Legends collection
		/// </summary>
		public LegendOption CreateLegend()
		{
			// Names the legend after the current count but does not add it: with two legends the
			// result is "Legend3", and two calls before adding either return the same name.
			return new LegendOption($"Legend{PlotArea.Legends.Count + 1}", _localizationService);
		}

		public Axis CreateAxis()
        {
            // The axis gets the chart's localizer, so its Title is keyed by its first plot name,
            // or "Plot1", and its axis type.
            return new Axis(_localizationService);
		}

        public BarOption Bar { get; set; } = new BarOption();

		public GlobalLegendOption Legend { get; set; } = new GlobalLegendOption();

		public ChartPalette Palette { get; set; } = ChartPalette.Office;

		public ExpressionInfoCollection CustomPalette { get; set; } = new ExpressionInfoCollection();

		public PlotArea PlotArea { get; set; } = new PlotArea();

		public Collection<Plot> Plots { get; set; } = new Collection<Plot>();

		public ExpressionInfo AccessibleDescription { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Both return a new empty array on each call, so the chart exposes no nested scopes or
		/// report items.
		/// </summary>
		public override IEnumerable ChildScopes => new IScopeDefinition[0];

		public override IEnumerable ReportItemsInScope => new ReportItem[0];

		/// <summary>
		/// Overwrites current values rather than filling gaps, so it belongs before any custom
		/// styling. Header and Footer must not be null here, while a null Plots collection is
		/// skipped.
		/// </summary>
		public Chart SetDefault()
		{
			// Each border side is copied separately from the default style, so sides that differ
			// in the default keep their own values.
			Style.BackgroundColor = Style.DefaultStyle.BackgroundColor;
			Style.BorderColor.Default = Style.DefaultStyle.BorderColor.Default;
			Style.BorderColor.Left = Style.DefaultStyle.BorderColor.Left;
			Style.BorderColor.Right = Style.DefaultStyle.BorderColor.Right;
			Style.BorderColor.Top = Style.DefaultStyle.BorderColor.Top;
			Style.BorderColor.Bottom = Style.DefaultStyle.BorderColor.Bottom;
			Style.BorderStyle.Default = Style.DefaultStyle.BorderStyle.Default;
			Style.BorderStyle.Left = Style.DefaultStyle.BorderStyle.Left;
			Style.BorderStyle.Right = Style.DefaultStyle.BorderStyle.Right;
			Style.BorderStyle.Top = Style.DefaultStyle.BorderStyle.Top;
			Style.BorderStyle.Bottom = Style.DefaultStyle.BorderStyle.Bottom;
			Style.BorderWidth.Default = Style.DefaultStyle.BorderWidth.Default;
			Style.BorderWidth.Left = Style.DefaultStyle.BorderWidth.Left;
			Style.BorderWidth.Right = Style.DefaultStyle.BorderWidth.Right;
			Style.BorderWidth.Top = Style.DefaultStyle.BorderWidth.Top;
			Style.BorderWidth.Bottom = Style.DefaultStyle.BorderWidth.Bottom;

			Style.FontSize = DefaultFontSize;
			PlotArea.SetDefault();
			Header.SetHeaderDefault();
			Footer.SetFooterDefault();
			Legend.SetDefault();
			if (Plots != null) FunctionalExtensions.ForEach(Plots, x => x.SetDefault());
			return this;
		}

		public HeaderFooterOption Footer { get; set; }

		public HeaderFooterOption Header { get; set; }

		public bool DisplayTypeSelector { get; set; }

		/// <summary>
		/// Walks legends, plots, axes, header, footer, global legend and plot area in that order
		/// and appends every expression, including those held inside each Style. Titles are read
		/// through their getters, so the localized value is collected. Unset values, such as an
		/// axis Min or Max, are null and are dropped by the final filter.
		/// </summary>
		public override ExpressionInfo[] GetExpressions()
		{
			List<ExpressionInfo> result = new List<ExpressionInfo>();
			result.AddRange(base.GetExpressions());
			foreach (LegendOption legend in PlotArea.Legends)
			{
				extractExpressionForStyle(legend.Style, result);
				extractExpressionForStyle(legend.TextStyle, result);
				extractExpressionForStyle(legend.TitleStyle, result);
				result.Add(legend.Title);
				result.Add(legend.IconColor);
			}

			foreach (Plot plot in Plots)
			{
				// Only the Value of each field item in the plot's encodings is kept.
				result.AddRange(plot.Encodings.GetFieldItems().Select(x => x.Value));
				extractExpressionForStyle(plot.Config.Style, result);
				extractExpressionForStyle(plot.Config.SymbolStyle, result);
				extractExpressionForStyle(plot.Config.Text.Style, result);
				extractExpressionForStyle(plot.Config.Text.ConnectingLine, result);
			}

			foreach (var axis in PlotArea.Axes)
			{
				result.Add(axis.Format);
				result.Add(axis.MajorUnit);
				result.Add(axis.MinorUnit);
				result.Add(axis.Min);
				result.Add(axis.Max);
				result.Add(axis.Title);
				extractExpressionForStyle(axis.Style, result);
				extractExpressionForStyle(axis.LabelStyle, result);
				extractExpressionForStyle(axis.LineStyle, result);
				extractExpressionForStyle(axis.MajorGridStyle, result);
				extractExpressionForStyle(axis.MinorGridStyle, result);
				extractExpressionForStyle(axis.MajorTickStyle, result);
				extractExpressionForStyle(axis.MinorTickStyle, result);
				extractExpressionForStyle(axis.TextStyle, result);
				extractExpressionForStyle(axis.TitleStyle, result);
			}

			result.Add(Header.Title);
			result.Add(Footer.Title);
			extractExpressionForStyle(Header.Style, result);
			extractExpressionForStyle(Header.TextStyle, result);
			extractExpressionForStyle(Footer.Style, result);
			extractExpressionForStyle(Footer.TextStyle, result);
			extractExpressionForStyle(Legend.Style, result);
			extractExpressionForStyle(Legend.TextStyle, result);
			extractExpressionForStyle(Legend.TitleStyle, result);
			extractExpressionForStyle(PlotArea.Style, result);
			// Filtering once here lets the loops above add properties that may be unset without
			// checking each one.
			return result.Where(x => x != null).ToArray();
		}

		private void extractExpressionForStyle(Style style, List<ExpressionInfo> result)
		{
			// Style is cast to ExpressionSource to reach its GetExpressions, and the results are
			// appended to the caller's list.
			result.AddRange(((ExpressionSource) style).GetExpressions());
		}
	}

	/// <summary>
	/// Represents the header and footer of a chart.
	/// </summary>
	public class HeaderFooterOption
	{
		private ILocalizationService _localization;
		private ExpressionInfo _title;
		/// <summary>
		/// Either "Header" or "Footer" when created by Chart. It prefixes the localization key, as
		/// in "Header.Title".
		/// </summary>
		private string _type;
		private double? _height;

		internal ExpressionInfo DefaultTitle => _title;

		internal HeaderFooterOption(string type, ILocalizationService localization)
		{
			_type = type;
			_localization = localization;
		}

		public HeaderFooterOption SetHeaderDefault()
		{
			// Header defaults are the "Chart title" title and paddings of left 2, right 2, top 4
			// and bottom 2 points. The title goes through the localizing setter.
			Title = "Chart title";
			this.Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2, Chart.DefaultPadding);
			Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            return this;
		}

		public HeaderFooterOption SetFooterDefault()
		{
			// Footer defaults mirror the header, but with an empty title and the doubled 4pt
			// padding at the bottom instead of the top.
			Title = string.Empty;
			this.Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2);
			Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            return this;
		}

		public ExpressionInfo Title
		{
            get
			{
				if (_localization == null)
					return _title;
				// Passes the stored _title along with the "Header.Title" or "Footer.Title" key,
				// and the localizer returns the value to use.
				return _localization.GetLocalizedValue($"{_type}.Title", _title);
			}
			set 
			{ 
				// When a localizer is present it is always tried first. _title is also written
				// when the localizer rejects the value or when _title is still null or empty. So
				// the first title set, such as "Chart title" from SetHeaderDefault, becomes the
				// stored value, and later titles change _title only if the localizer refuses them.
				if (_localization == null || !_localization.SetLocalizedValue($"{_type}.Title", value) || _title.IsNullOrEmpty())
					_title = value;
			}
		}
		public double? Height
		{
			get { return _height; }
			set
			{
				// Height is a fraction from 0 to 1 inclusive, and null clears it: 0.3 is stored,
				// while 1.2 throws ArgumentOutOfRangeException.
				if (value.HasValue && (value < 0 || value > 1))
					throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, 0, 1));
				_height = value;
			}
		}
		public HAlign HAlign { get; set; }
		public VAlign VAlign { get; set; } = VAlign.Middle;
		public Style TextStyle { get; set; } = new Style();
		public Style Style { get; set; } = new Style();
	}

	/// <summary>
	/// Represents a rectangular region in which the legends, data, and axes of a chart are displayed
	/// </summary>
	public class PlotArea
	{
		public Collection<Axis> Axes { get; set; } = new Collection<Axis>();
		public Collection<LegendOption> Legends { get; set; } = new Collection<LegendOption>();
		public Style Style { get; set; } = new Style();

		public PlotArea SetDefault()
		{
			Style.BackgroundColor = Style.DefaultStyle.BackgroundColor;
			// Assigns the whole default Border at once rather than side by side, then pads 2pt on
			// every side before cascading to legends and axes, skipping null entries.
			Style.Border = Style.DefaultStyle.Border;
			Style.SetPaddings(Chart.DefaultPadding);
			Style.FontSize = Chart.DefaultFontSize;
            if (Legends != null) FunctionalExtensions.ForEach(Legends, x => x?.SetDefault());
			if (Axes != null) FunctionalExtensions.ForEach(Axes, x => x?.SetDefault());
			return this;
        }
    }

    /// <summary>
    /// Fractions for bar geometry. Each setter accepts null and otherwise throws for values outside
    /// its range, and the DefaultValue attributes match the field initializers.
    /// </summary>
    public class BarOption
    {
		private double? _bottomWidth = 0.55;
		private double? _neckHeight = 1.0;
		private double? _overlap = 0.0;
		private double? _topWidth = 0.55;
		private double? _width = 0.55;

		[DefaultValue(0.55)]
        public double? BottomWidth
        {
            get { return _bottomWidth; }
            set
            {
                if (value.HasValue && (value < 0 || value > 1))
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, 0, 1));
                _bottomWidth = value;
            }
        }
		[DefaultValue(1.0)]
        public double? NeckHeight
        {
            get { return _neckHeight; }
            set
            {
                if (value.HasValue && (value < 0 || value > 1))
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, 0, 1));
                _neckHeight = value;
            }
        }
		[DefaultValue(0.0)]
        public double? Overlap
        {
            get { return _overlap; }
            set
            {
                // Overlap alone allows negatives, from -1 to 1, so -0.5 is accepted and -1.5
                // throws.
                if (value.HasValue && (value < -1 || value > 1))
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, -1, 1));
                _overlap = value;
            }
        }
        [DefaultValue(0.55)]
        public double? TopWidth
        {
            get { return _topWidth; }
            set
            {
                if (value.HasValue && (value < 0 || value > 1))
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, 0, 1));
                _topWidth = value;
            }
        }
        [DefaultValue(0.55)]
        public double? Width
        {
            get { return _width; }
            set
            {
                if (value.HasValue && (value < 0 || value > 1))
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ena, 0, 1));
                _width = value;
            }
        }
    }

    public class GlobalLegendOption
	{
		public bool Hidden { get; set; } = false;
		public Orientation Orientation { get; set; } = Orientation.Vertical;
		public Position Position { get; set; } = Position.Right;
		public Style Style { get; set; } = new Style();
		public Style TextStyle { get; set; } = new Style();
		public Style TitleStyle { get; set; } = new Style();
		public bool Wrapping { get; set; } = true;

		/// <summary>
		/// Sets 8pt fonts on all three styles but pads only the outer Style, by 2pt on each side.
		/// </summary>
		public GlobalLegendOption SetDefault()
		{
			Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
			TitleStyle.FontSize = Chart.DefaultFontSize;
			Style.SetPaddings(Chart.DefaultPadding);
            return this;
		}
    }

	public class LegendOption
	{
		private readonly ILocalizationService _localization;
		private readonly string _name;
		private ExpressionInfo _title;
		private double? _maxWidth = 1;
		private double? _maxheight = 1;

		internal ExpressionInfo DefaultTitle => _title;

		internal LegendOption(string name, ILocalizationService localization)
		{
			_name = name;
			_localization = localization;
		}

		public LegendOption SetDefault()
		{
			Style.FontSize = Chart.DefaultFontSize;
			TextStyle.FontSize = Chart.DefaultFontSize;
			TitleStyle.FontSize = Chart.DefaultFontSize;
			Style.SetPaddings(Chart.DefaultPadding);
            return this;
        }	

		public bool Hidden { get; set; } = false;
		public Orientation Orientation { get; set; } = Orientation.Vertical;
		public Position Position { get; set; } = Position.Right;
		public Style Style { get; set; } = new Style();
		public Style TextStyle { get; set; } = new Style();
		public Style TitleStyle { get; set; } = new Style();
		public ExpressionInfo Title
		{
			get
			{
				if (_localization == null)
					return _title;
				// The key is the name, an underscore and the type, for example
				// "Legend1_Color.Title" with the default type. Changing Type after setting a title
				// makes the getter look up a different key.
				return _localization.GetLocalizedValue($"{_name}_{Type}.Title", _title);
			}
			set 
			{ 
				// Same rule as the header title: the localizer is tried first, and _title serves
				// as the fallback or the first-set value.
				if (_localization == null || !_localization.SetLocalizedValue($"{_name}_{Type}.Title", value) || _title.IsNullOrEmpty())
					_title = value;
			}
		}
		public LegendType Type { get; set; } = LegendType.Color;
		public ExpressionInfo IconColor { get; set; } = ExpressionInfo.Parse("Black");
		/// <summary>
		/// Null is accepted, and any other value must pass ArgumentValidator.ValidateDouble with
		/// bounds 0 and 1. Both limits start at 1.
		/// </summary>
		public double? MaxWidth
		{
			get => _maxWidth;
			set
			{
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_maxWidth = value;
				}
				else
					_maxWidth = value;
			}
		}
		public double? MaxHeight
		{
			get => _maxheight;
			set
			{
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_maxheight = value;
				}
				else
					_maxheight = value;
			}
		}
		public Collection<LegendRangeOption> RangeOptions { get; set; } = new Collection<LegendRangeOption>();
	}
}
