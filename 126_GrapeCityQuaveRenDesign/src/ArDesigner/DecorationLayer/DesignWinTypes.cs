// Types of the designer assembly's declarations file (GrapeCity.QuaveRen.Design.Win.dll.cs) that 026 lacks,
// moved here: the rest of that file are other versions of 026's classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core
{
  // Summary:
  //     Specifies the type of the import data.
  internal enum CsvDataType
  {
    // Summary:
    //     Fixed.
    Fixed = 0,
    // Summary:
    //     Delimited.
    Delimited = 1,
  }

  /// <summary>
  /// CSV import helpers. Column types are mapped from .NET types to CsvConnectionString.ColumnType.
  /// </summary>
  internal interface ICsvCore
  {
    // Summary:
    //     Gets ICsvResourceProvider.
    ICsvResourceProvider ResourceProvider { get; set; }
    //
    // Summary:
    //     Converts type.
    //
    // Parameters:
    //   dataType:
    //     Type.
    GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString.ColumnType ConvertType(Type dataType);
    //
    // Summary:
    //     Method for column names generating.
    //
    // Parameters:
    //   defaultColumnName:
    //     Base column name.
    //
    //   headerColNames:
    //     Array of header column names.
    IEnumerable<string> GenerateColumnNames(string defaultColumnName, string[] headerColNames);
    //
    // Summary:
    //     Method for column names localization.
    //
    // Parameters:
    //   columnName:
    //     Default column name.
    //
    //   connectionString:
    //     Csv connection string.
    //
    //   countColumnsPreviewtable:
    //     Columns count in preview grid.
    //
    //   countColumnsBindingSource:
    //     Columns in binding source.
    string LocalizeDefaultColumnName(string columnName, GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString connectionString, int countColumnsPreviewtable, int countColumnsBindingSource);
  }

  /// <summary>
  /// File access is abstracted, so callers can check for and read files without touching the file
  /// system directly.
  /// </summary>
  internal interface ICsvResourceProvider
  {
    //
    // Summary:
    //     Checks the existence of the file on a specified path.
    //
    // Parameters:
    //   path:
    //     Path.
    bool IsExists(string path);
    //
    // Summary:
    //     Opens the stream to load the file from a specified path.
    //
    // Parameters:
    //   path:
    //     Path.
    Stream OpenRead(string path);
  }
}
namespace GrapeCity.QuaveRen.Design.DataBindingWizard
{
  // Summary:
  //     Specifies the type of the data source.
  internal enum DataSources
  {
    // Summary:
    //     Microsoft SQL Server Connection.
    MSSQLServer = 0,
    // Summary:
    //     MySQL Connection.
    MySQL = 1,
    // Summary:
    //     PostgreSQL.
    PostgreSQL = 2,
    // Summary:
    //     SQLite Connection.
    SQLite = 3,
    // Summary:
    //     Json Connection.
    Json = 4,
    // Summary:
    //     Xml Connection.
    XML = 5,
    // Summary:
    //     Csv.
    CSV = 6,
    // Summary:
    //     File Excel 2003-2010.
    XLS = 7,
    // Summary:
    //     Json Api.
    JsonAPI = 8,
    // Summary:
    //     .NET Object.
    Object = 9,
    // Summary:
    //     Custom Connection.
    Custom = 10,
  }
}
namespace GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels
{
  // Summary:
  //     Specifies the behavior of a member of the collection.
  [Flags]
  internal enum CollectionEditorAction
  {
    // Summary:
    //     No action.
    None = 0,
    // Summary:
    //     Add action.
    Add = 1,
    // Summary:
    //     Remove action.
    Remove = 2,
  }

  // Summary:
  //     State of the connection.
  internal enum ConnectionState
  {
    // Summary:
    //     Unknown.
    Unknown,
    // Summary:
    //     Connected.
    Connected,
    // Summary:
    //     InProgress.
    InProgress,
    // Summary:
    //     Error.
    Error,
  }

