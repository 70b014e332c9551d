using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// A control that takes the designer's primary colour.
    /// </summary>
    public interface IColorScheme
    {
        void SetColor(Color color);
    }

    /// <summary>
    /// The viewer's mouse-mode context menu (plain or flat); the viewer themes it as one of its
    /// colourable children.
    /// </summary>
    internal interface IMouseModeContextMenu : IColorableControl
    {
    }

    /// <summary>
    /// A control shown in a pop-up drop-down that wants to know when the drop-down shows and hides it.
    /// </summary>
    internal interface IPopUp
    {
        void Shown();
        void Hided();
    }
}
