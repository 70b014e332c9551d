using System.Reflection.Emit;

namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>
    /// Represents a filter that replaces an <see cref="Image"/> object with a grayscale image.
    /// </summary>
    public sealed class GrayscaleFilter : Filter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GrayscaleFilter"/>.
        /// </summary>
        public GrayscaleFilter()
        {
        }
    }
}
