using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Internal;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Provides functionality that determine cross section report controls.
	/// </summary>
	public abstract class CrossSectionControl : ARControl
	{
		#region Fields

		/// <summary>
		/// This swaps the X coordinates so that Start lies left of End. Only X is normalised; Y is
		/// left as it is. For example, Start.X = 3 and End.X = 1 become 1 and 3.
		/// </summary>
		internal void VerifyPositions()
		{
			// A width of zero or more needs no change.
			float width = _end.X - _start.X;
			if (width < 0)
			{
				float tempLeft = _start.X;
				_start.X = _end.X;
				_end.X = tempLeft;
			}
		}

		private const float MAX_WEIGHT_VALUE = 99;
		private const float MIN_WEIGHT_VALUE = 0;
		private PointF _start;
		private PointF _end;

		#endregion

		#region Base members overrides

		/// <summary>
		/// Hides <see cref="ARControl.Size">Size</see> property for cross section controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override SizeF Size 
		{ 
			get 
			{ 
				return base.Size; 
			} 
			set 
			{
				base.Size = value;
			} 
		}

		/// <summary>
		/// Width of cross section shape.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float Width
		{
			get
			{
				// The width is the horizontal distance between the points, whatever their order.
				// Its setter passes the value to the base control, so reading it back may give a
				// different number.
				return Math.Abs(this.End.X - this.Start.X);
			}
			set
			{
				base.Width = value;
			}
		}

		/// <summary>
		/// Distance from left edge of Cross section Start point to parent report section left edge.
		/// The <see cref="ARControl"/> property wrapper.
		/// </summary>
		[Browsable(false)]
		public float Left
		{
			get
			{
				return _start.X;
			}
			set
			{
				// Left and Top go through SetStartImpl directly, so they skip the Y bounds check
				// that the Start setter applies.
				this.SetStartImpl(new PointF(value, this.Start.Y));
			}
		}

		/// <summary>
		/// Distance from Start point to parent section top.
		/// The <see cref="ARControl"/> property wrapper.
		/// </summary>
		[Browsable(false)]
		public float Top
		{
			get
			{
				return _start.Y;
			}
			set
			{
				this.SetStartImpl(new PointF(this.Start.X, value));
			}
		}

		/// <summary>
		/// Hides <see cref="ARControl"/> property for cross section controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PointF Location
		{
			get
			{
				// The location reads as the Start point, while the setter goes to the base
				// control.
				return this.Start;
			}
			set
			{
				base.Location = value;
			}
		}

		/// <summary>
		/// Hides <see cref="ARControl"/> DataField property for cross section controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField
		{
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

		#region Properties

		/// <summary>
		/// Horizontal position of the End point.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public float Right
		{
			get
			{
				return _end.X;
			}
			set
			{
				// Right and Bottom write the field directly. They bypass SetEndImpl and the bounds
				// check on End.
				_end.X = value;
			}
		}

		/// <summary>
		/// Vertical position of the End point.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public float Bottom
		{
			get
			{
				return _end.Y;
			}
			set
			{
				_end.Y = value;
			}
		}

		/// <summary>
		/// Starting point of the cross section.
		/// </summary>
		[Browsable(true)]
		[Category("Layout")]
		[DescriptionResource("Desc_CrossSectionControl_Start")]
		public PointF Start
		{
			get
			{
				return _start;
			}
			set 
			{
				// Only Y is checked against BOUNDSCONSTRAINTS. X is accepted unchecked, and the
				// limits themselves are allowed.
				if (!(value.Y < ARControl.BOUNDSCONSTRAINTS.Top || value.Y > ARControl.BOUNDSCONSTRAINTS.Bottom))
				{
					SetStartImpl(value);
				}
				else 
				{
					throw new ArgumentOutOfRangeException("Start.Y", string.Format(Resources.ControlBoundsException, "Start.Y", ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));
				}
			}
		}

		/// <summary>
		/// Ending point of the cross section.
		/// </summary>
		[Browsable(true)]
		[Category("Layout")]
		[DescriptionResource("Desc_CrossSectionControl_End")]
		public PointF End 
		{
			get
			{
				return _end;
			}
			set
			{
				if (!(value.Y < ARControl.BOUNDSCONSTRAINTS.Top || value.Y > ARControl.BOUNDSCONSTRAINTS.Bottom))
				{
					SetEndImpl(value);
				}
				else
				{
					throw new ArgumentOutOfRangeException("End.Y", string.Format(Resources.ControlBoundsException, "End.Y", ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));
				}
			}
		}

		/// <summary>
		/// Gets or sets width of the cross section line.
		/// </summary>
		[DescriptionResource("Desc_Line_LineWeight")]
		[Category("Appearance")]
		public float LineWeight
		{
			get 
			{ 
				return _lineWeight; 
			}
			set
			{
				// The range from 0 to 99 is inclusive. Values outside it throw, and the weight is
				// left unchanged.
				if (value < MIN_WEIGHT_VALUE || value > MAX_WEIGHT_VALUE)
				{
					throw new ArgumentOutOfRangeException(string.Format(Resources.LineWeightException, value, "LineWeight", MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
				 }
				 if (_lineWeight != value)
				 {
					 _lineWeight = value;
				 }
			}
		}

		/// <summary>
		/// Gets or sets style of the section cross-sections.
		/// </summary>
		[DefaultValue(LineStyle.Solid)]
		[DescriptionResource("Desc_Line_LineStyle")]
		[Category("Appearance")]
		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}

		/// <summary>
		/// Gets or sets color of the cross-sections.
		/// </summary>
		[TypeConverter(typeof(ColorTypeConverter))]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		[DescriptionResource("Desc_Line_LineColor")]
		[Category("Appearance")]
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// A virtual method that is called after <see cref="Start"/> property did change.
		/// A control can recalculate sizes or position of its contents.
		/// </summary>
		/// <param name="start">New start point. Can be set by changing value of a property.</param>
		protected virtual void SetStartImpl(PointF start)
		{
			_start = start;
		}

		/// <summary>
		/// A virtual method that is called after <see cref="End"/> property did change.
		/// A control can recalculate sizes or position of its contents.
		/// </summary>
		/// <param name="end">New end point. Can be set by changing value of a property.</param>
		protected virtual void SetEndImpl(PointF end)
		{
			_end = end;
		}
		#endregion

		#region Xml

		private LineStyle _lineStyle = LineStyle.Solid;
		private Color _lineColor = Color.Black;
		private float _lineWeight = 1;

		/// <summary>
		/// Save control information to xml format. 
		/// </summary>
		/// <param name="controlNode">The xml node of the control.</param>
		/// <returns>True if the operation was successful.</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			if (!base.WriteXml(controlNode))
			{
				return false;
			}

			// Default values are not written. ReadXml resets each field to its default before
			// reading, so an absent attribute means the default.
			if (_lineColor != Color.Black)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "LineColor", ControlAttributeWriter.ColorToRGBInt(_lineColor));
			}

			if (_lineStyle != LineStyle.Solid)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "LineStyle", (int)_lineStyle);
			}

			if (_lineWeight != 1)
			{
				ControlAttributeWriter.WriteStringAttr(controlNode, "LineWeight", _lineWeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			return true;
		}

		/// <summary>
		/// Load control information from xml format. 
		/// </summary>
		/// <param name="controlNode">The xml node of the control.</param>
		/// <returns>True if the operation was successful.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// Change notification is raised even when the base read fails.
				RaiseOnComponentChanged();
				return false;
			}

			int intValue = 0;

			// The field is reset before reading so that a missing attribute yields Black and not
			// the value from an earlier load.
			_lineColor = Color.Black;
			if (AttributeReader.ReadInt32(controlNode, "LineColor", ref intValue))
			{
				_lineColor = ControlAttributeWriter.RGBIntToColor(intValue);
			}

			_lineStyle = LineStyle.Solid;
			if (AttributeReader.ReadInt32(controlNode, "LineStyle", ref intValue))
			{
				_lineStyle = (LineStyle)intValue;
			}

			// If the attribute is absent, ReadSingle leaves the value as it is, so this reset
			// makes 1 the default.
			_lineWeight = 1;
			AttributeReader.ReadSingle(controlNode, "LineWeight", ref _lineWeight);

			RaiseOnComponentChanged();

			return true;
		}

		#endregion Xml

		#region Quick load/save

		/// <summary>
		/// Flags used by QuickSave/QuickLook methods
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			LINECOLOR = 0x00000010,
			LINESTYLE = 0x00000020,
			LINEWEIGHT = 0x00000040,
		}

		/// <summary>
		/// Quick save control information.
		/// </summary>
		/// <param name="binWriter">Binary writer object.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			// Only values that differ from their defaults (Black, Solid, 1) get a flag and a
			// payload. This keeps the common case down to the four-byte flags word.
			uint flags = 0;
			if (_lineColor != Color.Black)
			{
				flags |= (uint)QuickSaveFlags.LINECOLOR;
			}
			if (_lineStyle != LineStyle.Solid)
			{
				flags |= (uint)QuickSaveFlags.LINESTYLE;
			}
			if (_lineWeight != 1)
			{
				flags |= (uint)QuickSaveFlags.LINEWEIGHT;
			}

			binWriter.Write(flags);

			// The write order here must match the read order in QuickLoad, since the stream
			// carries no field names.
			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
			{
				binWriter.Write(_lineColor.ToArgb());
			}
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
			{
				binWriter.Write((int)_lineStyle);
			}
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
			{
				binWriter.Write(_lineWeight);
			}
		}

		/// <summary>
		/// Quick load control information.
		/// </summary>
		/// <param name="binReader">Binary reader object.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			// The flags word comes first. Each optional value follows only when its bit is set, in
			// the order color, style, weight. An unset bit restores the default, so nothing left
			// from a previous load remains.
			uint flags = binReader.ReadUInt32();

			_lineColor = (flags & (uint)QuickSaveFlags.LINECOLOR) != 0 ? ReadColor(binReader) : Color.Black;
			_lineStyle = (flags & (uint)QuickSaveFlags.LINESTYLE) != 0 ? (LineStyle)binReader.ReadInt32() : LineStyle.Solid;
			_lineWeight = (flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0 ? binReader.ReadSingle() : 1;
		}

		#endregion

		#region Rdl support

		/// <summary>
		/// Positions are stored in inches and written in twips (1440 per inch), with the invariant
		/// culture so the decimal separator does not depend on the machine locale. For example, a
		/// start X of 0.5 is written as "720".
		/// </summary>
		protected override void WriteBounds(XmlElement controlNode)
		{
			ControlAttributeWriter.WriteStringAttr(controlNode, "Left", (this.Start.X * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ControlAttributeWriter.WriteStringAttr(controlNode, "Top", (this.Start.Y * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ControlAttributeWriter.WriteStringAttr(controlNode, "Right", (this.End.X * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ControlAttributeWriter.WriteStringAttr(controlNode, "Bottom", (this.End.Y * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// All four attributes must be present. If any one is missing, it returns false before
		/// Start or End is changed, so the control never gets half-applied bounds.
		/// </summary>
		protected override bool ReadBounds(XmlNode controlNode)
		{
			float left, top, right, bottom;
			if (!ControlAttributeWriter.ReadFloatAttribute(controlNode, "Left", out left))
			{
				return false;
			}
			if (!ControlAttributeWriter.ReadFloatAttribute(controlNode, "Top", out top))
			{
				return false;
			}
			if (!ControlAttributeWriter.ReadFloatAttribute(controlNode, "Right", out right))
			{
				return false;
			}
			if (!ControlAttributeWriter.ReadFloatAttribute(controlNode, "Bottom", out bottom))
			{
				return false;
			}
			// This divides by 1440 to turn twips back into inches. For example, a Left of 2880
			// becomes X = 2. It assigns through Start and End, so a Y outside BOUNDSCONSTRAINTS
			// throws rather than returning false.
			this.Start = new PointF(left / 1440, top / 1440);
			this.End = new PointF(right / 1440, bottom / 1440);
			return true;
		}

		protected override void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(this.Start.X);
			binWriter.Write(this.Start.Y);
			binWriter.Write(this.End.X);
			binWriter.Write(this.End.Y);
		}

		/// <summary>
		/// This reads four floats in the order Start.X, Start.Y, End.X, End.Y, matching the binary
		/// WriteBounds. Reordering either side breaks existing binary data.
		/// </summary>
		protected override void ReadBounds(BinaryReader binReader)
		{
			float left = binReader.ReadSingle();
			float top = binReader.ReadSingle();
			float right = binReader.ReadSingle();
			float bottom = binReader.ReadSingle();
			this.Start = new PointF(left, top);
			this.End = new PointF(right, bottom);
		}
		#endregion Rdl support
	}
}
