using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    #region PlotArea
    /// <summary>
    /// PlotArea defines the area of a Chart where the category, value and series axes are rendered.
    /// </summary>
    [Serializable]
    public sealed class PlotArea : IValidateable
    {
        /// <summary>
        /// Constructs a PlotArea object.
        /// </summary>
        public PlotArea()
        {
            // Both styles start non-null, but either can later be set to null through its setter.
            this.Style = new Style();
            this.SeriesLineStyle = new Style();
        }

        /// <summary>
        /// Gets or sets the Style object.
        /// </summary>
        public Style Style
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SeriesLine Style
        /// </summary>
        public Style SeriesLineStyle
        {
            get;
            set;
        }

        #region IValidateable Members
        /// <summary>
        /// Returns the validation results.
        /// </summary>
        /// <param name="context">
        /// The context used to determine what validations to make and what data values come from.
        /// </param>
        /// <returns>The validation results.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();
            // Only Style is validated. SeriesLineStyle contributes no entries.
            if (this.Style != null) validationEntries.AddRange(this.Style.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion PlotArea
}
