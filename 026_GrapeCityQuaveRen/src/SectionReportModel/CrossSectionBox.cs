/*
 * A cross-section box control with per-corner rounding radii, a back color and a close-border
 * flag, plus a type converter that hides CloseBorder in report and page headers. The Radius setter
 * accepts only values that pass CornersRadius.IsInRange with the 0 to 1000 bounds. WriteXml and
 * ReadXml persist the state as XML attributes, while QuickSave and QuickLoad use a fixed binary
 * field order that must stay identical in both. In that binary form, -1 marks an unset corner.
 */
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.ComponentModel.Design;
	using System.Xml;
	using System.IO;

	/// <summary>
	/// Hidden CrossSectionBox section control
	/// </summary>
	[ToolboxItem(false)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.CrossSectionBoxDesigner, " + "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[DescriptionRes("Desc_CrossSectionBox")]
	[ToolboxBitmap(typeof(Resources), "Resources.CrossSectionBox.bmp")]
	[DisplayNameFromResource("CrossSectionBoxDisplayName")]
	[DefaultProperty("Enabled")]
	[TypeConverterAttribute(typeof(CrossSectionBoxConverter))]
	[DefaultSize(2.0f, 2.0f)]
	public sealed class CrossSectionBox : CrossSectionControl
	{
		/// <summary>
		/// Bounds passed to CornersRadius.IsInRange and shown in the range error message.
		/// </summary>
		internal const int MinRadius = 0;
		internal const int MaxRadius = 1000;

		private Color _backColor;
		private bool _closeBorder;
		/// <summary>
		/// Starts from a CornersRadius built with 0f.
		/// </summary>
		private CornersRadius _cornersRadius = new CornersRadius(0f);

		/// <summary>
		/// Creates an instance of CrossSectionBox
		/// </summary>
		public CrossSectionBox()
		{
			_backColor = Color.Transparent;
		}

		/// <summary>
		/// Gets or sets the rounding radius
		/// </summary>
		[Category("Layout")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CornersRadiusConverterPoint," + "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_CrossSectionBox_Radius")]
		public CornersRadius Radius
		{
			get { return _cornersRadius; }
			// Out-of-range values throw ArgumentOutOfRangeException and leave the current radius
			// unchanged.
			set
			{
				if (value.IsInRange(MinRadius, MaxRadius))
				{
					_cornersRadius = value;
				}
				else
				{
					var message = string.Format(Resources.CrossSectionControlRadiusException, "Radius", MinRadius, MaxRadius);
					throw new ArgumentOutOfRangeException("Radius", message);
				}
			}
		}

		/// <summary>
		/// Gets or sets the back color for the description rectangle.
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, " + "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionRes("Desc_CrossSectionBox_BackColor")]
		[Category("Appearance")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the border should be closed or not.
		/// </summary>
		[DefaultValue(typeof(bool), "False")]
		[Category("Appearance")]
		[DescriptionRes("Desc_CrossSectionBox_CloseBorder")]
		public bool CloseBorder
		{
			get
			{
				return _closeBorder;
			}
			set
			{
				_closeBorder = value;
			}
		}

		/// <summary>Gets the border of the control. The Border property is hidden.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Border Border { get { return base.Border; } }

		/// <summary>
		/// Gets the DRadius property as float value.
		/// </summary>
		[Obsolete("GetDoubleRadius method doesn't provide all associated functionality. Please use Radius instead of it")]
		public float GetDoubleRadius()
		{
			// Returns twice the default radius, or 0 when it is unset; for example, a default of 4
			// gives 8. Per-corner values are ignored.
			return 2 * (_cornersRadius.Default ?? 0);
		}

		/// <summary>
		/// Writes the control's metadata
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The Type attribute is written before the base call, so it is present even when the
			// base write fails and the method returns false.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.CrossSectionBox");
			if (!base.WriteXml(controlNode))
			{
				return false;
			}
			// A positive default radius is written twice: rounded as "Radius" and exact as
			// "RoundingRadius". For example, 2.6 writes "3" and 2.6. A null or zero default writes
			// neither.
			if (_cornersRadius.Default > 0)
			{
				float tmpRadius = (float)_cornersRadius.Default;
				ARUtils.WriteStringAttr(controlNode, "Radius", Math.Round(tmpRadius).ToString(CultureInfo.InvariantCulture));
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadius", tmpRadius);
			}

			// Each corner is written only when that corner has its own value.
			if (_cornersRadius.TopLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTL", (float)_cornersRadius.TopLeft);
			if (_cornersRadius.TopRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTR", (float)_cornersRadius.TopRight);
			if (_cornersRadius.BottomRight != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBR", (float)_cornersRadius.BottomRight);
			if (_cornersRadius.BottomLeft != null)
				ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBL", (float)_cornersRadius.BottomLeft);

			// Empty and transparent back colors are omitted; other colors are written as a signed
			// ARGB integer string. CloseBorder is written only when true.
			if (BackColor != Color.Empty && BackColor != Color.Transparent)
			{
				ARUtils.WriteStringAttr(controlNode, "BackColor", BackColor.ToArgb().ToString());
			}
			if (_closeBorder)
			{
				ARUtils.WriteBoolAttr(controlNode, "CloseBorder", _closeBorder);
			}

			return true;
		}

		/// <summary>
		/// Internal pass-through that exposes the protected WriteXml.
		/// </summary>
		internal bool NUNIT_WriteXml(XmlElement controlNode)
		{
			return WriteXml(controlNode);
		}

		/// <summary>
		/// Reads the control's metadata
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			// Even when the base read fails, component-changed is raised before returning false.
			if (!base.ReadXml(controlNode))
			{
				this.RaiseOnComponentChanged();
				return false;
			}
			int intRadius = 0;
			float radius = 0, tmpRadius = 0;
			float? tl = null, tr = null, br = null, bl = null;
			// "RoundingRadius" overrides the integer "Radius" when both are present. If neither is
			// present, the default radius becomes 0, and corners stay null unless their own
			// attribute reads successfully.
			if (XmlNames.ReadInt32(controlNode, "Radius", ref intRadius))
				radius = intRadius;
			if (XmlNames.ReadSingle(controlNode, "RoundingRadius", ref tmpRadius))
				radius = tmpRadius;

			if (XmlNames.ReadSingle(controlNode, "RoundingRadiusTL", ref tmpRadius))
				tl = tmpRadius;
			if (XmlNames.ReadSingle(controlNode, "RoundingRadiusTR", ref tmpRadius))
				tr = tmpRadius;
			if (XmlNames.ReadSingle(controlNode, "RoundingRadiusBR", ref tmpRadius))
				br = tmpRadius;
			if (XmlNames.ReadSingle(controlNode, "RoundingRadiusBL", ref tmpRadius))
				bl = tmpRadius;


			// Replaces the whole radius object directly, so XML values skip the setter's range
			// check.
			_cornersRadius = new CornersRadius() { Default = radius, TopLeft = tl, TopRight = tr, BottomRight = br, BottomLeft = bl };

			string strDirection = string.Empty;
			// The color is reset to Transparent first, so a missing or non-numeric attribute
			// yields Transparent. A parsed ARGB value with zero alpha is also forced to
			// Transparent.
			this.BackColor = Color.Transparent;
			if (XmlNames.ReadString(controlNode, "BackColor", ref strDirection))
			{
				int iColor = 0;
				if (Int32.TryParse(strDirection, out iColor))
				{
					BackColor = Color.FromArgb(iColor);
					if (BackColor.A == 0) // check for out of range alpha
					{
						BackColor = Color.Transparent;
					}
				}
			}
			var closeBorder = false;
			// CloseBorder changes only when the attribute reads successfully; otherwise it keeps
			// its current value.
			if (XmlNames.ReadBool(controlNode, "CloseBorder", ref closeBorder))
			{
				this.CloseBorder = closeBorder;
			}

			RaiseOnComponentChanged();
			return true;
		}


		// Writes the control's state to a binary stream.
		protected override void QuickSave(System.IO.BinaryWriter binWriter)
		{
			// Field order after the base state: default radius (0 when unset), then the top-left,
			// top-right, bottom-right and bottom-left corners (-1 when unset), then the back color
			// as ARGB. QuickLoad reads in the same order.
			base.QuickSave(binWriter);
			binWriter.Write(_cornersRadius.Default ?? 0);
			binWriter.Write(_cornersRadius.TopLeft ?? -1);
			binWriter.Write(_cornersRadius.TopRight ?? -1);
			binWriter.Write(_cornersRadius.BottomRight ?? -1);
			binWriter.Write(_cornersRadius.BottomLeft ?? -1);
			binWriter.Write(this.BackColor.ToArgb());

		}

		// Reads the control's state from a binary stream.
		protected override void QuickLoad(System.IO.BinaryReader binReader)
		{
			// Reads the floats in QuickSave's order and turns -1 back into null. The default
			// radius is taken as-is, so an unset default saved as 0 comes back as 0.
			base.QuickLoad(binReader);
			float defaultRadius = binReader.ReadSingle();
			float topLeft = binReader.ReadSingle();
			float topRight = binReader.ReadSingle();
			float bottomRight = binReader.ReadSingle();
			float bottomLeft = binReader.ReadSingle();
			_cornersRadius = new CornersRadius()
			{
				Default = defaultRadius,
				TopLeft = topLeft == -1 ? (float?)null : topLeft,
				TopRight = topRight == -1 ? (float?)null : topRight,
				BottomRight = bottomRight == -1 ? (float?)null : bottomRight,
				BottomLeft = bottomLeft == -1 ? (float?)null : bottomLeft,
			};
			this.BackColor = ReadColor(binReader);
		}
	}

	/// <summary>
	/// Type converter for <see cref="CrossSectionBox"/> that hides properties which do not apply to the control's section.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public class CrossSectionBoxConverter : System.ComponentModel.ExpandableObjectConverter
	{
		/// <summary>
		/// Used to exclude unwanted properties from the property collection.
		/// </summary>
		private PropertyDescriptorCollection ExcludeProperties(
			PropertyDescriptorCollection allProperties, System.Collections.Generic.IEnumerable<string> propertiesToExclude)
		{
			return new PropertyDescriptorCollection(
					(from PropertyDescriptor pd in allProperties
					 where !propertiesToExclude.Contains(pd.Name)
					 select pd).ToArray());
		}

		/// <summary>
		/// Gets the properties for the object.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			// When the box sits in a ReportHeader or PageHeader, CloseBorder is hidden from the
			// property grid; in any other parent, such as a GroupHeader, all base properties are
			// returned.
			var propertyCollection = base.GetProperties(context, value, attributes);
			PropertyDescriptorCollection returnValue = null;
			var parent = ((CrossSectionBox)value).Parent;
			if (parent is ReportHeader || parent is PageHeader)
			{
				returnValue = ExcludeProperties(propertyCollection, new[] { "CloseBorder" });
			}

			if (returnValue == null)
				returnValue = propertyCollection;

			return returnValue;
		}
	}
}
