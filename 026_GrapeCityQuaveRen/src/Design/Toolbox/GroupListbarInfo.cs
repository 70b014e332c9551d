using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
    /// <summary>
    /// Specifies how an image is aligned on the <see cref="ListbarText"/> 
    /// when this <see cref="ArsListbarColumn"/> is displayed.
    /// </summary>
    internal enum ImageAlignment
    {
        /// <summary>
        /// Image is aligned to the left
        /// </summary>
        Left,
        /// <summary>
        /// Image is displayed on top the items text and centered horizontally
        /// </summary>
        Top,
        /// <summary>
        /// Image is aligned to the right
        /// </summary>
        Right,
        /// <summary>
        /// Image is displayed under the items text and centered horizontally
        /// </summary>
        Bottom
    }
    /// <summary>
    /// Specifies visual appearance of the <see cref="ListbarButton"/> control.
    /// </summary>
    internal enum ButtonStyle
    {        
        /// <summary>
        /// Button is a pushbutton: clicking it executes its <see cref="ClickOnce"/>.
        /// </summary>
        Normal,
        /// <summary>
        /// Button is a toggle: clicking it toggles its <see cref="Checked"/> between true and false
        /// and also executes its <see cref="ClickOnce"/>.
        /// </summary>
        Check
    }
    /// <summary>
    /// This enumeration controls when and how the scrollbars of the <see cref="ArsListbarColumn"/> component appear.
    /// </summary>
    internal enum BorderStyle
    {        
        /// <summary>
        /// Use normal 3D borders to display scrollbars on <see cref="ArsListbarColumn"/> component
        /// </summary>
        Normal,
        /// <summary>
        /// Use Flat (similar to Outlook 2003) borders to display scrollbars on <see cref="ArsListbarColumn"/> component
        /// </summary>
        Flat
    }
    /// <summary>
    /// Window scrolling directions
    /// </summary>
    internal enum ScrollDirection
    {
        /// <summary>
        /// Scroll region to left
        /// </summary>
        Left,
        /// <summary>
        /// Scroll region to top
        /// </summary>
        Top,
        /// <summary>
        /// Scroll region to right
        /// </summary>
        Right,
        /// <summary>
        /// Scroll region to bottom
        /// </summary>
        Bottom
    }
    /// <summary>
    /// Ars Listbar group style
    /// </summary>
    internal enum GroupListbarStyle
    {
        /// <summary>
        /// Like groups in Microsoft Outlook listbar
        /// </summary>
        Office,
        /// <summary>
        /// Like groups in Visual Studio listbar
        /// </summary>
        VisualStudio
    }
    /// <summary>
    /// Determines how group's background looks like.
    /// </summary>
    internal enum BackgroundStyle
    {
        /// <summary>
        /// Solid filled background with <see cref="GroupListbarInfo.BackColor"/>
        /// </summary>
        Normal,
        /// <summary>
        /// Gradient filled from top to bottom between two colors <see cref="GroupListbarInfo.BackColor"/>
        /// and <see cref="GroupListbarInfo.BackColor2"/>
        /// </summary>
        GradientVertical,
        /// <summary>
        /// Gradient filled from left to right between two colors <see cref="GroupListbarInfo.BackColor"/>
        /// and <see cref="GroupListbarInfo.BackColor2"/>
        /// </summary>
        GradientHorizontal,
        /// <summary>
        /// Picture background from <see cref="GroupListbarInfo.BackgroundImage"/>
        /// </summary>
        Picture
    }
}
