using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section
{
	using Drawing = GrapeCity.QuaveRen.Drawing;

	//Struct is internal to hide it from the user
	//It contains the graphics information used during reporting
	//The information varies between reporting time and printing time
	internal struct RenderContextState
	{
		/// <summary>
		/// Set only by Reset's caller-facing Printing property; Reset carries it over while
		/// clearing every other field.
		/// </summary>
		public bool printing;

		public bool verticalText;

		public Color foreColor;

		public Color backColor;

		public int currentFontIndex;

		public short penThickness;

		public Color currentBack;

		public Color currentFore;

		public GrapeCity.QuaveRen.Drawing.WrapMode WrapMode;

		public bool EnableKinsoku;

		public uint textAngle;

		public GrapeCity.QuaveRen.Drawing.TextAlignment alignment;

		public bool rightToLeft;

		public GrapeCity.QuaveRen.Drawing.VerticalTextAlignment vertAlignment;

		public GrapeCity.QuaveRen.Drawing.TextJustify textJustify;

		public bool backStyleTransparent;

		public bool penStyleTransparent;

		public Font memberFont;

		public PenStyles penStyle;

		public DashStyle dashStyle;

		public bool penDirty;

		public bool brushDirty;

		public float characterSpacing;

		public float ScaleX;

		public float lineSpacing;

		public PaddingEx padding;

		public TextRenderHint TextRenderingHint;

		public TabStopsItem.TabStop[] TabStops;

		/// <summary>
		/// Read once when the type is first used, so every RenderContextState.Empty shares this one Font
		/// instance.
		/// </summary>
		static private readonly Font MenuFont = System.Windows.Forms.SystemInformation.MenuFont;
		/// <summary>
		/// Builds a fresh default state on every read. Since val is a plain local struct, each
		/// field must be assigned below before it is returned, so a new field added to RenderContextState
		/// has to be given a default here too.
		/// </summary>
		public static RenderContextState Empty
		{
			get
			{
				RenderContextState val;
				val.verticalText = false;
				val.printing = false;
				val.foreColor = Color.Empty;
				val.backColor = Color.Empty;
				// -1 matches no list position, so the first SetFont(int) call with any valid index
				// always loads a font.
				val.currentFontIndex = -1;
				val.penThickness = 1;
				val.currentBack = Color.Empty;
				val.currentFore = Color.Empty;
				val.WrapMode = WrapMode.NoWrap;
				val.EnableKinsoku = true;
				val.textAngle = 0;

				val.alignment = Drawing.TextAlignment.Left;
				val.rightToLeft = false;
				val.vertAlignment = Drawing.VerticalTextAlignment.Top;
				val.backStyleTransparent = false;
				val.penStyleTransparent = false;

				val.penStyle = PenStyles.Solid;
				val.dashStyle = DashStyle.Solid;

				// Both start dirty so the first read of Pen or Brush always builds a GDI+ object
				// from the current colours.
				val.penDirty = true;
				val.brushDirty = true;

				val.characterSpacing = 0.0F;
				val.ScaleX = 1.0F;
				val.lineSpacing = 0.0F;

				val.textJustify = Drawing.TextJustify.Auto;

				val.padding = PaddingEx.Empty;
				val.TextRenderingHint = TextRenderHint.None;
				// Empty array rather than null, so callers can enumerate TabStops without a null
				// check after a reset.
				val.TabStops = new TabStopsItem.TabStop[] { };

				val.memberFont = MenuFont;
				return val;
			}
		}
	}

	// This class contains the rendering methods
	// It takes a context as a constructor argument
	// The context contains the rendering information
	public class RenderContext
	{
		/// <summary>
		/// Entries are cast to Font by SetFont(int), and positions are looked up by
		/// CurrentFontIndex.
		/// </summary>
		public IList fonts = null;
		/// <summary>
		/// Device units per inch used for pen width while printing, in place of the screen DPI from
		/// graphicsCache.
		/// </summary>
		private const float printingDeviceXAndY = 100.0F;
		/// <summary>
		/// Holds all per-item drawing settings. Reset replaces it in one assignment instead of
		/// clearing each property.
		/// </summary>
		internal RenderContextState renderState = RenderContextState.Empty;
		private System.Drawing.Brush brush = null;
		private System.Drawing.Pen pen = null;
		internal GraphicsCache graphicsCache = null;

		/// <summary>
		/// Stack that stores the previous clip regions; items are pushed and popped by the callers.
		/// </summary>
		public PointF origin = PointF.Empty;

		//Stack that stores the previous clip regions
		public System.Collections.Stack stkClipRegions = null;

		//Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="RenderContext"/> class.
		/// </summary>
		internal RenderContext() : base()
		{
			//instantiate the stack
			stkClipRegions = new Stack();
		}

		/// <summary>
		/// Get/Set padding info
		/// </summary>
		/// <value>Type: <see cref="PaddingEx"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PaddingEx Padding
		{
			get{return renderState.padding;}
			set{renderState.padding = value;}
		}
		/// <summary>
		/// Get/Set character spacing info
		/// </summary>
		/// <value>Type: <see cref="System.Single"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float CharacterSpacing
		{
			get{return renderState.characterSpacing;}
			set{renderState.characterSpacing = value;}
		}

		/// <summary>
		/// Get/Set ScaleX info
		/// </summary>
		/// <value>Type: <see cref="System.Single"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float ScaleX
		{
			get{return renderState.ScaleX;}
			set{renderState.ScaleX = value;}
		}

		/// <summary>
		/// Get/Set line spacing info
		/// </summary>
		/// <value>Type: <see cref="System.Single"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LineSpacing
		{
			get{return renderState.lineSpacing;}
			set{renderState.lineSpacing = value;}
		}

		/// <summary>
		/// Get/Set TextAngle info
		/// </summary>
		/// <value>Type: <see cref="int"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int TextAngle
		{
			// The getter does not return what the setter stored: it negates the stored value and
			// divides by ten. A stored 900 reads back as -90, and a set of 45 reads back as -4
			// because integer division truncates. A negative set wraps in the uint and comes back
			// through the int cast, so a set of -900 reads as 90.
			get{return -((int)renderState.textAngle)/10;}
			set{renderState.textAngle = (uint)value;}
		}

		/// <summary>
		/// Get/Set TextRenderHint info
		/// </summary>
		/// <value>Type: <see cref="TextRenderHint"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextRenderHint TextRenderHint
		{
			get { return renderState.TextRenderingHint; }
			set { renderState.TextRenderingHint = value; }
		}

		/// <summary>
		/// Gets/Sets TabStops info.
		/// </summary>
		/// <value>Type: <see cref="TabStopsItem.TabStop"/> array. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TabStopsItem.TabStop[] TabStops
		{
			get { return renderState.TabStops; }
			set { renderState.TabStops = value; }
		}

		/// <summary>
		/// Get/Set TextAlignment info
		/// </summary>
		/// <value>Type of <see cref="GrapeCity.QuaveRen.Drawing.TextAlignment"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public GrapeCity.QuaveRen.Drawing.TextAlignment TextAlignment
		{
			get{return renderState.alignment;}
			set{renderState.alignment = value;}
		}

		/// <summary>
		/// Get/Set TextJustify info
		/// </summary>
		/// <value>Type of <see cref="GrapeCity.QuaveRen.Drawing.TextJustify"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public GrapeCity.QuaveRen.Drawing.TextJustify TextJustify
		{
			get{return renderState.textJustify;}
			set{renderState.textJustify = value;}
		}

		/// <summary>
		/// Gets or Sets direction of text.
		/// </summary>
		/// <value>true for RTL and false for LTR.</value>
		/// <remarks>
		/// Setting RightToLeft line is not changing arrangement of text,
		/// But changing the interpretation of LeftAlignment and RightAlignment.
		/// If the line is RTL and alignment is RightAlignment the text will
		/// be rendered starting from left.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool RightToLeft
		{
			get { return renderState.rightToLeft; }
			set { renderState.rightToLeft = value; }
		}

		/// <summary>
		/// Get/Set VerticalTextAlignment info
		/// </summary>
		/// <value>Type of <see cref="GrapeCity.QuaveRen.Drawing.VerticalTextAlignment"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public GrapeCity.QuaveRen.Drawing.VerticalTextAlignment VerticalTextAlignment
		{
			get{return renderState.vertAlignment;}
			set{renderState.vertAlignment = value;}
		}

		/// <summary>
		/// Get/Set VerticalText info
		/// </summary>
		/// <value>Type: <see cref="System.Boolean"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool VerticalText
		{
			get{return renderState.verticalText;}
			set{renderState.verticalText = value;}
		}

		/// <summary>
		/// Get/Set BackColor info
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Color"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color BackColor
		{
			get
			{
				// An empty colour reads as white and is written back. The brush is not marked
				// dirty here, which is only correct because an empty colour can exist only right
				// after Reset, when brushDirty is already true.
				if(renderState.backColor.IsEmpty)
				{
					renderState.backColor = Color.White;
				}
				return renderState.backColor;
			}
			set
			{
				// Only a real change marks the brush dirty, so setting the same colour again keeps
				// the cached brush.
				if(renderState.backColor != value)
				{
					renderState.backColor = value;
					renderState.brushDirty = true;
				}
			}
		}

		/// <summary>
		/// Get/Set ForeColor info
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Color"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color ForeColor
		{
			get
			{
				// Same lazy default as BackColor, but black. The pen relies on penDirty already
				// being true after Reset.
				if(renderState.foreColor.IsEmpty)
				{
					renderState.foreColor = Color.Black;
				}
				return renderState.foreColor;
			}
			set
			{
				if(renderState.foreColor != value)
				{
					renderState.foreColor = value;
					renderState.penDirty = true;
				}
			}
		}
		/// <summary>
		/// The Pen
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Pen"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Pen Pen
		{
			get
			{
				if(renderState.penDirty)
				{
					// Width is penThickness × device units per inch ÷ 144. For example, thickness
					// 1 gives 100/144 ≈ 0.69 when printing and 96/144 ≈ 0.67 on a 96 DPI screen.
					// When not printing, graphicsCache must already be set through the Graphics
					// property, or this line throws.
					pen = new Pen(this.ForeColor, renderState.penThickness * (Printing ? printingDeviceXAndY : graphicsCache.DpiY) / 144.0F);
					if (pen!=null)
					{
						// The dash style comes from the last PenStyle set; Transparent leaves it
						// as it was before.
						pen.DashStyle = renderState.dashStyle;
					}
					// The pen is rebuilt only after a colour, thickness or style change. Otherwise
					// the same instance is returned on every read.
					renderState.penDirty = false;
				}
				return pen;
			}
		}

		/// <summary>
		/// The Brush
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Brush"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Brush Brush
		{
			get
			{
				if(renderState.brushDirty)
				{
					// The brush follows BackColor only; it is rebuilt only when brushDirty is set.
					brush = new SolidBrush(this.BackColor);
					renderState.brushDirty = false;
				}
				return brush;
			}
		}

		/// <summary>
		/// Get/Set BackStyleTransparent info
		/// </summary>
		/// <value>Type: <see cref="System.Boolean"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool BackStyleTransparent
		{
			get{return renderState.backStyleTransparent;}
			set{renderState.backStyleTransparent = value;}
		}

		/// <summary>
		/// Get/Set Graphics info
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Graphics"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Graphics Graphics
		{
			get{return graphicsCache.Graphics;}
			// Each set wraps the Graphics in a new cache, so DpiY and any cached data follow the
			// new surface.
			set{graphicsCache = new GraphicsCache(value);}
		}

		/// <summary>
		/// Gets or Sets Penstyle.
		/// </summary>
		/// <value>Type of <see cref="PenStyles"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PenStyles PenStyle
		{
			get
			{
				return renderState.penStyle;
			}
			set
			{
				// Setting the same style again does nothing and keeps the cached pen.
				if(renderState.penStyle != value)
				{
					renderState.penStyle = value;
					renderState.penDirty = true;

					switch(renderState.penStyle)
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

						case PenStyles.Transparent:
							// Transparent only raises the flag. The previous dashStyle is kept, so
							// a later visible style always sets its own dash.
							renderState.penStyleTransparent = true;
							break;
					}
				}
			}
		}
		/// <summary>
		/// Gets Transparency information.
		/// </summary>
		/// <value>True if line style is transparent.</value>
		/// <remarks>This member is reinitialized in Reset method.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool PenStyleTransparent
		{
			get{return renderState.penStyleTransparent;}
		}

		/// <summary>
		/// Gets or Sets PenThickness.
		/// </summary>
		/// <value>Type: <see cref="System.Int16"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public short PenThickness
		{
			get
			{
				return renderState.penThickness;
			}
			set
			{
				renderState.penThickness = value;
				renderState.penDirty = true;
			}
		}

		/// <summary>
		/// Gets a Font.
		/// </summary>
		/// <value>Type: <see cref="System.Drawing.Font"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font Font
		{
			get
			{
				// renderState should always have an actual font, but to make sure
				// check for null.
				if(renderState.memberFont == null)
				{
					// Fallback used only if a null font was passed to SetFont(Font); the default
					// state always holds the menu font.
					renderState.memberFont = new Font("Arial",8,FontStyle.Regular);
				}
				return renderState.memberFont;
			}
		}

		internal void SetFont(Font theFont)
		{
			renderState.memberFont = theFont;
		}

		/// <summary>
		/// Gets the index of a font.
		/// </summary>
		/// <value>Type: <see cref="System.Int32"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CurrentFontIndex
		{
			get{return renderState.currentFontIndex;}
		}

		/// <summary>
		/// Sets the font index.
		/// </summary>
		/// <param name="fontIndex">The index of the font.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetFont(int fontIndex)
		{
			// A repeated index is ignored. An index outside the fonts list throws from the list
			// indexer.
			if(renderState.currentFontIndex != fontIndex)
			{
				renderState.currentFontIndex = fontIndex;
				// With no font list the index is still recorded, but the font stays unchanged. A
				// later call with the same index will not load it even after fonts is assigned.
				if (fonts!=null)
				{
					renderState.memberFont = (System.Drawing.Font)fonts[renderState.currentFontIndex];
				}
			}
		}

		/// <summary>
		/// Gets or Sets the printing property.
		/// </summary>
		/// <value>True if printing, False if rendering.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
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
		/// Reset the render context properties.
		/// </summary>
		/// <param name="clipRegion">Argument is used to specifies a new renderContext clip region.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset(Region clipRegion)
		{
			// Printing mode belongs to the whole job, not to one item, so it survives the reset of
			// all other settings.
			bool printingCopy = renderState.printing;

			renderState = RenderContextState.Empty;

			renderState.printing = printingCopy;

			// Reset the renderContext.Graphics.Clip to the appropriate clipping region for the item
			// being rendered.
			if(graphicsCache != null && graphicsCache.Graphics != null)
			{
				try
				{
					if(clipRegion != null)
					{
						graphicsCache.Graphics.Clip = clipRegion;
					}
					else
					{
						graphicsCache.Graphics.ResetClip();
					}
				}
				catch (ArgumentException)
				{}
			}
		}

		/// <summary>
		/// Gets WordWrap info
		/// </summary>
		/// <value>Type: <see cref="System.Boolean"/>. </value>
		[Obsolete("Use WrapMode instead")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool WordWrap
		{
			get{return renderState.WrapMode != WrapMode.NoWrap;}
		}

		/// <summary>
		/// Gets or Sets WrapMode info
		/// </summary>
		/// <value>Type of <see cref="GrapeCity.QuaveRen.Drawing.WrapMode"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public GrapeCity.QuaveRen.Drawing.WrapMode WrapMode
		{
			get { return renderState.WrapMode; }
			set { renderState.WrapMode = value; }
		}

		/// <summary>
		/// Gets or Sets EnableKinsoku info
		/// </summary>
		/// <value>Type: <see cref="System.Boolean"/>. </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool EnableKinsoku
		{
			get { return renderState.EnableKinsoku; }
			set { renderState.EnableKinsoku = value; }
		}

		/// <summary>
		/// Reset the render context properties.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset()
		{
			// A null region clears the clip entirely.
			Reset(null);
		}
	}
}
