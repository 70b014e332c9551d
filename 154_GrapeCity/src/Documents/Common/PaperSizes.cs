using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// The sizes of the standard paper kinds (portrait width and height), by kind and by name.
    /// </summary>
    internal static class PaperSizes
    {
        internal sealed class Entry
        {
            public readonly PaperKind Kind;
            public readonly string Name;
            public readonly Unit Width;
            public readonly Unit Height;

            public Entry(PaperKind kind, float width, float height, UnitTypeEnum unit)
            {
                Kind = kind;
                Name = kind.ToString();
                Width = new Unit(width, unit);
                Height = new Unit(height, unit);
            }
        }

        private static readonly Entry[] s_Entries =
        {
            new Entry(PaperKind.Letter, 8.5f, 11f, UnitTypeEnum.Inch),
            new Entry(PaperKind.LetterSmall, 8.5f, 11f, UnitTypeEnum.Inch),
            new Entry(PaperKind.Tabloid, 11f, 17f, UnitTypeEnum.Inch),
            new Entry(PaperKind.Ledger, 17f, 11f, UnitTypeEnum.Inch),
            new Entry(PaperKind.Legal, 8.5f, 14f, UnitTypeEnum.Inch),
            new Entry(PaperKind.Statement, 5.5f, 8.5f, UnitTypeEnum.Inch),
            new Entry(PaperKind.Executive, 7.25f, 10.5f, UnitTypeEnum.Inch),
            new Entry(PaperKind.A3, 297f, 420f, UnitTypeEnum.Mm),
            new Entry(PaperKind.A4, 210f, 297f, UnitTypeEnum.Mm),
            new Entry(PaperKind.A4Small, 210f, 297f, UnitTypeEnum.Mm),
            new Entry(PaperKind.A5, 148f, 210f, UnitTypeEnum.Mm),
            new Entry(PaperKind.B4, 250f, 353f, UnitTypeEnum.Mm),
            new Entry(PaperKind.B5, 182f, 257f, UnitTypeEnum.Mm),
        };

        /// <summary>The entry of the kind, or null (Custom).</summary>
        internal static Entry GetEntry(PaperKind kind)
        {
            foreach (var e in s_Entries)
            {
                if (e.Kind == kind)
                    return e;
            }
            return null;
        }

        /// <summary>
        /// The first entry whose size is the given one (within a point), in portrait, or swapped
        /// when landscape is set; null when none is.
        /// </summary>
        internal static Entry FindEntry(bool landscape, Unit width, Unit height)
        {
            float w = width.Convert(UnitTypeEnum.Point), h = height.Convert(UnitTypeEnum.Point);
            if (landscape)
            {
                float t = w;
                w = h;
                h = t;
            }
            foreach (var e in s_Entries)
            {
                if (Math.Abs(e.Width.Convert(UnitTypeEnum.Point) - w) <= 1f && Math.Abs(e.Height.Convert(UnitTypeEnum.Point) - h) <= 1f)
                    return e;
            }
            return null;
        }

        /// <summary>The kind named so (case-insensitive); false leaves kind as it is.</summary>
        internal static bool TryGetPaperKind(string name, ref PaperKind kind)
        {
            if (Enum.TryParse(name, true, out PaperKind k))
            {
                kind = k;
                return true;
            }
            return false;
        }
    }
}