  // Summary:
  //     Specifies the HTTP method to be performed on the resource.
  internal enum HttpMethod
  {
    // Summary:
    //     An HTTP GET operation.
    Get = 0,
    // Summary:
    //     An HTTP POST operation.
    Post = 1,
  }

  // Summary:
  //     Specifies whether the change to the view model was made by interaction with
  //     the UI or programmatically.
  internal enum InputSource
  {
    /// <summary>
    /// Programmatic is 0, the default, so an uninitialized value counts as a change made from code
    /// rather than by the user.
    /// </summary>
    Programmatic = 0,
    Interactive = 1,
  }

  // Summary:
  //     Specifies Microsoft SQL Server Connection Properties.
  internal enum MsSqlProperties
  {
    // Summary:
    //     Server.
    Server = 0,
    // Summary:
    //     Database.
    DataBase = 1,
    // Summary:
    //     User.
    User = 2,
    // Summary:
    //     Password.
    Password = 3,
  }

  // Summary:
  //     State of the validation.
  internal enum ValidationState
  {
    // Summary:
    //     Unknown.
    Unknown,
    // Summary:
    //     Validated.
    Validated,
    // Summary:
    //     InProgress.
    InProgress,
    // Summary:
    //     Error.
    Error,
  }
}
namespace GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels.Common
{
  // Summary:
  //     Supported encoding parameters.
  internal enum EncodingParameters
  {
    // Summary:
    //     Default.
    Default = 0,
    // Summary:
    //     Quotes.
    Quotes = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  /// <summary>
  /// None (0) means no default value is set.
  /// </summary>
  internal enum DefaultValueType
  {
    None = 0,
    FromQuery = 1,
    Predefined = 2,
  }

  /// <summary>
  /// Ok (0) means the name is accepted. NonUniq means it duplicates another name. Invalid means it
  /// breaks the naming rules.
  /// </summary>
  internal enum NameValidationResult
  {
    Ok = 0,
    NonUniq = 1,
    Invalid = 2,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
  // Summary:
  //	   Specifies the appearance of the tabs in the control.
  internal enum TabAppearanceEx
  {
    // Summary:
    //	   Normal tabs.
    Normal = 0,
    // Summary:
    //	   Buttons.
    Buttons = 1,
    // Summary:
    //	   Flat buttons.
    FlatButtons = 2,
    // Summary:
    //	   Without tabs.
    None = 3,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  /// <summary>
  /// Key names used inside connection strings.
  /// </summary>
  internal static class Constant
  {
    public const string AttachDbFileKey = "Initial File Name";
    public const string LocalNameKey = "Workstation ID";
    public const string DataSourceKey = "Data Source";
    public const string InitialCatalogKey = "Initial Catalog";
    public const string UserIDKey = "User Id";
    public const string PasswordKey = "Password";
    public const string AccessPasswordKey = "Jet OLEDB:Database Password";
    /// <summary>
    /// Short forms used as alternatives to the full Password and User Id keys. The same value may
    /// be found under either name.
    /// </summary>
    public const string AlternatePasswordKey = "pwd";
    public const string AlternateUserIDKey = "uid";
    public const string IntegratedSecurityKey = "Integrated Security";
    public const string PersistSecurityInfoKey = "Persist Security Info";
    public const string ProviderKey = "Provider";
    public const string LocationKey = "Location";

    /// <summary>
    /// Connection string values given as text, not as bool.
    /// </summary>
    public const string True = "True";
    public const string False = "False";
  }

  // Summary:
  //	   Specifies the type of connection that is used for a report data source.
  internal enum DataSourceConnectionType
  {
    // Summary:
    //	   Embedded data source definition.
    Embedded = 0,
    //
    // Summary:
    //	   Reference to shared data source definition.
    SharedReference = 1,
    //
    // Summary:
    //	   External data source connection.
    External = 2,
  }

