using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a strongly typed <see cref="System.Collections.Generic.List{T}"/> of <see cref="IChildDataSet"/> objects.
    /// </summary>
    [Serializable]
    internal sealed class ChildDataSetCollection : Collection<IChildDataSet>
    {
        /// <summary>
        /// Initializes a new instance of the <b>ChildDataSetCollection</b> class.
        /// </summary>
        public ChildDataSetCollection() 
            : base()
        {
        }
    }
}
