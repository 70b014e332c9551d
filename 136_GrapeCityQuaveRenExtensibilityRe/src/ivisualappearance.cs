/*
 * Describes how a metadata entry looks in an interactive state: an image and its source,
 * transparency, background color, tooltip text and kind, and visibility. TooltipType lists the
 * tooltip kinds, with None as zero.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IVisualAppearance
    {
        string Image { get; }

        ImageSource ImageSource { get; }

        float Transparency { get; }

        ColorEx BackgroundColor { get; set; }

        InteractivityStates InteractivityStates { get; }

        string TooltipText { get; set; }

        bool Visible { get; }

        TooltipType Tooltip { get; }
    }

    public enum TooltipType
    {
        None,
        Tooltip,
        Balloon
    }
}
