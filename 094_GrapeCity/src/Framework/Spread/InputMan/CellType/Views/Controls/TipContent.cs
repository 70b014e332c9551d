/*
 * Lays out a tip as a CaptionBar plus one content element, arranged by a BorderLayoutEngine inside
 * the padded client area. CaptionBarAlignment chooses which side the bar sits on and switches the
 * bar's orientation to match. OnLayout first sizes the bar and, if the content is a Control, the
 * content, then assigns border localities and runs the engine. GetPreferredSize stacks or lines up
 * the two preferred sizes, adds the gap and padding, and is used by OnLayout when AutoSize is on.
 * The default constructor uses a Caption as content, and Text is copied into it.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    using System.Drawing;

    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

    internal class TipContent : Control
    {
        #region fields...

        /// <summary>
        /// Created in the constructor and never replaced, so CaptionBar is not null after
        /// construction.
        /// </summary>
        private CaptionBar _captionbar = null;
        private IElement _content = null;
        /// <summary>
        /// The value is also cast to BorderLayoutLocality in OnLayout, so its numeric values must
        /// line up with that enum.
        /// </summary>
        private CaptionBarAlignment _captionbarAlignment = CaptionBarAlignment.Left;
        #endregion ...fields

        #region properties...

        /// <summary>
        /// Gets an instance of <see cref="CaptionBar"/> representing the caption element of tip.
        /// </summary>
        public CaptionBar CaptionBar
        {
            get { return _captionbar; }
        }

        /// <summary>
        /// Gets or sets an instance of <see cref="IElement"/> representing  the tip content.
        /// </summary>
        public IElement Content
        {
            get { return _content; }
            set
            {
                // Assigning the current value does nothing. Otherwise the old element leaves
                // Children before the new one joins, and null just removes the old element.
                if (_content != value)
                {
                    // The old content is removed from Children before the new one is added.
                    if (_content != null)
                    {
                        Children.Remove(_content);
                    }
                    _content = value;
                    if (_content != null)
                    {
                        Children.Add(_content);
                    }
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Text reaches the content, and a relayout follows, only when the content is a
                // Control; other elements keep the base text only.
                if (Content is Control)
                {
                    (Content as Control).Text = value;
                    PerformLayout();
                }
            }
        }
        /// <summary>
        /// Gets or sets the alignment of <see cref="CaptionBar"/>.
        /// </summary>
        public CaptionBarAlignment CaptionBarAlignment
        {
            get { return _captionbarAlignment; }
            set
            {
                if (_captionbarAlignment != value)
                {
                    _captionbarAlignment = value;
                    // Left and Bottom give a horizontal bar whose height is its preferred height;
                    // every other alignment gives a vertical bar whose width is its preferred
                    // width.
                    if (value == CaptionBarAlignment.Left || value == CaptionBarAlignment.Bottom)
                    {
                        CaptionBar.Orientation = CaptionBarOrientation.Horizontal;
                        this.CaptionBar.Height = this.CaptionBar.PreferredSize.Height;
                    }
                    else
                    {
                        CaptionBar.Orientation = CaptionBarOrientation.Vertical;
                        this.CaptionBar.Width = this.CaptionBar.PreferredSize.Width;
                    }
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// The gap in pixels between bar and content, added to the preferred size and taken out of
        /// the content's size in OnLayout.
        /// </summary>
        private int _captionContentSpace = 3;

        public int CaptionContentSpace
        {
            get { return _captionContentSpace; }
            set
            {
                if (_captionContentSpace != value)
                {
                    _captionContentSpace = value;
                    PerformLayout();
                }
            }
        }
        #endregion ...properties

        #region ctor...

        /// <summary>
        /// The chained constructor runs first, so Content already holds the new Caption when the
        /// casts below configure its font, alignment and background.
        /// </summary>
        public TipContent()
            : this(new Caption())
        {
            (Content as Caption).Font = ExtendedSystemInformation.SystemTipFont;
            (Content as Caption).TextAlignment = ContentAlignment.TopLeft;
            (Content as Caption).BackColor = Color.Transparent;

        }

        /// <summary>
        /// The bar is added to Children before the content, and Padding is set before ResumeLayout.
        /// </summary>
        public TipContent(IElement content)
        {
            SetStyle(ControlStyles.Selectable, false);
            _captionbar = new CaptionBar();
            _captionbar.BackColor = Color.Transparent;
            Children.Add(_captionbar);
            Content = content;
            Padding = new Padding(3);
            ResumeLayout(true);
        }

        #endregion ...ctor

        #region methods...

        protected override void OnLayout(System.EventArgs e)
        {
            if (AutoSize)
            {
                // With AutoSize on, the control resizes to its preferred size before any child is
                // sized, so the calculations below use the new size.
                SetSize( GetPreferredSize(this.Size));
            }

            if (this.CaptionBarAlignment == CaptionBarAlignment.Left||
                this.CaptionBarAlignment == CaptionBarAlignment.Bottom)
            {
                // Example: width 200, height 100, Padding 3, bar height 16, gap 3: the bar is 194
                // wide and the content is 194 × 75 (100 − 16 − 6 − 3).
                this.CaptionBar.Width = this.Width - Padding.Left - Padding.Right;
                if (Content != null&& Content is Control)
                {
                    (Content as Control).Width = this.CaptionBar.Width;
                    (Content as Control).Height = this.Height -
                        this.CaptionBar.Height - Padding.Top - Padding.Bottom -this.CaptionContentSpace;
                    Padding margin = (Content as Control).Margin;
                    margin.Top += this.CaptionContentSpace;
                }
            }
            else
            {
                // In the vertical arrangement the bar and content share the inner height, and the
                // content's width loses the bar width, the padding and the gap.
                this.CaptionBar.Height = this.Height - Padding.Top - Padding.Bottom;
                if (Content != null && Content is Control)
                {
                    (Content as Control).Height = this.CaptionBar.Height;
                    (Content as Control).Width = this.Width -
                        this.CaptionBar.Width -
                        Padding.Left - Padding.Right-this.CaptionContentSpace;
                    Padding margin = (Content as Control).Margin;
                    margin.Left += this.CaptionContentSpace;
                }
            }

            // The alignment is converted by a plain numeric cast to choose the bar's side, and the
            // content fills the centre.
            BorderLayoutEngine.SetLocality(
                this.CaptionBar, (BorderLayoutLocality)this.CaptionBarAlignment);
            BorderLayoutEngine.SetLocality(Content, BorderLayoutLocality.Center);

            // The engine places children within the client rectangle minus Padding, using the
            // sizes set above.
            new BorderLayoutEngine().Layout(
                this, Alignmentor.DeflateRectangle(this.ClientRectangle , Padding ));
            base.OnLayout(e);
        }

        /// <summary>
        /// Example: bar preferred (62, 16) and content (100, 40) aligned Left: width max(100, 62) =
        /// 100, height 16 + 40 + 3 = 59, then padding 3 gives (106, 65). Content that is not a
        /// Control adds nothing, but the gap is still counted.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size sz = this.CaptionBar.PreferredSize;
            if (this.CaptionBarAlignment == CaptionBarAlignment.Left||
                this.CaptionBarAlignment == CaptionBarAlignment.Bottom)
            {
                if (Content is Control)
                {
                    Size contentsize = (Content as Control).PreferredSize;
                    sz.Width = (contentsize.Width) > sz.Width ?
                        (contentsize.Width) : sz.Width;
                    sz.Height += contentsize.Height;
                }
                sz.Height += this.CaptionContentSpace;
            }
            else
            {
                if (Content is Control)
                {
                    Size contentsize = (Content as Control).PreferredSize;
                    sz.Width += contentsize.Width;
                    sz.Height = (contentsize.Height) > sz.Height ?
                        contentsize.Height : sz.Height;
                }
                sz.Width += this.CaptionContentSpace;
            }
            sz.Width = sz.Width + (Padding.Left + Padding.Right);
            sz.Height = sz.Height + (Padding.Top + Padding.Bottom);
            return sz;
        }
        #endregion ...methods

    }
}
