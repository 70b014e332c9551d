/*
 * Draws a report control as a filled and outlined rectangle, rounded rectangle or ellipse. Draw
 * paints it straight onto a device rectangle through DrawLocal. Render either records vector
 * primitives on a Page, when BackgroundStyle is Transparent, or rasterises DrawLocal's output into
 * a bitmap and places that image instead. Corner radii are held as percentages in a CornersRadius
 * and become inches in the RectRadius properties, then pixels in InchsToPixels. WriteXml/ReadXml
 * and QuickSave/QuickLoad persist the settings, each writing only values that differ from that
 * format's default and resetting absent ones to it on read.
 */
using System.Drawing.Design;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using Size = System.Drawing.Size;
using GrapeCity.QuaveRen.Drawing.GdiPlus;
using GrapeCity.QuaveRen.Export.Word.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout.Display;
using GrapeCity.QuaveRen.Rendering.Ximage;
using GrapeCity.QuaveRen.SectionReportModel.ShapeModel;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// The DefaultSize of 1 by 0.5 matches the size the constructor assigns to m_size.
    /// </summary>
    [DefaultProperty("Style"), DefaultSize(1, 0.5f), ToolboxBitmap(typeof (Resources), "Resources.Shape.bmp"), DisplayNameFromResource("ShapeDisplayName")]
    [TypeConverter(typeof (ShapeConverter))]
	[ToolboxItem(false)]
    [DescriptionRes("Desc_Shape")]
	public sealed class Shape : ARControl, IControlInternal
	{
		#region Member variables

		/// <summary>
		/// Passed as the last argument of the Page rounded-rectangle and double-line rectangle
		/// calls in Render.
		/// </summary>
		private const float Precision = 0.01f;
		/// <summary>
		/// Percentages from 0 to 100; a null per-corner value falls back to Default, so a new shape
		/// rounds every corner by 10 percent.
		/// </summary>
		private CornersRadius _cornersRadius = new CornersRadius { Default = 10, };
		/// <summary>
		/// Render branches on whether this is Transparent, choosing vector output over a bitmap.
		/// </summary>
		private BackgroundStyle _backgroundStyle;
		/// <summary>
		/// DrawLocal fills the shape if this colour is not Transparent or BackgroundStyle is not
		/// Transparent.
		/// </summary>
		private Color _backColor = Color.Transparent;
		private Color _backColor2 = Color.Black;
		private GradientStyle _gradientStyle = GradientStyle.Vertical;
		private HatchStyle _hatchStyle = HatchStyle.DottedGrid;
		private LineStyle m_lineStyle = LineStyle.Solid;
		private Color m_lineColor = Color.Black;
		/// <summary>
		/// In points; PointsToPixels divides by 72 before scaling by dpi.
		/// </summary>
		private float m_lineWeight = 1;
		/// <summary>
		/// Exposed as Style; values other than Rectangle, RoundRect and Ellipse match no switch
		/// case, so nothing is filled or outlined for them.
		/// </summary>
		private ShapeType m_shape;

		#endregion

		#region Constructor

		/// <summary>
		/// Sets the same 1 by 0.5 size that the DefaultSize attribute declares.
		/// </summary>
		public Shape()
		{
			m_size = new SizeF(1, 0.5f);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The radius is a percentage of half the shorter side. For Width 1, Height 0.5 and Default
		/// 10: 0.5 / 200 * 10 = 0.025. A corner value overrides Default, and if both are null the
		/// radius is 0.
		/// </summary>
		private float RectRadiusTL => Math.Min(Height, Width) / 200 * (_cornersRadius.TopLeft ?? _cornersRadius.Default ?? 0);
		private float RectRadiusTR => Math.Min(Height, Width) / 200 * (_cornersRadius.TopRight ?? _cornersRadius.Default ?? 0);
		private float RectRadiusBR => Math.Min(Height, Width) / 200 * (_cornersRadius.BottomRight ?? _cornersRadius.Default ?? 0);
		private float RectRadiusBL => Math.Min(Height, Width) / 200 * (_cornersRadius.BottomLeft ?? _cornersRadius.Default ?? 0);

		[Category("Layout"), DescriptionRes("Desc_Shape_RoundingRadius"), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CornersRadiusConverterPercent,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public CornersRadius RoundingRadius
		{
			get => _cornersRadius;
			set
			{

				// Each of the five values must lie in 0..100. A null value passes, because lifted
				// comparisons with null are false. The throw happens before assignment, so the
				// previous radii stay in place.
				if (value.Default > 100 ||
					value.Default < 0 ||
					value.TopLeft > 100 ||
					value.TopLeft < 0 ||
					value.TopRight > 100 ||
					value.TopRight < 0 ||
					value.BottomLeft > 100 ||
					value.BottomLeft < 0 ||
					value.BottomRight > 100 ||
					value.BottomRight < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(RoundingRadius), value, Resources.RoundingRadiusException);
				}
				_cornersRadius = value;
			}
		}

		#endregion

		#region IControlInternal members

		/// <summary>
		/// Shifts the control's own rectangle by the caller's offset and lets the site map it to
		/// device pixels before painting.
		/// </summary>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			RectangleF rG = new RectangleF(m_location, m_size);
			rG.Offset(offsetP);
			DrawLocal(cache.Graphics, controlSite.ToDevice(rG));
		}

		/// <summary>
		/// Fills first and outlines second, so the outline lies on top of the fill. The pen width
		/// is half of LineWeight in pixels, at least 1. For example, 1 pt at 96 dpi gives 0.5 / 72
		/// * 96 = 0.67, truncated to 0 and raised to 1, while 6 pt gives 4.
		/// </summary>
		private void DrawLocal(Graphics g, Rectangle rect)
		{
			int lineW = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
			if (BackColor != Color.Transparent || BackgroundStyle != BackgroundStyle.Transparent)
			{
				// The brush combines style, hatch pattern, gradient direction and both colours for
				// this rectangle. It is created on each call and disposed after the fill.
				Brush b = g.CreateBrush(BackgroundStyle, BackgroundPattern, GradientStyle, rect, BackColor, BackColor2);
				switch (m_shape)
				{
					case ShapeType.Rectangle:
						g.FillRectangle(b, rect);
						break;

					case ShapeType.RoundRect:
						// Radii are converted with the horizontal dpi and passed in TL, TR, BR, BL
						// order.
						g.FillRound(rect, b, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX),
							InchsToPixels(RectRadiusBR, g.DpiX), InchsToPixels(RectRadiusBL, g.DpiX));
						break;

					case ShapeType.Ellipse:
						g.FillEllipse(b, rect);
						break;
				}
				b.Dispose();
			}
			// LineStyle None skips the outline. Other styles are passed as int to the double-line
			// helpers, which receive the style along with the pen.
			if (m_lineStyle != LineStyle.None)
			{
				using (Pen pen = new Pen(LineColor, lineW))
				{
					switch (m_shape)
					{
						case ShapeType.Rectangle:
							// A rectangle is drawn as a rounded one with all radii 0, so one
							// helper covers single and double lines.
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, 0, 0, 0, 0);
							break;

						case ShapeType.RoundRect:
							g.DrawRoundWithDoubleLine(rect, pen, (int)LineStyle, InchsToPixels(RectRadiusTL, g.DpiX), InchsToPixels(RectRadiusTR, g.DpiX),
								InchsToPixels(RectRadiusBR, g.DpiX), InchsToPixels(RectRadiusBL, g.DpiX));
							break;

						case ShapeType.Ellipse:
							g.DrawEllipseDoubleLine(rect, pen, (int)LineStyle);
							break;
					}
				}
			}
		}
		#endregion

		#region IControlInternal conversions

		/// <summary>
		/// A null value counts as 0, and the result is truncated toward zero: 0.025 in at 96 dpi
		/// gives 2.4, which becomes 2.
		/// </summary>
		private static int InchsToPixels(float? inchs, float dpi)
		{
			return (int)((inchs ?? 0) * dpi);
		}

		/// <summary>
		/// Truncates like InchsToPixels; at 96 dpi, 6 pt gives 6 / 72 * 96 = 8.
		/// </summary>
		private static int PointsToPixels(float? points, float dpi)
		{
			return (int)((points ?? 0) / 72f * dpi);
		}

		#endregion

		#region Rendering

		/// <summary>
		/// The rectangle is in page inches. A transparent background is emitted as vector shapes;
		/// any other background is drawn at cache dpi into a bitmap that is then placed on the
		/// page.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF rG = new RectangleF(m_location, m_size);
			rG.Offset(pageOffset);

			// The page's colours and pen are set before the draw calls, which use that page state.
			if (BackgroundStyle == BackgroundStyle.Transparent)
			{
				page.ControlInfoBegin(ControlType.Shape, Name, rG);

				page.BackColor = BackColor;
				page.ForeColor = LineColor;
				// LineStyle is cast through byte to PenStyles, and the width is truncated to
				// short, so a 0.5 pt weight becomes 0.
				page.PenStyle = (PenStyles)(byte)LineStyle;
				page.PenWidth = (short)m_lineWeight;


				switch (m_shape)
				{
					case ShapeType.Rectangle:
						// Double lines use the rounded double-line call with zero radii rather
						// than DrawRect.
						if (LineStyle == LineStyle.Double)
							page.DrawRoundRectDoubleLine(rG.Left, rG.Top, rG.Width, rG.Height,
												 0, 0, 0, 0, Precision);
						else
						{
							//Shape's borderRect is calculated without pen width.
							//But as DrawRect works with pen width and treat a point of rectangle as the center of a pen,
							//borderRect is inflated on half of pen width.
							float penWidthInInches = m_lineWeight / 72 / 2;
							// With LineWeight 2: 2 / 72 / 2 = 0.0139 in, and each side moves in by
							// half of that, 0.0069 in.
							rG.Inflate(-penWidthInInches / 2, -penWidthInInches / 2);

							page.DrawRect(rG);
						}
						break;

					case ShapeType.RoundRect:
						// Radii are doubled and passed in TL, TR, BL, BR order, unlike DrawLocal's
						// TL, TR, BR, BL. Keep each call's own order when editing.
						if (LineStyle == LineStyle.Double)
							page.DrawRoundRectDoubleLine(rG.Left, rG.Top, rG.Width, rG.Height,
								RectRadiusTL * 2, RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2, Precision);
						else
							page.DrawRoundRect(rG.Left, rG.Top, rG.Width, rG.Height,
								RectRadiusTL * 2, RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2, Precision);
						break;

					case ShapeType.Ellipse:
						if (LineStyle == LineStyle.Double)
							page.DrawEllipseDoubleLine(rG.Left, rG.Top, rG.Width, rG.Height);
						else
							page.DrawEllipse(rG.Left, rG.Top, rG.Width, rG.Height);
						break;
				}
				// Returning here keeps the vector path from also falling into the bitmap path
				// below.
				return;
			}

			// The rasterised shape is recorded as a Picture control, not as a Shape.
			page.ControlInfoBegin(ControlType.Picture, Name, rG);

			// make the rectangle (0,0,physWidth,physHeight)
			Rectangle rBitmap = new Rectangle(0, 0, (int)Math.Ceiling(rG.Width * cache.DpiX), (int)Math.Ceiling(rG.Height * cache.DpiY));
			// Pixel size is rounded up from inches times dpi, so a 1 by 0.5 in shape at 96 dpi
			// gives a 96 by 48 bitmap.
			Bitmap bmp = new Bitmap(rBitmap.Width, rBitmap.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				//Shape's borderRect is calculated without pen width.
				//But as the shape is drawn with pen width and treats a point of rectangle as the center of a pen,
				//borderRect is inflated on d.
				double widthInPix = Math.Max(1, PointsToPixels(LineWeight / 2, g.DpiY));
				// For double lines, a width of 4 gives round(1.33) = 1 and 9 gives 3. Single
				// widths of 1 or 2 keep d equal to the width. Wider lines use half the width, at
				// least 2, and Math.Round rounds halves to even: 3 and 5 both give 2, and 6 gives
				// 3.
				int d;
				if (LineStyle == LineStyle.Double)
				{
					d = Math.Max(1, (int)Math.Round(widthInPix / 3));
				}
				else if (widthInPix <= 2)
				{
					d = (int)widthInPix;
				}
				else
				{
					d = Math.Max(2, (int)Math.Round(widthInPix / 2));
				}
				// Shrinking the drawing rectangle by d keeps the outline from being clipped at the
				// bitmap's edges.
				rBitmap.Inflate(-d, -d);
				DrawLocal(g, rBitmap);
			}
			// The bitmap is drawn into rG, so it scales back to the control's page rectangle.
			page.DrawImage(bmp, true, rG);
        }

		#endregion

		#region Design properties

		/// <summary>
		/// Defaults to Transparent here, while WriteXml and ReadXml treat White as the default and
		/// carry transparency through the BackStyle attribute.
		/// </summary>
		[DescriptionRes("Desc_Shape_BackColor")]
		[Category("Appearance"), Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)), DefaultValue(typeof(Color), "Transparent")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Second colour handed to CreateBrush together with BackColor.
		/// </summary>
		[DescriptionRes("Desc_Shape_BackColor")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)), DefaultValue(typeof(Color), "Black")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Category("Appearance")]
		public Color BackColor2
		{
			get { return _backColor2; }
			set { _backColor2 = value; }
		}


		/// <summary>
		/// Transparent sends Render down the vector path; any other value makes it rasterise the
		/// shape.
		/// </summary>
		[DescriptionRes("Desc_Shape_BackStyle")]
		[Category("Appearance"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(BackgroundStyle), "Solid"), NotifyParentProperty(true)]
		public BackgroundStyle BackgroundStyle
		{
			get { return _backgroundStyle; }
			set { _backgroundStyle = value; }
		}

		[Editor(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop.GradientEditor), typeof(UITypeEditor))]
		[Category("Appearance"), DefaultValue(typeof(GradientStyle), "Vertical"), 
		DescriptionRes("Desc_Shape_GradientStyle")]
		public GradientStyle GradientStyle
		{
			get { return _gradientStyle; }
			set { _gradientStyle = value; }
		}


		/// <summary>
		/// Hatch pattern passed to CreateBrush.
		/// </summary>
		[Editor(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop.PatternEditor), typeof(UITypeEditor))]
		[DefaultValue(typeof(HatchStyle), "DottedGrid"), DescriptionRes("Desc_Shape_BackgroundPattern"), Category("Appearance")]
		public HatchStyle BackgroundPattern
		{
			get { return _hatchStyle; }
			set { _hatchStyle = value; }
		}

		[DescriptionRes("Desc_Shape_LineStyle"), Category("Appearance"), DefaultValue(typeof(LineStyle), "Solid")]
		public LineStyle LineStyle
		{
			get { return m_lineStyle; }
			set { m_lineStyle = value; }
		}

		[DescriptionRes("Desc_Shape_LineColor")]
		[Category("Appearance"), DefaultValue(typeof(Color), "Black"), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		/// <summary>
		/// In points; DrawLocal and Render use it without checking its range.
		/// </summary>
		[DescriptionRes("Desc_Shape_LineWeight"), Category("Appearance"), DefaultValue(1f)]
		public float LineWeight
		{
			get { return m_lineWeight; }
			set { m_lineWeight = value; }
		}

		/// <summary>
		/// Gets or sets the shape of the control.
		/// </summary>
		[Category("Appearance"), DescriptionRes("Desc_Shape_Style"), DefaultValue(typeof(ShapeType), "Rectangle")]
		public ShapeType Style
		{
			get { return m_shape; }
			set { m_shape = value; }
		}

		#endregion

		#region Layout and data

		/// <summary>
		/// The Type attribute is written before the base data, and a base failure stops the write.
		/// BackStyle 1 marks a back colour that is neither Transparent nor Empty; ReadXml clears
		/// the colour when that flag is missing.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Shape");
			if (!base.WriteXml(controlNode))
				return false;

			if (BackColor != Color.White)
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(BackColor));
			if (BackColor2 != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "BackColor2", ARUtils.ColorToRGBInt(BackColor2));
			if (BackgroundStyle != BackgroundStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundStyle", (int)BackgroundStyle);
			if (GradientStyle != GradientStyle.Vertical)
				ARUtils.WriteI4Attr(controlNode, "GradientStyle", (int)GradientStyle);
			if (BackgroundPattern != HatchStyle.DottedGrid)
				ARUtils.WriteI4Attr(controlNode, "BackgroundPattern", (int)BackgroundPattern);
			if ((_backColor != Color.Transparent) && (_backColor != Color.Empty))
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
			if (m_lineColor != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(m_lineColor));
			if (m_lineStyle != LineStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)m_lineStyle);
			if (m_lineWeight != 1f)
				ARUtils.WriteSingleAttr(controlNode, "LineWeight", m_lineWeight);
			if (m_shape != ShapeType.Rectangle)
				ARUtils.WriteI4Attr(controlNode, "Shape", (int)m_shape);
			// Default is written only when above 0; ReadXml uses 0 when the attribute is absent,
			// so both sides agree.
			if(_cornersRadius.Default != null && _cornersRadius.Default > 0)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadius", _cornersRadius.Default.Value);
			// Per-corner radii are written only when set, and ReadXml leaves absent ones null.
			if(_cornersRadius.TopLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTL", (float)_cornersRadius.TopLeft.Value);
			if(_cornersRadius.TopRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTR", (float)_cornersRadius.TopRight.Value);
			if(_cornersRadius.BottomRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBR", (float)_cornersRadius.BottomRight.Value);
			if(_cornersRadius.BottomLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBL", (float)_cornersRadius.BottomLeft.Value);

			return true;
		}


		protected override bool ReadXml(XmlNode controlNode)
		{
			// When the base read fails, the change event still fires, and no Shape field has been
			// touched.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Reused for every integer attribute; each ReadInt32 result says whether that
			// attribute was present.
			int value = 0;

			// Every field is reset before its optional read, so values from the previous state
			// never survive a load.
			_backColor = Color.White;
			if (XmlNames.ReadInt32(controlNode, "BackColor", ref value))
				_backColor = ARUtils.RGBIntToColor(value);
			BackColor2 = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "BackColor2", ref value))
				BackColor2 = ARUtils.RGBIntToColor(value);
			BackgroundStyle = BackgroundStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundStyle", ref value))
				BackgroundStyle = (BackgroundStyle)value;
			GradientStyle = GradientStyle.Vertical;
			if (XmlNames.ReadInt32(controlNode, "GradientStyle", ref value))
				GradientStyle = (GradientStyle)value;
			BackgroundPattern = HatchStyle.DottedGrid;
			if (XmlNames.ReadInt32(controlNode, "BackgroundPattern", ref value))
				BackgroundPattern = (HatchStyle)value;

			// A missing BackStyle, or any value other than 1, makes the back colour Transparent
			// even if BackColor was read. For example, red with no BackStyle loads as Transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref value))
			{
				if (value != 1)
					_backColor = Color.Transparent;
			}
			else
				_backColor = Color.Transparent;

			m_lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref value))
				m_lineColor = ARUtils.RGBIntToColor(value);
			m_lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref value))
				m_lineStyle = (LineStyle)value;
			m_lineWeight = 1;
			// The field is preset to 1 and then passed by ref to the reader.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref m_lineWeight);
			m_shape = ShapeType.Rectangle;
			if (XmlNames.ReadInt32(controlNode, "Shape", ref value))
				m_shape = (ShapeType)value;
			float result1 = 0;
			float result2 = 0;
			float result3 = 0;
			float result4 = 0;
			float result5 = 0;
			// Replaces the whole radius object. Default becomes 0 here, not 10, when the attribute
			// is missing, and absent corners are null.
			_cornersRadius = new CornersRadius()
			{
				Default = XmlNames.ReadSingle(controlNode, "RoundingRadius", ref result1) ? result1 : 0,
				TopLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusTL", ref result2) ? result2 : (float?)null,
				TopRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusTR", ref result3) ? result3 : (float?)null,
				BottomRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusBR", ref result4) ? result4 : (float?)null,
				BottomLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusBL", ref result5) ? result5 : (float?)null
			};

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Each bit marks one value written after the flags word. QuickLoad reads the values in the
		/// same fixed order, so bits and write order must change together.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			LINECOLOR = 0x0010,
			LINESTYLE = 0x0020,
			LINEWEIGHT = 0x0040,
			BACKCOLOR = 0x0080,
			SHAPE = 0x0100,
			ROUNDINGRADIUS = 0x0200,
			ROUNDINGRADIUSTOPLEFT = 0x0400,
			ROUNDINGRADIUSTOPRIGHT = 0x0800,
			ROUNDINGRADIUSBOTTOMRIGHT = 0x1000,
			ROUNDINGRADIUSBOTTOMLEFT = 0x2000,
		};

		/// <summary>
		/// Covers line colour, style and weight, back colour, shape and radii; the other background
		/// settings are not written here.
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			uint flags = 0;
			if (m_lineColor != Color.Black)
				flags |= (uint)QuickSaveFlags.LINECOLOR;
			if (m_lineStyle != LineStyle.Solid)
				flags |= (uint)QuickSaveFlags.LINESTYLE;
			if (m_lineWeight != 1.0f)
				flags |= (uint)QuickSaveFlags.LINEWEIGHT;
			// Unlike WriteXml, which compares with White, the back colour is flagged whenever it
			// is not Transparent.
			if (_backColor != Color.Transparent)
				flags |= (uint)QuickSaveFlags.BACKCOLOR;
			if (m_shape != ShapeType.Rectangle)
				flags |= (uint)QuickSaveFlags.SHAPE;
			// A null Default also differs from 10, so it is flagged and written as 0 through
			// GetValueOrDefault; QuickLoad then restores it as 0.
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
			// The flags word comes right after the base data, which is where QuickLoad expects it.
			binWriter.Write(flags);

			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				binWriter.Write(m_lineColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				binWriter.Write((int)m_lineStyle);
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				binWriter.Write(m_lineWeight);
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.SHAPE) != 0)
				binWriter.Write((int)m_shape);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUS) != 0)
				binWriter.Write(_cornersRadius.Default.GetValueOrDefault());
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0)
				binWriter.Write((float)_cornersRadius.TopLeft);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0)
				binWriter.Write((float)_cornersRadius.TopRight);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0)
				binWriter.Write((float)_cornersRadius.BottomRight);
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0)
				binWriter.Write((float)_cornersRadius.BottomLeft);
		}

		/// <summary>
		/// Must mirror QuickSave exactly: the base data first, then the flags, then each flagged
		/// value in bit order. An unflagged field is reset to the default its missing bit stands
		/// for.
		/// </summary>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			uint flags = binReader.ReadUInt32();

			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				m_lineColor = ReadColor(binReader);
			else
				m_lineColor = Color.Black;
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				m_lineStyle = (LineStyle)binReader.ReadInt32();
			else
				m_lineStyle = LineStyle.Solid;
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				m_lineWeight = binReader.ReadSingle();
			else
				m_lineWeight = 1;
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				this._backColor = ReadColor(binReader);
			else
				_backColor = Color.Transparent;
			if ((flags & (uint)QuickSaveFlags.SHAPE) != 0)
				m_shape = (ShapeType)binReader.ReadInt32();
			else
				m_shape = ShapeType.Rectangle;
			// Properties of the existing _cornersRadius are set directly, so the RoundingRadius
			// range check does not run on loaded values.
			if ((flags & (uint)QuickSaveFlags.ROUNDINGRADIUS) != 0)
				_cornersRadius.Default = binReader.ReadSingle();
			else
				_cornersRadius.Default = 10f;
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
		#endregion

		/// <summary>
		/// Hide DataField.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DataField
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}
	}
}
