/*
 * Deduplicates Expression objects by value in a hash table of its own. Intern returns an already
 * stored equal expression when there is one; otherwise it stores and returns the argument. Each
 * slot holds nothing, one Expression, a two-entry Tuple or an Expression array of three or more,
 * and the slot changes shape as entries are added and removed, so small buckets need no array.
 * _count counts entries, not slots, and Grow rebuilds the table once that count reaches 87.5% of
 * the size.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal sealed class InternPool
    {
        const double GROWING_RATE = 0.875;

        /// <summary>
        /// Bucket shape for exactly two entries, sitting between a lone Expression and an array.
        /// </summary>
        private sealed class Tuple
        {
            public Expression Item1;
            public Expression Item2;

            public Tuple(Expression item1, Expression item2)
            {
                Item1 = item1;
                Item2 = item2;
            }
        }

        /// <summary>
        /// Each slot is null, an Expression, a Tuple or an Expression[]; lookups tell these apart
        /// with type tests.
        /// </summary>
        object[] _table;
        int _count;
        int _size;
        /// <summary>
        /// Entry count at which Add or Intern call Grow.
        /// </summary>
        int _nextGrowSize;

        public InternPool(int initialSize)
        {
            // Asks for at least 7 slots; for example, initialSize 3 calls GetPrime(6).
            _table = new object[_size = MathHelper.GetPrime(Math.Max(initialSize, 7) - 1)];
            _count = 0;
            _nextGrowSize = GetNextGrowSize();
        }

        int GetNextGrowSize()
        {
            // Threshold is 87.5% of the size, so a size of 101 gives 88.
            return (int)(_size * GROWING_RATE);
        }

        /// <summary>
        /// Rebuilds the table at the size MathHelper.GetPrime returns for newSize, which callers
        /// pass as 2*_size+1.
        /// </summary>
        void Grow(int newSize)
        {
            var oldTable = _table;
            var count = _count;

            _size = MathHelper.GetPrime(newSize);
            _nextGrowSize = GetNextGrowSize();
            _table = new object[_size];
            // The count restarts at 0 because re-adding each old entry through Add counts it
            // again.
            _count = 0;

            foreach (var obj in oldTable)
            {
                if (obj != null)
                {
                    if (obj is Expression expr)
                        Add(expr);
                    else if (obj is Tuple tuple)
                    {
                        Add(tuple.Item1);
                        Add(tuple.Item2);
                    }
                    else
                    {
                        var array = ((Expression[])obj);
                        for (int i = 0; i < array.Length; i++)
                        {
                            Add(array[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores an entry without any equality check; Grow relies on this, since the old entries
        /// are already distinct.
        /// </summary>
        private void Add(Expression value)
        {
            // Masking off the sign bit keeps the remainder non-negative for negative hash codes.
            var index = (value.GetCachableHashCode() & int.MaxValue) % _size;
            var v = _table[index];
            if (v == null)
            {
                _table[index] = value;
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
            }
            else if (v is Expression ein)
            {
                // A second entry in a slot turns it into a Tuple, and a third turns it into an
                // array.
                _table[index] = new Tuple(ein, value);
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
            }
            else if (v is Tuple tuple)
            {
                _table[index] = new Expression[] { tuple.Item1, tuple.Item2, value };
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
            }
            else
            {
                // Larger buckets are copied into an array one longer for every new entry.
                var array = ((Expression[])v);
                var newArray = new Expression[array.Length + 1];
                Array.Copy(array, newArray, array.Length);
                newArray[array.Length] = value;

                _table[index] = newArray;
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
            }
        }

        public Expression Intern(Expression value)
        {
            var index = (value.GetCachableHashCode() & int.MaxValue) % _size;
            var v = _table[index];
            if (v == null)
            {
                _table[index] = value;
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
                return value;
            }
            else if (v is Expression ein)
            {
                // Reference equality is tried before Equals; a match returns the stored instance
                // so callers share one object.
                if (ReferenceEquals(ein, value) || ein.Equals(value))
                    return ein;
                else
                {
                    _table[index] = new Tuple(ein, value);
                    if (++_count == _nextGrowSize)
                        Grow((_size << 1) + 1);
                    return value;
                }
            }
            else if (v is Tuple tuple)
            {
                if (ReferenceEquals(tuple.Item1, value) || tuple.Item1.Equals(value))
                    return tuple.Item1;
                else if (ReferenceEquals(tuple.Item2, value) || tuple.Item2.Equals(value))
                    return tuple.Item2;
                _table[index] = new Expression[] { tuple.Item1, tuple.Item2, value };
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
                return value;
            }
            else
            {
                var array = ((Expression[])v);
                for (int i = 0; i < array.Length; i++)
                {
                    if (ReferenceEquals(array[i], value) || array[i].Equals(value))
                        return array[i];
                }
                var newArray = new Expression[array.Length + 1];
                Array.Copy(array, newArray, array.Length);
                newArray[array.Length] = value;

                _table[index] = newArray;
                if (++_count == _nextGrowSize)
                    Grow((_size << 1) + 1);
                return value;
            }
        }

        /// <summary>
        /// Matches by reference only, so an equal but distinct expression leaves the table
        /// unchanged; the table never shrinks.
        /// </summary>
        public void Remove(Expression value)
        {
            var index = (value.GetCachableHashCode() & int.MaxValue) % _size;
            var v = _table[index];
            if (v == null)
            {
                return;
            }
            else if (ReferenceEquals(value, v))
            {
                _table[index] = null;
                _count--;
                return;
            }
            else if (v is Tuple tuple)
            {
                if (ReferenceEquals(value, tuple.Item1))
                {
                    _table[index] = tuple.Item2;
                    _count--;
                    return;
                }
                else if (ReferenceEquals(value, tuple.Item2))
                {
                    _table[index] = tuple.Item1;
                    _count--;
                    return;
                }
            }
            else
            {
                // A lone Expression that is not the same reference is wrapped in a one-element
                // array, so the loop finds no match and nothing changes.
                Expression[] array;
                if (v is Expression)
                    array = new Expression[] { ((Expression)v) };
                else
                    array = ((Expression[])v);
                for (int i = 0; i < array.Length; i++)
                {
                    if (ReferenceEquals(value, array[i]))
                    {
                        // The bucket shrinks one shape: three entries become a Tuple of the other
                        // two, and larger arrays are copied without the removed entry.
                        switch (array.Length)
                        {
                            case 2:
                                _table[index] = array[1 - i];
                                break;
                            case 3:
                                if (i == 0)
                                    _table[index] = new Tuple(array[1], array[2]);
                                else if (i == 1)
                                    _table[index] = new Tuple(array[0], array[2]);
                                else
                                    _table[index] = new Tuple(array[0], array[1]);
                                break;
                            default:
                                var newArray = new Expression[array.Length - 1];
                                if (i > 0)
                                    Array.Copy(array, newArray, i);
                                var remains = array.Length - (i + 1);
                                if (remains != 0)
                                    Array.Copy(array, i + 1, newArray, i, remains);
                                _table[index] = newArray;
                                break;
                        }
                        _count--;
                        return;
                    }
                }
            }
        }
    }
}
