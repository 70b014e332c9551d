/*
 * Builds DbParameter lists for a dataset's query. The values come from the report's declared query
 * parameters, or, for stored procedures, from the database through the provider's command builder.
 * Derived parameters are filtered and copied into new parameters that hold placeholder default
 * values.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
  using System;
  using System.Collections.Generic;
  using System.Data.Common;
  using System.Linq;
  using System.Reflection;
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.Enterprise.Data.Expressions.Evaluation;

  internal static class ParameterHelper
  {
    public static IEnumerable<DbParameter> GetStoredProcedureParameters(
      DbProviderFactory dbFactory,
      DbConnection connection,
      string procName)
    {
      DbCommand cmd;
      using (cmd = connection.CreateCommand())
      {
        cmd.CommandText = procName;
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        DbCommandBuilder dbCommandBuilder = dbFactory.CreateCommandBuilder();
        MethodInfo methodInfo;
        // DeriveParameters is found by reflection as a public static method on the builder's
        // runtime type; without a builder or such a method, an empty sequence is returned.
        if (dbCommandBuilder != null && (methodInfo = dbCommandBuilder.GetType().GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static)) != (MethodInfo) null)
        {
          try
          {
            methodInfo.Invoke((object) null, new object[1]
            {
              (object) cmd
            });
          }
          catch (TargetInvocationException ex)
          {
            // The reflection wrapper is unwrapped, so callers see the provider's own exception.
            throw ex.InnerException;
          }
          // Keeps named parameters that are not Binary or Object and whose name does not contain
          // "RETURN_VALUE", matched ordinally and case-sensitively.
          return cmd.Parameters.OfType<DbParameter>().Where(x => x.ParameterName != null && ParameterHelper.IsSupportedType(x.DbType) && x.ParameterName.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0).Select(p =>
          {
            DbParameter parameter = dbFactory.CreateParameter();
            parameter.IsNullable = p.IsNullable;
            parameter.Value = ParameterHelper.GetDefaultValue(p);
            parameter.DbType = p.DbType;
            parameter.ParameterName = p.ParameterName;
            return parameter;
          });
        }
      }
      return Enumerable.Empty<DbParameter>();
    }

    /// <summary>
    /// Nullable parameters get DBNull and DateTime gets the current time; other value types get
    /// their zero value (e.g. Int32 gives 0, Boolean gives false) and reference types get an empty
    /// string.
    /// </summary>
    private static object GetDefaultValue(DbParameter param)
    {
      if (param.IsNullable)
        return (object) DBNull.Value;
      Type dbType = TypeMapper.GetSystemType(param.DbType);
      if (dbType == typeof (DateTime))
        return (object) DateTime.Now;
      return !dbType.IsValueType ? (object) string.Empty : Activator.CreateInstance(dbType);
    }

    /// <summary>
    /// Each declared parameter gets its constant value, with null mapped to DBNull; parameters the
    /// factory cannot create are dropped.
    /// </summary>
    public static IEnumerable<DbParameter> GetQueryParameters(
      DbProviderFactory dbFactory,
      DataSet dataSet)
    {
      try
      {
        // ToList forces evaluation inside the try, so a NotSupportedException raised while
        // building parameters yields an empty sequence.
        return dataSet.Query.QueryParameters.Select(p =>
        {
          DbParameter parameter = dbFactory.CreateParameter();
          if (parameter != null)
          {
            parameter.ParameterName = p.Name;
            parameter.Value = p.Value.EvalConst(false) ?? (object) DBNull.Value;
            return parameter;
          }
          return (DbParameter) null;
        }).Where(p => p != null).ToList();
      }
      catch (NotSupportedException)
      {
      }
      return Enumerable.Empty<DbParameter>();
    }

    private static bool IsSupportedType(System.Data.DbType paramType)
    {
      return paramType != System.Data.DbType.Binary && paramType != System.Data.DbType.Object;
    }
  }
}
