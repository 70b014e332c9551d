/*
 * Serializable message types exchanged with the server: credential and token wrappers for sign-in,
 * request bodies for data source schema, query validation, stored procedure parameters, query
 * execution, query schema, data snapshots and rendering, and result shapes for tables, rows and
 * database schemas. Query requests carry their own user name and password next to the command, so
 * each call can supply data source credentials apart from the server token. Only ArsColumn has
 * behavior: after deserialization it can rewrite the version inside its type name.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Uses public fields rather than properties; neither constructor assigns Custom, so it stays
    /// null unless set directly.
    /// </summary>
    [Serializable]
    internal sealed class ArsCredentials
    {
        public string User;
        public string Password;
        public string Custom;

        public ArsCredentials() { }

        public ArsCredentials(string user, string password)
        {
            User = user;
            Password = password;
        }
    }
    /// <summary>
    /// Wraps a single token string; the parameterless constructor leaves Token null.
    /// </summary>
    [Serializable]
    internal sealed class ArsAuthToken
    {
        public string Token { get; set; }

        public ArsAuthToken() { }

        public ArsAuthToken(string token)
        {
            Token = token;
        }
    }

    /// <summary>
    /// Carries only a validity flag, which is false unless set.
    /// </summary>
    [Serializable]
    internal sealed class ArsCheckLoginResponse
    {
        public bool Valid { get; set; }
    }

    [Serializable]
    public sealed class ArsGetDataSourceSchemaRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }


    [Serializable]
    public sealed class ArsValidateQueryRequest
    {
        public QueryCommandType CommandType { get; set; }
        public string CommandText { get; set; }
        /// <summary>
        /// Each parameter pairs a name with an untyped Value; no type information travels with it.
        /// </summary>
        public ArsDataParameter[] Parameters { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    [Serializable]
    public sealed class ArsStoredProcedureParametersRequest
    {
        public QueryCommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    [Serializable]
    public sealed class ArsExecuteQueryRequest
    {
        public QueryCommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public ArsDataParameter[] Parameters { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Limit { get; set; }
    }

    [Serializable]
    public sealed class ArsQuerySchemaRequest
    {
        public QueryCommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public ArsDataParameter[] Parameters { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Unlike the query requests, this type and ArsRenderRequest use public fields and are not
    /// sealed, so they can be subclassed.
    /// </summary>
    [Serializable]
    public class ArsDataSnapshotRequest
    {
        public ArsParameter[] ReportParameters;
        public bool UseCache;
        public long Timeout;
    }

    [Serializable]
    public class ArsRenderRequest
    {
        public string ExtensionName;
        public ArsParameter[] ReportParameters;
        /// <summary>
        /// Typed as object, so any settings value is accepted here.
        /// </summary>
        public object ExtensionSettings;
        public bool UseCache;
        public long Timeout;
    }

    [Serializable]
    public sealed class ArsDataParameter
    {
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    [Serializable]
    public sealed class ArsDataTable
    {
        public ArsDataColumn[] Columns { get; set; }
        public ArsDataRow[] Rows { get; set; }
    }

    [Serializable]
    public sealed class ArsDataColumn
    {
        public string Name { get; set; }
        public string DataType { get; set; }
    }

    [Serializable]
    public sealed class ArsDataRow
    {
        /// <summary>
        /// Every cell is carried as a string, whatever DataType its column declares.
        /// </summary>
        public string[] Values { get; set; }
    }

    [Serializable]
    public sealed class ArsDbName
    {
        public string Name { get; set; }
        public string Schema { get; set; }
    }

    [Serializable]
    public sealed class ArsColumn
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public bool IsPrimaryKey { get; set; }
        /// <summary>
        /// When a serializer that honors OnDeserialized rebuilds a column whose DataType names the
        /// Extensibility v12 assembly, the first comma-separated part containing Version is swapped
        /// for the version of the loaded Extensibility assembly, and the parts are joined back with
        /// commas. Type names without that marker are left unchanged; DataType must be non-null
        /// here, since Contains is called on it.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            if (DataType.Contains("GrapeCity.QuaveRen.Extensibility.v12"))
            {
                var typeNames = System.Linq.Enumerable.ToList(DataType.Split(','));
                for (var i = 0; i < typeNames.Count; i++)
                    if (typeNames[i].Contains("Version"))
                    {
                        typeNames[i] = _extensibilityVersion;
                        // Only the first part containing Version is replaced.
                        break;
                    }
                DataType = string.Join(", ", typeNames.ToArray());
            }
        }
        /// <summary>
        /// Computed once when the type is initialized; the leading space matches the shape of the
        /// parts that Split(',') yields after the first one.
        /// </summary>
        private static string _extensibilityVersion = " Version=" + typeof(GrapeCity.QuaveRen.Extensibility.Resource).Assembly.GetName().Version; 
    }

    [Serializable]
    public sealed class ArsTable
    {
        public ArsDbName Name { get; set; }
        public GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.TableType TableType { get; set; }
        public ArsColumn[] Columns { get; set; }
    }

    [Serializable]
    public sealed class ArsForeignKey
    {
        public ArsTable Source { get; set; }
        public ArsTable Destination { get; set; }
        public ArsColumn[] SourceColumns { get; set; }
        public ArsColumn[] DestinationColumns { get; set; }
    }
    [Serializable]
    public sealed class ArsDataSchema
    {
        public ArsTable[] Tables { get; set; }
        public ArsForeignKey[] ForeignKeys { get; set; }
    }


    [Serializable]
    internal sealed class ArsIdResponse
    {
        public string Id { get; set; }
    }
}
