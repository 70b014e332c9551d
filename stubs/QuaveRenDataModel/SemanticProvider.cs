// Stand-in for the semantic-model library's semantic provider (QuaveRen.DataModel.SemanticProvider.*):
// a connection to a model, whose commands take a semantic query (the XML of SemanticQuery) and run it
// as SQL over the tables and relations of the model's relational data source view, on the view's
// data source: the base entity's table joined through the relations its roles are bound to, the
// filter as WHERE, plain expressions grouped where others aggregate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.DataModel.SemanticModeling.Serialization;
using QuaveRen.DataModel.SemanticProvider.Extensibility;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;

namespace QuaveRen.DataModel.SemanticModeling.Data
{
    /// <summary>One fault found in a semantic query.</summary>
    public class SemanticError
    {
        public SemanticError(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>A semantic query that can't be run over its model, with the faults found and the query's text.</summary>
    public class SemanticException : Exception
    {
        public SemanticException(string message, IEnumerable<SemanticError> errors, string innerQuery) : base(message)
        {
            Errors = errors?.ToArray() ?? new SemanticError[0];
            InnerQuery = innerQuery;
        }

        public IList<SemanticError> Errors { get; }
        public string InnerQuery { get; }
    }
}

namespace QuaveRen.DataModel.SemanticModeling.Extensibility
{
    /// <summary>The services a host hands to the semantic provider.</summary>
    public interface IServiceProvider
    {
        /// <summary>The service of type T, or null when there is none.</summary>
        T Get<T>() where T : class;
    }
}

namespace QuaveRen.DataModel.SemanticProvider.Extensibility
{
    /// <summary>What a connection that resolves its model is (handed to the resolver).</summary>
    public interface ISemanticModelResolverContext { }

    /// <summary>Finds a model by a connection string, and may change the model's data source before it is reached.</summary>
    public interface ISemanticModelResolver
    {
        Stream Resolve(string connectionString);
        void UpdateDataSource(DataSource dataSource, ISemanticModelResolverContext context);
        ISemanticModelResolver Fallback { get; }
    }
}

namespace QuaveRen.DataModel.SemanticProvider.Data.Definition
{
    /// <summary>The model a semantic connection is over, as its schema read of type Model gives it.</summary>
    public class SchemaModelItem
    {
        public SemanticModel Model { get; set; }
    }
}

namespace QuaveRen.DataModel.SemanticProvider.Data
{
    using QuaveRen.DataModel.SemanticProvider.Data.Definition;

    /// <summary>A connection to a model; opened, it holds a connection to the model's data source.</summary>
    public sealed class SemanticConnection : IDbConnection, ISemanticModelResolverContext
    {
        IDbConnection _dataConnection;

        public SemanticConnection() { }

        public SemanticConnection(string connectionString, SemanticModelDefinition definition)
        {
            ConnectionString = connectionString;
            Model = definition?.Model;
        }

        public string ConnectionString { get; }
        public SemanticModel Model { get; }
        public ISemanticModelResolver SemanticModelResolver { get; set; }

        internal RelationalDataSourceView DataSourceView => Model?.DataSourceView as RelationalDataSourceView;

        internal IDbConnection DataConnection => _dataConnection ?? throw new InvalidOperationException("The semantic connection is not open.");

        /// <summary>Opens the model's data source (the resolver may change it first).</summary>
        public void Open()
        {
            if (Model == null)
                throw new InvalidOperationException("The semantic connection has no model.");
            var view = DataSourceView;
            if (view == null || view.DataSources.Count == 0)
                throw new InvalidOperationException("The model has no relational data source.");
            SemanticModelResolver?.UpdateDataSource(view.DataSources[0], this);
            _dataConnection = view.DataSources[0].CreateConnection();
            _dataConnection.Open();
        }

        public void Close() => _dataConnection?.Close();

        public IDbTransaction BeginTransaction() => DataConnection.BeginTransaction();

        public IDbCommand CreateCommand() => new SemanticCommand(this);

