/*
 * Lists the stored procedures of a relational data source view as ProcedureInfo records, and lets
 * callers add procedures and result columns to a semantic model. Lookups go through GetSchema with
 * an optional name/schema filter, and Convert turns each schema Procedure into a ProcedureInfo
 * whose parameters are flagged as supported or not. The insert methods build one generation unit
 * and regenerate the model's data source view while connection-string tokens are processed. They
 * then look the object up again in the new view and store that view back on the model. GetData
 * runs a procedure by binding and returns its reader.
 */
using System;
using System.Collections;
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
using RelationalModelParameter = QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Parameter;

namespace QuaveRen.Server.RestApi.Data
{
    internal static partial class ProcedureDataSource
    {
        public static IEnumerable<ProcedureInfo> SelectProcedures(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView)
        {
            // A null filter asks for every procedure. The Select below is deferred, so Convert
            // runs only when the caller enumerates the result, and runs again on each enumeration.
            IEnumerable<Procedure> procedures = GetSchema(userContextProvider, dataSourceView, null);
            return procedures.Select(x => Convert(generatorFactory, dataSourceView, x));
        }

        public static ProcedureInfo SelectProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string binding)
        {
            return FindProcedure(generatorFactory, userContextProvider, dataSourceView, binding);
        }

        public static ProcedureInfo SelectProcedure(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string name, string schema)
        {
            return FindProcedure(generatorFactory, userContextProvider, dataSourceView, name, schema);
        }

        private static bool IsSupportedParameter(RelationalModelParameter parameter)
        {
            // A parameter counts only if its mode includes the Input flag and its CLR type is one
            // of the scalar types below, so a supported type on an output-only parameter still
            // fails.
            return (parameter.Mode & ParameterMode.Input) != 0 && IsSupportedParameterType(parameter.DataType);
        }

