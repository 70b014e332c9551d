/*
 * Lays out and draws the form's caption text. UpdateBounds fits the text between the icon and the
 * nearest visible caption button. It reads the OffsetX values and the icon position left by the
 * buttons' and icon's own layout passes, so it must run after them. DrawTitle then paints the text
 * in the stored rectangle without recomputing it.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class FormTitle2
    {
        private RibbonForm form;
        private Rectangle bounds;
        private string title = string.Empty;
        /// <summary>
        /// Shown before the title, joined with " - ", when showParentTitle is set.
        /// </summary>
        private string parentTitle;
        private bool showParentTitle;

        // Constructor.
        public FormTitle2(RibbonForm main)
        {
            form = main;
        }
        #region ** properties

        // The bottom edg of the caption text.
        internal int Bottom
        {
            get
            {
                return bounds.Bottom;
            }
        }

        // The rectangle of the caption text.
        internal Rectangle Bounds
        {
            get
            {
                return bounds;
            }
        }

        // The caption text.
        internal string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
            }
        }

        // The title text.
        internal string ParentTitle
        {
            get
            {
                return this.parentTitle;
            }

            set
            {
                this.parentTitle = value;
            }
        }

        internal bool ShowParentTitle
        {
            get
            {
                return this.showParentTitle;
            }

            set
            {
                this.showParentTitle = value;
            }
        }

        #endregion

        #region ** private methods

        // Updates the layout.
        internal void UpdateBounds(Rectangle rect)
        {
            // With no caption bar, the previous bounds are kept.
            if (!form.ShowsCaptionBar)
                return;
            int borderThick = form.GetFrameInset();

            int x, y, textTop, buttonWidth;

            StyleConstSet scs = form.RibbonStyle.ConstSet;
            x = this.form.LogicalToDeviceUnits(scs[StyleConst.FormTextOffsetX]);
            // y is the caption height and becomes the text rectangle's height, not a position.
            y = this.form.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]);

            textTop = 0;
            // The caption button width is used in RTL to move past a button's slot.
            buttonWidth = this.form.LogicalToDeviceUnits(scs[StyleConst.FormButtonWidth]);

            // textTop ends up as the frame inset and becomes the top of the text rectangle.
            textTop += borderThick;
            int left, right;

            if (!form.IsRtlLayout)
            {
                // Left-to-right, the text stops at the left edge of the first visible button,
                // checked in the order Help, Minimize, Maximize, Close. With no button visible, it
                // stops at the frame inset from the right edge.
                if (form.HelpButton.IsVisible)
                {
                    right = form.HelpButton.OffsetX;
                }
                else if (form.MinimizeButton.IsVisible)
                {
                    right = form.MinimizeButton.OffsetX;
                }
                else if (form.MaximizeButton.IsVisible)
                {
                    right = form.MaximizeButton.OffsetX;
                }
                else if (form.CloseButton.IsVisible)
                {
                    right = form.CloseButton.OffsetX;
                }
                else
                {
                    right = rect.Width - borderThick;
                }
                left = x;
                // Text starts after the icon plus 26 logical units, or at the frame inset if there
                // is no icon. Example: text offset 6 and IconX 14 give left 6 + 14 + 26 = 46; with
                // Minimize at 654, the width is 608.
                if (form.IconPainter.IsVisible)
                {
                    left += form.IconPainter.IconX + this.form.LogicalToDeviceUnits(26);
                }
                else
                {
                    left += borderThick;
                }
            }
            else
            {
                // RTL mirrors this: a button's OffsetX is its left edge, so one button width is
                // added to start the text past that button.
                if (form.HelpButton.IsVisible)
                {
                    left = form.HelpButton.OffsetX + buttonWidth;
                }
                else if (form.MinimizeButton.IsVisible)
                {
                    left = form.MinimizeButton.OffsetX + buttonWidth;
                }
                else if (form.MaximizeButton.IsVisible)
                {
                    left = form.MaximizeButton.OffsetX + buttonWidth;
                }
                else if (form.CloseButton.IsVisible)
                {
                    left = form.CloseButton.OffsetX + buttonWidth;
                }
                else
                {
                    left = borderThick;
                }
                if (form.IconPainter.IsVisible)
                {
                    // Example: IconX 760 and a text offset of 6 give right 754.
                    right = form.IconPainter.IconX - x;
                }
                else
                {
                    right = rect.Width - x - borderThick;
                }
            }

            // The top is the frame inset and the height is the caption height.
            bounds = new Rectangle(left, textTop, right - left, y);
        }

        // Draws the caption.
        internal void DrawTitle(Graphics g)
        {
            // No need to update layout.

            // Draw string.
            Rectangle captionTextRect = bounds;

            // Nothing is drawn in a slot of 18 logical units or less, or when there is neither a
            // title nor a parent title to show.
            if (captionTextRect.Width <= form.LogicalToDeviceUnits(18) || ((this.title.Length == 0) && !this.showParentTitle))
                return;

            Font font = form.EffectiveCaptionFont;

            // A null ParentTitle concatenates as empty, giving " - " followed by the title.
            string text = this.showParentTitle ? this.parentTitle + " - " + this.title : this.title;

            bool active = form.IsWindowActive;
            Color fore = form.RibbonStyle.ColorSet[active ? StyleColor.FormCaptionText : StyleColor.FormInactiveText];
            // The caption brush's color is passed as the background. An empty color selects the
            // overload that draws without a background.
            Color bkColor = form.RibbonStyle.BrushSet.GetBrushProvider(form.ShowsKeyTips ? StyleBrush.FormCaption : StyleBrush.FormCaptionAlternate).GetBrushColor();
            // NoPrefix draws "&" literally, and EndEllipsis trims long captions with an ellipsis.
            TextFormatFlags textFormat = TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;
            if (form.IsRtlLayout)
                textFormat |= TextFormatFlags.RightToLeft | TextFormatFlags.Right;

            if (!bkColor.IsEmpty)
                TextRenderer.DrawText(g, text, font, captionTextRect, fore, bkColor, textFormat);
            else
                TextRenderer.DrawText(g, text, font, captionTextRect, fore, textFormat);
        }


        #endregion
    }
}
