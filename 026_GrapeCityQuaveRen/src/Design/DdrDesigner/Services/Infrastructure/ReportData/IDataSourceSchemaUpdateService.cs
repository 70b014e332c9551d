/*
 * Announces when a data source schema update starts and when it stops, through two events that
 * share one handler type.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal delegate void DataSourceSchemaUpdateEventHandler(object sender, DataSourceSchemaUpdateEventArgs args);

    internal interface IDataSourceSchemaUpdateService
    {
        event DataSourceSchemaUpdateEventHandler UpdateStarted;

        event DataSourceSchemaUpdateEventHandler UpdateStopped;
    }
}
