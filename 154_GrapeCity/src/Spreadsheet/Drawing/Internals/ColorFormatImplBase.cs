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
        public abstract ColorType Type { get; }
        #endregion

        /// <summary>
        /// A color keeps a single transform in _o while _p is empty; once more than one transform
        /// exists, _p holds the list.
        /// </summary>
        internal bool GetColorTransform(SchemeColor color, ColorTransformType type, out double value)
        {
            value = 0;
            if (color._p == null || color._p.Length == 0)
            {
                // Only this single-transform form is consulted when _p is null or empty.
                if (color._o.ColorTransformType == type)
                {
                    value = color._o.Amount;
                    return true;
                }
                return false;
            }
            for (int i = 0; i < color._p.Length; i++)
            {
                if (color._p[i].ColorTransformType == type)
                {
                    value = color._p[i].Amount;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SchemeColor is handled by value, so callers must store the returned copy.
        /// </summary>
        internal static SchemeColor RemoveColorTransform(SchemeColor color, ColorTransformType type)
        {
            int count = color._p == null ? 0 : color._p.Length;
            if (color._o.ColorTransformType == type)
            {
                color._o = new ColorTransform();
            }

            for (int i = 0; i < count; i++)
            {
                if (color._p[i].ColorTransformType == type)
                {
                    // Only the first matching entry is removed.
                    ColorTransform[] newExtLs = new ColorTransform[count - 1];
                    Array.Copy(color._p, newExtLs, i);
                    if (i < count - 1)
                    {
                        Array.Copy(color._p, i + 1, newExtLs, i, count - i - 1);
                    }
                    color._p = newExtLs;
                    break;
                }
            }
            // When the list shrinks to one entry, that entry is copied back into _o, the
            // single-transform form. The array itself is kept.
            if (color._p != null && color._p.Length == 1)
            {
                color._o = color._p[0];
            }
            return color;
        }

        internal static SchemeColor SetColorTransform(SchemeColor color, ColorTransformType type, double value)
        {
            // An incompatible second transform promotes the single _o into a two-element _p list;
            // a compatible one overwrites _o in place.
            if (color._p == null || color._p.Length == 0)
            {
                if (color._o.IsCompatibleWith(type))
                {
                    color._o.ColorTransformType = type;
                    color._o.Amount = value;
                }
                else
                {
                    color._p = new ColorTransform[2];
                    color._p[0] = color._o;
                    color._p[1] = new ColorTransform(type, value);
                }
            }
            else
            {
                for (int i = 0; i < color._p.Length; i++)
                {
                    // The first compatible entry is overwritten; if none matches, a new entry is
                    // appended.
                    if (color._p[i].IsCompatibleWith(type))
                    {
                        color._p[i].ColorTransformType = type;
                        color._p[i].Amount = value;
                        return color;
                    }
                }
                Array.Resize(ref color._p, color._p.Length + 1);
                color._p[color._p.Length - 1] = new ColorTransform(type, value);
            }
            return color;
        }

        internal int GetRGB(Workbook workbook, SchemeColor color)
        {
            color.m_t(workbook);
            // A system color yields 0 instead of a resolved RGB value.
            return color._q != ColorDefaults.SYS_COLOR ? color.m_q() : 0;
        }
    }
}
