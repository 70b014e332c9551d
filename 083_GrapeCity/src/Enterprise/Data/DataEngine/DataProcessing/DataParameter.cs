/*
 * Holds a named parameter value with value equality over both the name and the value.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public struct DataParameter : IEquatable<DataParameter>
    {
        public readonly string Name;

        public readonly object Value;

        public DataParameter(string name, object value)
        {
            // An empty name is rejected as well as a null one, and both raise
            // ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            Name = name;
            Value = value;
        }

        public bool Equals(DataParameter other)
        {
            // The static object.Equals treats two null values as equal and otherwise defers to the
            // value's own Equals.
            return Equals(Name, other.Name) && Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is DataParameter && Equals((DataParameter) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
               // A null value adds 0 to the hash, which matches the null handling in Equals.
               return Name.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }
    }
}
