/*
 * Translates between the public icon and value-type enums and the internal icon set selections and
 * threshold kinds used by icon set rules. Icon types map by position in a fixed table: IconType
 * value n corresponds to entry n minus 1, and NoCellIcon is handled outside the table. The two
 * value-kind methods are exact inverses over nine members and throw for anything else.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class IconMapping
    {
        /// <summary>
        /// Order matters: an entry's position plus one is the numeric IconType it stands for, so
        /// inserting or reordering entries shifts every later mapping. Example: the first entry is
        /// IconType 1 and the sixth is IconType 6.
        /// </summary>
        private static readonly IconSetSelection[] IconEntries = new[]
        {
            IconSetEntries.Arrows3Index2, IconSetEntries.Arrows3Index1, IconSetEntries.Arrows3Index0,
            IconSetEntries.Arrows3GrayIndex2, IconSetEntries.Arrows3GrayIndex1, IconSetEntries.Arrows3GrayIndex0,
            IconSetEntries.Flags3Index2, IconSetEntries.Flags3Index1, IconSetEntries.Flags3Index0,
            IconSetEntries.TrafficLights3Set1Index2, IconSetEntries.TrafficLights3Set1Index1, IconSetEntries.TrafficLights3Set1Index0,
            IconSetEntries.TrafficLights4Index0, IconSetEntries.TrafficLights3Set2Index2, IconSetEntries.TrafficLights3Set2Index1,
            IconSetEntries.TrafficLights3Set2Index0, IconSetEntries.Signs3Index1, IconSetEntries.Signs3Index0,
            IconSetEntries.Symbols3Index2, IconSetEntries.Symbols3Index1, IconSetEntries.Symbols3Index0,
            IconSetEntries.Symbols3Set2Index2, IconSetEntries.Symbols3Set2Index1, IconSetEntries.Symbols3Set2Index0,
            IconSetEntries.Arrows4Index2, IconSetEntries.Arrows4Index1, IconSetEntries.Arrows4GrayIndex2,
            IconSetEntries.Arrows4GrayIndex1, IconSetEntries.RedToBlack4Index3, IconSetEntries.RedToBlack4Index2,
            IconSetEntries.RedToBlack4Index1, IconSetEntries.RedToBlack4Index0, IconSetEntries.Quarters5Index3,
            IconSetEntries.Quarters5Index2, IconSetEntries.Quarters5Index1, IconSetEntries.Quarters5Index0,
            IconSetEntries.Rating5Index0, IconSetEntries.Rating4Index0, IconSetEntries.Rating4Index1,
            IconSetEntries.Rating4Index2, IconSetEntries.Rating4Index3, IconSetEntries.Stars3Index2,
            IconSetEntries.Stars3Index1, IconSetEntries.Stars3Index0, IconSetEntries.Triangles3Index2,
            IconSetEntries.Triangles3Index1, IconSetEntries.Triangles3Index0, IconSetEntries.Boxes5Index4,
            IconSetEntries.Boxes5Index3, IconSetEntries.Boxes5Index2, IconSetEntries.Boxes5Index1,
            IconSetEntries.Boxes5Index0
        };

        public static IconType ToIconType(IconSetSelection icon)
        {
            // The selection is first looked up in its own set's table by IconIndex, so the
            // comparison uses that table's entry rather than the caller's object.
            IconSetSelection iconSet = IconSetTable.GetIcons(icon.IconSet)[icon.IconIndex];

            // Linear scan for the first equal entry; a selection equal to no entry returns
            // NoCellIcon.
            for (int i = 0; i < IconMapping.IconEntries.Length; i++)
            {
                if (IconMapping.IconEntries[i].Equals(iconSet))
                {
                    return (IconType)(i + 1);
                }
            }

            return IconType.NoCellIcon;
        }

        public static IconSetSelection ToIconSpec(IconType icon)
        {
            // NoCellIcon becomes index 0 of the no-icons set instead of a table entry.
            if (icon == IconType.NoCellIcon)
            {
                return new IconSetSelection { IconIndex = 0, IconSet = IconSetType2.IconNoIcons };
            }

            // Example: IconType 3 gives index 2, the third table entry. Values below 1 or beyond
            // the table's length throw ArgumentOutOfRangeException.
            int index = (int)icon - 1;
            if (index < 0 || index >= IconMapping.IconEntries.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            return IconMapping.IconEntries[index];
        }

        /// <summary>
        /// Maps each public value type to the threshold kind with the same meaning; any other value
        /// throws.
        /// </summary>
        public static ColorScaleValueType ToValueKind(ConditionValueTypes type)
        {
            switch (type)
            {
                case ConditionValueTypes.None:
                    return ColorScaleValueType.None;
                case ConditionValueTypes.Number:
                    return ColorScaleValueType.Num;
                case ConditionValueTypes.LowestValue:
                    return ColorScaleValueType.Min;
                case ConditionValueTypes.HighestValue:
                    return ColorScaleValueType.Max;
                case ConditionValueTypes.Percent:
                    return ColorScaleValueType.Percent;
                case ConditionValueTypes.Formula:
                    return ColorScaleValueType.Formula;
                case ConditionValueTypes.Percentile:
                    return ColorScaleValueType.Percentile;
                case ConditionValueTypes.AutomaticMin:
                    return ColorScaleValueType.AutoMin;
                case ConditionValueTypes.AutomaticMax:
                    return ColorScaleValueType.AutoMax;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Inverse of ToValueKind; a kind outside the nine known ones throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ConditionValueTypes FromValueKind(ColorScaleValueType kind)
        {
            switch (kind)
            {
                case ColorScaleValueType.AutoMax:
                    return ConditionValueTypes.AutomaticMax;
                case ColorScaleValueType.AutoMin:
                    return ConditionValueTypes.AutomaticMin;
                case ColorScaleValueType.Formula:
                    return ConditionValueTypes.Formula;
                case ColorScaleValueType.Max:
                    return ConditionValueTypes.HighestValue;
                case ColorScaleValueType.Min:
                    return ConditionValueTypes.LowestValue;
                case ColorScaleValueType.None:
                    return ConditionValueTypes.None;
                case ColorScaleValueType.Num:
                    return ConditionValueTypes.Number;
                case ColorScaleValueType.Percent:
                    return ConditionValueTypes.Percent;
                case ColorScaleValueType.Percentile:
                    return ConditionValueTypes.Percentile;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
