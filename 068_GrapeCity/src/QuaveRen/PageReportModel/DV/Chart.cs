namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.Expressions;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	/// <summary>
	/// Renders data as various chart types, such as bar, column, pie, and line.
	/// </summary>
	[ToolboxItem(false)]
	[ResourceDisplayName("DvChartDisplayName")]
	public class Chart : DataRegion
	{
		/// <summary>
		/// The default Chart FontSize. Equals 8pt(~8px).
		/// </summary>
		public static readonly ExpressionInfo DefaultFontSize = ExpressionInfo.FromString("8pt");
		/// <summary>
		/// The default Chart Padding. Equals 2px(~1.5pt)
		/// </summary>
		public static readonly int DefaultPadding = 2;

		#region Properties (9)

		/// <summary>
		/// Gets or sets the chart bar style options. Used when drawing column and bar charts.
		/// </summary>
		/// <value>
		/// The chart bar style options.
		/// </value>
		public BarOption Bar
		{
			get;
			set;
		} = new BarOption();

		/// <summary>
		/// Gets or sets the bottom caption for the chart.
		/// </summary>
		/// <value>
		/// The bottom caption for the chart.
		/// </value>
		public HeaderFooterOption Footer
		{
			get;
			set;
		} = new HeaderFooterOption();

		/// <summary>
		/// Gets or sets the top caption for the chart.
		/// </summary>
		/// <value>
		/// The top caption for the chart.
		/// </value>
		public HeaderFooterOption Header
		{
			get;
			set;
		} = new HeaderFooterOption();

		/// <summary>
		/// Gets or sets the chart legend options.
		/// </summary>
		/// <value>
		/// The chart legend options.
		/// </value>
		public GlobalLegendOption Legend
		{
			get;
			set;
		} = new GlobalLegendOption();

		/// <summary>
		/// 	Gets or sets the color palette to use when rendering the chart.
		/// </summary>
		/// <value>
		/// 	The color palette to use when rendering the chart.
		/// </value>
		public ChartPalette Palette
		{
			get;
			set;
		} = ChartPalette.Office;

		/// <summary>
		/// When <see cref="Palette">Palette</see> has the value <see cref="GrapeCity.QuaveRen.PageReportModel.DV.ChartPalette.Custom">ChartPalette.Custom</see>,
		/// custom palette colors is assigned through this property.
		/// </summary>
		/// <value>
		/// The custom palette.
		/// </value>
		public ExpressionInfoCollection CustomPalette
		{
			get;
			set;
		} = new ExpressionInfoCollection();

		/// <summary>
		/// 	Gets the chart plot area containing the axis and theirs parameters.
		/// </summary>
		/// <value>
		/// 	The chart plot area.
		/// </value>
		public PlotArea PlotArea
		{
			get;
			set;
		} = new PlotArea();

		/// <summary>
		/// 	Gets the plot series collection.
		/// </summary>
		/// <value>
		/// 	The plot series collection.
		/// </value>
		public Collection<Plot> Plots
		{
			get;
			set;
		} = new Collection<Plot>();

		#endregion Properties
		#region Methods (1)

		/// <summary>
		/// Set default value.<para>
		/// - 8pt FontSize for all itmes.</para>
		/// </summary>
		/// <returns>Current object itself.</returns>
		public Chart SetDefault()
		{
			this.Style.FontSize = DefaultFontSize;
			// Sets up each child part with its own defaults. Header and footer use different
			// methods because their paddings and titles differ.
			this.PlotArea.SetDefault();
			this.Header.SetHeaderDefault();
			this.Footer.SetFooterDefault();
			this.Legend.SetDefault();
			// The null check guards only a null collection. A null element would throw inside the
			// lambda, which differs from PlotArea, where each element is also checked for null.
			Plots?.ForEach(x => x.SetDefault());
			return this;
		}

		/// <summary>
		/// Specifies whether to display the chart type selection or not.
		/// </summary>
		/// <value>
		/// true to display the chart type selector; otherwise, false.
		/// </value>
		public bool DisplayTypeSelector
		{
			get;
			set;
		}

		public override IEnumerable ChildScopes
		{
			get
			{
				// The chart has no child scopes and no report items in scope, so nothing nested is
				// visited through these members.
				return new IScopeDefinition[0];
			}
		}

		public override IEnumerable ReportItemsInScope
		{
			get
			{
				return new ReportItem[0];
			}
		}

		/// <summary>
		/// Gets the expressions.
		/// </summary>
		/// <returns></returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Starts from the base data region's expressions and adds every expression held in
			// chart options, so anything evaluated at render time is included.
			List<ExpressionInfo> expressions = new List<ExpressionInfo>(base.GetExpressions());

			foreach (LegendOption item in this.PlotArea.Legends)
			{
				extractExpressionForStyle(item.Style, expressions);
				extractExpressionForStyle(item.TextStyle, expressions);
				extractExpressionForStyle(item.TitleStyle, expressions);
				expressions.Add(item.Title);
				expressions.Add(item.IconColor);
			}

			foreach (Plot item in Plots)
			{
				expressions.AddRange(item.Encodings.GetExpressions());
				extractExpressionForStyle(item.Config.Style, expressions);
				extractExpressionForStyle(item.Config.SymbolStyle, expressions);
				extractExpressionForStyle(item.Config.Text.Style, expressions);
				extractExpressionForStyle(item.Config.Text.ConnectingLine, expressions);
			}

			foreach (Axis item in this.PlotArea.Axes)
			{
				// Axis Origin is not part of this list.
				expressions.Add(item.Format);
				expressions.Add(item.MajorUnit);
				expressions.Add(item.MinorUnit);
				expressions.Add(item.Min);
				expressions.Add(item.Max);
				expressions.Add(item.Title);
				extractExpressionForStyle(item.Style, expressions);
				extractExpressionForStyle(item.LabelStyle, expressions);
				extractExpressionForStyle(item.LineStyle, expressions);
				extractExpressionForStyle(item.MajorGridStyle, expressions);
				extractExpressionForStyle(item.MinorGridStyle, expressions);
				extractExpressionForStyle(item.MajorTickStyle, expressions);
				extractExpressionForStyle(item.MinorTickStyle, expressions);
				extractExpressionForStyle(item.TextStyle, expressions);
				extractExpressionForStyle(item.TitleStyle, expressions);
			}

			expressions.Add(this.Header.Title);
			expressions.Add(this.Footer.Title);

			extractExpressionForStyle(this.Header.Style, expressions);
			extractExpressionForStyle(this.Header.TextStyle, expressions);
			extractExpressionForStyle(this.Footer.Style, expressions);
			extractExpressionForStyle(this.Footer.TextStyle, expressions);
			extractExpressionForStyle(this.Legend.Style, expressions);
			extractExpressionForStyle(this.Legend.TextStyle, expressions);
			extractExpressionForStyle(this.Legend.TitleStyle, expressions);
			extractExpressionForStyle(this.PlotArea.Style, expressions);

			return expressions.ToArray();
		}

		private void extractExpressionForStyle(Style style, List<ExpressionInfo> result)
		{
			// The cast assumes every Style implements IExpressionProvider. A null style would
			// throw here.
			var exs = ((IExpressionProvider)style).GetExpressions();
			result.AddRange(exs);
		}

		#endregion Methods
	}
}
