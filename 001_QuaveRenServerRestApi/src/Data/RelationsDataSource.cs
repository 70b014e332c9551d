/*
 * Lists and creates relations between tables of a relational data source view behind a semantic
 * model. SelectRelations merges the view's logical relations with foreign keys read from the
 * database schema through GetDbRelations, converts both to RelationInfo and sorts them by name.
 * The two insert paths build a relation description, have the generator factory create a data
 * source view generator for the first data source, and replace the model's view with the one that
 * generator produces. Every path casts the view to RelationalDataSourceView and gets the user
 * context provider from the injected factory at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Definition.Api;
using QuaveRen.DataModel.RelationalProvider.Generation;
using DataSourceViewTools = QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.RelationalProvider.Generation.Api;
using QuaveRen.DataModel.RelationalProvider.Generation.Api.Contracts;
using QuaveRen.DataModel.RelationalProvider.Generation.Extensibility;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Data.Api;
using QuaveRen.DataModel.SemanticModeling.Data.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;

namespace QuaveRen.Server.RestApi.Data
{
	internal class RelationsDataSource : IRelationsDataSource
	{
		/// <summary>
		/// Passed as the builder name of every logical relation description created here.
		/// </summary>
		public const string BuilderName = "Sidewinder";
		private readonly IGeneratorFactory _generatorFactory;
		/// <summary>
		/// A factory rather than an instance: it is invoked on each schema read and each
		/// generation, so every call uses the provider returned at that moment.
		/// </summary>
		private readonly Func<IUserContextProvider> _userContextProvider;
		public RelationsDataSource(IGeneratorFactory generatorFactory, Func<IUserContextProvider> userContextProvider)
		{
			if (generatorFactory == null) {
				throw new ArgumentNullException("generatorFactory");
			}
			if (userContextProvider == null) {
				throw new ArgumentNullException("userContextProvider");
			}
			_generatorFactory = generatorFactory;
			_userContextProvider = userContextProvider;
		}

		public IEnumerable<RelationInfo> SelectRelations(DataSourceView dsv, Table table)
		{
			if (dsv == null) {
				throw new ArgumentNullException("dsv");
			}

			if (table == null) {
				throw new ArgumentNullException("table");
			}

			// Relations stored in the view are narrowed to logical ones, and foreign keys come
			// from the schema instead; nothing removes duplicates, so a logical relation and a
			// foreign key with the same name both appear.
			var logicalRelations = ((RelationalDataSourceView)dsv).Relations.Find(table).Where(x => x is LogicalRelation);
			var dbRelations = GetDbRelations(dsv, table.DbTableName, null);
			// The result is lazy: the schema query in GetDbRelations runs each time the sequence
			// is enumerated, not when this method returns.
			return logicalRelations.Select(RelationInfo.CreateFromRelation).Concat(dbRelations).OrderBy(x => x.Name);
		}

		public string InsertLogicalRelation(SemanticModel model, Entity sourceEntity, IEnumerable<string> sourceColumns, Entity targetEntity, IEnumerable<string> targetColumns,
			string description)
		{
			// Materialized once because each sequence is read twice, for the name here and again
			// for the columns in the other overload.
			sourceColumns = sourceColumns.ToArray();
			targetColumns = targetColumns.ToArray();
			// Example: entity Order with column CustomerId and entity Customer with column Id give
			// Order_CustomerId_Customer_Id; several columns on one side are joined with
			// underscores too.
			var name = sourceEntity.Name + "_" + string.Join("_", sourceColumns) + "_" + targetEntity.Name + "_" + string.Join("_", targetColumns);
			// Entities are mapped to their bound table names before delegating.
			InsertLogicalRelation(model, sourceEntity.Binding.Name, sourceColumns, targetEntity.Binding.Name, targetColumns, name, description);
			return name;
		}

		public void InsertLogicalRelation(SemanticModel model, string baseTableName, IEnumerable<string> baseColumnNames, string relatedTableName, IEnumerable<string> relatedColumnNames,
	string name, string description)
		{
			if (model == null) {
				throw new ArgumentNullException("model");
			}

			if (string.IsNullOrEmpty(baseTableName)) {
				throw new ArgumentException("The source table name should not be null or empty.", "baseTableName");
			}

			if (string.IsNullOrEmpty(relatedTableName)) {
				throw new ArgumentException("The target table name should not be null or empty.", "relatedTableName");
			}

			var dsv = (RelationalDataSourceView)model.DataSourceView;
			// Relations are always attached to the first data source of the view.
			var dataSource = dsv.DataSources[0];
			var btable = dsv.Tables.Find(baseTableName);
			var rtable = dsv.Tables.Find(relatedTableName);
			// Resolved with ToList so an unknown column throws ArgumentException from GetColumn
			// before any generator is created.
			var baseColumns = baseColumnNames.Select(x => GetColumn(btable, x)).ToList();
			var relatedColumns = relatedColumnNames.Select(x => GetColumn(rtable, x)).ToList();

			var relationDescriptions = new[] {
				new DataSourceViewTools.LogicalRelationDescription(
				dataSource.Name,
				BuilderName,
				baseColumns,
				relatedColumns,
				name,
				description
			)};

			// The generator receives the same descriptions it later applies, together with the
			// model's command timeout.
			IDataSourceViewGenerator generator = _generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), relationDescriptions);

			// Generation runs inside the state returned for this view and the current user
			// context; the produced view is stored on both the state and the model, and the state
			// is disposed even if generation throws.
			using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dsv, _userContextProvider.Invoke())) {
				model.DataSourceView = state.DataSourceView = generator.GenerateUnits(dsv, relationDescriptions);
			}
		}

		/// <summary>
		/// Turns a null result from Find into an ArgumentException that names both the column and
		/// the table.
		/// </summary>
		private static Column GetColumn(Table table, string columnName)
		{
			var column = table.Columns.Find(columnName);
			if (column == null) {
				throw new ArgumentException(string.Format("Column '{0}' does not extist on table '{1}'", columnName, table.DbTableName));
			}

			return column;
		}

		public void InsertRelation(SemanticModel model, Table table, string binding, string description)
		{
			var dsv = (RelationalDataSourceView)model.DataSourceView;
			var dataSource = dsv.DataSources.First();
			// Matches by exact, case-sensitive name among both logical relations and foreign keys,
			// which runs the lazy schema query once.
			var relation = SelectRelations(dsv, table).FirstOrDefault(x => x.Name == binding);
			if (relation == null) {
				throw new ArgumentException(string.Format("Relation '{0}' does not exist on table '{1}'", binding, table.DbTableName));
			}

			// Unlike the logical description, this one carries no builder name and reuses the
			// column objects already resolved on the found relation.
			var relationDescriptions = new[] {
				new DataSourceViewTools.RelationDescription(
				dataSource.Name,
				relation.SourceColumns.ToList(),
				relation.TargetColumns.ToList(),
				binding,
				description
			)};

			IDataSourceViewGenerator generator = _generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), relationDescriptions);

			using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dsv, _userContextProvider.Invoke())) {
				model.DataSourceView = state.DataSourceView = generator.GenerateUnits(dsv, relationDescriptions);
			}
		}

		private IEnumerable<RelationInfo> GetDbRelations(DataSourceView dataSourceView, string tableName, SchemaFilter filter)
		{
			// SelectRelations passes a null filter, so all foreign keys are read and then narrowed
			// by table name below.
			var relations = dataSourceView.GetSchema(SchemaType.ForeignKey, filter, _userContextProvider.Invoke()).OfType<ForeignKey>();
			var rdsView = (RelationalDataSourceView)dataSourceView;

			foreach (var relation in relations) {
				// The first column pair supplies the table names and schemas; First throws if a
				// key has no pairs.
				var r = relation.Relations.First();
				string stableName = r.Source.TableName;
				string stableSchema = r.Source.TableSchema;
				string dtableName = r.Target.TableName;
				string dtableSchema = r.Target.TableSchema;
				// A key is kept when the table is on either side, compared by name only, not
				// schema; for example, a key from Orders to Customers is returned for both Orders
				// and Customers.
				if (stableName == tableName || dtableName == tableName) {
					var scolumns = new List<string>();
					var dcolumns = new List<string>();
					foreach (var columnPair in relation.Relations) {
						scolumns.Add(columnPair.Source.ColumnName);
						dcolumns.Add(columnPair.Target.ColumnName);
					}

					// Find may yield null for a table outside the view; getColumn then returns an
					// empty list while the name lists stay filled.
					var stable = rdsView.Tables.Find(stableName, stableSchema);
					var dtable = rdsView.Tables.Find(dtableName, dtableSchema);

					Func<Table, IEnumerable<string>, IEnumerable<Column>> getColumn = (table, columnNames) => {
						var columns = new List<Column>();
						if (table != null) {
							// Names are matched against column names and against unique and
							// foreign key constraint names. Matched columns keep the key's pair
							// order, so source and target columns stay aligned.
							columns.AddRange(columnNames.Select(n => table.Columns.FirstOrDefault(x => x.DbColumnName == n)).Where(x => x != null));
							columns.AddRange(table.UniqueConstraints.Where(x => columnNames.Contains(x.DbConstraintName)).SelectMany(x => x.Columns));
							columns.AddRange(table.ForeignKeyConstraints.Where(x => columnNames.Contains(x.DbConstraintName)).SelectMany(x => x.Columns));
						}
						return columns;
					};

					// Database relations get an empty description and are marked as not logical.
					var info = new RelationInfo {
						Name = relation.Name,
						Description = string.Empty,
						SourceTableName = stableName,
						SourceTableSchema = stableSchema,
						SourceTable = stable,
						TargetTableName = dtableName,
						TargetTableSchema = dtableSchema,
						TargetTable = dtable,
						IsLogicalRelation = false,
						SourceColumns = getColumn(stable, scolumns),
						SourceColumnNames = scolumns,
						TargetColumns = getColumn(dtable, dcolumns),
						TargetColumnNames = dcolumns
					};

					yield return info;
				}
			}

		}
	}


	/// <summary>
	/// A lightweight structure that unifies the representation of <see cref="LogicalRelation"/> and the relations 
	/// found by going though the database IDataSchemaProvider.
	/// </summary>
	public sealed class RelationInfo
	{
		public string Name { get; set; }
		public string SourceTableName { get; set; }
		public string SourceTableSchema { get; set; }
		public Table SourceTable { get; set; }
		public string TargetTableName { get; set; }
		public string TargetTableSchema { get; set; }
		public Table TargetTable { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Specifies whether the relation has been created manually or extracted from database metadata.
		/// </summary>
		public bool IsLogicalRelation { get; set; }
		/// <summary>
		/// For database relations, these resolved columns can differ in count from the name lists,
		/// since unresolved names are dropped and constraint columns are added.
		/// </summary>
		public IEnumerable<Column> SourceColumns { get; set; }
		public IEnumerable<string> SourceColumnNames { get; set; }
		public IEnumerable<Column> TargetColumns { get; set; }
		public IEnumerable<string> TargetColumnNames { get; set; }

		/// <summary>
		/// Column lists are copied with ToList, but the name sequences are lazy projections over
		/// the relation's columns that are read again on each enumeration.
		/// </summary>
		public static RelationInfo CreateFromRelation(Relation relation)
		{
			return new RelationInfo {
				Name = relation.Name,
				Description = relation.Description,
				IsLogicalRelation = relation is LogicalRelation,
				SourceTableName = relation.SourceTable.DbTableName,
				SourceTableSchema = relation.SourceTable.DbSchemaName,
				SourceTable = relation.SourceTable,
				TargetTableName = relation.DestinationTable.DbTableName,
				TargetTableSchema = relation.DestinationTable.DbSchemaName,
				TargetTable = relation.DestinationTable,
				SourceColumns = relation.SourceColumns.ToList(),
				SourceColumnNames = relation.SourceColumns.Select(x => x.DbColumnName),
				TargetColumns = relation.DestinationColumns.ToList(),
				TargetColumnNames = relation.DestinationColumns.Select(x => x.DbColumnName),
			};
		}
	}
}
