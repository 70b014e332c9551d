/*
 * Bundles a data-source provider, its connection details, parameters, data set settings, report
 * type and project type into one mutable carrier with no behaviour; only ConnectionName is a
 * property, the rest are public fields.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.Design.Win.Internal;

internal class DataSourceInfo
{
    public DataSourceProvider DataSource;

    public string ConnectionName { get; set; }

    public string ConnectionString;

    public bool IsIntegratedSecurity;

    public IEnumerable<ConnectionParameter> Parameters;

    public DataSetSettings[] DataSets;

    public ReportTypes ReportType;

    public string ProjectType;
}
