/*
 * Named parameter value with value equality: two parameters are equal when both their names and
 * their values match by object.Equals, and the hash combines both.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public struct DataParameter: IEquatable<DataParameter>
    {
        public readonly string Name;
        public readonly object Value;

        public DataParameter(string name, object value)
        {
            // A null or empty name is rejected, so every constructed parameter has a name to hash.
            if(string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            Name = name;
            Value = value;
        }

        public bool Equals(DataParameter other)
        {
            return Equals(Name, other.Name) && Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is DataParameter && Equals((DataParameter) obj);
        }

        public override int GetHashCode()
        {
            // A null Value contributes 0 to the hash.
            return Name.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
        }
    }
}
