using System;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An object which is used to cause a page break on a report.
	/// </summary>
	[
	ToolboxBitmap(typeof(Resources), "Resources.PageBreak.bmp"),
	DescriptionRes("Desc_PageBreak"), ToolboxItem(false),
	Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportPageBreakDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner)),
	DefaultProperty("Enabled"),
	DisplayNameFromResource("PageBreakDisplayName")
	]
	public sealed class PageBreak : ARControl, IControlInternal
	{
		bool m_bEnabled = true;

		/// <summary>
		/// Constructs a <see cref="PageBreak"/>.
		/// </summary>
		public PageBreak()
			: base()
		{
		}

		#region Properties

		/// <summary>
		/// Specifies whether this object is active in a report.
		/// </summary>
		[
		DefaultValue(true),
		Category("Behavior"),
		DescriptionRes("Desc_PageBreak_Enabled")
		]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		/// <summary>
		/// This method is internal to this assembly.
		/// </summary>
		/// <param name="controlNode">node of our page break control.</param>
		protected override void WriteBounds(XmlElement controlNode)
		{
			// Only Top is stored, in twips (inches x 1440). For example, 0.5 in becomes 720. Left,
			// Width and Height are fixed at 0 because the break spans the page.
			ARUtils.WriteI4Attr(controlNode, "Top", (int)(Location.Y * 1440d));
			ARUtils.WriteI4Attr(controlNode, "Left", 0);
			ARUtils.WriteI4Attr(controlNode, "Width", 0);
			ARUtils.WriteI4Attr(controlNode, "Height", 0);
		}

		/// <summary>
		/// This method is internal to this assembly.
		/// </summary>
		/// <param name="controlNode">node of our page break control.</param>
		/// <returns>true in case of reading ControlBounds.</returns>
		protected override bool ReadBounds(XmlNode controlNode)
		{
			if (base.ReadBounds(controlNode))
			{
				// The height is forced to 0.055555556 in (1/18 in), and the width to 10 in, until
				// InternalSizeChanged resets it to PrintWidth. The float comparison is exact.
				if (Size.Height != 0.055555556f)
					Size = new SizeF(10, 0.055555556f);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// This method is internal to this assembly.
		/// </summary>
		/// <param name="controlNode">The control node to which we add attributes
		/// using ARUtils.WriteXXXAttr() functions.</param>
		/// <returns>false => something failed, skip this Control</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.PageBreak");
			if (!base.WriteXml(controlNode))
				return false;

			// Only a disabled break is written. ReadXml defaults a missing attribute to true.
			if (!m_bEnabled)
				ARUtils.WriteBoolAttr(controlNode, "Enabled", false);
			return true;
		}

		/// <summary>
		/// This method is internal to this assembly.
		/// </summary>
		/// <param name="controlNode">The control node from which we read attributes
		/// using XmlNames.XXX.Read() functions.</param>
		/// <returns>false => something failed, skip this Control.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			m_bEnabled = true;
			XmlNames.ReadBool(controlNode, "Enabled", ref m_bEnabled);
			RaiseOnComponentChanged();
			return true;
		}
		#endregion

		/// <summary>
		/// The height of a line or page break.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override SizeF Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// The location of a page break.
		/// </summary>
		public override PointF Location
		{
			get { return base.Location; }
			set
			{
				// A page break always starts at the left edge. Any X set here is dropped.
				if (value.X != 0)
					value.X = 0;
				base.Location = value;
			}
		}

		/// <summary>
		/// The data field that a control is bound to.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DataField
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}

		/// <summary>
		/// This object's border properties.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Border Border { get { return base.Border; } }

		#region IControlInternal members
		/// <summary>
		/// A page break neither renders nor saves binary data. Its effect comes only from its
		/// position and the Enabled flag.
		/// </summary>
		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet styleSheet) { }
		bool IControlInternal.SupportsFlexSize() { return false; }
		bool IControlInternal.FlexSize(ref SizeF size) { return false; }
		bool IControlInternal.CalcCut(ref float pos) { return false; }
		bool IControlInternal.CanCut(float pos) { return false; }

		protected override ControlType ControlType
		{
			get { return ControlType.PageBreak; }
		}

		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos) { }
		void IControlInternal.QuickSave(BinaryWriter binWriter) { }
		void IControlInternal.QuickLoad(BinaryReader binReader) { }
		void IControlInternal.NewIdentity(int cookie) { }
		void IControlInternal.DisposeIdentity(int cookie) { }
		void IControlInternal.SetDefaultBoundValue(object val) { }
		void IControlInternal.SetSecondaryBoundValue(object val) { }
		#endregion

		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();
			IComponent component = this;
			if (component == null || component.Site == null)
				return;
			System.ComponentModel.Design.IDesignerHost dHost = component.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (dHost == null)
				return;
			if (dHost.RootComponent == null)
				return;
			// In the designer, the width tracks the report's PrintWidth so the marker spans the
			// printable area. Setting Size re-enters this method with the same width.
			Size = new SizeF(((SectionReport)dHost.RootComponent).PrintWidth, Size.Height);
		}

		/// <summary>
		/// Specifies whether an object is visible on the report.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}
	}
}
