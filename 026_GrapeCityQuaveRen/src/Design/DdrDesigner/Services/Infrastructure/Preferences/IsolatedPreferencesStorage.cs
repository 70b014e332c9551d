using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using Res = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences
{
    /// <summary>
    /// Represents an isolated storage for user preferences.
    /// </summary>
    internal sealed class IsolatedPreferencesStorage : DdrDesigner.Services.Infrastructure.Preferences.PreferencesStorage
    {
        /// <summary>
        /// Represents Common type system names.
        /// </summary>
        private enum CTSTypeName
        {
            /// <summary>
            /// Represents a System.Boolean built in type.
            /// </summary>
            Boolean,
            /// <summary>
            /// Represents a System.Single built in type.
            /// </summary>
            Single,
            /// <summary>
            /// Represents a System.String built in type.
            /// </summary>
            String,
            /// <summary>
            /// Represents a System.Int32 built in type.
            /// </summary>
            Int32
        };

        /// <summary>
        /// Represents a database schema for storing user preferences.
        /// </summary>
        private const string SchemaName = "GrapeCity.QuaveRen.Design.AssemblyAssemblyResources.Resources.PreferenceSchema.xml";

        /// <summary>
        /// Represents a filename which identifies an iсolated storage file for the current user.
        /// </summary>
        private static readonly string PreferencesFileName;

        /// <summary>
        /// Represents a name of a name column.
        /// </summary>
        internal static readonly string NameColumn = "Name";
        /// <summary>
        /// Represents a name of a type column.
        /// </summary>
        internal static readonly string TypeColumn = "Type";
        /// <summary>
        /// Represents a name of a value column.
        /// </summary>
        internal static readonly string ValueColumn = "Value";


        /// <summary>
        /// Represents a dataset which represents a table containing user preferences.
        /// </summary>
        private static volatile DataSet _preferencesBag;

        /// <summary>
        /// Represents a user preferences storage.
        /// </summary>
        private const string PreferencesTableName = "IPreferenceService";

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Represents a default name for the designer preferences file.
        /// </summary>
        private const string DefaultPreferencesFileName = @"GrapeCity.QuaveRen.Designer.Preferences.xml";

        /// <summary>
        /// Represents a default name of assembly with the preferences file.
        /// </summary>
        private const string DefaultAssemblyName = @"GrapeCity.QuaveRen.Designer";

        /// <summary>
        /// Represents a default suffix part of preferences file.
        /// </summary>
        private const string DefaultSuffix = ".Preferences.xml";

        static IsolatedPreferencesStorage()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                PreferencesFileName = DefaultPreferencesFileName;
            }
            else
            {
                string name = Path.GetFileNameWithoutExtension(assembly.Location);
                if (string.IsNullOrEmpty(name))
                {
                    name = DefaultAssemblyName;
                }
                PreferencesFileName = name + DefaultSuffix;
            }
        }

        internal static DataSet PreferencesBag
        {
            get
            {
                if (_preferencesBag == null)
                {
                    lock (syncRoot)
                    {
                        if (_preferencesBag == null)
                        {
                            var readerXmlSchema = new StringReader(Res.PreferenceSchema);
                            _preferencesBag = new DataSet(PreferencesTableName);
                            _preferencesBag.ReadXmlSchema(readerXmlSchema);
                        }
                    }
                }
                return _preferencesBag;
            }
        }

        /// <summary>
        /// Gets preferences from specified data set.
        /// </summary>
        /// <param name="preferencesTable"></param>
        /// <returns></returns>
        internal IPreferenceService GetPreferencesFromDataSet(DataSet preferencesTable)
        {
            // check arguments
            if (preferencesTable == null)
            {
                throw new ArgumentException(Res.PreferencesTableToExtractIsNull, "preferencesTable");
            }
            // check internal state
            if (preferencesTable.Tables.Count != 1)
            {
                throw new InvalidOperationException(Res.PreferencesTableToExtractIsNull);
            }
            DataTable table = preferencesTable.Tables[0];
            var preferences = new HybridDictionary();
            // iterates over the underlying table and gets preferences
            foreach (DataRow row in table.Rows)
            {
                string name = row[NameColumn].ToString(); // preference name
                var value = row[ValueColumn]; // preference value
                string typeName = row[TypeColumn].ToString(); // serialized type name of the preference value
                Type type = GetTypeByCTSName(typeName);       // Type object
                if (type == null)  // i.e. type is not one of known types
                {
                    continue;
                }
                // converts a stored string value to an appropriate type value
                object preferenceValue = Convert.ChangeType(value, type);
                preferences.Add(name, preferenceValue);
            }
            return new PreferenceService(preferences);
        }

        /// <summary>
        /// Gets a Type object which represents a specified Common Type System name.
        /// </summary>
        /// <param name="name">Common Type System name for which to get a Type object.</param>
        /// <returns>Returns a Type object for a specified name or null if a type has not been resolved.</returns>
        internal Type GetTypeByCTSName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            CTSTypeName parsedName;
            try
            {
                parsedName = (CTSTypeName)Enum.Parse(typeof(CTSTypeName), name, true);
            }
            catch (ArgumentException x)
            {
                System.Diagnostics.Trace.TraceWarning("Coudn't parse CTS type name : {0}", x.ToString());
                return null;
            }

            switch (parsedName)
            {
                case CTSTypeName.Boolean:
                    return typeof(Boolean);
                case CTSTypeName.Single:
                    return typeof(Single);
                case CTSTypeName.String:
                    return typeof(String);
                case CTSTypeName.Int32:
                    return typeof(Int32);
                default: return null;
            }
        }

        /// <summary>
        /// Creates an IsolatedStorageFileStream which represents the isolated storage file with user preferences.
        /// Returns null if the file can't be created or opened.
        /// </summary>
        /// <param name="mode">Specifies how the operating system should open a file.</param>
        /// <returns>Returns an IsolatedStorageFileStream which represents an isolated storage file with user preferences.</returns>
        internal FileStream CreatePreferencesStorage(FileMode mode)
        {
            IsolatedStorageFile storageFile;

            try
            {
                storageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            }
            catch (System.Security.SecurityException x)
            {
                System.Diagnostics.Trace.TraceWarning("Isolated storage permissions have not been granted : {0}", x.ToString());
                return null;
            }
            IsolatedStorageFileStream file;
            try
            {
                file = new IsolatedStorageFileStream(PreferencesFileName, mode, FileAccess.ReadWrite, storageFile);
            }
            catch (System.IO.FileNotFoundException x)
            {
                System.Diagnostics.Trace.TraceWarning("Try to open non-existing file : {0}", x.ToString());
                return null;
            }
            catch (System.IO.IOException x)
            {
                System.Diagnostics.Trace.TraceWarning("I/O error : {0}", x.ToString());
                return null;
            }
            catch (IsolatedStorageException x)
            {
                System.Diagnostics.Trace.TraceWarning("Isolated storage error : {0}", x.ToString());
                return null;
            }
            return file;
        }

        /// <summary>
        /// Constructs an instance of a DataSet class which represents a user preferences table.
        /// </summary>
        /// <param name="preferences">IPreferences service with preferences data.</param>
        /// <returns>Returns an instance of a DataSet class which represents a user prererences table.</returns>
        internal DataSet CreatePreferencesTable(IPreferenceService preferences)
        {
            if (preferences == null)
            {
                throw new ArgumentException(Res.PreferencesToSaveIsNullMessage, "preferences");
            }

            DataSet dsState = PreferencesBag.Clone();  // create a new DataSet instance
            DataTable prefTable = dsState.Tables[0];
            IDictionaryEnumerator enumerator = preferences.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                DataRow dr = prefTable.NewRow();
                dr[NameColumn] = enumerator.Key;
                dr[ValueColumn] = enumerator.Value;
                dr[TypeColumn] = enumerator.Value.GetType().Name;
                prefTable.Rows.Add(dr);
            }
            return dsState;
        }

        /// <summary>
        /// Stores preferences to an isolated storage.
        /// </summary>
        /// <param name="preferences">An IPreferenceService implementor which represents preferences to store.</param>
        public override void SavePreferences(IPreferenceService preferences)
        {
            DataSet dsState = CreatePreferencesTable(preferences);
            FileStream file = null;
            try
            {
                file = CreatePreferencesStorage(FileMode.Create);
                if (file == null)
                {
                    return;
                }
                dsState.WriteXml(file);
            }
            catch (XmlException x)
            {
                System.Diagnostics.Trace.TraceWarning("Error while save preferences to a storage file : {0}", x.ToString());
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        /// <summary>
        /// Reads a preferences from an isolated storage.
        /// </summary>
        /// <returns>Returns an instance of IPreferenceService implementor which represents preferences object. Returns null if no preferences has been loaded.</returns>
        public override IPreferenceService ObtainPreferences()
        {
            DataSet dsState = new DataSet();
            FileStream file = null;
            try
            {
                file = CreatePreferencesStorage(FileMode.Open);
                if (file == null)
                {
                    return null;
                }
                dsState.ReadXml(file);
                return GetPreferencesFromDataSet(dsState);
            }
            catch (XmlException x)
            {
                System.Diagnostics.Trace.TraceWarning("Couldn't read preferences from a storage file : {0}", x.ToString());
                return null;
            }
            catch (InvalidOperationException x)
            {
                System.Diagnostics.Trace.TraceWarning("Couldn't read preferences from a storage file : {0}", x.ToString());
                return null;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }
    }
}
