/*
 * Database object name with an optional schema; the name must be non-empty. Equality and hashing
 * ignore case under the invariant culture, so Orders in schema dbo equals ORDERS in DBO. A null
 * schema does not equal an empty one.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	[DebuggerDisplay(@"Name=[{Name,nq}], Schema=[{Schema,nq}]")]
	public sealed class DbName
	{
		public DbName(string name, string schema)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			Name = name;
			Schema = schema;
		}

		public string Name { get; private set; }

		public string Schema { get; private set; }

		/// <summary>
		/// Each part is bracketed: schema sales and name Orders give [sales].[Orders], and a null
		/// or empty schema gives just [Orders].
		/// </summary>
		public override string ToString() => (string.IsNullOrEmpty(Schema) ? "" : "[" + Schema + "].") + "[" + Name + "]";

		private bool Equals(DbName other)
		{
			return string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(Schema, other.Schema, StringComparison.InvariantCultureIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj is DbName && Equals((DbName)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return ((Name != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name) : 0) * 397) ^ (Schema != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Schema) : 0);
			}
		}
	}
}
