using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents collection of child datasets.
    /// </summary>
    [Serializable]
    internal sealed class ChildDataSetCollection : Collection<IChildDataSet>
    {
        #region Constructor
        /// <summary>
        /// Constructs a ChildDataSetCollection object.
        /// </summary>
        public ChildDataSetCollection()
        {
        }
        #endregion Constructor
    }
}
