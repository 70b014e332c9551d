/*
 * Collects BiffStyle records in insertion order, duplicates allowed, and exposes them as an
 * IEnumerable over the live list, so later additions show up in it.
 */
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
    internal class ExcelBuiltInStyles
    {
        private readonly List<BiffStyle> _stylesArray = new List<BiffStyle>(10);

        public ExcelBuiltInStyles()
        {
        }

        internal IEnumerable<BiffStyle> Styles
        {
            get
            {
                return this._stylesArray;
            }
        }

        public void AddRec(BiffStyle style)
        {
            this._stylesArray.Add(style);
        }

        /// <summary>
        /// Appends every entry of SpreadUtility.DEFAULT_BUILTINSTYLES after whatever is already
        /// held; a second call appends them again.
        /// </summary>
        public void AddDefaults()
        {
            foreach (BiffStyle style in SpreadUtility.DEFAULT_BUILTINSTYLES)
            {
                this.AddRec(style);
            }
        }

        public void Clear()
        {
            this._stylesArray.Clear();
        }
    }
}
