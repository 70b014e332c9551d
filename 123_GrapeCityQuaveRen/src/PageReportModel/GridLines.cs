using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the axis gridlines.
	/// </summary>
	[System.Serializable]
	public sealed class GridLines : IValidateable
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GridLines"/> class.
		/// </summary>
		public GridLines()
		{
			_style = new Style();
			// Gridlines default to a thin solid Gainsboro border, lighter than the axis line.
			_style.BorderColor.Default = ExpressionInfo.Parse("Gainsboro");
			_style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
			_style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets a Boolean specifying whether to show gridlines.
		/// </summary>
		public bool ShowGridLines {
			get { return _showGridLines; }
			set { _showGridLines = value; }
		}

		/// <summary>
		/// Gets or sets the style of the gridlines.
		/// </summary>
		public Style Style {
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Validates the GridLines.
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

			// A null style gives an empty result rather than an error.
			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}
			
			return (ValidationEntry[])entries.ToArray( typeof( ValidationEntry ) );
		}
		#endregion

		#region Fields
		private bool _showGridLines;
		private Style _style;
		#endregion
	}
}
