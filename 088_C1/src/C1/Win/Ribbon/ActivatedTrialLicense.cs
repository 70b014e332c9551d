/*
 * Works out where the form's caption icon goes and paints it. UpdateIconLayout must run first. It
 * decides visibility from the owner form's flags and border style, then stores the hit rectangle
 * and the draw position in IconX and IsHovered. DrawIcon later reads those stored values and
 * paints the owner's SmallIconImage as a square of 26 logical units. MdiChildIcon overrides both
 * methods for the MDI child row.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class ActivatedTrialLicense
    {
        private RibbonForm owner;
        private nint iconHandle;
        private Rectangle iconBounds;
        /// <summary>
        /// Horizontal draw position of the icon, measured from the layout rectangle's left edge;
        /// rect.X is not added in either direction.
        /// </summary>
        private int iconX;
        /// <summary>
        /// Vertical draw position of the icon, read and written through the IsHovered property.
        /// </summary>
        private int iconY;
        private bool isVisible;

        // Constructor.
        public ActivatedTrialLicense(RibbonForm main)
        {
            this.owner = main;
        }

        #region ** properties

        internal nint IconHandle
        {
            get
            {
                return iconHandle;
            }

            set
            {
                iconHandle = value;
            }
        }

        public Rectangle IconBounds
        {
            get
            {
                return iconBounds;
            }

            protected set
            {
                iconBounds = value;
            }
        }

        public int IconX
        {
            get
            {
                return iconX;
            }

            protected set
            {
                iconX = value;
            }
        }

        /// <summary>
        /// Carries the icon's vertical draw position held in iconY; DrawIcon passes it as the y
        /// coordinate.
        /// </summary>
        public int IsHovered
        {
            get
            {
                return iconY;
            }

            protected set
            {
                iconY = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            protected set
            {
                isVisible = value;
            }
        }

        protected RibbonForm Owner
        {
            get
            {
                return this.owner;
            }
        }

        #endregion

        #region ** private methods

        // Updates the layout.
        internal virtual bool UpdateIconLayout(Rectangle rect)
        {
            // Visibility is reset to false and only turned back on when every condition holds. The
            // result compares against the old value, so callers learn of visibility changes but
            // not of moves.
            bool oldVisible = this.IsVisible;
            this.IsVisible = false;
            FormBorderStyle brs = this.owner.FormBorderStyle;
            // A fixed-dialog or tool-window border never shows the icon, and neither does a form
            // with its caption bar, icon or system buttons hidden.
            if (this.owner.ShowsSystemButtons && this.owner.ShowIcon && this.owner.ShowsCaptionBar && (brs != FormBorderStyle.FixedDialog) && (brs != FormBorderStyle.FixedToolWindow) && (brs != FormBorderStyle.SizableToolWindow))
            {
                this.IsVisible = true;

                int borderThick = this.owner.GetFrameInset();
                int x, y, titleHeight;

                StyleConstSet scs = this.owner.RibbonStyle.ConstSet;
                // Theme offsets are in logical units, so they are scaled to the device DPI before
                // the frame inset is added.
                x = this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormIconOffsetX]) + borderThick;
                y = this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormIconOffsetY]) + borderThick;
                titleHeight = this.Owner.LogicalToDeviceUnits(scs[StyleConst.FormTitleHeight]);

                int extraSize = this.Owner.LogicalToDeviceUnits(26);

                if (!this.owner.IsRtlLayout)
                {
                    // The hit area starts at the frame inset and ends where the icon ends.
                    // Example: inset 8 and icon offset 6 give x = 14, and width 14 + 26 - 8 = 32,
                    // so the area spans 8 to 40 from rect.X, which is x + 26.
                    this.IconBounds = new Rectangle(rect.X + borderThick, rect.Y + borderThick, x + extraSize - borderThick, titleHeight);
                    this.IconX = x;
                    this.IsHovered = y;
                }
                else
                {
                    // Mirrored: the icon sits x + 26 units in from the right edge. Example: rect.X
                    // 0, width 800 and x 14 give IconX 760 and a 32-wide rectangle ending at 792.
                    this.IconBounds = new Rectangle(rect.X + rect.Width - x - extraSize, rect.Y + borderThick, x + extraSize - borderThick, titleHeight);
                    this.IconX = rect.Width - x - extraSize;
                    this.IsHovered = y;
                }
            }

            return (this.IsVisible != oldVisible);
        }

        // Draws the icon.
        internal virtual void DrawIcon(Graphics g)
        {
            // Nothing is drawn until a layout pass has made the icon visible, and nothing is drawn
            // when the form has no small icon image.
            if (this.IsVisible && this.owner.SmallIconImage != null)
            {
                int extraSize = this.Owner.LogicalToDeviceUnits(26);

                // The image is stretched into a square of 26 logical units at the stored position,
                // whatever its own size.
                g.DrawImage(this.owner.SmallIconImage, this.IconX, this.IsHovered, extraSize, extraSize);
            }
        }

        #endregion
    }
}
