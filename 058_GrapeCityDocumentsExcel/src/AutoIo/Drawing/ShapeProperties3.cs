/*
 * Presents one flat set of shape properties whose storage is split across four private holders: a
 * TitleBlock, a LayoutContent, a DualLayout and a ShapeFormat3. Each property forwards to one slot
 * of one holder. Many slot names differ from the property names, so follow the getter to see where
 * a value lands. A holder is created by the first setter that targets it and read with
 * null-propagation, so getters return null until then and never allocate. Holders are independent:
 * writing Title creates only the TitleBlock and leaves the other three null.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeProperties3
    {
        /// <summary>
        /// Backs Color, Title, Description, Alias, PrimaryText, SecondaryText and Nodes.
        /// </summary>
        private TitleBlock titleBlock;

        /// <summary>
        /// Backs PathStyle, FontStyle, MarkerStyle and TextBody.
        /// </summary>
        private LayoutContent layoutContent;

        /// <summary>
        /// Backs ShapeName and SeriesList.
        /// </summary>
        private DualLayout dualLayout;

        /// <summary>
        /// Backs Fill, Line and Effect, which map to the ShapeFormat3 slots of the same names.
        /// </summary>
        private ShapeFormat3 shapeFormat;

        /// <summary>
        /// Example: reading Color on a fresh instance returns null without creating the TitleBlock.
        /// Setting Title then creates it, and Color still returns null.
        /// </summary>
        public IntegerValue Color
        {
            get
            {
                return this.titleBlock?.Color;
            }
            set
            {
                // Creating the holder first keeps the setter from dereferencing null. Assigning
                // null still creates the holder.
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Color = value;
            }
        }

        public string Title
        {
            get
            {
                return this.titleBlock?.Title;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Title = value;
            }
        }

        /// <summary>
        /// Stored in the TitleBlock's Subtitle slot.
        /// </summary>
        public string Description
        {
            get
            {
                return this.titleBlock?.Subtitle;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Subtitle = value;
            }
        }

        /// <summary>
        /// Stored in the TitleBlock's Caption slot.
        /// </summary>
        public string Alias
        {
            get
            {
                return this.titleBlock?.Caption;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Caption = value;
            }
        }

        /// <summary>
        /// Stored as the TitleBlock's Header. SecondaryText uses its Footer, and both hold
        /// TextStyle3 values.
        /// </summary>
        public TextStyle3 PrimaryText
        {
            get
            {
                return this.titleBlock?.Header;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Header = value;
            }
        }

        public TextStyle3 SecondaryText
        {
            get
            {
                return this.titleBlock?.Footer;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Footer = value;
            }
        }

        /// <summary>
        /// Stored in the TitleBlock's Style slot as an OptionGroup.
        /// </summary>
        public OptionGroup Nodes
        {
            get
            {
                return this.titleBlock?.Style;
            }
            set
            {
                if (this.titleBlock == null)
                {
                    this.titleBlock = new TitleBlock();
                }
                this.titleBlock.Style = value;
            }
        }

        /// <summary>
        /// Stored as the LayoutContent's Marker.
        /// </summary>
        public EmptyMarker PathStyle
        {
            get
            {
                return this.layoutContent?.Marker;
            }
            set
            {
                if (this.layoutContent == null)
                {
                    this.layoutContent = new LayoutContent();
                }
                this.layoutContent.Marker = value;
            }
        }

        /// <summary>
        /// Stored as the LayoutContent's Parts, which is the PartFormats type that ShapeTransform2
        /// and TextTransform keep privately.
        /// </summary>
        public PartFormats FontStyle
        {
            get
            {
                return this.layoutContent?.Parts;
            }
            set
            {
                if (this.layoutContent == null)
                {
                    this.layoutContent = new LayoutContent();
                }
                this.layoutContent.Parts = value;
            }
        }

        /// <summary>
        /// Stored as the LayoutContent's Series.
        /// </summary>
        public SeriesHolder2 MarkerStyle
        {
            get
            {
                return this.layoutContent?.Series;
            }
            set
            {
                if (this.layoutContent == null)
                {
                    this.layoutContent = new LayoutContent();
                }
                this.layoutContent.Series = value;
            }
        }

        /// <summary>
        /// Stored as the LayoutContent's Sides.
        /// </summary>
        public SidePair TextBody
        {
            get
            {
                return this.layoutContent?.Sides;
            }
            set
            {
                if (this.layoutContent == null)
                {
                    this.layoutContent = new LayoutContent();
                }
                this.layoutContent.Sides = value;
            }
        }

        /// <summary>
        /// Example: setting SeriesList on a fresh instance creates the DualLayout. After that, this
        /// getter returns that holder's Primary, which stays null until it is set.
        /// </summary>
        public ShapeName ShapeName
        {
            get
            {
                return this.dualLayout?.Primary;
            }
            set
            {
                if (this.dualLayout == null)
                {
                    this.dualLayout = new DualLayout();
                }
                this.dualLayout.Primary = value;
            }
        }

        /// <summary>
        /// Stored as the DualLayout's Secondary.
        /// </summary>
        public SeriesList SeriesList
        {
            get
            {
                return this.dualLayout?.Secondary;
            }
            set
            {
                if (this.dualLayout == null)
                {
                    this.dualLayout = new DualLayout();
                }
                this.dualLayout.Secondary = value;
            }
        }

        public FillData2 Fill
        {
            get
            {
                return this.shapeFormat?.Fill;
            }
            set
            {
                if (this.shapeFormat == null)
                {
                    this.shapeFormat = new ShapeFormat3();
                }
                this.shapeFormat.Fill = value;
            }
        }

        public LineData2 Line
        {
            get
            {
                return this.shapeFormat?.Line;
            }
            set
            {
                if (this.shapeFormat == null)
                {
                    this.shapeFormat = new ShapeFormat3();
                }
                this.shapeFormat.Line = value;
            }
        }

        public EffectData Effect
        {
            get
            {
                return this.shapeFormat?.Effect;
            }
            set
            {
                if (this.shapeFormat == null)
                {
                    this.shapeFormat = new ShapeFormat3();
                }
                this.shapeFormat.Effect = value;
            }
        }
    }
}
