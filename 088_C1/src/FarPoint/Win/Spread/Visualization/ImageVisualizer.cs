namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// The visualizer of the image function (GC.IMAGE): the cell shows no value text, so the formatter shows the cell's web image
    /// (154's Formatter: a hidden visualization cell shows only its web image main value).
    /// </summary>
    public sealed class ImageVisualizer : FunctionVisualizer
    {
        public static readonly ImageVisualizer Default = new ImageVisualizer();

        private ImageVisualizer()
        {
        }

        public override bool IsShowCell(object cellValue) => false;
    }
}
