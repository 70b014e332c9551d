/*
 * Adds and removes columns on the relational table bound to a semantic model entity. An insert
 * either binds to a physical column, generating it only when the table lacks it, or creates a
 * calculated column from an SQL expression under a unique key. Generation runs inside a
 * connection-string token scope, and the regenerated view is assigned back to the model. A delete
 * drops non-primary unique constraints that use the column, then the column itself unless a
 * primary key uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi.Data
{
    internal static class ColumnsDataSource
    {
        /// <summary>
        /// Returns the column key: the expression itself for a binding, or else the friendly name
        /// or a fresh GUID string.
        /// </summary>
        public static string InsertColumn(
            IGeneratorFactory generatorFactory,
            IUserContextProvider userContextProvider,
            SemanticModel model, string entityId, string friendlyName, string expression, bool isBinding, string description)
        {
            if (model == null) throw new ArgumentNullException("model");
            if (string.IsNullOrEmpty(friendlyName))
                throw new ArgumentException("The column name should not be null or empty.", "friendlyName");
            if (string.IsNullOrEmpty(expression))
                throw new ArgumentException("The SQL expression is incorrect.", "expression");

            var view = (RelationalDataSourceView)model.DataSourceView;
            // Generation uses the first data source of the view.
            var dataSource = view.DataSources[0];
            // entityId must parse as a GUID, or new Guid throws.
            var entity = model.FindItem<Entity>(new Guid(entityId));
            var relationalTable = view.Tables.Find(entity.Binding.Name);
            if (isBinding)
            {// Binding expression
                var column = relationalTable.Columns.Find(expression);
                // An existing column is reused as it is, and the description is not applied.
                if (column == null)
                {
                    var columnDescription = new DataSourceViewTools.ColumnDescription(
                        dataSource.Name, relationalTable, expression, description);
                    var columnDescriptions = new[] { columnDescription };
                    var generator = generatorFactory.CreateDataSourceViewGenerator(
                        dataSource,
                        model.GetCommandTimeout(),
                        columnDescriptions);

                    // Both the token scope and the model receive the generated view.
                    using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(view, userContextProvider))
                        model.DataSourceView = state.DataSourceView = generator.GenerateUnits(view, columnDescriptions);
                }
                return expression;
            }

            //Calculated expression
            var key = relationalTable.Columns.Find(friendlyName) == null ? friendlyName : Guid.NewGuid().ToString();
            // The key is the friendly name when no column already has it, else a new GUID string;
            // inserting "Total" beside an existing "Total" column gives a GUID key.
            var columData = new DataSourceViewTools.LogicalColumnDescription(dataSource.Name, relationalTable, key, expression, description);

            var gen = generatorFactory.CreateDataSourceViewGenerator(
                dataSource,
                model.GetCommandTimeout(),
                new[] { columData });

            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(view, userContextProvider))
                state.DataSourceView = view = (RelationalDataSourceView)gen.GenerateUnits(view, new[] { columData });

            // For a GUID key, the table is looked up again in the regenerated view and the new
            // column gets the friendly name.
            if (string.CompareOrdinal(key, friendlyName) != 0)
            {
                relationalTable = view.Tables.Find(entity.Binding.Name);
                relationalTable.Columns.Find(key).FriendlyName = friendlyName;
            }

            // The model gets the view only after that rename.
            model.DataSourceView = view;
            return key;
        }

        /// <summary>
        /// Does nothing when the column is not found.
        /// </summary>
        public static void DeleteColumn(SemanticModel model, Guid entityId, string columnName)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (string.IsNullOrEmpty(columnName))
                throw new ArgumentException("The column name should not be null or empty.", "columnName");

            var view = (RelationalDataSourceView)model.DataSourceView;
            var entity = model.FindItem<Entity>(entityId);
            var relationalTable = view.Tables.Find(entity.Binding.Name);
            var column = relationalTable.Columns.Find(columnName);

            if (column != null)
            {
                // Delete unique constraint that contains column
                var toRemoveUniqueConstraints = relationalTable.UniqueConstraints
                    .Where(constraint => !constraint.IsPrimaryKey && constraint.Columns.Any((col) => col.Equals(column)))
                    .ToList();

                // The list is built first so removing constraints does not change the sequence
                // being enumerated.
                foreach (var uc in toRemoveUniqueConstraints)
                    relationalTable.Constraints.Remove(uc);

                // A primary key that still contains the column keeps it in the table.
                var restOfUniqueConstraints = relationalTable.UniqueConstraints
                    .Where(constraint => constraint.IsPrimaryKey && constraint.Columns.Any((col) => col.Equals(column)))
                    .Count();

                // Delete column if it not presents in other unique constraints
                if (restOfUniqueConstraints == 0)
                    relationalTable.Columns.Remove(column);
            }
        }
    }
}
