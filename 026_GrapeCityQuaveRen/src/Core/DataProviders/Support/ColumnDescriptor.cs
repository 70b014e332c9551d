/*
 * Holds a column's name and CLR type as an immutable pair. The constructor throws
 * ArgumentNullException when either is null, but a default-initialized struct skips that check and
 * holds nulls.
 */
using System;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    internal struct ColumnDescriptor
    {
        private readonly string _key;
        private readonly Type _type;
        public ColumnDescriptor(string key, Type type)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (type == null) throw new ArgumentNullException("type");
            _key = key;
            _type = type;
        }

        public string Name { get { return _key; } }
        public Type Type { get { return _type; } }

        public override string ToString()
        {
            return Name + " - " + Type + ".";
        }
        public override int GetHashCode()
        {
            return Name.GetHashCode() + Type.GetHashCode();
        }

        /// <summary>
        /// Matches on name alone, so two descriptors whose types differ still count as the same
        /// column here.
        /// </summary>
        public bool HasSameName(ColumnDescriptor other)
        {
            return other.Name == Name;

        }

    }
}
