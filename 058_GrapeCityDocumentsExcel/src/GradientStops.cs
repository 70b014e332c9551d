/*
 * Exposes the color stops of a gradient fill that belongs to an IPivotCellSource.
 * GradientStopCollection lists the stops, inserts a new stop in position order and clears them.
 * GradientStop4 addresses one stop by its index and reads or changes that stop's color, theme
 * color, tint or position. Neither type keeps its own copy of the stop data: each read fetches the
 * source's current format. Each change edits the gradient fill, flags only the stop parts that
 * changed, wraps the fill in a new CellFormat3 and passes it to the source's ApplyFormat, which
 * decides how the edit is merged.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Count comes from a list that LoadStops caches, and the constructor, Add and Clear rebuild
    /// it. The indexer and the enumerator do not use that list; they build new wrappers by index.
    /// </summary>
    internal class GradientStopCollection : IColorStops, IEnumerable
    {
        private readonly IPivotCellSource source;

        private List<GradientStop4> stops;

        /// <summary>
        /// Builds a new wrapper on every call. The index is not checked here, so a bad index only
        /// matters when the wrapper reads or writes the stop.
        /// </summary>
        public IColorStop this[int index] => new GradientStop4(source, index);

        public int Count => stops.Count;

        public GradientStopCollection(IPivotCellSource owner)
        {
            source = owner;
            LoadStops();
        }

        /// <summary>
        /// The owner's fill must be a GradientFillStyle. For any other fill the as-cast gives null,
        /// and reading Stops then throws. One wrapper is created for each stop currently stored.
        /// </summary>
        private void LoadStops()
        {
            GradientFillStyle fill = source.GetFormat().Fill as GradientFillStyle;
            stops = new List<GradientStop4>();
            for (int i = 0; i < fill.Stops.Count; i++)
            {
                stops.Add(new GradientStop4(source, i));
            }
        }

        public IColorStop Add(double position)
        {
            // Accepts 0.0 to 1.0 inclusive, the same range that the GradientStop4.Position setter
            // enforces.
            if (position < 0.0 || position > 1.0)
            {
                throw new ArgumentOutOfRangeException("position", ResourceStrings.ExceptionFillWrongPosition2);
            }
            GradientFillStyle fill = source.GetFormat().Fill as GradientFillStyle;
            GradientStop5 value = GradientStop5.FromPosition(position);
            int count = fill.Stops.Count;
            // Finds the first stop whose position is greater than the new one, so stops stay in
            // ascending order and a new stop goes after any stop at an equal position. Example:
            // with stops at 0.0, 0.5 and 1.0, adding 0.5 ends the scan with num 2, so the new stop
            // lands between the existing 0.5 and 1.0.
            int num = 0;
            while (num < count)
            {
                if (fill.Stops[num].Position <= position)
                {
                    num++;
                    continue;
                }
                break;
            }
            fill.Stops.Insert(num, value);
            // Rebuilds the cached list so that Count includes the inserted stop.
            LoadStops();
            // Flags the stop list as the changed gradient part before the fill is wrapped and
            // handed to ApplyFormat.
            fill.Flags = GradientParts.Stops;
            CellFormat3 format = new CellFormat3();
            format.Fill = fill;
            source.ApplyFormat(format);
            // The insertion index is the new stop's index, so the returned wrapper addresses the
            // stop just added.
            return new GradientStop4(source, num);
        }

        public void Clear()
        {
            // This direct cast throws when the fill is a different fill type; it does not yield
            // null.
            GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill;
            fill.Stops.Clear();
            LoadStops();
            fill.Flags = GradientParts.Stops;
            // AppliedFlags marks the Fill part as applied, the same as GradientStop4.Delete does,
            // so the emptied stop list is merged into the source.
            CellFormat3 format = new CellFormat3
            {
                Fill = fill,
                AppliedFlags = StyleParts.Fill
            };
            source.ApplyFormat(format);
        }

        /// <summary>
        /// Walks indexes 0 to Count - 1 and yields a new GradientStop4 for each one.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Copies each stop's resolved color value and position into standalone GradientStop5
        /// objects. The resulting list is a snapshot that no longer reads from the source.
        /// </summary>
        internal List<GradientStop5> ToGradientStops()
        {
            List<GradientStop5> list = new List<GradientStop5>();
            foreach (GradientStop4 stop in this)
            {
                list.Add(new GradientStop5
                {
                    Color = stop.GetColorValue(),
                    Position = stop.Position
                });
            }
            return list;
        }
    }

    /// <summary>
    /// Holds only the source and an index. Every property re-reads the current format, so the
    /// wrapper follows whatever stop sits at that index when it is called.
    /// </summary>
    internal class GradientStop4 : IColorStop
    {
        private readonly IPivotCellSource source;

        private int index;

        internal int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public Color Color
        {
            get
            {
                ExcelColor color = GetColorValue();
                return (Color)source.GetColor(color);
            }
            set
            {
                // Edits a clone of the fill, so the source's own format changes only through
                // ApplyFormat.
                GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill.Clone();
                // Stores the new color as an explicit RGB value with all color parts flagged and
                // no tint set, replacing any theme-based color.
                fill.Stops[Index].Color = new ExcelColor
                {
                    Kind = ColorKind.RGB,
                    Value = ((Color2)value).Argb,
                    Flags = ColorParts.All
                };
                // Flags only the color part of this stop, and only the stops part of the fill, as
                // changed.
                fill.Stops[Index].Flags = ColorScaleParts.Color;
                fill.Flags = GradientParts.Stops;
                CellFormat3 format = new CellFormat3();
                format.Fill = fill;
                source.ApplyFormat(format);
            }
        }

        public double Position
        {
            get
            {
                return ((GradientFillStyle)source.GetFormat().Fill).Stops[Index].Position;
            }
            set
            {
                // Positions from 0.0 to 1.0 inclusive are accepted; any other value throws.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill;
                fill.Stops[Index].Position = value;
                // Flags only the position of this stop as changed.
                fill.Stops[Index].Flags = ColorScaleParts.Position;
                fill.Flags = GradientParts.Stops;
                CellFormat3 format = new CellFormat3();
                format.Fill = fill;
                source.ApplyFormat(format);
            }
        }

        /// <summary>
        /// Returns default(ExcelColor) when the format has no gradient fill or the index is past
        /// the end of the stop list. The Color, ThemeColor and TintAndShade getters therefore do
        /// not throw for a missing stop.
        /// </summary>
        internal ExcelColor GetColorValue()
        {
            CellFormat3 format = source.GetFormat();
            if (format.Fill != null && format.Fill is GradientFillStyle)
            {
                GradientFillStyle fill = (GradientFillStyle)format.Fill;
                if (Index < fill.Stops.Count)
                {
                    return fill.Stops[Index].Color;
                }
            }
            return default(ExcelColor);
        }

        public ThemeColor ThemeColor
        {
            get
            {
                ExcelColor color = GetColorValue();
                // Only a theme-kind color yields a theme; an RGB color or a default color reports
                // ThemeColor.None.
                if (color.Kind == ColorKind.Theme)
                {
                    return (ThemeColor)color.Value;
                }
                return GrapeCity.Documents.Excel.ThemeColor.None;
            }
            set
            {
                GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill.Clone();
                // Writes the theme into the cloned stop's color and switches its kind to Theme.
                // The whole color is then flagged as changed.
                fill.Stops[Index].Color.Value = (int)value;
                fill.Stops[Index].Color.Kind = ColorKind.Theme;
                fill.Stops[Index].Flags = ColorScaleParts.Color;
                fill.Flags = GradientParts.Stops;
                CellFormat3 format = new CellFormat3();
                format.Fill = fill;
                source.ApplyFormat(format);
            }
        }

        public double TintAndShade
        {
            get
            {
                return GetColorValue().Tint;
            }
            set
            {
                GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill.Clone();
                // Sets only the tint on the stop's color in the clone, but flags the color as a
                // whole as changed.
                fill.Stops[Index].Color.Tint = value;
                fill.Stops[Index].Flags = ColorScaleParts.Color;
                fill.Flags = GradientParts.Stops;
                CellFormat3 format = new CellFormat3();
                format.Fill = fill;
                source.ApplyFormat(format);
            }
        }

        public GradientStop4(IPivotCellSource owner, int stopIndex)
        {
            source = owner;
            Index = stopIndex;
        }

        /// <summary>
        /// Removes only the stop at this index from the stop list, and Fill is flagged as applied so
        /// the shorter list is merged.
        /// </summary>
        public void Delete()
        {
            // Other wrappers keep their index numbers. After a removal, a wrapper for a later stop
            // addresses the stop that followed the removed one.
            GradientFillStyle fill = (GradientFillStyle)source.GetFormat().Fill;
            fill.Stops.RemoveAt(Index);
            fill.Flags = GradientParts.Stops;
            CellFormat3 format = new CellFormat3();
            format.Fill = fill;
            format.AppliedFlags = StyleParts.Fill;
            source.ApplyFormat(format);
        }
    }
}
