namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Specifies the cap style of dashes.
    /// </summary>
    public enum DashCap
    {
        /// <summary>
        /// Flat cap.
        /// </summary>
        Flat = 0,

        /// <summary>
        /// Round cap.
        /// </summary>
        Round = 2,

        /// <summary>
        /// Triangle cap.
        /// </summary>
        Triangle = 3,
    }

    /// <summary>
    /// Specifies how two consecutive lines of a pen are joined (values as in System.Drawing.Drawing2D.LineJoin).
    /// </summary>
    public enum LineJoin
    {
        Miter = 0,
        Bevel = 1,
        Round = 2,
        MiterClipped = 3,
    }

    /// <summary>
    /// Specifies how the interior of a path is filled.
    /// </summary>
    public enum FillModeEx
    {
        /// <summary>
        /// Alternate fill mode.
        /// </summary>
        Alternate = 0,

        /// <summary>
        /// Winding fill mode.
        /// </summary>
        Winding = 1,
    }

    /// <summary>
    /// Specifies the font decoration.
    /// </summary>
    public enum FontDecoration : byte
    {
        /// <summary>
        /// No decoration.
        /// </summary>
        None = 0,

        /// <summary>
        /// Underline.
        /// </summary>
        Underline = 1,

        /// <summary>
        /// Overline.
        /// </summary>
        Overline = 2,

        /// <summary>
        /// Line through.
        /// </summary>
        Linethrough = 3,
    }

    /// <summary>
    /// Specifies the font style.
    /// </summary>
    public enum FontStyle : byte
    {
        /// <summary>
        /// Normal style.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Italic style.
        /// </summary>
        Italic = 1,
    }

    /// <summary>
    /// Specifies the font weight.
    /// </summary>
    public enum FontWeight
    {
        /// <summary>
        /// Lighter weight.
        /// </summary>
        Lighter = 0,

        /// <summary>
        /// Thin weight.
        /// </summary>
        Thin = 100,

        /// <summary>
        /// Extra light weight.
        /// </summary>
        ExtraLight = 200,

        /// <summary>
        /// Light weight.
        /// </summary>
        Light = 300,

        /// <summary>
        /// Normal weight.
        /// </summary>
        Normal = 400,

        /// <summary>
        /// Medium weight.
        /// </summary>
        Medium = 500,

        /// <summary>
        /// Semi bold weight.
        /// </summary>
        SemiBold = 600,

        /// <summary>
        /// Bold weight.
        /// </summary>
        Bold = 700,

        /// <summary>
        /// Extra bold weight.
        /// </summary>
        ExtraBold = 800,

        /// <summary>
        /// Heavy weight.
        /// </summary>
        Heavy = 900,

        /// <summary>
        /// Bolder weight.
        /// </summary>
        Bolder = 1000,
    }
}
