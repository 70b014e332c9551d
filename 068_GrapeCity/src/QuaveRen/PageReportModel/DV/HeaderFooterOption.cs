namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.Enterprise.Data.Expressions;

	/// <summary>
	/// Defines options for the Chart header or footer.
	/// </summary>
	public class HeaderFooterOption
	{
		#region Fields (1)

		private double? _height;

		#endregion Fields 
		#region Properties (5)

		/// <summary>
		/// 	Gets or sets the size of the header(response for height) or footer(response for width) in percent of the chart width or height, respectively.
		/// </summary>
		/// <value>
		/// 	The size of the header(response for height) or footer(response for width) in percent of the chart width or height, respectively.
		/// </value>
		public double? Height
		{
			get
			{
				return _height;
			}
			set
			{
				// Height is a fraction from 0 to 1. Null clears it, and any value outside that
				// range throws before the field changes.
				if (value.HasValue && (value < 0 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, 0, 1));
				_height = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment inside the allocated space for the Header/Footer.
		/// </summary>
		/// <value>
		/// The horizontal alignment inside the allocated space for the Header/Footer.
		/// </value>
		public HAlign HAlign
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Header/Footer title.
		/// </summary>
		/// <value>
		/// The Header/Footer title.
		/// </value>
		public ExpressionInfo Title
		{
			get;
			set;
		} = ExpressionInfo.EmptyString;

		/// <summary>
		/// Gets or sets the vertical alignment inside the allocated space for the Header/Footer.
		/// </summary>
		/// <value>
		/// 	The vertical alignment inside the allocated space for the Header/Footer.
		/// </value>
		public VAlign VAlign
		{
			get;
			set;
		} = VAlign.Middle;

		/// <summary>
		/// Gets or sets the Header/Footer text style.
		/// </summary>
		/// <value>
		/// The Header/Footer text style.
		/// </value>
		public Style TextStyle
		{
			get;
			set;
		} = new Style();

		#endregion Properties 

		/// <summary>
		/// Gets or sets the Header/Footer style.
		/// </summary>
		/// <value>
		/// The Header/Footer style.
		/// </value>
		public Style Style
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// Set default value of Header.<para>
		/// - 8pt FontSize for all itmes.</para>
		/// - 2px Padding for <see cref="Style"/>.<para></para>
		/// - Title: Chart title.<para></para>
		/// </summary>
		/// <returns>Current object itself.</returns>
		public HeaderFooterOption SetHeaderDefault()
		{
			// The header's default title is a fixed string, while the footer's default title is
			// empty.
			this.Title = (ExpressionInfo)"Chart title";
			// The header gets double padding in the third position, so with DefaultPadding 2 the
			// call is (2, 2, 4, 2). The footer doubles the fourth position instead.
			this.Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2, Chart.DefaultPadding);
			this.Style.FontSize = Chart.DefaultFontSize;
			this.TextStyle.FontSize = Chart.DefaultFontSize;
			return this;
		}

		/// <summary>
		/// Set default value of Footer.<para>
		/// - 8pt FontSize for all itmes.</para>
		/// - 2px Padding for <see cref="Style"/>.<para></para>
		/// </summary>
		/// <returns>Current object itself.</returns>
		public HeaderFooterOption SetFooterDefault()
		{
			this.Title = (ExpressionInfo)string.Empty;
			this.Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2);
			this.Style.FontSize = Chart.DefaultFontSize;
			this.TextStyle.FontSize = Chart.DefaultFontSize;
			return this;
		}
	}
}
