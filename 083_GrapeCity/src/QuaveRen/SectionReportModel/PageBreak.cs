/*
 * Represents a page break at a vertical position within a report section, with an Enabled flag.
 * Only the Top position, a Type tag and a false Enabled flag are written to XML. Its X position is
 * pinned to zero, and its size is reset to a fixed height on load. Its IControlInternal members do
 * nothing or return false, so it is never drawn, rendered, grown to fit content or split. When
 * hosted in a designer, a size change stretches its width to the root report's PrintWidth.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{

	[DisplayNameFromResourceAttribute("PageBreakDisplayName")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportPageBreakDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[DefaultProperty("Enabled")]
	[ToolboxBitmap(typeof(Resources), "Resources.PageBreak.bmp")]
	[ToolboxItem(true)] [DescriptionRes("Desc_PageBreak")]
	public sealed class PageBreak : ARControl, IControlInternal
	{
		/// <summary>
		/// Starts as true, and ReadXml sets it back to true before each read.
		/// </summary>
		private bool m_bEnabled = true;

		public PageBreak()
		{

		}

		#region Properties


		/// <summary>
		/// Indicates if the page break is enabled
		/// </summary>
		[Category("Behavior"), DefaultValue(true), DescriptionRes("Desc_PageBreak_Enabled")]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		#endregion

		#region ARControl overrides
		protected override void WriteBounds(System.Xml.XmlElement controlNode)
		{
			// Location.Y is multiplied by 1440 and truncated, so Y = 1.5 writes Top = 2160. Left,
			// Width and Height are written as 0 whatever the actual bounds.
			ARUtils.WriteI4Attr(controlNode, "Top", (int)(this.Location.Y * 1440d));
			ARUtils.WriteI4Attr(controlNode, "Left", 0);
			ARUtils.WriteI4Attr(controlNode, "Width", 0);
			ARUtils.WriteI4Attr(controlNode, "Height", 0);
		}

		protected override bool ReadBounds(System.Xml.XmlNode controlNode)
		{
			if (base.ReadBounds(controlNode))
			{
				// After a successful base read, any height other than 1/18 replaces the size with
				// width 10 and height 1/18. The width loaded from XML is kept only when the height
				// already matches.
				if (this.Size.Height != 1 / 18f)
					this.Size = new SizeF(10, 1 / 18f);
				return true;
			}
			return false;
		}

		protected override bool WriteXml(System.Xml.XmlElement controlNode)
		{
			// The Type attribute is written before the base call, so it is present even when the
			// base write fails.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.PageBreak");

			if (!base.WriteXml(controlNode))
				return false;
			// Enabled is written only when false, matching DefaultValue(true).
			if (!m_bEnabled)
				ARUtils.WriteBoolAttr(controlNode, "Enabled", false);

			return true;
		}

		protected override bool ReadXml(System.Xml.XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// The change notification is raised on both the failure and the success paths.
				RaiseOnComponentChanged();
				return false;
			}
			// Starts from the default so each load begins with the break enabled before ReadBool
			// runs.
			m_bEnabled = true;
			XmlNames.ReadBool(controlNode, "Enabled", ref m_bEnabled);
							
			RaiseOnComponentChanged();
			return true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override SizeF Size
		{
			get { return base.Size; }
			set
			{
				base.Size = value;
			}
		}
		public override System.Drawing.PointF Location
		{
			get { return base.Location; }
			set
			{
				// X is forced to 0, matching WriteBounds, which always writes Left as 0.
				if (value.X != 0)
					value.X = 0;
				base.Location = value;
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override GrapeCity.QuaveRen.SectionReportModel.Border Border
		{
			get
			{
				return base.Border;
			}
		}
		#endregion
		#region IControlInternal Members

		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet styleSheet)
		{
			// Not supported
		}

		/// <summary>
		/// Together with FlexSize, CalcCut and CanCut returning false, the break never resizes to
		/// content and never offers a cut position.
		/// </summary>
		bool IControlInternal.SupportsFlexSize()
		{
			return false;
		}

		bool IControlInternal.FlexSize(GraphicsCache gRef, ref SizeF size)
		{
			return false;
		}

		bool IControlInternal.CalcCut(ref float pos)
		{
			// Do nothing.
			return false;
		}

		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

		void IControlInternal.Draw(IARControlSite surface, GraphicsCache cache, PointF offset)
		{
		}

		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			// Don't need to render page breaks.
		}

		void IControlInternal.QuickSave(System.IO.BinaryWriter binWriter)
		{
			// Not Required.
		}

		void IControlInternal.QuickLoad(System.IO.BinaryReader binReader)
		{
			// Not Required.
		}

		void IControlInternal.NewIdentity(int cookie)
		{
			// Do nothing
		}

		void IControlInternal.DisposeIdentity(int cookie)
		{
			// Do nothing
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
			// Do nothing
		}

		void IControlInternal.SetSecondaryBoundValue(object val)
		{
			// Do nothing
		}
		#endregion
		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();
			// The width update runs only when the control is sited, the site supplies an
			// IDesignerHost, and that host has a root component.
			IComponent component = (IComponent) this;
			if (component == null || component.Site == null)
				return;
			IDesignerHost service = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (service == null)
				return;
			if (service.RootComponent == null)
				return;
			// The root component is cast to SectionReport, and its PrintWidth becomes the new
			// width while the current height is kept.
			Size = new SizeF(((SectionReport) service.RootComponent).PrintWidth, Size.Height);
		}
		/// <summary>
		/// Forwards to the base Visible but hides it from the property grid and from designer
		/// serialization.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Visible
		{
			get => base.Visible;
			set => base.Visible = value;
		}
	}
}
