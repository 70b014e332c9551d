using System;
using System.Collections;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the plot area properties of a chart data region.
	/// </summary>
	[Serializable]
	public sealed class PlotArea : IValidateable
	{
		public PlotArea()
		{
			// Both styles are created here so neither property is null on a new plot area.
			this.Style = new Style();
            SeriesLineStyle = new Style();
		}

		/// <summary>
		/// Gets or sets formatting information for the plot area.
		/// </summary>
		/// <remarks>Plots the area within a chart frame with fill effects, borders, and spaces.</remarks>
		public Style Style { get; set; }

        /// <summary>
        /// Gets or sets formatting information for series line.
        /// </summary>
        /// <remarks>Allows you to format the series line with border options.</remarks>
	    public Style SeriesLineStyle { get; set; }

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

            // Only Style is validated here; SeriesLineStyle adds no entries.
            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));
         
            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
	}
}
