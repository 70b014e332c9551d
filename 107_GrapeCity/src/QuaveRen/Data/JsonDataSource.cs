using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using System.Text.RegularExpressions;
using System.Linq;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Data
{
  /// <summary>
  /// Represents a JSON data source, used to collect data to be rendered in a user interface.
  /// </summary>
  public class JsonDataSource : DataSourceBase, IParameterizedDataSource, IDataSourceXmlWriter, DataProvider, IDisposable
  {
    /// <summary>
    /// Holds the rows opened by the latest MoveFirst. It stays null until then, so MoveNext, Field
    /// and GetColumns need MoveFirst to run first.
    /// </summary>
    private IDataReader _reader;
    private bool _eof;
    /// <summary>
    /// Matches a placeholder from "&lt;%" to the nearest "%&gt;" on one line. For "id=&lt;%Id%&gt;"
    /// the match is "&lt;%Id%&gt;", with the delimiters included.
    /// </summary>
    private static readonly Regex _regex =
      new Regex(@"(?:\<%).*?(?:\%>)", RegexOptions.Compiled);
    internal Func<string, string> GetParameterValueFn;

    internal IDataReader Reader => _reader;

    /// <summary>
    /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Data.JsonDataSource"/> class.
    /// </summary>
    public JsonDataSource()
    {
    }

    /// <summary>
    /// Creates the MoveFirst method that can be accessed from the report code expression.
    /// </summary>
    public void MoveFirst(ResourceLocator resourceLocator = null)
    {
      // A supplied locator replaces ResourceLocator and stays in place for later calls. Without
      // one, the locator already set is used.
      if (resourceLocator != null)
      {
        ResourceLocator = r => resourceLocator.GetResource(new ResourceInfo(r, ResourceType.Data)).Value;
      }

      // Each call opens a new connection and reader with placeholders replaced, so reading
      // restarts at the first row.
      var cmd = CreateConnection().CreateCommand();
      cmd.CommandText = ProcessedJsonPath;
      _reader = cmd.ExecuteReader();

      // EOF is true right away when the query returns no rows.
      _eof = !_reader.Read();
    }

    /// <summary>
    /// Provides information to access json file.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Func<string, System.IO.Stream> ResourceLocator { get; set; }

    /// <summary>
    /// Creates the MoveNext method that can be accessed from the report code expression.
    /// </summary>
    public void MoveNext()
    {
      _eof = !_reader.Read();
    }

    /// <summary>
    /// <para>Gets a value that indicates whether the end of the results collection has been reached.</para>
    /// </summary>
    public bool EOF => _eof;

    /// <summary>
    /// Creates a field that can be accessed from the report code expression.
    /// </summary>
    /// <param name="name">The name of the database field.</param>
    /// <returns>Returns the value in the specified field.</returns>
    public object Field(string name)
    {
      // An unknown name gives null instead of throwing.
      var index = FindIndexColumn(name);
      if (index != -1)
        return _reader.GetValue(index);
      return null;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and the first equal name wins. The column list is
    /// rebuilt on every lookup.
    /// </summary>
    private int FindIndexColumn(string name)
    {
      var columns = GetColumns();
      for (int i = 0; i < columns.Count; i++)
        if (columns[i] == name)
          return i;
      return -1;
    }

    /// <summary>
    /// Creates the GetColumn method that can be accessed from the report code expression.
    /// </summary>
    /// <returns>Returns a collection of item names.</returns>
    public List<string> GetColumns()
    {
      var result = new List<string>();
      for (int i = 0; i < _reader.FieldCount; i++)
        result.Add(_reader.GetName(i));
      return result;
    }

    void IDataSourceXmlWriter.XmlWrite(XmlDocument layoutDoc, XmlElement node)
    {
      var element = layoutDoc.CreateElement("JsonDataSource");
      node.AppendChild(element);

      var attr = layoutDoc.CreateAttribute("ConnectionString");
      attr.Value = ConnectionString;
      element.Attributes.Append(attr);

      var jsonPathAttr = layoutDoc.CreateAttribute("JsonPath");
      jsonPathAttr.Value = JsonPath;
      element.Attributes.Append(jsonPathAttr);
    }

    /// <summary>
    /// A missing attribute leaves the current value as it is.
    /// </summary>
    void IDataSourceXmlWriter.XmlRead(XmlNode node)
    {
      var cs = node.Attributes["ConnectionString"];
      if (cs != null)
        ConnectionString = cs.Value;
      var jsonPathAttr = node.Attributes["JsonPath"];
      if (jsonPathAttr != null)
        JsonPath = jsonPathAttr.Value;
    }

    private IDbConnection CreateConnection()
    {
      IDbConnection con = JsonDataProviderFactory.Instance.CreateConnection();
      con.ConnectionString = ProcessedConnectionString;
      // The locator is passed on only when the connection type accepts one.
      if (con is IResourceLocatorEnabled supported)
        supported.ResourceLocator = ResourceLocator;
      return con;
    }

    IDbConnection DataProvider.CreateConnection()
    {
      return CreateConnection();
    }

    /// <summary>
    /// Creates a command with the specified command text.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Don't use this to avoid unexpected behavior.")]
    public IDbCommand CreateCommand(string commandText)
    {
      IDbCommand cmd = ((DataProvider)this).CreateConnection().CreateCommand();
      cmd.CommandText = commandText;
      return cmd;
    }

    IDbCommand DataProvider.CreateCommand(string commandText, IDbConnection connection)
    {
      IDbCommand cmd = connection.CreateCommand();
      cmd.CommandText = commandText;
      return cmd;
    }

    string IParameterizedDataSource.ParamQuery => string.Join(", ", GetParameters());

    /// <summary>
    /// Returns concatenated string with replaced parameter
    /// </summary>
    /// <param name="str">Basic string</param>
    private string ApplyParametersToString(string str)
    {
      // The same placeholder is replaced only once, because the set drops duplicates.
      var parameters = GetParameters();
      // With no lookup function, the string is returned unchanged, placeholders included.
      if (GetParameterValueFn != null)
        foreach (var parameter in parameters)
        {
          var value = GetParameterValueFn.Invoke(parameter);
          // A null value leaves that placeholder in the text. Replace swaps every occurrence, so
          // with Id = "5", "a<%Id%>b<%Id%>" becomes "a5b5".
          if (value != null)
            str = str.Replace(parameter, value);
        }

      return str;
    }

    private void GetParametersFromString(string str, HashSet<string> parameters)
    {
      // A null or empty string adds nothing.
      if (string.IsNullOrEmpty(str))
        return;
      foreach (var match in _regex.Matches(str).Cast<Match>().Select(m => m.Value).ToList().Where(value => !parameters.Contains(value)))
        parameters.Add(match);
    }

    private HashSet<string> GetParameters()
    {
      var parameters = new HashSet<string>();
      var cs = ConnectionString;

      // ConnectionString is scanned before JsonPath. A placeholder found in both is kept once.
      GetParametersFromString(cs, parameters);
      GetParametersFromString(JsonPath, parameters);

      return parameters;
    }

    /// <summary>
    /// Gets or sets the JSON data.
    /// </summary>
    /// <value>The JSON data.</value>
    /// <remarks>
    /// This property can be set through the expression to set the data source data dynamically.
    /// </remarks>
    public string JsonData
    {
      get
      {
        // The JSON text is read from the parsed ConnectionString and is not held in a field of its
        // own.
        return JsonConnectionString.FromString(ConnectionString).Data;
      }
      set
      {
        // Setting the data rewrites ConnectionString through the same parser. Placeholder
        // replacement then works on the rewritten string.
        var connInfo = JsonConnectionString.FromString(ConnectionString);
        connInfo.Data = value;
        ConnectionString = connInfo.ToString();
      }
    }

    private string ProcessedJsonPath
    {
      get { return ApplyParametersToString(JsonPath); }
    }

    private string ProcessedConnectionString
    {
      get { return ApplyParametersToString(ConnectionString); }
    }

    /// <summary>
    /// Gets or sets a string used to open a data source.
    /// </summary>
    /// <value>A valid connection string.</value>
    public string ConnectionString { get; set; }

    /// <summary>
    /// Gets or sets the JSON path.
    /// </summary>
    /// <value>The JSON path.</value>
    public string JsonPath { get; set; }

    /// <summary>
    /// The setter is ignored. The command text always comes from JsonPath after placeholders are
    /// replaced.
    /// </summary>
    string DataProvider.CommandText { get => ProcessedJsonPath; set { /* no-op */ } }

    /// <summary>
    /// The timeout is always 0 and cannot be changed.
    /// </summary>
    int DataProvider.CommandTimeout { get => 0;  set { /* no-op */ } }

    /// <summary>
    /// Releases all resources used by current instance of the <see cref="JsonDataSource"/> class.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources allocated by the <see cref="JsonDataSource"/> class
    /// and optionally disposes the managed resources.
    /// </summary>
    /// <param name="disposing">Set to <see langword="true"/> to release both managed and unmanaged resources;
    /// set to <see langword="false"/> to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        _reader?.Dispose();
    }
  }
}
