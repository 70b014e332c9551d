/*
 * Describes a reference line on a chart axis, made of a value expression, a legend label and a
 * border style. The constructor sets that style's defaults to a dotted, dark gray, 0.25pt line.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public sealed class ReferenceLine : IValidateable
    {
        public ReferenceLine()
        {
            _style = new Style();
            _style.BorderColor.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("DarkGray");
            _style.BorderStyle.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("Dotted");
            _style.BorderWidth.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("0.25pt");
        }

        #region Properties

        /// <summary>
        /// Starts as the empty-string expression, so a new line holds a value object rather than
        /// null; Validate looks only at Style, not at this expression.
        /// </summary>
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _value = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;

        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value
        {
            get => _value;
            set => _value = value;
        }

        private Style _style;

        public Style Style
        {
            get => _style;
            set => _style = value;
        }

        private string _legendLabel = "";

        public string LegendLabel
        {
            get => _legendLabel;
            set => _legendLabel = value;
        }
        #endregion 
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // Entries come only from the style, and a null style gives an empty array.
            List<ValidationEntry> entries = new List<ValidationEntry>();
            if (Style != null)
                entries.AddRange(Style.Validate(context));
            return entries.ToArray();
        }
    }
}
