/*
 * Shows a drop-down strip whose menu items sit side by side, each drawn as an image above centred
 * text. On every layout pass the strip measures all HorizontalMenuItem entries with a Graphics
 * created from itself. It takes the largest width and the largest height, never below MinItemSize,
 * and gives every item that one size before the base layout runs. Each item paints its own
 * background, text and image through the owner's renderer, whose colour table supplies the
 * selection and border colours. Clicking an item toggles its checked state, which swaps its
 * background colour.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Horizontal tool strip control.
    /// </summary>
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class HorizontalToolStrip : ToolStripDropDown
    {
        /// <summary>
        /// Five pixels of padding on every side between the strip edge and its items.
        /// </summary>
        private static readonly Padding ToolStripPadding = new(5);

        public HorizontalToolStrip()
        {
            LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            RenderMode = ToolStripRenderMode.Professional;
            Renderer = new HorizontalToolStripRenderer();
            Padding = ToolStripPadding;
            DropShadowEnabled = false;
        }

        /// <summary>
        /// Items are resized first so the base layout places items that already share one size.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            DoLayout();
            base.OnLayout(e);
        }

        private void DoLayout()
        {
            // An empty strip has nothing to measure and keeps its current layout.
            if (Items.Count <= 0)
            {
                return;
            }

            var itemSize = GetDesiredItemSize();
            // Every item receives the same size, so the row stays uniform even when labels differ
            // in length.
            foreach (ToolStripMenuItem item in Items)
            {
                item.Size = itemSize;
            }
        }

        private Size GetDesiredItemSize()
        {
            // Starting from the minimum size means the result never shrinks below it. Width and
            // height grow independently to the largest values seen, which may come from different
            // items.
            var result = HorizontalMenuItem.MinItemSize;

            // Measuring needs a Graphics of this control, and it is disposed once all items are
            // measured.
            using (var graphics = CreateGraphics())
            {
                // Only HorizontalMenuItem entries can report a desired size; any other items leave
                // the result unchanged.
                foreach (var menuItem in Items.OfType<HorizontalMenuItem>())
                {
                    var size = menuItem.GetDesiredSize(graphics);
                    result.Width = Math.Max(result.Width, size.Width);
                    result.Height = Math.Max(result.Height, size.Height);
                }
            }

            return result;
        }

        private sealed class HorizontalToolStripRenderer : ToolStripProfessionalRenderer
        {
            public HorizontalToolStripRenderer()
                : base(new HorizontalToolStripColorTable())
            {
            }

            private sealed class HorizontalToolStripColorTable : ProfessionalColorTable
            {
                /// <summary>
                /// Highlight colour for the hovered item. The transparent item border leaves that
                /// highlight borderless, while the strip itself gets a grey outline.
                /// </summary>
                public override Color MenuItemSelected => Color.FromArgb(213, 225, 242);

                public override Color MenuItemBorder => Color.Transparent;

                public override Color MenuBorder => Color.FromArgb(198, 198, 198);
            }
        }

        /// <summary>
        /// Horizontal menu item.
        /// </summary>
        internal sealed class HorizontalMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Floor for every item's width and height. It serves as the starting item size and as
            /// the lower bound in measurement.
            /// </summary>
            internal static readonly Size MinItemSize = new(64, 92);

            private static readonly Color CheckedItemBackground = Color.FromArgb(194, 213, 242);
            private const int TextHorizontalMargin = 5;
            private const int TopContentMargin = 10;
            private const int BottomContentMargin = 15;
            private const int ImageBottomMargin = 10;
            private const TextFormatFlags ToolStripItemTextFormatFlags =
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;

            /// <summary>
            /// DisplayStyle None stops the base class from drawing text or image, because OnPaint
            /// draws both. AutoSize is off so the owning strip's layout sets the size. CheckOnClick
            /// makes each click toggle Checked, which recolours the background.
            /// </summary>
            public HorizontalMenuItem()
            {
                DisplayStyle = ToolStripItemDisplayStyle.None;
                AutoSize = false;
                Size = MinItemSize;
                CheckOnClick = true;
            }

            /// <summary>
            /// Width is the wider of the image and the text plus both side margins. Height stacks
            /// the top margin, image, gap, text and bottom margin. Both are then raised to
            /// MinItemSize. Example: a 32x32 image with text measured at 40.3x15.2 rounds up to
            /// 41x16. Width is max(32, 51) = 51, raised to 64. Height is 10+32+10+16+15 = 83,
            /// raised to 92.
            /// </summary>
            internal Size GetDesiredSize(Graphics g)
            {
                using var sf = new StringFormat();
                // An unbounded layout rectangle keeps the label on one line, so the measured width
                // is the full label width.
                var layoutRect = new RectangleF(0, 0, float.MaxValue, float.MaxValue);
                var characterRanges = new[] { new CharacterRange(0, Text.Length) };
                sf.SetMeasurableCharacterRanges(characterRanges);
                var layoutRegions = g.MeasureCharacterRanges(Text, Font, layoutRect, sf);

                var textBounds = layoutRegions[0].GetBounds(g);
                var textSize = Size.Ceiling(textBounds.Size);
                var imageSize = Image == null ? Size.Empty : Image.Size;
                var desiredWidth = Math.Max(imageSize.Width, textSize.Width + TextHorizontalMargin * 2);
                var desiredHeight = TopContentMargin + imageSize.Height + ImageBottomMargin + textSize.Height + BottomContentMargin;
                return new Size(Math.Max(desiredWidth, MinItemSize.Width), Math.Max(desiredHeight, MinItemSize.Height));
            }

            protected override void OnCheckedChanged(EventArgs e)
            {
                // Checked items get a fixed highlight background. Unchecking returns it to
                // transparent so the strip background shows through.
                BackColor = Checked ? CheckedItemBackground : Color.Transparent;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Without an owning strip there is no renderer, so only the base painting happens.
                if (Owner == null)
                {
                    return;
                }

                var backgroundEventArgs = new ToolStripItemRenderEventArgs(e.Graphics, this);
                Owner.Renderer.DrawMenuItemBackground(backgroundEventArgs);

                // The text box sits below the image and its gap and runs down to the bottom
                // margin, matching the stack GetDesiredSize measured. It is inset by the side
                // margin on both sides.
                var contentWidth = Width - TextHorizontalMargin * 2;
                var imageHeight = Image == null ? 0 : Image.Height;
                var textRenderBounds = new Rectangle
                {
                    X = TextHorizontalMargin,
                    Y = TopContentMargin + imageHeight + ImageBottomMargin,
                    Width = contentWidth,
                    Height = Height - BottomContentMargin
                        - ImageBottomMargin - imageHeight - TopContentMargin,
                };
                var textEventArgs = new ToolStripItemTextRenderEventArgs(
                    e.Graphics,
                    this,
                    Text,
                    textRenderBounds,
                    ForeColor,
                    Font,
                    ToolStripItemTextFormatFlags);
                Owner.Renderer.DrawItemText(textEventArgs);

                // The image is drawn after the text, centred horizontally at the top margin at its
                // natural size.
                if (Image != null)
                {
                    var imageRenderBounds = new Rectangle
                    {
                        X = (Width - Image.Width) / 2,
                        Y = TopContentMargin,
                        Width = Image.Width,
                        Height = Image.Height
                    };
                    var imageEventArgs = new ToolStripItemImageRenderEventArgs(e.Graphics, this, Image, imageRenderBounds);
                    Owner.Renderer.DrawItemImage(imageEventArgs);
                }
            }
        }
    }
}
