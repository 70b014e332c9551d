/*
 * Runs CSV reads for a connection. ExecuteDbDataReader builds a CsvDataReader from the connection
 * string and gives it OpenDataSource as the way to obtain its input stream. For an empty argument,
 * the stream comes from the LocateDataSource delegate, which must return a non-empty string; that
 * string is encoded as UTF-8. For any other argument, the connection's ResourceLocator opens the
 * named resource. A command holds at most one unclosed reader at a time.
 */
using System;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
  internal sealed class CsvDbCommand : TextDbCommand, IExDbCommand
  {
    /// <summary>
    /// Only one open reader per command; once the previous reader is closed, a new one may be
    /// created.
    /// </summary>
    const string OpenReaderMessage = "There is already an open DataReader associated with this Command which must be closed first";
    CsvDataReader reader = null;
    Func<object> locateDataSource;
    
    public CsvDbCommand() : this(String.Empty) { }
    public CsvDbCommand(String commandText) : this(commandText, null) {}

    public CsvDbCommand(String commandText, CsvDbConnection connection)
    {
      this.CommandText = commandText;
      this.Connection = connection;
    }

    protected override DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior)
    {
      // A closed or never-created reader lets a new one replace the field; an open one makes this
      // call throw.
      if (this.reader!=null && !this.reader.IsClosed){
        throw new InvalidOperationException("There is already an open DataReader associated with this Command which must be closed first");
      }
      this.reader = new CsvDataReader(base.Connection.ConnectionString,this.OpenDataSource);
      return (DbDataReader) this.reader;
    }

    Stream OpenDataSource(string fileNameOrContent)
    {
      if (string.IsNullOrEmpty(fileNameOrContent))
      {
        var locator = this.LocateDataSource;
        if (locator == null)
        {
          throw new InvalidOperationException("Data Source CSV file not resolved.");
        }
        var dataSource = locator();
        // null throws InvalidOperationException, an empty string throws NotSupportedException, and
        // any non-string type throws NotSupportedException; only a non-empty string becomes a
        // stream.
        switch (dataSource)
        {
          case null:
            throw new InvalidOperationException("LocateDataSource as no result");
          case string text:
            return string.IsNullOrEmpty(text)
              ? throw new NotSupportedException($"Data source CSV file not resolved. Expected length > 0 for {dataSource.GetType().Name}.")
              : new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
          default:
            throw new NotSupportedException($"Data source CSV file not resolved. Type {dataSource.GetType().Name} is not supported.");
        }
      }
      else
      {
        // Only connections implementing IResourceLocatorEnabled, such as CsvDbConnection, supply a
        // locator; if it is absent or unset, this throws.
        var locator = (Connection is IResourceLocatorEnabled res) ? res.ResourceLocator : null;
        return locator != null? locator(fileNameOrContent) : throw new InvalidOperationException("File name not resolved.");
      }
    }

    public Func<object> LocateDataSource
    {
      get { return locateDataSource; }
      set { locateDataSource = value; }
    }

    /// <summary>
    /// True only when the connection string is non-empty.
    /// </summary>
    public bool CanBeCached
    {
      get { return (!String.IsNullOrEmpty(this.Connection.ConnectionString)); }
    }
  }
}
