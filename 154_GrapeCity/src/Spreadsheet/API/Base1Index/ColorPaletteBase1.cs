using GrapeCity.Core;
using GrapeCity.Spreadsheet.Core;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Exposes a zero-based color palette through one-based indexes.
    /// </summary>
    internal sealed class ColorPaletteBase1 : IColorPalette
    {
        internal IColorPalette _colorPalette;

        public ColorPaletteBase1(IColorPalette colorPalette)
        {
            _colorPalette = colorPalette;
        }

        /// <summary>
        /// Gets/sets a color at the specified index
        /// </summary>
        public int this[int index]
        {
            // Index 1 reads the first palette entry; the setter applies the same shift.
            get { return _colorPalette[index - 1]; }
            set { _colorPalette[index - 1] = value; }
        }

        /// <summary>
        /// Gets the count of colors in this collection.
        /// </summary>
        public int Count
        {
            get { return _colorPalette.Count; }
        }
    }
}
