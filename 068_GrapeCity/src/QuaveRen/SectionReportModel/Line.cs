/*
 * Keeps a line as two endpoints (x1,y1)-(x2,y2) and keeps them in step with the base control's
 * location/size rectangle through two direction flags. Setting an endpoint rebuilds the rectangle
 * in UpdateLocSize, and moving or resizing the control rebuilds the endpoints in
 * InternalLocationChanged. Rendering and bounds work from the endpoints plus the page offset. XML
 * loading goes in two steps: ReadBounds stores the four raw endpoint values in m_location and
 * m_size, and ReadXml copies them back out and normalizes them. The binary quick-save format
 * writes the endpoints raw and writes appearance values only when they differ from their defaults.
 */
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Draws a line on a page.
	/// </summary>
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportLineDesigner, " + AssemblyRef.DesignWin, typeof(IDesigner))]
	[DefaultSize(1, 0)]
	[DefaultProperty(nameof(Name))]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Resources), "Resources.Line.bmp")]
	[DescriptionRes("Desc_Line")]
	[DisplayNameFromResource("LineDisplayName")]
	public sealed class Line : ARControl, IControlInternal
	{
		#region Definition
		/// <summary>
		/// Bits in the quick-save flag word; each set bit means that value differs from its default
		/// and follows in the stream, in the order color, style, weight.
		/// </summary>
		enum QuickSaveFlags
		{
			LINECOLOR = 0x0010,
			LINESTYLE = 0x0020,
			LINEWEIGHT = 0x0040,
		}

		/// <summary>
		/// Inclusive range enforced by the LineWeight setter: 0 and 99 are both accepted.
		/// </summary>
		const float MAX_WEIGHT_VALUE = 99f;
		const float MIN_WEIGHT_VALUE = 0f;

		LineStyle lineStyle = LineStyle.Solid;
		Color lineColor = Color.Black;
		float lineWeight = 1;
		/// <summary>
		/// 0 means x1 is the left end (x1 &lt;= x2) and 1 means x1 is the right end; lineDirY works
		/// the same way for y1 against y2.
		/// </summary>
		int lineDirX;
		int lineDirY;
		bool anchorBottom;

		/// <summary>
		/// Endpoint coordinates in inches within the container section; they are the source of
		/// truth for drawing and saving.
		/// </summary>
		float x1;
		float y1;
		float x2;
		float y2;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of <see cref="Line"/>
		/// </summary>
		public Line()
		{
			// Starts as a horizontal line of width 1 and height 0.
			Size = new SizeF(1, 0);
		}
		#endregion

		#region Methods
		// this method is called when size or location of the control is changed
		internal override void InternalLocationChanged()
		{
			// Rebuilds the endpoints from the rectangle, putting each end on the side recorded by
			// the direction flag, e.g. location (2,1), size (3,0), lineDirX = 1 gives x1 = 5, x2 =
			// 2.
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

		/// <summary>
		/// Routes a size change through LocationChanged, so resizing uses the same path as a move.
		/// </summary>
		internal override void InternalSizeChanged()
		{
			LocationChanged();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Returns or sets the style of a line.
		/// </summary>
		[DefaultValue(typeof(LineStyle), nameof(LineStyle.Solid))]
		[DescriptionRes("Desc_Line_LineStyle")]
		[Category("Appearance")]
		public LineStyle LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		/// <summary>
		/// Returns or sets the color of a line.
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + AssemblyRef.DesignWin)]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, " + AssemblyRef.DesignWin, typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(Color), "Black")]
		[DescriptionRes("Desc_Line_LineColor")]
		[Category("Appearance")]
		public Color LineColor
		{
			get { return lineColor; }
			set { lineColor = value; }
		}

		/// <summary>
		/// Returns or sets the weight of a line in point measurements.
		/// </summary>
		[DescriptionRes("Desc_Line_LineWeight")]
		[Category("Appearance")]
		public float LineWeight
		{
			get { return lineWeight; }

			set
			{
				// Out-of-range values throw and leave the current weight unchanged.
				if (value > MAX_WEIGHT_VALUE || value < MIN_WEIGHT_VALUE)
					throw new System.ArgumentException(string.Format(Resources.LineWeightException, value, "LineWeight", MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
				else
					if (lineWeight != value) lineWeight = value;
			}
		}

		/// <summary>
		/// Returns or sets a value indicating whether the line height is anchored to the bottom of the section.
		/// </summary>
		[DescriptionRes("Desc_Line_AnchorBottom")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool AnchorBottom
		{
			get { return anchorBottom; }
			set { anchorBottom = value; }
		}

		/// <summary>
		/// Turns the endpoints into a normalized rectangle and records the direction, e.g. x1=5,
		/// x2=2, y1=0, y2=1 gives location (2,0), size (3,1), lineDirX = 1, lineDirY = 0; equal
		/// coordinates give direction 0.
		/// </summary>
		void UpdateLocSize()
		{
			m_location = new PointF(Math.Min(x1, x2), Math.Min(y1, y2));
			lineDirX = x1 <= x2 ? 0 : 1;
			m_size = new SizeF(Math.Abs(x1 - x2), Math.Abs(y1 - y2));
			lineDirY = y1 <= y2 ? 0 : 1;
		}

		/// <summary>
		/// Returns or sets the X1 coordinate, in inches, of the line object in the container section.
		/// </summary>
		[DescriptionRes("Desc_Line_X1")]
		[Category("Layout")]
		public float X1
		{
			get
			{ return x1; }
			set
			{
				// Each setter checks only its own coordinate against BOUNDSCONSTRAINTS, then
				// rebuilds location and size so the rectangle matches the new endpoint.
				if (value < BOUNDSCONSTRAINTS.Left || value > BOUNDSCONSTRAINTS.Right)
					throw new System.ArgumentOutOfRangeException("X1", string.Format(Resources.LineLocationException, "X1", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));
				x1 = value;
				UpdateLocSize();
			}
		}

		/// <summary>
		/// Returns or sets the Y1 coordinate, in inches, of the line object in the container section.
		/// </summary>
		[DescriptionRes("Desc_Line_Y1")]
		[Category("Layout")]
		public float Y1
		{
			get { return y1; }
			set
			{
				if (value < BOUNDSCONSTRAINTS.Top || value > BOUNDSCONSTRAINTS.Bottom)
					throw new System.ArgumentOutOfRangeException("Y1", string.Format(Resources.LineLocationException, "Y1", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
				y1 = value;
				UpdateLocSize();
			}
		}

		/// <summary>
		/// Returns or sets the X2 coordinate, in inches, of the line object in the container section.
		/// </summary>
		[DescriptionRes("Desc_Line_X2")]
		[Category("Layout")]
		public float X2
		{
			get { return x2; }
			set
			{
				if (value < BOUNDSCONSTRAINTS.Left || value > BOUNDSCONSTRAINTS.Right)
					throw new System.ArgumentOutOfRangeException("X2", string.Format(Resources.LineLocationException, "X2", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));
				x2 = value;
				UpdateLocSize();
			}
		}

		/// <summary>
		/// Returns or sets the Y2 coordinate, in inches, of the line object in the container section.
		/// </summary>
		[DescriptionRes("Desc_Line_Y2")]
		[Category("Layout")]
		public float Y2
		{
			get { return y2; }
			set
			{
				if (value < BOUNDSCONSTRAINTS.Top || value > BOUNDSCONSTRAINTS.Bottom)
					throw new System.ArgumentOutOfRangeException("Y2", string.Format(Resources.LineLocationException, "Y2", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
				y2 = value;
				UpdateLocSize();
			}
		}
		#endregion

		#region Protected/Internal methods
		protected override ControlType ControlType { get { return ControlType.Line; } }

		protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			// Works from the endpoints rather than m_size, so the box covers the line whichever
			// way it runs.
			RectangleF bounds = RectangleF.Empty;
			bounds.X = pageOffset.X + Math.Min(x1, x2);
			bounds.Y = pageOffset.Y + Math.Min(y1, y2);
			bounds.Width = Math.Abs(x2 - x1);
			bounds.Height = Math.Abs(y2 - y1);
			return bounds;
		}

		// this method is called to draw the control
		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			// A Transparent line draws nothing at all.
			if (lineStyle != LineStyle.Transparent)
			{
				page.ForeColor = lineColor;
				// The weight is cut to a whole number, e.g. 1.5 draws as 1 and 0.5 as 0.
				page.PenWidth = (short)lineWeight;
				// Double lines use DrawDoubleLine, and PenStyle is not set on this path.
				if (lineStyle == LineStyle.Double)
					page.DrawDoubleLine(pageOffset.X + x1, pageOffset.Y + y1, pageOffset.X + x2, pageOffset.Y + y2);
				else
				{
					// Converts the style by its numeric value, so each remaining LineStyle value
					// must match the PenStyles value at the same number.
					page.PenStyle = (PenStyles)(byte)LineStyle;
					page.DrawLine(pageOffset.X + x1, pageOffset.Y + y1, pageOffset.X + x2, pageOffset.Y + y2);
				}
			}
		}

		// this method is called when the report is saved
		protected override void WriteBounds(XmlElement controlNode)
		{
			// Converts inches to twips (1440 per inch), e.g. 0.5 in becomes 720.
			float nx1 = x1 * 1440;
			float ny1 = y1 * 1440;
			float nx2 = x2 * 1440;
			float ny2 = y2 * 1440;
			ARUtils.WriteStringAttr(controlNode, "X1", nx1.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Y1", ny1.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "X2", nx2.ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Y2", ny2.ToString(CultureInfo.InvariantCulture));
		}

		protected override bool ReadBounds(XmlNode controlNode)
		{
			XmlNode node;
			// Returns false when any of the four attributes is missing; the fields are only
			// assigned at the end, so a failed read changes nothing.
			node = controlNode.Attributes.GetNamedItem("X1");
			if (node == null) return false;
			float nx1 = float.Parse(node.Value, CultureInfo.InvariantCulture);
			node = controlNode.Attributes.GetNamedItem("Y1");
			if (node == null) return false;
			float ny1 = float.Parse(node.Value, CultureInfo.InvariantCulture);
			node = controlNode.Attributes.GetNamedItem("X2");
			if (node == null) return false;
			float nx2 = float.Parse(node.Value, CultureInfo.InvariantCulture);
			node = controlNode.Attributes.GetNamedItem("Y2");
			if (node == null) return false;
			float ny2 = float.Parse(node.Value, CultureInfo.InvariantCulture);
			// Stores X1/Y1 in the location and X2/Y2 in the size fields as raw endpoints, not as
			// width/height; ReadXml turns them into a real rectangle.
			m_location.X = nx1 / 1440;
			m_location.Y = ny1 / 1440;
			m_size.Width = nx2 / 1440;
			m_size.Height = ny2 / 1440;
			return true;
		}

		// this method is called when the report is saved
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The Type attribute goes first; if the base write fails, nothing specific to the line
			// is written.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Line");
			if (!base.WriteXml(controlNode)) return false;
			// Default values are not written; ReadXml restores the defaults when an attribute is
			// absent.
			if (lineColor != Color.Black)
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(lineColor));
			if (lineStyle != LineStyle.Solid)
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)lineStyle);
			if (lineWeight != 1)
				ARUtils.WriteStringAttr(controlNode, "LineWeight", lineWeight.ToString(CultureInfo.InvariantCulture));
			if (anchorBottom)
				ARUtils.WriteBoolAttr(controlNode, "ANCHORB", true);
			return true;
		}

		// this method is when loading the report by calling Load() method
		protected override bool ReadXml(XmlNode controlNode)
		{
			// Change notification is raised even when the base read fails.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}
			// Takes the raw endpoints that ReadBounds left in m_location and m_size, then
			// normalizes them so location, size and direction flags are consistent again.
			x1 = m_location.X;
			y1 = m_location.Y;
			x2 = m_size.Width;
			y2 = m_size.Height;
			UpdateLocSize();

			int iValue = 0;

			// Each value is reset to its default before reading, so a missing attribute gives the
			// default instead of a value left over from before.
			lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref iValue))
				lineColor = ARUtils.RGBIntToColor(iValue);

			lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref iValue))
				lineStyle = (LineStyle)iValue;

			lineWeight = 1;
			XmlNames.ReadSingle(controlNode, "LineWeight", ref lineWeight);

			anchorBottom = false;
			XmlNames.ReadBool(controlNode, "ANCHORB", ref anchorBottom);

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Order is x1, x2, y1, y2, not point by point; ReadBounds(BinaryReader) must read in the
		/// same order.
		/// </summary>
		protected override void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(x1);
			binWriter.Write(x2);
			binWriter.Write(y1);
			binWriter.Write(y2);
		}

		/// <summary>
		/// Writes the base data first, then a flag word and only the non-default values; QuickLoad
		/// must read them in the same order.
		/// </summary>
		protected override void QuickSave(BinaryWriter writer)
		{
			base.QuickSave(writer);

			uint flags = 0;
			if (lineColor != Color.Black) flags |= (uint)QuickSaveFlags.LINECOLOR;
			if (lineStyle != LineStyle.Solid) flags |= (uint)QuickSaveFlags.LINESTYLE;
			if (lineWeight != 1) flags |= (uint)QuickSaveFlags.LINEWEIGHT;

			// The flag word is always written, even when it is 0, so the reader can always read
			// it.
			writer.Write(flags);
			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				writer.Write(lineColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				writer.Write((int)lineStyle);
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				writer.Write(lineWeight);
		}

		/// <summary>
		/// Reads in the order WriteBounds uses, then rebuilds location, size and direction from the
		/// endpoints.
		/// </summary>
		protected override void ReadBounds(BinaryReader binReader)
		{
			x1 = binReader.ReadSingle();
			x2 = binReader.ReadSingle();
			y1 = binReader.ReadSingle();
			y2 = binReader.ReadSingle();
			UpdateLocSize();
		}

		/// <summary>
		/// Reads what QuickSave wrote, in the same order: the base data, the flag word, then the
		/// values whose flags are set.
		/// </summary>
		protected override void QuickLoad(BinaryReader reader)
		{
			base.QuickLoad(reader);

			uint flags = reader.ReadUInt32();
			// A clear flag restores the default, so values from an earlier state do not survive
			// the load.
			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				lineColor = ReadColor(reader);
			else
				lineColor = Color.Black;
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				lineStyle = (LineStyle)reader.ReadInt32();
			else
				lineStyle = LineStyle.Solid;
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				lineWeight = reader.ReadSingle();
			else
				lineWeight = 1;
		}
		#endregion

		#region Hidden Properties
		/// <summary>Hidden.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override SizeF Size { get { return base.Size; } set { base.Size = value; } }
		/// <summary>Hidden.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override PointF Location { get { return base.Location; } set { base.Location = value; } }
		/// <summary>Hidden.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string DataField { get { return base.DataField; } set { base.DataField = value; } }
		/// <summary>Hidden.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Border Border { get { return base.Border; } }
		#endregion
	}
}
