/*
 * Builds a fixed catalogue of data source kinds, each pairing a category, a data source enum
 * value, a provider key string and a display caption taken from the wizard resources. Each entry
 * is read-only once constructed. The predefined entries are gathered into one array so they can be
 * listed or searched together.
 */
using System;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using Res = GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class DataSourceProvider
    {
        public readonly DataSourceType Category;
        public readonly DataSources Type;
        /// <summary>
        /// The provider key is not unique. Json and JsonAPI both use "JSON", so a match on this
        /// string alone can hit either entry.
        /// </summary>
        public readonly string Provider;
        /// <summary>
        /// This is the caption resolved from resources when the static fields initialize.
        /// </summary>
        public readonly string Name;

        public DataSourceProvider(DataSourceType category, DataSources type, string provider, string name)
        {
            Category = category;
            Type = type;
            Provider = provider;
            Name = name;
        }

        public static readonly DataSourceProvider MSSQLServer = new DataSourceProvider(DataSourceType.Internal, DataSources.MSSQLServer, "SQL", Res.MSSQLCaption);
        public static readonly DataSourceProvider MySQL = new DataSourceProvider(DataSourceType.Internal, DataSources.MySQL, "MYSQL", Res.MySQLCaption);
        public static readonly DataSourceProvider PostgreSQL = new DataSourceProvider(DataSourceType.Internal, DataSources.PostgreSQL, "POSTGRESQL", Res.PostgreSQLCaption);
        public static readonly DataSourceProvider SQLite = new DataSourceProvider(DataSourceType.Internal, DataSources.SQLite, "SQLITE", Res.SQLiteCaption);
        public static readonly DataSourceProvider Json = new DataSourceProvider(DataSourceType.Service, DataSources.Json, "JSON", Res.JsonCaption);
        public static readonly DataSourceProvider XML = new DataSourceProvider(DataSourceType.Service, DataSources.XML, "XML", Res.XmlCaption);
        public static readonly DataSourceProvider CSV = new DataSourceProvider(DataSourceType.Service, DataSources.CSV, "CSV", Res.CsvCaption);
        public static readonly DataSourceProvider XLS = new DataSourceProvider(DataSourceType.Service, DataSources.XLS, "EXCEL", Res.XlsCaption);
        /// <summary>
        /// It shares the "JSON" key with Json, and is told apart only by its External category and
        /// its own enum value.
        /// </summary>
        public static readonly DataSourceProvider JsonAPI = new DataSourceProvider(DataSourceType.External, DataSources.JsonAPI, "JSON", Res.JsonApiCaption);
        public static readonly DataSourceProvider Object = new DataSourceProvider(DataSourceType.Object, DataSources.Object, "OBJECT", Res.ObjectCaption);

        /// <summary>
        /// Static initializers run in textual order, so every entry listed here is already built
        /// when the array is filled.
        /// </summary>
        public static DataSourceProvider[] KnownProviders = {
            MSSQLServer, MySQL, PostgreSQL, SQLite, Json, XML, CSV, XLS, JsonAPI, Object
        };
    }
}
