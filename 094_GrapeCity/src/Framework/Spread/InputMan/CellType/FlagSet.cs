using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>Up to 32 boolean flags kept in one value: set[flag] reads and writes them.</summary>
    [Serializable]
    internal struct FlagSet
    {
        [Flags]
        internal enum Flags : uint
        {
            None = 0,
            Flag1 = 1u << 0, Flag2 = 1u << 1, Flag3 = 1u << 2, Flag4 = 1u << 3,
            Flag5 = 1u << 4, Flag6 = 1u << 5, Flag7 = 1u << 6, Flag8 = 1u << 7,
            Flag9 = 1u << 8, Flag10 = 1u << 9, Flag11 = 1u << 10, Flag12 = 1u << 11,
            Flag13 = 1u << 12, Flag14 = 1u << 13, Flag15 = 1u << 14, Flag16 = 1u << 15,
            Flag17 = 1u << 16, Flag18 = 1u << 17, Flag19 = 1u << 18, Flag20 = 1u << 19,
            Flag21 = 1u << 20, Flag22 = 1u << 21, Flag23 = 1u << 22, Flag24 = 1u << 23,
            Flag25 = 1u << 24, Flag26 = 1u << 25, Flag27 = 1u << 26, Flag28 = 1u << 27,
            Flag29 = 1u << 28, Flag30 = 1u << 29, Flag31 = 1u << 30, Flag32 = 1u << 31,
        }

        private Flags _value;

        public FlagSet(Flags initial)
        {
            _value = initial;
        }

        /// <summary>True when all the given flags are set; setting turns them all on or off.</summary>
        public bool this[Flags flags]
        {
            get { return (_value & flags) == flags; }
            set { _value = value ? _value | flags : _value & ~flags; }
        }
    }
}

// One id generator serves this framework copy and the 150/151 framework (GrapeCity.Framework.IdGenerator<int> in
// EnvironmentVariable, MessageRegistry, PropertyRegistry): it lives in the namespace that encloses both.
namespace GrapeCity.Framework
{
    /// <summary>Hands out ids one after another, starting at 1, for message and property registries.</summary>
    internal sealed class IdGenerator<T> where T : struct, IConvertible
    {
        private ulong _last;

        public T Generate()
        {
            lock (this)
            {
                _last++;
                return (T)Convert.ChangeType(_last, typeof(T));
            }
        }
    }
}
