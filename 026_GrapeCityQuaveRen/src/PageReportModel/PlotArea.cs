using System;
using System.Collections;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes plot area of chart.
    /// </summary>
    [Serializable]
    public sealed class PlotArea : IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlotArea"/> class.
        /// </summary>
        public PlotArea()
        {
            // Both styles start non-null, but Validate checks only Style, so problems in
            // SeriesLineStyle are not reported.
            this.Style = new Style();
            this.SeriesLineStyle = new Style();
        }

        #region Properties

        /// <summary>
        /// Style of plot area.
        /// </summary> 
        public Style Style { get; set; }

        /// <summary>
        /// Style of series line.
        /// </summary> 
        public Style SeriesLineStyle { get; set; }

        #endregion

        /// <summary>
        /// Validates report model.
        /// </summary>
        /// <param name="context"><see cref="ValidationContext"/> instance is used to control
        ///    validation procedure depending on assebly version and custom validation flag.</param>
        /// <returns><see cref="ValidationEntry"/> instancies which describe invalid elements in the report model.
        ///    Returns empty array of entries if no invalid elements found.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            if (Style != null)
                entries.AddRange(Style.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
}
