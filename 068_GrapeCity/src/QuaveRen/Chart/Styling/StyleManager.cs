/*
 * Keeps a persistent library of named style objects grouped by the short type name of each object.
 * Dictionaries loads once, on first use, one Hashtable per type from GraphStyles.xml in the user's
 * Personal folder or, if that file cannot be opened, from roaming isolated storage, and builds
 * reverseDictionaries, which map each stored object back to a name. SaveValue and RemoveValue
 * change both maps and then call Save, which rewrites the whole file in the Personal folder.
 * GetValue hands out clones of stored styles, and GetName finds a name for an object through the
 * property-matching PHashtable.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Styling
{
	public sealed class StyleManager
	{
        private const string StorageFileName = @"GraphStyles.xml";

		private StyleManager()
		{
		}


		/// <summary>
		/// Returns null both when the file is absent and when opening it fails, so callers treat
		/// either case as having no stored styles.
		/// </summary>
		private static Stream SafeOpenFile(string filePath)
		{
			try
			{
				if (File.Exists(filePath))
					return new FileStream(filePath, FileMode.Open, FileAccess.Read);
			}
			catch
			{
			}

			return null;
		}


		private static string PredefinedStoragePath
		{
			get
			{
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StorageFileName);
			}
		}
		
		/// <summary>
		/// Null means not loaded yet; after one load attempt it is non-null, even after a failed
		/// load.
		/// </summary>
		private static Hashtable dictionaries;
		private static Hashtable Dictionaries
		{
			get
			{
				if (dictionaries == null)
				{
					Stream storageFile = SafeOpenFile(PredefinedStoragePath);
					if (storageFile == null)
					{
						try
						{
							// Any failure here leaves storageFile null, which leads to an empty
							// library.
							IsolatedStorageFile isoFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
                            storageFile = new IsolatedStorageFileStream(StorageFileName, FileMode.Open, isoFile);
                        }
                        catch
                        {
                        }
                    }

                    if (storageFile != null)
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(storageFile);
                            storageFile.Close();

                            GraphXmlSerializationContext context = new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, false, false);

                            {
                                object loadedDictionaries = new Hashtable();
                                // The document's first child node is the root element that Save
                                // writes as StyleManagerStorage.
                                ChartSerializer.DeserializeFromXml(ref loadedDictionaries, doc.ChildNodes[0], typeof(Hashtable), context);
                                dictionaries = (Hashtable)loadedDictionaries;
                            }

                            IDictionaryEnumerator rootEnum = dictionaries.GetEnumerator();
                            while (rootEnum.MoveNext())
                            {
                                PHashtable newReverseDictionary = new PHashtable();
                                // For each type a reverse map is built; objects with matching
                                // properties share one entry, which keeps the name met first in
                                // the Hashtable's enumeration order.
                                reverseDictionaries.Add(rootEnum.Key, newReverseDictionary);

                                IDictionaryEnumerator valuesEnum = ((Hashtable)rootEnum.Value).GetEnumerator();
                                while (valuesEnum.MoveNext())
                                    if (!newReverseDictionary.ContainsKey(valuesEnum.Value))
                                        newReverseDictionary.Add(valuesEnum.Value, valuesEnum.Key);
                            }
                        }
                        catch
                        {
                            // Файл испорчен или записан неверно.
                            // Но в любом случае продолжаем работу.
                            dictionaries = null;
                            // The reverse maps are emptied too, so both maps stay consistent with
                            // the empty library set below.
                            reverseDictionaries.Clear();
                        }
                        finally
                        {
                            storageFile.Close();
                        }
                    }

                    // Leaving an empty table here means a broken or missing file is not read again
                    // in this process.
                    if (dictionaries == null)
                        dictionaries = new Hashtable();
                }

                return dictionaries;
            }
        }

        private static object GetDefaultValue(Type type)
        {
            // The type must have a public parameterless constructor.
            return type.GetConstructor(new Type[]{}).Invoke(new object[]{});
        }

        /// <summary>
        /// The name GetNames lists for the default style.
        /// </summary>
        public static readonly string DEFAULT_NAME = StringTable.GetString(37670);

        /// <summary>
        /// Keys are short type names, so same-named types from different namespaces share one
        /// group.
        /// </summary>
        public static bool ContainsValue(Type type, string name)
        {
            Hashtable tHashtable = (Hashtable)Dictionaries[type.Name];
            object value = tHashtable != null ? tHashtable[name] : null;

            return (value != null);
        }

        public static object GetValue(Type type, string name)
        {
            // An empty name or one special name yields a fresh default instance instead of a
            // stored style.
            if (name.Length == 0 || name == StringTable.GetString(37879))
                return GetDefaultValue(type);

            // Проверяем какие-нибудь устаревшие топорные хаки из старых или унаследованных отчетов.
            if (name == StringTable.GetString(37885))
                return null;

            object result = null;

			Hashtable tHashtable = (Hashtable)Dictionaries[type.Name];
			if (tHashtable != null) 
                result = tHashtable[name];
            if (result != null)
                return ConverterHelper.CloneValue(result);
            // A name with no stored style throws InvalidCastException.
            throw new InvalidCastException(string.Format(strings.LocalizedText340, name));
        }

		public static void SaveValue(object obj, string name)
		{
			// One reserved name is never stored.
			if (name == StringTable.GetString(37638)) return;

			string typeName = obj.GetType().Name;

            // Reading Dictionaries first triggers the load, which fills reverseDictionaries before
            // the next line reads it.
            Hashtable hashtable = (Hashtable)Dictionaries[typeName];
            PHashtable rHashtable = (PHashtable)reverseDictionaries[typeName];
            if (hashtable == null)
            {
                hashtable = new Hashtable();
                Dictionaries.Add(typeName, hashtable);
                rHashtable = new PHashtable();
                reverseDictionaries.Add(typeName, rHashtable);
            }
            if (obj is ICloneable)
                obj = (obj as ICloneable).Clone();
            // Hashtable.Add throws on a duplicate name, which happens before the file is saved.
            hashtable.Add(name, obj);
			if (!rHashtable.ContainsKey(obj))
				rHashtable.Add(obj, name);

			// Each call rewrites the whole file.
			Save();
        }


        public static void RemoveValue(Type type, string name)
        {
            if (name == StringTable.GetString(37644)) return;

            object tmpObj = null;

            string typeName = type.Name;
            Hashtable hashtable = (Hashtable)Dictionaries[typeName];
            if (hashtable != null)
            {
                tmpObj = hashtable[name];
                hashtable.Remove(name);
            }
            // The reverse entry is found by matching the removed object, not by its name.
            if (tmpObj != null)
                ((PHashtable)reverseDictionaries[typeName]).Remove(tmpObj);
            Save();
        }


        /// <summary>
        /// FileMode.Create truncates any existing file, and write failures are not caught here.
        /// </summary>
        internal static void Save()
		{

            // Сохраняем всегда в предопределенный файл.
            using (Stream storageFile = new FileStream(PredefinedStoragePath, FileMode.Create, FileAccess.Write))
            {
                XmlDocument doc = new XmlDocument();
                GraphXmlSerializationContext context = new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, false, false);

                doc.AppendChild(ChartSerializer.SerializeToXml(Dictionaries, "StyleManagerStorage", context));

                doc.Save(storageFile);
            }
		}

        public static ArrayList GetNames(String typeName)
        {
            ArrayList names = new ArrayList();
            // The default name is added ahead of the stored names and then sorted with them.
            names.Add(StringTable.GetString(37670));

            Hashtable tHashtable = (Hashtable)Dictionaries[typeName];
            if (tHashtable != null)
                names.AddRange(tHashtable.Keys);
            names.Sort();

            return names;
        }


        /// <summary>
        /// Maps a short type name to a PHashtable from stored object to name; it is filled only by
        /// the load in Dictionaries and by SaveValue.
        /// </summary>
        private static Hashtable reverseDictionaries = new Hashtable();

        public static string GetName(object obj, object defaultValue = null)
        { 
            // An object equal to the given default, or to a fresh instance of its type, gets a
            // special name without any lookup.
            if(Equals(obj, defaultValue ?? GetDefaultValue(obj.GetType())))
                return StringTable.GetString(37676);

            // Гарантирует загрузку словарей из хранилища.
            Hashtable loadedDictionaries = Dictionaries;

            // Returned when no stored style matches the object.
            string result = StringTable.GetString(37690);
            PHashtable tHashtable = (PHashtable) reverseDictionaries[obj.GetType().Name];
            if (tHashtable != null)
            {
                var item = tHashtable[obj];
                if (item != null) 
                    result = (string) item;
            }
            return result;
        }

        // Main goal for this class is returning right object name even if we have two distinct objects
        // with equaled properties: the first identical object name in the list of all objects with same properties is returned.
        internal class PHashtable : Hashtable
        {
            // This is comparator override realization
            internal class PComparer : IComparer
            {
                public int Compare(object a, object b)
                {
                    // Compare returns only 0 or 1, so the Hashtable uses it solely as an equality
                    // test.
                    var convertible = a as IComparableByProperties;
                    if (convertible != null)
                    {
                        if (convertible.MatchesProperties(b))
                            return 0;
                        else return 1;
                    }

                    // if object is not IComparableByProperties realization just compare with standart value
                    if (a.Equals(b))
                        return 0;
                    else return 1;
                }
            }

            // Without nessesarity to have same hash code for equaled objects this class always return 0
            internal class PHashCodeProvider : IHashCodeProvider
            {
                public int GetHashCode(object obj)
                {
                    // A constant hash puts every key in one bucket, so each lookup compares
                    // against stored keys with PComparer and equality rests on property matching,
                    // not on GetHashCode.
                    return 0;
                }
            }

            public PHashtable() : base()
            {
                // Replaces the protected legacy Hashtable comparer and hash provider before any
                // entry is added.
                comparer = new PComparer();
                hcp = new PHashCodeProvider();
            }
        };
    }
}