        public IEnumerable<object> GetDataSourceSchema(SchemaType schemaType, SchemaFilter filter = null)
        {
            if (schemaType == SchemaType.Model)
                return Model == null ? new object[0] : new object[] { new SchemaModelItem { Model = Model } };
            return DataConnection.GetDataSourceSchema(schemaType, filter);
        }

        public void Dispose() => _dataConnection?.Dispose();
    }

    /// <summary>Runs a semantic query (its XML the command text) on the connection's data source.</summary>
    public sealed class SemanticCommand : IDbCommand
    {
        IDbCommand _running;

        public SemanticCommand(SemanticConnection connection)
        {
            Connection = connection;
        }

        public SemanticConnection Connection { get; }
        public QuaveRen.DataModel.SemanticModeling.Extensibility.IServiceProvider ServiceProvider { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; } = 30;
        public IDbTransaction Transaction { get; set; }
        public IList<IDataParameter> Parameters { get; } = new List<IDataParameter>();

        int? IDbCommand.CommandTimeout
        {
            get => CommandTimeout;
            set => CommandTimeout = value ?? 30;
        }

        public IDataParameter CreateParameter() => new SemanticParameter();

        public void Cancel() => _running?.Cancel();

        public IDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        /// <summary>The rows of the query, one column an expression of its measure group (by the expression's name).</summary>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            var connection = Connection.DataConnection;
            SemanticQuery query;
            try
            {
                using (var reader = XmlReader.Create(new StringReader(CommandText ?? "")))
                    query = new SemanticQuerySerializationManager().Read(reader, Connection.Model);
            }
            catch (Exception e) when (e is XmlException || e is InvalidDataException || e is FormatException || e is ArgumentException)
            {
                throw new SemanticException("The semantic query can't be read.", new[] { new SemanticError(e.Message) }, CommandText);
            }

            var view = Connection.DataSourceView;
            var syntax = DataProviderRegistry.GetFactory(view.DataSources[0].Provider).CreateSyntaxProvider();
            var values = Parameters.GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.Last().Value);
            var sql = new SemanticSqlBuilder(view, syntax, values);
            var text = sql.Build(query);
            if (sql.Errors.Count > 0)
                throw new SemanticException("The semantic query doesn't fit its model.", sql.Errors, CommandText);

            var command = connection.CreateCommand();
            command.CommandText = text;
            command.CommandTimeout = CommandTimeout;
            foreach (var value in sql.Values)
            {
                var parameter = command.CreateParameter();
                parameter.Name = value.Key;
                parameter.Value = value.Value;
                command.Parameters.Add(parameter);
            }
            _running = command;
            return new SemanticDataReader(command.ExecuteReader(behavior), sql.ColumnNames, command);
        }

        public void Dispose() => _running?.Dispose();

        sealed class SemanticParameter : IDataParameter
        {
            public string Name { get; set; }
            public object Value { get; set; }
        }
    }

    /// <summary>The rows of a semantic query; a column is found by its expression's name.</summary>
    sealed class SemanticDataReader : IDataReader
    {
        readonly IDataReader _reader;
        readonly string[] _names;
        readonly IDisposable _command;

        public SemanticDataReader(IDataReader reader, string[] names, IDisposable command)
        {
            _reader = reader;
            _names = names;
            _command = command;
        }

        public bool Read() => _reader.Read();
        public bool NextResult() => _reader.NextResult();
        public object this[int ordinal] => GetValue(ordinal);
        public int FieldCount => _names.Length;
        public int GetOrdinal(string name) => Array.IndexOf(_names, name);
        public Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public object GetValue(int ordinal) => _reader.GetValue(ordinal);
        public IDataReader GetData(int ordinal) => _reader.GetData(ordinal);

        public IEnumerable<object> GetSchema() =>
            _names.Select((name, i) => new QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column { Name = name, DataType = GetFieldType(i) }).ToArray();

        public void Dispose()
        {
            _reader.Dispose();
            _command.Dispose();
        }
    }

