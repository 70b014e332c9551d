/*
 * Checks that a relational data source view can replace the current one without losing anything
 * the current view relies on. Check walks the current view's physical tables, stored-procedure
 * tables and relations and looks each one up in the new view. It throws InvalidRequestException
 * with a formatted message at the first element that is missing or whose type differs. Stored
 * procedures are compared against the live database schema, read through the new view's first data
 * source. Their result columns come from running the procedure through IProcedureColumnsProvider,
 * using parameter values that IProcedureParametersProvider finds on the semantic-model entity
 * bound to that procedure.
 */
namespace QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using QuaveRen.DataModel.RelationalProvider.Definition;
  using QuaveRen.DataModel.RelationalProvider.Generation;
  using QuaveRen.DataModel.SemanticModeling.Data;
  using QuaveRen.DataModel.SemanticModeling.Data.Definition;
  using QuaveRen.DataModel.SemanticModeling.Definition;
  using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
  using QuaveRen.DataModel.SemanticModeling.RelationalModel;
  using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
  using QuaveRen.Server.RestApi.Servicing;
  using QuaveRen.Server.Servicing;
  using QuaveRen.Server.RestApi.Resources;
  using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
  using Table = QuaveRen.DataModel.RelationalProvider.Definition.Table;
  using Column = QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column;
  using ProcedureDescription = QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.ProcedureDescription;
  using ProcedureParameterDescription = QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.ProcedureParameterDescription;

  /// <summary>
  /// Keeps no state between calls beyond its three injected dependencies, and the procedure schema
  /// list is rebuilt on each Check call.
  /// </summary>
  [Obsolete("Should be removed after sprint 104.")]
  internal sealed class DsvCompatibilityChecker
  {
    /// <summary>
    /// Supplies a procedure's parameter expressions; a null result makes CheckProcedure skip the
    /// result-column comparison.
    /// </summary>
    private readonly IProcedureParametersProvider _parametersProvider;
    /// <summary>
    /// Runs a procedure with given parameter values and returns its result columns.
    /// </summary>
    private readonly IProcedureColumnsProvider _columnsProvider;
    /// <summary>
    /// Resolves IEvaluationService, which turns parameter expressions into the values passed to the
    /// procedure.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;

    public DsvCompatibilityChecker(IProcedureParametersProvider parametersProvider, IProcedureColumnsProvider columnsProvider, IServiceProvider serviceProvider)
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
    /// Passes a null timeout through to the columns provider.
    /// </summary>
    public void Check(RelationalDataSourceView currentDsv, RelationalDataSourceView newDsv)
    {
      Check(currentDsv, newDsv, null);
    }

    public void Check(RelationalDataSourceView currentDsv, RelationalDataSourceView newDsv, int? commandTimeout)
    {
      if (currentDsv == null)
      {
        throw new ArgumentNullException("currentDsv");
      }

      if (newDsv == null)
      {
        throw new ArgumentNullException("newDsv");
      }

      // Filled by the first CheckProcedure call and passed by ref so that later procedures reuse
      // the same schema read; it stays null when the current view has no stored-procedure tables,
      // so no connection is opened.
      IList<Procedure> procedures = null;

      foreach (var table in currentDsv.Tables)
      {
        // Logical tables are skipped, so only physical tables and stored-procedure tables are
        // matched against the new view.
        if (!(table is LogicalTable))
        {
          var procedure = table as StoredProcedureTable;
          if (procedure != null)
          {
            CheckProcedure(procedure, newDsv, ref procedures, commandTimeout);
          }
          else
          {
            CheckTable(table, newDsv);
          }
        }
      }

      foreach (var currentRelation in currentDsv.Relations)
      {
        // Physical relations are matched by name only; their columns and endpoints are not
        // compared, and logical relations are skipped.
        if (!(currentRelation is LogicalRelation))
        {
          var newRelation = newDsv.Relations.FirstOrDefault(x => x.Name == currentRelation.Name);
          if (newRelation == null)
          {
            throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_RelationNotFound, currentRelation.Name));
          }
        }
      }
    }

    private static void CheckTable(Table currentTable, RelationalDataSourceView newDsv)
    {
      // A table matches on both database schema name and table name, so a table moved to another
      // schema counts as missing.
      var newTable = newDsv.Tables.FirstOrDefault(x => x.DbSchemaName == currentTable.DbSchemaName && x.DbTableName == currentTable.DbTableName);
      if (newTable == null)
      {
        throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_TableNotFound, currentTable));
      }

      foreach (var column in currentTable.Columns)
      {
        // Non-logical columns are found by ElementName and must keep the same ColumnType; extra
        // columns in the new table are allowed.
        if (!(column is LogicalColumn))
        {
          var newColumn = newTable.Columns.Find(column.ElementName);
          if (newColumn == null)
          {
            throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ColumnNotFound, currentTable, column));
          }

          if (newColumn.ColumnType != column.ColumnType)
          {
            throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ColumnTypeMismatch, currentTable, column, column.ColumnType, newColumn.ColumnType));
          }
        }
      }

      foreach (var uniqueConstraint in currentTable.UniqueConstraints)
      {
        // A unique constraint that is the destination of a logical relation is skipped; any other
        // must exist in the new table under the same database constraint name, though its columns
        // are not compared.
        if (!IsLogicalRelationUniqueConstraint(currentTable.DataSourceView, uniqueConstraint) && !newTable.UniqueConstraints.Any(x => x.DbConstraintName == uniqueConstraint.DbConstraintName))
        {
          throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ConstraintNotFound, uniqueConstraint.DbConstraintName, currentTable));
        }
      }
    }

    private void CheckProcedure(StoredProcedureTable currentProcedure, DataSourceView newDsv, ref IList<Procedure> newProcedures, int? commandTimeout)
    {
      // Opens one connection to the new view's first data source and reads its schema; the finally
      // block disposes the connection even if opening or reading throws.
      if (newProcedures == null)
      {
        var connection = newDsv.DataSources[0].CreateConnection();
        try
        {
          connection.Open();
          var schema = connection.GetDataSourceSchema(SchemaType.Table);
          newProcedures = schema.OfType<Procedure>().ToList();
        }
        finally
        {
          if (connection != null)
          {
            connection.Dispose();
          }
        }
      }

      var procedureSchema = currentProcedure.DbSchemaName;
      var procedureName = currentProcedure.DbTableName;
      // Procedures match on database schema and name against the procedure list read from the new
      // data source.
      Procedure procedure = newProcedures.FirstOrDefault(x => x.Schema == procedureSchema && x.Name == procedureName);
      if (procedure == null)
      {
        throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ProcedureNotFound, currentProcedure));
      }

      // Every current parameter must exist by name with an equal DataType; parameters that appear
      // only in the new procedure are not checked.
      foreach (var currentParameter in currentProcedure.Parameters)
      {
        var newParameter = procedure.Parameters.FirstOrDefault(x => x.Name == currentParameter.Name);
        if (newParameter == null)
        {
          throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ParameterNotFound, currentParameter.Name, currentProcedure));
        }

        if (newParameter.DataType != currentParameter.DataType)
        {
          throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ParameterTypeMismatch, currentProcedure, currentParameter.Name, currentParameter.DataType, newParameter.DataType));
        }
      }

      // Null means no semantic-model entity is bound to this procedure, so it is not executed and
      // its result columns are not compared.
      var parameters = _parametersProvider.GetParameters(newDsv, procedureSchema, procedureName);
      if (parameters == null)
      {
        return;
      }

      var evaluationService = _serviceProvider.Get<IEvaluationService>();

      // Only parameters with a value expression are evaluated and passed; for example, p1 with an
      // expression and p2 without one yield the single entry p1 mapped to its evaluated value.
      var parameterValues = parameters
                            .Where(x => x.Value.Value != null)
                            .ToDictionary(
                              parameter => parameter.Key,
                              parameter => (object)evaluationService.Evaluate(parameter.Value.Value));

      var columns = _columnsProvider.GetColumns(procedureSchema, procedureName, parameterValues, commandTimeout).ToList();

      // Each current column must appear among the returned columns, matching its DbColumnName
      // against the result column's Name.
      foreach (var currentColumn in currentProcedure.Columns)
      {
        var newColumn = columns.FirstOrDefault(x => x.Name == currentColumn.DbColumnName);
        if (newColumn == null)
        {
          throw new InvalidRequestException(string.Format(SR.ModelEditor_ModelNotCompatible_ColumnNotFound, currentProcedure, currentColumn));
        }
      }
    }

    /// <summary>
    /// True when the constraint is the destination constraint of any logical relation in the given
    /// view.
    /// </summary>
    private static bool IsLogicalRelationUniqueConstraint(RelationalDataSourceView dataSourceView, UniqueConstraint constraint)
    {
      var relations = dataSourceView.Relations.OfType<LogicalRelation>();
      return relations.Any(rel => rel.DestinationConstraint == constraint);
    }
  }

  /// <summary>
  /// Gets a procedure's result columns by running it against the first data source of the view
  /// given at construction.
  /// </summary>
  internal sealed class ProcedureColumnsProvider : IProcedureColumnsProvider
  {
    private readonly DataSourceView _dataSourceView;
    
    public ProcedureColumnsProvider(DataSourceView dataSourceView)
    {
      if (dataSourceView == null)
      {
        throw new ArgumentNullException("dataSourceView");
      }
      _dataSourceView = dataSourceView;
    }
    
    public IEnumerable<Column> GetColumns(string schema, string name, IDictionary<string, object> parameters, int? commandTimeout)
    {
      var dataSourceName = _dataSourceView.DataSources[0].Name;
      // Each dictionary entry becomes a named parameter value on the procedure description.
      var procedure = new ProcedureDescription(dataSourceName, name, schema, parameters.Select(p => new ProcedureParameterDescription(p.Key, p.Value)));

      // Passes PartialErrorTolerance and the optional command timeout to GetData, and reads only
      // the reader's schema, not its rows.
      using (var reader = procedure.GetData(_dataSourceView, GetDataBehavior.PartialErrorTolerance, commandTimeout))
      {
        return reader.GetSchema().OfType<Column>();
      }
    }
  }

  /// <summary>
  /// Finds a procedure's parameters on the semantic-model entity bound to that procedure.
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

    public IDictionary<string, KeyValuePair<DataType, Expression>> GetParameters(DataSourceView dsv, string schema, string name)
    {
      var bindingFactory = _serviceProvider.Get<IGeneratorFactory>().CreateBindingFactory(dsv);
      // Builds the binding name that a table binding for this schema and name would get, so the
      // entity can be matched by Binding.Name.
      var binding = bindingFactory.CreateTableBinding(name, schema).Name;
      var entity = _model.Entities.FirstOrDefault(x => x.Binding != null && x.Binding.Name == binding);
      if (entity == null)
      {
        return null;
      }

      // An entity without a parameter list yields an empty dictionary, not the null returned when
      // no entity matches; each entry maps a parameter name to its type and value expression, and
      // ToDictionary throws on duplicate names.
      return entity.Parameters != null
               ? entity.Parameters.ToDictionary(x => x.Name, x => new KeyValuePair<DataType, Expression>(x.Type, x.Value))
               : new Dictionary<string, KeyValuePair<DataType, Expression>>();
    }
  }
}
