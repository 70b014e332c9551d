/*
 * Defines a report control that draws a rectangle, rounded rectangle or ellipse, fills it with a
 * background brush, strokes its outline, and saves its settings to XML and to a compact binary
 * stream. Page output goes through IControlInternal.Render. With no background style, Render sets
 * the canvas colors and pen and calls the canvas's vector shape methods. With any other background
 * style, it rasterizes the shape by calling DrawContent on a bitmap-backed Graphics and places
 * that bitmap on the page. Corner radii come from the RoundingRadius percentages, scaled by the
 * smaller of the control's width and height. WriteXml/ReadXml and QuickSave/QuickLoad skip most
 * values equal to a default and restore a default when a value is absent, so each writer and its
 * reader must agree on defaults, and the binary pair also on field order.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using Drawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
namespace GrapeCity.QuaveRen.SectionReportModel
{
	#region Shape
	/// <summary>
	/// A report control that allows you to draw a rectangle, round rectangle, or ellipse on a section.
	/// </summary>
	[
	ToolboxItem(false),
	DefaultProperty("Style"),
	DefaultSize(1, 0.5f),
	ToolboxBitmap(typeof(Resources), "Resources.Shape.bmp"),
	DescriptionRes("Desc_Shape"),
	DisplayNameFromResource("ShapeDisplayName"),
	TypeConverter(typeof(ShapeConverter))
	]
	public sealed class Shape : ARControl, IControlInternal
	{
		#region Shared

		#region Fields

		/// <summary>
		/// Passed as the last argument to the canvas round-rectangle calls in Render.
		/// </summary>
		private const float Precision = .01f;
		private BackgroundStyle _backgroundStyle;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Creates a new shape.
		/// </summary>
		public Shape()
		{
			// Matches the DefaultSize attribute on the class, so a new shape and the toolbox
			// default agree.
			m_size = new Drawing.SizeF(1f, 0.5f);
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Uses the top-left override if set, otherwise Default, otherwise 0, as a percentage of
		/// half the smaller side. For example, a 1 x 0.5 shape at 10 gives 0.5 / 200 * 10 = 0.025,
		/// and at 100 gives 0.25, which is half the short side, so a square becomes a circle.
		/// </summary>
		private float RectRadiusTL
		{
			get
			{
				var tl = (_cornersRadius.TopLeft ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200f * tl;
			}
		}

		private float RectRadiusTR
		{
			get
			{
				var tr = (_cornersRadius.TopRight ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200f * tr;
			}
		}

		private float RectRadiusBR
		{
			get
			{
				var br = (_cornersRadius.BottomRight ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200f * br;
			}
		}

		private float RectRadiusBL
		{
			get
			{
				var bl = (_cornersRadius.BottomLeft ?? _cornersRadius.Default).GetValueOrDefault();
				return Math.Min(Height, Width) / 200f * bl;
			}
		}

		/// <summary>
		/// The roundness of the corners of the rectangle.
		/// </summary>
		/// <remarks>
		/// As a percentage, accepted values range from 0 to 100 (inclusive) where 100 represents the maximum roundness allowed by the height and width of the
		/// control.<para/>
		/// If the control is a square and <b>RoundingRadius</b> is set to 100, the shape will be a circle. The roundness is based on the smaller of the
		/// two dimensions.
		/// </remarks>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CornersRadiusConverterPercent,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		DescriptionRes("Desc_Shape_RoundingRadius"),
		Category("Layout")
		]
		public CornersRadius RoundingRadius
		{
			get { return _cornersRadius; }
			set
			{
				// Lifted comparisons on a null corner are false, so unset corners pass. On failure
				// the exception is thrown before assignment, so the previous radii are kept.
				if (value.Default > 100
				    || value.Default < 0
				    || value.TopLeft > 100
				    || value.TopLeft < 0
				    || value.TopRight > 100
				    || value.TopRight < 0
				    || value.BottomLeft > 100
				    || value.BottomLeft < 0
				    || value.BottomRight > 100
				    || value.BottomRight < 0)
					throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
				_cornersRadius = value;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Renders the shape. This method is not intended to be invoked from an application's code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawContent(Graphics g, Rectangle rect)
		{
			// Half the line weight is converted from points to pixels at the vertical DPI and
			// clamped to at least 1. For example, weight 1 at 96 DPI gives 0.5 / 72 * 96 = 0.67,
			// which truncates to 0 and is raised to 1; weight 6 gives 4.
			var PenWidth = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
			// Fills only when there is something visible to fill, either a non-transparent color
			// or a non-None background style.
			if (BackColor != Color.Transparent || BackgroundStyle != BackgroundStyle.None)
			{
				// The brush is built from the style, hatch pattern, gradient direction and both
				// colors, fitted to rect, and is disposed once the fill is done.
				var brush = g.CreateBrush(BackgroundStyle, BackgroundPattern, GradientStyle, rect, BackColor, BackColor2);
				switch (m_shape)
				{
					case ShapeType.Rectangle:
						g.FillRectangle(brush, rect);
						break;
					case ShapeType.RoundRect:
						// Radii are converted from inches to whole pixels using the horizontal DPI
						// for every corner. The argument order here is TL, TR, BR, BL.
						g.FillRound(rect, brush, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX),
							InchsToPixels(RectRadiusBL, g.DpiX));
						break;
					case ShapeType.Ellipse:
						g.FillEllipse(brush, rect);
						break;
				}
				brush.Dispose();
			}
			// The outline is drawn after the fill so it sits on top. The line style's integer
			// value is passed to the double-line helpers, which receive every non-None style, not
			// only Double.
			if (m_lineStyle != LineStyle.None)
			{
				using (var pen = new Pen(LineColor, PenWidth))
				{
					switch (m_shape)
					{
						case ShapeType.Rectangle:
							// A plain rectangle is drawn as a round rectangle with all radii zero,
							// so all styles share one outline path.
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, 0, 0, 0, 0);
							break;
						case ShapeType.RoundRect:
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX),
								InchsToPixels(RectRadiusBL, g.DpiX));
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
		/// Truncates toward zero, and null counts as 0. For example, 0.025 in at 96 DPI gives 2.4,
		/// which becomes 2 px.
		/// </summary>
		private static int InchsToPixels(float? inchs, float dpi) => (int)(inchs.GetValueOrDefault() * dpi);

		/// <summary>
		/// Points are 1/72 inch, so 18 pt at 96 DPI gives 18 / 72 * 96 = 24 px.
		/// </summary>
		private static int PointsToPixels(float? points, float dpi) => (int)(points.GetValueOrDefault() / 72 * dpi);

		#endregion Methods

		#region IControlInternal Members

		/// <summary>
		/// See <see cref="IControlInternal"/>
		/// </summary>
		protected override ControlType ControlType
		{
			get { return ControlType.Shape; }
		}

		/// <summary>
		/// Builds the control's rectangle in page coordinates by offsetting its location by
		/// pageOffset; both branches below draw into these bounds.
		/// </summary>
		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			var bounds = new Drawing.RectangleF(m_location, m_size);
			bounds.Offset(pageOffset);

			// Vector path: the canvas takes its colors and pen from the shape's properties. The
			// pen width is cast to short, so a fractional weight such as 1.5 is truncated to 1.
			if (BackgroundStyle == BackgroundStyle.None)
			{
				page.BackColor = BackColor;
				page.ForeColor = LineColor;
				page.PenStyle = (PenStyles)(byte)LineStyle;
				page.PenWidth = (short)m_lineWeight;

				switch (m_shape)
				{
					case ShapeType.Rectangle:

						if (LineStyle == LineStyle.Double)
						{
							// A double-line rectangle uses the round-rectangle routine with all
							// radii zero.
							page.DrawRoundRectDoubleLine(bounds.Left, bounds.Top, bounds.Width, bounds.Height, 0, 0, 0, 0, Precision);
						}
						else
						{
							// adjust the position for a single pixel line
							var PenWidth = m_lineWeight / 72f / 2f;
							// Insets by half of the pen width, where that width is half the weight
							// in inches. For example, weight 1 gives 1 / 72 / 2 ≈ 0.0069 in, so
							// each side moves in by about 0.0035 in.
							bounds.Inflate(-PenWidth / 2f, -PenWidth / 2f);
							page.DrawRect(bounds);
						}
						break;

					case ShapeType.RoundRect:

						if (LineStyle == LineStyle.Double)
						{
							// Radii are doubled for the canvas, and the corner order here is TL,
							// TR, BL, BR, unlike DrawContent's TL, TR, BR, BL. Keep this order if
							// the canvas calls change.
							page.DrawRoundRectDoubleLine(bounds.Left, bounds.Top, bounds.Width, bounds.Height, this.RectRadiusTL * 2, this.RectRadiusTR * 2, this.RectRadiusBL * 2, this.RectRadiusBR * 2, Precision);
						}
						else
						{
							page.DrawRoundRect(bounds.Left, bounds.Top, bounds.Width, bounds.Height, this.RectRadiusTL * 2, this.RectRadiusTR * 2, this.RectRadiusBL * 2, this.RectRadiusBR * 2, Precision);
						}
						break;

					case ShapeType.Ellipse:

						if (LineStyle == LineStyle.Double)
						{
							page.DrawEllipseDoubleLine(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
						}
						else
						{
							page.DrawEllipse(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
						}
						break;
				}
			}
			else
			{
				// Raster path: the bitmap size is the bounds in inches times the device DPI,
				// rounded up. For example, a 1 x 0.5 in shape at 96 DPI gives a 96 x 48 bitmap.
				var extents = new Rectangle(0, 0, (int) Math.Ceiling(bounds.Width * DeviceInfo.DpiX), (int) Math.Ceiling(bounds.Height * DeviceInfo.DpiY));
				var bmp = new Bitmap(extents.Width, extents.Height);
				using (var g = Graphics.FromImage(bmp))
				{
					// The line width is computed the same way as in DrawContent, using the bitmap
					// graphics' DPI, so the inset below matches the pen DrawContent will use.
					double lineWidth = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
					int bitmapDelta;
					// Shrinks the drawing rectangle so a stroke centered on its edge stays inside
					// the bitmap. Double lines inset by round(width / 3), at least 1 (width 6
					// gives 2). Other styles with width 2 or less inset by the width itself; wider
					// lines inset by round(width / 2), at least 2 (width 8 gives 4).
					if (LineStyle == LineStyle.Double)
						bitmapDelta = Math.Max(1, (int) Math.Round(lineWidth / 3));
					else
						bitmapDelta = lineWidth > 2 ? Math.Max(2, (int) Math.Round(lineWidth / 2)) : (int) lineWidth;
					extents.Inflate(-bitmapDelta, -bitmapDelta);
					this.DrawContent(g, extents);
				}
				// Places the rasterized shape at the page bounds computed above.
				page.DrawImage(bmp, true, bounds);
			}
		}

		#endregion IControlInternal Members

		#endregion Shared

		#region Designer

		#region Fields

		/// <summary>
		/// These initial values are the same defaults that ReadXml and QuickLoad restore when a
		/// value is absent, except for the back color, which ReadXml derives from BackStyle.
		/// </summary>
		private Color m_lineColor = Color.Black;
		private Color _backColor = Color.Transparent;
		private Color _backColor2 = Color.Black;
		private GradientStyle _gradientStyle = GradientStyle.Vertical;
		private Drawing2D.HatchStyle _hatchStyle = Drawing2D.HatchStyle.DottedGrid;
		private LineStyle m_lineStyle = LineStyle.Solid;
		private float m_lineWeight = 1;
		private ShapeType m_shape;
		/// <summary>
		/// Corner overrides start as null, so every corner follows Default, which is 10 percent.
		/// </summary>
		private CornersRadius _cornersRadius = new CornersRadius {Default = 10};

		/// <summary>
		/// Identifies which properties have been explicitly written to the stream.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			/// <summary>
			/// Each set bit in the saved flags word means one value follows in the stream, in the
			/// order of these bits. These bits start at 0x10.
			/// </summary>
			LINECOLOR = 0x00000010,
			LINESTYLE = 0x00000020,
			LINEWEIGHT = 0x00000040,
			BACKCOLOR = 0x00000080,
			SHAPE = 0x00000100,
			ROUNDINGRADIUS = 0x00000200,
			ROUNDINGRADIUSTOPLEFT = 0x00000400,
			ROUNDINGRADIUSTOPRIGHT = 0x00000800,
			ROUNDINGRADIUSBOTTOMRIGHT = 0x00001000,
			ROUNDINGRADIUSBOTTOMLEFT = 0x00002000,
		}

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets or sets the color of the shape's interior.
		/// </summary>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(typeof(Color), "Transparent"),
		DescriptionRes("Desc_Shape_BackColor"),
		Category("Appearance")
		]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Gets or sets the second color used for the gradient or hatch background
		/// style.
		/// </summary>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(typeof(Color),"Black"),
		DescriptionRes("Desc_Shape_BackColor"),
		Category("Appearance")
		]
		public Color BackColor2
		{
			get { return _backColor2; }
			set { _backColor2 = value; }
		}

		/// <summary>
		/// Gets or sets a value that specifies how to fill the shape's
		/// background. Use one of the members of the BackgroundStyle enumeration to
		/// specify no fill, a solid color, a color gradient, or a hatch pattern.
		/// </summary>
		[
		DefaultValue(typeof(BackgroundStyle),"Solid"),
		DescriptionRes("Desc_Shape_BackStyle"),
		Category("Appearance"),
		NotifyParentProperty(true),
		RefreshProperties(RefreshProperties.All)
		]
		public BackgroundStyle BackgroundStyle
		{
			get { return _backgroundStyle; }
			set { _backgroundStyle = value; }
		}

		/// <summary>
		/// Gets or sets the style of the gradient fill when BackgroundStyle is a type of gradient.
		/// </summary>
		[
		DefaultValue(typeof(GradientStyle),"Vertical"),
		DescriptionRes("Desc_Shape_GradientStyle"),
		Category("Appearance"),
		Editor("GrapeCity.QuaveRen.Chart.Win.Editors.GradientEditor, GrapeCity.QuaveRen.Chart.Win", typeof(System.Drawing.Design.UITypeEditor))
		]
		public GradientStyle GradientStyle
		{
			get { return _gradientStyle; }
			set { _gradientStyle = value; }
		}

		/// <summary>
		/// Gets or sets the hatch pattern of the background fill when BackgroundStyle is a hatch pattern.
		/// </summary>
		[
		DefaultValue(typeof(Drawing2D.HatchStyle),"DottedGrid"),
		DescriptionRes("Desc_Shape_BackgroundPattern"),
		Category("Appearance"),
		Editor("GrapeCity.QuaveRen.Chart.Win.Editors.PatternEditor, GrapeCity.QuaveRen.Chart.Win", typeof(System.Drawing.Design.UITypeEditor))
		]
		public Drawing2D.HatchStyle BackgroundPattern
		{
			get { return _hatchStyle; }
			set { _hatchStyle = value; }
		}

		/// <summary>
		/// Specifies or indicates the style used to draw the line.
		/// </summary>
		[
		DefaultValue(typeof(LineStyle), "Solid"),
		DescriptionRes("Desc_Shape_LineStyle"),
		Category("Appearance")
		]
		public LineStyle LineStyle
		{
			get { return m_lineStyle; }
			set { m_lineStyle = value; }
		}

		/// <summary>
		/// Gets or sets the color of the shape's border.
		/// </summary>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(typeof(Color), "Black"),
		DescriptionRes("Desc_Shape_LineColor"),
		Category("Appearance")
		]
		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		/// <summary>
		/// Indicates or specifies the weight of the line in points. This value cannot be set as negative. A value of 0 displays a 1-pixel wide line on the screen regardless of the zoom setting.
		/// </summary>
		[
		DefaultValue(1.0f),
		DescriptionRes("Desc_Shape_LineWeight"),
		Category("Appearance")
		]
		public float LineWeight
		{
			get { return m_lineWeight; }
			set { m_lineWeight = value; }
		}

		/// <summary>
		/// Gets or sets the style of the shape.
		/// </summary>
		[
		DefaultValue(typeof(ShapeType), "Rectangle"),
		DescriptionRes("Desc_Shape_Style"),
		Category("Appearance")
		]
		public ShapeType Style
		{
			get { return m_shape; }
			set { m_shape = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// See <see cref="IQuickSave"/>
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The type tag is written before the base attributes. If the base reports failure, no
			// shape-specific attribute is written and false is returned.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Shape");
			if (!base.WriteXml(controlNode))
				return false;

			// Each attribute is written only when it differs from the value ReadXml assumes when
			// the attribute is missing; here the assumed back color is White.
			if (BackColor != Color.White)
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(BackColor));
			if (BackColor2 != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "BackColor2", ARUtils.ColorToRGBInt(BackColor2));
			if (BackgroundStyle != BackgroundStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundStyle", (int)BackgroundStyle);
			if (GradientStyle != GradientStyle.Vertical)
				ARUtils.WriteI4Attr(controlNode, "GradientStyle", (int)GradientStyle);
			if (BackgroundPattern != Drawing2D.HatchStyle.DottedGrid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundPattern", (int)BackgroundPattern);
			// BackStyle 1 marks a real back color. ReadXml makes the color Transparent when
			// BackStyle is missing or not 1, which is how a transparent back color round-trips.
			if (_backColor != Color.Transparent && _backColor != Color.Empty) ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
			if (m_lineColor != Color.Black) ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(m_lineColor));
			if (m_lineStyle != LineStyle.Solid) ARUtils.WriteI4Attr(controlNode, "LineStyle", (int) m_lineStyle);
			if (m_lineWeight != 1) ARUtils.WriteSingleAttr(controlNode, "LineWeight", m_lineWeight);
			if (m_shape != ShapeType.Rectangle) ARUtils.WriteI4Attr(controlNode, "Shape", (int) m_shape);

			// The default radius is written only when positive. ReadXml reads a missing value as
			// 0, so a radius of 0 round-trips as an absent attribute.
			if(_cornersRadius.Default != null && _cornersRadius.Default > 0)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadius", _cornersRadius.Default.Value);

			// Corner overrides are written whenever set, even at 0, because null, not 0, is what
			// makes a corner fall back to Default.
			if(_cornersRadius.TopLeft.HasValue)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTL", (float)_cornersRadius.TopLeft.Value);

			if(_cornersRadius.TopRight.HasValue)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTR", (float)_cornersRadius.TopRight.Value);

			if(_cornersRadius.BottomRight.HasValue)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBR", (float)_cornersRadius.BottomRight.Value);

			if(_cornersRadius.BottomLeft.HasValue)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBL", (float)_cornersRadius.BottomLeft.Value);

			return true;
		}

		/// <summary>
		/// See <see cref="IQuickSave"/>
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			// The change notification is raised even when the base read fails.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// nTmp is reused for every integer read. Each field is reset to its default first, so
			// a missing attribute leaves the default in place.
			int nTmp = 0;
			_backColor = Color.White;
			if (XmlNames.ReadInt32(controlNode, "BackColor", ref nTmp))
				_backColor = ARUtils.RGBIntToColor(nTmp);
			BackColor2 = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "BackColor2", ref nTmp))
				BackColor2 = ARUtils.RGBIntToColor(nTmp);
			BackgroundStyle = BackgroundStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundStyle", ref nTmp))
				BackgroundStyle = (BackgroundStyle)nTmp;
			GradientStyle = GradientStyle.Vertical;
			if (XmlNames.ReadInt32(controlNode, "GradientStyle", ref nTmp))
				GradientStyle = (GradientStyle)nTmp;
			BackgroundPattern = Drawing2D.HatchStyle.DottedGrid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundPattern", ref nTmp))
				BackgroundPattern = (Drawing2D.HatchStyle)nTmp;
			// A missing BackStyle, or any value other than 1, overrides whatever BackColor was
			// read with Transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref nTmp))
			{
				if (nTmp != 1) _backColor = Color.Transparent;
			}
			else
			{
				_backColor = Color.Transparent;
			}
			m_lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref nTmp))
				m_lineColor = ARUtils.RGBIntToColor(nTmp);
			m_lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref nTmp))
				m_lineStyle = (LineStyle) nTmp;
			m_lineWeight = 1;
			// The weight is reset to 1 first because the result of this read is not checked.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref m_lineWeight);
			m_shape = ShapeType.Rectangle;
			if (XmlNames.ReadInt32(controlNode, "Shape", ref nTmp))
				m_shape = (ShapeType) nTmp;

			float result = 0f,
				resultTL = 0f,
				resultTR = 0f,
				resultBR = 0f,
				resultBL = 0f;

			// Assigned to the field directly, so values in the XML skip the 0–100 check in the
			// RoundingRadius setter. A missing default becomes 0, and missing corners become null.
			_cornersRadius = new CornersRadius()
			{
				Default = XmlNames.ReadSingle(controlNode, "RoundingRadius", ref result) ? result : 0,
				TopLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusTL", ref resultTL) ? resultTL : (float?)null,
				TopRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusTR", ref resultTR) ? resultTR : (float?)null,
				BottomRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusBR", ref resultBR) ? resultBR : (float?)null,
				BottomLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusBL", ref resultBL) ? resultBL : (float?)null
			};

			RaiseOnComponentChanged();
			return true;
		}
		/// <summary>
		/// See <see cref="IQuickSave"/>
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			// The base data comes first, then one flags word, then only the flagged values in bit
			// order. QuickLoad reads them back in exactly this sequence.
			base.QuickSave(binWriter);
			UInt32 flags = 0;
			if (m_lineColor != Color.Black) flags |= (uint) QuickSaveFlags.LINECOLOR;
			if (m_lineStyle != LineStyle.Solid) flags |= (uint) QuickSaveFlags.LINESTYLE;
			if (m_lineWeight != 1) flags |= (uint) QuickSaveFlags.LINEWEIGHT;
			if (_backColor != Color.Transparent) flags |= (uint) QuickSaveFlags.BACKCOLOR;
			if (m_shape != ShapeType.Rectangle) flags |= (uint) QuickSaveFlags.SHAPE;
			// The default radius is written unless it equals 0.1. A null default passes this test
			// and is written as 0, so it reloads as 0 rather than null.
			if (_cornersRadius.Default != 0.1f)
				flags |= (uint) QuickSaveFlags.ROUNDINGRADIUS;
			if(_cornersRadius.TopLeft != null)
				flags |= (uint) QuickSaveFlags.ROUNDINGRADIUSTOPLEFT;
			if(_cornersRadius.TopRight != null)
				flags |= (uint) QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT;
			if(_cornersRadius.BottomRight != null)
				flags |= (uint) QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT;
			if(_cornersRadius.BottomLeft != null)
				flags |= (uint) QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT;

			// The flags word must precede the values so QuickLoad knows which reads to perform.
			binWriter.Write(flags);
			if ((flags & (uint) QuickSaveFlags.LINECOLOR) != 0)
				binWriter.Write(m_lineColor.ToArgb());
			if ((flags & (uint) QuickSaveFlags.LINESTYLE) != 0)
				binWriter.Write((int) m_lineStyle);
			if ((flags & (uint) QuickSaveFlags.LINEWEIGHT) != 0)
				binWriter.Write(m_lineWeight);
			if ((flags & (uint) QuickSaveFlags.BACKCOLOR) != 0)
				binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint) QuickSaveFlags.SHAPE) != 0)
				binWriter.Write((int) m_shape);
			if ((flags & (uint) QuickSaveFlags.ROUNDINGRADIUS) != 0)
				binWriter.Write(_cornersRadius.Default.GetValueOrDefault());
			if((flags & (uint) QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0)
				binWriter.Write((float) _cornersRadius.TopLeft.Value);
			if((flags & (uint) QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0)
				binWriter.Write((float) _cornersRadius.TopRight.Value);
			if((flags & (uint) QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0)
				binWriter.Write((float) _cornersRadius.BottomRight.Value);
			if((flags & (uint) QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0)
				binWriter.Write((float) _cornersRadius.BottomLeft.Value);
		}

		/// <summary>
		/// See <see cref="IQuickSave"/>
		/// </summary>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			// Each cleared bit restores that field's default instead of reading, which keeps the
			// stream position aligned with what QuickSave wrote.
			var flags = binReader.ReadUInt32();

			if ((flags & (uint) QuickSaveFlags.LINECOLOR) != 0)
				m_lineColor = ReadColor(binReader);
			else
				m_lineColor = Color.Black;
			// These hex literals are the same bits as LINESTYLE, LINEWEIGHT, BACKCOLOR and SHAPE
			// in QuickSaveFlags.
			if ((flags & 0x00000020) != 0)
				m_lineStyle = (LineStyle) binReader.ReadInt32();
			else
				m_lineStyle = LineStyle.Solid;
			if ((flags & 0x00000040) != 0)
				m_lineWeight = binReader.ReadSingle();
			else
				m_lineWeight = 1;
			if ((flags & 0x00000080) != 0)
				_backColor = ReadColor(binReader);
			else
				_backColor = Color.Transparent;
			if ((flags & 0x00000100) != 0)
				m_shape = (ShapeType) binReader.ReadInt32();
			else
				m_shape = ShapeType.Rectangle;


			// Default value = 10 only if not set
			if ((flags & (uint) QuickSaveFlags.ROUNDINGRADIUS) != 0)
				_cornersRadius.Default = binReader.ReadSingle();
			else
				_cornersRadius.Default = 10;

			// A cleared corner bit sets the corner to null, so that corner falls back to Default.
			if((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0)
				_cornersRadius.TopLeft = binReader.ReadSingle();
			else
				_cornersRadius.TopLeft = null;

			if((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0)
				_cornersRadius.TopRight = binReader.ReadSingle();
			else
				_cornersRadius.TopRight = null;

			if((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0)
				_cornersRadius.BottomRight = binReader.ReadSingle();
			else
				_cornersRadius.BottomRight = null;

			if((flags & (uint) QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0)
				_cornersRadius.BottomLeft = binReader.ReadSingle();
			else
				_cornersRadius.BottomLeft = null;
		}

		#region Property handling code

		/// <summary>
		/// Hidden, since data binding does not apply to this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField
		{
			// Passes straight through to the base. The attributes above only hide the property
			// from the property grid, code editors and designer serialization.
			get
			{
				return base.DataField;
			}
			set
			{
				base.DataField = value;
			}
		}

		#endregion

		#endregion Methods

		#endregion Designer
	}
#endregion Shape
}
