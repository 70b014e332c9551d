/*
 * Declares a callback type that supplies login credentials for a report's data source.
 */
using GrapeCity.QuaveRen;
using System;

namespace GrapeCity.BI.Data.DataProviders
{
    [CLSCompliant(false)]
    public delegate LoginPasswordCredentials ResolveCredentials(QuaveRen.PageReportModel.DataSource dataSource, string reportName);
}
