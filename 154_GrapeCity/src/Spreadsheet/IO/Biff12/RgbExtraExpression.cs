using System;
using GrapeCity.CalcEngine;

#pragma warning disable 618,1574
namespace GrapeCity.Spreadsheet.IO.Biff12
{
    /// <summary>
    /// RgbExtra expression.
    /// </summary>
    internal sealed class RgbExtraExpression : Expression
    {
        /// <summary>
        /// Rgb extra type
        /// </summary>
        public enum RgbExtraType
        {
            /// <summary>
            /// PtgExtraMem
            /// </summary>
            PtgExtraMem,

            /// <summary>
            /// PtgExtraCol
            /// </summary>
            PtgExtraCol,

            /// <summary>
            /// PtgBiff8
            /// </summary>
            PtgBiff8,

            /// <summary>
            /// PtgBiff8 data table
            /// </summary>
            PtgBiff8DataTable,
        }

        internal int _row;
        internal int _column;
        internal int _metadataIndex;

        /// <summary>
        /// Construct RgbExtraExpression
        /// </summary>
        /// <param name="type">The rgb extra expression type</param>
        public RgbExtraExpression(RgbExtraType type)
            : base(ExpressionTypes.Cube, 0)
        {
            this.Type = type;
        }

        /// <summary>
        /// Gets or sets expression type.
        /// </summary>
        public RgbExtraType Type { get; set; }

        #region Expression Overrides

        /// <inheritdoc/>
        protected internal override int ExpressionCount
        {
            // Has no child expressions, so GetExpression and SetExpression are never given a valid
            // index.
            get { return 0; }
        }

        /// <inheritdoc/>
        public override bool Equals(Expression other)
        {
            // Never equal, not even to itself, so two formulas that contain this marker never
            // compare as equal.
            return false;
        }

        /// <inheritdoc/>
        protected internal override Expression Clone(GrapeCity.CalcEngine.FormulaEngine engine)
        {
            // Returns the same instance instead of a copy, so any clone shares _row, _column,
            // _metadataIndex and Type with the source. Changing them on one changes all of them.
            return this;
        }

        /// <inheritdoc/>
        protected internal override Expression GetExpression(int index)
        {
            return null;
        }

        /// <inheritdoc/>
        protected internal override void SetExpression(int index, Expression expression)
        {
        }
        #endregion Expression Overrides
    }
}
