/*
 * Draws and persists a report shape: a rectangle, rounded rectangle or ellipse with a fill and a
 * border. On the design surface, Draw maps the control's inch bounds to device pixels and hands
 * them to DrawLocal, which fills first and then outlines with GDI+. During page rendering, a Solid
 * background style is emitted as vector page primitives. Any other style is rasterized through the
 * same DrawLocal into a bitmap that is placed as a picture. WriteXml/ReadXml and
 * QuickSave/QuickLoad store only values that differ from a fixed default, and restore that default
 * when a value is absent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml;
using System.IO;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using Editor = System.ComponentModel.EditorAttribute;
using Browsable = System.ComponentModel.BrowsableAttribute;
using TypeConverter = System.ComponentModel.TypeConverterAttribute;
using DisplayName = System.ComponentModel.DisplayNameAttribute;
namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// A simple shape.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.Shape.bmp")]
	[ToolboxItem(false)]
	[@TypeConverter(typeof(ShapeConverter))]
	[DisplayNameFromResource("ShapeDisplayName")]
	[GrapeCity.QuaveRen.Controls.Design.DefaultSize( 1f, 0.5f )]
	[DescriptionRes("Desc_Shape")]
	[DefaultProperty("Style")]
	public sealed class Shape : ARControl, IControlInternal
	{
		// Precision used for coordinates and radii of shapes
		private const float Precision = 0.01f;

		/// <summary>
		/// Initializes a new instance of the Shape class.
		/// </summary>
		public Shape()
		{
			// Size is in inches, the unit the RectRadius properties and Render assume for m_size;
			// 1 by 0.5 matches the DefaultSize attribute on the class.
			m_size = new SizeF(1, 0.5f);
		}

		/// <summary>
		/// Backing field for BackgroundStyle; Render uses it to choose between vector output
		/// (Solid) and a rasterized bitmap (any other style).
		/// </summary>
		BackgroundStyle _backgroundStyle;

		// Rectangle Radius - gets the value of corresponding property in inch, using the Width / Height as base for % values
		private float RectRadiusTL
		{
			// Resolves the top-left percentage, falling back to Default and then to 0, and scales
			// it to inches as a percentage of half the smaller side: Height 0.5, Width 1 and 10%
			// give 0.5 / 200 * 10 = 0.025 inch, while 100% gives 0.25 inch.
			get
			{
				float radInch = (_cornersRadius.TopLeft ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200 * radInch;
			}
		}
		private float RectRadiusTR
		{
			// Same resolution as RectRadiusTL, for the top-right corner; a null TopRight uses
			// Default.
			get
			{
				float radInch = (_cornersRadius.TopRight ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200 * radInch;
			}
		}
		private float RectRadiusBR
		{
			// Same resolution as RectRadiusTL, for the bottom-right corner.
			get
			{
				float radInch = (_cornersRadius.BottomRight ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200 * radInch;
			}
		}
		private float RectRadiusBL
		{
			// Same resolution as RectRadiusTL, for the bottom-left corner.
			get
			{
				float radInch = (_cornersRadius.BottomLeft ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200 * radInch;
			}
		}
		/// <summary>
		/// Holds percentages from 0 to 100, not lengths; per-corner values left null inherit
		/// Default, which starts at 10, the value QuickSave treats as needing no storage.
		/// </summary>
		CornersRadius _cornersRadius = new CornersRadius { Default = 10 };

		[@TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CornersRadiusConverterPercent," +
			"GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Category("Layout"), DescriptionRes("Desc_Shape_RoundingRadius")]
		public CornersRadius RoundingRadius
		{
			get { return this._cornersRadius; }
			// Every non-null value must lie in 0..100. A null corner passes because lifted
			// comparisons with null are false, so it keeps inheriting Default. Out-of-range input
			// throws ArgumentOutOfRangeException and leaves the old radii in place.
			set
			{
				GrapeCity.QuaveRen.Controls.CornersRadius cr = value;
				if (cr.Default > 100 || cr.Default < 0 ||
					cr.TopLeft > 100 || cr.TopLeft < 0 ||
					cr.TopRight > 100 || cr.TopRight < 0 ||
					cr.BottomLeft > 100 || cr.BottomLeft < 0 ||
					cr.BottomRight > 100 || cr.BottomRight < 0)
					throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
				_cornersRadius = cr;
			}
		}
		void IControlInternal.Draw(GrapeCity.QuaveRen.Controls.Design.IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			// m_location and m_size are in inches; offsetP shifts them into the site's coordinates
			// before ToDevice converts them to a pixel Rectangle.
			RectangleF r = new RectangleF(m_location, m_size);
			r.Offset(offsetP);
			Rectangle device = controlSite.ToDevice(r);
			DrawLocal(cache.Graphics, device);
		}
		private void DrawLocal(Graphics g, Rectangle rect)
		{
			// Pen width is half of LineWeight, converted from points to pixels and never below 1:
			// LineWeight 1 at 96 DPI gives 0.5 / 72 * 96 = 0.67, truncated to 0 and raised to 1.
			int lw = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
			// Fill is skipped only when BackColor is transparent and the style is Solid; a
			// gradient or pattern style still fills with a transparent BackColor, because
			// CreateBrush also receives BackColor2.
			if (BackColor != Color.Transparent || BackgroundStyle != BackgroundStyle.Solid)
			{
				Brush brush = g.CreateBrush(this.BackgroundStyle, BackgroundPattern, this.GradientStyle, rect, BackColor, BackColor2);
				switch (m_shape)
				{
					case ShapeType.Rectangle:
						g.FillRectangle(brush, rect);
						break;
					case ShapeType.RoundRect:
						// Rounding Radius -> corner radius in pixels
						g.FillRound(rect, brush, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX), InchsToPixels(RectRadiusBL, g.DpiX));
						break;
					case ShapeType.Ellipse:
						g.FillEllipse(brush, rect);
						break;
				}
				// The brush is disposed after the switch, so for a ShapeType outside the three
				// cases it is created and released without drawing.
				brush.Dispose();
			}
			// A Transparent LineStyle suppresses the border entirely; otherwise LineStyle is
			// passed as an int so the helper can choose between single and double lines.
			if (m_lineStyle != LineStyle.Transparent)
			{
				using (var pen = new Pen(LineColor, lw))
				{
					switch (m_shape)
					{
						case ShapeType.Rectangle:
							// Plain rectangles go through the rounded-border helper with all four
							// radii at zero, so one routine outlines both rectangle kinds.
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, 0, 0, 0, 0);
							break;
						case ShapeType.RoundRect:
							// Rounding Radius -> corner radius in pixels
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX), InchsToPixels(RectRadiusBL, g.DpiX));
							break;
						case ShapeType.Ellipse:
							g.DrawEllipseDoubleLine(rect, pen, (int)LineStyle);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// inch -> pixel conversion
		/// </summary>
		/// <param name="inchs">value in inch</param>
		/// <param name="dpi">drawing device's DPI</param>
		private static int InchsToPixels(float? inchs, float dpi) =>
			(int)((inchs ?? 0) * dpi);

		/// <summary>
		/// points -> pixel conversion
		/// </summary>
		/// <param name="points">value in points</param>
		/// <param name="dpi">drawing device's DPI</param>
		private static int PointsToPixels(float? points, float dpi) =>
			(int)((points ?? 0) / 72.0f * dpi);

		/// <summary>
		/// Page coordinates are inches shifted by pageOffset. The Solid branch sets colors, pen
		/// style and weight on the page before drawing vector primitives. Other styles are drawn
		/// into a bitmap at the cache's DPI and placed as an image, so gradients and hatch patterns
		/// appear as drawn by GDI+.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF r = new RectangleF(m_location, m_size);
			r.Offset(pageOffset);
			if (BackgroundStyle == BackgroundStyle.Solid)
			{
				//Generating page shapes
				page.ControlInfoBegin(ControlType.Shape, Name, r);
				page.BackColor = this.BackColor;
				page.ForeColor = this.LineColor;
				page.PenStyle = (PenStyles)(byte)this.LineStyle;
				// LineWeight is cast to short, so a fractional weight such as 1.5 becomes a page
				// pen width of 1.
				page.PenWidth = (short)m_lineWeight;
				switch (m_shape)
				{
					case ShapeType.Rectangle:
						if (LineStyle == LineStyle.Double)
							page.DrawRoundRectDoubleLine(r.Left, r.Top, r.Width, r.Height, 0.0f, 0.0f, 0.0f, 0.0f, Precision);
						else
						{
							// LineWeight in points divided by 144 is half the weight in inches.
							// The rectangle shrinks by half of that on each side: weight 2 gives
							// diff 0.0139, and each edge moves in by about 0.0069 inch. Only
							// single-line rectangles are adjusted.
							float diff = m_lineWeight / 144f; // at page scale
							r.Inflate(-diff / 2, -diff / 2); 
							page.DrawRect(r);
						}
						break;
					case ShapeType.Ellipse:
						if (LineStyle == LineStyle.Double)
							page.DrawEllipseDoubleLine(r.Left, r.Top, r.Width, r.Height);
						else
							page.DrawEllipse(r.Left, r.Top, r.Width, r.Height);
						break;
					// Page radii are the inch radii doubled, passed in the order top-left,
					// top-right, bottom-left, bottom-right, unlike the GDI calls in DrawLocal.
					case ShapeType.RoundRect:
						if (LineStyle == LineStyle.Double)
							// Rounding Radius -> corner radius in page scale, not pixels!
							page.DrawRoundRectDoubleLine(r.Left, r.Top, r.Width, r.Height,
							                             RectRadiusTL * 2, RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2,
							                             Precision);
						else
							// Rounding Radius -> corner radius in page scale, not pixels!
							page.DrawRoundRect(r.Left, r.Top, r.Width, r.Height, RectRadiusTL * 2, RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2, Precision);
						break;
					default:
						break;
				}
			}
			else
			{
				// The rasterized form is registered as a picture control rather than a shape.
				page.ControlInfoBegin(ControlType.Picture, Name, r);
				// The bitmap size rounds the inch size up to whole pixels at the cache's DPI: 1 by
				// 0.5 inch at 96 DPI gives 96 by 48.
				Rectangle size = new Rectangle(0, 0, (int)Math.Ceiling(r.Width*cache.DpiX), (int)Math.Ceiling(r.Height*cache.DpiY));
				Bitmap bmp = new Bitmap((size.Right), (size.Bottom));
				using (var g = Graphics.FromImage(bmp))
				{
					// The pen width is computed as in DrawLocal, but from the bitmap Graphics'
					// DpiY.
					var lineWidth = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
					int diff;
					// The drawing rectangle is pulled in by diff on every side so the border stays
					// inside the bitmap. A 1-pixel single line gives 1. A 6-pixel single line
					// gives Max(2, 3) = 3. A 6-pixel double line gives 2.
					if(LineStyle == LineStyle.Double)
						diff = Math.Max(1, (int) Math.Round(lineWidth / 3.0));
					else
						diff = lineWidth > 2 ? Math.Max(2, (int) Math.Round(lineWidth / 2.0)) : (int)lineWidth;
					size.Inflate(-diff, -diff); 
					DrawLocal(g, size);
				}
				// The bitmap is stretched over the full page rectangle r, not the inset one.
				page.DrawImage(bmp, true, r);
			}
		}

		#region Shape data

		/// <summary>
		/// Plain field access with no validation; together with BackgroundStyle it decides whether
		/// DrawLocal fills at all.
		/// </summary>
		[@TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[@Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DescriptionRes("Desc_Shape_BackColor")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Second gradient color; it reaches drawing only through CreateBrush, paired with
		/// BackColor.
		/// </summary>
		[@TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[@Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DescriptionRes("Desc_Shape_BackColor")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		public Color BackColor2
		{
			get { return _backColor2; }
			set { _backColor2 = value; }
		}
		Color _backColor = Color.Transparent;
		Color _backColor2 = Color.Black;

		/// <summary>
		/// Gets or sets the background style.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_Shape_BackStyle")]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(BackgroundStyle), "Solid")]
		public BackgroundStyle BackgroundStyle
		{
			get { return _backgroundStyle; }
			set { _backgroundStyle = value; }
		}

		/// <summary>
		/// Used only when building the fill brush in DrawLocal.
		/// </summary>
		[DescriptionRes("Desc_Shape_GradientStyle")]
		[Category("Appearance")]
		[@Editor("GrapeCity.QuaveRen.Chart.Graphics.Backdrop+GradientEditor, GrapeCity.QuaveRen", typeof(UITypeEditor))]
		[DefaultValue(typeof(GradientStyle), "Vertical")]
		public GradientStyle GradientStyle
		{
			get { return _gradientStyle; }
			set { _gradientStyle = value; }
		}
		GradientStyle _gradientStyle = GradientStyle.Vertical;

		/// <summary>
		/// Hatch style handed to CreateBrush; it affects output only through the fill brush.
		/// </summary>
		[DescriptionRes("Desc_Shape_BackgroundPattern")]
		[Category("Appearance")]
		[@Editor("GrapeCity.QuaveRen.Chart.Graphics.Backdrop+PatternEditor, GrapeCity.QuaveRen", typeof(UITypeEditor))]
		[DefaultValue(typeof(HatchStyle), "DottedGrid")]
		public HatchStyle BackgroundPattern
		{
			get { return _hatchStyle; }
			set { _hatchStyle = value; }
		}
		HatchStyle _hatchStyle = HatchStyle.DottedGrid;

		// Defines the border style.
		LineStyle m_lineStyle = LineStyle.Solid;

		/// <summary>
		/// Gets or sets the border style.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_Shape_LineStyle")]
		[DefaultValue(typeof(LineStyle), "Solid")]
		public LineStyle LineStyle
		{
			// Transparent hides the border in DrawLocal; Double switches Render to the double-line
			// page primitives.
			get { return m_lineStyle; }
			set { m_lineStyle = value; }
		}

		// Defines the border color.
		Color m_lineColor = Color.Black;

		[DescriptionRes("Desc_Shape_LineColor")]
		[Category("Appearance")]
		[@TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[@Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DefaultValue(typeof(Color), "Black")]
		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		// Defines the line weight.
		float m_lineWeight = 1;

		/// <summary>
		/// Gets or sets the line weight.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(1f)]
		[DescriptionRes("Desc_Shape_LineWeight")]
		public float LineWeight
		{
			// In points: DrawLocal uses half of it as the pen width, and Render passes it
			// truncated as the page pen width.
			get { return m_lineWeight; }
			set { m_lineWeight = value; }
		}

		// Defines the shape Type
		private ShapeType m_shape;

		/// <summary>
		/// Gets or sets the shape type.
		/// </summary>
		[DefaultValue(typeof(ShapeType), "Rectangle")]
		[Category("Appearance")]
		[DescriptionRes("Desc_Shape_Style")]
		public ShapeType Style
		{
			// Selects the branch in every drawing switch; a value other than Rectangle, RoundRect
			// or Ellipse draws nothing.
			get { return m_shape; }
			set { m_shape = value; }
		}

		#endregion

		#region Serialization support
		/// <summary>
		/// Writes the control to XML.
		/// </summary>
		/// <param name="controlNode">The &lt;Control&gt; XML element.</param>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// Type is written before base serialization, so it is present even when base.WriteXml
			// returns false.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Shape");
			if (!base.WriteXml(controlNode))
				return false;

			// BackColor is written unless White, and BackStyle 1 is added for any visible color.
			// ReadXml starts from White and forces Transparent when BackStyle is missing or not 1.
			// Transparent is therefore stored as its RGB value without BackStyle and reads back as
			// Transparent, while White is stored only as BackStyle 1 and reads back as White.
			if (BackColor != Color.White)
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(this.BackColor));

			if (BackColor2 != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "BackColor2", ARUtils.ColorToRGBInt(BackColor2));

			if (this.BackgroundStyle != BackgroundStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundStyle", (int)BackgroundStyle);

			if (this.GradientStyle != GradientStyle.Vertical)
				ARUtils.WriteI4Attr(controlNode, "GradientStyle", (int)GradientStyle);

			if (BackgroundPattern != HatchStyle.DottedGrid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundPattern", (int)BackgroundPattern);

			// Color.Empty is grouped with Transparent here, so an empty BackColor also reads back
			// as Transparent.
			if (_backColor != Color.Transparent && _backColor != Color.Empty)
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
			}

			if (m_lineColor != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(m_lineColor));

			if (m_lineStyle != LineStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)m_lineStyle);

			if (m_lineWeight != 1)
			{
				// The invariant culture keeps the decimal point the same regardless of the
				// machine's locale.
				ARUtils.WriteStringAttr(controlNode, "LineWeight", m_lineWeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (m_shape != ShapeType.Rectangle)
				ARUtils.WriteI4Attr(controlNode, "Shape", (int)m_shape);

			// Default is written only when above 0, and ReadXml turns a missing RoundingRadius
			// into 0, not 10. A 0 or null Default therefore loads as 0. Corner values are written
			// whenever set, including 0, so their null state survives.
			if (_cornersRadius.Default != null && _cornersRadius.Default > 0)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadius", _cornersRadius.Default.Value);
			if (_cornersRadius.TopLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTL", (float)_cornersRadius.TopLeft.Value);
			if (_cornersRadius.TopRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTR", (float)_cornersRadius.TopRight.Value);
			if (_cornersRadius.BottomRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBR", (float)_cornersRadius.BottomRight.Value);
			if (_cornersRadius.BottomLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBL", (float)_cornersRadius.BottomLeft.Value);
			return true;
		}

		/// <summary>
		/// Reads the control from XML.
		/// </summary>
		/// <param name="controlNode">The &lt;Control&gt; XML element.</param>
		protected override bool ReadXml(XmlNode controlNode)
		{
			// On base failure, the change notification is still raised and no field of this class
			// is touched.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// backStyle is a scratch int reused for every integer attribute. Each property is
			// reset to its default first and overwritten only when its attribute is found.
			int backStyle = 0;

			this._backColor = Color.White;
			if (XmlNames.ReadInt32(controlNode, "BackColor", ref backStyle))
				_backColor = ARUtils.RGBIntToColor(backStyle);

			BackColor2 = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "BackColor2", ref backStyle))
				BackColor2 = ARUtils.RGBIntToColor(backStyle);

			this.BackgroundStyle = (BackgroundStyle) BackgroundStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundStyle", ref backStyle))
				this.BackgroundStyle = (BackgroundStyle) backStyle;

			this.GradientStyle=GradientStyle.Vertical;
			if(XmlNames.ReadInt32(controlNode,"GradientStyle",ref backStyle))
				this.GradientStyle=(GradientStyle)backStyle;

			BackgroundPattern = HatchStyle.DottedGrid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundPattern", ref backStyle))
				BackgroundPattern = (HatchStyle)backStyle;

			//Added for the BackColor for shapes
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref backStyle))
			{
				if (backStyle != 1)
					this._backColor = Color.Transparent;
			}
			else
			{
				this._backColor = Color.Transparent;
			}

			m_lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref backStyle))
				m_lineColor = ARUtils.RGBIntToColor(backStyle);

			m_lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref backStyle))
				m_lineStyle = (LineStyle) backStyle;

			m_lineWeight = 1;
			// The read's result is ignored; m_lineWeight was reset to 1 just before.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref m_lineWeight);

			m_shape = ShapeType.Rectangle;
			if (XmlNames.ReadInt32(controlNode, "Shape", ref backStyle))
				m_shape = (ShapeType) backStyle;

			// Default comes from val100, or 0 when absent. The corners share nullval100, and each
			// conditional uses it right after its own ReadSingle, so a missing corner becomes null
			// and inherits Default.
			float val100 = 0;
			float nullval100 = 0;

			this._cornersRadius = new CornersRadius
			{
				Default = XmlNames.ReadSingle(controlNode, "RoundingRadius", ref val100) ? val100 : 0,
				TopLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusTL", ref nullval100) ? (float?)nullval100 : null,
				TopRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusTR", ref nullval100) ? (float?)nullval100 : null,
				BottomRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusBR", ref nullval100) ? (float?)nullval100 : null,
				BottomLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusBL", ref nullval100) ? (float?)nullval100 : null
			};

			// Raised only after every field has been assigned.
			RaiseOnComponentChanged();
			return true;
		}

		#region QuickSave

		/// <summary>
		/// Saves the control's properties into a binary stream.
		/// </summary>
		/// <param name="binWriter">The BinaryWrite.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			// Base data comes first; QuickLoad reads in the same order: base, the flags word, then
			// values in flag order.
			base.QuickSave(binWriter);

			// Each bit marks a value that differs from its default and follows the flags word; a
			// clear bit costs no bytes.
			uint flags = 0;

			if (m_lineColor != Color.Black)
				flags |= (uint)QuickSaveFlags.LINECOLOR;

			if (m_lineStyle != LineStyle.Solid)
				flags |= (uint)QuickSaveFlags.LINESTYLE;

			if (m_lineWeight != 1)
				flags |= (uint)QuickSaveFlags.LINEWEIGHT;

			if (_backColor != Color.Transparent)
				flags |= (uint)QuickSaveFlags.BACKCOLOR;

			if (m_shape != ShapeType.Rectangle)
				flags |= (uint)QuickSaveFlags.SHAPE;

			// Compared with 10, the value QuickLoad restores when the bit is clear. A null Default
			// also sets the bit and is written as 0 via GetValueOrDefault, so it loads as 0.
			if (_cornersRadius.Default != 10f)
				flags |= (uint)QuickSaveFlags.ROUNDINGRADIUS;
			if (_cornersRadius.TopLeft != null)
				flags |= (uint)QuickSaveFlags.ROUNDINGRADIUSTOPLEFT;
			if (_cornersRadius.TopRight != null)
				flags |= (uint)QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT;
			if (_cornersRadius.BottomRight != null)
				flags |= (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT;
			if (_cornersRadius.BottomLeft != null)
				flags |= (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT;

			binWriter.Write(flags);

			// Write order must match QuickLoad exactly: line color, style, weight, back color,
			// shape, then Default, top-left, top-right, bottom-right, bottom-left.
			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				binWriter.Write(m_lineColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				binWriter.Write((int)m_lineStyle);
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				binWriter.Write((float)m_lineWeight);
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.SHAPE) != 0)
				binWriter.Write((int)m_shape);

			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUS) != 0)
				binWriter.Write(_cornersRadius.Default.GetValueOrDefault());
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0)
				binWriter.Write((float)_cornersRadius.TopLeft.Value);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0)
				binWriter.Write((float)_cornersRadius.TopRight.Value);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0)
				binWriter.Write((float)_cornersRadius.BottomRight.Value);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0)
				binWriter.Write((float)_cornersRadius.BottomLeft.Value);
		}

		/// <summary>
		/// Loads the control's properties from the binary stream.
		/// </summary>
		/// <param name="binReader">The BinaryReader.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			// Each clear bit restores the same default that QuickSave compares against, so loading
			// into an existing control leaves no earlier values behind.
			UInt32 flags = binReader.ReadUInt32();

			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				m_lineColor = ReadColor(binReader);
			else
				m_lineColor = Color.Black;

			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				m_lineStyle = (LineStyle) binReader.ReadInt32();
			else
				m_lineStyle = LineStyle.Solid;

			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				m_lineWeight = (float)binReader.ReadSingle();
			else
				m_lineWeight = 1;

			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				_backColor = ReadColor(binReader);
			else
				_backColor = Color.Transparent;

			if ((flags & (uint)QuickSaveFlags.SHAPE) != 0)
				m_shape = (ShapeType) binReader.ReadInt32();
			else
				m_shape = ShapeType.Rectangle;

			// The fields of _cornersRadius are assigned in place rather than replacing the object,
			// and this path does not run the 0..100 check of the RoundingRadius setter.
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUS) != 0)
				_cornersRadius.Default = binReader.ReadSingle();
			else
				_cornersRadius.Default = 10;

			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0)
				_cornersRadius.TopLeft = binReader.ReadSingle();
			else
				_cornersRadius.TopLeft = null;

			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0)
				_cornersRadius.TopRight = binReader.ReadSingle();
			else
				_cornersRadius.TopRight = null;

			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0)
				_cornersRadius.BottomRight = binReader.ReadSingle();
			else
				_cornersRadius.BottomRight = null;

			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0)
				_cornersRadius.BottomLeft = binReader.ReadSingle();
			else
				_cornersRadius.BottomLeft = null;
		}

		/// <summary>
		/// Bits of the QuickSave flags word; each value must stay distinct and unchanged, because
		/// saved streams are decoded by them.
		/// </summary>
		private enum QuickSaveFlags : UInt32
		{
			LINECOLOR = 0x10,
			LINESTYLE = 0x20,
			LINEWEIGHT = 0x40,
			BACKCOLOR = 0x80,
			SHAPE = 0x100,
			ROUNDINGRADIUS = 0x200,
			ROUNDINGRADIUSTOPLEFT = 0x400,
			ROUNDINGRADIUSTOPRIGHT = 0x800,
			ROUNDINGRADIUSBOTTOMRIGHT = 0x1000,
			ROUNDINGRADIUSBOTTOMLEFT = 0x2000,
		}
		#endregion

		/// <summary>
		/// Hidden from the property grid, editor browsing and designer code serialization; get and
		/// set only forward to the base.
		/// </summary>
		[@Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DataField
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}
		#endregion

	}
}
