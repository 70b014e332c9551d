using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines reference line on chart
    /// </summary>
    [Serializable]
    public sealed class ReferenceLine : IValidateable
    {
        private Style _style;
        /// <summary>
        /// Value and LegendLabel start non-empty-safe, but neither setter guards against null.
        /// </summary>
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        private string _legendLabel = "";

        /// <summary>
        /// Initializes an instance of ReferenceLine.
        /// </summary>
        public ReferenceLine()
        {
            _style = new Style();
            _style.BorderColor.Default = ExpressionInfo.Parse("DarkGray");
            // Reference lines default to a dotted dark-gray border so they stand apart from solid
            // gridlines.
            _style.BorderStyle.Default = ExpressionInfo.Parse("Dotted");
            _style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
        }

        /// <summary>
        /// Value for reference line.
        /// </summary>
        public ExpressionInfo Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Style of reference line.
        /// </summary>
        public Style Style
        {
            get { return this._style; }
            set { this._style = value; }
        }

        /// <summary>
        /// LegendLabel of reference line.
        /// </summary>
        public string LegendLabel
        {
            get { return this._legendLabel; }
            set { this._legendLabel = value; }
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

            var validationEntries = new List<ValidationEntry>();
            if (this.Style != null)
            {
                // The Value expression is not validated here. Only the style produces entries.
                validationEntries.AddRange(this.Style.Validate(context));
            }

            return validationEntries.ToArray();
        }

        #endregion
    }
}
