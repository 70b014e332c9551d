using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
    /// <summary>
    /// Provides caching behavior that should be applied to <see cref="BandedListWrapper"/> in order to avoid creation of intermediate objects that are quite expensive.
    /// </summary>
    internal sealed class BandedListWrapperPool
    {
        private readonly Dictionary<CustomReportItem, BandedListWrapper> _storage =
            new Dictionary<CustomReportItem, BandedListWrapper>();

        /// <summary>
        /// Creates the wrapper on first request and returns the same instance for that item
        /// afterwards. This is not synchronized.
        /// </summary>
        internal BandedListWrapper this[CustomReportItem bandedList]
        {
            get
            {
                if (!_storage.ContainsKey(bandedList))
                    _storage[bandedList] = new BandedListWrapper(bandedList);
                return _storage[bandedList];
            }
        }
    }
}
