/*
 * Wraps one GDI+ HatchStyle value behind a fixed set of named static properties. The constructor
 * is private, so instances come only from those properties, and each property builds a new object
 * on every read. The HatchStyle getter exposes the stored value, which
 * PatternRenderer.FillRectangle passes to a HatchBrush together with the fore and back colors. The
 * type holds no other state, and its style does not change after construction.
 */
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Common.Drawing
{
    /// <summary>
    /// Specifies a pattern element for <see cref="PatternRenderer"/>.
    /// </summary>
    public class PatternElement
    {
        /// <summary>
        /// The only state of the type; it is set once by the constructor and read through the
        /// HatchStyle property.
        /// </summary>
        private HatchStyle _hatchStyle;
        /// <summary>
        /// Private, so code outside the class can obtain instances only through the static
        /// properties below.
        /// </summary>
        private PatternElement(HatchStyle hatchStyle)
        {
            _hatchStyle = hatchStyle;
        }

        /// <summary>
        /// PatternElement.Horizontal
        /// </summary>
        public static PatternElement Horizontal
        {
            // Every read builds a new object, so two reads of the same property give different
            // references. PatternElement does not override Equals, so == and Equals compare
            // references, and callers that need to tell patterns apart should compare HatchStyle
            // values.
            get
            {
                // When PatternRenderer fills with this element, the lines use the fore color and
                // the gaps use the back color.
                return new PatternElement(HatchStyle.Horizontal);
            }
        }

        /// <summary>
        /// PatternElement.Vertical
        /// </summary>
        public static PatternElement Vertical
        {
            get
            {
                // Vertical counterpart of Horizontal, with the same fore and back color roles.
                return new PatternElement(HatchStyle.Vertical);
            }
        }

        /// <summary>
        /// PatternElement.ForwardDiagonal
        /// </summary>
        public static PatternElement ForwardDiagonal
        {
            get
            {
                // ForwardDiagonal and BackwardDiagonal slant in opposite directions; DiagonalCross
                // further down combines both.
                return new PatternElement(HatchStyle.ForwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.BackwardDiagonal
        /// </summary>
        public static PatternElement BackwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.BackwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.LargeGrid
        /// </summary>
        public static PatternElement LargeGrid
        {
            get
            {
                // Grid styles cross horizontal and vertical lines; SmallGrid and DottedGrid
                // further down are other grid forms.
                return new PatternElement(HatchStyle.LargeGrid);
            }
        }

        /// <summary>
        /// PatternElement.DiagonalCross
        /// </summary>
        public static PatternElement DiagonalCross
        {
            get
            {
                // Both diagonal directions at once, in the fore color over the back color.
                return new PatternElement(HatchStyle.DiagonalCross);
            }
        }

        /// <summary>
        /// PatternElement.Percent05
        /// </summary>
        public static PatternElement Percent05
        {
            get
            {
                // The Percent styles set how much of the area takes the fore color, from 5 percent
                // here up to 90 percent in Percent90. A higher number means more fore color and
                // less back color.
                return new PatternElement(HatchStyle.Percent05);
            }
        }

        /// <summary>
        /// PatternElement.Percent10
        /// </summary>
        public static PatternElement Percent10
        {
            get
            {
                return new PatternElement(HatchStyle.Percent10);
            }
        }

        /// <summary>
        /// PatternElement.Percent20
        /// </summary>
        public static PatternElement Percent20
        {
            get
            {
                return new PatternElement(HatchStyle.Percent20);
            }
        }

        /// <summary>
        /// PatternElement.Percent25
        /// </summary>
        public static PatternElement Percent25
        {
            get
            {
                return new PatternElement(HatchStyle.Percent25);
            }
        }

        /// <summary>
        /// PatternElement.Percent30
        /// </summary>
        public static PatternElement Percent30
        {
            get
            {
                return new PatternElement(HatchStyle.Percent30);
            }
        }

        /// <summary>
        /// PatternElement.Percent40
        /// </summary>
        public static PatternElement Percent40
        {
            get
            {
                return new PatternElement(HatchStyle.Percent40);
            }
        }

        /// <summary>
        /// PatternElement.Percent50
        /// </summary>
        public static PatternElement Percent50
        {
            get
            {
                // Midpoint of the Percent series, with fore and back colors in equal share.
                return new PatternElement(HatchStyle.Percent50);
            }
        }

        /// <summary>
        /// PatternElement.Percent60
        /// </summary>
        public static PatternElement Percent60
        {
            get
            {
                return new PatternElement(HatchStyle.Percent60);
            }
        }

        /// <summary>
        /// PatternElement.Percent70
        /// </summary>
        public static PatternElement Percent70
        {
            get
            {
                return new PatternElement(HatchStyle.Percent70);
            }
        }

        /// <summary>
        /// PatternElement.Percent75
        /// </summary>
        public static PatternElement Percent75
        {
            get
            {
                return new PatternElement(HatchStyle.Percent75);
            }
        }

        /// <summary>
        /// PatternElement.Percent80
        /// </summary>
        public static PatternElement Percent80
        {
            get
            {
                return new PatternElement(HatchStyle.Percent80);
            }
        }

        /// <summary>
        /// PatternElement.Percent90
        /// </summary>
        public static PatternElement Percent90
        {
            get
            {
                // Top of the Percent series: mostly fore color, with the back color showing
                // through only slightly.
                return new PatternElement(HatchStyle.Percent90);
            }
        }

        /// <summary>
        /// PatternElement.LightDownwardDiagonal
        /// </summary>
        public static PatternElement LightDownwardDiagonal
        {
            get
            {
                // The Light, Dark and Wide diagonal styles keep the direction their names give and
                // differ from one another in line weight or spacing.
                return new PatternElement(HatchStyle.LightDownwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.LightUpwardDiagonal
        /// </summary>
        public static PatternElement LightUpwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.LightUpwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.DarkDownwardDiagonal
        /// </summary>
        public static PatternElement DarkDownwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.DarkDownwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.DarkUpwardDiagonal
        /// </summary>
        public static PatternElement DarkUpwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.DarkUpwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.WideDownwardDiagonal
        /// </summary>
        public static PatternElement WideDownwardDiagonal
        {
            get
            {
                // The Wide styles draw thicker diagonal lines than the Light and Dark ones of the
                // same direction.
                return new PatternElement(HatchStyle.WideDownwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.WideUpwardDiagonal
        /// </summary>
        public static PatternElement WideUpwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.WideUpwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.LightVertical
        /// </summary>
        public static PatternElement LightVertical
        {
            get
            {
                // The Light, Narrow and Dark vertical and horizontal styles vary line weight and
                // spacing; the direction comes from the name.
                return new PatternElement(HatchStyle.LightVertical);
            }
        }

        /// <summary>
        /// PatternElement.LightHorizontal
        /// </summary>
        public static PatternElement LightHorizontal
        {
            get
            {
                return new PatternElement(HatchStyle.LightHorizontal);
            }
        }

        /// <summary>
        /// PatternElement.NarrowVertical
        /// </summary>
        public static PatternElement NarrowVertical
        {
            get
            {
                return new PatternElement(HatchStyle.NarrowVertical);
            }
        }

        /// <summary>
        /// PatternElement.NarrowHorizontal
        /// </summary>
        public static PatternElement NarrowHorizontal
        {
            get
            {
                return new PatternElement(HatchStyle.NarrowHorizontal);
            }
        }

        /// <summary>
        /// PatternElement.DarkVertical
        /// </summary>
        public static PatternElement DarkVertical
        {
            get
            {
                return new PatternElement(HatchStyle.DarkVertical);
            }
        }

        /// <summary>
        /// PatternElement.DarkHorizontal
        /// </summary>
        public static PatternElement DarkHorizontal
        {
            get
            {
                return new PatternElement(HatchStyle.DarkHorizontal);
            }
        }

        /// <summary>
        /// PatternElement.DashedDownwardDiagonal
        /// </summary>
        public static PatternElement DashedDownwardDiagonal
        {
            get
            {
                // The Dashed styles break their lines into dashes, so more of the back color shows
                // than in the solid-line styles of the same direction.
                return new PatternElement(HatchStyle.DashedDownwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.DashedUpwardDiagonal
        /// </summary>
        public static PatternElement DashedUpwardDiagonal
        {
            get
            {
                return new PatternElement(HatchStyle.DashedUpwardDiagonal);
            }
        }

        /// <summary>
        /// PatternElement.DashedVertical
        /// </summary>
        public static PatternElement DashedVertical
        {
            get
            {
                return new PatternElement(HatchStyle.DashedVertical);
            }
        }

        /// <summary>
        /// PatternElement.DashedHorizontal
        /// </summary>
        public static PatternElement DashedHorizontal
        {
            get
            {
                return new PatternElement(HatchStyle.DashedHorizontal);
            }
        }

        /// <summary>
        /// PatternElement.SmallConfetti
        /// </summary>
        public static PatternElement SmallConfetti
        {
            get
            {
                // SmallConfetti and LargeConfetti scatter fore-color dots over the back color and
                // differ in dot size.
                return new PatternElement(HatchStyle.SmallConfetti);
            }
        }

        /// <summary>
        /// PatternElement.LargeConfetti
        /// </summary>
        public static PatternElement LargeConfetti
        {
            get
            {
                return new PatternElement(HatchStyle.LargeConfetti);
            }
        }

        /// <summary>
        /// PatternElement.ZigZag
        /// </summary>
        public static PatternElement ZigZag
        {
            get
            {
                // ZigZag and Wave use repeating bent or curved strokes rather than straight lines.
                return new PatternElement(HatchStyle.ZigZag);
            }
        }

        /// <summary>
        /// PatternElement.Wave
        /// </summary>
        public static PatternElement Wave
        {
            get
            {
                return new PatternElement(HatchStyle.Wave);
            }
        }

        /// <summary>
        /// PatternElement.DiagonalBrick
        /// </summary>
        public static PatternElement DiagonalBrick
        {
            get
            {
                // The brick, weave, plaid, divot, shingle, trellis and sphere styles draw figured
                // textures rather than plain lines; each maps one to one onto the HatchStyle
                // member of the same name.
                return new PatternElement(HatchStyle.DiagonalBrick);
            }
        }

        /// <summary>
        /// PatternElement.HorizontalBrick
        /// </summary>
        public static PatternElement HorizontalBrick
        {
            get
            {
                return new PatternElement(HatchStyle.HorizontalBrick);
            }
        }

        /// <summary>
        /// PatternElement.Weave
        /// </summary>
        public static PatternElement Weave
        {
            get
            {
                return new PatternElement(HatchStyle.Weave);
            }
        }

        /// <summary>
        /// PatternElement.Plaid
        /// </summary>
        public static PatternElement Plaid
        {
            get
            {
                return new PatternElement(HatchStyle.Plaid);
            }
        }

        /// <summary>
        /// PatternElement.Divot
        /// </summary>
        public static PatternElement Divot
        {
            get
            {
                return new PatternElement(HatchStyle.Divot);
            }
        }

        /// <summary>
        /// PatternElement.DottedGrid
        /// </summary>
        public static PatternElement DottedGrid
        {
            get
            {
                return new PatternElement(HatchStyle.DottedGrid);
            }
        }

        /// <summary>
        /// PatternElement.DottedDiamond
        /// </summary>
        public static PatternElement DottedDiamond
        {
            get
            {
                return new PatternElement(HatchStyle.DottedDiamond);
            }
        }

        /// <summary>
        /// PatternElement.Shingle
        /// </summary>
        public static PatternElement Shingle
        {
            get
            {
                return new PatternElement(HatchStyle.Shingle);
            }
        }

        /// <summary>
        /// PatternElement.Trellis
        /// </summary>
        public static PatternElement Trellis
        {
            get
            {
                return new PatternElement(HatchStyle.Trellis);
            }
        }

        /// <summary>
        /// PatternElement.Sphere
        /// </summary>
        public static PatternElement Sphere
        {
            get
            {
                return new PatternElement(HatchStyle.Sphere);
            }
        }

        /// <summary>
        /// PatternElement.SmallGrid
        /// </summary>
        public static PatternElement SmallGrid
        {
            get
            {
                return new PatternElement(HatchStyle.SmallGrid);
            }
        }

        /// <summary>
        /// PatternElement.SmallCheckerBoard
        /// </summary>
        public static PatternElement SmallCheckerBoard
        {
            get
            {
                // SmallCheckerBoard and LargeCheckerBoard alternate fore and back squares and
                // differ only in square size.
                return new PatternElement(HatchStyle.SmallCheckerBoard);
            }
        }

        /// <summary>
        /// PatternElement.LargeCheckerBoard
        /// </summary>
        public static PatternElement LargeCheckerBoard
        {
            get
            {
                return new PatternElement(HatchStyle.LargeCheckerBoard);
            }
        }

        /// <summary>
        /// PatternElement.OutlinedDiamond
        /// </summary>
        public static PatternElement OutlinedDiamond
        {
            get
            {
                // OutlinedDiamond and SolidDiamond both tile diamonds: the first draws only their
                // edges in the fore color, and the second fills them.
                return new PatternElement(HatchStyle.OutlinedDiamond);
            }
        }

        /// <summary>
        /// PatternElement.SolidDiamond
        /// </summary>
        public static PatternElement SolidDiamond
        {
            get
            {
                return new PatternElement(HatchStyle.SolidDiamond);
            }
        }

        /// <summary>
        /// Gets the hatch style of this pattern element.
        /// </summary>
        public HatchStyle HatchStyle
        {
            get
            {
                // Read by PatternRenderer.FillRectangle, which passes it to new HatchBrush(style,
                // foreColor, backColor). Because the style cannot change, a PatternRenderer built
                // with this element draws the same pattern for its whole lifetime.
                return _hatchStyle;
            }
        }
    }
}
