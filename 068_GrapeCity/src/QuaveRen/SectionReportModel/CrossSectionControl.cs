using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The abstract QuaveRen cross-section line control.
	/// This class enables QuaveRen controls of the line type for use in cross-section controls.
	/// </summary>
	public abstract class CrossSectionControl : ARControl
	{
		#region Constants

		private const float MAX_WEIGHT_VALUE = 99;
		private const float MIN_WEIGHT_VALUE = 0;

		#endregion

		#region Fields

		private LineStyle _lineStyle = LineStyle.Solid;
		private Color _lineColor = Color.Black;
		private float _lineWeight = 1;

		private PointF _start;
		private PointF _end;

		#endregion

		#region Methods

		internal void VerifyPositions()
		{
			if (_end.X - _start.X < 0)
			{
				var temp = _start.X;
				_start.X = _end.X;
				_end.X = temp;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Size is ignored for this control.
		/// Sets or retrieves the width and height of the control
		/// relative to the top-left corner of the section in inches
		/// and fractions of an inch.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override SizeF Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// Width is ignored for this control.
		/// Gets or sets the width, in inches and fractions of an inch,
		/// of the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public float Width
		{
			get { return Math.Abs(End.X - Start.X); }
			set { base.Width = value; }
		}

		/// <summary>
		/// Left is the same as Start.X for this control.
		/// </summary>
		[Browsable(false)]
		public float Left
		{
			get { return _start.X; }
			set { SetStartImpl(new PointF(value, Start.Y)); }
		}

		/// <summary>
		/// Top is the same as Start.Y for this control.
		/// </summary>
		[Browsable(false)]
		public float Top
		{
			get { return _start.Y; ; }
			set { SetStartImpl(new PointF(Start.X, value)); }
		}

		/// <summary>
		/// Location is the same as Start for this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PointF Location
		{
			get { return Start; }
			set { base.Location = value; }
		}

		/// <summary>
		/// DataField is ignored for this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}

		/// <summary>
		/// Right is the same as End.X for this control.
		/// </summary>
		[Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)]
		public float Right
		{
			get { return _end.X; }
			set { _end.X = value; }
		}

		/// <summary>
		/// Bottom is the same as End.Y for this control.
		/// </summary>
		[Browsable(false),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public float Bottom
		{
			get { return _end.Y; }
			set { _end.Y = value; }
		}

		/// <summary>
		/// Gets or sets the starting point, in inches and fractions of an inch,
		/// of the control.
		/// </summary>
		[Browsable(true), Category("Layout"), DescriptionRes("Desc_CrossSectionControl_Start")]
		public PointF Start
		{
			get { return _start; }
			set
			{
				if ((value.X < BOUNDSCONSTRAINTS.Left) || (value.X > BOUNDSCONSTRAINTS.Right))
				{
					throw new ArgumentOutOfRangeException("Start.X",
						string.Format(Resources.ControlBoundsException, "Start.X", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));
				}

				if ((value.Y < BOUNDSCONSTRAINTS.Top) || (value.Y > BOUNDSCONSTRAINTS.Bottom))
				{
					throw new ArgumentOutOfRangeException("Start.Y",
						string.Format(Resources.ControlBoundsException, "Start.Y", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
				}

				SetStartImpl(value);
			}
		}

		/// <summary>
		/// Gets or sets the ending point, in inches and fractions of an inch,
		/// of the control.
		/// </summary>
		[Browsable(true), Category("Layout"), DescriptionRes("Desc_CrossSectionControl_End")]
		public PointF End
		{
			get { return _end; }
			set
			{
				if ((value.X < BOUNDSCONSTRAINTS.Left) || (value.X > BOUNDSCONSTRAINTS.Right))
				{
					throw new ArgumentOutOfRangeException("End.X",
						string.Format(Resources.ControlBoundsException, "End.X", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));
				}

				if ((value.Y < BOUNDSCONSTRAINTS.Top) || (value.Y > BOUNDSCONSTRAINTS.Bottom))
				{
					throw new ArgumentOutOfRangeException("End.Y",
						string.Format(Resources.ControlBoundsException, "End.Y", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
				}

				SetEndImpl(value);
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the line(s).
		/// </summary>
		[DescriptionRes("Desc_Line_LineWeight")]
		[Category("Appearance")]
		public float LineWeight
		{
			get { return _lineWeight; }
			set
			{
				if ((value > MAX_WEIGHT_VALUE) || (value < MIN_WEIGHT_VALUE))
				{
					throw new ArgumentOutOfRangeException(string.Format(Resources.LineWeightException, value, "LineWeight",
						MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
				}

				if (_lineWeight != value)
				{
					_lineWeight = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the line(s) style.
		/// </summary>
		[DefaultValue(LineStyle.Solid)]
		[DescriptionRes("Desc_Line_LineStyle")]
		[Category("Appearance")]
		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}

		/// <summary>
		/// Gets or sets the color of the line(s).
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DefaultValue(typeof(Color), "Black")]
		[DescriptionRes("Desc_Line_LineColor")]
		[Category("Appearance")]
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CrossSectionControl"/> class.
		/// </summary>
		protected CrossSectionControl()
		{
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// This method allows descendants of the Cross-Section type controls
		/// to perform additional actions when setting the <see cref="Start" />.
		/// </summary>
		/// <param name="start"></param>
		protected virtual void SetStartImpl(PointF start)
		{
			_start = start;
		}

		/// <summary>
		/// This method allows descendants of the Cross-Section type controls
		/// to perform additional actions when setting the <see cref="End" />.
		/// </summary>
		/// <param name="end"></param>
		protected virtual void SetEndImpl(PointF end)
		{
			_end = end;
		}

		/// <summary>
		/// Used to write XML layout for line control.
		/// This method should be overridden when inheriting from ARControl.
		/// </summary>
		/// <param name="controlNode">Control XmlElement</param>
		/// <returns>True if writing succeeded, else false</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			if (!base.WriteXml(controlNode))
			{
				return false;
			}

			if (_lineColor != Color.Black)
			{
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(_lineColor));
			}

			if (_lineStyle != LineStyle.Solid)
			{
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)_lineStyle);
			}

			if (_lineWeight != 1)
			{
				ARUtils.WriteStringAttr(controlNode, "LineWeight", _lineWeight.ToString(CultureInfo.InvariantCulture));
			}

			return true;
		}

		/// <summary>
		/// Used to read XML layout for line control
		/// This method should be overridden when inheriting from ARControl.
		/// </summary>
		/// <param name="controlNode">Control XmlNode</param>
		/// <returns>True if reading succeeded, else false</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			int tempInt = 0;
			_lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref tempInt))
			{
				_lineColor = ARUtils.RGBIntToColor(tempInt);
			}

			_lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref tempInt))
			{
				_lineStyle = (LineStyle)tempInt;
			}

			_lineWeight = 1;
			XmlNames.ReadSingle(controlNode, "LineWeight", ref _lineWeight);
			RaiseOnComponentChanged();

			return true;
		}

		#endregion

		#region QuickSave

		enum QuickSaveFlags : uint
		{
			LINECOLOR = 0x10,
			LINESTYLE = 0x20,
			LINEWEIGHT = 0x40,
		}

		/// <summary>
		/// Writes data of <see cref="CrossSectionControl"/> to binary stream.
		/// </summary>
		/// <param name="binWriter">BinaryWriter instance to write to</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			var writeFlags = 0u;
			if (_lineColor != Color.Black)
			{
				writeFlags |= (uint)QuickSaveFlags.LINECOLOR;
			}

			if (_lineStyle != LineStyle.Solid)
			{
				writeFlags |= (uint)QuickSaveFlags.LINESTYLE;
			}

			if (_lineWeight != 1)
			{
				writeFlags |= (uint)QuickSaveFlags.LINEWEIGHT;
			}

			binWriter.Write(writeFlags);

			if ((writeFlags & (uint)QuickSaveFlags.LINECOLOR) != 0)
			{
				binWriter.Write(_lineColor.ToArgb());
			}

			if ((writeFlags & (uint)QuickSaveFlags.LINESTYLE) != 0)
			{
				binWriter.Write((int)_lineStyle);
			}

			if ((writeFlags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
			{
				binWriter.Write(_lineWeight);
			}
		}

		/// <summary>
		/// Reads data of <see cref="CrossSectionControl"/> from binary stream.
		/// </summary>
		/// <param name="binReader">BinaryReader instance to read from</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			var readFlags = binReader.ReadUInt32();
			_lineColor = ((readFlags & (uint)QuickSaveFlags.LINECOLOR) != 0) ?
				ReadColor(binReader) : Color.Black;

			_lineStyle = (LineStyle)(((readFlags & (uint)QuickSaveFlags.LINESTYLE) != 0) ?
				binReader.ReadInt32() :
				(int)LineStyle.Solid);

			_lineWeight = ((readFlags & (uint)QuickSaveFlags.LINEWEIGHT) != 0) ?
				binReader.ReadSingle() : 1;
		}

		#endregion

		#region Write Bounds

		/// <summary>
		/// Writes position and size attributes of the control.
		/// Can be overridden to customize location/size serialization.
		/// </summary>
		/// <param name="controlNode">Control Xml node</param>
		protected override void WriteBounds(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Left", (Start.X * 1440f).ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Top", (Start.Y * 1440f).ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Right", (End.X * 1440f).ToString(CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Bottom", (End.Y * 1440f).ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Reads position and size attributes of the control.
		/// Can be overridden to customize location/size deserialization.
		/// </summary>
		/// <param name="controlNode">Control Xml node</param>
		protected override bool ReadBounds(XmlNode controlNode)
		{
			float left;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Left", out left))
			{
				return false;
			}

			float top;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Top", out top))
			{
				return false;
			}

			float right;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Right", out right))
			{
				return false;
			}

			float bottom;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Bottom", out bottom))
			{
				return false;
			}

			Start = new PointF(left / 1440f, top / 1440f);
			End = new PointF(right / 1440f, bottom / 1440f);
			return true;
		}

		/// <summary>
		/// Writes position and size of control to binary stream.
		/// </summary>
		/// <param name="binWriter">BinaryWriter instance to write to</param>
		protected override void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(Start.X);
			binWriter.Write(Start.Y);
			binWriter.Write(End.X);
			binWriter.Write(End.Y);
		}

		/// <summary>
		/// Reads position and size of control from binary stream.
		/// </summary>
		/// <param name="binReader">BinaryReader instance to read from</param>
		protected override void ReadBounds(BinaryReader binReader)
		{
			float left = binReader.ReadSingle();
			float top = binReader.ReadSingle();
			float right = binReader.ReadSingle();
			float bottom = binReader.ReadSingle();

			Start = new PointF(left, top);
			End = new PointF(right, bottom);
		}

		#endregion
	}
}
