/*
 * Wraps an array of values as a composite key with value equality, so it can serve as a dictionary
 * key. Two keys are equal when their arrays have the same length and each pair of elements
 * matches, and GetHashCode combines the element hashes in order.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    internal sealed class DataKey : IEquatable<DataKey>
    {
        private readonly object[] _keys;

        public DataKey(params object[] keys)
        {
            _keys = keys;
        }

        public bool Equals(DataKey other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other.GetType() != GetType())
            {
                return false;
            }
            if (_keys == other._keys)
            {
                return true;
            }
            if (_keys.Length != other._keys.Length)
            {
                return false;
            }
            // An element pair matches when both are the same reference, including both null, or
            // when the left element's Equals accepts the right; a null left element never matches
            // a non-null right one.
            return !_keys.Where((k, i) => k != other._keys[i] && !(k?.Equals(other._keys[i]) ?? false)).Any();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DataKey);
        }

        public override int GetHashCode()
        {
            if (_keys == null || _keys.Length == 0)
            {
                return 0;
            }

            var get = new Func<object, int>(x => x?.GetHashCode() ?? 0);
            // A single-element key hashes exactly like its element; longer keys fold in each
            // element hash by multiplying and then XOR-ing, so the order of elements changes the
            // result.
            if (_keys.Length == 1)
            {
                return get(_keys[0]);
            }

            unchecked
            {
                uint hashCode = 2166136261;

                for (var i = 0; i < _keys.Length; i++)
                {
                    hashCode = (hashCode * 16777619) ^ (uint)get(_keys[i]);
                }

                return (int)hashCode;
            }
        }
    }
}
