namespace GrapeCity.QuaveRen.Chart.Graphics
{
    /// <summary>
    /// Provides function for translating colors to other representations.
    /// 
    /// </summary>
    internal interface IColorMapper
    {
        /// <summary>
        /// Translates a backdrop defintion of this colormap into 
        /// a backdrop object defintion of another colormap.
        /// </summary>
        /// <param name="bk">The backdrop to translate.</param>
        /// <param name="preserveColor">When true, the colors are kept.</param>
        /// <returns>The translated color map.</returns>
        Backdrop Translate(Backdrop bk, bool preserveColor);

        /// <summary>
        /// Translates a line defintion of this colormap into 
        /// a backdrop object defintion of another colormap.
        /// </summary>
        /// <param name="li">The line to translate.</param>
        /// <param name="preserveColor">When true, the colors are kept.</param>
        /// <returns>The translated color map.</returns>
        Line Translate(Line li, bool preserveColor);

        /// <summary>
        /// Translates a text style defintion of this colormap into 
        /// a backdrop object defintion of another colormap.
        /// </summary>
        /// <param name="ts">The text style to translate.</param>
        /// <param name="preserveColor">When true, the colors are kept.</param>
        /// <returns>The translated color map.</returns>
        TextStyle Translate(TextStyle ts, bool preserveColor);

        /// <summary>
        /// Resets any translation.
        /// </summary>
        void ResetMap();
    }
}
