/*
 * Defines two value types. One is a map entry describing how a reader reaches the value for an
 * assigned ordinal; the other is a key pairing a column name with a type, with value equality.
 */
using System;
using System.Data;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	/// <summary>
	/// Which fields are set depends on Kind. FieldOnly uses Column, RelationOnly uses Relation,
	/// FieldWithSingleRelation uses Column and Relation, and FieldWithNestedRelations uses Column
	/// and Relations.
	/// </summary>
	internal struct OrdinalMapEntry
	{
		GrapeCity.BI.Data.DataProviders.DataSet.OrdinalMapKind _kind;
		System.Data.DataColumn _column;
		System.Data.DataRelation[] _nestedRelations;
		System.Data.DataRelation _relation;
		string _name;

		public OrdinalMapEntry(GrapeCity.BI.Data.DataProviders.DataSet.OrdinalMapKind kind, System.Data.DataColumn column, System.Data.DataRelation[] nestedRelations, System.Data.DataRelation relation, string name)
		{
			_kind = kind;
			_column = column;
			_nestedRelations = nestedRelations;
			_relation = relation;
			_name = name;
		}

		public GrapeCity.BI.Data.DataProviders.DataSet.OrdinalMapKind Kind => _kind;

		public System.Data.DataRelation Relation => _relation;

		public System.Data.DataColumn Column => _column;

		public System.Data.DataRelation[] Relations => _nestedRelations;

		public string Name => _name;
	}

	/// <summary>
	/// The constructor rejects null name or type, so Equals and GetHashCode never meet a null.
	/// </summary>
	internal struct ColumnKey
	{
		readonly string _localName;
		readonly Type _type;

		public ColumnKey(string localName, Type type)
		{
			if (localName == null)
			{
				throw new ArgumentNullException("localName");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			_localName = localName;
			_type = type;
		}

		public string Name => _localName;

		public Type Type => _type;

		public override string ToString() => Name + " {" + Type.ToString() + "}";

		/// <summary>
		/// Any other type, and a null value, compare unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result;
			if (obj is ColumnKey)
			{
				result = Equals((ColumnKey)obj);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Equality compares both the name and the type, consistent with GetHashCode. Two keys with the
		/// same name but different types are therefore not equal.
		/// </summary>
		private bool Equals(ColumnKey other) => other.Name == Name && other.Type == Type;

		/// <summary>
		/// Built from the same name and type as Equals, so equal keys always have equal hashes.
		/// </summary>
		public override int GetHashCode() => Name.GetHashCode() + Type.GetHashCode();
	}
}