  // Summary:
  //	   Interface to be implemented by connection string provider.
  internal interface IConnectionStringsService
  {
    // Summary:
    //	   Connection strings names (keys).
    IReadOnlyCollection<string> ConnectionStringsNames { get; }

    // Summary:
    //	   Gets the name of the .NET<sup>&reg;</sup> Framework Data Provider for the
    //	   connection string.
    // Parameters:
    //	   connectionStringName:
    //	  Connection string name.
    // Returns:
    //	   The name of the .NET Framework Data Provider.
    string GetProviderName(string connectionStringName);
  }

  /// <summary>
  /// Root (2) is the top node. Array and Field are the nodes below it.
  /// </summary>
  internal enum JsonSchemaItemType
  {
    Field = 0,
    Array = 1,
    Root = 2,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
  // Summary:
  //	   Interface to be implemented by connection string builders with additional
  //	   possibilities (i.e. password storing and logon to database).
  internal interface IAdvancedConnectionBuilder : IConnectionBuilder, IDisposable
  {
    // Summary:
    //	   Gets or sets the value for the given key in the connection string.
    string this[string key] { get; set; }
    //
    // Summary:
    //	   Stores password in connection string if true.
    bool SavePassword { get; set; }
    //
    // Summary:
    //	   Stores password in memory.
    // Parameters:
    //	   pass:
    //	  Password to be stored.
    void StorePassword(string pass);
    //
    // Summary:
    //	   Stores password from connection string in memory.
    void SetPassword();
    // Summary:
    //	   Gets previously stored password from memory.
    // Returns:
    //	   A string that contains password.
    string GetPassword();
    // Summary:
    //	  Gets the key (name) that stores password (i.e. Password).
    // Returns:
    //	   The key that stores password.
    string GetPasswordKey();
    //
    // Summary:
    //	   Gets the key (name) that stores username (i.e. User ID).
    // Returns:
    //	   The key that stores username.
    string GetUsernameKey();
    // Summary:
    //	   Removes key from connection string
    // Parameters:
    //	   key:
    //	  The key to be removed.
    void Remove(string key);
    //
    // Summary:
    //	   Updates internal representation.
    void Update();
  }

  // Summary:
  //	   Interface that provides to work with connection strings builders (OleDb, SqlClient).
  internal interface IConnectionBuilder : IDisposable
  {
    // Summary:
    //	   Gets the connection string you are currently logged on to with this component.
    ExpressionInfo ConnectionString { get; }
    //
    // Summary:
    //	   Occurs when the connection string is changed.
    event EventHandler ConnectionStringChanged;
    //
    // Summary:
    //	   Occurs when the connection string property was changed.
    event EventHandler ConnectionPropertyChanged;
    //
    // Summary:
    //	   Sets the ConnectionString property.
    void SetConnectionString(ExpressionInfo connectionString);
  }

  /// <summary>
  /// Members use the internal access modifier inside the interface, which needs
  /// default-interface-member support (C# 8). Implementations must match them explicitly.
  /// </summary>
  internal interface ICustomConnectionStringBuilder
  {
    /// <summary>
    /// The current key and value pairs of the connection string.
    /// </summary>
    internal IDictionary GetValues();

    internal string BuildConnectionString();

    internal void SetConnectionString(ExpressionInfo connectionString);

    internal string GetValueByKey(string key);

    /// <summary>
    /// Returns whether the key was there to remove.
    /// </summary>
    internal bool RemoveKey(string key);

    internal void UpdateKey(string key, string value);

    internal bool ContainsKey(string key);

    /// <summary>
    /// The comparer treats alternative key names as the same key, such as pwd and Password.
    /// </summary>
    internal AlternativeKeysComparer GetKeyComparer();
  }

  // Summary:
  //	   Provides key types for connection string builders.
  internal enum KeyType
  {
    // Summary:
    //	   Default connection property value.
    Default = 0,
    // Summary:
    //	   Username key.
    Username = 1,
    // Summary:
    //	   Password key.
    Password = 2,
  }
}
