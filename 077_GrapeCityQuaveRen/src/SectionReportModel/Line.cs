using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// A single straight line on a section report.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.Line.bmp")]
	[DescriptionRes("Desc_Line")]
	[DisplayNameFromResource("LineDisplayName")]
	[DefaultSize(1f, 0f)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportLineDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[ToolboxItem(false)]
	[DefaultProperty("Name")]
	public sealed class Line : ARControl, IControlInternal
	{

		#region Quick Save
		private enum QuickSaveFlags : uint
		{
			/// <summary>
			/// These bits share one flags word with whatever base.QuickSave writes. They must stay
			/// clear of any bits used there and keep their values so saved layouts still load.
			/// </summary>
			LINECOLOR=0x10,
			LINESTYLE=0x20,
			LINEWEIGHT=0x40
		};
		#endregion

		#region Fields
		/// <summary>
		/// The maximum allowable line weight.
		/// </summary>
		private const float MAX_WEIGHT_VALUE = 99.0F;

		/// <summary>
		/// The minimum allowable line weight.
		/// </summary>
		private const float MIN_WEIGHT_VALUE = 0.0F;

		// these two values are ignorant for any functionality of the Line class but useful while .rdlx serialization to determine the drawing direction of the line
		private int lineDirX; // 1 means the line drawing from right to left, not consider anything when it's 0;
		/// <summary>
		/// Like lineDirX, this is kept in step by UpdateLocSize and read by
		/// InternalLocationChanged.
		/// </summary>
		private int lineDirY; // 1 means the line drawing from bottom to top, not consider anything when it's 0;

		/// <summary>
		/// A value indicating whether the control's position is anchored to the bottom of the section containing the control.
		/// </summary>
		private bool anchorBottom = false;

		/// <summary>
		/// The style of the line.
		/// </summary>
		private LineStyle lineStyle = LineStyle.Solid;

		/// <summary>
		/// The color of the line.
		/// </summary>
		private Color lineColor = Color.Black;

		/// <summary>
		/// The width of the line.
		/// </summary>
		private float lineWeight = 1.0F;

		private float x1;
		private float y1;
		private float x2;
		private float y2;
		#endregion

		/// <summary>
		/// Create a Line and initialize properties.
		/// </summary>
		public Line()
			: base()
		{
			// The default line is horizontal, one unit long, with zero height.
			this.Size = new SizeF(1, 0);
		}

		/// <summary>
		/// This rebuilds the end points from the box whenever it moves. With lineDirX=1 the start
		/// sits on the right, so x1 = X + Width. Example: X=1, Width=2 gives x1=3, x2=1.
		/// </summary>
		internal override void InternalLocationChanged()
		{
			if (lineDirX == 0)
			{
				x1 = m_location.X;
				x2 = m_location.X + m_size.Width;
			}
			else
			{
				x2 = m_location.X;
				x1 = m_location.X + m_size.Width;
			}
			if (lineDirY == 0)
			{
				y1 = m_location.Y;
				y2 = m_location.Y + m_size.Height;
			}
			else
			{
				y2 = m_location.Y;
				y1 = m_location.Y + m_size.Height;
			}
		}

		internal override void InternalSizeChanged()
		{
			// A resize changes where the far end sits, so the end points are rebuilt the same way
			// as for a move.
			this.LocationChanged();
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the appearance of the line.
		/// </summary>
		/// <value>The appearance of the line.</value>
		[Category("Appearance")]
		[DefaultValue(typeof(LineStyle), "Solid")]
		[DescriptionRes("Desc_Line_LineStyle")]
		public LineStyle LineStyle
		{
			get
			{
				return this.lineStyle;
			}
			set
			{
				this.lineStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		/// <value>The  color of the line.</value>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_Line_LineColor")]
		public Color LineColor
		{
			get
			{
				return this.lineColor;
			}
			set
			{
				this.lineColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the line in points.
		/// </summary>
		/// <value>The width of the line in points.</value>
		/// <exception cref="ArgumentException">Thrown if the specified value is less than zero or greater than 99.</exception>
		[Category("Appearance")]
		[DescriptionRes("Desc_Line_LineWeight")]
		public float LineWeight
		{
			get
			{
				return this.lineWeight;
			}
			set
			{
				// Both limits are inclusive, so 0 and 99 are allowed. A rejected value leaves the
				// current weight unchanged.
				if(value > MAX_WEIGHT_VALUE || value < MIN_WEIGHT_VALUE)
				{
					throw new ArgumentException(String.Format(Resources.LineWeightException, value, "LineWeight",
						MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
				}
				if(this.lineWeight != value)
				{
					this.lineWeight = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control's position is anchored to the bottom of the section containing the control.
		/// </summary>
		/// <value>Indicates whether the control's position is anchored to the bottom of the section containing the control.</value>
		[DefaultValue(false)]
		[DescriptionRes("Desc_Line_AnchorBottom")]
		[Category("Appearance")]
		public bool AnchorBottom
		{
			get
			{
				return this.anchorBottom;
			}
			set
			{
				this.anchorBottom = value;
			}
		}
		#endregion

		#region Override Properties and Internal Methods
		/// <summary>
		/// Hide Size properties.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SizeF Size { get => base.Size;
			set => base.Size = value;
		}

		/// <summary>
		/// Hide Location properties.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override PointF Location { get => base.Location;
			set => base.Location = value;
		}

		/// <summary>
		/// Hide DataField property.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField { get => base.DataField;
			set => base.DataField = value;
		}

		/// <summary>
		/// Hide Border property.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Border Border { get => base.Border;
		}

		/// <summary>
		/// Update location and size.
		/// </summary>
		private void UpdateLocSize()
		{
			// Location is always the top-left corner of the box around the two points, and size is
			// always non-negative. Example: x1=3, x2=1 gives location X=1, width 2, lineDirX=1.
			this.m_location = new PointF((x1<x2)?x1:x2,(y1<y2)?y1:y2);
			// The direction flags record which end the start point sits at, so
			// InternalLocationChanged can put x1/y1 back on the right side after a move or resize.
			// A value of 0 also covers equal coordinates.
			lineDirX = (x1 <= x2) ? 0 : 1;
			this.m_size = new SizeF(System.Math.Abs(x1 - x2), System.Math.Abs(y1 - y2));
			lineDirY = (y1 <= y2) ? 0 : 1;
		}

		/// <summary>
		/// Gets or sets start poin x for line.
		/// </summary>
		/// <value> line start x point.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Line_X1")]
		public float X1
		{
			get
			{
				return x1;
			}
			set
			{
				// The point is checked against the section bounds before it is stored, so a
				// rejected value leaves the line unchanged. The same rule applies to all four
				// point setters.
				if (value < ARControl.BOUNDSCONSTRAINTS.Left || value > ARControl.BOUNDSCONSTRAINTS.Right)
				{
					throw new ArgumentOutOfRangeException("X1", 
						string.Format(Resources.LineLocationException, "X1", 
						ARControl.BOUNDSCONSTRAINTS.Left, ARControl.BOUNDSCONSTRAINTS.Right));

				}
				this.x1 = value;
				// Every change to a point rebuilds the box and direction flags, so Location and
				// Size always follow the points.
				this.UpdateLocSize();
			}
		}

		/// <summary>
		/// Gets or sets start poin Y for line.
		/// </summary>
		/// <value> line start y point.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Line_Y1")]
		public float Y1
		{
			get
			{
				return y1;
			}
			set
			{
				if (value < ARControl.BOUNDSCONSTRAINTS.Top || value > ARControl.BOUNDSCONSTRAINTS.Bottom)
				{
					throw new ArgumentOutOfRangeException("Y1",
						string.Format(Resources.LineLocationException, "Y1",
						ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));
				}
				this.y1 = value;
				this.UpdateLocSize();
			}
		}

		/// <summary>
		/// Gets or sets end poin x for line.
		/// </summary>
		/// <value> line end x point.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Line_X2")]
		public float X2
		{
			get
			{
				return x2;
			}
			set
			{
				if (value < ARControl.BOUNDSCONSTRAINTS.Left || value > ARControl.BOUNDSCONSTRAINTS.Right)
				{
					throw new ArgumentOutOfRangeException("X2",
						string.Format(Resources.LineLocationException, "X2", ARControl.BOUNDSCONSTRAINTS.Left, ARControl.BOUNDSCONSTRAINTS.Right));

				}
				this.x2 = value;
				this.UpdateLocSize();
			}
		}

		/// <summary>
		/// Gets or sets end poin y for line.
		/// </summary>
		/// <value> line end y point.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Line_Y2")]
		public float Y2
		{
			get
			{
				return y2;
			}
			set
			{
				if (value < ARControl.BOUNDSCONSTRAINTS.Top || value > ARControl.BOUNDSCONSTRAINTS.Bottom)
				{
					throw new ArgumentOutOfRangeException("Y2",
						string.Format(Resources.LineLocationException, "Y2", ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));

				}
				this.y2 = value;
				this.UpdateLocSize();
			}
		}
		#endregion

		#region IControlInternal
		/// <summary>
		/// Left empty, so this control draws nothing through this call; output comes from Render.
		/// </summary>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
		}

		void IControlInternal.Render(GraphicsCache cache, Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
		{
			#region Document Outline/Navigation Rendering

			RectangleF parentBounds = new RectangleF();
			parentBounds.X = pageOffset.X + Math.Min(x1, x2);
			parentBounds.Y = pageOffset.Y + Math.Min(y1, y2);
			parentBounds.Width = Math.Abs(x2 - x1);
			parentBounds.Height = Math.Abs(y2 - y1);

			page.ControlInfoBegin(ControlType.Line, this.Name, parentBounds);

			#endregion


			// LineStyle.None still records control info for the outline but draws nothing.
			if (this.LineStyle != LineStyle.None)
			{
				page.ForeColor = this.lineColor;
				// The cast to Int16 drops the fraction, so a weight of 0.5 gives a pen width of 0.
				page.PenWidth = (Int16)this.lineWeight;
				if (this.lineStyle == LineStyle.Double)
				{
					page.DrawDoubleLine(pageOffset.X + x1, pageOffset.Y + y1, pageOffset.X + x2, pageOffset.Y + y2);
				}
				else
				{
					// Every style except Double and None is passed on as a PenStyles value, so the
					// two enums must keep matching numeric values.
					page.PenStyle = (PenStyles)LineStyle;
					page.DrawLine(pageOffset.X + x1, pageOffset.Y + y1, pageOffset.X + x2, pageOffset.Y + y2);

				}
			}
		}

		/// <summary>
		/// Write Bounds for shape.
		/// </summary>
		protected override void WriteBounds(XmlElement controlNode)
		{
			// write rect
			float x1_t, y1_t, x2_t, y2_t;
			// 1440 changes inches to twips. Example: 0.5 inch is written as 720. InvariantCulture
			// keeps the decimal point fixed whatever the machine locale is.
			x1_t = x1 * 1440;
			y1_t = y1 * 1440;
			x2_t = x2 * 1440;
			y2_t = y2 * 1440;
			ARUtils.WriteStringAttr(controlNode, "X1", x1_t.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Y1", y1_t.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "X2", x2_t.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Y2", y2_t.ToString(CultureInfo.InvariantCulture));
		}


		/// <summary>
		/// Read Bounds for shape.
		/// </summary>
		protected override bool ReadBounds(XmlNode controlNode)
		{
			// If any of the four attributes is missing, the method returns false and nothing is
			// assigned. A value that is present but malformed throws from float.Parse.
			XmlNode prop = controlNode.Attributes.GetNamedItem("X1");
			if (prop == null)
			{
				return false;
			}
			float x1_t = float.Parse(prop.Value, CultureInfo.InvariantCulture);
			prop = controlNode.Attributes.GetNamedItem("Y1");
			if (prop == null)
			{
				return false;
			}
			float y1_t = float.Parse(prop.Value, CultureInfo.InvariantCulture);
			prop = controlNode.Attributes.GetNamedItem("X2");
			if (prop == null)
			{
				return false;
			}
			float x2_t = float.Parse(prop.Value, CultureInfo.InvariantCulture);
			prop = controlNode.Attributes.GetNamedItem("Y2");
			if (prop == null)
			{
				return false;
			}
			float y2_t = float.Parse(prop.Value, CultureInfo.InvariantCulture);

			// The attributes hold twips (1440 per inch, matching WriteBounds), so dividing by 1440
			// gives inches. The end point is parked in the size fields here; ReadXml then copies
			// it into x2 and y2 and rebuilds the real location and size.
			m_location.X = x1_t / 1440;
			m_location.Y = y1_t / 1440;
			m_size.Width = x2_t / 1440;
			m_size.Height = y2_t / 1440;
			return true;
		}
		#endregion

		#region XML
		/// <summary>
		/// Stores a Line in XML.
		/// </summary>
		/// <param name="controlNode">The XML node being saved to.</param>
		/// <returns>True if saved successfully.</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", @"AR.Line");
			if (!base.WriteXml(controlNode))
			{
				return false;
			}
			// A value is written only when it differs from its default. ReadXml resets each field
			// to that same default before reading, so the two must agree.
			if (this.lineColor != Color.Black)
			{
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(this.lineColor));
			}
			if (this.lineStyle != LineStyle.Solid)
			{
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)this.lineStyle);
			}
			if (this.lineWeight != 1)
			{
				ARUtils.WriteStringAttr(controlNode, "LineWeight",
					lineWeight.ToString(CultureInfo.InvariantCulture));
			}
			if (this.anchorBottom)
			{
				ARUtils.WriteBoolAttr(controlNode, "ANCHORB", true);
			}
			return true;
		}

		/// <summary>
		/// Load a Line from XML.
		/// </summary>
		/// <param name="controlNode">The XmlElement node being read.</param>
		/// <returns>True if loaded successfully.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}
			// After ReadBounds, location holds the start point and size holds the end point, not a
			// width and height. UpdateLocSize must run next to turn them back into a top-left
			// corner plus a non-negative size.
			x1 = m_location.X;
			y1 = m_location.Y;
			x2 = m_size.Width;
			y2 = m_size.Height;
			UpdateLocSize();
			int intValue = 0;
			// Each value is reset to its default before it is read. WriteXml leaves out any
			// attribute that equals its default, so an absent attribute means the default.
			this.lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref intValue))
			{
				this.lineColor = ARUtils.RGBIntToColor(intValue);
			}
			this.lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref intValue))
			{
				this.lineStyle = (LineStyle)intValue;
			}
			this.lineWeight = 1;
			// This bypasses the LineWeight setter, so a value outside 0–99 is not rejected here.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref this.lineWeight);
			this.anchorBottom = false;
			XmlNames.ReadBool(controlNode, "ANCHORB", ref this.anchorBottom);
			RaiseOnComponentChanged();
			return true;
		}
		#endregion

		#region Deserialization

		#region Save

		/// <summary>
		/// Save geometry information.
		/// </summary>
		/// <param name="binWriter"></param>
		protected override void WriteBounds(BinaryWriter binWriter)
		{
			// The order is x1, x2, y1, y2, not x1, y1, x2, y2. ReadBounds must read in this exact
			// order.
			binWriter.Write(x1);
			binWriter.Write(x2);
			binWriter.Write(y1);
			binWriter.Write(y2);
		}
		/// <summary>
		/// Quick Save.
		/// </summary>
		/// <param name="writer"></param>
		protected override void QuickSave(BinaryWriter writer)
		{
			// The base data is written first, then one flags word, then only the values that
			// differ from their defaults, in flag order. QuickLoad reads back in the same
			// sequence.
			base.QuickSave(writer);
			uint qFlags = 0;
			if (this.lineColor != Color.Black)
				qFlags |= (uint)QuickSaveFlags.LINECOLOR;
			if (lineStyle != LineStyle.Solid)
				qFlags |= (uint)QuickSaveFlags.LINESTYLE;
			if (lineWeight != 1)
				qFlags |= (uint)QuickSaveFlags.LINEWEIGHT;
			writer.Write(qFlags);

			if ((qFlags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				writer.Write(this.lineColor.ToArgb());
			if ((qFlags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				writer.Write((int)this.lineStyle);
			if ((qFlags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				writer.Write(this.lineWeight);
		}
		#endregion
		#region Load

		/// <summary>
		/// Load geometry information.
		/// </summary>
		/// <param name="binReader"></param>
		protected override void ReadBounds(BinaryReader binReader)
		{
			// These reads must mirror the order used by WriteBounds(BinaryWriter). UpdateLocSize
			// then rebuilds the box and the direction flags from the points.
			x1 = binReader.ReadSingle();
			x2 = binReader.ReadSingle();
			y1 = binReader.ReadSingle();
			y2 = binReader.ReadSingle();
			UpdateLocSize();
		}

		/// <summary>
		/// Quick Load.
		/// </summary>
		/// <param name="reader"></param>
		protected override void QuickLoad(BinaryReader reader)
		{
			base.QuickLoad(reader);
			// A cleared bit means the default is used (Black, Solid, weight 1), and no bytes were
			// written for it.
			uint qFlags = reader.ReadUInt32();

			if ((qFlags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				this.lineColor = ReadColor(reader);
			else
				this.lineColor = Color.Black;
			if ((qFlags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				this.lineStyle = (LineStyle)reader.ReadInt32();
			else
				this.lineStyle = LineStyle.Solid;
			// This read skips the 0–99 check in the LineWeight setter, so the stored value is used
			// as written.
			if ((qFlags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				this.lineWeight = reader.ReadSingle();
			else
				this.lineWeight = 1;

		}
		#endregion
		#endregion

	}
}
