using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents the 'Box And Whisker' parameters of the Box And Whisker <see cref="Chart"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <b>BoxAndWhiskerSettings</b> class allows to define Box And Whisker chart parameters. This is only applicable to Box And Whisker charts.</para>
	/// <para class="body">Please note that <i>Quartile Calculation Method</i> can only be applied at the time the Chart is added.</para>
	/// <para class="note">
	/// <b>Note</b>:<br />
	/// You can use <see cref="Series.CategoryAxisBinningOptions"/> property to assign new 'Box And Whisker' properties to the specified <see cref="Series"/>.
	/// </para>
	/// <para class="body">
	/// Once it has been assigned, the new 'Box And Whisker' properties parameters will be used to draw the Box And Whisker Chart.
	/// </para>
	/// </remarks>
	/// <example>
	/// <para class="body">In this example we create a Box Whisker chart and define custom Box And Whisker parameters.</para>
	/// <code language="C#">
	/// BoxAndWhiskerSettings options = new BoxAndWhiskerSettings(
	///		showInnerPoints: true,
	///		showOutlierPoints: true,
	///		showMeanMarkers: true,
	///		showMeanLine: false,
	///		quartileCalculation: QuartileCalculation.InclusiveMedian);
	/// 
	/// Chart chart = new Chart(_sampleSheet);
	/// Chart bwChart = new Chart(this.CreateSampleSheetWithOneRow(), controlWidth, controlHeight);
	/// ... add Series and Values
	/// bwChart.AddChartType&lt;BoxWhiskerChart&gt;("A1:B5", true);
	///
	/// // Add Bar Chart and justify/align the data labels as required
	/// var bwSeries = bwChart.SeriesList.Add();
	/// bwSeries.Name = "Box And Whisker Test";
	///
	/// // define BoxWhisker Settings
	/// bwSeries.BoxWhiskerSettings = options;
	/// </code>
	/// <code language="VB">
	/// Dim options As New BoxAndWhiskerSettings(showInnerPoints:=True, _
	/// 									   showOutlierPoints:=True, showMeanMarkers:=True, _
	/// 		showMeanLine:=False, quartileCalculation:=QuartileCalculation.InclusiveMedian)
	///
	/// Dim chart As New Chart(_sampleSheet)
	/// Dim bwChart As New Chart(Me.CreateSampleSheetWithOneRow(), controlWidth, controlHeight)
	/// '... add Series and Values
	/// bwChart.AddChartType(Of BoxWhiskerChart)("A1:B5", True)
	///
	/// ' Add Bar Chart and justify/align the data labels as required
	/// Dim bwSeries = bwChart.SeriesList.Add()
	/// bwSeries.Name = "Box And Whisker Test"
	///
	/// ' Define BoxWhisker Settings
	/// bwSeries.BoxWhiskerSettings = options
	/// </code>
	/// </example>
	public class BoxAndWhiskerSettings
	{
		#region BoxAndWhiskerSettings constructors.

		/// <summary>
		/// Initializes a new instance of the <see cref="BoxAndWhiskerSettings"/> class.
		/// </summary>
		/// <param name="showInnerPoints">if set to <c>true</c> [show inner points].</param>
		/// <param name="showOutlierPoints">if set to <c>true</c> [show outlier points].</param>
		/// <param name="showMeanMarkers">if set to <c>true</c> [show mean markers].</param>
		/// <param name="showMeanLine">if set to <c>true</c> [show mean line].</param>
		/// <param name="quartileCalculation">The quartile calculation.</param>
		public BoxAndWhiskerSettings(
			bool showInnerPoints = DefaultShowInnerPoints,
			bool showOutlierPoints = DefaultShowOutlierPoints,
			bool showMeanMarkers = DefaultShowMeanMarkers,
			bool showMeanLine = DefaultShowMeanLine,
			QuartileCalculation quartileCalculation = QuartileCalculation.ExclusiveMedian
			)
		{
			// The parameter defaults come from the constants below. The quartile default is
			// written out in the signature instead.
			ShowInnerPoints = showInnerPoints;
			ShowOutlierPoints = showOutlierPoints;
			ShowMeanMarkers = showMeanMarkers;
			ShowMeanLine = showMeanLine;
			QuartileCalculation = quartileCalculation;
		}

		#endregion BoxAndWhiskerSettings constructors.

		#region Default settings fields

		/// <summary>
		/// These compile-time constants are used as parameter defaults, so changing them affects
		/// callers only when those callers are compiled again.
		/// </summary>
		internal const bool DefaultShowInnerPoints = false;
		internal const bool DefaultShowOutlierPoints = true;
		internal const bool DefaultShowMeanMarkers = true;
		internal const bool DefaultShowMeanLine = false;
		internal const QuartileCalculation DefaultQuartileCalculation
			= QuartileCalculation.InclusiveMedian;

		#endregion Default settings fields

		#region BoxAndWhiskerSettings Public Props

		/// <summary>
		/// Shows inner points.
		/// </summary>
		public bool ShowInnerPoints { get; private set; }

		/// <summary>
		/// Shows outlier points.
		/// </summary>
		public bool ShowOutlierPoints { get; private set; }

		/// <summary>
		/// Shows mean markers.
		/// </summary>
		public bool ShowMeanMarkers { get; private set; }

		/// <summary>
		/// Shows mean line.
		/// </summary>
		public bool ShowMeanLine { get; private set; }

		/// <summary>
		/// Gets the type of the quartile calculation.
		/// </summary>
		public QuartileCalculation QuartileCalculation { get; private set; }


		#endregion BoxAndWhiskerSettings Public Props
	}
}
