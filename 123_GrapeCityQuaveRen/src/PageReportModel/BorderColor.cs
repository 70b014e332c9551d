using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using ColorEx = System.Drawing.Color;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Definition of the styling of each of the four borders a box can have.
    /// </summary>
    [Serializable]
    public sealed class BorderColor : IValidateable, System.ICloneable
    {
        /// <summary>
        /// Shallow copy: the clone shares the ExpressionInfo instances of this object.
        /// </summary>
        object System.ICloneable.Clone() => new BorderColor { 
            _default = _default, 
            _left = _left, 
            _right = _right, 
            _top = _top, 
            _bottom = _bottom,
        };

        /// <summary>
        /// All sides start as "Inherit", so the colour comes from the parent until set.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Color of the left, right, top, and bottom line style of the box.
        /// </summary>
        [ExpressionBaseType(typeof(ColorEx))]
        public ExpressionInfo Default
        {
            get { return _default; } 
            // No check here, unlike BorderStyle and BorderWidth; any expression is stored and only
            // Validate reports on it.
            set { _default = value; }
        }
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Color of the left line style of the box.
        /// </summary>
        [ExpressionBaseType(typeof(ColorEx))]
        public ExpressionInfo Left
        {
            get { return _left; }
            set { _left = value; }
        }

        private ExpressionInfo _right = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Color of the right line style of the box.
        /// </summary>
        [ExpressionBaseType(typeof(ColorEx))]
        public ExpressionInfo Right
        {
            get { return _right; }
            set { _right = value; }
        }

        private ExpressionInfo _top = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Color of the top line style of the box.
        /// </summary>
        [ExpressionBaseType(typeof(ColorEx))]
        public ExpressionInfo Top
        {
            get { return _top; }
            set { _top = value; }
        }

        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Color of the bottom line style of the box.
        /// </summary>
        [ExpressionBaseType(typeof(ColorEx))]
        public ExpressionInfo Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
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

            // Warnings only; entries are gathered untyped and converted to ValidationEntry at the
            // end, so only ValidationEntry objects may be added.
            ArrayList entries = new ArrayList();
            ReportComponentChecks.AddWarning(Default, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Default", Default }, this);
			ReportComponentChecks.AddWarning(Bottom, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Bottom", Bottom }, this);
            ReportComponentChecks.AddWarning(Top, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Top", Top }, this);
            ReportComponentChecks.AddWarning(Left, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Left", Left }, this);
            ReportComponentChecks.AddWarning(Right, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Right", Right }, this);
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
}
