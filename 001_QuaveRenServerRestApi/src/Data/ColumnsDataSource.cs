/*
 * Adds and removes columns in the relational data source view behind a semantic model entity. A
 * helper resolves a model attribute to its physical column through the entity's table binding.
 * InsertColumn either binds to an existing table column, generating it first if it is absent, or
 * creates a logical column from an SQL expression. In both cases it regenerates the view inside a
 * connection-string token scope and writes the result back to model.DataSourceView. DeleteColumn
 * drops the non-primary-key unique constraints that use the column, then removes the column unless
 * a primary key contains it.
 */
using System;
using System.Linq;

using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation;
using DataSourceViewTools = QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;

namespace QuaveRen.Server.RestApi.Data
{
	internal static class AttributeExtensions
	{
		public static Column GetAttributeColumn(this QuaveRen.DataModel.SemanticModeling.Definition.Attribute attribute)
		{
			// Yields null when the attribute, its entity, model or binding is missing, and also
			// when the table or column lookup fails.
			if (attribute?.Entity == null || attribute.SemanticModel == null || attribute.Binding == null)
			{
				return null;
			}

			// A model whose view is not a RelationalDataSourceView makes this cast throw
			// InvalidCastException.
			var table = ((RelationalDataSourceView)attribute.SemanticModel.DataSourceView).Tables.Find(((BindableItem)attribute.Entity).Binding.Name);
			return table?.Columns.Find(attribute.Binding.Name);
		}
	}

	internal static class ColumnsDataSource
	{
		/// <summary>
		/// Returns the name the column ends up with: the expression itself for bindings, otherwise
		/// friendlyName or a fresh GUID string.
		/// </summary>
		public static string InsertColumn(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, string entityId, string friendlyName, string expression, bool isBinding, string description)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			if (string.IsNullOrEmpty(friendlyName))
			{
				throw new ArgumentException("The column name should not be null or empty.", nameof(friendlyName));
			}

			if (string.IsNullOrEmpty(expression))
			{
				throw new ArgumentException("The SQL expression is incorrect.", nameof(expression));
			}

			var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
			// Only the first data source of the view is used for generation.
			var dataSource = dataSourceView.DataSources[0];
			// entityId must parse as a Guid, or the constructor throws FormatException.
			var entity = model.FindItem<Entity>(new Guid(entityId));
			var table = dataSourceView.Tables.Find(entity.Binding.Name);

			if (isBinding)
			{
				// In binding mode the expression is treated as a physical column name.
				var realColumn = table.Columns.Find(expression);

				if (realColumn == null)
				{
					var columnDescription = new DataSourceViewTools.ColumnDescription(dataSource.Name, table, expression, description);
					var columnDescriptions = new DataSourceViewTools.ColumnDescription[] { columnDescription };
					var generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), columnDescriptions);

					using (var state = dataSourceView.ProcessConnectionStringTokens(userContextProvider))
					{
						// The generated view is assigned to both the scope state and the model
						// before the scope is disposed.
						model.DataSourceView = state.DataSourceView = generator.GenerateUnits(dataSourceView, columnDescriptions);
					}
				}

				return expression;
			}

			// If the table already has a column named "Total", the logical column is stored under
			// a new GUID name and "Total" is kept only as its FriendlyName.
			var columnName = table.Columns.Find(friendlyName) != null ? Guid.NewGuid().ToString() : friendlyName;
			var descriptions = new[]
			{
				new DataSourceViewTools.LogicalColumnDescription(dataSource.Name, table, columnName, expression, description)
			};
			var dataSrcViewGenerator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), descriptions);

			using (var state = dataSourceView.ProcessConnectionStringTokens(userContextProvider))
			{
				state.DataSourceView = dataSourceView = (RelationalDataSourceView)dataSrcViewGenerator.GenerateUnits(dataSourceView, descriptions);
			}

			if (string.CompareOrdinal(columnName, friendlyName) != 0)
			{
				// For some providers Oracle, Sql Server logical columns require names
				// with *invariant* characters, e.g. [\w]+
				// The following code changes
				// the FriendlyName property of newly added logical column to needed value.
				table = dataSourceView.Tables.Find(entity.Binding.Name);
				table.Columns.Find(columnName).FriendlyName = friendlyName;
			}

			model.DataSourceView = dataSourceView;

			return columnName;
		}
		
		/// <summary>
		/// Does nothing when the column is not in the entity's table.
		/// </summary>
		public static void DeleteColumn(SemanticModel model, Guid entityId, string columnName)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentException("The column name should not be null or empty.", nameof(columnName));
			}

			var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
			var entity = model.FindItem<Entity>(entityId);
			var table = dataSourceView.Tables.Find(entity.Binding.Name);
			var column = table.Columns.Find(columnName);

			if (column != null)
			{
				// delete all unique constraints that include this column 
				foreach (var constraint in table.UniqueConstraints
					.Where(constraint => !constraint.IsPrimaryKey && constraint.Columns.Any(col => col.Equals(column)))
					.ToList())
				{
					table.Constraints.Remove(constraint);
				}

				// A column that is part of the primary key stays in the table, although its other
				// unique constraints are already gone.
				if (table.UniqueConstraints.Count(constraint => constraint.IsPrimaryKey && constraint.Columns.Any(col => col.Equals(column))) == 0)
				{
					// delete column, if the table doesn't include primary key constraint that contains this column
					table.Columns.Remove(column);
				}
			}
		}
	}
}
