using FarPoint.Win.Spread.Controls;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A grid scroll bar's settings as the designer code sets them: the parts it shows, its name and
    /// its flat renderer's colours. Kept only: the grid draws no scroll bars of its own.
    /// </summary>
    public class ScrollBarSettings
    {
        public FpScrollBarButtonCollection Buttons { get; set; }

        public string Name { get; set; }

        public FlatScrollBarRenderer Renderer { get; set; }
    }

    public partial class RalraNo
    {
        public ScrollBarSettings HorizontalScrollBar { get; } = new ScrollBarSettings();

        public ScrollBarSettings VerticalScrollBar { get; } = new ScrollBarSettings();
    }
}
