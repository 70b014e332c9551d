/*
 * Holds what every report section control shares: a name checked against the owning report, a
 * visibility flag, a location and size in inches, a lazily created border, a data field and a tag.
 * The owning report sits in m_theReport, which the Site setter and ReadXml fill from the designer
 * host's root component. Whether the report is set decides whether the name checks run and whether
 * SectionReport.IsRunning relaxes the range checks on bounds. Rendering, flex sizing and cutting
 * go through explicit IControlInternal methods that do nothing or return false here, and the
 * wrappers call CompensateForBorder first so the border multipliers are current. State is saved in
 * two forms, a compact binary stream (QuickSave/QuickLoad) and XML attributes with bounds in
 * twips, and each reader must consume exactly what its writer emits, in the same order.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.IO;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Controls.Serialization;
using GrapeCity.QuaveRen.Controls.TypeConverters;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// All controls that can be placed on a report section (a report body or a report header/footer) must be
	/// inherited from the ARControl class.
	/// 
	/// This class provides basic control behavior such as a control's size, location, etc.
	/// </summary>
	[DescriptionRes("Desc_ARControl"), DesignerAttribute("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportControlDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner)), DesignerSerializer("GrapeCity.QuaveRen.Serializer.ControlCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"), TypeConverter(typeof(ExpandableObjectConverter)), ToolboxItemFilter("GrapeCity.QuaveRen.SectionReportModel.ARControl", ToolboxItemFilterType.Require)]
    [ToolboxItem(false)]
    public class ARControl : System.ComponentModel.IComponent, System.IDisposable,
#pragma warning disable 612, 618 
        GrapeCity.QuaveRen.Controls.Design.IPersistControl, GrapeCity.QuaveRen.Controls.IControlInternal
#pragma warning restore 612, 618
    {
        #region Static

        /// <summary>
        /// The current version of the control layout.
        /// </summary>
        internal const decimal ActualLayoutVersion = 3.3M;

        /// <summary>
        /// Bounds constraints of all control inside the report
        /// </summary>
        protected internal static readonly RectangleF BOUNDSCONSTRAINTS = RectangleF.FromLTRB(-10000, -10000, 10000, 10000);

        #endregion

		#region Internal Members

		/// <summary>
		/// Equals 1/INCHTOPOINT to float precision, so with coordinates in inches it amounts to one
		/// point.
		/// </summary>
		internal const float PADDING = 0.013888889f;

		/// <summary>
		/// Points per inch; CalcLineHeight divides point sizes by it to get inches, the unit of
		/// m_location and m_size.
		/// </summary>
		internal const float INCHTOPOINT = 72f;

		/// <summary>
		/// A pointer to the collection where this control is kept.
		/// </summary>
		internal ControlCollection m_parentControls = null;

		/// <summary>
		/// Kept as object and cast to SectionReport where used, so the framework properties below
		/// fall back to defaults while it is null, as for a control that has not been sited or
		/// loaded.
		/// </summary>
		internal object m_theReport = null;

		/// <summary>
		/// Is set true if a control is below the section height and its position is moved to 
		/// keep it visible in the designer.
		/// </summary>
		internal bool m_bBelowSectionHeight = false;

        /// <summary>
        /// Null and empty both mean no bound field; WriteXml omits the attribute in either case.
        /// </summary>
        internal string m_dataField = null;

        /// <summary>
        /// Internal code that writes these fields directly, such as ReadBounds, skips the range
        /// checks, the negative clamping and the change notifications of the Location and Size
        /// setters.
        /// </summary>
        internal PointF m_location = new PointF();
        internal SizeF m_size = new SizeF();

		/// <summary>
		/// Set by the first Dispose call so the Disposed event is raised at most once.
		/// </summary>
		private bool _isDisposed;
		private object _parent;
		private object m_tag;
		/// <summary>
		/// Starts empty; once the control is sited, every read of Name overwrites it with the
		/// site's name.
		/// </summary>
		private string m_name = string.Empty;
		private bool _visible = true;
        #endregion

		#region ARControl Members

		/// <summary>
		/// Public route to the border multipliers: recomputes them through the explicit interface
		/// method and copies them out. For example, a Solid left and a ThickSolid right border with
		/// no top or bottom border yield xMultiplier 1.75 and yMultiplier 1.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		
        public void CompensateForBorder(out float xMultiplier, out float yMultiplier)
		{
			((IControlInternal)this).CompensateForBorder();
			xMultiplier = this.xMultiplier;
			yMultiplier = this.yMultiplier;
		}

		/// <summary>
		/// Written only by IControlInternal.CompensateForBorder; both are zero until it first runs,
		/// and afterwards each is 1 plus a step for each bordered side on its axis.
		/// </summary>
		protected internal float xMultiplier, yMultiplier;
		#endregion

		#region Constructors

		public ARControl()
		{
			
		}

		/// <summary>
		/// Lets a derived control start with a default size. The value goes straight into the
		/// field, so there is no negative clamping, no range check and no SizeChanged call.
		/// </summary>
		protected ARControl(SizeF size)
		{
			this.m_size = size;
		}

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Takes the shared disposal path with managed cleanup, then suppresses finalization;
            // this class declares no finalizer of its own.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        protected virtual void Dispose(bool bdisposing)
        {
            // Only the first call can raise Disposed. The flag is set even when the call passes
            // false, so a later call with true raises nothing either.
            if (!_isDisposed)
            {
                if (bdisposing)
                {
                    if (null != Disposed)
                    {
                        Disposed(this, EventArgs.Empty);
                    }
                }
            }

            _isDisposed = true;
        }

		#endregion

        #region Framework Properties

        /// <summary>
        /// Each service comes from the owning report when one is set. Without a report, DeviceInfo,
        /// TextLayout and ImageService fall back to defaults, while DrawingFactory and
        /// ImageComparisonService yield null, so callers of those two must handle null.
        /// </summary>
        internal DeviceInfo DeviceInfo => ((SectionReport)m_theReport)?.DeviceInfo ?? DeviceInfo.Default;
        /// <summary>
        /// With no report, each read builds a new text layout service.
        /// </summary>
        internal ITextLayoutService TextLayout => ((SectionReport)m_theReport)?.TextLayout ?? new Core.Document.Drawing.Gc.GcTextLayoutService(DeviceInfo.Default);
        internal IImagePersistenceService ImageService => ((SectionReport)m_theReport)?.ImageService ?? Core.Document.Drawing.Gc.GcImagePersistenceService.Instance;
        internal IDrawingFactory DrawingFactory => ((SectionReport)m_theReport)?.DrawingFactory;
		internal IImageComparisonService ImageComparisonService => ((SectionReport)m_theReport)?.ImageComparisonService;

        /// <summary>
        /// Defaults to CrossPlatform when no report is attached.
        /// </summary>
        protected CompatibilityModes CompatibilityMode => ((SectionReport)m_theReport)?.CompatibilityMode ?? CompatibilityModes.CrossPlatform;
        #endregion

		#region IControlInternal Members

        [EditorBrowsable(EditorBrowsableState.Never)]
        
        public virtual void RefreshStyles()
        {
            
        }

		/// <summary>
		/// Stays null until the Border getter first runs, which lets WriteXml and IsBorderRequired
		/// skip all border work for a control that never touched its border.
		/// </summary>
		private Border _border = null;

		#endregion

		#region IComponent Interface
		/// <summary>
		/// When the assigned site offers an IDesignerHost, m_theReport is pointed at the host's
		/// root component. Assigning null, or a site without a host, keeps the previous report
		/// reference.
		/// </summary>
		ISite System.ComponentModel.IComponent.Site
		{
			get
			{
				return site;
			}
			set
			{
				site = value;
				if (site != null)
				{
					IDesignerHost designer = 
						site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if(designer != null)
					{
						m_theReport = designer.RootComponent;
					}
				}
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler Disposed;
		/// <summary>
		/// A non-null site makes Name read through to the site's name.
		/// </summary>
		private System.ComponentModel.ISite site;
		#endregion

		#region IComponent Interface

        /// <summary>
        /// Gets the collection of the controls this one is parented to.
        /// </summary>
        [Browsable(false)]
        public Object Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }
		#endregion

		#region Internal Methods

		/// <summary>
		/// Determines whether a given control's name is valid.
		/// </summary>
		/// <param name="name">A name to evaluate.</param>
		/// <returns>A value indicating whether the given name is valid.</returns>
		internal static bool IsNameValid(string name)
		{
			// Null and empty names are rejected before the identifier check runs.
			if (String.IsNullOrEmpty(name))
			{
				return false;
			}
			return NameValidator.IsValidLanguageIndependentIdentifier(name);
		}

		/// <summary>
		/// Gets a unique control's name prefixed with the given user's prefix.
		/// </summary>
		internal static string GetUniqueName(string prefix)
		{
			// A null prefix becomes empty, so the result is the prefix followed by 32 hex digits
			// of a new GUID with no hyphens. For example, "txt" gives "txt" plus 32 characters.
			if (prefix == null)
				prefix = string.Empty;
			return prefix + Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Generate an incremental name based on given rule
		/// </summary>
		internal static string IncrementallyNameItem(string nameBase, ArrayList namesList)
		{
			// A null base yields an empty string, and a null list returns the base unchanged with
			// no number appended.
			if (nameBase == null)
				return string.Empty;
			if (namesList == null)
				return nameBase;
			// Counting starts at 1 and the first candidate not in the list wins. Base "Label" with
			// {"Label1","Label2"} tries Label1 and Label2, then returns Label3; with {"Label2"} it
			// returns Label1, so gaps are filled first.
			int i = 1;
			string sResult = null;
			do
			{
				sResult = nameBase + i.ToString();
				i++;
			}
			while (namesList.Contains(sResult));
			return sResult;
		}

        /// <summary>
        /// Get the name after checking whether the syntax rule is met. 
        /// If not, use _ to replace the illegal symbol
        /// </summary>
        /// <param name="name">name to parse </param>
        /// <returns>result name</returns>
        internal static string ParseAndCorrectName(string name)
        {
            // A null name yields an empty string rather than throwing.
            if (name == null)
                return string.Empty;

            // The first pass replaces only a leading character that is neither a letter nor an
            // underscore, so "1st name" becomes "_st name".
            name = System.Text.RegularExpressions.Regex.Replace(
                name,
                @"\A[^\p{L}a-zA-Z_]",
                "_"
                );

            // The second pass replaces every remaining character that is not a letter, digit or
            // underscore, so "_st name" becomes "_st_name". An empty string passes through both
            // passes unchanged.
            name = System.Text.RegularExpressions.Regex.Replace(
                name,
                @"[^\p{L}a-zA-Z\d_]",
                "_"
                );

            return name;
        }

		#endregion

        #region Public Framework Properties

		/// <summary>
		/// Gets or sets a control's name.
		/// </summary>
		/// <exception cref="ReportException">
		/// Control name must not be null and must be a valid member name.
		/// </exception>
		[DescriptionRes("Desc_ARControl_Name"), Category("Design"), ParenthesizePropertyName(true), Browsable(false)]
		public string Name
		{
			get
			{
				// When the control is sited, the site's name wins and is copied back into m_name,
				// so the two agree after every read.
				var name = m_name;
				if (site != null)
				{
					name = m_name = site.Name;
				}
				return name;
			}
			set
			{
				// Assigning the current value is a no-op and skips every check below.
				if (m_name != value)
				{
					if (String.IsNullOrEmpty(value))
						throw new ReportException(GrapeCity.QuaveRen.Resources.ControlMustHaveAName)
						{ ErrorCode = ReportProcessingError.InvalidReport };
					if (!IsNameValid(value))
						throw new ReportException(GrapeCity.QuaveRen.Resources.ControlsException2)
						{ ErrorCode = ReportProcessingError.InvalidReport };
					// The report-level name check runs only for an unsited control that belongs to
					// a SectionReport. The site-name check below runs whether or not the control
					// is sited.
					if (null != m_theReport && m_theReport is SectionReport && null == site &&
						!((SectionReport)m_theReport).ValidateControlName(value))
						throw new ReportException(
							String.Format(GrapeCity.QuaveRen.Resources.ControlException1, value))
						{ ErrorCode = ReportProcessingError.InvalidReport };
					if (null != m_theReport && m_theReport is SectionReport && !((SectionReport)m_theReport).ValidateSiteName(this, value))
						throw new ReportException(
							String.Format(GrapeCity.QuaveRen.Resources.ControlsException4, value))
							{ ErrorCode = ReportProcessingError.InvalidReport };

					m_name = value;
					// The site is written only when its name differs from the new one.
					if (null != site && site.Name != m_name)
					{
						site.Name = m_name;
					}
				}
			}
		}

		[DescriptionRes("Desc_ARControl_Visible"),Category("Behavior"),DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.RectangleFTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public RectangleF Bounds
		{
			get
			{
				// Built from the virtual Location and Size, so overrides in derived controls
				// apply; GetBounds reads the fields instead.
				return new RectangleF(this.Location, this.Size);
			}
			set
			{
				// Location is assigned before Size, so an out-of-range location throws before the
				// size is touched.
				this.Location = value.Location;
				this.Size = value.Size;
			}
		}

		[DescriptionRes("Desc_ARControl_Location"),
		 Category("Layout"), TypeConverter(typeof(PointFConverter)),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual PointF Location
		{
			get { return m_location; }
			set
			{
				// The range checks apply only while SectionReport.IsRunning returns false for the
				// owner, which is null here when the owner is not a SectionReport.
				if (!SectionReport.IsRunning(m_theReport as SectionReport))
				{
					// Each axis must lie in BOUNDSCONSTRAINTS, -10000 to 10000 inclusive; an X of
					// 10000.5 throws.
					if(value.X < BOUNDSCONSTRAINTS.Left || value.X > BOUNDSCONSTRAINTS.Right)
					{
						throw new ArgumentOutOfRangeException("Location.X", String.Format(Resources.ControlBoundsException, "Location.X", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));
					}
					if(value.Y < BOUNDSCONSTRAINTS.Top || value.Y > BOUNDSCONSTRAINTS.Bottom)
					{
						throw new ArgumentOutOfRangeException("Location.Y", String.Format(Resources.ControlBoundsException, "Location.Y", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
					}
				}

				// LocationChanged runs only when the value actually changes.
				if (m_location != value)
				{
					m_location = value;
					LocationChanged();
				}
			}
		}

		[DescriptionRes("Desc_ARControl_Size"),
		 Category("Layout"), TypeConverter(typeof(GrapeCity.QuaveRen.Controls.Design.SizeFConverter)),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual SizeF Size
		{
			get{return m_size;}
			set
			{
				// Negative dimensions are clamped to zero in the stored copy, so (-2, 3) is stored
				// as (0, 3).
				SizeF val = value;
				if (val.Width < 0) val.Width = 0;
				if (val.Height < 0) val.Height = 0;
				if (!SectionReport.IsRunning(m_theReport as SectionReport))
				{
					// The upper limit is checked on the incoming value and allows up to 10000 per
					// dimension. Negative values never throw here, because they fall below the
					// limit.
					if(value.Width > BOUNDSCONSTRAINTS.Right)
					{
						throw new ArgumentOutOfRangeException("Size.Width", String.Format(Resources.ControlBoundsException, "Size.Width", 0, BOUNDSCONSTRAINTS.Right));
					}
					if(value.Height > BOUNDSCONSTRAINTS.Bottom)
					{
						throw new ArgumentOutOfRangeException("Size.Height", String.Format(Resources.ControlBoundsException, "Size.Height", 0, BOUNDSCONSTRAINTS.Bottom));
					}
				}

				// SizeChanged runs only when the clamped size differs from the stored one.
				if (m_size != val)
				{
					m_size = val;
					SizeChanged();
				}
			}
		}

		[DescriptionRes("Desc_ARControl_Left"), Category("Layout"),
		 Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Localizable(true)]
		public float Left
		{
			// Reads through the virtual Location; the setter keeps the Y from the field.
			get { return Location.X; }
			set { Location = new PointF(value, m_location.Y); }
		}

		[DescriptionRes("Desc_ARControl_Top"), Category("Layout"),
		 Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Localizable(true)]
		public float Top
		{
			get { return Location.Y; }
			// The setter takes X through the virtual Location and replaces only Y.
			set { Location = new PointF(Location.X, value); }
		}

		[DescriptionRes("Desc_ARControl_Width"), Category("Layout"),
		 Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Localizable(true)]
		public float Width
		{
			get{return Size.Width;}
			// Builds a new size from the current height so only the width changes, with clamping
			// and range checks applied.
			set{Size = new SizeF(value, Size.Height);}
		}

		[DescriptionRes("Desc_ARControl_Height"), Category("Layout"),
		 Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Localizable(true)]
		public float Height
		{
			// The getter reads m_size directly, while the setter goes through Size, so clamping,
			// range checks and SizeChanged apply.
			get {return m_size.Height;}
			set {Size = new SizeF(Size.Width, value);}
		}

		[DescriptionRes("Desc_ARControl_DataField"), Category("Data"), DefaultValue(null)
		, TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public virtual string DataField { get { return m_dataField; } set { m_dataField = value; } }

		[DescriptionRes("Desc_ARControl_Border"),
		 Category("Appearance"), Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual Border Border
		{
			get
			{
				// Reading Border on a control that has none creates and keeps an empty one.
				return _border ?? (_border = new Border());
			}
		}

		[DescriptionRes("Desc_ARControl_Tag"), Category("Data"),
		 DefaultValue(null), TypeConverter(typeof(StringConverter))]
		public object Tag { get { return m_tag; } set { m_tag = value; } }

		internal RectangleF SpanRect { get; set; }
        #endregion

		#region IControlInternal Members
		/// <summary>
		/// Each side adds to its axis's multiplier according to its style: 0.25 for the
		/// normal-weight styles, 0.5 for the Thick variants, 0.75 for ExtraThickSolid, and nothing
		/// for any other style such as None. Left and right feed xMultiplier, top and bottom feed
		/// yMultiplier, so ThickDash on both left and right gives 2.0 and a Dot bottom alone gives
		/// yMultiplier 1.25.
		/// </summary>
		void IControlInternal.CompensateForBorder()
		{
			// Restarting at 1 on every call keeps repeated calls from accumulating. Reading Border
			// below creates a border if none exists.
			xMultiplier = 1;
			yMultiplier = 1;
			switch (Border.LeftStyle)
			{
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot:
				case BorderLineStyle.DashDot:
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.Double:
					xMultiplier += 0.25f;
					break;
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ThickDash:
				case BorderLineStyle.ThickDot:
				case BorderLineStyle.ThickDashDot:
				case BorderLineStyle.ThickDashDotDot:
				case BorderLineStyle.ThickDouble:
					xMultiplier += 0.5f;
					break;
				case BorderLineStyle.ExtraThickSolid:
					xMultiplier += 0.75f;
					break;
			}
			switch (Border.RightStyle)
			{
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot:
				case BorderLineStyle.DashDot:
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.Double:
					xMultiplier += 0.25f;
					break;
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ThickDash:
				case BorderLineStyle.ThickDot:
				case BorderLineStyle.ThickDashDot:
				case BorderLineStyle.ThickDashDotDot:
				case BorderLineStyle.ThickDouble:
					xMultiplier += 0.5f;
					break;
				case BorderLineStyle.ExtraThickSolid:
					xMultiplier += 0.75f;
					break;
			}
			switch (Border.TopStyle)
			{
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot:
				case BorderLineStyle.DashDot:
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.Double:
					yMultiplier += 0.25f;
					break;
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ThickDash:
				case BorderLineStyle.ThickDot:
				case BorderLineStyle.ThickDashDot:
				case BorderLineStyle.ThickDashDotDot:
				case BorderLineStyle.ThickDouble:
					yMultiplier += 0.5f;
					break;
				case BorderLineStyle.ExtraThickSolid:
					yMultiplier += 0.75f;
					break;
			}
			switch (this.Border.BottomStyle)
			{
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot:
				case BorderLineStyle.DashDot:
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.Double:
					yMultiplier += 0.25f;
					break;
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ThickDash:
				case BorderLineStyle.ThickDot:
				case BorderLineStyle.ThickDashDot:
				case BorderLineStyle.ThickDashDotDot:
				case BorderLineStyle.ThickDouble:
					yMultiplier += 0.5f;
					break;
				case BorderLineStyle.ExtraThickSolid:
					yMultiplier += 0.75f;
					break;
			}
		}

		/// <summary>
		/// Internal route to the explicit implementation, which does nothing in the base control.
		/// </summary>
		internal void SetStyleSheet(MivoVia.StyleSheet styleSheet)
		{
			((IControlInternal)this).SetStyleSheet(styleSheet);
		}

		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet styleSheet)
		{
		}

		/// <summary>
		/// The identity hooks do nothing in the base control.
		/// </summary>
		void IControlInternal.NewIdentity(int cookie)
		{
		}

		void IControlInternal.DisposeIdentity(int cookie)
		{
		}

        /// <summary>
        /// The base control never flexes or cuts: FlexSize and CalcCut return false and leave the
        /// ref argument unchanged.
        /// </summary>
        bool IControlInternal.FlexSize(ref SizeF size)
        {
            return false;
        }

        bool IControlInternal.CalcCut(ref float pos)
        {
            return false;
        }

        [DescriptionRes("Desc_ARControl_GetBounds")]
        public RectangleF GetBounds()
        {
            // Reads the fields directly, bypassing any override of Location or Size.
            return new RectangleF(m_location, m_size);
        }

        [DescriptionRes("Desc_ARControl_SetBounds")]
        public void SetBounds(RectangleF bounds)
        {
            // Location is set before Size, so a location out of range throws before the size
            // changes.
            Location = bounds.Location;
            Size = bounds.Size;
        }

        internal bool SupportsFlexSize()
        {
            return ((IControlInternal)this).SupportsFlexSize();

        }
        bool IControlInternal.SupportsFlexSize()
        {
            return false;
        }

        /// <summary>
        /// Refreshes the border multipliers before delegating so the interface method sees current
        /// values; CalcCut below does the same.
        /// </summary>
        internal bool FlexSize(ref System.Drawing.SizeF size)
        {
            ((IControlInternal)this).CompensateForBorder();
            return ((IControlInternal)this).FlexSize(ref size);
        }
        internal bool CalcCut(ref float pos)
        {
            ((IControlInternal)this).CompensateForBorder();
            return ((IControlInternal)this).CalcCut(ref pos);
        }
        internal bool CanCut(float pos)
        {
            return ((IControlInternal)this).CanCut(pos);
        }
		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

        internal void Render(Page page, PointF pageOffset, float startPos, float endPos, DeviceInfo info,
                            ITextLayoutService textLayout, IImagePersistenceService imageService)
        {
            // An invisible control emits nothing, not even the control info markers. Otherwise the
            // drawing is wrapped in ControlInfoBegin and ControlInfoEnd, with bounds from the
            // overridable GetControlBounds.
            if (_visible)
            {
                page.ControlInfoBegin(ControlType, Name, GetControlBounds(pageOffset, startPos, endPos));
                ((IControlInternal)this).CompensateForBorder();
                // A new DrawCanvas wraps the page and the given services for each call.
                Document.Section.DrawCanvas drawCanvas = new Document.Section.DrawCanvas(info, textLayout, imageService, page);
                ((IControlInternal)this).Render(drawCanvas, pageOffset, startPos, endPos);

                // The border is drawn after the content, at the page-offset location with the
                // control's full size, and a clone of the border is passed to the canvas.
                if (IsBorderRequired())
                {
                    drawCanvas.DrawBorder(_border.Clone(), pageOffset.X + m_location.X,
                                         pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);
                }
                page.ControlInfoEnd();
            }
        }

        protected static string NormalizeLineFeeds(string inputString)
        {
            // Null, empty and break-free strings are returned as the same instance.
            if (string.IsNullOrEmpty(inputString) || inputString.IndexOfAny(new[] { '\n', '\r' }) < 0)
                return inputString;

            // The CRLF pair is replaced first, so "a\r\nb" becomes "a\nb" and not two line feeds;
            // any lone CR then becomes LF.
            return inputString.Replace("\r\n", "\n").Replace("\r", "\n");
        }

        protected virtual Document.Section.ControlType ControlType
        {
            // The base control reports no specific type to the page's control info.
            get { return Document.Section.ControlType.None; }
        }

        /// <summary>
        /// The default ignores startPos and endPos and shifts the control rectangle by pageOffset.
        /// Location (1, 2) with offset (0.5, 0.5) gives a rectangle at (1.5, 2.5).
        /// </summary>
        protected virtual RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
        {
            RectangleF bounds = new RectangleF(Location, Size);
            bounds.Offset(pageOffset);
            return bounds;
        }

        private bool IsBorderRequired()
        {
            // A border is drawn only if one was created and it is not empty, and only if the
            // control is not a SubReport, CrossSectionControl, PageBreak or Line.
            return _border != null && !(this is SubReport) && !_border.IsEmpty() && !(this is CrossSectionControl) && !(this is PageBreak) && !(this is Line);
        }

        /// <summary>
        /// The base implementation draws nothing and only refreshes the border multipliers.
        /// </summary>
        void IControlInternal.Render(Document.Section.DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
            ((IControlInternal)this).CompensateForBorder();
        }

		void IControlInternal.QuickSave(BinaryWriter binWriter)
		{
			this.QuickSave(binWriter);
		}

		/// <summary>
		/// Writes four floats in X, Y, Width, Height order; the binary ReadBounds reads them back
		/// in that same order.
		/// </summary>
		protected virtual void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(m_location.X);
			binWriter.Write(m_location.Y);
			binWriter.Write(m_size.Width);
			binWriter.Write(m_size.Height);
		}

		/// <summary>
		/// Stream layout: bounds, Visible, Tag as a string (empty when null), then a flag byte,
		/// then one style byte and one ARGB int for each set side, in left, right, top, bottom
		/// order. A null Tag therefore loads back as an empty string.
		/// </summary>
		protected virtual void QuickSave(BinaryWriter binWriter)
		{
			this.WriteBounds(binWriter);
			binWriter.Write(this.Visible);
			if (this.Tag == null)
				binWriter.Write("");
			else
				binWriter.Write(this.Tag.ToString());
			// Bit 0x01 marks left, 0x02 right, 0x04 top and 0x08 bottom. Left and bottom borders
			// alone give 0x09, followed by two style and color pairs.
			byte nBorderFlags = 0;
			if (this.Border.LeftStyle != BorderLineStyle.None)
				nBorderFlags |= 0x01;
			if (this.Border.RightStyle != BorderLineStyle.None)
				nBorderFlags |= 0x02;
			if (this.Border.TopStyle != BorderLineStyle.None)
				nBorderFlags |= 0x04;
			if (this.Border.BottomStyle != BorderLineStyle.None)
				nBorderFlags |= 0x08;
			// Both branches write the flag byte; zero means no side records follow.
			if (nBorderFlags == 0)
				binWriter.Write((byte)0);
			else
			{
				binWriter.Write(nBorderFlags);
				if ((nBorderFlags & 0x01) != 0)
				{
					binWriter.Write((byte)this.Border.LeftStyle);
					binWriter.Write(this.Border.LeftColor.ToArgb());
				}
				if ((nBorderFlags & 0x02) != 0)
				{
					binWriter.Write((byte)this.Border.RightStyle);
					binWriter.Write(this.Border.RightColor.ToArgb());
				}
				if ((nBorderFlags & 0x04) != 0)
				{
					binWriter.Write((byte)this.Border.TopStyle);
					binWriter.Write(this.Border.TopColor.ToArgb());
				}
				if ((nBorderFlags & 0x08) != 0)
				{
					binWriter.Write((byte)this.Border.BottomStyle);
					binWriter.Write(this.Border.BottomColor.ToArgb());
				}
			}
		}

		void IControlInternal.QuickLoad(BinaryReader binReader)
		{
			QuickLoad(binReader);
		}

		/// <summary>
		/// Writes the fields directly, so no range checks, clamping or change hooks run during a
		/// load.
		/// </summary>
		protected virtual void ReadBounds(BinaryReader binReader)
		{
			m_location.X = binReader.ReadSingle();
			m_location.Y = binReader.ReadSingle();
			m_size.Width = binReader.ReadSingle();
			m_size.Height = binReader.ReadSingle();
		}

		/// <summary>
		/// Must mirror QuickSave exactly, so a derived control that extends one must extend the
		/// other in the same order.
		/// </summary>
		protected virtual void QuickLoad(BinaryReader binReader)
		{
			ReadBounds(binReader);
			this.Visible = binReader.ReadBoolean();
			this.Tag = binReader.ReadString();
			Byte nBorderFlags = 0;
			nBorderFlags = binReader.ReadByte();
			// A zero flag clears all four styles. With a non-zero flag, a side whose bit is clear
			// keeps the style it already had.
			if (nBorderFlags == 0)
			{
				this.Border.LeftStyle = BorderLineStyle.None;
				this.Border.RightStyle = BorderLineStyle.None;
				this.Border.TopStyle = BorderLineStyle.None;
				this.Border.BottomStyle = BorderLineStyle.None;
				return;
			}
			if ((nBorderFlags & 0x01) != 0)
			{
				this.Border.LeftStyle = (BorderLineStyle)binReader.ReadByte();
				this.Border.LeftColor = ReadColor(binReader);
			}
			if ((nBorderFlags & 0x02) != 0)
			{
				this.Border.RightStyle = (BorderLineStyle)binReader.ReadByte();
				this.Border.RightColor = ReadColor(binReader);
			}
			if ((nBorderFlags & 0x04) != 0)
			{
				this.Border.TopStyle = (BorderLineStyle)binReader.ReadByte();
				this.Border.TopColor = ReadColor(binReader);
			}
			if ((nBorderFlags & 0x08) != 0)
			{
				this.Border.BottomStyle = (BorderLineStyle)binReader.ReadByte();
				this.Border.BottomColor = ReadColor(binReader);
			}
		}

        void IControlInternal.SetDefaultBoundValue(object val)
        {
        }

        void IControlInternal.SetSecondaryBoundValue(object val)
        {
        }

        #endregion

        #region Persistence Members

        /// <summary>
        /// Stores inches as twips, 1440 per inch, with invariant culture, so a Left of 0.5 inch is
        /// written as "720". It reads the virtual Location and Size.
        /// </summary>
        protected virtual void WriteBounds(System.Xml.XmlElement controlNode)
		{
			System.Xml.XmlAttribute attr;
			attr = controlNode.OwnerDocument.CreateAttribute("Left");
			attr.Value = ((float)(this.Location.X * 1440f)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Top");
			attr.Value = ((float)(this.Location.Y * 1440f)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Width");
			attr.Value = ((float)(this.Size.Width * 1440f)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Height");
			attr.Value = ((float)(this.Size.Height * 1440f)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
		}

		/// <summary>
		/// Divides by 1440 to get inches and writes the fields directly. It stops at the first
		/// missing attribute and returns false, keeping the values already assigned; a non-numeric
		/// value makes float.Parse throw.
		/// </summary>
		protected virtual bool ReadBounds(System.Xml.XmlNode controlNode)
		{
			System.Xml.XmlNode attribNode = controlNode.Attributes.GetNamedItem("Left");
			if (attribNode == null)
				return false;
			m_location.X = float.Parse(attribNode.Value, System.Globalization.CultureInfo.InvariantCulture)/1440f;
			attribNode = controlNode.Attributes.GetNamedItem("Top");
			if (attribNode == null)
				return false;
			m_location.Y = float.Parse(attribNode.Value, System.Globalization.CultureInfo.InvariantCulture)/1440f;
			attribNode = controlNode.Attributes.GetNamedItem("Width");
			if (attribNode == null)
				return false;
			m_size.Width = float.Parse(attribNode.Value, System.Globalization.CultureInfo.InvariantCulture)/1440f;
			attribNode = controlNode.Attributes.GetNamedItem("Height");
			if (attribNode == null)
				return false;
			m_size.Height = float.Parse(attribNode.Value, System.Globalization.CultureInfo.InvariantCulture)/1440f;
			return true;
		}

		protected void RaiseOnComponentChanging()
		{
			// Notifies the designer's change service only when the control is sited and the
			// service exists; outside a designer the call does nothing.
			System.ComponentModel.Design.IComponentChangeService changeService = null;
			if (((System.ComponentModel.IComponent)this).Site != null)
			{
				changeService = ((System.ComponentModel.IComponent)this).Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService))
		as System.ComponentModel.Design.IComponentChangeService;
			}
			if (changeService != null)
				changeService.OnComponentChanging(this, null);
		}

		protected void RaiseOnComponentChanged()
		{
			// Same lookup as RaiseOnComponentChanging, but it reports the change with no member
			// and no old or new values.
			System.ComponentModel.Design.IComponentChangeService changeService = null;
			if (((System.ComponentModel.IComponent)this).Site != null)
			{
				changeService = ((System.ComponentModel.IComponent)this).Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService))
		as IComponentChangeService;
			}
			if (changeService != null)
				changeService.OnComponentChanged(this, null, null, null);
		}

		/// <summary>
		/// Writes only non-default data: DataField when non-empty, Visible only when false, and Tag
		/// through ToString when set. For each side, a style is written only when it is not None,
		/// and a color, as an RGB int, only when it is not black. A border that was never created
		/// writes nothing, and bounds are always written.
		/// </summary>
		protected virtual bool WriteXml(System.Xml.XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Name", this.Name);
			if (m_dataField != null && m_dataField.Length != 0)
				ARUtils.WriteStringAttr(controlNode, "DataField", m_dataField);
			if (!Visible)
				ARUtils.WriteBoolAttr(controlNode, "Visible", this.Visible);
			if (m_tag != null)
				ARUtils.WriteStringAttr(controlNode, "Tag", m_tag.ToString());
			if (_border != null)
			{
				if (_border.LeftStyle != BorderLineStyle.None)
				{
					ARUtils.WriteI4Attr(controlNode, "BorderLeftStyle", (int)_border.LeftStyle);
					if (_border.LeftColor != Color.Black)
						ARUtils.WriteI4Attr(controlNode, "BorderLeftColor", (int)ARUtils.ColorToRGBInt(_border.LeftColor));
				}
				if (_border.TopStyle != BorderLineStyle.None)
				{
					ARUtils.WriteI4Attr(controlNode, "BorderTopStyle", (int)_border.TopStyle);
					if (_border.TopColor != Color.Black)
						ARUtils.WriteI4Attr(controlNode, "BorderTopColor", (int)ARUtils.ColorToRGBInt(_border.TopColor));
				}
				if (_border.RightStyle != BorderLineStyle.None)
				{
					ARUtils.WriteI4Attr(controlNode, "BorderRightStyle", (int)_border.RightStyle);
					if (_border.RightColor != Color.Black)
						ARUtils.WriteI4Attr(controlNode, "BorderRightColor", (int)ARUtils.ColorToRGBInt(_border.RightColor));
				}
				if (_border.BottomStyle != BorderLineStyle.None)
				{
					ARUtils.WriteI4Attr(controlNode, "BorderBottomStyle", (int)_border.BottomStyle);
					if (_border.BottomColor != Color.Black)
						ARUtils.WriteI4Attr(controlNode, "BorderBottomColor", (int)ARUtils.ColorToRGBInt(_border.BottomColor));
				}
			}
			WriteBounds(controlNode);
			return true;
		}

		protected virtual bool ReadXml(System.Xml.XmlNode controlNode)
		{
			// Raises the changing notification before anything is read; a missing Name then
			// returns false with no data changed.
			RaiseOnComponentChanging();
			// Are we able to parse this ?
			System.Xml.XmlNode attribNode = controlNode.Attributes.GetNamedItem("Name");
			if (attribNode == null)
				return false;
			
			// An unsited control takes the stored name raw, without the Name setter's checks. A
			// sited control is renamed through the Name property descriptor, and only when the
			// name differs.
			if(site == null)
				this.m_name = attribNode.Value;
			else
			{
				// find the property descriptor for "Name"
				PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(this)["Name"];
				if (pd != null && m_name != null && m_name.CompareTo(attribNode.Value) != 0)
				{
					pd.SetValue(this, attribNode.Value);
				}
			}
			// DataField is overwritten only when the attribute is present. Visible and Tag are
			// reset to true and null first, so they take those defaults when absent.
			attribNode = controlNode.Attributes.GetNamedItem("DataField");
			if (attribNode != null)
				m_dataField = attribNode.Value;

			_visible = true;
			XmlNames.ReadBool(controlNode, "Visible", ref _visible);

			m_tag = null;
			attribNode = controlNode.Attributes.GetNamedItem("Tag");
			if (attribNode != null)
				m_tag = attribNode.Value;

			// A missing bounds attribute returns false after the name, data field, visibility and
			// tag have already been applied.
			if (!ReadBounds(controlNode))
				return false;
			
			// The existing border is reused, so a side with no style attribute keeps its previous
			// style and color.
			Border stBorder = null;
			if(_border != null)
				stBorder = _border;
			else
				stBorder = new Border();

			int dwColor = 0;
			attribNode = controlNode.Attributes.GetNamedItem("BorderLeftStyle");
			if (attribNode != null)
			{
				stBorder.LeftStyle = (BorderLineStyle)int.Parse(attribNode.Value);
				// The color falls back to black when its attribute is absent, which matches
				// WriteXml omitting black.
				stBorder.LeftColor = Color.Black;
				if (XmlNames.ReadInt32(controlNode, "BorderLeftColor", ref dwColor))
					stBorder.LeftColor = ARUtils.RGBIntToColor(dwColor);
			}
			attribNode = controlNode.Attributes.GetNamedItem("BorderTopStyle");
			if (attribNode != null)
			{
				stBorder.TopStyle = (BorderLineStyle)int.Parse(attribNode.Value);
				stBorder.TopColor = Color.Black;
				if (XmlNames.ReadInt32(controlNode, "BorderTopColor", ref dwColor))
					stBorder.TopColor = ARUtils.RGBIntToColor(dwColor);
			}
			attribNode = controlNode.Attributes.GetNamedItem("BorderRightStyle");
			if (attribNode != null)
			{
				stBorder.RightStyle = (BorderLineStyle)int.Parse(attribNode.Value);
				stBorder.RightColor = Color.Black;
				if (XmlNames.ReadInt32(controlNode, "BorderRightColor", ref dwColor))
					stBorder.RightColor = ARUtils.RGBIntToColor(dwColor);
			}
			attribNode = controlNode.Attributes.GetNamedItem("BorderBottomStyle");
			if (attribNode != null)
			{
				stBorder.BottomStyle = (BorderLineStyle)int.Parse(attribNode.Value);
				stBorder.BottomColor = Color.Black;
				if (XmlNames.ReadInt32(controlNode, "BorderBottomColor", ref dwColor))
					stBorder.BottomColor = ARUtils.RGBIntToColor(dwColor);
			}
			_border = stBorder;
			// When sited, m_theReport is refreshed from the designer host and the report's style
			// sheet is applied; in the base class applying it does nothing.
			if (site != null)
			{
				// reference the report
				IDesignerHost speedy = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if(speedy != null)
				{
					m_theReport = speedy.RootComponent;
				}
				if (m_theReport != null)
				{
					var report = m_theReport as SectionReport;
					if (null != report)
					{
						((IControlInternal)this).SetStyleSheet(((IStyleSheetProvider)report).StyleSheet);
					}
				}
			}
			return true;
		}
		#endregion

		#region IPersistControl Members
		/// <summary>
		/// Routes the persistence interface to the protected virtuals so derived controls'
		/// overrides take part.
		/// </summary>
		bool GrapeCity.QuaveRen.Controls.Design.IPersistControl.WriteXml(System.Xml.XmlElement controlNode)
		{
			return this.WriteXml(controlNode);
		}

		bool GrapeCity.QuaveRen.Controls.Design.IPersistControl.ReadXml(System.Xml.XmlNode controlNode)
		{
			return this.ReadXml(controlNode);
		}
		#endregion

		#region Logging Helpers
		/// <summary>
		/// With ConditionalAttribute, calls to these methods are compiled only when DEBUG_CONTROLS
		/// is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_CONTROLS")]
		internal static void LogStr(string str)
		{
		}

		[System.Diagnostics.Conditional("DEBUG_CONTROLS")]
		internal static void LogStr(string str, string filename)
		{
			// Appends one line to the named file and creates the file if it does not exist.
			System.IO.FileStream f = new System.IO.FileStream(filename, System.IO.FileMode.Append);
			System.IO.StreamWriter sw = new System.IO.StreamWriter(f);
			sw.WriteLine(str);
			sw.Close();
			f.Close();
		}

		#endregion

		#region Internal Size And Location Notification Methods
		/// <summary>
		/// The setters call this only after a real change; the virtual Internal hooks do nothing in
		/// the base control.
		/// </summary>
		internal void LocationChanged()
		{
			InternalLocationChanged();
		}

		internal virtual void InternalLocationChanged()
		{
		}

		internal void SizeChanged()
		{
			InternalSizeChanged();
		}

		internal virtual void InternalSizeChanged()
		{
		}
		#endregion

		#region Shared Helper Calculations

		/// <summary>
		/// Returns inches: the family's line spacing as a fraction of the em height, times the font
		/// size in points over INCHTOPOINT, plus lineSpacing points over INCHTOPOINT. For a 12 pt
		/// font whose line spacing is 1.15 em and a lineSpacing of 6, that is 1.15 × 12/72 ≈ 0.1917
		/// plus 6/72 ≈ 0.0833, about 0.275 inch.
		/// </summary>
		protected static float CalcLineHeight(Font f, float lineSpacing)
		{
			Font font = f;
			FontFamily ff = font.FontFamily;
			int lineSpace = ff.GetLineSpacing(font.Style);
			float fSizeInInch = font.SizeInPoints;
			return ((float)lineSpace / (float)ff.GetEmHeight(font.Style)) * (fSizeInInch / INCHTOPOINT) + lineSpacing / INCHTOPOINT;
		}
		#endregion

		#region Canvas-CSS Con/Destructors
		internal static GrapeCity.QuaveRen.Document.Section.TextAlignment AlignCSSToCanvas(MivoVia.ddTextAlignTypes tAlign)
		{
			// Any value not listed, Inherit included, falls into the default branch and maps to
			// Left.
			switch (tAlign)
			{
				default:
				case MivoVia.ddTextAlignTypes.Left:
					return Document.Section.TextAlignment.Left;
				case MivoVia.ddTextAlignTypes.Right:
					return Document.Section.TextAlignment.Right;
				case MivoVia.ddTextAlignTypes.Center:
					return Document.Section.TextAlignment.Center;
				case MivoVia.ddTextAlignTypes.Justify:
					return Document.Section.TextAlignment.Justify;
			}
		}

		internal static MivoVia.ddTextJustifyTypes JustifyCanvasToCSS(GrapeCity.QuaveRen.Document.Section.TextJustify value)
		{
			// Auto and any other value map to Auto; only the two distribute modes map to their own
			// values.
			switch (value)
			{
				default:
					return MivoVia.ddTextJustifyTypes.Auto;
				case Document.Section.TextJustify.Distribute:
					return MivoVia.ddTextJustifyTypes.Distribute;
				case Document.Section.TextJustify.DistributeAllLines:
					return MivoVia.ddTextJustifyTypes.Distribute_all_lines;
			}
		}

		internal static GrapeCity.QuaveRen.Document.Section.TextJustify JustifyCSSToCanvas(MivoVia.ddTextJustifyTypes justify)
		{
			switch (justify)
			{
				// Unlisted values map to Auto.
				default:
				case MivoVia.ddTextJustifyTypes.Auto:
					return Document.Section.TextJustify.Auto;
				case MivoVia.ddTextJustifyTypes.Distribute:
					return Document.Section.TextJustify.Distribute;
				case MivoVia.ddTextJustifyTypes.Distribute_all_lines:
					return Document.Section.TextJustify.DistributeAllLines;
			}
		}

		internal static MivoVia.ddTextAlignTypes AlignCanvasToCSS(GrapeCity.QuaveRen.Document.Section.TextAlignment tAlign)
		{
			// Values outside the four listed map to Inherit, so a value that AlignCSSToCanvas sent
			// to Left comes back as Left, not as its original.
			switch (tAlign)
			{
				default:
					return MivoVia.ddTextAlignTypes.Inherit;
				case Document.Section.TextAlignment.Center:
					return MivoVia.ddTextAlignTypes.Center;
				case Document.Section.TextAlignment.Left:
					return MivoVia.ddTextAlignTypes.Left;
				case Document.Section.TextAlignment.Right:
					return MivoVia.ddTextAlignTypes.Right;
				case Document.Section.TextAlignment.Justify:
					return MivoVia.ddTextAlignTypes.Justify;
			}
		}

		internal static Document.Section.VerticalTextAlignment VAlignCSSToCanvas(MivoVia.ddVerticalAlignTypes vAlign)
		{
			switch (vAlign)
			{
				// Unlisted values map to Top; VAlignCanvasToCSS below does the same.
				default:
				case MivoVia.ddVerticalAlignTypes.Top:
					return Document.Section.VerticalTextAlignment.Top;
				case MivoVia.ddVerticalAlignTypes.Middle:
					return Document.Section.VerticalTextAlignment.Middle;
				case MivoVia.ddVerticalAlignTypes.Bottom:
					return Document.Section.VerticalTextAlignment.Bottom;
			}
		}

		internal static MivoVia.ddVerticalAlignTypes VAlignCanvasToCSS(Document.Section.VerticalTextAlignment align)
		{
			switch (align)
			{
				default:
				case Document.Section.VerticalTextAlignment.Top:
					return MivoVia.ddVerticalAlignTypes.Top;
				case Document.Section.VerticalTextAlignment.Middle:
					return MivoVia.ddVerticalAlignTypes.Middle;
				case Document.Section.VerticalTextAlignment.Bottom:
					return MivoVia.ddVerticalAlignTypes.Bottom;
			}
		}

		internal Color ReadColor(BinaryReader binReader)
		{
			// The int is read as ARGB, the same form QuickSave writes.
			int dwColor = binReader.ReadInt32();
			Color color = Color.FromArgb(dwColor);
			// Any color with alpha zero is replaced by Color.Transparent, whatever its RGB
			// channels.
			if (color.A == 0)
			{
				color = Color.Transparent;
			}
			return color;
		}
		#endregion

		#region General Control Services
		[DescriptionRes("Desc_ARControl_BringToFront")]
		public void BringToFront()
		{
			// Does nothing when the control belongs to no ControlCollection; otherwise that
			// collection reorders it. SendToBack below follows the same rule.
			if (m_parentControls == null)
				return;
			m_parentControls.BringToFront(this);
		}
		 
		[DescriptionRes("Desc_ARControl_SendToBack")]
		public void SendToBack()
		{
			if (m_parentControls == null)
				return;
			m_parentControls.SendToBack(this);
		}
		#endregion
	}
}
