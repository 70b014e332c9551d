using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    #region CodeClassCollection
    /// <summary>
    /// A collection of CodeClass objects that refer to classes defined in the Code section.
    /// </summary>
    [Serializable]
    public sealed class CodeClassCollection : System.Collections.ObjectModel.Collection<CodeClass>
    {
        #region internal
        /// <summary>
        /// The internal constructor means only this assembly can create the collection.
        /// </summary>
        internal CodeClassCollection() { }
        #endregion internal

        internal void AddRange(IEnumerable<CodeClass> collection)
        {
            // A null source does nothing, which matches ChartSeriesCollection.AddRange.
            if (collection != null)
            {
                foreach (CodeClass codeClass in collection)
                {
                    Add(codeClass);
                }
            }
        }
    }
	#endregion CodeClassCollection
}
