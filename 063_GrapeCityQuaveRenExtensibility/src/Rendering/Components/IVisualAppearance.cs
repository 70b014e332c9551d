/*
 * Appearance of an interactive element: image, transparency, colors, tooltip, visibility and
 * interactivity states.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IVisualAppearance
    {
        string Image { get; }
        ImageSource ImageSource { get; }
        float Transparency { get; }
        /// <summary>
        /// Only this and TooltipText have setters here.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx BackgroundColor { get; set; }
        InteractivityStates InteractivityStates { get; }
        string TooltipText { get; set; }
        bool Visible { get; }
        TooltipType Tooltip { get; }
    }
}
