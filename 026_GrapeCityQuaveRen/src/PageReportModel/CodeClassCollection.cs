using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a strongly typed <see cref="System.Collections.Generic.List{T}"/> of <see cref="CodeClass"/> objects.
    /// </summary>
    [Serializable]
    public sealed class CodeClassCollection : Collection<CodeClass>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeClassCollection"/> class.
        /// </summary>
        internal CodeClassCollection()
            : base()
        {
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="CodeClassCollection"/>.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="CodeClassCollection"/>.</param>
        internal void AddRange(IEnumerable<CodeClass> collection)
        {
            // A null source is ignored. Items go through Add one at a time in source order.
            if (collection == null)
                return;
            foreach (var item in collection)
                Add(item);
        }

    }
}
