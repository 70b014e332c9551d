/*
 * Creates the generators and factories used for model editing. Data source view generators are
 * made from a data source and an optional timeout. Binding factories, semantic model generators
 * and regenerators are made from a data source view, and connection factories need no input.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.Servicing;
using System.Collections.Generic;

namespace QuaveRen.Server.RestApi.Servicing
{
	internal interface IGeneratorFactory
	{
		IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource, int? timeout);
		IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource,  int? timeout, IEnumerable<IDataSourceViewUnitDescription> units);
		IBindingFactory CreateBindingFactory(DataSourceView dsv);
		/// <summary>
		/// The scope picks attribute, role or entity level; the regenerator takes no scope.
		/// </summary>
		ISemanticModelGenerator CreateSemanticModelGenerator(DataSourceView dataSourceView, GeneratorScope scope);
		ISemanticModelGenerator CreateSemanticModelRegenerator(DataSourceView dataSourceView);
		IDbConnectionFactory CreateDbConnectionFactory();
	}
}
