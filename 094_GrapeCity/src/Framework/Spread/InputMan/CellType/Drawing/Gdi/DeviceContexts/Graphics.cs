namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts
{
    /// <summary>
    /// The values are the GDI arc-direction constants, so they can be passed straight to GDI.
    /// </summary>
    internal enum CircumDirection
    {
        Counterclockwise = GraphicsConst.AD_COUNTERCLOCKWISE,
        Clockwise = GraphicsConst.AD_CLOCKWISE,
    }

    /// <summary>
    /// The values are the GDI background-mode constants.
    /// </summary>
    internal enum BackgroundMode
    {
        /// <summary>
        /// The background remains untouched.
        /// </summary>
        Transparent = GraphicsConst.TRANSPARENT,
        /// <summary>
        /// The background is filled with the current background color before the text, 
        /// hatched brush, or pen is drawn.
        /// </summary>
        Opaque = GraphicsConst.OPAQUE,
    }

    /// <summary>
    /// The values are the GDI graphics-mode constants. The advanced mode is required for world
    /// transforms.
    /// </summary>
    internal enum GraphicsMode
    {
        Compatible = GraphicsConst.GM_COMPATIBLE,
        Advance = GraphicsConst.GM_ADVANCED,
    }
}
