/*
 * Creates generators tied to a data source or DataSourceView: view generators from a DataSource
 * with an optional timeout and optional unit descriptions, binding factories, semantic model
 * generators taking a GeneratorScope, regenerators, and connection factories. GeneratorScope has
 * three values: Attribute, Role and Entity.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.Servicing;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal interface IGeneratorFactory
    {
        IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource, int? timeout);
        IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource, int? timeout, IEnumerable<IDataSourceViewUnitDescription> units);
        IBindingFactory CreateBindingFactory(DataSourceView dsv);
        ISemanticModelGenerator CreateSemanticModelGenerator(DataSourceView dataSourceView, GeneratorScope scope);

        ISemanticModelGenerator CreateSemanticModelRegenerator(DataSourceView dataSourceView);
        IDbConnectionFactory CreateDbConnectionFactory();
    }

    public enum GeneratorScope
    {
        Attribute,
        Role,
        Entity
    }
}
