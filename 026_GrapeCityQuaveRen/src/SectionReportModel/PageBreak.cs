/*
 * A page-break control for section reports that holds only an enabled flag and pins its geometry.
 * X is forced to zero whenever Location is set, and saved bounds keep only the top. Reading bounds
 * back resets the size to a fixed strip. Inside a designer, the width follows the root report's
 * PrintWidth whenever the size changes. Every IControlInternal drawing, sizing, cutting and
 * persistence hook is empty or returns false.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using MivoVia;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Represents a page break within a report.
    /// </summary>	
    [DescriptionRes("Desc_PageBreak"), 
    DisplayNameFromResource("PageBreakDisplayName"),
    ToolboxItem(false),
    ToolboxBitmap(typeof(Resources), "Resources.PageBreak.bmp"),
    DefaultProperty("Enabled"),
    Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportPageBreakDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
    public sealed class PageBreak :ARControl, IControlInternal
    {
        /// <summary>
        /// Defaults to true. WriteXml emits the Enabled attribute only when this is false.
        /// </summary>
        private bool m_bEnabled = true;
		
        /// <summary>
        /// Creates a new PageBreak instance.
        /// </summary>
        public PageBreak() : base()
        {
        }

        [DescriptionRes("Desc_PageBreak_Enabled"), DefaultValue(true), Category("Behavior")]
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        /// <summary>
        /// Writes the control.
        /// </summary>
        protected override void WriteBounds(XmlElement controlNode)
        {
            // Only the vertical position is kept: Y is scaled by 1440 and truncated to int, so Y =
            // 0.5 gives Top 720. Left, Width and Height are always written as 0, whatever the real
            // size.
            ARUtils.WriteI4Attr(controlNode, "Top", (int)((double)Location.Y * 1440.0));
            ARUtils.WriteI4Attr(controlNode, "Left", 0);
            ARUtils.WriteI4Attr(controlNode, "Width", 0);
            ARUtils.WriteI4Attr(controlNode, "Height", 0);
        }

        /// <summary>
        /// Reads the control.
        /// </summary>
        protected override bool ReadBounds(XmlNode controlNode)
        {
            if (base.ReadBounds(controlNode))
            {
                // This is an exact float comparison. Any other height, including the 0 that
                // WriteBounds saves, replaces the whole size with width 10.0 and this fixed
                // height.
                if (Size.Height != 0.055555556f) 
                {
                    Size = new System.Drawing.SizeF(10.0f, 0.055555556f);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the control.
        /// </summary>
        protected override bool WriteXml(XmlElement controlNode)
        {
			// The Type attribute is written before the base call, so it is present even when the
			// base write fails and false is returned.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.PageBreak");

            if (!base.WriteXml(controlNode))
                return false;

			// Only the non-default state is persisted, which keeps the XML of enabled page breaks
			// free of the attribute.
			if (!m_bEnabled)
				ARUtils.WriteBoolAttr(controlNode, "Enabled", false);

             return true;
        }
        
        /// <summary>
        /// Reads the control.
        /// </summary>
        protected override bool ReadXml(XmlNode controlNode)
        {
            if (!base.ReadXml(controlNode))
            {
                // The component-changed notification fires on the failure path too, so listeners
                // hear about a read either way.
                RaiseOnComponentChanged();
                return false;
            }

            // The field is reset to true before the read. ReadBool receives it by ref, so true is
            // the value it starts from for this node.
            m_bEnabled = true;			XmlNames.ReadBool(controlNode, "Enabled", ref m_bEnabled);

            RaiseOnComponentChanged();
            return true;
        }

		#region Hide properties
		
		/// <summary>
		/// This property is not available at design-time.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override SizeF Size 
		{
			get { return base.Size; }
			set { base.Size = value; }
		}
		
		/// <summary>
		/// None of the incoming non-zero values change X coordinate of PageBreak
		/// </summary>
		public override System.Drawing.PointF Location 
		{
			get { return base.Location; }
			set { 
				// The X coordinate is always zeroed, so setting (3, 2) stores (0, 2). Only Y can
				// move the break.
				if (value.X != 0)
					value.X = 0;
				
				base.Location = value; 
			}
		}
		
		/// <summary>
		/// This property is not available at design-time.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DataField 
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}
		
		/// <summary>
		/// This property is not available at design-time.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Border Border 
		{
			get { return base.Border; }
		}

		/// <summary>
		/// The hooks from here on do nothing or return false: the break never flex-sizes, never
		/// reports a cut position, draws and renders nothing, and writes nothing to the quick
		/// binary stream.
		/// </summary>
		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet styleSheet)
		{
		}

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
			return false;
		}

		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

		void IControlInternal.Draw(IARControlSite surface, GraphicsCache cache, System.Drawing.PointF offset)
		{
		}

		void IControlInternal.Render(GraphicsCache cache, Page page, System.Drawing.PointF pageOffset, float startPos, float endPos)
		{
		}

		void IControlInternal.QuickSave(System.IO.BinaryWriter binWriter)
		{
		}

		void IControlInternal.QuickLoad(System.IO.BinaryReader binReader)
		{
		}

		void IControlInternal.NewIdentity(int cookie)
		{
		}

		void IControlInternal.DisposeIdentity(int cookie)
		{
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
		}

		void IControlInternal.SetSecondaryBoundValue(object val)
		{
		}

		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();
			// When sited in a designer whose root component is a SectionReport, the width is
			// stretched to that report's PrintWidth while the current height is kept. With no site
			// or no root component, the size is left as the base set it.
			if (this is IComponent)
			{
				var site = ((IComponent)this).Site;
				if (site != null)
				{
					var rootComponent = (site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost)?.RootComponent;
					if (rootComponent != null)
					{
						Size = new SizeF(((SectionReport)rootComponent).PrintWidth, Size.Height);
					}
				}
			}
		}

		/// <summary>
		/// This property is not available at design-time.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible
		{
			// This member hides the base Visible rather than overriding it. It only delegates, and
			// it exists so the attributes can keep the property out of the property grid and
			// designer serialization.
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		#endregion
	}
}
