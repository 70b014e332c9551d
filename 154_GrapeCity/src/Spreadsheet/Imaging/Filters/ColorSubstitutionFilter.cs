using GrapeCity.Spreadsheet.UI;
using System.Drawing;
using System.Drawing.Imaging;

namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>
    /// Represents a filter that replaces one color with another color in an <see cref="Image"/> object.
    /// </summary>
    public sealed class ColorSubstitutionFilter : Filter
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates instances. All three values
        /// can still be changed afterwards through the public setters.
        /// </summary>
        internal ColorSubstitutionFilter(Color color, Color newColor, int thresholdValue)
        {
            Color = color;
            NewColor = newColor;
            ThresholdValue = thresholdValue;
        }

        /// <summary>
        /// Gets or sets threshold value.
        /// </summary>
        public int ThresholdValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets replacement color.
        /// </summary>
        public Color NewColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color that is replaced.
        /// </summary>
        public Color Color
        {
            get;
            set;
        }
    }
}
