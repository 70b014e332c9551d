using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a single value in a single series of data in a chart.
	/// </summary>
	[System.Serializable]
	public sealed class DataPoint : IValidateable
	{
		#region Public constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPoint"/> class.
		/// </summary>
		public DataPoint() {
			// Style is already created by its field initializer at this point; the border color
			// default becomes an empty literal string.
			Style.BorderColor.Default = ExpressionInfo.FromString( string.Empty );
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets a reference to the collection of values for the data point.
		/// The number of values determines the plot type. For example, a standard
		/// bar or pie plot takes a single value for a data point, whereas an XY plot
		/// takes two values for a data point.
		/// </summary>
		public DataValueCollection DataValues { get { return _dataValues; } }

		/// <summary>
		/// Gets or sets the <see cref="DataLabel"/> for this data point.
		/// </summary>
		public DataLabel DataLabel { get { return _dataLabel; } set { _dataLabel = value; } }

		/// <summary>
		/// Gets or sets the <see cref="Action"/> for this data point.
		/// </summary>
		public Action Action { get { return _action; } set { _action = value; } }

		/// <summary>
		/// Gets or sets the style of the data point.
		/// </summary>
		public Style Style { get { return _style; } set { _style = value; } }

		/// <summary>
		/// Gets or sets the marker for the data point.
		/// </summary>
		public Marker Marker { get { return _marker; } set { _marker = value; } }

		/// <summary>
		/// Gets or sets the name of the group element that provides the source of
		/// the data aggregate that defines the data values for the DataPoint.
		/// </summary>
		public string DataElementName
		{
			get { return _dataElementName; }
			set
			{
				// Null is stored as the empty string, so the getter never returns null.
				if( value == null )
					value = "";
				_dataElementName = value;
			}
		}

		/// <summary>
		/// Gets or sets an enumeration value that indicates whether the DataElementName
		/// specifies a grouping that provides a set of data points or specifies a value
		/// which should be included in the data point.
		/// </summary>
		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( DataElementOutput ) );
				_dataElementOutput = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean indicating that only the first and last markers should be
		/// displayed on a Candlestick Chart, Range Bar Chart or Stock Chart.
		/// </summary>
		public bool ShowBeginEndMarkersOnly
		{
			get { return _showBeginEndMarkersOnly; }
			set { _showBeginEndMarkersOnly = value; }
		}

		/// <summary>
		/// Gets or sets an expression that specifies the tooltip for the data point.
		/// </summary>
		public ExpressionInfo ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; }
		}

		/// <summary>
		/// Validates the DataPoint.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var entries = new ArrayList();

			// An empty value list is an error; null entries in the list get their own error below,
			// one per null.
			if( DataValues.Count == 0 )
			{
				var ex = ValidationReportException.MissingRequiredElement( nameof( DataPoint ), "DataValues" );
				entries.Add( new ValidationEntry( Severity.Error, ex.Message, ex, this ) );
			}

			foreach (DataValue dv in DataValues)
			{
				if (dv != null)
					entries.AddRange( dv.Validate( context ) );
				else
				{
					var ex = ValidationReportException.MissingRequiredElement( "DataValue", "Value" );
					entries.Add( new ValidationEntry( Severity.Error, ex.Message, ex, this ) );
				}
			}
			// Label, style and marker are settable, so each is validated only when not null.
			if( DataLabel != null )
			{
				entries.AddRange( DataLabel.Validate( context ) );
			}
			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}
			if( Marker != null )
			{
				entries.AddRange( Marker.Validate( context ) );
			}

			return (ValidationEntry[])entries.ToArray( typeof( ValidationEntry ) );
		}

		#endregion

		#region Fields
		private DataValueCollection _dataValues = new DataValueCollection();
		private DataLabel _dataLabel = new DataLabel();
		private Action _action = new Action();
		private ExpressionInfo _toolTip = ExpressionInfo.EmptyString;
		private Style _style = new Style();
		private Marker _marker = new Marker();
		private string _dataElementName = "";
		private DataElementOutput _dataElementOutput = DataElementOutput.Output;
		private bool _showBeginEndMarkersOnly = false;
		#endregion
	}
}
