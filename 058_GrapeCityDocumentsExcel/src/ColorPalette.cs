using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A push button field's faces: the normal caption and image, the down and rollover faces, how
    /// caption and image sit together, and how the image is scaled. FormFieldParser fills it from
    /// the field JSON and PushButtonBuilder hands it to the page model. The nested parts are
    /// created with the palette, so the parser can set their members directly.
    /// </summary>
    internal class ColorPalette
    {
        public string Caption { get; set; }

        public byte[] Image { get; set; }

        public ButtonCaptionLayout CaptionImageRelation { get; set; }

        public ButtonFace DownAppearance { get; } = new ButtonFace();

        public ButtonFace RolloverAppearance { get; } = new ButtonFace();

        public ImageScaling ImageScale { get; } = new ImageScaling();
    }

    /// <summary>
    /// The caption and image a push button shows in one state (down or rollover).
    /// </summary>
    internal class ButtonFace
    {
        public string Caption { get; set; }

        public byte[] Image { get; set; }
    }

    /// <summary>
    /// How a push button's image is fitted: the scale mode, whether it keeps its proportions,
    /// where it sits (x and y as read from the JSON), and whether the border is left out of the
    /// fitting.
    /// </summary>
    internal class ImageScaling
    {
        public AutoScaleMode Mode { get; set; }

        public bool Proportional { get; set; }

        public PointF Position { get; set; }

        public bool IgnoreBorder { get; set; }
    }
}
