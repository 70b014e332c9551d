using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a reference line rendered across the plot area that is based on the value property of the containing axis.
	/// </summary>
	[System.Serializable]
	public sealed class ReferenceLine : IValidateable
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ReferenceLine"/> class.
		/// </summary>
		public ReferenceLine()
		{
			_style = new Style();
			_style.BorderColor.Default = ExpressionInfo.Parse( "DarkGray" );
			// Dotted by default, unlike the solid axis and grid lines.
			_style.BorderStyle.Default = ExpressionInfo.Parse( "Dotted" );
			_style.BorderWidth.Default = ExpressionInfo.Parse( "0.25pt" );
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets an expression that specifies an axis value where the reference line should be rendered.
		/// The expression can use the Axis.Value or other constant or report item properties but cannot reference a series 
		/// in the chart.
		/// </summary>
		public ExpressionInfo Value { get { return _value; } set { _value = value; } }

		/// <summary>
		/// Gets or sets the style of the reference line.
		/// </summary>
		public Style Style { get { return _style; } set { _style = value; } }

		/// <summary>
		/// Gets or sets the value to use when creating a legend cell for this line.
		/// </summary>
		public string LegendLabel
		{
			get { return _legendLabel; }
			set { _legendLabel = value; }
		}

		/// <summary>
		/// Validates the ReferenceLine.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			// Only the style is checked; Value and LegendLabel add no entries.
			var entries = new List<ValidationEntry>();

			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}

			return entries.ToArray();
		}
		#endregion

		#region Fields
		private Style _style;
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private string _legendLabel = "";
		#endregion
	}
}
