using System;

namespace SelsaLor.Facade
{
    /// <summary>
    /// Identifies a worker or a work item. GenerateNewId makes an id unique across processes, so
    /// workers of other agents can register with the same master; default(ObjectId) is no id.
    /// </summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        private readonly Guid _value;

        private ObjectId(Guid value)
        {
            _value = value;
        }

        public static ObjectId GenerateNewId()
        {
            return new ObjectId(Guid.NewGuid());
        }

        public bool Equals(ObjectId other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId && Equals((ObjectId)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString("N");
        }

        public static bool operator ==(ObjectId left, ObjectId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ObjectId left, ObjectId right)
        {
            return !left.Equals(right);
        }
    }
}
