using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies settings for paper of the page in the render document.
	/// </summary>
	public enum PaperOrientation
	{
		/// <summary>
		/// Portrait.
		/// </summary>
		Portrait,
		/// <summary>
		/// Landscape.
		/// </summary>
        Landscape
	}

	/// <summary>
	/// Specifies the shape of the Shape.
	/// </summary>
	public enum ShapeStyle
	{
        /// <summary>
        /// Indicates Rectangle enum.
        /// </summary>
		Rectangle,
        /// <summary>
        /// Indicates RoundRect enum.
        /// </summary>
		RoundRect,
        /// <summary>
        /// Indicates Ellipse enum.
        /// </summary>
		Ellipse
	}

    
    /// <summary>
    /// Specifies the type of new page.
    /// </summary>
    public enum PageBreakLocation
    {
        /// <summary>
        /// Do not break.
        /// </summary>
        None,
        /// <summary>
        /// Break before item.
        /// </summary>
        Start,
        /// <summary>
        /// Break after item.
        /// </summary>
        End,
        /// <summary>
        /// Break before and after item.
        /// </summary>
        StartAndEnd,
        /// <summary>
        /// Mark that new page background is needed.
        /// </summary>
        Between
    }

    /// <summary>
    /// Specifies the source of an image.
    /// </summary>
    public enum ImageSource
    {
        /// <summary>
        /// External.
        /// </summary>
        External = 0,
        /// <summary>
        /// Embedded.
        /// </summary>
        Embedded = 1,
        /// <summary>
        /// Database.
        /// </summary>
        Database = 2,
        /// <summary>
        /// Inherited.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        Inherited = 3,
    }

    /// <summary>
    /// Specifies the interactivity states.
    /// </summary>
    [Flags]
    public enum InteractivityStates
    {
        /// <summary>
        /// Normal.
        /// </summary>
        StateNormal = 1,
        /// <summary>
        /// Rollover.
        /// </summary>
        StateRollover = 2,
        /// <summary>
        /// Down.
        /// </summary>
        StateDown = 4,
    }

    /// <summary>
    /// Specifies the group with which an item is kept.
    /// </summary>
    public enum KeepWithGroup
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Before.
        /// </summary>
        Before = 1,
        /// <summary>
        /// After.
        /// </summary>
        After = 2,
    }

    /// <summary>
    /// Specifies the license level.
    /// </summary>
    public enum LicenseLevel
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Standard trial.
        /// </summary>
        StandardTrial = 1,
        /// <summary>
        /// Professional trial.
        /// </summary>
        ProfessionalTrial = 2,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard = 3,
        /// <summary>
        /// Professional.
        /// </summary>
        Professional = 4,
        Ultimate = 5,
    }

    /// <summary>
    /// Specifies the type of metadata.
    /// </summary>
    public enum MetadataType
    {
        /// <summary>
        /// No content (an entry that only marks an area).
        /// </summary>
        None = 0,
        /// <summary>
        /// Text.
        /// </summary>
        MetaText = 1,
        /// <summary>
        /// Blob.
        /// </summary>
        MetaBlob = 2,
    }

    /// <summary>
    /// Specifies a position.
    /// </summary>
    public enum Position : byte
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Top.
        /// </summary>
        Top = 1,
        /// <summary>
        /// Top, left.
        /// </summary>
        TopLeft = 2,
        /// <summary>
        /// Top, right.
        /// </summary>
        TopRight = 3,
        /// <summary>
        /// Left.
        /// </summary>
        Left = 4,
        /// <summary>
        /// Center.
        /// </summary>
        Center = 5,
        /// <summary>
        /// Right.
        /// </summary>
        Right = 6,
        /// <summary>
        /// Bottom, left.
        /// </summary>
        BottomLeft = 7,
        /// <summary>
        /// Bottom.
        /// </summary>
        Bottom = 8,
        /// <summary>
        /// Bottom, right.
        /// </summary>
        BottomRight = 9,
    }

    /// <summary>
    /// Specifies the type of a tab stop.
    /// </summary>
    public enum TabType : byte
    {
        /// <summary>
        /// Left.
        /// </summary>
        Left = 0,
        /// <summary>
        /// Center.
        /// </summary>
        Center = 1,
        /// <summary>
        /// Right.
        /// </summary>
        Right = 2,
    }

    /// <summary>
    /// Specifies the kinds of target devices.
    /// </summary>
    [Flags]
    public enum TargetDeviceKind
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Screen.
        /// </summary>
        Screen = 1,
        /// <summary>
        /// Paper.
        /// </summary>
        Paper = 2,
        /// <summary>
        /// Export.
        /// </summary>
        Export = 4,
        /// <summary>
        /// All devices.
        /// </summary>
        All = 7,
    }

    /// <summary>
    /// Specifies the quality of text anti-aliasing.
    /// </summary>
    public enum TextAntiAliasingQuality
    {
        /// <summary>
        /// High.
        /// </summary>
        High = 0,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 1,
        /// <summary>
        /// System default.
        /// </summary>
        SystemDefault = 2,
    }

    /// <summary>
    /// Specifies the type of a tooltip.
    /// </summary>
    public enum TooltipType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Tooltip.
        /// </summary>
        Tooltip = 1,
        /// <summary>
        /// Balloon.
        /// </summary>
        Balloon = 2,
    }
    
    #region EventArgs
    /// <summary>
    /// Identifies the mouse button pressed.
    /// </summary>
    public enum MouseButton
    {
        /// <summary>
        /// Left mouse button.
        /// </summary>
        Left = 1,
        /// <summary>
        /// Right mouse button.
        /// </summary>
        Right = 2,
        /// <summary>
        /// Middle mouse button.
        /// </summary>
        Center = 3,
    }

    #endregion EventArgs
}
