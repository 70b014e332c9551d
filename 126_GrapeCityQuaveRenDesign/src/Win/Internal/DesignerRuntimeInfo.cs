/*
 * Groups four get-only values about the designer's runtime: two flags, an array of data source
 * providers and a sequence of report types.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal struct DesignerRuntimeInfo
    {
        public bool VSHosted { get; }
        public bool AllowsStringsFromConfig { get; }
        public DataSourceProvider[] DataProviders { get; }
        public IEnumerable<ReportTypes> ReportTypes { get; }
    }
}
