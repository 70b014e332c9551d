/*
 * A section report control that marks where a page breaks, carrying only a vertical position and
 * an on/off flag. Saving to XML writes a type tag, the top position in twips and zero left, width
 * and height, and writes the flag only when it is off. Loading resets the flag to on before
 * applying the stored value, and forces a fixed height. The X position is pinned to zero, and
 * inside a designer the width follows the report's print width after any size change. Its explicit
 * interface members are empty or return false.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section;
using System.IO;
using MivoVia;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Internal;
using System.Xml;
using System.Drawing;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Allows page to be broken when printing.
	/// </summary>
	[DefaultProperty("Enabled")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportPageBreakDesigner, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
	[ToolboxItem(false)]
    [ResourceDisplayName("PageBreakDisplayName")]
	[DescriptionResource("Desc_PageBreak")]
	public sealed class PageBreak : ARControl, IControlInternal
	{
		/// <summary>
		/// Defaults to true, and WriteXml omits the attribute while it is true, so a missing
		/// Enabled attribute means the break is on.
		/// </summary>
		private bool m_bEnabled = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageBreak()
			: base()
		{
		}

		/// <summary>
		/// Toggles the behavior of pagebreak.
		/// </summary>
		[DescriptionResource("Desc_PageBreak_Enabled")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { this.m_bEnabled = value; }
		}

		/// <summary>
		/// Top is Location.Y multiplied by 1440 and truncated to int, so a Y of 1.5 writes 2160.
		/// The other three bounds are written as zero whatever the control's size.
		/// </summary>
		protected override void WriteBounds(XmlElement controlNode)
		{
			//write the top in twips from the control location
			ControlAttributeWriter.WriteI4Attr(controlNode, "Top", (int)(Location.Y * 1440d));
			//write left, width, height of 0 for the page break as page break is used to rule out all of these.
			ControlAttributeWriter.WriteI4Attr(controlNode, "Left", 0);
			ControlAttributeWriter.WriteI4Attr(controlNode, "Width", 0);
			ControlAttributeWriter.WriteI4Attr(controlNode, "Height", 0);
		}

		protected override bool ReadBounds(XmlNode controlNode)
		{
			if (base.ReadBounds(controlNode))
			{
				// Any other stored height is replaced, and width becomes 10 at the same time; a
				// stored height of 0.25 becomes (10, 0.055555556). When the height already
				// matches, the width stays as read.
				if (Size.Height != 0.055555556f)
					Size = new SizeF(10, 0.055555556f);
				return true;
			}
			return false;
		}

		protected override bool WriteXml(XmlElement controlNode)
		{
			// Written before the base call, so the element carries this type even when the base
			// write fails and false is returned.
			ControlAttributeWriter.WriteStringAttr(controlNode, "Type", "AR.PageBreak");

			if (!base.WriteXml(controlNode))
				return false;

			// Only the non-default value is persisted.
			if (!m_bEnabled)
				ControlAttributeWriter.WriteBoolAttr(controlNode, "Enabled", false);
			return true;
		}

		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// Listeners are notified even when the base read fails.
				RaiseOnComponentChanged();
				return false;
			}
			//ensure on update default value with property updates despite property decoder just skip decode and goes with default value.
			m_bEnabled = true;
			AttributeReader.ReadBool(controlNode, "Enabled", ref m_bEnabled);
			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Hidden from the property grid and editor browsing. It only passes through to the base.
		/// </summary>
		[Browsable(false)]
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

		public override PointF Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				// X is clamped to zero on every assignment, so setting (2, 3) stores (0, 3).
				if (value.X != 0)
					value.X = 0;

				base.Location = value;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Border Border
		{
			get
			{
				return base.Border;
			}
		}

		#region IControlInternal Members

		/// <summary>
		/// No-op: a page break takes no style.
		/// </summary>
		void IControlInternal.SetStyleSheet(StyleSheet styleSheet)
		{}

		bool IControlInternal.SupportsFlexSize()
		{
			return false;
		}

		bool IControlInternal.FlexSize(ref SizeF size)
		{
			return false;
		}

		bool IControlInternal.CalcCut(ref float pos)
		{
			return false;
		}

		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

		protected override ControlType ControlType
		{
			get { return ControlType.pagebreak; }
		}

		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{}

		void IControlInternal.QuickSave(BinaryWriter binWriter)
		{}

		void IControlInternal.QuickLoad(BinaryReader binReader)
		{}

		void IControlInternal.NewIdentity(int cookie)
		{}

		void IControlInternal.DisposeIdentity(int cookie)
		{}

		void IControlInternal.SetDefaultBoundValue(Object val)
		{}

		void IControlInternal.SetSecondaryBoundValue(Object val)
		{}
		#endregion

		internal override void InternalSizeChanged()
		{
			// The base runs first, then the width is widened to the report width while the height
			// is kept.
			base.InternalSizeChanged();
			//use site to get the report width to set control width
			System.ComponentModel.IComponent obj = this;
			if (obj == null) return;
			// Outside a designer-sited component there is no host, so the size stays as is.
			if (obj.Site == null) return;
			System.ComponentModel.Design.IDesignerHost designer = obj.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (designer == null) return;
			if (designer.RootComponent == null) return;
			// The root component is cast directly, so a root that is not a SectionReport throws
			// InvalidCastException.
			this.Size = new SizeF(((SectionReport)designer.RootComponent).PrintWidth, this.Size.Height);
		}

		/// <summary>
		/// Show this control on the design surface. The controls can be moved and resized by mouse.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool Visible
		{
			// Declared with new, so code holding an ARControl reference uses the base Visible, not
			// this one.
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
