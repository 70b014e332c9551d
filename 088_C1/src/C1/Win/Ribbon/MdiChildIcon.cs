/*
 * Positions and paints the owner's IconBitmap in the MDI child row under the main caption. It
 * follows the same visibility rules as ActivatedTrialLicense but shifts everything down by the
 * caption height, uses the MDI title height for the hit area, and draws an 18-unit icon.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class MdiChildIcon : ActivatedTrialLicense
    {
        // Constructor.
        public MdiChildIcon(RibbonForm main)
            : base(main)
        {
        }

        #region ** private methods

        // Updates the layout.
        internal override bool UpdateIconLayout(Rectangle rect)
        {
            bool oldVisible = this.IsVisible;
            this.IsVisible = false;
            FormBorderStyle brs = this.Owner.FormBorderStyle;
            // Same visibility conditions as the caption icon; the return value reports only a
            // change in visibility.
            if (this.Owner.ShowsSystemButtons && this.Owner.ShowIcon && this.Owner.ShowsCaptionBar && (brs != FormBorderStyle.FixedDialog) && (brs != FormBorderStyle.FixedToolWindow) && (brs != FormBorderStyle.SizableToolWindow))
            {
                this.IsVisible = true;

                int borderThick = this.Owner.GetFrameInset();
                int x, y, titleHeight;

                StyleConstSet scs = this.Owner.RibbonStyle.ConstSet;
                x = this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormIconOffsetX]) + borderThick;
                // y adds the caption height, which places the icon in the row below the title bar.
                y = this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormIconOffsetY]) + borderThick + this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]);
                titleHeight = this.Owner.LogicalToDeviceUnits(scs[StyleConst.MdiFormTitleHeight]);

                int extraSize = this.Owner.LogicalToDeviceUnits(18);

                if (!this.Owner.IsRtlLayout)
                {
                    // Example: inset 8, icon offset 6 and extra size 18 give x = 14 and a bounds
                    // width of 14 + 18 - 8 = 24.
                    this.IconBounds = new Rectangle(rect.X + borderThick, rect.Y + borderThick + this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]), x + extraSize - borderThick, titleHeight);
                    this.IconX = x;
                    this.IsHovered = y;
                }
                else
                {
                    this.IconBounds = new Rectangle(rect.X + rect.Width - x - extraSize, rect.Y + borderThick + this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]), x + extraSize - borderThick, titleHeight);
                    // RTL puts the icon x + 18 units in from the right edge; a width of 800 with x
                    // 14 gives IconX 768.
                    this.IconX = rect.Width - x - extraSize;
                    this.IsHovered = y;
                }
            }

            return (this.IsVisible != oldVisible);
        }

        // Draws the icon.
        internal override void DrawIcon(Graphics g)
        {
            if (this.IsVisible && this.Owner.IconBitmap != null)
            {
                // The icon is drawn as an 18-unit square at the stored position.
                int extraSize = this.Owner.LogicalToDeviceUnits(18);

                g.DrawImage(this.Owner.IconBitmap, this.IconX, this.IsHovered, extraSize, extraSize);
            }
        }

        #endregion

    }
}
