using System.Drawing;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
        /// <summary> 
        /// Class holds options for printing and exporting to printer. When printing and exporting 
        /// to printer document pages turned into images. This class defines options for this. 
        /// </summary>
        public sealed class PrintOptions
        {
            /// <summary>
            /// Private, so instances come only from CreateDefault. Margin starts as the shared
            /// Margin.Empty instance.
            /// </summary>
            private PrintOptions()
            {
                Margin = Margin.Empty;
            }

            /// <summary>
            /// Creates a new PrintOptions instance with default values.
            /// </summary>
            /// <remarks>
            /// This is a default PrintOptions instance
            /// AutoRotate            = false
            /// PageOrder             = Horizontal
            /// PageScaling           = None
            /// PagesPerSheet         = 2
            /// PrintPageBorder       = false
            /// Watermark             = WatermarkOptions with angle 45, gray color, Arial 72 font and empty title
            /// </remarks>
            public static PrintOptions CreateDefault()
            {
                // Every call builds a new instance with its own Font, so callers can change or
                // dispose of their copy without affecting others.
                var defaultInstance = new PrintOptions()
                                          {
                                              AutoRotate = false,
                                              PageOrder = PageOrder.Horizontal,
                                              PageScaling = PageScaling.None,
                                              PagesPerSheet = 2,
                                              PrintPageBorder = false,
                                              Watermark =
                                                  new WatermarkOptions
                                                      {
                                                          Angle = 45f,
                                                          Color = Color.Gray,
                                                          Font = new Font("Arial", 72),
                                                          Title = ""
                                                      }
                                          };

                return defaultInstance;
            }

            /// <summary> 
            /// Returns or sets value defining page scaling. 
            /// Default scaling is none, document pages printed 
            /// on new pages without scaling. 
            /// </summary> 
            public PageScaling PageScaling { get; set; }

            /// <summary> 
            /// Returns or sets value defining pages per sheet. 
            /// This affects on how document pages printed on new pages. 
            /// </summary> 
            public int PagesPerSheet { get; set; }

            /// <summary> 
            /// Returns or sets value defining how document pages printed on new pages. 
            /// </summary> 
            public PageOrder PageOrder { get; set; }

            /// <summary> 
            /// Returns or sets value. Defines if document page border printed. 
            /// </summary> 
            public bool PrintPageBorder { get; set; }

            /// <summary> 
            /// Returns or sets value. Defines if document page rotated. 
            /// </summary> 
            public bool AutoRotate { get; set; }

            /// <summary> 
            /// Returns or sets value. Defines document page margins.
            /// </summary> 
            public Margin Margin { get; set; }

            /// <summary> 
            /// Returns or sets value. Defines watermark text. 
            /// </summary> 
            public WatermarkOptions Watermark { get; set; }
        }

        /// <summary> 
        /// Class represents the margin values at the left, top, right, and bottom of a page
        /// for document pages printing. 
        /// </summary> 
        public sealed class Margin
        {
            /// <summary>
            /// Shared all-zero margins. The setters are private, so the instance cannot be changed
            /// through the public API.
            /// </summary>
            public static readonly Margin Empty = new Margin(0f, 0f, 0f, 0f);

            /// <summary>
            /// The argument order is left, right, top, bottom, not left, top, right, bottom.
            /// </summary>
            public Margin(float left, float right, float top, float bottom)
            {
                Left = left;
                Right = right;
                Top = top;   
                Bottom = bottom;
            }

            /// <summary> 
            /// Returns top margin value. 
            /// </summary> 
            public float Top { get; private set; }

            /// <summary> 
            /// Returns bottom margin value. 
            /// </summary> 
            public float Bottom { get; private set; }

            /// <summary> 
            /// Returns left margin value. 
            /// </summary> 
            public float Left { get; private set; }

            /// <summary> 
            /// Returns right margin value. 
            /// </summary> 
            public float Right { get; private set; }
        }

        /// <summary> 
        /// Class holds parameters of watermark printed behind document pages 
        /// when printing or exporting to printer. 
        /// </summary> 
        public sealed class WatermarkOptions
        {
            /// <summary> 
            /// Returns or sets text of watermark printed behind document pages. 
            /// </summary> 
            public string Title { get; set; }

            /// <summary> 
            /// Returns or sets Font of watermark. 
            /// </summary> 
            public Font Font { get; set; }

            /// <summary> 
            /// Returns or sets Color of watermark. 
            /// </summary> 
            public Color Color { get; set; }

            /// <summary> 
            /// Returns or sets value of angle of watermark printed on document pages. 
            /// </summary> 
            public float Angle { get; set; }

            /// <summary> 
            /// Returns or sets value defines if watermark should be drawed over document page when true. Otherwise watermark will be drawed under it. 
            /// </summary> 
            public bool DrawOver { get; set; }
        }
 } 
