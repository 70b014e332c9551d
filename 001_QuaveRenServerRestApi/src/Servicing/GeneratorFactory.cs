/*
 * Builds data source view generators and semantic model generators, each loaded with a tool list
 * chosen by the calling method. Both kinds start from a new RelationalDataSourceViewProvider, so
 * only relational data sources and relational data source views are accepted, and any other type
 * throws NotSupportedException. Data source view generators come in three forms: estimation runs
 * table statistics only, full generation adds relation finding and column statistics, and
 * regeneration limits the statistics tools to tables named by the given units. Every tool list is
 * built anew on each call, so no tool instance is shared between generators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.Servicing;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal class GeneratorFactory : IGeneratorFactory
    {
        /// <summary>
        /// Checks the data source and picks the provider; the type check is the only gate, since
        /// the provider returned is always the relational one.
        /// </summary>
        private static IDataSourceViewProvider ResolveProvider(DataSource dataSource)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));

            if (!(dataSource is QuaveRen.DataModel.RelationalProvider.Data.RelationalDataSource))
                throw new NotSupportedException(string.Format("The specified data source of type {0} is not supported.",
                    dataSource.GetType()));

            return new RelationalDataSourceViewProvider();
        }

        /// <summary>
        /// Shared by all three data source view paths; a null timeout is passed through unchanged
        /// as the generator's CommandTimeout.
        /// </summary>
        private static IDataSourceViewGenerator CreateGenerator(DataSource dataSource, int? timeout)
        {
            var generator = ResolveProvider(dataSource).CreateDataSourceViewGenerator(dataSource.Provider);
            generator.CommandTimeout = timeout;
            return generator;
        }

        /// <summary>
        /// Static and outside the interface, so callers reach it through the class; it adds only
        /// TableStatisticsProvider.
        /// </summary>
        public static IDataSourceViewGenerator CreateDataSourceViewEstimationGenerator(DataSource dataSource, int? timeout)
        {
            var generator = CreateGenerator(dataSource, timeout);

            foreach (var tool in GetDsvEstimationTools())
                generator.Tools.Add(tool);

            return generator;
        }

        /// <summary>
        /// Full generation: RelationFinder runs alongside the four statistics tools.
        /// </summary>
        public IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource, int? timeout)
        {
            var generator = CreateGenerator(dataSource, timeout);

            foreach (var tool in GetDsvGenerationTools())
                generator.Tools.Add(tool);

            return generator;
        }

        public IDataSourceViewGenerator CreateDataSourceViewGenerator(DataSource dataSource, int? timeout, IEnumerable<IDataSourceViewUnitDescription> units)
        {
            // Units are checked before the generator is created, so a null list fails without
            // touching the data source.
            if (units == null)
                throw new ArgumentNullException(nameof(units));

            var generator = CreateGenerator(dataSource, timeout);

            var usedTables = StripTableNames(units);

            foreach (var tool in GetDsvRegenerationTools())
            {
                // Every tool that is a StatisticsProvider gets each collected table name added to
                // its Tables; other tools are added as they are.
                var generatorTool = tool as StatisticsProvider;
                if (generatorTool != null)
                {
                    usedTables.ForEach(x => generatorTool.Tables.Add(x));
                }
                generator.Tools.Add(tool);
            }

            return generator;
        }

        private static IEnumerable<IDataSourceViewGeneratorTool> GetDsvEstimationTools() => new IDataSourceViewGeneratorTool[]
        {
            new TableStatisticsProvider()
        };

        private static IEnumerable<IDataSourceViewGeneratorTool> GetDsvGenerationTools() => new IDataSourceViewGeneratorTool[]
        {
            new RelationFinder(true),
            new TableStatisticsProvider(),
            new ColumnUniquenessStatisticsProvider(),
            new ColumnWidthStatisticsProvider(),
            new ColumnScaleStatisticsProvider()
        };

        /// <summary>
        /// Same as the full generation list minus RelationFinder.
        /// </summary>
        private static IEnumerable<IDataSourceViewGeneratorTool> GetDsvRegenerationTools() => new IDataSourceViewGeneratorTool[]
        {
            new TableStatisticsProvider(),
            new ColumnUniquenessStatisticsProvider(),
            new ColumnWidthStatisticsProvider(),
            new ColumnScaleStatisticsProvider()
        };

        /// <summary>
        /// Collects the tables a set of units touches into a HashSet, so repeats collapse under
        /// DbTableName's equality. Tables come from the table name, from each source and target
        /// column's table for relations, from the column's table, or from the procedure's schema
        /// and table names; units of any other type add nothing. Example: a relation from one
        /// Orders column to one Customers column, plus a column of Orders, makes three Add calls
        /// naming two tables.
        /// </summary>
        private static IEnumerable<QuaveRen.DataModel.RelationalProvider.Definition.DbTableName> StripTableNames(IEnumerable<IDataSourceViewUnitDescription> units)
        {
            var dbTableNames = new HashSet<QuaveRen.DataModel.RelationalProvider.Definition.DbTableName>();
            foreach (var unit in units)
            {
                if (unit is TableDescription)
                {
                    dbTableNames.Add(new QuaveRen.DataModel.RelationalProvider.Definition.DbTableName(
                        ((TableDescription)unit).TableName));
                }
                else if (unit is RelationDescription)
                {
                    Func<QuaveRen.DataModel.RelationalProvider.Definition.Column,
                        QuaveRen.DataModel.RelationalProvider.Definition.DbTableName> selector =
                        x =>
                            new QuaveRen.DataModel.RelationalProvider.Definition.DbTableName(x.Table.DbSchemaName,
                                x.Table.DbTableName);

                    var relation = (RelationDescription)unit;
                    relation.SourceColumns.ForEach(x => dbTableNames.Add(selector(x)));
                    relation.TargetColumns.ForEach(x => dbTableNames.Add(selector(x)));
                }
                else if (unit is ColumnDescription)
                {
                    var column = (ColumnDescription)unit;
                    dbTableNames.Add(new QuaveRen.DataModel.RelationalProvider.Definition.DbTableName(column.Table.DbSchemaName,
                        column.Table.DbTableName));
                }
                else if (unit is ProcedureDescription)
                {
                    var procedure = (ProcedureDescription)unit;
                    dbTableNames.Add(new QuaveRen.DataModel.RelationalProvider.Definition.DbTableName(procedure.SchemaName,
                        procedure.TableName));
                }
            }
            return dbTableNames;
        }

        /// <summary>
        /// Uses only the view's first data source; a view with no data sources gives null, which
        /// ResolveProvider rejects with ArgumentNullException.
        /// </summary>
        public IBindingFactory CreateBindingFactory(DataSourceView dsv)
        {
            if (dsv == null)
                throw new ArgumentNullException(nameof(dsv));

            return ResolveProvider(dsv.DataSources.FirstOrDefault());
        }

        /// <summary>
        /// Semantic counterpart of the data source view CreateGenerator: only a
        /// RelationalDataSourceView is accepted, and the tool list is left to the caller.
        /// </summary>
        private static ISemanticModelGenerator CreateGenerator(DataSourceView dataSourceView)
        {
            if (dataSourceView == null)
                throw new ArgumentNullException(nameof(dataSourceView));

            QuaveRen.DataModel.SemanticModeling.Extensibility.IDataSourceViewProvider provider;
            if (dataSourceView is QuaveRen.DataModel.RelationalProvider.Definition.RelationalDataSourceView)
            {
                provider = new RelationalDataSourceViewProvider();
            }
            else
            {
                throw new NotSupportedException(string.Format("The specified data source view of type {0} is not supported.",
                    dataSourceView.GetType()));
            }

            return provider.CreateSemanticModelGenerator();
        }

        /// <summary>
        /// Unlike CreateSemanticModelGenerator, the generator's existing tools are not cleared, so
        /// the two regeneration tools are appended to whatever the provider already supplied.
        /// </summary>
        public ISemanticModelGenerator CreateSemanticModelRegenerator(DataSourceView dataSourceView)
        {
            var generator = CreateGenerator(dataSourceView);

            foreach (var tool in GetSemanticRegenerationTools())
                generator.Tools.Add(tool);

            return generator;
        }

        public IDbConnectionFactory CreateDbConnectionFactory()
        {
            return new DbConnectionFactory();
        }

        /// <summary>
        /// The scope decides the tool set; an unknown scope throws before the generator's tools are
        /// touched.
        /// </summary>
        public ISemanticModelGenerator CreateSemanticModelGenerator(DataSourceView dataSourceView, GeneratorScope scope)
        {
            var generator = CreateGenerator(dataSourceView);


            List<ISemanticModelGeneratorTool> tools = new List<ISemanticModelGeneratorTool>();
            switch (scope)
            {
                case GeneratorScope.Attribute:
                    tools.AddRange(AttributeScopeTools);
                    break;

                case GeneratorScope.Role:
                    tools.AddRange(RoleScopeTools);
                    break;

                case GeneratorScope.Entity:
                    tools.AddRange(EntityScopeTools);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(scope));
            }

            // Clearing drops any tools the provider put in by default, so only the scope's tools
            // run, in the order of EntityScopeTools.
            generator.Tools.Clear();
            foreach (var tool in tools)
            {
                generator.Tools.Add(tool);
            }

            return generator;
        }

        private static IEnumerable<ISemanticModelGeneratorTool> GetSemanticRegenerationTools() => new ISemanticModelGeneratorTool[]
        {
            new VariationGenerator(),
            new AttributeNameProvider()
        };

        /// <summary>
        /// Both subsets filter a fresh EntityScopeTools array by tool type, keeping its order; for
        /// example, the attribute scope holds just those of the fourteen entity tools that are
        /// AttributeTool instances.
        /// </summary>
        private static IEnumerable<ISemanticModelGeneratorTool> AttributeScopeTools => EntityScopeTools.OfType<AttributeTool>().Cast<ISemanticModelGeneratorTool>();
        private static IEnumerable<ISemanticModelGeneratorTool> RoleScopeTools => EntityScopeTools.OfType<RoleTool>().Cast<ISemanticModelGeneratorTool>();
        /// <summary>
        /// Each read builds fourteen new tool instances; the listed order is the order they are
        /// added to the generator.
        /// </summary>
        private static IEnumerable<ISemanticModelGeneratorTool> EntityScopeTools => new ISemanticModelGeneratorTool[]
        {
            new EntityStatisticsAnalyzer(),
            new AttributeGenerator(),
            new HiddenAttributeGenerator(),
            new AttributeUniquenessAnalyzer(),
            new VariationGenerator(),
            new ExtendedFormatProvider(),
            new RoleGenerator(),
            new EntityAggregateGenerator(),
            new LookupFinder(),
            new IdentifyingAttributeBuilder(),
            new DefaultDetailAttributeBuilder(),
            new EntityNameProvider(),
            new RoleNameProvider(),
            new AttributeNameProvider()
        };
    }
}
