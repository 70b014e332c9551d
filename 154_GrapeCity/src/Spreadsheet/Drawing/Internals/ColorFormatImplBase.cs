/*
 * Shared base for the color format objects. It leaves every IColorFormat property abstract and
 * supplies helpers that read, add, replace and remove color transforms on a SchemeColor, plus one
 * that resolves a color to an integer RGB value. A SchemeColor keeps one transform in Transform
 * while it has no Transforms array, and the helpers move between these two forms. The static
 * helpers return the changed color, which callers assign back.
 */
using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal abstract class ColorFormatImplBase : IColorFormat
    {
        #region IColorFormat
        public abstract double Brightness { get; set; }
        public abstract SchemeThemeColors ObjectThemeColor { get; set; }
        public abstract SchemeColor Color { get; set; }
        public abstract int ARGB { get; set; }
        public abstract short SchemeColor { get; set; }
        public abstract double TintAndShade { get; set; }
        public abstract GrapeCity.Core.ColorType Type { get; }
        #endregion

        /// <summary>
        /// Looks in the Transforms array when it has entries and otherwise only in the single
        /// Transform; the first entry of the requested type wins. When none matches, value stays 0
        /// and false is returned.
        /// </summary>
        internal bool GetColorTransform(SchemeColor color, ColorTransformType type, out double value)
        {
            value = 0;
            if (color.Transforms == null || color.Transforms.Length == 0)
            {
                if (color.Transform.ColorTransformType == type)
                {
                    value = color.Transform.Amount;
                    return true;
                }
                return false;
            }
            for (int i = 0; i < color.Transforms.Length; i++)
            {
                if (color.Transforms[i].ColorTransformType == type)
                {
                    value = color.Transforms[i].Amount;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the single Transform if it has the type, and removes the first matching array
        /// entry by copying the entries before and after it into an array one shorter. If exactly
        /// one array entry is left, it is also copied into Transform so a single-transform reader
        /// still finds it.
        /// </summary>
        internal static SchemeColor RemoveColorTransform(SchemeColor color, ColorTransformType type)
        {
            int count = color.Transforms == null ? 0 : color.Transforms.Length;
            if (color.Transform.ColorTransformType == type)
            {
                color.Transform = new ColorTransform();
            }

            for (int i = 0; i < count; i++)
            {
                if (color.Transforms[i].ColorTransformType == type)
                {
                    ColorTransform[] newExtLs = new ColorTransform[count - 1];
                    Array.Copy(color.Transforms, newExtLs, i);
                    if (i < count - 1)
                    {
                        Array.Copy(color.Transforms, i + 1, newExtLs, i, count - i - 1);
                    }
                    color.Transforms = newExtLs;
                    break;
                }
            }
            if (color.Transforms != null && color.Transforms.Length == 1)
            {
                color.Transform = color.Transforms[0];
            }
            return color;
        }

        /// <summary>
        /// Reuses a transform that IsCompatibleWith the type, overwriting its type and amount, and
        /// otherwise adds one. With only a single Transform, adding builds a two-element array
        /// holding the old transform and the new one. With an array, the new transform is appended
        /// at the end.
        /// </summary>
        internal static SchemeColor SetColorTransform(SchemeColor color, ColorTransformType type, double value)
        {
            if (color.Transforms == null || color.Transforms.Length == 0)
            {
                if (color.Transform.IsCompatibleWith(type))
                {
                    color.Transform.ColorTransformType = type;
                    color.Transform.Amount = value;
                }
                else
                {
                    color.Transforms = new ColorTransform[2];
                    color.Transforms[0] = color.Transform;
                    color.Transforms[1] = new ColorTransform(type, value);
                }
            }
            else
            {
                for (int i = 0; i < color.Transforms.Length; i++)
                {
                    if (color.Transforms[i].IsCompatibleWith(type))
                    {
                        color.Transforms[i].ColorTransformType = type;
                        color.Transforms[i].Amount = value;
                        return color;
                    }
                }
                Array.Resize(ref color.Transforms, color.Transforms.Length + 1);
                color.Transforms[color.Transforms.Length - 1] = new ColorTransform(type, value);
            }
            return color;
        }

        /// <summary>
        /// Resolves the color against the workbook first; a color in the System space gives 0, and
        /// any other gives its packed color value as an int.
        /// </summary>
        internal int GetRGB(Workbook workbook, SchemeColor color)
        {
            color.ResolveRgb(workbook);
            return color.Space != ColorDefaults.System ? color.GetUintColor() : 0;
        }
    }
}
