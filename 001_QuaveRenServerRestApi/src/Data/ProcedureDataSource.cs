/*
 * Lists, looks up, adds, refreshes and queries the stored procedures of a semantic model's
 * relational data source view. Lookups read the procedure schema through GetSchema, optionally
 * filtered by schema and name, and map each Procedure to a ProcedureInfo whose binding comes from
 * the generator factory. Changes build description units for the view's first data source and run
 * them through a data source view generator inside a connection-string token scope; where a method
 * stores a result, it puts the regenerated view back on the model. UpdateProcedure compares stored
 * parameters and result columns with live ones and rebuilds the procedure and its still-resolvable
 * relations when they differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Data.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;
using SchemaColumn = QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column;

namespace QuaveRen.Server.RestApi.Data
{
	/// <summary>
	/// Stateless helper: every dependency arrives as a parameter, so callers decide which model,
	/// view and user context each call works on.
	/// </summary>
	internal static class ProcedureDataSource
	{
		public static IEnumerable<ProcedureInfo> SelectProcedures(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
			DataSourceView dataSourceView)
		{
			// A null filter asks for all procedures; the query is deferred, so the schema is read
			// and each procedure converted only when the caller enumerates.
			return from x in GetSchema(userContextProvider, dataSourceView, null)
				select Convert(generatorFactory, dataSourceView, x);
		}

		public static ProcedureInfo SelectProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
				DataSourceView dataSourceView, string binding)
		{
			// The binding is parsed into name and schema by the private overload before the shared
			// lookup runs.
			return FindProcedure(generatorFactory, userContextProvider, dataSourceView, binding);
		}

		public static ProcedureInfo SelectProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
				DataSourceView dataSourceView, string name, string schema)
		{
			return FindProcedure(generatorFactory, userContextProvider, dataSourceView, name, schema);
		}

		private static bool IsSupportedParameter(Parameter parameter)
		{
			// The mode only needs to carry the In flag, so a mode combining In with other flags
			// also qualifies, provided the CLR type is one of the listed scalars.
			return parameter.Mode.HasFlag(ParameterModes.In) && IsSupportedParameterType(parameter.DataType);
		}

		private static bool IsSupportedParameterType(Type type)
		{
			// A parameter whose CLR type is unknown counts as unsupported.
			if (type == null)
				return false;

			// Type.GetTypeCode reports an enum by its underlying type, so an Int32-backed enum
			// passes; Nullable<T>, Guid, TimeSpan and byte[] all report Object and fall to the
			// default branch.
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Double:
				case TypeCode.Single:
				case TypeCode.Decimal:
				case TypeCode.Boolean:
				case TypeCode.Char:
				case TypeCode.DateTime:
				case TypeCode.String:
					return true;
				default:
					return false;
			}
		}

		private static ProcedureInfo FindProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
				DataSourceView dataSourceView, string binding)
		{
			// TableName carries the procedure name and SchemaName its schema.
			var dbTableName = DbTableName.ParseFromBinding(binding);
			return FindProcedure(generatorFactory, userContextProvider, dataSourceView, dbTableName.TableName, dbTableName.SchemaName);
		}

		private static ProcedureInfo FindProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
				DataSourceView dataSourceView, string name, string schema)
		{
			// The filter narrows the schema read to one schema/name pair; FirstOrDefault yields
			// null when the database has no such procedure.
			return (from x in GetSchema(userContextProvider, dataSourceView, new SchemaFilter(schema, name))
				select Convert(generatorFactory, dataSourceView, x)).FirstOrDefault();
		}

		public static string InsertProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model,
			string name, string description, string binding, IEnumerable<ProcedureParameterDescription> parameters)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("The table name cannot be null or empty.");
			if (string.IsNullOrEmpty(binding))
				throw new ArgumentException("The procedure binding cannot be null or empty.");

			// Only relational views are handled, and all generation here targets the first data
			// source of the view.
			var relationalDataSourceView = (RelationalDataSourceView) model.DataSourceView;
			var dataSource = relationalDataSourceView.DataSources[0];

			var dbTableName = DbTableName.ParseFromBinding(binding);
			var schemaName = dbTableName.SchemaName;
			var tableName = dbTableName.TableName;

			// If the binding already names an entry in the view, it is treated as the same
			// procedure: it is refreshed through UpdateProcedure and the caller's binding
			// returned, leaving the friendly name untouched.
			var procedure = (StoredProcedureTable) relationalDataSourceView.Tables.Find(tableName, schemaName);
			if (procedure != null)
			{
				UpdateProcedure(generatorFactory, userContextProvider, model, procedure, parameters);
				return binding;
			}

			var procedureDescription = new ProcedureDescription(dataSource.Name, tableName, schemaName, parameters);

			// The generator works on an array of description units; here it holds just the new
			// procedure.
			var units = new ProcedureDescription[1];
			units[0] = procedureDescription;

			var generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), units);
			// Generation runs inside the token scope, and the regenerated view is handed to the
			// scope's state as well as to the local variable before the scope is disposed.
			using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(relationalDataSourceView, userContextProvider))
				state.DataSourceView = relationalDataSourceView = (RelationalDataSourceView) generator.GenerateUnits(relationalDataSourceView, units);

			// The lookup must go against the regenerated view, because the old view object does
			// not hold the new table.
			procedure = (StoredProcedureTable) relationalDataSourceView.Tables.Find(tableName, schemaName);
			procedure.FriendlyName = name;

			// The model sees the new view only after the friendly name has been set on its
			// procedure.
			model.DataSourceView = relationalDataSourceView;

			// The returned binding comes from the binding factory for the stored table, so it can
			// differ in form from the binding the caller passed in.
			return generatorFactory.CreateBindingFactory(relationalDataSourceView).CreateBinding(procedure).Name;
		}

		public static IDataReader GetData(IUserContextProvider userContextProvider, SemanticModel model, string binding,
								IEnumerable<ProcedureParameterDescription> parameters, GetDataBehavior behavior)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (string.IsNullOrEmpty(binding))
				throw new ArgumentException("The procedure binding cannot be null or empty.");

			var relationalDataSourceView = (RelationalDataSourceView) model.DataSourceView;
			var dataSource = relationalDataSourceView.DataSources[0];

			var dbTableName = DbTableName.ParseFromBinding(binding);
			// This description is never added to the view; it only carries the procedure's
			// identity and parameter values so it can be executed.
			var procedureDescription = new ProcedureDescription(dataSource.Name, dbTableName.TableName, dbTableName.SchemaName, parameters);

			// Connection-string tokens are resolved for the user while the command is run.
			using (ConnectionStringFacility.ProcessConnectionStringTokens(model.DataSourceView, userContextProvider))
				return procedureDescription.GetData(relationalDataSourceView, behavior, model.GetCommandTimeout());
		}

		public static string InsertColumn(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model,
			StoredProcedureTable procedure, IEnumerable<ProcedureParameterDescription> parameters, string binding)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (procedure == null)
				throw new ArgumentNullException(nameof(procedure));

			// A column already present under this binding is returned as is, without running the
			// generator.
			var existingColumn = procedure.Columns.Find(binding);
			if (existingColumn != null)
				return existingColumn.ElementName;

			var relationalDataSourceView = (RelationalDataSourceView) model.DataSourceView;
			var dataSource = relationalDataSourceView.DataSources.First();
			using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(relationalDataSourceView, userContextProvider))
			{
				// The column unit gets the parameter values so the generator can work out the
				// column from the procedure's output.
				var columnDescription = new ProcedureColumnDescription(dataSource.Name, procedure, binding, parameters);

				var units = new[] {columnDescription};
				var generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), units);
				state.DataSourceView = relationalDataSourceView = (RelationalDataSourceView) generator.GenerateUnits(relationalDataSourceView, units);
			}

			// The procedure is looked up again by its database name and schema, since the object
			// passed in belongs to the old view.
			procedure = relationalDataSourceView.Tables.Find(procedure.DbTableName, procedure.DbSchemaName) as StoredProcedureTable;
			if (procedure == null)
				return null;

			var column = procedure.Columns.Find(binding);
			if (column == null)
				return null;

			// The model is changed only when both the procedure and the new column are found; on
			// either null return it keeps its previous view.
			model.DataSourceView = relationalDataSourceView;

			return column.ElementName;
		}

		public static bool UpdateProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model,
			StoredProcedureTable procedure, IEnumerable<ProcedureParameterDescription> parameters)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (procedure == null)
				throw new ArgumentNullException(nameof(procedure));
			if (parameters == null)
				throw new ArgumentNullException(nameof(parameters));

			var dataSourceView = (RelationalDataSourceView) model.DataSourceView;
			var dataSource = dataSourceView.DataSources.First();

			var schema = procedure.DbSchemaName;
			var name = procedure.DbTableName;

			// Relations touching the procedure are captured with their names and columns before
			// anything is removed, so they can be rebuilt against the regenerated view.
			var relations = (from x in dataSourceView.Relations
							where x.DestinationTable == procedure || x.SourceTable == procedure
							select new
							{
								Object = x,
								x.Name,
								x.Description,
								x.SourceColumns,
								TargetColumns = x.DestinationColumns
							}).ToArray();

			// Materialized once because the values are used both to read live columns and to build
			// the new unit.
			var parameterArray = parameters.ToArray();

			var result = GetSchema(userContextProvider, dataSourceView, new SchemaFilter(schema, name)).FirstOrDefault();
			if (result == null)
			{
				// When the database no longer has the procedure, its relations and table are
				// removed from the current view object and true is returned without regeneration.
				relations.ForEach(r => dataSourceView.Relations.Remove(r.Object));
				dataSourceView.Tables.Remove(procedure);
				return true;
			}

			// Stored parameters and live parameters are projected into one shape so
			// ParameterComparer can match them; the native type comes from NativeType on one side
			// and NativeDataType on the other.
			var currentParameters = (from x in procedure.Parameters
										select new ParameterComparer.Parameter
									{
										Name = x.Name,
										DataType = x.DataType,
										NativeType = x.NativeType
									}).ToList();

			var newParameters = (from x in result.Parameters
									select new ParameterComparer.Parameter
								{
									Name = x.Name,
									DataType = x.DataType,
									NativeType = x.NativeDataType
								}).ToList();

			var parametersAreTheSame = ParameterComparer.AreSame(currentParameters, newParameters);
			if (parametersAreTheSame)
			{
				// Columns are compared only when parameters match; any parameter change goes
				// straight to regeneration.
				var currentColumns = (from x in procedure.Columns
										select new TablesDataSource.ColumnComparer.Column
									{
										Name = x.DbColumnName,
										DataType = x.Type
									}).ToList();

				// Live columns are found by executing the procedure with the supplied parameter
				// values and reading the reader's schema.
				var newColumns = from x in GetData(userContextProvider, model, CreateProcedureBinding(generatorFactory, dataSourceView, schema, name), parameterArray, default(GetDataBehavior)).GetSchema().OfType<SchemaColumn>()
									select new TablesDataSource.ColumnComparer.Column
									{
										Name = x.Name,
										DataType = x.DataType
									};

				var columnsAreTheSame = TablesDataSource.ColumnComparer.AreSame(currentColumns, newColumns.ToList());
				// Nothing changed, so the view is left as it is and false tells the caller no
				// update happened.
				if (columnsAreTheSame)
					return false;
			}

			// Relations and the table are removed first so the generator adds a fresh table
			// instead of finding the old one.
			foreach (var r in relations)
				dataSourceView.Relations.Remove(r.Object);

			dataSourceView.Tables.Remove(procedure);

			using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
			{
				var procedureUnit = new ProcedureDescription(dataSource.Name, name, schema, parameterArray);
				var units = new[] {procedureUnit};

				var generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), units);
				dataSourceView = (RelationalDataSourceView) generator.GenerateUnits(dataSourceView, units);

				if (relations.Length > 0)
				{
					// Each relation is rebuilt against the new view; a relation whose columns no
					// longer all resolve yields null and is dropped.
					var relationUnits = (from relation in relations
										select BuildRelationDescription(dataSource.Name, dataSourceView, relation.Name, relation.Description, relation.SourceColumns, relation.TargetColumns))
										.Where(relationUnit => relationUnit != null).ToArray();
					if (relationUnits.Length > 0)
					{
						generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), relationUnits);
						dataSourceView = (RelationalDataSourceView) generator.GenerateUnits(dataSourceView, relationUnits);
					}
				}

				state.DataSourceView = dataSourceView;
			}

			// The model receives the regenerated view only after the procedure and relations have
			// both been generated.
			model.DataSourceView = dataSourceView;

			// True when the regenerated view holds a stored procedure under the same name and
			// schema.
			return dataSourceView.Tables.Find(name, schema) is StoredProcedureTable;
		}

		private static LogicalRelationDescription BuildRelationDescription(string dataSourceName, RelationalDataSourceView dataSourceView, string name,
			string description, IEnumerable<Column> sourceColumns, IEnumerable<Column> targetColumns)
		{
			var sourceColumnCollection = ResolveColumns(dataSourceView, sourceColumns);
			var targetColumnCollection = ResolveColumns(dataSourceView, targetColumns);

			// One unresolvable side discards the whole relation.
			if (sourceColumnCollection == null || targetColumnCollection == null)
				return null;

			return new LogicalRelationDescription(dataSourceName, "Sidewinder", sourceColumnCollection, targetColumnCollection, name, description);
		}

		/// <summary>
		/// Maps columns of the old view onto the new one by table name, schema and column name; for
		/// example Orders.CustomerId must exist again as a table and column, or the method returns
		/// null for the whole set. An empty input gives an empty collection, not null.
		/// </summary>
		private static Collection<Column> ResolveColumns(RelationalDataSourceView dataSourceView, IEnumerable<Column> oldColumns)
		{
			var columnCollection = new Collection<Column>();
			foreach (var column in oldColumns)
			{
				var table = dataSourceView.Tables.Find(column.Table.DbTableName, column.Table.DbSchemaName);
				if (table == null)
					return null;

				var resolvedColumn = table.Columns.Find(column.DbColumnName);
				if (resolvedColumn == null)
					return null;

				columnCollection.Add(resolvedColumn);
			}
			return columnCollection;
		}

		private static ProcedureInfo Convert(IGeneratorFactory generatorFactory, DataSourceView dataSourceView, Procedure procedure)
		{
			if (procedure == null)
				throw new ArgumentNullException(nameof(procedure));

			var result = new ProcedureInfo
			{
				Binding = CreateProcedureBinding(generatorFactory, dataSourceView, procedure.Schema, procedure.Name),
				FriendlyName = procedure.Name,
				Type = TableType.StoredProcedure
			};

			// A procedure without parameters keeps an empty parameter list and no description.
			if (procedure.Parameters != null && procedure.Parameters.Any())
			{
				foreach (var p in procedure.Parameters.Select(Convert))
					result.Parameters.Add(p);

				// The description lists parameter names joined by commas, with unsupported ones
				// wrapped in the not-supported template; for @Id (Int32) and @Blob (byte[]) it
				// joins "@Id" with the template applied to "@Blob".
				result.Description = string.Format(
					SR.ProcedureDataSource_ProcedureParametersTemplate,
					string.Join(
						", ",
						(from x in result.Parameters
						 select x.IsSupported
							? x.Name
							: string.Format(SR.ProcedureDataSource_NotSupportedProcedureParameterTemplate, x.Name)).ToArray()));
			}

			// One unsupported parameter is enough to mark the procedure restricted.
			result.IsRestricted = result.Parameters.Any(p => !p.IsSupported);
			return result;
		}

		private static ProcedureParameterInfo Convert(Parameter parameter)
		{
			return new ProcedureParameterInfo
			{
				Name = parameter.Name,
				DataType = parameter.DataType,
				HasDefault = parameter.HasDefault,
				IsSupported = IsSupportedParameter(parameter)
			};
		}

		private static string CreateProcedureBinding(IGeneratorFactory generatorFactory, DataSourceView dsv, string schema, string name)
		{
			// Procedures share the table binding format, built from name and schema.
			return generatorFactory.CreateBindingFactory(dsv).CreateTableBinding(name, schema).Name;
		}

		private static IEnumerable<Procedure> GetSchema(IUserContextProvider userContextProvider, DataSourceView dataSourceView, SchemaFilter filter)
		{
			// OfType drops any schema entries that are not Procedure objects.
			return dataSourceView.GetSchema(SchemaType.Procedure, filter, userContextProvider).OfType<Procedure>();
		}

		/// <summary>
		/// Matches parameter lists by name, CLR type and native type, ignoring order.
		/// </summary>
		private class ParameterComparer : IEqualityComparer<ParameterComparer.Parameter>
		{
			internal class Parameter
			{
				public string Name { get; set; }

				public Type DataType { get; set; }

				public string NativeType { get; set; }
			}

			internal static bool AreSame(ICollection<Parameter> collection1, ICollection<Parameter> collection2)
			{
				// Different counts settle the question before the set comparison runs.
				if (collection1.Count != collection2.Count)
					return false;

				// Intersect yields distinct matches, so equal counts mean every parameter found a
				// partner; for example [@A int, @B varchar] against [@B varchar, @A int] gives 2
				// of 2 and counts as the same, while duplicate entries in a list make the counts
				// differ.
				return collection1.Intersect(collection2, new ParameterComparer()).Count() == collection1.Count;
			}

			public bool Equals(Parameter x, Parameter y)
			{
				if (ReferenceEquals(x, y))
					return true;

				if (x == null || y == null)
					return false;

				// All three fields must agree; a changed native type alone counts as a different
				// parameter.
				return x.Name == y.Name && x.DataType == y.DataType && x.NativeType == y.NativeType;
			}

			public int GetHashCode(Parameter parameter)
			{
				if (parameter == null)
					return 0;

				// Hashing on the name alone stays consistent with Equals, since equal parameters
				// always share a name; a null name hashes to 0.
				return parameter.Name?.GetHashCode() ?? 0;
			}
		}
	}
}
