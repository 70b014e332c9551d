/*
 * Holds the page-layout settings for printing: scaling, how many pages share a sheet and in what
 * order, page borders, rotation, margins and a watermark. The constructor is private, so instances
 * come from CreateDefault, and callers then change the mutable properties.
 */
using System.Drawing.Printing;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    public sealed class PrintOptions
    {
        /// <summary>
        /// Margin is set here because the initializer in CreateDefault never assigns it, so a
        /// default instance keeps the shared zero margin.
        /// </summary>
        PrintOptions()
        {
            Margin = Margin.Empty;
        }

        public static PrintOptions CreateDefault()
        {
            // Defaults are two pages per sheet laid out horizontally, with no scaling, border or
            // rotation. The watermark has an empty title and is drawn at 45 degrees in gray
            // 72-point Arial, and DrawOver stays false.
            return new PrintOptions
                {
                    AutoRotate = false,
                    PageOrder = PageOrder.Horizontal,
                    PageScaling = PageScaling.None,
                    PagesPerSheet = 2,
                    PrintPageBorder = false,
                    Watermark = new WatermarkOptions
                        {
                            Angle = 45,
                            Color = Color.Gray,
                            Font = new Font("Arial", 72),
                            Title = ""
                        }
                };
        }

        public PageScaling PageScaling { get; set; }
        public int PagesPerSheet { get; set; }
        public PageOrder PageOrder { get; set; }
        public bool PrintPageBorder { get; set; }
        public bool AutoRotate { get; set; }
        public Margin Margin { get; set; }
        public WatermarkOptions Watermark { get; set; }
    }

    public sealed class Margin
    {
        public static readonly Margin Empty = new Margin(0, 0, 0, 0);

        public float Top { get; private set; }
        public float Bottom { get; private set; }
        public float Left { get; private set; }
        public float Right { get; private set; }

        /// <summary>
        /// Arguments come in the order left, right, top, bottom, which differs from the order the
        /// properties are declared. Values are fixed once set, because the setters are private.
        /// </summary>
        public Margin(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
    }

    public sealed class WatermarkOptions
    {
        public string Title { get; set; }
        public Font Font { get; set; }
        public Color Color { get; set; }
        public float Angle { get; set; }
        public bool DrawOver { get; set; }
    }
}
