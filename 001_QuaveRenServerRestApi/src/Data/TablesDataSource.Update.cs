using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.RestApi.Servicing;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;
using SchemaColumn = QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column;

namespace QuaveRen.Server.RestApi.Data
{
    internal static partial class TablesDataSource
    {
        /// <summary>
        /// Brings the view's table up to date with the database: the table's columns that the view
        /// lacks are added; the view's own (logical) columns stay.
        /// </summary>
        private static void UpdateTable(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, Table table)
        {
            var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            using (ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
            using (var reader = new TableDescription(dataSourceView.DataSources[0].Name, table.DbTableName, table.DbSchemaName)
                       .GetData(dataSourceView, GetDataBehavior.SchemaOnly, model.GetCommandTimeout()))
            {
                foreach (var column in reader.GetSchema().OfType<SchemaColumn>().Where(c => table.Columns.Find(c.Name) == null).ToArray())
                    table.Columns.Add(new Column { Name = column.Name, DbColumnName = column.Name, DataType = column.DataType });
            }
        }
    }
}
