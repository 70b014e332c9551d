/*
 * Provides small extension helpers for WPF Size and Rect: scaling by one factor or by factors per
 * axis, growing a size, and offsetting a rect. Each one returns a new value.
 */
using System.Windows;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
    internal static class SizeExtensions
    {
        public static Size Scale(this Size sz, double factor)
        {
            return new Size(sz.Width * factor, sz.Height * factor);
        }

        public static Size Grow(this Size sz, double dx, double dy)
        {
            return new Size(sz.Width + dx, sz.Height + dy);
        }

        public static Size Scale(this Size sz, Size factor)
        {
            return new Size(sz.Width * factor.Width, sz.Height * factor.Height);
        }
    }

    internal static class RectExtensions
    {
        public static Rect Scale(this Rect rc, double factor) 
        {
            return new Rect(rc.X * factor, rc.Y * factor, rc.Width * factor, rc.Height * factor);
        }

        public static Rect Move(this Rect rc, double dx, double dy)
        {
            // rc is a copy of the caller's struct, so Offset changes only the returned value.
            rc.Offset(dx, dy);
            return rc;
        }
    }
}
