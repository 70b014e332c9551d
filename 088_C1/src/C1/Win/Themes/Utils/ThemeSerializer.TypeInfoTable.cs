/*
 * Keeps a two-way registry between serialized type names and CLR types with their object
 * factories. Register fills all three dictionaries at once, so lookups by name go through _table
 * while lookups by type use _revTable and _revTable2. An unregistered name is resolved by
 * reflection, and an unregistered type falls back to its full name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace C1.Win.Themes.Utils
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class TypeInfoTable
	{
		private Dictionary<string, TypeRegistration> _table = new Dictionary<string, TypeRegistration>();
		private Dictionary<Type, string> _revTable = new Dictionary<Type, string>();
		private Dictionary<Type, CreateObjectDelegate> _revTable2 = new Dictionary<Type, CreateObjectDelegate>();

		private Type GetTypeByNameInternal(string name)
		{
			// A name with no dot is looked up only in the namespace of C1Theme, so "Foo" becomes
			// that namespace plus ".Foo", and nothing else is searched.
			int p = name.IndexOf('.');
			if (p < 0)
				return Type.GetType(typeof(C1Theme).Namespace + "." + name);

			Type type = Type.GetType(name);
			if (type != null)
				return type;

			// If Type.GetType fails, the entry assembly is searched first and then every loaded
			// assembly in turn; the first match wins.
			Assembly asm = Assembly.GetEntryAssembly();
			if (asm != null)
			{
				type = asm.GetType(name);
				if (type != null)
					return type;
			}

			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var a in asms)
			{
				type = a.GetType(name);
				if (type != null)
					return type;
			}

			return null;
		}

		public void Add(TypeInfoTable table)
		{
			foreach (var kvp in table._table)
			{
				Register(kvp.Value.ObjectType, kvp.Key, kvp.Value.Factory);
			}
		}

		public void Register(Type type, string typeName, CreateObjectDelegate createDelegate)
		{
			// Dictionary.Add throws on a duplicate key, so each name and each type can be
			// registered only once.
			_table.Add(typeName, new TypeRegistration(type, createDelegate));
			_revTable.Add(type, typeName);
			_revTable2.Add(type, createDelegate);
		}

		public CreateObjectDelegate GetCreateDelegate(string typeName)
		{
			TypeRegistration tr;
			if (_table.TryGetValue(typeName, out tr))
				return tr.Factory;

			return null;
		}

		public CreateObjectDelegate GetCreateDelegate(Type type)
		{
			CreateObjectDelegate d;
			if (_revTable2.TryGetValue(type, out d))
				return d;

			return null;
		}

		public string GetTypeNameByType(Type type)
		{
			string typeName;

			if (_revTable.TryGetValue(type, out typeName))
				return typeName;

			return type.FullName;
		}

		public Type GetTypeByTypeName(string typeName)
		{
			TypeRegistration tr;
			if (_table.TryGetValue(typeName, out tr))
				return tr.ObjectType;

			return GetTypeByNameInternal(typeName);
		}

		private class TypeRegistration
		{
			public Type ObjectType;
			public CreateObjectDelegate Factory;

			public TypeRegistration(Type t, CreateObjectDelegate d)
			{
				this.ObjectType = t;
				this.Factory = d;
			}
		}
	}
}
