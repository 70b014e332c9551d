using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Represents font information.
    /// </summary>
    public interface IFontInfo : IDisposable
    {
        /// <summary>
        /// Gets the font name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the font family.
        /// </summary>
        string Family { get; }

        /// <summary>
        /// Gets the font size.
        /// </summary>
        float Size { get; }

        /// <summary>
        /// Gets the font weight.
        /// </summary>
        FontWeight Weight { get; }

        /// <summary>
        /// Gets the font style.
        /// </summary>
        FontStyle Style { get; }

        /// <summary>
        /// Gets the font decoration.
        /// </summary>
        FontDecoration Decoration { get; }

        /// <summary>
        /// Maps the font information to a font.
        /// </summary>
        System.Drawing.Font Map();

        /// <summary>
        /// Releases a font obtained from <see cref="Map"/>.
        /// </summary>
        /// <param name="font">The font to release.</param>
        void Unmap(System.Drawing.Font font);
    }
}
