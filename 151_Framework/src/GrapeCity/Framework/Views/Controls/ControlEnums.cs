// The small types of 151's element controls that no part declares, written from their callers.
namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>The side of a captioned container its caption bar sits on.</summary>
    internal enum CaptionAlignment
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>How a caption bar runs: Left for a bar on the top or bottom edge (text from the left), Top for a bar on a side edge (text from the top).</summary>
    internal enum CaptionOrientation
    {
        Left,
        Top,
    }

    /// <summary>Handles a value about to change; setting Cancel keeps the old value.</summary>
    internal delegate void ValueChangingHandler(object sender, GrapeCity.Framework.CancelableValueEventArgs e);

    /// <summary>Handles a click on the link of a link label.</summary>
    internal delegate void LinkClickedHandler(object sender, LinkLabelEventArgs e);
}
