using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel.Charts
{

	/// <summary>
	/// Represents the 'Bin' parameters of a Category <see cref="Axis"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <b>CategoryAxisBinning</b> class allows to define Category axis binning parameters. This is only applicable to Histogram charts.</para>
	/// <para class="body">There are two constructors that accept different parameters - <see cref="CategoryAxisBinning.CategoryAxisBinning(double?, bool, double?, bool, double?)"/>  and <see cref="CategoryAxisBinning.CategoryAxisBinning(int?, bool, double?, bool, double?)"/></para>
	/// <para class="note">
	/// <b>Note</b>:<br />
	/// You can use <see cref="Axis.BinningOptions"/> property to assign new bin parameters to the specified Category <see cref="Axis"/>.
	/// </para>
	/// <para class="body">
	/// Once it has been assigned, the new bin parameters will be used to draw the Histogram.
	/// </para>
	/// </remarks>
	/// <example>
	/// <para class="body">In this example we create a histogram chart and define custom binning parameters for the horizontal Category <see cref="Axis"/> with 'Bin Width' = 3, 'Overflow Bin' = 15.5, 'Underflow Bin' = 4.8.</para>
	/// <code language="C#">
	/// CategoryAxisBinning options = new CategoryAxisBinning(
	///		binWidth: 3, 
	///		overflow: true, overflowThreshold: 15.5d,
	///		underflow: true, underflowThreshold: 4.8d);
	/// 
	/// Chart chart = new Chart(_sampleSheet);
	/// //... add Series and Values
	/// chart.AddChartType&lt;HistogramChart&gt;("A1:B5", true);
	/// 
	/// Axis xAxis = chart.Axes.Primary;
	/// xAxis.BinningOptions = options;
	/// </code>
	/// <code language="VB">
	/// Dim options As New CategoryAxisBinning(binWidth:=3, _
	/// 									   overflow:=True, overflowThreshold:=15.5D, _
	/// 									   underflow:=True, underflowThreshold:=4.8D)
	///
	/// Dim chart As New Chart(_sampleSheet)
	/// '... add Series and Values
	/// chart.AddChartType(Of HistogramChart)("A1:B5", True)
	///	
	/// Dim xAxis As Axis = chart.Axes.Primary
	/// xAxis.BinningOptions = options
	/// </code>
	/// </example>
	public class CategoryAxisBinning
	{
		#region CategoryAxisBinning constructors. Internal

		/// <summary>
		/// Internal constructor. Sets default values.
		/// </summary>
		internal CategoryAxisBinning()
		{

		}

		#endregion CategoryAxisBinning constructors. Internal

		#region CategoryAxisBinning constructors. Public

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryAxisBinning"/> class.
		/// </summary>
		/// <param name="binWidth">The bin width.</param>
		/// <param name="overflow">if set to <c>true</c> the overflow is applied.</param>
		/// <param name="overflowThreshold">The overflow threshold.</param>
		/// <param name="underflow">if set to <c>true</c> the underflow is applied.</param>
		/// <param name="underflowThreshold">The underflow threshold.</param>
		public CategoryAxisBinning(
			double? binWidth = null,
			bool overflow = false,
			double? overflowThreshold = null,
			bool underflow = false,
			double? underflowThreshold = null
			)
			: this(
				binWidth,
				null,
				overflow,
				overflowThreshold,
				underflow,
				underflowThreshold,
				IntervalClosedSide.Right
				)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryAxisBinning"/> class.
		/// </summary>
		/// <param name="numberOfBins">The number of bins per Axis.</param>
		/// <param name="overflow">if set to <c>true</c> the overflow is applied.</param>
		/// <param name="overflowThreshold">The overflow threshold.</param>
		/// <param name="underflow">if set to <c>true</c> the underflow is applied.</param>
		/// <param name="underflowThreshold">The underflow threshold.</param>
		public CategoryAxisBinning(
			int? numberOfBins = null,
			bool overflow = false,
			double? overflowThreshold = null,
			bool underflow = false,
			double? underflowThreshold = null)
			: this(
				null,
				numberOfBins,
				overflow,
				overflowThreshold,
				underflow,
				underflowThreshold,
				IntervalClosedSide.Right)
		{
		}

		#endregion CategoryAxisBinning constructors. Public

		#region CategoryAxisBinning constructors: Internal

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryAxisBinning"/> class.
		/// </summary>
		/// <param name="binWidth">The bin width.</param>
		/// <param name="numberOfBins">The number of bins.</param>
		/// <param name="overflow">if set to <c>true</c> [overflow].</param>
		/// <param name="overflowThreshold">The overflow threshold.</param>
		/// <param name="underflow">if set to <c>true</c> [underflow].</param>
		/// <param name="underflowThreshold">The underflow threshold.</param>
		/// <param name="intervalClosedSide">The interval closed side.</param>
		internal CategoryAxisBinning(
			double? binWidth,
			int? numberOfBins,
			bool overflow,
			double? overflowThreshold,
			bool underflow,
			double? underflowThreshold,
			IntervalClosedSide intervalClosedSide
			)
		{
			// Either BinWidth or NumberOfBins is set by the public constructors, never both.
			// BinWidth being null means NumberOfBins applies.
			BinWidth = binWidth;
			NumberOfBins = numberOfBins;
			Overflow = overflow;
			OverflowThreshold = overflowThreshold;
			Underflow = underflow;
			UnderflowThreshold = underflowThreshold;
			// Both public constructors always pass Right, so bins include their upper bound.
			IntervalClosedSide = intervalClosedSide;
		}

		#endregion CategoryAxisBinning constructors: Internal

		#region Public Properties

		/// <summary>
		/// Gets the bin width value.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// If this value is null then <see cref="CategoryAxisBinning.NumberOfBins"/> is used.
		/// </para>
		/// </remarks>
		/// <value>
		/// <b>double</b> value that defines the bin width.
		/// </value>
		public double? BinWidth { get; private set; }

		/// <summary>
		/// Internal only. It cannot be set through the public API.
		/// </summary>
		internal IntervalClosedSide IntervalClosedSide { get; private set; }

		/// <summary>
		/// Gets the number of bins value.
		/// </summary>
		/// <value>
		/// The <b>null</b> of <b>int</b> value that defines number of bins.
		/// </value>
		public int? NumberOfBins { get; private set; }

		/// <summary>
		/// Gets the value that indicates whether the overflow is applied.
		/// </summary>
		/// <value>
		/// <b>True</b> if overflow is applicable.
		/// </value>
		public bool Overflow { get; private set; }

		/// <summary>
		/// Gets the overflow threshold.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// If <see cref="CategoryAxisBinning.Overflow"/> is <c>false</c> then this value is ignored.
		/// </para>
		/// </remarks>
		/// <value>
		/// <b>null</b> or <b>double</b> value that defines the threshold.
		/// </value>
		public double? OverflowThreshold { get; private set; }

		/// <summary>
		/// Gets the value that indicates whether the underflow is applied.
		/// </summary>
		/// <value>
		/// <b>True</b> if underflow is applicable.
		/// </value>
		public bool Underflow { get; private set; }

		/// <summary>
		/// Gets the underflow threshold.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// If <see cref="CategoryAxisBinning.Underflow"/> is <c>false</c> then this value is ignored.
		/// </para>
		/// </remarks>
		/// <value>
		/// <b>null</b> or <b>double</b> value that defines the threshold.
		/// </value>
		public double? UnderflowThreshold { get; private set; }

		#endregion Public Properties
	}
}
