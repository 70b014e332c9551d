using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the point values of a <see cref="Series"/>
    /// </summary>
    /// <remarks>
    /// <para class="body">An object of this class ca be assigned to an <see cref="Series"/> object's <see cref="Series.YValues"/> property.</para>
    /// </remarks>
    /// <seealso cref="Series.YValues"/>
    public class SeriesValues : SeriesValuesBase
    {
        internal readonly int[] _levels;
        /// <summary>
        /// Set from the colorBy argument: true means the colors come from the secondary category
        /// values.
        /// </summary>
        internal bool _colorBySecondaryCategoryValues;

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="SeriesValues"/> class
        /// </summary>
        /// <param name="values">The point values of the <see cref="Series"/></param>
        public SeriesValues(IEnumerable values) : base(values)
        {
        }

        /// <summary>
        /// Loading constructor. The bool only tells this overload apart from the public one and has
        /// no other effect.
        /// </summary>
        internal SeriesValues(Sheet sheet, SingleTargetFormula formula, Object[] values, bool dummy)
            : base(sheet, formula, values, dummy)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SeriesValues"/> class
        /// </summary>
        /// <param name="sheet">The <see cref="Sheet"/> containing the source values.</param>
        /// <param name="sourceRange">The source values</param>
        /// <param name="cellReferenceMode">The interpretation mode (a1 / realtive / offset) of the supplied source values.</param>
        /// <param name="colorBy">
        /// Indicates whether the specified value range is a source of colored bubble range (i.e. series values, 
        /// index = 1, and <see cref="SeriesValuesColorBy.NumericalValue"/>), or primary series from the categories range (i.e. category values, index = 0, and <see cref="SeriesValuesColorBy.SecondaryCategory"/>).
        /// </param>
        public SeriesValues(Sheet sheet, String sourceRange, CellReferenceMode? cellReferenceMode = null,SeriesValuesColorBy colorBy = SeriesValuesColorBy.NumericalValue)
            : base(sheet, sourceRange, cellReferenceMode)
        {
            _colorBySecondaryCategoryValues = (colorBy == SeriesValuesColorBy.SecondaryCategory);
        }

        /// <summary>
        /// Returns null when there is no formula and no values. When a formula is present, the
        /// loaded values are kept alongside it.
        /// </summary>
        internal static SeriesValues DeSerialize(Sheet sheet, SingleTargetFormula formula, Object[] serializedValues)
        {
            Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, "sheet");

            if (formula == null)
            {
                if (serializedValues == null || serializedValues.Length == 0)
                    return null;

                return new SeriesValues(serializedValues);
            }

            SeriesValues values = new SeriesValues(sheet, formula, serializedValues, false);
            return values;
        }

        #endregion // Constructors

        #region Owner

        /// <summary>The series the values are the values (or bubble sizes) of.</summary>
        internal Series Owner { get; private set; }

        /// <summary>Ties the values to the series they were given to.</summary>
        internal void InitializeOwner(Series owner)
        {
            this.Owner = owner;
        }

        /// <summary>A shifted or restored formula changes what the series shows.</summary>
        internal override void OnFormulaChanged()
        {
            base.OnFormulaChanged();

            if (this.Owner != null)
                ((IChartObject)this.Owner).OnPropertyChanged();
        }

        #endregion // Owner

        #region Base class overrides

        /// <summary>
        /// Returns the raw stored state with no evaluation: the stored array itself, not a copy,
        /// and the formula text in its default format.
        /// </summary>
        internal object[] GetValues(out String formula, out int[] levels)
        {
            // Null when the values are a fixed list.
            formula = _formula != null ? _formula.ToString() : null;
            levels = _levels;
            return _values;
        }

        #endregion // Base class overrides
    }
}
