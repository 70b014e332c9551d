/*
 * Lays out a caption strip holding an icon, a text caption and a close button, either in a row or
 * in a column depending on Orientation. The three child elements are created lazily by their
 * properties, added to Children in the constructor, and disposed only if they were created.
 * OnLayout places the icon and button at opposite ends of the padded client area and gives the
 * caption whatever space is left. Hiding the icon or button, or changing the font or orientation,
 * re-runs layout. GetPreferredSize sums fixed icon, button and margin sizes with the caption's own
 * preferred size.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    using System;

    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

    internal class CaptionBar : Control
    {
        #region events...
        /// <summary>
        /// Raised from OnButtonClick when the close button is clicked; the bar itself is passed as
        /// sender, not the button.
        /// </summary>
        public event EventHandler ButtonClick;
        #endregion ...events

        #region fields...
        private Caption _caption = null;
        private PictureBox _picturebox = null;
        private CaptionButton _captionButton = null;

        /// <summary>
        /// Horizontal puts icon, caption and button in a row; any other value uses the column
        /// branch of OnLayout and GetPreferredSize.
        /// </summary>
        private CaptionBarOrientation _orientation = CaptionBarOrientation.Horizontal;

        /// <summary>
        /// Used both to size the icon and to work out how much space the caption loses while the
        /// icon is visible.
        /// </summary>
        private const int IconWidth = 16;
        private const int IconHeight = 16;

        /// <summary>
        /// These margins feed only GetPreferredSize; OnLayout insets by Padding instead.
        /// </summary>
        private const int CaptionLeftMargin = 5;
        private const int CaptionRightMargin = 5;
        private const int CaptionTopMargin = 5;
        private const int CaptionBottomMargin = 5;

        /// <summary>
        /// Stands in for the caption's measured size when its text is empty, in both orientations.
        /// </summary>
        private const int DefaultCaptionWidth = 20;

        private const int CloseButtonWidth = 16;
        private const int CloseButtonHeight = 16;
        #endregion ...fields;

        #region properties...

        /// <summary>
        /// Gets the caption of the <see cref="CaptionBar"/>,
        /// displayed as <see cref="Control.Text"/>.
        /// </summary>
        protected Caption Caption
        {
            get
            {
                // Created on first access, so the constructor's first use of this property creates
                // the caption that Text and Font then rely on.
                if (_caption == null)
                    _caption = new Caption();

                return _caption;
            }
        }

        public PictureBox Icon
        {
            get
            {
                if (_picturebox == null)
                    _picturebox = new PictureBox();
              
                return _picturebox;
            }
        }

        /// <summary>
        /// Gets the close button of the caption.
        /// </summary>
        public CaptionButton Button
        {
            get
            {
                if (_captionButton == null)
                    _captionButton = new CaptionButton();
              
                return _captionButton;
            }
        }

        public CaptionBarOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                // Assigning the current value does nothing, which avoids an extra layout pass.
                if( _orientation != value)
                {                
                    _orientation = value;
                    PerformLayout();
                }
            }
        }
        /// <summary>
        /// The text lives in the Caption child, so setting it changes what is drawn without storing
        /// anything on the bar itself.
        /// </summary>
        public override string Text
        {
            get { return this.Caption.Text; }
            set { this.Caption.Text = value; }
        }

        protected override Size DefaultSize
        {
            get
            {
                // The default height matches the 16-pixel icon, so a non-AutoSize bar fits the
                // icon with no spare room.
                return new Size(120, IconHeight);
            }
        }

        public override Font Font
        {
            get { return this.Caption.Font; }
            // Font is forwarded to the caption; the layout pass follows because GetPreferredSize
            // uses Font.Height for the horizontal height.
            set { this.Caption.Font = value; 
                PerformLayout();
                Refresh();
            }
        }

        #endregion ...properties

        #region ctor...

        public CaptionBar()
            : base()
        {
            // The bar cannot be selected, so it does not take focus away from the content it sits
            // above.
            SetStyle(ControlStyles.Selectable, false);
            this.Caption.BackColor = Color.Transparent;
            this.Caption.Font = ExtendedSystemInformation.SystemTipCaptionFont;

            this.Caption.AutoEllipsis = true;

            Children.Add(this.Caption);

           
            this.Icon.Image = SystemIcons.Information.ToBitmap();
            this.Icon.BackColor = Color.Transparent;
            Children.Add(this.Icon);


            // The button type comes from the Windows Forms CaptionButton enum and is set to Close.
            this.Button.ButtonType= System.Windows.Forms.CaptionButton.Close;
            Children.Add(this.Button);

            ResumeLayout(true);

            // Handlers are attached after the children are set up, so when a later visibility
            // change on the button or icon triggers a relayout, the caption can grow into the
            // freed space.
            this.Button.VisibleChanged += new EventHandler(this.OnContentElementVisibleChanged);
            this.Button.Click += new EventHandler(OnButtonClick);
            this.Icon.VisibleChanged += new EventHandler(this.OnContentElementVisibleChanged);
        }

       

        #endregion ...ctor

        #region methods...
        private void OnButtonClick(object sender, EventArgs e)
        {
            if (this.ButtonClick != null)
            {
                // Null check first: raising the event with no subscribers would throw.
                this.ButtonClick(this, e);
            }
        }
        private void OnContentElementVisibleChanged(object sender, EventArgs e)
        {
            PerformLayout();
            
            Refresh();
        }
    

        protected override void Dispose(bool disposing)
        {
            // Each child is disposed only if its property was ever read, since the backing fields
            // stay null until then.
            if (_caption != null)
            {
                _caption.Dispose();
            }

            if(_captionButton!=null)
            {
                _captionButton.Dispose();
            }
          
            if (_picturebox != null)
            {
                _picturebox.Dispose();
            }
            
            base.Dispose(disposing);
        }

    

        protected override void OnLayout(EventArgs e)
        {
         
            if (AutoSize)
            {
                // With AutoSize on, the bar resizes itself to its preferred size before the
                // children are placed, so alignRect reflects the new size.
                SetSize(GetPreferredSize(this.Size));
            }
            // All children are placed within this rectangle, the client area shrunk by Padding.
            Rectangle alignRect = Alignmentor.DeflateRectangle(ClientRectangle, Padding);

            if (Orientation == CaptionBarOrientation.Horizontal)
            {
               
                Icon.Size = new Size(IconWidth, IconHeight);
                Icon.SizeMode = PictureBoxSizeMode.Zoom;
                Icon.Location = Alignmentor.Align(alignRect,
                    new Rectangle(Point.Empty, Icon.Size), ContentAlignment.MiddleLeft).Location;

                this.Button.Size = new Size(CloseButtonWidth, CloseButtonHeight);
                this.Button.Location = Alignmentor.Align(alignRect,
                    new Rectangle(Point.Empty, this.Button.Size), ContentAlignment.MiddleRight).Location;
                
                this.Caption.Top = alignRect.Top;
                this.Caption.Height = alignRect.Height;
                // The caption starts right after the icon, or at the icon's left edge if the icon
                // is hidden.
                this.Caption.Left = Icon.Left + ( Icon.Visible ? Icon.Width :0);
                // Example: alignRect width 120 with icon and button both visible gives 120 − 16 −
                // 16 = 88; with the button hidden it gives 104.
                this.Caption.Width = alignRect.Width - (Icon.Visible?IconWidth:0) - (this.Button.Visible? CloseButtonWidth :0);
                // A 3-pixel left inset separates the text from the icon.
                this.Caption.Padding = new Padding(3, 0, 0, 0);

                this.Caption.TextAlignment = ContentAlignment.MiddleLeft;
            }
            else
            {
                //vertical
                Icon.Size = new Size(IconWidth, IconHeight);
                Icon.SizeMode = PictureBoxSizeMode.Zoom;
                Icon.Location = Alignmentor.Align(alignRect,
                     new Rectangle(Point.Empty, Icon.Size), ContentAlignment.TopCenter).Location;
                 this.Button.Size = new Size(CloseButtonWidth, CloseButtonHeight);
                this.Button.Location = Alignmentor.Align(alignRect,
                    new Rectangle(Point.Empty, this.Button.Size), ContentAlignment.BottomCenter).Location;

                this.Caption.Left = alignRect.Left;
                this.Caption.Width = alignRect.Width;
                // In the column layout the caption starts below the icon, or at the icon's top if
                // the icon is hidden.
                this.Caption.Top = Icon.Top +( Icon.Visible? IconHeight:0);
                // Example: alignRect height 100 with both visible gives 100 − 16 − 16 = 68.
                this.Caption.Height = alignRect.Height - (Icon.Visible?IconHeight:0) - (this.Button.Visible? CloseButtonHeight:0);
                this.Caption.Padding = new Padding(0, 3, 0, 0);

                this.Caption.TextAlignment = ContentAlignment.TopCenter;
            }
           

            base.OnLayout(e);
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
             
            if (Orientation == CaptionBarOrientation.Horizontal)
            {
                // Example: empty text gives 5 + 5 + 16 + 16 + 20 = 62 pixels wide.
                int width = CaptionLeftMargin + CaptionRightMargin + IconWidth +
                    CloseButtonWidth +
                    (this.Caption.Text == String.Empty ?
                    DefaultCaptionWidth : this.Caption.PreferredSize.Width);
                return new Size(
                    width,
                   Font.Height > IconHeight ? Font.Height : IconHeight
                    );
            }
            else
            {
                // The height adds both margins, the icon height and the button height to the
                // caption's preferred width, or to 20 when the text is empty.
                int height = CaptionTopMargin + CaptionBottomMargin + IconHeight +
                   CloseButtonHeight
                    + (this.Caption.Text == String.Empty ?
                    DefaultCaptionWidth : this.Caption.PreferredSize.Width);

                // The width is the measured width of one "W" in the caption font, but never less
                // than the icon width.
                Size txtSize = TextRenderer.MeasureText("W", this.Caption.Font);
                int textWidth = txtSize.Width;

                return new Size(
                    textWidth > IconWidth ? textWidth : IconWidth,
                    height
                    );
            }

        }
        #endregion ...methods
    } 
}
