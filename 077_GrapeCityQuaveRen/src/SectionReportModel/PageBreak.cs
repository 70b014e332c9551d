/*
 * Implements a page-break marker that stays at the left edge, draws nothing and saves only its
 * vertical position and an Enabled flag. When saved to XML, Left, Width and Height are written as
 * zero and only Top comes from Location. When read from XML, the base bounds load first and the
 * height is then snapped to a fixed thin strip. When sited in a designer host, a size change
 * stretches the width to the host report's PrintWidth.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	
	/// <summary>
	/// This control represents a page break in the <see cref="SectionReport">SectionReport</see>. 
	/// </summary>
	[DescriptionRes("Desc_PageBreak")]
	[System.ComponentModel.ToolboxItem(false)]
	[System.ComponentModel.Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportPageBreakDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
	[ToolboxBitmap( typeof( Resources ), "Resources.PageBreak.bmp" )]
	[System.ComponentModel.DefaultProperty("Enabled")]
	[DisplayNameFromResource("PageBreakDisplayName")]
	sealed public class PageBreak : ARControl, Controls.IControlInternal
	{
		/// <summary>
		/// Starts true, and ReadXml resets it to true before reading, so a false value from earlier
		/// cannot carry into a node read later.
		/// </summary>
		private bool m_bEnabled = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBreak">PageBreak control</see> class.
		/// </summary>
		public PageBreak()
		{ }

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[DescriptionRes("Desc_PageBreak_Enabled")]
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
        }

        #endregion

        #region Hide members

        /// <summary>
        /// Override WriteBounds to hide Width/Height properties.
        /// </summary>
        protected override void WriteBounds( System.Xml.XmlElement controlNode )
        {
            // Top is Location.Y times 1440, truncated to int; for example, Y = 0.5 gives 720. The
            // other three attributes are always zero, whatever the real X and Size are.
            ARUtils.WriteI4Attr( controlNode, "Top", (int)( Location.Y * 1440d ) );
            ARUtils.WriteI4Attr( controlNode, "Left", 0 );
            ARUtils.WriteI4Attr( controlNode, "Width", 0 );
            ARUtils.WriteI4Attr( controlNode, "Height", 0 );
        }

        /// <summary>
        /// Overriden for the report to resize PageBreaks properly.
        /// </summary>
        protected override bool ReadBounds( System.Xml.XmlNode controlNode )
        {
            if ( base.ReadBounds( controlNode ) )
            {
                // This is an exact float comparison. Any other height is replaced and the width is
                // forced to 10 at the same time; if the height already matches, the width read by
                // the base is kept.
                if ( Size.Height != 0.055555556f )   // Smallest height available
                {
                    Size = new System.Drawing.SizeF( 10.0F, 0.055555556f ); // Make it 4pt height
                }
                
                return true;
            }
            return false;
        }

        #endregion

        #region XML

        protected override bool WriteXml( System.Xml.XmlElement controlNode )
        {
            // Type is written before the base serializes, so it is present even when base.WriteXml
            // fails and false is returned.
            ARUtils.WriteStringAttr( controlNode, "Type", "AR.PageBreak" );
            if ( !base.WriteXml( controlNode ) )
                return false;

            // Enabled is written only when false, so the default true is left implied by the
            // attribute's absence.
            if ( !this.m_bEnabled )
            {
                ARUtils.WriteBoolAttr( controlNode, "Enabled", false );
            }
            return true;
        }

        protected override bool ReadXml( System.Xml.XmlNode controlNode )
        {
            // RaiseOnComponentChanged fires on both the failure and success paths, so listeners
            // are notified after any read attempt.
            if ( !base.ReadXml( controlNode ) )
            {
                RaiseOnComponentChanged();
                return false;
            }

            // The default true is restored before ReadBool consults the node.
            this.m_bEnabled = true;

            XmlNames.ReadBool( controlNode, "Enabled", ref this.m_bEnabled );
            
            RaiseOnComponentChanged();
            return true;
        }

        #endregion

        #region ARControl properties overridden

        /// <summary>
        /// Get or set the size of this control instance.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        [Browsable( false )]
        public override System.Drawing.SizeF Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        
        /// <summary>
        /// Get or set the location of the control instance.
        /// </summary>
        public override System.Drawing.PointF Location
        {
            get { return ( base.Location ); }
            set
            {
                // Any X is forced to zero, so only Y can be moved, which matches WriteBounds
                // writing Left as zero.
                if ( value.X != 0.0F )
                    value.X = 0.0F; // allow Y changing
                base.Location = value;
            }
        }
        
        #endregion
        
        #region Data bindings
        /// <summary>
        /// DataField is hidden from editors, the property grid and designer serialization, but
        /// still forwards to the base.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string DataField
        {
            get { return base.DataField; }
            set { base.DataField = value; }
        }
		#endregion

		#region Appearance
		
		/// <summary>
		/// Border has only a getter here and is hidden the same way as DataField.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override Border Border
		{
			get { return base.Border; }
		}
		
		#endregion

		#region IControlInternal
		void Controls.IControlInternal.SetStyleSheet( MivoVia.StyleSheet styleSheet ) { }

		/// <summary>
		/// SupportsFlexSize, FlexSize, CalcCut and CanCut all return false, reporting that the
		/// control neither flexes to its content nor can be cut at a position.
		/// </summary>
		bool Controls.IControlInternal.SupportsFlexSize()
		{
			return false;
		}

		bool Controls.IControlInternal.FlexSize( Drawing.Gdi.GraphicsCache gRef, ref System.Drawing.SizeF size )
		{
			return false;
		}

		bool Controls.IControlInternal.CalcCut( ref float pos ) { return false; }

		bool Controls.IControlInternal.CanCut( float pos ) { return false; }

		/// <summary>
		/// Draw and Render are empty, so the control adds no pixels at design time or on a rendered
		/// page.
		/// </summary>
		void Controls.IControlInternal.Draw( Controls.Design.IARControlSite surface,
			Drawing.Gdi.GraphicsCache cache, System.Drawing.PointF offset )
		{ }

		void Controls.IControlInternal.Render( Drawing.Gdi.GraphicsCache cache, Document.Section.Page page,
			System.Drawing.PointF pageOffset, float startPos, float endPos ) { }

		/// <summary>
		/// QuickSave and QuickLoad write and read nothing, so Enabled is persisted only through the
		/// XML methods.
		/// </summary>
		void Controls.IControlInternal.QuickSave( System.IO.BinaryWriter binWriter ) { }
		void Controls.IControlInternal.QuickLoad( System.IO.BinaryReader binReader ) { }

		void Controls.IControlInternal.NewIdentity( int cookie ) { }
		void Controls.IControlInternal.DisposeIdentity( int cookie ) { }

		void Controls.IControlInternal.SetDefaultBoundValue( object val ) { }
		void Controls.IControlInternal.SetSecondaryBoundValue( object val ) { }
		#endregion

		#region Internal methods

		/// <summary>
		/// Sets width to the PrintWidth of the section report when the size changes
		/// </summary>
		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();
			var component = this as System.ComponentModel.IComponent;
			// Returns early when there is no site, no designer host or no root component, leaving
			// the size exactly as it was set.
			if ( component?.Site == null )
				return;
			var host = component.Site.GetService( typeof( System.ComponentModel.Design.IDesignerHost ) ) as System.ComponentModel.Design.IDesignerHost;
			if ( host?.RootComponent == null )
				return;
			// The root component is cast to SectionReport; the width becomes its PrintWidth and
			// the current height is kept.
			Size = new System.Drawing.SizeF( ( (SectionReport)(object)host.RootComponent ).PrintWidth, Size.Height );
		}

		#endregion

		#region Hide

		/// <summary>
		/// Visible is hidden from the property grid and from designer serialization; its getter and
		/// setter pass straight through to the base.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public new bool Visible
		{
			get => base.Visible;
			set => base.Visible = value;
		}
		#endregion Hide
	}
}
