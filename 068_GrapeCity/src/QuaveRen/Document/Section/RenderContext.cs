using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	///<summary>
	/// Developers can modify the render context object in the TextBox's Format event to adjust the rendering of the control.
	///</summary>
	///<remarks>
	/// This object has several read/write properties such as the foreground color, the background color, the font, the alignment, the 
	/// font style, and more to match those present on the textbox itself.  The benefit of the render context is that it is not permanent 
	/// and only adjusts the rendering of the control.  This adjustment is only valid for the single text box control for which the format 
	/// event was fired.
	///</remarks>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class RenderContext
	{
		/// <summary>
		/// list of paint objects, one for each font used in the report.
		/// </summary>
        public IList fonts;

        /// <summary>
        /// All per-control drawing settings live in this one value, so that Reset can restore every
        /// default with a single assignment.
        /// </summary>
        internal fdn renderState = fdn.Empty;

        /// <summary>
        /// This is the device resolution used in place of the screen DPI while printing. It feeds
        /// the pen-width conversion in Pen.
        /// </summary>
        private const float printingDeviceXAndY = 100.0f;

        private Brush brush;
        private Pen pen;
        internal GraphicsCache graphicsCache;

        /// <summary>
        /// Stack of clipping regions.
        /// </summary>
        public Stack stkClipRegions;

        /// <summary>
        /// Origin used for rendering.
        /// </summary>
        public PointF origin = PointF.Empty;

        ///<summary>
        /// Initializes a new empty instance of the RenderContext object.
        ///</summary>
        internal RenderContext()
        {
            // The clip stack is created here so callers can push regions at once. Fonts and
            // graphicsCache stay null until they are assigned.
            stkClipRegions = new Stack();
		}

        /// <summary>
		/// Excel padding around table line items drawn in points.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public PaddingEx Padding
        {
            get
            {
                return renderState.padding;
            }
            set
            {
                renderState.padding = value;
            }
        }

        /// <summary>
        /// Gets/Sets how much space will be left between each character. The default value is 0.
        /// </summary>
        ///  <remarks>
        /// If the string is left aligned, the extra padding will appear on the right of the line. That is
        /// - (paddingamount * (lengthofthestring - 1)) may be applied to the end of the string on
        /// right aligned controls.
        /// \n This property may be preferred over horizontal scaling because the characters are not deformed,
        /// only a space is added between each character.
        /// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public float CharacterSpacing
        {
            get
            {
                return renderState.characterSpacing;
            }
            set
            {
                renderState.characterSpacing = value;
            }
        }

        /// <summary>
		/// Defines the horizontal scaling of a textbox. The default value is 1.
		/// </summary>
		/// <remarks>
		/// For example, \n if the property is set to 2: the textbox will be 2x as long as ordinary text => the characters will be twice as wide, but not taller.
		/// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public float ScaleX
        {
            get
            {
                return renderState.ScaleX;
            }
            set
            {
                renderState.ScaleX = value;
            }
        }

        /// <summary>
		/// Enter a float here to manipulate the line spacing of the control.  
		/// </summary>
		/// <remarks>
		/// The default spacing is equal to the maximum height ((ascent + descent)) of the font face, and then an
		/// engineer-suggested leading of about 5% of the point size.  Text is drawn from the bottom left corner of 
		/// the control, and then moves up by the line spacing increment for each succeeding line.  Setting the property
		/// to 0.5 will reduce the spacing to 50% of the given font size plus leading.
		/// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public float LineSpacing
        {
            get
            {
                return renderState.lineSpacing;
            }
            set
            {
                renderState.lineSpacing = value;
            }
        }

        /// <summary>
		/// Gets/Sets the angle in counterclockwise degrees the text will be rotated to. Value should be a multiple of 10
		/// and between -90 and 90.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public int TextAngle
        {
            get
            {
                return -((int)renderState.textAngle / 10);
            }
            set
            {
                renderState.textAngle = (uint)value;
            }
        }

        /// <summary>
		/// Gets/Sets the hint used when rendering the text.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public TextRenderHint TextRenderHint
        {
            get
            {
                return renderState.TextRenderingHint;
            }
            set
            {
                renderState.TextRenderingHint = value;
            }
        }

        /// <summary>
        /// Gets/Sets the tab stops used when rendering the text.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public TabStopsItem.TabStop[] TabStops
        {
            get
            {
                return renderState.TabStops;
            }
            set
            {
                renderState.TabStops = value;
            }
        }

        /// <summary>
		/// Horizontal alignment of the text inside the textbox.
		/// </summary>
		/// <remarks>
		/// Values can be Left, Right, or Center only.
		/// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public TextAlignment TextAlignment
        {
            get
            {
                return renderState.alignment;
            }
            set
            {
                renderState.alignment = value;
            }
        }

        /// <summary>
		/// This property will have no effect on the appearance of the control unless the alignment for the textbox is set to TextJustify::Distribute.
		/// </summary>
		/// <remarks>
		/// Accepts the values Distributed, Low, High, and Medium.  Low yields very little interword spacing in the produced text. High yields large amounts of interword spacing.
		/// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public TextJustify TextJustify
        {
            get
            {
                return renderState.textJustify;
            }
            set
            {
                renderState.textJustify = value;
            }
        }

        /// <summary>
		/// Gets/Sets the direction that the textbox will render its text (true = RightToLeft, false = default left to right).
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool RightToLeft
        {
            get
            {            
                return renderState.rightToLeft;
            }
            set
            {
                renderState.rightToLeft = value;
            }
        }

        /// <summary>
		/// Sets the vertical alignment of the text inside the text box.  Works well in conjunction with the RightToLeft Property.  Available values are Top(default), Center, and Bottom.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public VerticalTextAlignment VerticalTextAlignment
        {
            get
            {
                return renderState.vertAlignment;
            }
            set
            {
                renderState.vertAlignment = value;
            }
        }

        /// <summary>
        /// Determines whether text is displayed vertically. Fareast languages only.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool VerticalText
        {
            get
            {
                return renderState.verticalText;
            }
            set
            {
                renderState.verticalText = value;
            }
        }

        /// <summary>
		/// Background color of the control.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public Color BackColor
        {
            get
            {
                // An empty color is read back as White and written into the state, so later reads
                // return White even though nothing was set.
                if ( renderState.backColor.IsEmpty )
                {
                    renderState.backColor = Color.White;
                }
                return renderState.backColor;
            }
            set
            {
                // The brush is marked dirty only on a real change, so setting the same color again
                // keeps the cached brush.
                if ( renderState.backColor != value )
                {
                    renderState.backColor = value;
                    renderState.brushDirty = true;
                }
            }
        }

        /// <summary>
		/// Forecolor of the font.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
		public Color ForeColor
        {
            get
            {
                // An empty color is read back as Black and stored, and Pen then uses this default.
                if ( renderState.foreColor.IsEmpty )
                {
                    renderState.foreColor = Color.Black;
                }
                return renderState.foreColor;
            }
            set
            {
                // Only a real change marks the pen dirty for rebuilding.
                if ( renderState.foreColor != value )
                {
                    renderState.foreColor = value;
                    renderState.penDirty = true;
                }
            }
		}

        /// <summary>
		/// Gets the pen with the color, width, and line style of the border of the text box.  
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public Pen Pen
        {
            get
            {
                // The pen is rebuilt only when a width, style or color setter has marked it dirty.
                // Otherwise the cached instance is returned.
                if ( renderState.penDirty )
                {
                    // The width is penThickness times the resolution, divided by 144. For example,
                    // a thickness of 2 gives 2*100/144 ≈ 1.39 when printing, and 2*96/144 ≈ 1.33
                    // on a 96-DPI screen. When not printing, graphicsCache must already be set.
                    pen = new Pen( this.ForeColor, ( ( renderState.penThickness * ( this.Printing ? printingDeviceXAndY : graphicsCache.DpiY ) / 144f ) ) );
                    if ( pen != null )
                        pen.DashStyle = renderState.dashStyle;
                    renderState.penDirty = false;
                }
                return pen;
            }
        }

        /// <summary>
        /// Used to generate a filled rectangle for the control that covers the area of <see cref="QuaveRen.Document.Section.TextBox.Bounds()"/>
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public Brush Brush
        {
            get
            {
                // The brush is rebuilt only after BackColor changes. Reading BackColor here can
                // also store the White default.
                if ( renderState.brushDirty )
                {
                    brush = new SolidBrush( this.BackColor );
                    renderState.brushDirty = false;
                }
                return brush;
            }
        }

        /// <summary>
		/// Sets or retrieves whether the background (BackColor) is transparent or not.  
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool BackStyleTransparent
        {
            get
            {
                return renderState.backStyleTransparent;
            }
            set
            {
                renderState.backStyleTransparent = value;
            }
        }

        ///<summary>
        /// A new Graphics object to render to.
        ///</summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public Graphics Graphics
        {
            get
            {
                return graphicsCache.Graphics;
            }
            set
            {
                // Each assignment wraps the Graphics in a new cache, so a DPI read by Pen comes
                // from the most recently assigned Graphics.
                graphicsCache = new GraphicsCache( value );
            }
        }

        /// <summary>
		/// Style of the line used to draw the text box.
		/// </summary>
		/// <remarks>
		/// Only use the values available in the PenStyles enumeration.  Other Pen.DashStyle values will not be recognized.
		/// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public PenStyles PenStyle
        {
            get
            {
                return renderState.penStyle;
            }
            set
            {
                // Setting the same style again does not mark the pen dirty.
                if ( renderState.penStyle != value )
                {
                    renderState.penStyle = value;
                    renderState.penDirty = true;
                    switch ( renderState.penStyle )
                    {
                        case PenStyles.Dash:
                            renderState.penStyleTransparent = false;
                            renderState.dashStyle = DashStyle.Dash;
                            break;
                        case PenStyles.DashDot:
                            renderState.penStyleTransparent = false;
                            renderState.dashStyle = DashStyle.DashDot;
                            break;
                        case PenStyles.DashDotDot:
                            renderState.penStyleTransparent = false;
                            renderState.dashStyle = DashStyle.DashDotDot;
                            break;
                        case PenStyles.Dot:
                            renderState.penStyleTransparent = false;
                            renderState.dashStyle = DashStyle.Dot;
                            break;
                        case PenStyles.Solid:
                            renderState.penStyleTransparent = false;
                            renderState.dashStyle = DashStyle.Solid;
                            break;
                        // Transparent only sets the flag, so dashStyle keeps its previous value
                        // and is used again if a visible style is set later.
                        case PenStyles.Transparent:
                            renderState.penStyleTransparent = true;
                            break;
                    }
                }
            }
        }
        
		/// <summary>
		/// Transparency value of PenStyle.  True means the pen is transparent.  False means the pen is of solid color.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool PenStyleTransparent
        {
            get
            {
                return renderState.penStyleTransparent;
            }
        }

        /// <summary>
		/// Sets the thickness of line in points used to draw the text box.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public short PenThickness
        {
            get
            {
                return renderState.penThickness;
            }
            set
            {
                // The pen is marked dirty even when the value is unchanged, so every set rebuilds
                // the pen on the next read.
                renderState.penThickness = value;
                renderState.penDirty = true;
            }
        }

        /// <summary>
		/// Font used by the control.
		/// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public Font Font
        {
            get
            {
                // Arial 8pt is created and kept the first time the font is read with none set.
                if ( renderState.memberFont == null )
                {
                    renderState.memberFont = new Font( "Arial", 8.0f, FontStyle.Regular );
                }
                return renderState.memberFont;
            }
        }

        internal void SetFont(Font theFont)
        {
            renderState.memberFont = theFont;
        }
        /// <summary>
        /// Gets the current index of the font used to display this item.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public int CurrentFontIndex
        {
            get
            {
                return renderState.currentFontIndex;
            }
        }

        /// <summary>
        /// Sets the font for rendering.
        /// </summary>
        /// <param name="fontIndex">The index of the font in the font collection</param>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void SetFont( int fontIndex )
        {
            // Nothing happens when the index is unchanged. If fonts is null, the index is recorded
            // but the font stays as it was.
            if ( renderState.currentFontIndex != fontIndex )
            {
                renderState.currentFontIndex = fontIndex;
                if ( fonts != null )
                {
                    // The index must be within the fonts list, or the indexer throws.
                    renderState.memberFont = (Font)fonts[ renderState.currentFontIndex ];
                }
            }
        }

        /// <summary>
        /// Gets/Sets if the item is being rendered for a printed or previewed document.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool Printing
        {
            get
            {
                return renderState.printing;
            }
            set
            {
                renderState.printing = value;
            }
        }

        /// <summary>
		/// Resets the render state to its initial values and sets the given clipping region.
		/// </summary>
		/// <param name="clipRegion">The clipping region to set, or null to reset the clipping region.</param>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void Reset( Region clipRegion )
        {
            // Printing is the only setting that survives a reset. Everything else goes back to the
            // defaults held in fdn.Empty.
            bool bPrinting = renderState.printing;
            renderState = fdn.Empty;
            renderState.printing = bPrinting;

            if ( graphicsCache != null && graphicsCache.Graphics != null )
            {
                try
                {
                    // A null region removes clipping instead of setting an empty clip.
                    if ( clipRegion != null )
                    {
                        graphicsCache.Graphics.Clip = clipRegion;
                    }
                    else
                    {
                        graphicsCache.Graphics.ResetClip();
                    }
                }
                catch( ArgumentException ) { }
            }
        }

        /// <summary>
        /// Gets whether text wraps to new lines.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never ), Obsolete( "Use WrapMode instead" )]
        public bool WordWrap
        {
            get
            {
                // Any wrap mode other than NoWrap counts as word wrap.
                return renderState.WrapMode != WrapMode.NoWrap;
            }
        }

        /// <summary>
        ///Retrieves and sets a member of a TextBox's render context describing how and whether text wraps to new lines and whether words are broken
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public WrapMode WrapMode
        {
            set
            {
                renderState.WrapMode = value;
            }
            get
            {
                return renderState.WrapMode;
            }
        }

        /// <summary>
        ///Retrieves and sets a member of a TextBox's render context describing whether LineBreaks is applied.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool EnableKinsoku
        {
            set
            {
                renderState.EnableKinsoku = value;
            }
            get
            {
                return renderState.EnableKinsoku;
            }
        }

        /// <summary>
        /// Postprocessing for rendering text to GDI, resets graphics, forecolor, backcolor and such to initial values
        /// </summary>
        /// <remarks>
        /// The clipping region of the graphics is reset as well.
        /// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void Reset()
        {
            this.Reset( null );
        }
	}
}
