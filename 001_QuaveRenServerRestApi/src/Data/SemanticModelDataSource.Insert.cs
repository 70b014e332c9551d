using System;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.RestApi.Servicing;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi.Data
{
    internal partial class SemanticModelDataSource
    {
        /// <summary>
        /// Adds an entity over the view's table of the binding, with an attribute for each of its
        /// columns, and runs the entity generator over it.
        /// </summary>
        /// <returns>The semantic model that contains the new entity.</returns>
        public static SemanticModel InsertEntity(IGeneratorFactory generatorFactory, SemanticModel model, string tableName, string name, string description)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The entity name should be specified.", nameof(name));

            var view = (RelationalDataSourceView)model.DataSourceView;
            var table = view.Tables.Find(tableName) ?? throw new ArgumentException($"The table '{tableName}' is not in the data source view.", nameof(tableName));
            var entity = new Entity(Guid.NewGuid(), name)
            {
                Description = description,
                CollectionName = name,
                Binding = generatorFactory.CreateBindingFactory(view).CreateBinding(table)
            };
            model.Entities.Add(entity);
            foreach (var column in table.Columns)
                entity.Fields.Add(CreateColumnAttribute(column, column.FriendlyName ?? column.Name, null));

            var generator = generatorFactory.CreateSemanticModelGenerator(view, GeneratorScope.Entity);
            generator.RestrictEntities(x => x == entity);
            return generator.GenerateUnits(model, new ISemanticModelUnitDescription[0]);
        }

        /// <summary>Adds an attribute bound to a column of the entity's table, with its variations.</summary>
        /// <returns>The semantic model that contains the new attribute.</returns>
        public static SemanticModel InsertAttribute(IGeneratorFactory generatorFactory, SemanticModel model, string entityId, string columnName, string name, string description)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var entity = ResolveItem<Entity>(model, entityId);
            var table = ((RelationalDataSourceView)model.DataSourceView).Tables.Find(entity.Binding.Name);
            var column = table.Columns.Find(columnName) ?? throw new ArgumentException($"The column '{columnName}' is not in the table.", nameof(columnName));
            var attribute = CreateColumnAttribute(column, name, description);
            entity.Fields.Add(attribute);
            return GenerateVariations(generatorFactory, model, attribute);
        }

        static Attribute CreateColumnAttribute(Column column, string name, string description) => new Attribute(Guid.NewGuid(), name)
        {
            Description = description,
            Binding = new ColumnBinding(column.Name),
            DataType = column.Type.ToSemanticType(),
            Nullable = column.IsNullable
        };
    }
}
