namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    /// <summary>
    /// Define stack layer of painter.
    /// </summary>
    internal enum DisplayLayer
    {
        /// <summary>
        /// On foreground and on focus effects.
        /// </summary>
        Cover,

        /// <summary>
        /// Under foreground and on back-ground.
        /// </summary>
        Effect,

        /// <summary>
        /// Bellow the cover.
        /// </summary>
        Fore,

        /// <summary>
        /// Above the effect.
        /// </summary>
        Back,

        /// <summary>
        /// The most bellow.
        /// </summary>
        Base,
    }
}
