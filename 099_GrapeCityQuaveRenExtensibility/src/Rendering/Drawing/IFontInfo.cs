namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Defines descriptor for a font.
    /// </summary>
    public interface IFontInfo
    {
        /// <summary>
        /// Gets the font family.
        /// </summary>
        /// <value>The font family.</value>
        string FontFamily { get; }
        /// <summary>
        /// Gets the height of the Font.
        /// </summary>
        /// <value>The height of the Font.</value>
        float SizeInPt { get; }
        /// <summary>
        /// Gets the style information for the Font.
        /// </summary>
        /// <value>The style information for the Font.</value>
        FontStyle Italic { get; }
        /// <summary>
        /// Gets the weight.
        /// </summary>
        /// <value>The weight.</value>
        FontWeight Weight { get; }
        /// <summary>
        /// Gets the font decoration.
        /// </summary>
        FontDecoration FontDecoration {get;}
        ///<summary>
        /// Gets the world line spacing, in percents.
        /// </summary>
        float LineSpacing { get; }
        
    }   
}
