using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel.Chart;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents grid lines in a chart data region.
	/// </summary>
	[Serializable]
	public sealed class GridLines : IValidateable
	{
		// Properties
		private bool _showGridLines = false;
		/// <summary>
		/// Replaced in the constructor; it is null only if a caller later sets it to null.
		/// </summary>
		private Style _style = null;

		public GridLines()
		{
			this._style = new Style();

			//Init Default properties
			_style.BorderColor.Default = ExpressionInfo.Parse("Gainsboro");
			// Defaults give a thin solid light-gray line, lighter than the axis line's dark gray.
			_style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
			_style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
		}

		/// <summary>
		/// Gets or sets  a value indicating whether to show or hide grid lines.
		/// </summary>
		public bool ShowGridLines
		{
			get
			{
				return this._showGridLines;
			}
			set
			{
				// Grid lines start hidden; the style is ignored until this is true.
				this._showGridLines = value;
			}
		}

		/// <summary>
		/// Gets or sets style information for a grid line in a chart data region.
		/// </summary>
		/// <remarks>
		/// Use this property to specify the look of a major or minor grid line in a chart data region. Ignored if ShowGridLines is false.
        /// Has a major role when drawing series gridline.
		/// </remarks>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set
			{
				this._style = value;
			}
		}

        /// <summary>
        /// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings
        /// </summary>
        /// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report</param>
        /// <returns>Array of <see cref="ValidationEntry" /> instances describing validation errors</returns>
        /// <remarks>
        /// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Thrown if the passed context value is null</exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();

            // The style is validated even when grid lines are hidden.
            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
	}
}
