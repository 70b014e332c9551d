namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
  using System.Data.Common;
  using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

  internal static partial class SchemaReader
  {
    /// <summary>
    /// The command's parameters with their client types; the text providers' commands (CSV, XML, JSON) take none.
    /// </summary>
    private static SchemaReader.Parameter[] GetParameters(DbCommand command)
    {
      if (command is TextDbCommand)
        return new SchemaReader.Parameter[0];
      SchemaReader.Parameter[] parameters = new SchemaReader.Parameter[command.Parameters.Count];
      for (int i = 0; i < command.Parameters.Count; i++)
      {
        DbParameter parameter = command.Parameters[i];
        parameters[i] = new SchemaReader.Parameter(parameter.ParameterName, TypeMapper.GetClientTypeName(parameter.DbType), parameter.IsNullable);
      }
      return parameters;
    }
  }
}
