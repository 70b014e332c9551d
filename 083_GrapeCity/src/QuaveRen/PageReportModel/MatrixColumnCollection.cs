using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies the Columns model element of <see cref="Matrix"/>.
    /// </summary>
    [Serializable]
    public sealed class MatrixColumnCollection : System.Collections.ObjectModel.Collection<MatrixColumn>
    {
        /// <summary>
        /// Instances are created inside this assembly only; callers reach the collection through
        /// its owning matrix.
        /// </summary>
        internal MatrixColumnCollection() { }

        /// <summary>
        /// Adds the specified range of items to the columns collection of a matrix.
        /// </summary>
        public void AddRange(IEnumerable<MatrixColumn> collection)
        {
            // A null sequence is ignored rather than rejected; a null element inside the sequence
            // is still added.
            if (collection == null)
                return;
            foreach (var item in collection)
                Add(item);
        }
    }
}
