/*
 * Holds the gridline settings of one chart axis, a show flag and a border style, and the
 * constructor gives that style gray, solid, 0.25pt border defaults. Validate checks only the style
 * and passes its entries through unchanged; a null style gives an empty array, while a null
 * context throws.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines gridlines of axis on chart.
    /// </summary>
    [Serializable]
    public sealed class GridLines : IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridLines"/> class.
        /// </summary>
        public GridLines()
        {
            // The style is built here rather than at the field so that each new instance gets
            // these border defaults; ShowGridLines stays false until it is set.
            _style = new Style();
            _style.BorderColor.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("Gainsboro");
            _style.BorderStyle.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("Solid");
            _style.BorderWidth.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("0.25pt");
        }

        #region Properties

        private bool _showGridLines;

        /// <summary>
        /// Whether gridlines are visible.
        /// </summary>
        public bool ShowGridLines
        {
            get { return _showGridLines; }
            set { _showGridLines = value; }
        }

        private Style _style;

        /// <summary>
        /// Gridlines style.
        /// </summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }
        #endregion Properties

        /// <summary>
        /// Entries come only from Style, so gridline visibility never produces an entry.
        /// </summary>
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
