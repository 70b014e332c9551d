/*
 * A borderless popup that shows a grid of cells next to an owner rectangle and lets the user pick
 * a block of cells by mouse or arrow keys. On each activation InitializeLayout measures the
 * caption, places the window below or above the owner, and computes how many cells fit on the
 * screen. PositionWindow may clear expandRight or expandDown; painting, hit testing and selection
 * counting then mirror the grid so the selection grows from the corner nearest the owner. Dragging
 * with a button held, or an arrow key pressed at the edge, grows the grid through ResizeGrid
 * within those limits, and each selection change raises CellCountChanged. Closing deactivates the
 * form, which raises SizeCommitted for an OK result and Dismissed otherwise.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	using Graphics = System.Drawing.Graphics;
    partial class SizePickerForm : Form
    {
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// CellCountChanged fires on every selection change; SizeCommitted and Dismissed fire from
        /// OnDeactivate, chosen by DialogResult. All three carry or follow the current
        /// selectedCells.
        /// </summary>
        public event ItemAddedHandler CellCountChanged;
        public event ItemRemovedHandler SizeCommitted;
        public event ActionEventHandler Dismissed;
        /// <summary>
        /// Both flags start true and only PositionWindow changes them, setting them to false when
        /// the popup would run off the screen to the right or bottom.
        /// </summary>
        private bool expandRight = true;//expanding horizontally
        private bool expandDown = true;//expanding vertically
        /// <summary>
        /// Set by InitializeLayout; the caption band lies below the grid when expanding down and
        /// above it otherwise.
        /// </summary>
        private int captionHeight;
        /// <summary>
        /// Screen rectangle of the owner; positioning and the choice of screen are measured from
        /// it.
        /// </summary>
        private Rectangle ownerBounds;

        protected virtual void RaiseCellCountChanged( )
        {
            if( this.CellCountChanged != null )
                this.CellCountChanged( this, new GridSizeEventArgs2( selectedCells ) );
        }

        protected virtual void RaiseSizeCommitted( )
        {
            if( this.SizeCommitted != null )
                this.SizeCommitted( this, new GridSizeEventArgs2( selectedCells ) );
        }

        protected virtual void RaiseDismissed( )
        {
            if( this.Dismissed != null )
                this.Dismissed( this, new System.EventArgs( ) );
        }

        private Size selectedCells = new Size( 0,0 );
        private Point popupLocation = new Point( 0,0 );
        /// <summary>
        /// Stays -1 until ComputeMaxCells runs, so IsWithinLimits rejects any grid growth before
        /// the first activation.
        /// </summary>
        private Size maxCells = new Size( -1,-1 );
        /// <summary>
        /// An empty size (0,0) means no cap beyond what fits on the screen.
        /// </summary>
        private Size cellLimit = new Size( 0,0 );
        private int cellMargin = 4;
        private int cellSize = 20;
        /// <summary>
        /// Starts at 4 by 4 and grows only through ResizeGrid or the GridCells setter.
        /// </summary>
        private Size gridCells = new Size( 4,4 );
        /// <summary>
        /// Set by any arrow key and not reset here; from then on mouse moves and leaving the form
        /// no longer change the selection.
        /// </summary>
        private bool keyboardMode = false;

        public SizePickerForm(Rectangle ownerRect)
        {
            ownerBounds = ownerRect;
            InitializeComponent( );
            this.BackColor = ChartPalette2.LightBlue;
            this.SetStyle( ControlStyles.ResizeRedraw,true );
            this.SetStyle( ControlStyles.UserPaint,true );
            this.SetStyle( ControlStyles.AllPaintingInWmPaint,true );
            this.SetStyle( ControlStyles.DoubleBuffer,true );
        }
        private void InitializeComponent()
        {
            AutoScale = false;
            AutoScaleBaseSize = new Size( 5,13 );
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size( 50,47 );
            ForeColor = System.Drawing.SystemColors.Control;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = ResourceLookup.LookupValue(90925);
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing == true )
                if( components != null )
                    components.Dispose( );
            base.Dispose( disposing );
        }

        protected override void OnClosed( EventArgs e )
        {
            base.OnClosed( e );
            this.Capture = false;
        }

        protected override void OnActivated( EventArgs e )
        {
            // Layout is recomputed on every activation, so font or cell size changes take effect
            // the next time the popup opens.
            InitializeLayout( );
            base.OnActivated( e );
            // Capturing the mouse keeps move and up events arriving when the pointer is outside
            // the form. That is how dragging past the edge grows the grid, and why coordinates
            // here can be negative or beyond the client area.
            this.Capture = true;
        }

        protected override void OnDeactivate( EventArgs e )
        {
            // Clicking elsewhere also deactivates the popup. A result still None at this point is
            // turned into Cancel before Dismissed is raised.
            Close( );
            if( DialogResult == DialogResult.OK )
            {
                RaiseSizeCommitted( );
            }
            else
            {
                if( DialogResult == DialogResult.None )
                    DialogResult = DialogResult.Cancel;
                RaiseDismissed( );
            }
            base.OnDeactivate( e );
        }

        protected override void OnMouseLeave( EventArgs e )
        {
            // Leaving with the mouse clears the selection so nothing stays highlighted.
            if( keyboardMode == false )
                UpdateSelection( new Size( 0,0 ) );
        }

        protected override void OnMouseMove( MouseEventArgs e )
        {
            if( keyboardMode == true )
                return;

            // sz is the proposed grid. It gains at most one column and one row per move event, and
            // only while a button is held and the pointer is at the growing edge.
            System.Drawing.Size sz = this.gridCells;

            if( e.Button == MouseButtons.Left || e.Button == MouseButtons.Right )
            {
                if( expandRight == true )
                {
                    // Example: CellSize 20, CellMargin 4 and 4 columns put the grid edge at 96, so
                    // e.X of 96 or more proposes 5 columns.
                    if( e.X >= gridCells.Width*( CellSize + CellMargin ) )
                        sz.Width = sz.Width + 1;
                }
                else if( e.X <= CellMargin )
                    sz.Width = sz.Width + 1;

                if( expandDown == true )
                {
                    if( e.Y >= gridCells.Height*( CellSize + CellMargin ) )
                        sz.Height = sz.Height + 1;
                }
                else if( !IsInCaptionArea( e.Y ) && e.Y <= captionHeight + CellMargin )
                    sz.Height = sz.Height + 1;
            }

            // s counts the cells from the anchored corner whose span the pointer has reached.
            // Example with step 24: e.X 50 gives 50/24 = 2 with remainder 2, which is not past the
            // 4-pixel margin, so 2 columns; e.X 55 gives remainder 7, so 3.
            Size s = new Size( 0,0 );
            if( !IsInCaptionArea( e.Y ) )
            {
                if( expandRight == true )
                    s.Width = e.X/( CellMargin + CellSize ) + ( ( e.X%( CellMargin + CellSize ) - CellMargin > 0 ) ? 1 : 0 );
                else
                    s.Width = ( this.ClientRectangle.Width - e.X )/( CellMargin + CellSize ) +
                              ( ( ( this.ClientRectangle.Width - e.X )%( CellMargin + CellSize ) - CellMargin > 0 ) ? 1 : 0 );

                if( expandDown == true )
                    s.Height = e.Y/( CellMargin + CellSize ) + ( ( e.Y%( CellMargin + CellSize ) - CellMargin > 0 ) ? 1 : 0 );
                else
                    s.Height = ( this.ClientRectangle.Bottom - e.Y )/( CellMargin + CellSize ) +
                               ( ( ( this.ClientRectangle.Bottom - e.Y )%( CellMargin + CellSize ) > 0 ) ? 1 : 0 );
            }
            // ResizeGrid raises an empty or caption-area s to 1 by 1, so a mouse move never leaves
            // the selection empty.
            ResizeGrid( sz, s );
        }

        protected override void OnMouseUp( MouseEventArgs e )
        {
            base.OnMouseUp( e );
            // A release over the caption commits only a non-empty selection. The caption test also
            // matches points outside the form, since the mouse is captured.
            if( IsInCaptionArea( e.Y ) == true )
            {
                DialogResult = ( ( SelectedCells.Height != 0 && SelectedCells.Width != 0 ) ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel );
                Close( );
                return;
            }
            // A right-button release keeps the popup open, so the right button can grow the grid
            // without committing.
            if( e.Button == MouseButtons.Right )
                return;
            DialogResult = DialogResult.OK;
            Close( );
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            // With no cells there is nothing to draw.
            if( gridCells.Width <= 0 || gridCells.Height <= 0 )
                return;

            System.Drawing.Pen p = new System.Drawing.Pen( this.BorderColor );
            SolidBrush buttFacingBrush = new SolidBrush( this.HighlightColor );
            SolidBrush txtBrush = new SolidBrush( this.textColor );
            Graphics displayGraphics = e.Graphics;
            Graphics drawingGraphics;

            // Drawing goes into an off-screen bitmap that is copied to the screen in one step.
            using( Bitmap backBuffer = new System.Drawing.Bitmap( this.ClientRectangle.Width, this.ClientRectangle.Height ) )
            {
                drawingGraphics = Graphics.FromImage( backBuffer );

                drawingGraphics.Clear( this.BackColor );
                drawingGraphics.DrawRectangle( p,
                                               new Rectangle( this.ClientRectangle.X,
                                                              this.ClientRectangle.Y,
                                                              this.ClientRectangle.Width - 1,
                                                              this.ClientRectangle.Height - 1 ) );

                Rectangle r = new Rectangle( );

                r.X = 0;
                r.Y = 0;
                r.Width = r.Height = CellSize;
                RectangleToClient( r );
                // Selected index range per axis, anchored at the start or the far end. Example: 5
                // columns, 2 selected, expanding left gives columns 3 and 4 filled.
                int iXMin = expandRight ? 0 : gridCells.Width - selectedCells.Width;
                int iXMax = expandRight ? selectedCells.Width : gridCells.Width;
                int iYMin = expandDown ? 0 : gridCells.Height - selectedCells.Height;
                int iYMax = expandDown ? selectedCells.Height : gridCells.Height;
                r.X = CellMargin;
                // When expanding up, the caption occupies the top, so the first row starts below
                // it.
                r.Y = CellMargin + ( expandDown ? 0 : captionHeight );
                for( int iHeight = 0;iHeight < gridCells.Height;iHeight++ )
                {
                    for( int iWidth = 0;iWidth < gridCells.Width;iWidth++ )
                    {
                        if( iHeight >= iYMin &&
                            iHeight < iYMax &&
                            iWidth >= iXMin &&
                            iWidth < iXMax )
                        {
                            drawingGraphics.FillRectangle( buttFacingBrush, r );
                        }
                        drawingGraphics.DrawRectangle( p, r );
                        r.Offset( CellSize + CellMargin, 0 );
                    }
                    r.X = CellMargin;
                    r.Y += CellMargin + CellSize;
                }
                r.X = 0;
                r.Width = ClientRectangle.Width;
                if( expandDown == true )
                {
                    // The caption rectangle starts right under the last row. The separator is
                    // drawn on its top edge, and the text area starts one pixel lower so it does
                    // not overlap the line.
                    r.Y = ( CellMargin + CellSize )*gridCells.Height + CellMargin;
                    r.Height = captionHeight;
                    drawingGraphics.DrawLine( p,
                                      0,
                                      r.Top,
                                      r.Width,
                                      r.Top );

                    r.Y++;
                }
                else
                {
                    r.Y = 0;
                    r.Height = captionHeight;
                    drawingGraphics.DrawLine( p,
                                  0,
                                  captionHeight,
                                  this.ClientRectangle.Width,
                                  captionHeight );
                }

                StringFormat sf = new StringFormat( );

                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;
                // The caption text is centred both ways inside the caption band.
                drawingGraphics.DrawString( GetCaptionText( ),
                                    this.Font,
                                    txtBrush,
                                    r,
                                    sf );
                displayGraphics.DrawImage( backBuffer, 0, 0 );
                drawingGraphics.Dispose( );
                p.Dispose( );
                buttFacingBrush.Dispose( );
                txtBrush.Dispose( );
            }
        }

        protected override bool ProcessCmdKey( ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData )
        {
            // Works on copies of the selection and grid. Arrows toward the growing side extend the
            // selection, and arrows away from it shrink it.
            Size s = SelectedCells;
            Size max = gridCells;

            switch( keyData )
            {
                case Keys.Down:
                case Keys.Up:
                    if( ( keyData == Keys.Down && expandDown == true ) ||
                        ( keyData == Keys.Up && expandDown == false ) )
                    {
                        // The selection already fills every row, so the grid grows along with it.
                        // ResizeGrid rejects both when maxCells is reached, so the key then does
                        // nothing.
                        if( s.Height == max.Height )
                        {
                            max.Height = max.Height + 1;
                            s.Height = s.Height + 1;
                            if( s.Width == 0 )
                                s.Width = 1;
                            ResizeGrid( max, s );
                        }
                        else
                        {
                            s.Height = s.Height + 1;
                            if( s.Width == 0 )
                                s.Width = 1;
                            UpdateSelection( s );
                        }
                    }
                    else
                        if( s.Height > 0 )
                    {
                        // Dropping one dimension to zero also clears the other, so the selection
                        // is never half empty.
                        s.Height = s.Height - 1;
                            if( s.Height == 0 )
                                s.Width = 0;
                            UpdateSelection( s );
                    }
                    keyboardMode = true;
                    break;
                case Keys.Right:
                case Keys.Left:
                    if( ( keyData == Keys.Right && expandRight == true ) ||
                        ( keyData == Keys.Left && expandRight == false ) )
                    {
                        // Example: grid 4 by 4, selection 4 by 2, Right proposes grid 5 by 4 and
                        // selection 5 by 2. If maxCells.Width is 4, the grid stays 4 wide and the
                        // 5-wide selection no longer fits, so nothing changes.
                        if( s.Width == max.Width )
                            max.Width = max.Width + 1;
                        s.Width = s.Width + 1;
                        if( s.Height == 0 )
                            s.Height = 1;
                        ResizeGrid( max, s );
                    }
                    else
                        if( s.Width > 0 )
                    {
                        s.Width = s.Width - 1;
                            if( s.Width == 0 )
                                s.Height = 0;
                            UpdateSelection( s );
                    }
                    keyboardMode = true;
                    break;
                case Keys.Return:
                    // Return commits only a non-empty selection; an empty one cancels.
                    DialogResult = ( ( SelectedCells.Height != 0 && SelectedCells.Width != 0 ) ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel );
                    Close( );
                    break;

                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    Close( );
                    break;
            }
            // Every key is still passed to the base handler, including those handled above.
            return base.ProcessCmdKey( ref msg, keyData );
        }

        /// <summary>
        /// The requested width and height are ignored. The form's size is always derived from
        /// gridCells, so setting Size only resizes the window after gridCells has changed.
        /// </summary>
        protected override void SetBoundsCore( int x, int y, int w, int h, BoundsSpecified bs )
        {
            base.SetBoundsCore( x, y, GetWindowWidth(), GetWindowHeight(), bs );
        }

        public int CellMargin
        {
            get
            {
                return cellMargin;
            }
            set
            {
                cellMargin = value;
            }
        }

        public int CellSize
        {
            get
            {
                return cellSize;
            }
            set
            {
                cellSize = value;
            }
        }

        public Size GridCells
        {
            get
            {
                return gridCells;
            }
            set
            {
                gridCells = value;
            }
        }

        public Size SelectedCells
        {
            get
            {
                return selectedCells;
            }
        }

        public Size CellLimit
        {
            get
            {
                return cellLimit;
            }
            set
            {
                cellLimit = value;
            }
        }
        private Color highlightColor = System.Drawing.SystemColors.Highlight;
        public Color HighlightColor
        {
            get
            {
                return highlightColor;
            }
            set
            {
                highlightColor = value;
            }
        }
        private Color textColor = System.Drawing.SystemColors.WindowText;
        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }
        private Color borderColor = System.Drawing.SystemColors.WindowText;
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }
        /// <summary>
        /// Picks the screen under the owner's bottom-left corner and measures the space from the
        /// form's client edge to the working area's far edge in the growing direction. Example:
        /// working-area right 1920, form left 1000, margin 4, step 24 gives (920 - 4)/24 = 38
        /// columns. The height also subtracts the caption.
        /// </summary>
        private void ComputeMaxCells()
        {
            Screen s = Screen.FromPoint( new Point( ownerBounds.X,ownerBounds.Bottom ) );
            Rectangle ownerControlScreenRect = RectangleToScreen( ClientRectangle );
            int iHorzExpWidth, iVertExpHeight;

            if( expandRight == true )
                iHorzExpWidth = Math.Abs( s.WorkingArea.Right - ownerControlScreenRect.Left );
            else
                iHorzExpWidth = Math.Abs( ownerControlScreenRect.Left + ownerControlScreenRect.Width -
                                      s.WorkingArea.X );
            maxCells.Width = ( iHorzExpWidth - CellMargin )/( CellSize + CellMargin );
            iVertExpHeight = expandDown == true ? Math.Abs( s.WorkingArea.Bottom - ownerControlScreenRect.Top ) :
                                 Math.Abs( ownerControlScreenRect.Bottom - s.WorkingArea.Y );

            maxCells.Height = ( iVertExpHeight - captionHeight )/( CellSize + CellMargin );
            // CellLimit only lowers these counts, and only when at least one of its dimensions is
            // non-zero.
            if( cellLimit.IsEmpty == false )
            {
                if( maxCells.Width > cellLimit.Width )
                    maxCells.Width = CellLimit.Width;
                if( maxCells.Height > cellLimit.Height )
                    maxCells.Height = CellLimit.Height;
            }
        }

        /// <summary>
        /// Both dimensions must be between 1 and maxCells.
        /// </summary>
        private bool IsWithinLimits( Size s )
        {
            if( s.Width > maxCells.Width )
                return false;
            if( s.Height > maxCells.Height || s.Height <= 0 )
                return false;
            return s.Width > 0;
        }

        private int GetWindowHeight()
        {
            // Example: 4 rows, CellSize 20, CellMargin 4 and caption 21 give 24*4 + 4 + 21 = 121
            // pixels.
            return ( CellMargin + CellSize )*gridCells.Height + CellMargin + captionHeight;
        }

        /// <summary>
        /// Uses the full screen bounds, unlike ComputeMaxCells, which uses the working area. The
        /// popup is placed left-aligned under the owner when it fits and is clamped to the screen's
        /// left edge. Otherwise it is right-aligned with the owner, or with the screen edge when
        /// the owner's right side lies on another screen, and expandRight is cleared.
        /// </summary>
        private void PositionWindow()
        {
            Screen s = Screen.FromPoint( new Point( this.ownerBounds.X,this.ownerBounds.Bottom ) );
            Rectangle r = s.Bounds;
            int iMinimumX, iMaximumX, iMaximumY, iWidth, iHeight;

            iMinimumX = r.X;
            iMaximumX = r.X + r.Width;
            iMaximumY = r.Y + r.Height;
            iWidth = GetWindowWidth();
            iHeight = GetWindowHeight();
            if( ownerBounds.X + iWidth <= iMaximumX )
            {
                if( ownerBounds.X < iMinimumX )
                    popupLocation.X = iMinimumX;
                else
                    popupLocation.X = ownerBounds.X;
            }
            else
            {
                expandRight = false;
                if( Screen.FromPoint( new Point( ownerBounds.X + ownerBounds.Width,0 ) ) == s )
                    popupLocation.X = ownerBounds.Right - iWidth;
                else
                    popupLocation.X = iMaximumX - iWidth;
            }
            // When there is no room below the owner, the popup goes above it and the grid grows
            // upward.
            if( ownerBounds.Bottom + iHeight <= iMaximumY )
                popupLocation.Y = ownerBounds.Bottom;
            else
            {
                expandDown = false;
                popupLocation.Y = ownerBounds.Y - iHeight;
            }
            Location = popupLocation;
        }

        private int GetWindowWidth()
        {
            // Same cell arithmetic as GetWindowHeight plus one pixel, with no caption since the
            // caption spans the full width.
            return ( CellMargin + CellSize )*gridCells.Width + CellMargin + 1;
        }

        private bool IsInCaptionArea( int y )
        {
            // The caption band is above the grid when expanding up and below it otherwise. With
            // the mouse captured, any point past that edge of the form also counts.
            if( expandDown == false )
                return y <= captionHeight;
            return y >= ( CellMargin + CellSize )*gridCells.Height + CellMargin + 1;
        }

        /// <summary>
        /// coordinate is the proposed grid and flyoutWindowSize the proposed selection. The grid is
        /// accepted only within IsWithinLimits; the selection is accepted when it differs and fits
        /// the grid as it stands after that step.
        /// </summary>
        private void ResizeGrid( Size coordinate, Size flyoutWindowSize )
        {
            flyoutWindowSize.Width = Math.Max( 1, flyoutWindowSize.Width );
            flyoutWindowSize.Height = Math.Max( 1, flyoutWindowSize.Height );

            bool resize = false;

            if( IsWithinLimits( coordinate ) == true )
            {
                resize = true;
                this.gridCells = coordinate;
                this.Size = new Size( GetWindowWidth(), GetWindowHeight() );
                // When anchored at the right or bottom, a size change would move the owner-side
                // edge, so the window is placed again.
                if( expandRight == false || expandDown == false )
                    this.PositionWindow();
            }
            if( flyoutWindowSize != SelectedCells && ( flyoutWindowSize.Width <= this.gridCells.Width && flyoutWindowSize.Height <= this.gridCells.Height ) )
            {
                resize = true;
                selectedCells = flyoutWindowSize;
                this.RaiseCellCountChanged( );
            }

            // Repaints once even if both the grid and the selection changed.
            if( resize == true )
                this.Invalidate();
        }
        private void InitializeLayout()
        {
            // Example: a 13-pixel font with margin 4 gives a caption of 21 pixels. PositionWindow
            // must run before ComputeMaxCells, because it sets the expand flags that
            // ComputeMaxCells reads.
            int iTextHeight = (int)this.Font.GetHeight() + CellMargin*2;

            this.captionHeight = iTextHeight;
            this.PositionWindow( );
            this.ComputeMaxCells();
        }

        /// <summary>
        /// Unlike ResizeGrid, there is no 1 by 1 minimum, so an empty size can clear the selection.
        /// </summary>
        private void UpdateSelection( Size newFlyoutWindowSize )
        {
            if( newFlyoutWindowSize != SelectedCells &&
                newFlyoutWindowSize.Width <= gridCells.Width &&
                newFlyoutWindowSize.Height <= gridCells.Height )
            {
                this.selectedCells = newFlyoutWindowSize;
                this.RaiseCellCountChanged( );
                this.Invalidate( );
            }
        }
    }

    /// <summary>
    /// Carries the selection at the moment an event is raised. Size is a value type, so later
    /// changes to the picker do not alter it.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    class GridSizeEventArgs2 : EventArgs
    {
        private Size selection;
        
        public GridSizeEventArgs2( Size sz )
        {
            selection = sz;
        }

        public Size Selection
        {
            get
            {
                return selection;
            }
        }
    }
}
