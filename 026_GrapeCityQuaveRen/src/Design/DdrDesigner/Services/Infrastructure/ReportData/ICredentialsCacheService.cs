/*
 * Keeps credentials keyed by data source, with a nullable lookup result, single-entry removal and
 * a full clear.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal interface ICredentialsCacheService
    {
        Credentials? GetCredentials(DataSource dataSource);

        void SetCredentials(DataSource dataSource, Credentials credentials);

        void ClearCredentials(DataSource dataSource);

        void Clear();
    }
}
