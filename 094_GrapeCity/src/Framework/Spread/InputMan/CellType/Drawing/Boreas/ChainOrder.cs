namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    /// <summary>
    /// Define chainable operation values.
    /// </summary>
    internal enum ChainOrder
    {
        /// <summary>
        /// Set chain element to first.
        /// </summary>
        High,

        /// <summary>
        /// Set chain element to middle.
        /// </summary>
        Normal,

        /// <summary>
        /// Set chain element to last.
        /// </summary>
        Low,
    }
}
