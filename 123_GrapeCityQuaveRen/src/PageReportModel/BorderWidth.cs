using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specification of the linewidth of the box's border. When the box is rendered it will be drawn centered on the edge of the box.
    /// </summary>
    [Serializable]
    public sealed class BorderWidth : IValidateable, System.ICloneable
    {
        /// <summary>
        /// Allowed range for any side that is not inherited, inclusive per ValidateLength: for
        /// example "1pt" passes, "0.1pt" and "25pt" are rejected.
        /// </summary>
        private static readonly Length Min = new Length("0.25pt");
        private static readonly Length Max = new Length("20pt");

        /// <summary>
        /// Shallow copy through the fields, so the clone skips the length checks and shares the
        /// expressions.
        /// </summary>
        object System.ICloneable.Clone() => new BorderWidth { 
            _default = _default, 
            _left = _left, 
            _right = _right, 
            _top = _top, 
            _bottom = _bottom,
        };

        /// <summary>
        /// "Inherit" is exempt from the range check, which is why it can be the starting value.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Default width of the left, right, top, and bottom line style of the box.
        /// </summary>
        public ExpressionInfo Default
        {
            get { return _default; }
            set
            {
                // The check runs before the assignment, so an out-of-range length leaves the
                // previous width unchanged.
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateLength(value, Min, Max);

                _default = value;
            }
        }

        private ExpressionInfo _left = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Width of the left line style of the box. Uses the default width if not specified.
        /// </summary>
        public ExpressionInfo Left
        {
            get { return _left; }
            set
            {
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateLength(value, Min, Max);

                _left = value;
            }
        }

        private ExpressionInfo _right = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Width of the right line style of the box. Uses the default width if not specified.
        /// </summary>
        public ExpressionInfo Right
        {
            get { return _right; }
            set
            {
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateLength(value, Min, Max);

                _right = value;
            }
        }

        private ExpressionInfo _top = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Width of the top line style of the box. Uses the default width if not specified.
        /// </summary>
        public ExpressionInfo Top
        {
            get { return _top; }
            set
            {
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateLength(value, Min, Max);

                _top = value;
            }
        }

        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Width of the bottom line style of the box. Uses the default width if not specified.
        /// </summary>
        public ExpressionInfo Bottom
        {
            get { return _bottom; }
            set
            {
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateLength(value, Min, Max);

                _bottom = value;
            }
        }

        /// <summary>
        /// Verifies that the object instance has a valid structure and value.
        /// </summary>
        /// <param name="context">A ValidationContext instance that specifies information about the validation operation.</param>
        /// <returns>A validation result.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Constant lengths were range-checked on set; this pass adds warnings for the five
            // sides in the fixed order Default, Bottom, Top, Left, Right.
            ArrayList entries = new ArrayList();
            ReportComponentChecks.AddWarning(Default, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Default", Default }, this);
			ReportComponentChecks.AddWarning(Bottom, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Bottom", Bottom }, this);
            ReportComponentChecks.AddWarning(Top, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Top", Top }, this);
            ReportComponentChecks.AddWarning(Left, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Left", Left }, this);
            ReportComponentChecks.AddWarning(Right, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Right", Right }, this);
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
}
