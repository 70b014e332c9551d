/*
 * Decides whether a new relational data source view can replace the current one, and throws
 * InvalidRequestException at the first incompatibility found. Check walks the current view's
 * physical tables and relations and looks each one up in the new view, so extra objects in the new
 * view are allowed. Plain tables are compared by column name, column type and unique constraint.
 * Stored procedures are compared by parameter name and type, and then by the columns that the new
 * source returns when the procedure is run. Those runs use parameter values taken from the
 * semantic model and evaluated through the service provider.
 */
namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
    using System;
    using System.Collections.Generic;
    using System.Linq;    
    using DataModel.RelationalProvider.Definition;
    using DataModel.SemanticModeling.Data;
    using DataModel.SemanticModeling.Data.Definition;
    using DataModel.SemanticModeling.Definition;
    using DataModel.SemanticModeling.RelationalModel.Definition;
    using Extensibility;
    using RestApi.Servicing;    
    using Server.Servicing;
    using Column = DataModel.RelationalProvider.Definition.Column;
    using IServiceProvider = Server.Servicing.IServiceProvider;
    
    /// <summary>
    /// Checks if two data source views are compatible.
    /// </summary>
    [Obsolete("Should be removed after sprint 104.")]
    internal sealed class DsvCompatibilityChecker
    {
        /// <summary>
        /// All three collaborators are used only when a stored procedure table is checked, but each
        /// is required, and a null one throws ArgumentNullException.
        /// </summary>
        public DsvCompatibilityChecker(
            IProcedureParametersProvider parametersProvider, 
            IProcedureColumnsProvider columnsProvider, 
            IServiceProvider serviceProvider)
        {
            if (parametersProvider == null)
            {
                throw new ArgumentNullException("parametersProvider");
            }

            if (columnsProvider == null)
            {
                throw new ArgumentNullException("columnsProvider");
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            _parametersProvider = parametersProvider;
            _columnsProvider = columnsProvider;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Passes a null timeout, which CheckProcedure forwards unchanged to the columns provider.
        /// </summary>
        public void Check(RelationalDataSourceView currentDsv, RelationalDataSourceView newDsv)
        {
            Check(currentDsv, newDsv, null);
        }
        
        /// <summary>
        /// The check goes one way and stops at the first mismatch, in this order: tables and
        /// procedures as they appear in currentDsv, then relations. The method returns normally
        /// only when everything matched.
        /// </summary>
        public void Check(
            RelationalDataSourceView currentDsv,
            RelationalDataSourceView newDsv,
            int? commandTimeout)
        {
            if (currentDsv == null)
            {
                throw new ArgumentNullException("currentDsv");
            }

            if (newDsv == null)
            {
                throw new ArgumentNullException("newDsv");
            }
            
            // Filled lazily by the first CheckProcedure call through ref and reused for later
            // procedures. If currentDsv has no stored procedure tables, no connection to the new
            // source is opened.
            IList<Procedure> newProcedures = null;

            foreach (var currentTable in currentDsv.Tables)
            {
                // Logical tables are skipped entirely, so their columns and constraints are never
                // looked up in newDsv.
                if (currentTable is LogicalTable)
                {
                    continue;
                }

                var currentProcedure = currentTable as StoredProcedureTable;
                if (currentProcedure != null)
                {
                    CheckProcedure(currentProcedure, newDsv, ref newProcedures, commandTimeout);
                }
                else
                {
                    CheckTable(currentTable, newDsv);
                }
            }

            foreach (Relation currentRelation in currentDsv.Relations)
            {
                if (currentRelation is LogicalRelation)
                {
                    continue;
                }

                // Only the relation's Name is compared. A same-named relation with different
                // tables or columns still passes.
                var newRelation = newDsv.Relations.FirstOrDefault(x => x.Name == currentRelation.Name);
                if (newRelation == null)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_RelationNotFound,
                        currentRelation.Name));
                }
            }
        }

        /// <summary>
        /// The new table is matched by database schema and table name, not by model name. For
        /// example, a current table with DbSchemaName "dbo" and DbTableName "Orders" needs a new
        /// table with the same two values.
        /// </summary>
        private static void CheckTable(Table currentTable, RelationalDataSourceView newDsv)
        {
            var newTable = newDsv.Tables.FirstOrDefault(
                x => x.DbSchemaName == currentTable.DbSchemaName && x.DbTableName == currentTable.DbTableName);
            if (newTable == null)
            {
                throw new InvalidRequestException(string.Format(
                    RestApi.Resources.SR.ModelEditor_ModelNotCompatible_TableNotFound,
                    currentTable));
            }

            // Ensure that all non-logical columns are present in new table
            foreach (Column currentColumn in currentTable.Columns)
            {
                if (currentColumn is LogicalColumn)
                {
                    continue;
                }

                // Columns are looked up by ElementName, unlike procedure columns, which are
                // matched by database column name.
                Column newColumn = newTable.Columns.Find(currentColumn.ElementName);
                if (newColumn == null)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ColumnNotFound,
                        currentTable,
                        currentColumn));
                }

                // Types must be equal. For example, a current column of one ColumnType that has
                // another ColumnType in the new table throws ColumnTypeMismatch, and the message
                // carries both types.
                if (newColumn.ColumnType != currentColumn.ColumnType)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ColumnTypeMismatch,
                        currentTable,
                        currentColumn,
                        currentColumn.ColumnType,
                        newColumn.ColumnType));
                }
            }

            // Ensure that all non-logical constraints are present in new table
            foreach (UniqueConstraint uniqueConstraint in currentTable.UniqueConstraints)
            {
                // A constraint that serves as the destination of a logical relation in the current
                // view is not required in the new table. Every other constraint must exist there
                // under the same DbConstraintName.
                if (IsLogicalRelationUniqueConstraint(currentTable.DataSourceView, uniqueConstraint))
                {
                    continue;
                }

                if (newTable.UniqueConstraints.Any(x => x.DbConstraintName == uniqueConstraint.DbConstraintName))
                {
                    continue;
                }

                throw new InvalidRequestException(string.Format(
                    RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ConstraintNotFound,
                    uniqueConstraint.DbConstraintName,
                    currentTable));
            }
        }

        /// <summary>
        /// Loads the new source's procedure list, matches the procedure and its parameters, then
        /// runs it through the columns provider to compare result columns. The column step is
        /// skipped when the model has no entity for the procedure.
        /// </summary>
        private void CheckProcedure(StoredProcedureTable currentProcedure, DataSourceView newDsv, ref IList<Procedure> newProcedures, int? commandTimeout)
        {
            if (newProcedures == null)
            {
                // Uses only the first data source of newDsv, so the view must have at least one.
                // The connection is disposed once the function schema is read, and only Procedure
                // entries are kept.
                using (IDbConnection connection = newDsv.DataSources[0].CreateConnection())
                {
                    connection.Open();

                    newProcedures = connection
                        .GetDataSourceSchema(SchemaType.Function)
                        .OfType<Procedure>()
                        .ToList();
                }
            }

            var procedureSchema = currentProcedure.DbSchemaName;
            var procedureName = currentProcedure.DbTableName;
            // Matched on schema and name together, taken from the current procedure's DbSchemaName
            // and DbTableName.
            var newProcedure = newProcedures.FirstOrDefault(
                x => x.Schema == procedureSchema && x.Name == procedureName);
            if (newProcedure == null)
            {
                throw new InvalidRequestException(string.Format(
                    RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ProcedureNotFound,
                    currentProcedure));
            }

            // Ensure that all parameters are present in new procedure
            foreach (DataModel.RelationalProvider.Definition.FunctionParameter currentParameter in currentProcedure.Parameters)
            {
                // Each current parameter needs a same-named parameter in the new procedure with an
                // equal DataType. Extra new parameters are allowed.
                var newParameter = newProcedure.Parameters.FirstOrDefault(x => x.Name == currentParameter.Name);
                if (newParameter == null)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ParameterNotFound,
                        currentParameter.Name,
                        currentProcedure));
                }

                if (newParameter.DataType != currentParameter.DataType)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ParameterTypeMismatch,
                        currentProcedure,
                        currentParameter.Name,
                        currentParameter.DataType,
                        newParameter.DataType));
                }
            }

            // Get parameters used to get procedure columns
            var parameters = _parametersProvider.GetParameters(newDsv, procedureSchema, procedureName);
            // A null result means no model entity is bound to this procedure, so its result
            // columns are not checked.
            if (parameters == null)
            {
                // Procedure entity is not present in model
                return;
            }

            var evaluationService = _serviceProvider.Get<IEvaluationService>();
            // Parameters whose expression is null are left out instead of being passed as null.
            // For example, with expressions for "From" only and null for "To", values holds just
            // "From" with its evaluated result.
            var values =        
                parameters
                    .Where(x => x.Value.Value != null)
                    .ToDictionary(parameter => parameter.Key, parameter => evaluationService.Evaluate(parameter.Value.Value));

            // Materialized once, so that each current column is searched in the same list.
            var newColumns = _columnsProvider.GetColumns(procedureSchema, procedureName, values, commandTimeout).ToList();

            // Ensure that all columns are present in new procedure
            foreach (DataModel.RelationalProvider.Definition.Column currentColumn in currentProcedure.Columns)
            {
                // Only presence is checked: the current DbColumnName must equal a returned
                // column's Name. Types are not compared here, unlike plain table columns.
                var newColumn = newColumns.FirstOrDefault(x => x.Name == currentColumn.DbColumnName);
                if (newColumn == null)
                {
                    throw new InvalidRequestException(string.Format(
                        RestApi.Resources.SR.ModelEditor_ModelNotCompatible_ColumnNotFound,
                        currentProcedure,
                        currentColumn));
                }
            }
        }

        /// <summary>
        /// Returns true when any logical relation of the given view has this constraint as its
        /// DestinationConstraint. The constraint is compared with ==.
        /// </summary>
        private static bool IsLogicalRelationUniqueConstraint(
            RelationalDataSourceView dataSourceView,
            UniqueConstraint constraint)
        {
            return dataSourceView.Relations.OfType<LogicalRelation>().Any(rel => rel.DestinationConstraint == constraint);
        }

        private readonly IProcedureParametersProvider _parametersProvider;
        private readonly IProcedureColumnsProvider _columnsProvider;
        private readonly IServiceProvider _serviceProvider;
    }
}
