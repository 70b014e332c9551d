using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The shared formula a run of cells belongs to: the index of its shared range and the formula's
    /// id (-1 each for none). Equal keys let neighbouring runs merge.
    /// </summary>
    internal struct FormulaKey : IEquatable<FormulaKey>
    {
        public int RangeIndex;

        public int FormulaId;

        public bool Equals(FormulaKey other)
        {
            return RangeIndex == other.RangeIndex && FormulaId == other.FormulaId;
        }

        public override bool Equals(object obj)
        {
            return obj is FormulaKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            return unchecked(RangeIndex * 397 ^ FormulaId);
        }
    }
}