        private static bool IsSupportedParameterType(Type type)
        {
            if (type == null)
                return false;
            // Any type code not listed falls through to false: Guid, byte[] and int? all report
            // TypeCode.Object, and Empty and DBNull are not listed either.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                case TypeCode.String:
                    return true;
            }
            return false;
        }

        private static ProcedureInfo FindProcedure(
            IGeneratorFactory generatorFactory,
            IUserContextProvider userContextProvider,
            DataSourceView dataSourceView,
            string binding)
        {
            // The binding is split into name and schema and passed to the name/schema overload, so
            // both forms of SelectProcedure end in the same filtered lookup.
            var dbTableName = DbTableName.ParseFromBinding(binding);
            return FindProcedure(generatorFactory, userContextProvider, dataSourceView, dbTableName.TableName, dbTableName.SchemaName);
        }

        private static ProcedureInfo FindProcedure(
            IGeneratorFactory generatorFactory,
            IUserContextProvider userContextProvider,
            DataSourceView dataSourceView,
            string name,
            string schema)
        {
            var procedures = GetSchema(userContextProvider, dataSourceView, new SchemaFilter(schema, name));
            // Returns the first converted match, or null when the filtered schema query yields
            // nothing.
            return (from x in procedures select Convert(generatorFactory, dataSourceView, x)).FirstOrDefault();
        }

        public static string InsertProcedure(
            IGeneratorFactory generatorFactory,
            IUserContextProvider userContextProvider,
            SemanticModel model,
            string name,
            string description,
            string binding,
            IEnumerable<ProcedureParameterDescription> parameters)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The table name cannot be null or empty.");
            if (string.IsNullOrEmpty(binding))
                throw new ArgumentException("The procedure binding cannot be null or empty.");

            RelationalDataSourceView dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            DataSource dataSource = dataSourceView.DataSources[0];
            DbTableName dbTableName = DbTableName.ParseFromBinding(binding);
            string schema = dbTableName.SchemaName;
            string procedureName = dbTableName.TableName;
            // If the binding already names a procedure in the view, no generation happens: the
            // procedure is updated with the given parameters and the caller's binding is returned
            // as passed in.
            var procedure = (StoredProcedureTable)dataSourceView.Tables.Find(procedureName, schema);
            if (procedure != null)
            {
                UpdateProcedure(generatorFactory, userContextProvider, model, procedure, parameters);
                return binding;
            }

            // A single ProcedureDescription unit for the view's first data source drives the
            // generator, which also receives the model's command timeout.
            var procDescription = new ProcedureDescription(dataSource.Name, procedureName, schema, parameters);
            var units = new[] {procDescription};
            IDataSourceViewGenerator generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), units);
            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
            {
                // The regenerated view is assigned to both the local variable and the token state
                // inside the using block, so whatever the state does on disposal works on the new
                // view rather than the old one.
                state.DataSourceView = dataSourceView = (RelationalDataSourceView)generator.GenerateUnits(dataSourceView, units);
            }
            // The procedure is fetched again from the view the generator returned, because the
            // earlier lookup found nothing. The cast and the FriendlyName assignment assume
            // generation added it.
            procedure = (StoredProcedureTable)dataSourceView.Tables.Find(procedureName, schema);
            procedure.FriendlyName = name;
            // The model points at the new view only after the procedure has been named. The
            // returned binding is built by the binding factory from the new view instead of
            // echoing the input binding.
            model.DataSourceView = dataSourceView;
            IBindingFactory bindingFactory = generatorFactory.CreateBindingFactory(dataSourceView);
            return bindingFactory.CreateBinding(procedure).Name;
        }

        public static IDataReader GetData(
            IUserContextProvider userContextProvider,
            SemanticModel model,
            string binding,
            IEnumerable<ProcedureParameterDescription> parameters,
            GetDataBehavior behavior)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (string.IsNullOrEmpty(binding))
                throw new ArgumentException("The procedure binding cannot be null or empty.");

            RelationalDataSourceView dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            DataSource dataSource = dataSourceView.DataSources[0];
            DbTableName dbTableName = DbTableName.ParseFromBinding(binding);
            var procDescription = new ProcedureDescription(dataSource.Name, dbTableName.TableName, dbTableName.SchemaName, parameters);
            IDataReader reader;
            // Connection-string tokens are processed only for the duration of the GetData call.
            // The reader is returned after the using block has ended.
            using (ConnectionStringFacility.ProcessConnectionStringTokens(model.DataSourceView, userContextProvider))
            {
                reader = procDescription.GetData(dataSourceView, behavior, model.GetCommandTimeout());
            }
            return reader;
        }

        public static string InsertColumn(
            IGeneratorFactory generatorFactory,
            IUserContextProvider userContextProvider,
            SemanticModel model,
            StoredProcedureTable procedure,
            IEnumerable<ProcedureParameterDescription> parameters,
            string binding)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (procedure == null)
                throw new ArgumentNullException(nameof(procedure));

            // An existing column that matches the binding skips generation entirely, and its
            // element name is returned.
            Column column = procedure.Columns.Find(binding);
            if (column != null)
                return column.ElementName;

            RelationalDataSourceView dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            DataSource dataSource = dataSourceView.DataSources.First();
            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
            {
                var columnDescription = new ProcedureColumnDescription(dataSource.Name, procedure, binding, parameters);
                var units = new[] {columnDescription};
                IDataSourceViewGenerator generator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), units);
                // As in InsertProcedure, the state is given the regenerated view before it is
                // disposed.
                state.DataSourceView = dataSourceView = (RelationalDataSourceView)generator.GenerateUnits(dataSourceView, units);
            }
            // The procedure is looked up again by database name and schema in the regenerated
            // view. The new view is stored on the model only when both it and the column are
            // found; otherwise null is returned and the model keeps its old view.
            procedure = dataSourceView.Tables.Find(procedure.DbTableName, procedure.DbSchemaName) as StoredProcedureTable;
            if (procedure != null && (column = procedure.Columns.Find(binding)) != null)
            {
                model.DataSourceView = dataSourceView;
                return column.ElementName;
            }
            return null;
        }

        private static LogicalRelationDescription BuildRelationDescription(
            string dataSourceName,
            RelationalDataSourceView dataSourceView,
            string name, string description,
            IEnumerable<Column> sourceColumns,
            IEnumerable<Column> targetColumns)
        {
            // Both column lists are mapped onto the given view. If either contains a column that
            // cannot be found there, no relation is built and null is returned.
            var cSource = ResolveColumns(dataSourceView, sourceColumns);
            var cTarget = ResolveColumns(dataSourceView, targetColumns);
            if (cSource == null || cTarget == null)
                return null;
            return new LogicalRelationDescription(dataSourceName, "Sidewinder", cSource, cTarget, name, description);
        }

        /// <summary>
        /// Matches each column by its table's database name and schema and by its database column
        /// name, not by reference, so columns from another view map onto their counterparts in this
        /// one. The first miss returns null, while an empty input gives an empty, non-null
        /// collection.
        /// </summary>
        private static Collection<Column> ResolveColumns(
            RelationalDataSourceView dataSourceView,
            IEnumerable<Column> oldColumns)
        {
            var columns = new Collection<Column>();
            foreach (var column in oldColumns)
            {
                var t = dataSourceView.Tables.Find(column.Table.DbTableName, column.Table.DbSchemaName);
                if (t == null)
                    return null;
                var c = t.Columns.Find(column.DbColumnName);
                if (c == null)
                    return null;
                columns.Add(c);
            }
            return columns;
        }

        private static ProcedureInfo Convert(
            IGeneratorFactory generatorFactory,
            DataSourceView dataSourceView,
            Procedure procedure)
        {
            if (procedure == null)
                throw new ArgumentNullException(nameof(procedure));
            // The binding comes from the binding factory for the procedure's schema and name,
            // while the friendly name is the bare procedure name.
            var result = new ProcedureInfo
            {
                Binding = CreateProcedureBinding(generatorFactory, dataSourceView, procedure.Schema, procedure.Name),
                FriendlyName = procedure.Name,
                Type = TableType.StoredProcedure
            };
            // With no parameters, Description stays unset and the Parameters list stays empty.
            if (procedure.Parameters != null && procedure.Parameters.Any())
            {
                foreach (var parameter in procedure.Parameters.Select(Convert))
                {
                    result.Parameters.Add(parameter);
                }
                // Example: with parameters id (int) and data (byte[]), the joined list is "id"
                // followed by data formatted through the not-supported template, and that text
                // fills the parameters template.
                result.Description = string.Format(
                    SR.ProcedureDataSource_ProcedureParametersTemplate,
                    string.Join(
                        ", ",
                        result.Parameters.Select(
                            x => x.IsSupported
                                ? x.Name
                                : string.Format(
                                    SR.ProcedureDataSource_NotSupportedProcedureParameterTemplate,
                                    x.Name)).ToArray()));
            }
            // True when at least one parameter is unsupported, so a procedure with no parameters
            // is never restricted.
            result.IsRestricted = result.Parameters.Any(p => !p.IsSupported);
            return result;
        }

        private static ProcedureParameterInfo Convert(RelationalModelParameter parameter)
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
            IBindingFactory factory = generatorFactory.CreateBindingFactory(dsv);
            return factory.CreateTableBinding(name, schema).Name;
        }

        private static IEnumerable<Procedure> GetSchema(IUserContextProvider userContextProvider, DataSourceView dataSourceView, SchemaFilter filter)
        {
            return dataSourceView.GetSchema(SchemaType.Procedure, filter, userContextProvider).OfType<Procedure>();
        }

        private sealed class ParameterComparer : IEqualityComparer<ParameterComparer.Parameter>
        {
            /// <summary>
            /// Collections match only when the counts are equal and every distinct element of the
            /// first has an equal in the second. Intersect yields distinct items, so a duplicate
            /// lowers the count: {a, a} against {a, b} intersects to 1 item, not 2, giving false.
            /// </summary>
            public static bool AreSame(ICollection<Parameter> collection1, ICollection<Parameter> collection2)
            {
                if (collection1.Count != collection2.Count)
                    return false;
                return collection1.Intersect(collection2, new ParameterComparer()).Count() == collection1.Count;
            }

            public bool Equals(Parameter x, Parameter y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                    return false;
                // Compares name, CLR type and native type name. String == is ordinal and
                // case-sensitive, so names differing only in case are not equal.
                return x.Name == y.Name && x.DataType == y.DataType && x.NativeType == y.NativeType;
            }

            /// <summary>
            /// Hashes only the Name, which stays consistent with Equals because equal parameters
            /// always share a name. A null parameter or a null name hashes to 0.
            /// </summary>
            public int GetHashCode(Parameter parameter)
            {
                if (ReferenceEquals(parameter, null))
                    return 0;
                if (parameter.Name == null)
                    return 0;
                return parameter.Name.GetHashCode();
            }

            internal class Parameter
            {
                public string Name { get; set; }
                public Type DataType { get; set; }
                public string NativeType { get; set; }
            }
        }
    }
}
