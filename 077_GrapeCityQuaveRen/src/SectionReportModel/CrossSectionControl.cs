/*
 * Abstract base for report controls placed by a start point and an end point rather than by a
 * location and a size, adding line color, style and weight. Start and End setters check each
 * coordinate against ARControl.BOUNDSCONSTRAINTS and then call the virtual
 * SetStartImpl/SetEndImpl, so subclasses can tie the two points together. The same state is saved
 * and loaded in two formats: a compact binary stream and XML attributes. Each Write method has a
 * matching Read method that must consume values in the same order they were written.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	public abstract class CrossSectionControl : ARControl
	{
		/// <summary>
		/// Inclusive range for LineWeight; the setter rejects values above 99 or below 0.
		/// </summary>
		private const float MAX_WEIGHT_VALUE = 99;
		private const float MIN_WEIGHT_VALUE = 0;

		#region private fields

		/// <summary>
		/// Endpoints stored directly; Left, Top, Right and Bottom are views onto these two points.
		/// </summary>
		PointF _start;
		PointF _end;

		#endregion

		#region serialization

		#region QuickSave flags

		/// <summary>
		/// Bit flags written before the line properties so that only non-default values need to
		/// follow in the stream.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			LINECOLOR = 0x00000010,
			LINESTYLE = 0x00000020,
			LINEWEIGHT = 0x00000040,
		}
		#endregion

		#region Quick Save

		/// <summary>
		/// The base control data comes first, then a flag word, then each flagged value in the
		/// order color, style, weight.
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			// A red line with solid style and weight 1 gives flags 0x10, so only the ARGB integer
			// follows the flag word.
			uint flags = 0;

			if (_lineColor != Color.Black) flags |= (uint)QuickSaveFlags.LINECOLOR;
			if (_lineStyle != LineStyle.Solid) flags |= (uint)QuickSaveFlags.LINESTYLE;
			if (_lineWeight != (1f))
				flags |= (uint)QuickSaveFlags.LINEWEIGHT;

			binWriter.Write(flags);

			if ((flags & (uint)QuickSaveFlags.LINECOLOR) != 0)
				binWriter.Write(_lineColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.LINESTYLE) != 0)
				binWriter.Write((int)_lineStyle);
			if ((flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0)
				binWriter.Write(_lineWeight);
		}
		#endregion
		#region Quick Load

		/// <summary>
		/// Must mirror QuickSave: the flag word is read first, and each absent property falls back
		/// to its default instead of consuming bytes.
		/// </summary>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			uint flags = binReader.ReadUInt32();

			_lineColor = (flags & (uint)QuickSaveFlags.LINECOLOR) != 0 ? ReadColor(binReader) : Color.Black;
			_lineStyle = (LineStyle)((flags & (uint)QuickSaveFlags.LINESTYLE) != 0 ? binReader.ReadInt32() : 1);
			_lineWeight = (flags & (uint)QuickSaveFlags.LINEWEIGHT) != 0 ? binReader.ReadSingle() : (1f);
		}
		#endregion
		#region XML Save

		/// <summary>
		/// Stops and returns false if the base control could not be written, leaving the line
		/// attributes off the node.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			if (!base.WriteXml(controlNode))
				return false;

			// As in the binary format, only values that differ from the defaults (black, solid, 1)
			// are written as attributes.
			if (_lineColor != Color.Black) ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(_lineColor));
			if (_lineStyle != LineStyle.Solid) ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)_lineStyle);
			if (_lineWeight != (1f))
				ARUtils.WriteStringAttr(controlNode, "LineWeight", _lineWeight.ToString(System.Globalization.CultureInfo.InvariantCulture));

			return true;
		}
		#endregion
		#region XML Load

		/// <summary>
		/// RaiseOnComponentChanged runs on both the failure and the success path, so listeners are
		/// notified either way.
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			int val = 0;

			// Each property is reset to its default before reading, so an attribute missing from
			// the node does not keep a value from an earlier load.
			_lineColor = Color.Black;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref val))
				_lineColor = ARUtils.RGBIntToColor(val);
			_lineStyle = LineStyle.Solid;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref val))
				_lineStyle = (LineStyle)val;
			_lineWeight = 1;
			// _lineWeight is only changed when the attribute is read; otherwise the 1 set above
			// remains.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref _lineWeight);

			RaiseOnComponentChanged();
			return true;
		}

		#endregion
		#region Bounds

		/// <summary>
		/// XML bounds are the two endpoints scaled by 1440; a Start.X of 0.5 is written as "720".
		/// </summary>
		protected override void WriteBounds(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Left", (this.Start.X * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Top", (this.Start.Y * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Right", (this.End.X * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ARUtils.WriteStringAttr(controlNode, "Bottom", (this.End.Y * 1440).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		/// <summary>
		/// Returns false as soon as any of the four attributes is missing, leaving Start and End
		/// unchanged. Both points go through the validating setters after dividing by 1440.
		/// </summary>
		protected override bool ReadBounds(XmlNode controlNode)
		{
			float left;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Left", out left))
				return false;
			float top;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Top", out top))
				return false;
			float right;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Right", out right))
				return false;
			float bottom;
			if (!ARUtils.ReadFloatAttribute(controlNode, "Bottom", out bottom))
				return false;

			Start = new PointF(left / 1440, top / 1440);
			End = new PointF(right / 1440, bottom / 1440);

			return true;
		}

		/// <summary>
		/// Binary bounds store the raw endpoint values without scaling, in the order start X, start
		/// Y, end X, end Y.
		/// </summary>
		protected override void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(Start.X);
			binWriter.Write(Start.Y);
			binWriter.Write(End.X);
			binWriter.Write(End.Y);
		}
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

		#endregion

		#region private fields

		LineStyle _lineStyle = LineStyle.Solid;
		Color _lineColor = Color.Black;
		float _lineWeight = (1f);
		#endregion
		#region ctor
		protected CrossSectionControl()
		{
		}
		#endregion

		#region public properties

		/// <summary>
		/// Swaps only the X values so that Start is left of End; Y values are left as they are.
		/// </summary>
		internal void VerifyPositions()
		{
			if (_end.X - _start.X < 0)
			{
				float temp = _start.X;
				_start.X = _end.X;
				_end.X = temp;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override SizeF Size
		{ get { return base.Size; } set { base.Size = value; } }

		/// <summary>
		/// The getter measures the horizontal distance between the endpoints and is never negative.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public float Width
		{ get { return Math.Abs(End.X - Start.X); } set { base.Width = value; } }

		/// <summary>
		/// Left and Top replace one coordinate of Start through SetStartImpl, so the bounds check
		/// in the Start setter is not applied.
		/// </summary>
		[Browsable(false)]
		public float Left
		{ get { return _start.X; } set { SetStartImpl(new PointF(value, Start.Y)); } }
		[Browsable(false)]
		public float Top
		{ get { return _start.Y; } set { SetStartImpl(new PointF(Start.X, value)); } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PointF Location
		{ get { return Start; } set { base.Location = value; } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField { get { return base.DataField; } set { base.DataField = value; } }

		/// <summary>
		/// Right and Bottom write _end directly and do not go through SetEndImpl.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public float Right
		{ get { return _end.X; } set { _end.X = value; } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public float Bottom
		{ get { return _end.Y; } set { _end.Y = value; } }

		[Browsable(true), Category("Layout"), DescriptionRes("Desc_CrossSectionControl_Start")]
		public PointF Start
		{
			get { return _start; }
			set
			{
				// Each coordinate must lie inside BOUNDSCONSTRAINTS, limits included; otherwise an
				// ArgumentOutOfRangeException names the failing coordinate.
				if (value.X < ARControl.BOUNDSCONSTRAINTS.Left || value.X > ARControl.BOUNDSCONSTRAINTS.Right)
				{
					throw new ArgumentOutOfRangeException("Start.X", string.Format(Resources.ControlBoundsException, "Start.X", ARControl.BOUNDSCONSTRAINTS.Left, ARControl.BOUNDSCONSTRAINTS.Right));
				}
				if (value.Y < ARControl.BOUNDSCONSTRAINTS.Top || value.Y > ARControl.BOUNDSCONSTRAINTS.Bottom)
				{
					throw new ArgumentOutOfRangeException("Start.Y", string.Format(Resources.ControlBoundsException, "Start.Y", ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));
				}

				SetStartImpl(value);
			}
		}
		[Browsable(true), Category("Layout"), DescriptionRes("Desc_CrossSectionControl_End")]
		public PointF End
		{
			get { return _end; }
			set
			{
				if (value.X < ARControl.BOUNDSCONSTRAINTS.Left || value.X > ARControl.BOUNDSCONSTRAINTS.Right)
				{
					throw new ArgumentOutOfRangeException("End.X", string.Format(Resources.ControlBoundsException, "End.X", ARControl.BOUNDSCONSTRAINTS.Left, ARControl.BOUNDSCONSTRAINTS.Right));
				}
				if (value.Y < ARControl.BOUNDSCONSTRAINTS.Top || value.Y > ARControl.BOUNDSCONSTRAINTS.Bottom)
				{
					throw new ArgumentOutOfRangeException("End.Y", string.Format(Resources.ControlBoundsException, "End.Y", ARControl.BOUNDSCONSTRAINTS.Top, ARControl.BOUNDSCONSTRAINTS.Bottom));
				}
				SetEndImpl(value);
			}
		}

		[Category("Appearance")]
		[DescriptionRes("Desc_Line_LineWeight")]
		public float LineWeight
		{
			get { return _lineWeight; }
			set
			{
				// Values outside 0 to 99 throw before any change, so an invalid weight never gets
				// stored.
				if (value > MAX_WEIGHT_VALUE || value < MIN_WEIGHT_VALUE)
				{
					throw new ArgumentOutOfRangeException(string.Format(Resources.LineWeightException, value, "LineWeight", MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
				}

				if (_lineWeight != value)
				{
					_lineWeight = value;
				}
			}
		}
		[Category("Appearance")]
		[DefaultValue(typeof(LineStyle), "Solid"), DescriptionRes("Desc_Line_LineStyle")]
		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black"), DescriptionRes("Desc_Line_LineColor")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Override point for keeping the endpoints consistent; the base versions only store the
		/// point.
		/// </summary>
		protected virtual void SetStartImpl(PointF start)
		{
			_start = start;
		}

		protected virtual void SetEndImpl(PointF end)
		{
			_end = end;
		}
		#endregion
	}
}
