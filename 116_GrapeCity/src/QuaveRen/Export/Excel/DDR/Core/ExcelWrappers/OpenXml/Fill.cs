/*
 * Describes a cell fill, either a solid colour or a pattern, together with its Index. Equality and
 * hashing use only colour and pattern, so two fills that differ only in Index compare equal.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class Fill : IFill
    {
        /// <summary>
        /// Computed once by the two value constructors; the parameterless constructor leaves it 0.
        /// </summary>
        private readonly int _hashCode;

        public Fill()
        {
        }

        public Fill(Color foregroundColor, int index)
        {
            ForegroundColor = foregroundColor;
            Pattern = PatternValues.Solid;
            Index = index;
            _hashCode = CalculateHashCode();
        }

        public Fill(PatternValues pattern, int index)
        {
            Pattern = pattern;
            Index = index;
            _hashCode = CalculateHashCode();
        }

        public Color ForegroundColor { get; }
        public PatternValues Pattern { get; }
        public int Index { get; }

        public override bool Equals(object obj)
        {
            return obj is Fill fill && Equals(fill);
        }

        private bool Equals(IFill other)
        {
            return ForegroundColor.Equals(other.ForegroundColor) && Pattern == other.Pattern;
        }

        private int CalculateHashCode()
        {
            // The colour hash is multiplied by 397 before the XOR, so colour and pattern bits mix
            // rather than cancel.
            return (ForegroundColor.GetHashCode() * 397) ^ Pattern.GetHashCode();
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
