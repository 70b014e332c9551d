using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.QuaveRen.Internal;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Data
{
  /// <summary>
  /// Represents a CSV(comma separated values) data source, used to collect data to be rendered in a user interface.
  /// </summary>
  public class CsvDataSource : DataSourceBase, IParameterizedDataSource, IDataSourceXmlWriter, DataProvider, IDisposable
  {
    /// <summary>
    /// Set by Load. It stays null until Load or MoveFirst runs, so MoveNext, Field and GetColumns
    /// depend on one of them running first.
    /// </summary>
    private CsvReader _reader;
    private bool _eof;
    private string _defaultCommandText;
    private int _defaultCommandTimeout;

    internal CsvReader Reader => _reader;

    /// <summary>
    /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Data.CsvDataSource"/> class.
    /// </summary>
    public CsvDataSource() { }

    /// <summary>
    /// Provides information to access csv file.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Func<string, System.IO.Stream> ResourceLocator { get; set; }

    [Obsolete("This is obsolete and will be removed in the next version")]
    public void Load(Func<string, System.IO.Stream> getStream = null)
    {
      // Without a stream function, the ResourceLocator already set stays in use.
      if (getStream != null) 
      { 
        ResourceLocator = getStream;
      }
      // Every load creates a new reader over this data source, so reading starts from the
      // beginning again.
      _reader = new CsvReader(this);
      // EOF is reset before any row is read. Only MoveFirst and MoveNext update it from Read.
      _eof = false;
    }

    internal string FilePath
    {
      get
      {
        if (_reader != null)
        {
          return _reader.FilePath;
        }
        // Before any load, the path is empty instead of null.
        return string.Empty;
      }
    }

    /// <summary>
    /// <para>Gets a value that indicates whether the end of the results collection has been reached.</para>
    /// </summary>
    [Browsable(false)]
    public bool EOF => _eof;

    /// <summary>
    /// Creates the MoveFirst method that can be accessed from the report code expression.
    /// </summary>
    public void MoveFirst(ResourceLocator resourceLocator = null)
    {
      Func<string, System.IO.Stream> getStream = null;
      if (resourceLocator != null)
      {
        getStream = r => resourceLocator.GetResource(new ResourceInfo(r, ResourceType.Data)).Value;
      }
      // MoveFirst goes through Load, so the reader is replaced, and then it moves to the first
      // row. EOF is true at once when there are no rows.
      Load(getStream);
      _eof = !_reader.Read();
    }

    /// <summary>
    /// Creates the MoveNext method that can be accessed from the report code expression.
    /// </summary>
    public void MoveNext()
    {
      _eof = !_reader.Read();
    }

    /// <summary>
    /// Creates a field that can be accessed from the report code expression.
    /// </summary>
    /// <param name="name">The name of the field</param>
    /// <returns>Returns the value in the specified field.</returns>
    public object Field(string name)
    {
      // Name lookup is left to the reader. An index of -1 gives null instead of throwing.
      var index = _reader.FindIndexColumn(name);
      if (index != -1)
        return _reader.GetValue(index);
      return null;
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

    /// <summary>
    /// CSV settings take no placeholders, so no parameters are reported.
    /// </summary>
    string IParameterizedDataSource.ParamQuery => string.Empty;

    /// <summary>
    /// Only ConnectionString is saved, and XmlRead reads only that attribute back.
    /// </summary>
    void IDataSourceXmlWriter.XmlWrite(XmlDocument layoutDoc, XmlElement node)
    {
      var element = layoutDoc.CreateElement("CsvDataSource");
      node.AppendChild(element);

      var attr = layoutDoc.CreateAttribute("ConnectionString");
      attr.Value = ConnectionString;
      element.Attributes.Append(attr);
    }

    void IDataSourceXmlWriter.XmlRead(XmlNode node)
    {
      var cs = node.Attributes["ConnectionString"];
      if (cs != null)
        ConnectionString = cs.Value;
    }

    IDbConnection DataProvider.CreateConnection()
    {
      return new CsvConnection(this);
    }

    /// <summary>
    /// Creates a command for the data source.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Don't use this to avoid unexpected behavior.")]
    public IDbCommand CreateCommand(string commandText)
    {
      // The command text argument is ignored. The command is always bound to this data source.
      return new CsvCommand(this);
    }

    IDbCommand DataProvider.CreateCommand(string commandText, IDbConnection connection)
    {
      return new CsvCommand(this);
    }

    /// <summary>
    /// Gets or sets a string used to open a data source.
    /// </summary>
    /// <value>A valid connection string.</value>
    public string ConnectionString { get; set; }

    /// <summary>
    /// These values are only stored and returned here.
    /// </summary>
    string DataProvider.CommandText { get => _defaultCommandText; set => _defaultCommandText = value; }
    int DataProvider.CommandTimeout { get => _defaultCommandTimeout; set => _defaultCommandTimeout = value; }

    /// <summary>
    /// Releases all resources used by current instance of the <see cref="CsvDataSource"/> class.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources allocated by the <see cref="CsvDataSource"/> class
    /// and optionally disposes the managed resources.
    /// </summary>
    /// <param name="disposing">Set to <see langword="true"/> to release both managed and unmanaged resources;
    /// set to <see langword="false"/> to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The reader exists only after Load, so the null check covers disposal before any load.
        if (_reader != null)
        {
          _reader.Dispose();
        }
      }
    }
  }
}
