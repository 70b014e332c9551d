using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Represents structured database object name.
    /// </summary>
    [DebuggerDisplay("Name=[{Name,nq}], Schema=[{Schema,nq}]")]
    public sealed class DbName
    {
        /// <summary>
        /// Creates instance of DbName or throws <see cref="ArgumentNullException"/>.
        /// </summary>
        public DbName(string name, string schema)
        {
            // A null or empty name throws, so Name is always non-empty; Schema may be null or
            // empty.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            Name = name;
            Schema = schema;
        }

        /// <summary>
        /// Gets database object name, such as table name, function name and so on.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets database object schema name.
        /// </summary>
        public string Schema { get; private set; }


        /// <summary>
        /// Returns snare of database object name in brackets.
        /// </summary>
        /// <returns> Name of database object in brackets. For example, [dbo].[Table] ([schema].[table]).</returns>
        /// <remarks>Schemana part is not included if it is null or empty.</remarks>
        public override string ToString()
        {
            // With Schema "dbo" and Name "Orders" this gives "[dbo].[Orders]"; with no schema it
            // gives "[Orders]". Brackets inside the names are not escaped.
            return (string.IsNullOrEmpty(Schema) ? "" : "[" + Schema + "].") + "[" + Name + "]";
        }

        /// <summary>
        /// Name and Schema are compared ignoring case under the invariant culture, so "DBO" equals
        /// "dbo". A null Schema equals only another null Schema, not an empty one.
        /// </summary>
        private bool Equals(DbName other)
        {
            return
                String.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) &&
                String.Equals(Schema, other.Schema, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">An object to check for equality.</param>
        /// <returns><see langword="true"/> if object equals to current instance, and <see langword="false"/> - otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) 
                return false;
            if (ReferenceEquals(this, obj)) 
                return true;
            // Only another DbName can be equal; any other type returns false.
            if (!(obj is DbName))
                return false;

            return Equals((DbName)obj);

        }

        /// <summary>
        /// Returns hash code of the current instance. Two equal instances have equal hash codes.
        /// </summary>
        /// <remarks>Note that two unequal instances can still have equal hash codes,
        /// so hash code is not a unique number.</remarks>
        /// <returns>Hash code of current instance.</returns>
        public override int GetHashCode()
        {
            // The factor 397 mixes Name into the higher bits, so swapping Name and Schema usually
            // gives a different hash.
            return ((Name != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name) : 0) * 397) ^ (Schema != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Schema) : 0);
        }

    }
}
