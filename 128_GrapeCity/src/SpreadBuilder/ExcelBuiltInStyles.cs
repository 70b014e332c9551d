/*
 * Collects BiffStyle records in insertion order. AddDefaults appends the entries of
 * SpreadUtility.DEFAULT_BUILTINSTYLES, and nothing checks for duplicates, so calling it twice
 * without Clear lists them twice.
 */
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    ///    Summary description for ExcelBuiltInStyles.
    /// </summary>
    internal class ExcelBuiltInStyles
    {
        /// <summary>
        /// 10 is only the initial capacity; the list grows as needed.
        /// </summary>
        private readonly List<BiffStyle> _stylesArray = new List<BiffStyle>(10);

        #region Constructors (1)

        public ExcelBuiltInStyles()
        {
        }

        #endregion Constructors

        #region Properties (1)

        internal IEnumerable<BiffStyle> Styles => _stylesArray;

        #endregion Properties

        #region Methods (4)

        // Public Methods (4)

        public void AddRec(BiffStyle style)
        {
            _stylesArray.Add(style);
        }

        public void AddDefaults()
        {
            foreach (var style in SpreadUtility.DEFAULT_BUILTINSTYLES)
            {
                AddRec(style);
            }
        }

        public void Clear()
        {
            _stylesArray.Clear();
        }

        #endregion Methods
    }
}
