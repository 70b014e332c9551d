using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a single series of data in a chart.
	/// </summary>
	[System.Serializable]
	public sealed class ChartSeries : IValidateable
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartSeries"/> class.
		/// </summary>
		public ChartSeries() {
			// Both defaults go through the setters, so they take the same ValidateType call as any
			// later assignment.
			Type = DefaultType;
			Subtype = DefaultSubtype;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets a collection of data points for the series of data in a chart.
		/// </summary>
		public DataPointCollection DataPoints { get { return _dataPoints; } }

		/// <summary>
		/// Gets or sets the plot type of the chart series.
		/// </summary>
		/// <exception cref="System.ArgumentException">Setting invalid <c>ChartSeriesPlotType</c> value.</exception>
		public ChartSeriesPlotType PlotType {
			get { return _plotType; }
			set {
				ArgumentValidator.ValidateEnum(value, typeof(ChartSeriesPlotType));
				_plotType = value;
			}
		}

		/// <inheritdoc/>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var validationEntries = new ArrayList();

			// A series with no data points is an error, yet the loop below still runs and adds
			// nothing.
			if( DataPoints.Count == 0 )
			{
				var ex = ValidationReportException.MissingRequiredElement( nameof( ChartSeries ), "DataPoints" );
				validationEntries.Add( new ValidationEntry( Severity.Error, ex.Message, ex, this ) );
			}

			foreach (DataPoint dp in DataPoints)
			{
				validationEntries.AddRange( dp.Validate( context ) );
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		/// <summary>
		/// Gets the default <see cref="ChartType"/> of the chart series.
		/// </summary>
		public ChartType DefaultType => ChartType.Column;

		/// <summary>
		/// Gets the default <see cref="ChartSubtype"/> of the chart series.
		/// </summary>
		public ChartSubtype DefaultSubtype => ChartSubtype.Plain;

		/// <summary>
		/// Gets or sets the type of the chart series.
		/// </summary>
		public ChartType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				// The pair is checked with the current Subtype, so a change to one half is judged
				// against the half already stored.
				ValidateType( value, Subtype );
				this._type = value;
			}
		}

		/// <summary>
		/// Gets or sets the subtype of the chart series.
		/// </summary>
		public ChartSubtype Subtype
		{
			get
			{
				return this._subtype;
			}
			set
			{
				ValidateType( Type, value );
				this._subtype = value;
			}
		}

		/// <summary>
		/// Gets or sets the value axis name of the chart series.
		/// </summary>
		public string ValueAxisName { get; set; }

		/// <summary>
		/// Called by both the Type and Subtype setters; any check added here also runs during
		/// construction, before Subtype has been set.
		/// </summary>
		private static void ValidateType( ChartType type, ChartSubtype subtype )
		{
		}
		#endregion

		#region Fields
		private ChartSeriesPlotType _plotType;
		private DataPointCollection _dataPoints = new DataPointCollection();
		private ChartType _type;
		private ChartSubtype _subtype = ChartSubtype.Plain;
		#endregion
	}
}
