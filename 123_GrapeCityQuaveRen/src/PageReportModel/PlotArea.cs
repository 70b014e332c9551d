using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the plot area of the chart, including style information for the area behind the plot.
	/// </summary>
	[System.Serializable]
	public sealed class PlotArea : IValidateable
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlotArea"/> class.
		/// </summary>
		public PlotArea()
		{
			// Both styles start non-null, though either can later be set to null.
			Style = new Style();
			SeriesLineStyle = new Style();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the style of the plot area, with respect to the entire area behind the points in the chart.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Gets or sets the style of the series line between the Chart Series only in a Chart "Area" 
		/// Category where group and series are separate dimensions.
		/// </summary>
		public Style SeriesLineStyle { get; set; }

		/// <summary>
		/// Validates the PlotArea.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public ValidationEntry[] Validate(ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var entries = new ArrayList();

			// Only Style is validated; SeriesLineStyle is not checked.
			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}

			return (ValidationEntry[])entries.ToArray( typeof( ValidationEntry ) );
		}

		#endregion

		#region Fields
		#endregion
	}
}
