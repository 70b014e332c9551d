/*
 * Creates a lookup from dataset name to dataset for a report, resolving shared datasets through a
 * resource locator.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    static class ReportExtensions
    {
        public static System.Func<string, IDataSet> CreateGetDataSetFn(this Report report, ResourceLocator resourceLocator)
        {
            // ToDictionary throws if two datasets share a name, and the lookup is case-sensitive.
            var dataSets = report.DataSets.ToDictionary(t => t.Name, t => t);
            return (dataSetName) =>
            {
                // Unknown names return null. A shared dataset is resolved again on every call, and
                // its result is not cached.
                if (!dataSets.TryGetValue(dataSetName, out var dataSet))
                    return null;

                return dataSet.SharedDataSet == null
                    ? dataSet
                    : SharedDocumentsManager.ResolveSharedDataSet(dataSet, resourceLocator);
            };
        }
    }
}
