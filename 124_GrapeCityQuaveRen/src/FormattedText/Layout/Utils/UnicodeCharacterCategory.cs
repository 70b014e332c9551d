using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    
    /// <summary>
    /// UnicodeClass folowed to the Unicode Character Data Base categorys
    /// </summary>
    internal enum UnicodeCharacterCategory
    {
        /// <summary>
        /// Groups classes by how strongly they fix direction, from strong through weak to neutral.
        /// </summary>
        Strong,
        Weak,
        Neutral

    }
}
