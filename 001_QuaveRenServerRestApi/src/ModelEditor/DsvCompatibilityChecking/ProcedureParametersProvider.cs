/*
 * Finds the semantic-model entity bound to a stored procedure and returns its parameters, each as
 * a data type paired with a value expression. Null means the model has no such entity, and an
 * empty dictionary means the entity has no parameter list.
 */
namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
    using System.Collections.Generic;
    using System.Linq;
    using DataModel.SemanticModeling.Definition;
    using DataModel.SemanticModeling.Extensibility.Generation;
    using RestApi.Servicing;
    using IServiceProvider = Server.Servicing.IServiceProvider;

    /// <summary>
    /// Represents the behavior of client code that can provide actual stored procedure parameter values.
    /// </summary>
    internal sealed class ProcedureParametersProvider : IProcedureParametersProvider
    {
        private readonly SemanticModel _model;
        private readonly IServiceProvider _serviceProvider;

        public ProcedureParametersProvider(SemanticModel model, IServiceProvider serviceProvider)
        {
            _model = model;
            _serviceProvider = serviceProvider;
        }

        public IDictionary<string, KeyValuePair<DataType, Expression>> GetParameters(
            DataSourceView dsv, string schema, string name)
        {
            // Turns schema and name into the binding name the generator would give this table in
            // dsv, so that it can be compared with each entity's Binding.Name. Entities without a
            // binding are skipped.
            var bindingFactory = _serviceProvider.Get<IGeneratorFactory>().CreateBindingFactory(dsv);
            string binding = bindingFactory.CreateTableBinding(name, schema).Name;

            Entity procedureEntity =
                _model.Entities.FirstOrDefault(x => x.Binding != null && x.Binding.Name == binding);

            if (procedureEntity == null)
            {
                return null;
            }
            // Keyed by parameter Name. ToDictionary throws if two parameters share a name.
            if (procedureEntity.Parameters != null)
            {
                return procedureEntity.Parameters.ToDictionary(
                    x => x.Name,
                    x => new KeyValuePair<DataType, Expression>(x.Type, x.Value));
            }

            return new Dictionary<string, KeyValuePair<DataType, Expression>>();
        }
    }
}
