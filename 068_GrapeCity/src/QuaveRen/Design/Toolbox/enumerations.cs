namespace GrapeCity.QuaveRen.Design.Toolbox
{
    // Summary:
    //     Defines values for specifying how the information box in a toolbar appears.
    internal enum BackgroundStyle
    {
        // Summary:
        //     Specifies a normal information box.
        Normal = 0,
        //
        // Summary:
        //     Specifies a gradient backcolor across the information box if the BackColor
        //     property is not specified; otherwise, specifies a normal information box.
        GradientVertical = 1,
        //
        // Summary:
        //     Specifies a gradient backcolor across the information box if the BackColor
        //     property is not specified; otherwise, specifies a normal information box.
        GradientHorizontal = 2,
        //
        // Summary:
        //     Specifies a picture in the background of the information box if the Image
        //     property for picture is specified; otherwise, specifies a normal information
        //     box.
        Picture = 3,
    }
    // Summary:
    //     Defines values for specifying the appearance of the buttons on a GroupListBar.
    internal enum ButtonStyle
    {
        // Summary:
        //     Specifies a normal button.
        Normal = 0,
        //
        // Summary:
        //     Specifies a button that toggles on and off when clicked.
        Check = 1,
    }

    // Summary:
    //     Defines values for specifying the visual style of the SideBarControl.
    internal enum GroupListbarStyle
    {
        // Summary:
        //     Specifies the office style.
        Office = 0,
        //
        // Summary:
        //     Specifies the visual studio style.
        VisualStudio = 1,
    }

    /// <summary>
    /// This is not System.Windows.Forms.BorderStyle, and this namespace's BackgroundStyle differs
    /// from Document.Section's, so files importing both must qualify these names.
    /// </summary>
    internal enum BorderStyle
    {
        Normal = 0,
        Flat = 1,
    }

    /// <summary>
    /// Values 0 to 3 run Left, Top, Right, Bottom, the same order as ScrollDirection.
    /// </summary>
    internal enum ImageAlignment
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }

    /// <summary>
    /// Shares numeric values with ImageAlignment, but the two are distinct types and need an
    /// explicit cast between them.
    /// </summary>
    internal enum ScrollDirection
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }
}
