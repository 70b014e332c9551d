/*
 * Holds per-side CellBorder values with an Index. Equality compares the sides one by one, and the
 * hash is computed once in the constructor from each side's hash.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.SharpCells;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.DataProviders;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    /// <summary>
    ///     Wrapper for the <see cref="IntermediateCellBorders" />.
    /// </summary>
    internal sealed class CellBorders : ICellBorders
    {
        /// <summary>
        /// Computed only by the constructor that takes borders; the empty constructor leaves it at
        /// 0.
        /// </summary>
        private readonly int _hashCode;

        public Dictionary<Common.BorderIndex, CellBorder> Borders { get; } = new Dictionary<Common.BorderIndex, CellBorder>();

        public CellBorders()
        {
        }

        public CellBorders(IReadOnlyDictionary<Common.BorderIndex, CellBorder> borders, int index)
        {
            Borders.AddRange(borders);
            Index = index;
            _hashCode = CalculateHashCode();
        }

        public ICellBorder this[Common.BorderIndex index]
        {
            // A missing side reads as a transparent border of weight 0.
            get { return Borders.TryGetValue(index, out CellBorder border) ? border : new CellBorder(); }
        }

        public int Index { get; }

        public override bool Equals(object obj)
        {
            return obj is CellBorders other && Equals(other);
        }

        private bool Equals(CellBorders other)
        {
            // Sets with different side counts differ. Otherwise each side of this set is compared
            // with the same side of the other, where a missing side reads as transparent.
            if (Borders.Count != other.Borders.Count)
            {
                return false;
            }

            foreach (var index in Borders.Keys)
            {
                if (!this[index].Equals(other[index]))
                {
                    return false;
                }
            }

            return true;
        }

        private int CalculateHashCode()
        {
            if (Borders.Count == 0)
                return 0;

            int result = 0;
            // Splits 32 bits evenly across the sides: 4 sides get 8 bits each, with mask 0xFF,
            // shifted by 0, 8, 16 and 24 in key order.
            int currentHashPart = 32 / Borders.Count;
            int currentHashPartMask = (1 << currentHashPart) - 1;
            int currentHashPartIndex = 0;

            foreach (var index in Borders.Keys)
            {
                var currentHashCodePart = (this[index].GetHashCode() & currentHashPartMask) << (currentHashPart * currentHashPartIndex++);
                result ^= currentHashCodePart;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
