/*
 * Loads an ordered list of theme upgrade tasks from an embedded resource and replays them to carry
 * settings from one C1Theme into another. ActionSerializer maps each element name to a task type,
 * ReadProp adds each task read to the list, and Apply runs the tasks in order. While they run,
 * tasks may record source-to-target path redirects through AddRedirect. After the last task, Apply
 * re-points the linked items for each redirect and then clears the redirect table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes.Utils
{
	internal class ActionList : List<ThemeSerializerBase>, ISerializable
	{
		public void Reset()
		{
			Clear();
		}

		public void ReadProp(Serialization.Serializer serializer, string propName, Type type, string objectName)
		{
			// Nested objects that are not ThemeSerializerBase tasks, or are null, are skipped
			// without error.
			ThemeSerializerBase task = serializer.ReadObject() as ThemeSerializerBase;
			if (task != null)
			{
				Add(task);
			}
		}

		public void Write(Serialization.Serializer serializer)
		{
			throw new EShouldNeverBeHere();
		}

		public void AfterDeserialization(Serialization.Serializer serializer)
		{
		}

		public void Apply(C1Theme currentTheme, C1Theme newTheme)
		{
			// Tasks run in file order, and redirect processing waits until all of them have run,
			// so MakeRefs sees the full table when it maps the names of linked items.
			foreach (ThemeSerializerBase task in this)
			{
				task.ApplyTheme(currentTheme, newTheme, this);
			}

			// process item's references
			foreach (KeyValuePair<string, string> pair in _changeReferenceTable)
			{
				MakeRefs(currentTheme, newTheme, pair.Key, pair.Value);
			}

			// The table is cleared so that a second Apply does not replay old redirects or hit
			// duplicate keys in AddRedirect.
			_changeReferenceTable.Clear();
		}

		/// <summary>
		/// Maps a source item's full name in the current theme to its path in the new theme. Tasks
		/// fill it during Apply, and it is consumed at the end.
		/// </summary>
		private Dictionary<string, string> _changeReferenceTable = new Dictionary<string, string>();

		public void AddRedirect(string source, string target)
		{
			_changeReferenceTable.Add(source, target);
		}

		public static ActionList Load(string path)
		{
			// Looks in the assembly that defines C1Theme. A missing resource yields null rather
			// than an exception.
			Stream s = typeof(C1Theme).Assembly.GetManifestResourceStream(path);
			if (s != null)
			{
				try
				{
					ActionSerializer reader = new ActionSerializer();
					ActionList updater = new ActionList();
					reader.Read(updater, s);
					return updater;
				}
				finally
				{
					s.Dispose();
				}
			}
			return null;
		}

		private void MakeRefs(C1Theme currentTheme, C1Theme newTheme, string argsOld, string argsNew)
		{
			// find all target items, say item from newTheme
			ThemeItem item = currentTheme.Children.GetItemByPath(argsOld);
			// Every item linked to the source in the current theme is looked up in the new theme,
			// emptied, and set to reference the redirect target.
			ThemeItem targetItem = newTheme.Children.GetItemByPath(argsNew);

			// now collect all items which refers to source item
			List<ThemeItem> items = new List<ThemeItem>();
			item.GetLinkedItems(items, true, true);

			foreach (ThemeItem removeItem in items)
			{
				string fullName = removeItem.FullName;
				// A linked item that was itself redirected is looked up under its new path. For
				// example, with redirects A→B and C→D, an item C linked to A becomes D referencing
				// B.
				if (_changeReferenceTable.ContainsKey(fullName))
				{
					fullName = _changeReferenceTable[fullName];
				}
				ThemeItem newRemoveItem = newTheme.Children.GetItemByPath(fullName);
				if (newRemoveItem != null)
				{
					newRemoveItem.MakeEmpty();
					newRemoveItem.Ref = targetItem;
				}
			}
		}

		/// <summary>
		/// Reads action files only. The five registered element names create the task objects, and
		/// reference values are never resolved: both lookups return null.
		/// </summary>
		private class ActionSerializer : Serialization.Serializer
		{
			static readonly TypeInfoTable _typeInfoTable;

			static ActionSerializer()
			{
				_typeInfoTable = new TypeInfoTable();
				_typeInfoTable.Register(typeof(CopyValue), "CopyValue", 
					delegate() { return new CopyValue(); }
				);
				_typeInfoTable.Register(typeof(UpdateReferences), "UpdateRefs",
					delegate() { return new UpdateReferences(); }
				);
				_typeInfoTable.Register(typeof(RemoveItem), "Remove",
					delegate() { return new RemoveItem(); }
				);
				_typeInfoTable.Register(typeof(ChangeReference), "ChangeReference",
					delegate() { return new ChangeReference(); }
				);
				_typeInfoTable.Register(typeof(SetIfEmptyOrDefault), "SetIfEmptyOrDefault",
					delegate() { return new SetIfEmptyOrDefault(); }
				);
			}

			protected override object GetReferenceValue(string refPath)
			{
				return null;
			}

			protected override string GetReferencePath(object refValue)
			{
				return null;
			}

			public override TypeInfoTable TypeInfoTable
			{
				get { return _typeInfoTable; }
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TypeInfoTable
	{
		private Dictionary<string, Registration> typeTable = new Dictionary<string, Registration>();
		private Dictionary<Type, string> typeNameTable = new Dictionary<Type, string>();
		private Dictionary<Type, CreateObjectDelegate> createTable = new Dictionary<Type, CreateObjectDelegate>();

		private Type type(string typeName)
		{
			// A name with no dot is taken as a type in C1Theme's namespace. For example,
			// "ThicknessProp" resolves as that namespace plus ".ThicknessProp".
			if (typeName.IndexOf('.') < 0)
			{
				return Type.GetType(typeof(C1Theme).Namespace + "." + typeName);
			}
			else
			{
				Type t = Type.GetType(typeName);
				if (t != null)
				{
					return t;
				}
				else
				{
					// For an unqualified name, Type.GetType searches only the calling assembly and
					// mscorlib. The entry assembly and then every loaded assembly are tried next,
					// returning the first match or null.
					Assembly ea = Assembly.GetEntryAssembly();
					if (ea != null)
					{
						t = ea.GetType(typeName);
						if (t != null)
						{
							return t;
						}
					}
					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						t = assembly.GetType(typeName);
						if (t != null)
						{
							return t;
						}
					}
					return null;
				}
			}
		}

		public void Add(TypeInfoTable table)
		{
			foreach (KeyValuePair<string, Registration> pair in table.typeTable)
			{
				Register(pair.Value.RegisteredType, pair.Key, pair.Value.Factory);
			}
		}

		public void Register(Type type, string typeName, CreateObjectDelegate createDelegate)
		{
			// Each name and each type may be registered once; a repeat makes Dictionary.Add throw.
			typeTable.Add(typeName, new Registration(type, createDelegate));
			typeNameTable.Add(type, typeName);
			createTable.Add(type, createDelegate);
		}

		public CreateObjectDelegate GetCreateDelegate(string typeName)
		{
			Registration item;
			if (typeTable.TryGetValue(typeName, out item))
			{
				return item.Factory;
			}
			return null;
		}

		public CreateObjectDelegate GetCreateDelegate(Type type)
		{
			CreateObjectDelegate del;
			if (createTable.TryGetValue(type, out del))
			{
				return del;
			}
			return null;
		}

		public string GetTypeNameByType(Type type)
		{
			string name;
			if (typeNameTable.TryGetValue(type, out name))
			{
				return name;
			}
			// An unregistered type falls back to its FullName. For a namespaced type that name
			// contains a dot, so it reads back through the assembly search in GetTypeByTypeName.
			return type.FullName;
		}

		public Type GetTypeByTypeName(string typeName)
		{
			Registration item;
			if (typeTable.TryGetValue(typeName, out item))
			{
				return item.RegisteredType;
			}
			return type(typeName);
		}

		private class Registration
		{
			public Type RegisteredType;
			public CreateObjectDelegate Factory;

			public Registration(Type registeredType, CreateObjectDelegate factory)
			{
				this.RegisteredType = registeredType;
				this.Factory = factory;
			}
		}
	}
}
