/*
 * Minimal IShapeInfo host for formats built outside a worksheet. It reports an unlocked plain
 * shape, ignores hiding, turns an ExcelColor's Value into ARGB, always returns Calibri as the
 * theme font name and throws NotSupportedException when theme info is requested.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.ViewModel;
using System;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class StubDrawingHost : IShapeInfo
    {
        public ShapeKind Kind => ShapeKind.Shape;

        public bool IsLocked => false;

        public bool IsHidden
        {
            set
            {
            }
        }

        public ActiveHost GetThemeInfo()
        {
            throw new NotSupportedException();
        }

        public Color2 CreateHandle(ExcelColor color)
        {
            return Color2.FromArgb(color.Value);
        }

        public string GetThemeFontName(ThemeFont font)
        {
            return "Calibri";
        }
    }
}
