/*
 * Lists the relations of a table in a relational data source view and adds relations to a semantic
 * model by regenerating its view. SelectRelations merges the logical relations stored in the view
 * with foreign keys read from the database schema. InsertRelation picks one of those relations by
 * name and adds it again, while InsertLogicalRelation builds a new logical relation from column
 * names. Both insert paths build a one-entry description array, create a generator for the view's
 * first data source, resolve connection string tokens for the current user context and assign the
 * generated view back to the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi.Data
{
    /// <summary>
    /// Its methods cast the DataSourceView they receive to RelationalDataSourceView, so a view of
    /// any other type fails with an InvalidCastException.
    /// </summary>
    internal class RelationsDataSource :
        IRelationsDataSource
    {
        #region Constructors and Destructor

        /// <summary>
        /// Both dependencies are required, and the constructor throws ArgumentNullException as soon
        /// as either one is null.
        /// </summary>
        public RelationsDataSource(
            IGeneratorFactory generatorFactory,
            Func<IUserContextProvider> userContextProvider)
        {
            if (generatorFactory == null)
            {
                throw new ArgumentNullException("generatorFactory");
            }
            if (userContextProvider == null)
            {
                throw new ArgumentNullException("userContextProvider");
            }

            _generatorFactory = generatorFactory;
            _userContextProvider = userContextProvider;
        }

        #endregion

        #region Public Methods and Operators

        public IEnumerable<RelationInfo> SelectRelations(DataSourceView dsv, Table table)
        {
            if (dsv == null)
            {
                throw new ArgumentNullException("dsv");
            }
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // Keeps only the LogicalRelation entries that Find returns for the table, because the
            // database relations are added separately from the schema below.
            IEnumerable<Relation> logicalRelations =
                ((RelationalDataSourceView)dsv).Relations.Find(table)
                .Where(x => x is LogicalRelation);

            // GetDbRelations is an iterator, so the schema is not queried until the returned
            // sequence is enumerated.
            IEnumerable<RelationInfo> dbRelations = GetDbRelations(dsv, table.DbTableName);

            // Logical and database relations are merged into one list sorted by Name.
            // InsertRelation relies on that name to pick a single entry.
            return logicalRelations.Select(RelationInfo.CreateFromRelation)
                .Concat(dbRelations)
                .OrderBy(x => x.Name);
        }

        /// <summary>
        /// Creates a new Logical Relation in the Semantic Model
        /// </summary>
        /// <param name="model">Semantic Model</param>
        /// <param name="sourceEntity">Source Entity</param>
        /// <param name="sourceColumns">Source Columns</param>
        /// <param name="targetEntity">Target Entity</param>
        /// <param name="targetColumns">Target Columns</param>
        /// <param name="description">Relation Description</param>
        /// <returns>The name of the new logical relation</returns>
        public string InsertLogicalRelation(
            SemanticModel model,
            Entity sourceEntity,
            IEnumerable<string> sourceColumns,
            Entity targetEntity,
            IEnumerable<string> targetColumns,
            string description)
        {
            // The column sequences are materialized once because they are enumerated twice, first
            // for the name and again in the overload.
            sourceColumns = sourceColumns.ToArray();
            targetColumns = targetColumns.ToArray();

            // For example, entity Order with column CustomerId and entity Customer with column Id
            // gives the name Order_CustomerId_Customer_Id.
            string name = sourceEntity.Name + "_" +
                          string.Join("_", sourceColumns) + "_" +
                          targetEntity.Name + "_" +
                          string.Join("_", targetColumns);

            // The entities' Binding.Name values are passed as table names, because the overload
            // looks tables up in the view by name.
            InsertLogicalRelation(
                model,
                sourceEntity.Binding.Name,
                sourceColumns,
                targetEntity.Binding.Name,
                targetColumns,
                name,
                description);

            return name;
        }

        public void InsertLogicalRelation(
            SemanticModel model,
            string baseTableName,
            IEnumerable<string> baseColumnNames,
            string relatedTableName,
            IEnumerable<string> relatedColumnNames,
            string name,
            string description)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (string.IsNullOrEmpty(baseTableName))
            {
                throw new ArgumentException("The source table name should not be null or empty.", "baseTableName");
            }
            if (string.IsNullOrEmpty(relatedTableName))
            {
                throw new ArgumentException("The target table name should not be null or empty.", "relatedTableName");
            }

            var dsv = (RelationalDataSourceView)model.DataSourceView;
            // Only the first data source of the view is used, both for the description and for the
            // generator.
            DataSource ds = dsv.DataSources[0];

            Table btable = dsv.Tables.Find(baseTableName);
            Table rtable = dsv.Tables.Find(relatedTableName);

            // ToList forces every column lookup to run now, so an unknown column name raises an
            // ArgumentException before any generation starts.
            List<Column> baseColumns = baseColumnNames.Select(x => GetColumn(btable, x)).ToList();
            List<Column> relatedColumns = relatedColumnNames.Select(x => GetColumn(rtable, x)).ToList();

            // A single description, tagged with BuilderName, is passed both to the generator
            // factory and to GenerateUnits.
            DataSourceViewTools.LogicalRelationDescription[] descriptions =
            {
                                     new DataSourceViewTools.LogicalRelationDescription(
                                                                    ds.Name,
                                                                    BuilderName,
                                                                    baseColumns,
                                                                    relatedColumns,
                                                                    name,
                                                                    description),
                                 };

            IDataSourceViewGenerator generator = _generatorFactory.CreateDataSourceViewGenerator(
                ds,
                model.GetCommandTimeout(),
                descriptions);

            // The user context is fetched fresh for each call. The state returned for the resolved
            // connection string tokens is disposed when the block ends.
            using (ConnectionStringFacility.IDataSourceViewState state = ConnectionStringFacility.ProcessConnectionStringTokens(dsv, _userContextProvider()))
            {
                // The chained assignment stores the generated view on the state first and then on
                // the model.
                model.DataSourceView = state.DataSourceView =
                    generator.GenerateUnits(dsv, descriptions);
            }
        }

        public void InsertRelation(SemanticModel model, Table table, string binding, string description)
        {
            var dsv = (RelationalDataSourceView)model.DataSourceView;
            DataSource ds = dsv.DataSources.First();

            // Matches binding against the relation names produced by SelectRelations, which for
            // database relations are the foreign key names. A name that no relation has throws an
            // ArgumentException.
            RelationInfo relation = SelectRelations(dsv, table).FirstOrDefault(x => x.Name == binding);
            if (relation == null)
            {
                throw new ArgumentException(string.Format("Relation '{0}' does not exist on table '{1}'", binding, table.DbTableName));
            }

            // Unlike a logical relation, this description carries no builder name. It reuses the
            // column objects that were already resolved for the selected relation.
            DataSourceViewTools.RelationDescription[] descriptions =
            {
                                     new DataSourceViewTools.RelationDescription(
                                                             ds.Name,
                                                             relation.SourceColumns.ToList(),
                                                             relation.TargetColumns.ToList(),
                                                             binding,
                                                             description),
                                 };

            IDataSourceViewGenerator generator = _generatorFactory.CreateDataSourceViewGenerator(
                ds,
                model.GetCommandTimeout(),
                descriptions);

            using (ConnectionStringFacility.IDataSourceViewState state = ConnectionStringFacility.ProcessConnectionStringTokens(dsv, _userContextProvider()))
            {
                model.DataSourceView =
                    state.DataSourceView =
                    generator.GenerateUnits(dsv, descriptions);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves one column by name and throws an ArgumentException naming both the column and
        /// the table when the lookup returns null.
        /// </summary>
        private static Column GetColumn(Table table, string columnName)
        {
            Column c = table.Columns.Find(columnName);
            if (c == null)
            {
                throw new ArgumentException(
                    String.Format("Column '{0}' does not extist on table '{1}'", columnName, table.DbTableName));
            }
            return c;
        }

        /// <summary>
        /// Builds one RelationInfo per foreign key that touches the table. Each entry is produced
        /// lazily as the caller enumerates the result.
        /// </summary>
        private IEnumerable<RelationInfo> GetDbRelations(DataSourceView dataSourceView, string tableName, SchemaFilter filter = null)
        {
            IEnumerable<ForeignKey> fks = dataSourceView.GetSchema(SchemaType.ForeignKeys, filter,
                                                                   _userContextProvider()).OfType<ForeignKey>();
            var dsv = (RelationalDataSourceView) dataSourceView;

            foreach (ForeignKey fk in fks)
            {
                // The table names and schemas come from the first column pair of the key, so a key
                // with no pairs makes First throw.
                ConstraintRelation firstRelation = fk.Relations.First();
                string sourceTable = firstRelation.Source.TableName;
                string sourceTableSchema = firstRelation.Source.TableSchema;
                string targetTable = firstRelation.Target.TableName;
                string targetTableSchema = firstRelation.Target.TableSchema;

                // Only table names are compared, not schemas, so a key on a same-named table in
                // another schema is also kept.
                if (sourceTable != tableName && targetTable != tableName)
                    continue;

                // The pairs are collected in order, so index i of the source list corresponds to
                // index i of the target list.
                List<string> sourceColumnNames = new List<string>();
                List<string> targetColumnNames = new List<string>();
                foreach (ConstraintRelation relation in fk.Relations)
                {
                    sourceColumnNames.Add(relation.Source.ColumnName);
                    targetColumnNames.Add(relation.Target.ColumnName);
                }

                // Unlike the name check above, these lookups include the schema. The result may be
                // null when the view does not contain the table.
                Table sTable = dsv.Tables.Find(sourceTable, sourceTableSchema);
                Table tTable = dsv.Tables.Find(targetTable, targetTableSchema);

                // Returns an empty list when the table is null. Otherwise it resolves each name as
                // a column by DbColumnName, silently dropping names that do not match.
                Func<Table, IEnumerable<string>, IEnumerable<Column>> getColumns = (table, columnNames) =>
                {
                    var columns = new List<Column>();

                    if (table != null)
                    {
                        columns.AddRange(columnNames
                            .Select(n => table.Columns.FirstOrDefault(x => x.DbColumnName == n))
                            .Where(x => x != null));
                        // The same names are also matched against unique and foreign key
                        // constraint names, and the columns of every matching constraint are
                        // appended.
                        columns.AddRange(table.UniqueConstraints.Where(x => columnNames.Contains(x.DbConstraintName)).SelectMany(x => x.Columns));
                        columns.AddRange(table.ForeignKeyConstraints.Where(x => columnNames.Contains(x.DbConstraintName)).SelectMany(x => x.Columns));
                    }

                    return columns;
                };

                // Database relations get an empty description and are always marked as
                // non-logical.
                yield return new RelationInfo
                {
                    Name = fk.Name,
                    Description = string.Empty,
                    SourceTableName = sourceTable,
                    SourceTableSchema = sourceTableSchema,
                    SourceTable = sTable,
                    TargetTableName = targetTable,
                    TargetTableSchema = targetTableSchema,
                    TargetTable = tTable,
                    IsLogicalRelation = false,
                    SourceColumns = getColumns(sTable, sourceColumnNames),
                    SourceColumnNames = sourceColumnNames,
                    TargetColumns = getColumns(tTable, targetColumnNames),
                    TargetColumnNames = targetColumnNames
                };
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Identifies the builder on every logical relation description created by
        /// InsertLogicalRelation.
        /// </summary>
        public const string BuilderName = "Sidewinder";

        #endregion

        #region Fields

        private readonly IGeneratorFactory _generatorFactory;

        /// <summary>
        /// Invoked once per schema read or insert rather than cached, so each call receives the
        /// user context that is current at that moment.
        /// </summary>
        private readonly Func<IUserContextProvider> _userContextProvider;

        #endregion
    }
}
