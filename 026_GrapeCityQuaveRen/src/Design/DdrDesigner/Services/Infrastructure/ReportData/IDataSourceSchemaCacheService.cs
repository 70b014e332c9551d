/*
 * Caches one schema view per data set, with lookup, store, single-entry removal and full clear.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal interface IDataSourceSchemaCacheService
    {
        ISchemaView GetSchema(IDataSet dataSet);

        void SetSchema(IDataSet dataSet, ISchemaView schemaView);

        void Remove(IDataSet dataSet);

        void Clear();
    }
}