    /// <summary>Writes a semantic query as SQL over a relational view; what doesn't fit the view is kept in Errors.</summary>
    sealed class SemanticSqlBuilder
    {
        static readonly Dictionary<string, string> Operators = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Add", "+" }, { "Subtract", "-" }, { "Multiply", "*" }, { "Divide", "/" }, { "Mod", "%" },
            { "EqualTo", "=" }, { "NotEqualTo", "<>" }, { "GreaterThan", ">" }, { "GreaterThanOrEqualTo", ">=" },
            { "LessThan", "<" }, { "LessThanOrEqualTo", "<=" }, { "And", "AND" }, { "Or", "OR" },
        };

        static readonly Dictionary<string, string> Aggregates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Sum", "SUM({0})" }, { "Avg", "AVG({0})" }, { "Count", "COUNT({0})" }, { "Min", "MIN({0})" }, { "Max", "MAX({0})" },
            { "CountDistinct", "COUNT(DISTINCT {0})" },
        };

        const string Null = "NULL";

        readonly RelationalDataSourceView _view;
        readonly SyntaxProvider _syntax;
        readonly IDictionary<string, object> _values;
        readonly Dictionary<string, string> _aliases = new Dictionary<string, string>();
        readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>();
        readonly HashSet<string> _lists = new HashSet<string>();
        readonly List<string> _joins = new List<string>();
        bool _aggregated;

        public SemanticSqlBuilder(RelationalDataSourceView view, SyntaxProvider syntax, IDictionary<string, object> values)
        {
            _view = view;
            _syntax = syntax;
            _values = values;
        }

        public List<SemanticError> Errors { get; } = new List<SemanticError>();
        public List<KeyValuePair<string, object>> Values { get; } = new List<KeyValuePair<string, object>>();
        public string[] ColumnNames { get; private set; } = new string[0];

        public string Build(SemanticQuery query)
        {
            var hierarchy = query.Hierarchies.FirstOrDefault();
            var group = query.MeasureGroups.FirstOrDefault();
            var entity = hierarchy?.BaseEntity ?? group?.BaseEntity;
            var table = entity == null ? null : TableOf(entity);
            if (table == null)
                return Error(entity == null ? "The semantic query has no base entity." : $"The entity '{entity.Name}' is not bound to a table of the data source view.");
            _aliases[""] = "t0";
            _tables[""] = table;

            var measures = group?.Measures ?? new List<Expression>();
            var columns = new List<string>();
            var grouping = new List<string>();
            var aggregated = false;
            foreach (var measure in measures)
            {
                _aggregated = false;
                var sql = Translate(measure, "");
                columns.Add(sql + " AS " + Quote("c" + columns.Count));
                if (_aggregated)
                    aggregated = true;
                else
                    grouping.Add(sql);
            }
            ColumnNames = measures.Select(m => m.Name).ToArray();
            var filter = hierarchy?.Filter == null ? null : Translate(hierarchy.Filter, "");

            return "SELECT " + (columns.Count == 0 ? "*" : string.Join(", ", columns)) + " FROM " + From(table) + " t0" + string.Concat(_joins)
                + (filter == null ? "" : " WHERE " + filter)
                + (aggregated && grouping.Count > 0 ? " GROUP BY " + string.Join(", ", grouping) : "");
        }

        string Error(string message)
        {
            Errors.Add(new SemanticError(message));
            return Null;
        }

        string Quote(string name) => string.Format(_syntax.DelimitedIdentifierFormat, name);

        Table TableOf(Entity entity) => entity.Binding == null ? null : _view.Tables.Find(entity.Binding.Name);

        string From(Table table) =>
            table.Query != null ? "(" + table.Query + ")" : (string.IsNullOrEmpty(table.DbSchemaName) ? "" : Quote(table.DbSchemaName) + ".") + Quote(table.DbTableName);

        string Column(string alias, Column column) =>
            column.Expression != null ? "(" + column.Expression + ")" : alias + "." + Quote(column.DbColumnName ?? column.Name);

        /// <summary>The expression read at the end of its roles' path from the path's entity (path: the role ids from the base).</summary>
        string Translate(Expression expression, string path)
        {
            foreach (var item in expression.Path)
            {
                path = Join(path, item.Role);
                if (path == null)
                    return Null;
            }
            return Translate(expression.Node, path);
        }

        /// <summary>Joins the table of the role's related entity to that of the path (once per path); the longer path, or null.</summary>
        string Join(string path, Role role)
        {
            var key = path + "/" + role.Id;
            if (_aliases.ContainsKey(key))
                return key;
            var binding = role.Binding as RelationBinding;
            var relation = binding == null ? null : _view.Relations.Find(binding.Name);
            var table = role.RelatedEntity == null ? null : TableOf(role.RelatedEntity);
            if (relation == null || table == null)
            {
                Error($"The role '{role.Name}' is not bound to a relation of the data source view.");
                return null;
            }
            var near = binding.RelationEnd == RelationEnd.From ? relation.SourceColumns : relation.DestinationColumns;
            var far = binding.RelationEnd == RelationEnd.From ? relation.DestinationColumns : relation.SourceColumns;
            var alias = "t" + _aliases.Count;
            var on = near.Select((column, i) => Column(_aliases[path], column) + " = " + Column(alias, far[i]));
            _joins.Add(" LEFT OUTER JOIN " + From(table) + " " + alias + " ON " + string.Join(" AND ", on));
            _aliases[key] = alias;
            _tables[key] = table;
            return key;
        }

        string Translate(ExpressionNode node, string path)
        {
            switch (node)
            {
                case AttributeReferenceNode reference:
                    var attribute = reference.Attribute;
                    if (attribute?.Expression != null)
                        return Translate(attribute.Expression, path);
                    var column = attribute?.Binding == null ? null : _tables[path].Columns.Find(attribute.Binding.Name);
                    return column == null
                        ? Error($"The attribute '{attribute?.Name}' is not bound to a column of the table '{_tables[path].Name}'.")
                        : Column(_aliases[path], column);
                case LiteralNode literal:
                    return literal.Value == null || literal.Value == DBNull.Value ? Null : Parameter(literal.Value);
                case ParameterReferenceNode reference:
                    var name = reference.Parameter.Name;
                    if (reference.Parameter.Value == null && !_values.ContainsKey(name))
                        return Error($"No value is given for the parameter '{name}'.");
                    var value = reference.Parameter.Value ?? _values[name];
                    if (!(value is IEnumerable) || value is string || value is byte[])
                        return value == null || value == DBNull.Value ? Null : Parameter(value);
                    var list = "(" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Parameter)) + ")";
                    _lists.Add(list);
                    return list;
                case FunctionNode function:
                    return Translate(function, path);
                default:
                    return Null;
            }
        }

        string Translate(FunctionNode function, string path)
        {
            var arguments = function.Arguments.Select(a => Translate(a, path)).ToArray();
            var name = function.FunctionName;
            if (Aggregates.TryGetValue(name, out var aggregate) && arguments.Length == 1)
            {
                _aggregated = true;
                return string.Format(aggregate, arguments[0]);
            }
            if ((string.Equals(name, "EqualTo", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "NotEqualTo", StringComparison.OrdinalIgnoreCase)) && arguments.Length == 2)
            {
                var not = name.StartsWith("Not", StringComparison.OrdinalIgnoreCase);
                if (arguments.Contains(Null))
                    return "(" + arguments.First(a => a != Null) + (not ? " IS NOT NULL)" : " IS NULL)");
                if (_lists.Contains(arguments[1]))
                    return "(" + arguments[0] + (not ? " NOT IN " : " IN ") + arguments[1] + ")";
            }
            if (Operators.TryGetValue(name, out var op) && arguments.Length >= 2)
                return "(" + string.Join(" " + op + " ", arguments) + ")";
            if (string.Equals(name, "Not", StringComparison.OrdinalIgnoreCase) && arguments.Length == 1)
                return "(NOT " + arguments[0] + ")";
            if (string.Equals(name, "Negate", StringComparison.OrdinalIgnoreCase) && arguments.Length == 1)
                return "(-" + arguments[0] + ")";
            return Error($"The function '{name}' with {arguments.Length} arguments is not supported.");
        }

        string Parameter(object value)
        {
            var name = "p" + Values.Count;
            Values.Add(new KeyValuePair<string, object>(name, value));
            return string.Format(_syntax.ParameterReferenceFormat, name);
        }
    }
}
