/*
 * Defines the base class for section report controls, which holds a name, visibility, a location
 * and size in inches, a data field, a tag and a lazily created border. Name, Location and Size
 * setters check their values against the owning report held in m_theReport, which is taken from
 * the designer host's root component when a site is assigned or XML is read. The public and
 * internal Draw, Render, FlexSize and CalcCut wrappers first call CompensateForBorder, which
 * resets xMultiplier and yMultiplier from the border styles, and then call the matching explicit
 * IControlInternal method, which the base class leaves empty or returning false. The control
 * persists itself two ways: QuickSave and QuickLoad stream a fixed field order over a BinaryWriter
 * and BinaryReader, and WriteXml and ReadXml store attributes on an XML element. Each loader must
 * read fields in exactly the order its writer wrote them.
 */
namespace GrapeCity.QuaveRen.SectionReportModel
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Drawing;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Security;
    using System.Security.Permissions;
    using System.ComponentModel;
    using GrapeCity.QuaveRen.Export.Pdf.Section;
    using GrapeCity.QuaveRen.Controls.Design;
    using GrapeCity.QuaveRen.Controls;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.Drawing.Gdi;
    using MivoVia;
    using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
    using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
    using VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment;

    /// <summary>
    /// Represents a basic report control.
    /// </summary>
    /// <subgroup>QuaveRen component overview</subgroup>
    /// <topicorder>2</topicorder>
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportControlDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
    [ToolboxItemFilter("GrapeCity.QuaveRen.SectionReportModel.ARControl", ToolboxItemFilterType.Require)]
    [ToolboxItem(false), TypeConverter(typeof(ExpandableObjectConverter))]
    [DescriptionRes("Desc_ARControl")]
    [DesignerSerializer("GrapeCity.QuaveRen.Serializer.ControlCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public class ARControl : IComponent, IPersistControl, IControlInternal
    {
        #region Fields
        /// <summary>
        /// Contains the name of the control. This field is used if the control isn't parented.
        /// </summary>
        private string m_name = string.Empty;
        /// <summary>
        /// Shows whether the control is visible or not.
        /// </summary>
        bool _visible = true;
        /// <summary>
        /// Collection that holds this control; BringToFront and SendToBack return without doing
        /// anything while this is null.
        /// </summary>
        internal ControlCollection m_parentControls;
        /// <summary>
        /// Static and shared by every control. NeedsNameCheck compares it with 3.1, so it stays
        /// true while the value remains at its initial 0.0.
        /// </summary>
        internal static decimal XmlPersistVersion = 0.0M;

        /// <summary>
        /// The version that fixes the TransLate bug
        /// </summary>
        private static readonly decimal _actualLayoutVersion = 3.3M;
        /// <summary>
        /// The version that fixes the TransLate bug
        /// </summary>
        internal static decimal ActualLayoutVersion
        {
            get
            {
                // Always returns the fixed value 3.3; nothing in this class changes it.
                return _actualLayoutVersion;
            }
        }

        /// <summary>
        /// Root component of the designer host, captured when a site is assigned and again in
        /// ReadXml. The Name setter runs report-level checks only when this is a SectionReport, and
        /// the Location and Size setters pass it to SectionReport.IsRunning.
        /// </summary>
        internal object m_theReport = null;
        /// <summary>
        /// Null by default; WriteXml writes a DataField attribute only when this is neither null
        /// nor empty.
        /// </summary>
        internal string m_dataField = null;
        /// <summary>
        /// Stays null until the Border getter first reads it. IsBorderRequired and WriteXml read
        /// this field directly, so a control whose Border was never read gets no border drawn and
        /// no border attributes written. QuickSave and CompensateForBorder go through the getter
        /// and create it.
        /// </summary>
        Border _border = null;
        /// <summary>
        /// Stored in inches. ReadBounds assigns it directly, with no range check and no
        /// LocationChanged call.
        /// </summary>
        internal PointF m_location;
        /// <summary>
        /// Stored in inches. ReadBounds and the sized constructor assign it directly, with no
        /// clamping, no range check and no SizeChanged call.
        /// </summary>
        internal SizeF m_size;
        private ISite site;

        /// <summary>
        /// One seventy-second of an inch, which equals 1 / INCHTOPOINT.
        /// </summary>
        internal const float PADDING = 1 / 72f;
        /// <summary>
        /// Recomputed by each CompensateForBorder call: it starts at 1 and grows with the left and
        /// right border styles.
        /// </summary>
        protected internal float xMultiplier;
        /// <summary>
        /// Counterpart of xMultiplier for the top and bottom border styles.
        /// </summary>
        protected internal float yMultiplier;
        #endregion
        /// <summary>
        /// Points per inch, the factor between this control's inch units and points.
        /// </summary>
        internal const float INCHTOPOINT = 72f;
        /// <summary>
        /// Set by Dispose(bool) so the Disposed event is raised at most once.
        /// </summary>
        bool _isDisposed;
        /// <summary>
        /// Changed only through the internal Parent setter.
        /// </summary>
        object _parent;
        /// <summary>
        /// Provides a data container attached to the control.
        /// Strings are the only data type that's supported in XML serialization.
        /// </summary>
        object m_tag = null;

        internal bool m_bBelowSectionHeight = false;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the control class.
        /// </summary>
        public ARControl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Control class with the specified size.
        /// </summary>
        /// <param name="size">The size, in inches.</param>
        protected ARControl(SizeF size)
        {
            // Stores the size exactly as given: unlike the Size setter, it does not clamp
            // negatives, check the range or call SizeChanged.
            m_size = size;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Releases the resources used by the component.
        /// </summary>
        public void Dispose()
        {
            // Runs the shared disposal path with bdisposing true, then removes this object from
            // the finalization queue.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override this method to clean up any resources being used and raise the Disposed event.
        /// </summary>
        /// <param name="bdisposing">true to release managed resources.</param>
        protected virtual void Dispose(bool bdisposing)
        {
            // A second Dispose call finds the flag already set and raises no second event.
            if (!_isDisposed)
            {
                // The event fires only on the managed path (bdisposing true) and only when there
                // are subscribers.
                if (bdisposing && this.Disposed != null)
                    this.Disposed(this, EventArgs.Empty);
            }

            // The flag is set whether or not the event was raised.
            this._isDisposed = true;
        }

        /// <summary>
        /// This virtual function resets all styles used by a control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void RefreshStyles()
        {
        }

        /// <summary>
        /// When you are rendering controls from your own implementation of native Canvas Surface,
        /// you want to make sure their borders and Location and Size are properly handled.
        /// You can do that in OnRenderControl by calling this method first to compensate
        /// for the border before you start rendering the control. 
        /// </summary>
        /// <param name="xMultiplier">
        /// When this method returns, it contains the change in the x multiplier, or "1"
        /// if there is no border on the left and right sides of the control.
        /// </param>
        /// <param name="yMultiplier">
        /// When this method returns, it contains the change in the y multiplier, or "1"
        /// if there is no border on the top or bottom of the control.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CompensateForBorder(out float xMultiplier, out float yMultiplier)
        {
            ((IControlInternal)this).CompensateForBorder();

            // Copies the values just computed. For example, a Single left border and a Dash right
            // border with no top or bottom border give xMultiplier 1.75 and yMultiplier 1.
            xMultiplier = this.xMultiplier;
            yMultiplier = this.yMultiplier;
        }

        #endregion

        #region Component

        /// <summary>
        /// Explicit ISite. Assigning a site also records the designer host's root component as the
        /// owning report. A null site, or a site with no IDesignerHost service, leaves m_theReport
        /// as it was.
        /// </summary>
        ISite IComponent.Site
        {
            get { return this.site; }
            set
            {
                this.site = value;
                if (site != null)
                {
                    // The designer host comes from the site's service provider; the as cast turns
                    // a missing service into null.
                    IDesignerHost dh = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (dh != null)
                    {
                        m_theReport = dh.RootComponent;
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the component is disposed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler Disposed;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the "parent" container of the control, or null if a control is not parented.
        /// </summary>
        [Browsable(false)]
        public object Parent
        {
            get
            {
                // Null until the internal setter is called.
                return this._parent;
            }

            internal set
            {
                this._parent = value;
            }
        }

        /// <summary>
        /// Determines if the prospective name is acceptable for a control.
        /// </summary>
        /// <param name="name">New control name.</param>
        /// <returns>True if the prospective name is valid.</returns>
        internal static bool IsNameValid(string name)
        {
            // Null and empty names fail straight away.
            var nameIsValid = !string.IsNullOrEmpty(name);
            // The full identifier check runs only when SafeGraphics.IsFullTrust is true; otherwise
            // any non-empty name passes.
            if (nameIsValid && SafeGraphics.IsFullTrust)
                return IsValidLanguageIndependentIdentifier(name);
            return nameIsValid;
        }

        /// <summary>
        /// NoInlining keeps this method as its own JIT unit, so the CodeDom CodeGenerator call is
        /// compiled only when the full-trust branch of IsNameValid actually calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidLanguageIndependentIdentifier(string name)
        {
            // Identifier check from System.CodeDom.Compiler: "textBox1" passes, while "1box" and
            // "my box" fail.
            return CodeGenerator.IsValidLanguageIndependentIdentifier(name);
        }

        /// <summary>
        /// Returns a prefix like 'control' or 'pageBreak', etc. and adds a guid without dashes to it.
        /// </summary>
        /// <param name="prefix">Prefix to name the control.</param>
        /// <returns>New unique name.</returns>
        internal static string GetUniqueName(string prefix)
        {
            // Make sure there is a non-null string for the name.
            prefix = prefix ?? String.Empty;
            // Append the guid and return as new name.
            return prefix + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Adds a number to a name to make it unique and adds it to the list of names.
        /// </summary>
        /// <param name="nameBase">The base name.</param>
        /// <param name="namesList">The list of names.</param>
        /// <returns></returns>
        internal static string IncrementallyNameItem(string nameBase, ArrayList namesList)
        {
            // A null base returns an empty string without looking at the list.
            if (nameBase == null)
                return string.Empty;

            // With no list to compare against, the base name comes back with no number added.
            if (namesList == null)
                return nameBase;

            // Numbering starts at 1, so the result always carries a number even when the bare base
            // is free. For example, base "label" with list {"label1","label2"} tries label1 and
            // label2, then returns "label3". The list is only read, never changed.
            int iter = 1;
            string retVal;

            do
            {
                retVal = nameBase + iter.ToString();
                ++iter;
            }
            while (namesList.Contains(retVal));

            return retVal;
        }

        /// <summary>
        /// Null becomes an empty string; an empty string passes through both replacements
        /// unchanged.
        /// </summary>
        internal static string ParseAndCorrectName(string name)
        {
            if(name == null)
                return string.Empty;

            // Replaces only the first character, and only when it is not a letter or underscore:
            // "1st" becomes "_st".
            name = Regex.Replace(name, @"\A[^\p{L}a-zA-Z_]", "_");
            // Replaces every remaining character that is not a letter, digit or underscore:
            // "my-name 2" becomes "my_name_2". A leading digit was already handled by the previous
            // step.
            return Regex.Replace(name, @"[^\p{L}a-zA-Z\d_]", "_");
        }

        /// <summary>
        /// True while the static XmlPersistVersion is below 3.1.
        /// </summary>
        internal static bool NeedsNameCheck
        {
            get
            {
                return (XmlPersistVersion < 3.1M);
            }
        }

        /// <summary>
        /// Gets or sets an identifier for this control, which can be used to reference it from code.
        /// </summary>
        /// <remarks>
        /// At design time, when you add a control from the Toolbox to the design surface, the control is assigned an initial ID.
        /// Initial ID of a new control is the name of that control with appended number if needed.
        /// If control is the only control of its type on the design surface, number is not appended.
        /// Convention of naming controls with lowercase like TextBox = 'textBox1', Picture = 'picture1' is not used.
        /// </remarks>
        [Category("Design")]
        [Browsable(false)]
        [ParenthesizePropertyName(true)]
        [DescriptionRes("Desc_ARControl_Name")]
        public string Name
        {
            get
            {
                // Without a site, the stored field is the name.
                String val = m_name;
                if (site != null)
                {
                    // When sited, the site's name wins and is also cached back into m_name, so the
                    // field keeps up with renames made through the designer.
                    m_name = val = site.Name;
                }
                return val;
            }
            set
            {
                // Setting the current value again is a no-op, and no validation runs in that case.
                if (m_name != value)
                {
                    // Checks run in order: empty name, identifier rules, ValidateControlName (only
                    // when there is no site), then ValidateSiteName whenever the report is a
                    // SectionReport. The first failure throws a ReportException with
                    // InvalidReport, and m_name stays as it was.
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ReportException(Resources.ControlMustHaveAName) { ErrorCode = ReportProcessingError.InvalidReport};
                    }
                    else if (!ARControl.IsNameValid(value))
                    {
                        throw new ReportException(Resources.ControlsException2) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                    else if (m_theReport != null && m_theReport is SectionReport && site == null && !((SectionReport)m_theReport).ValidateControlName(value))
                    {
                        throw new ReportException(String.Format(Resources.ControlException1, value)) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                    else if (m_theReport != null && m_theReport is SectionReport && !((SectionReport)m_theReport).ValidateSiteName(this, value))
                    {
                        throw new ReportException(String.Format(Resources.ControlsException4, value)) { ErrorCode = ReportProcessingError.InvalidReport };
                    }

                    // Assigned only after every check has passed.
                    m_name = value;

                    // Pushes the new name to the site so the designer agrees with it; the
                    // comparison avoids writing a name the site already has.
                    if (site != null && site.Name != m_name)
                    {
                        site.Name = m_name;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the control is displayed.
        /// The default is True.
        /// </summary>
        [Category("Behavior")]
        [DescriptionRes("Desc_ARControl_Visible"), DefaultValue(true)]
        public bool Visible
        {
            get
            {
                // Render returns early when this is false, and QuickSave and WriteXml persist it.
                return this._visible;
            }

            set
            {
                this._visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the size and location of the control, including its nonclient elements, in pixels,
        /// relative to the parent control.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.RectangleFTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public RectangleF Bounds
        {
            get
            {
                // Built from the virtual Location and Size getters, so overrides in derived
                // controls are honoured.
                return new RectangleF(this.Location, this.Size);
            }
            set
            {
                // Location is set before Size. If the Location check throws, Size is not updated;
                // if Size throws, the new Location has already been applied.
                this.Location = value.Location;
                this.Size = value.Size;
            }
        }

        /// <summary>
        /// Gets or sets the coordinates of the upper-left corner of the control in inches, relative to the upper-left corner of its container.
        /// </summary>
        [DescriptionRes("Desc_ARControl_Location"), Category("Layout"), TypeConverter(typeof(PointFConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual PointF Location // in inches
        {
            get
            {
                return this.m_location;
            }
            set
            {
                // Range checks run only when SectionReport.IsRunning returns false for the owning
                // report; while it is running, any location is accepted.
                if (!SectionReport.IsRunning(m_theReport as SectionReport))
                {
                    // Limits come from BOUNDSCONSTRAINTS, -10000 to 10000 on both axes, so X =
                    // 10001 or X = -10001 throws.
                    if (value.X < BOUNDSCONSTRAINTS.Left || value.X > BOUNDSCONSTRAINTS.Right)
                        throw new ArgumentOutOfRangeException("Location.X", string.Format(GrapeCity.QuaveRen.SectionReportModel.Resources.ControlBoundsException, "Location.X", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right));

                    if (value.Y < BOUNDSCONSTRAINTS.Top || value.Y > BOUNDSCONSTRAINTS.Bottom)
                        throw new ArgumentOutOfRangeException("Location.Y", string.Format(GrapeCity.QuaveRen.SectionReportModel.Resources.ControlBoundsException, "Location.Y", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
                }

                // LocationChanged runs only when the point actually differs, so assigning the same
                // location has no side effect.
                if (this.m_location != value)
                {
                    this.m_location = value;
                    this.LocationChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of a control in inches.
        /// </summary>
        [DescriptionRes("Desc_ARControl_Size"), Category("Layout"), TypeConverter(typeof(Controls.Design.SizeFConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual SizeF Size // in inches
        {
            get
            {
                return this.m_size;
            }
            set
            {
                // Negative parts are clamped to zero before anything else, even while the report
                // is running: (-1, 2) is stored as (0, 2).
                SizeF sz = value;

                if (sz.Width < 0f) sz.Width = 0f;
                if (sz.Height < 0f) sz.Height = 0f;

                if (!SectionReport.IsRunning(m_theReport as SectionReport))
                {
                    // The limit checks use the unclamped value and only its upper bound, so a
                    // width of 10001 throws while a negative width never does; it was already
                    // clamped to 0.
                    if (value.Width > BOUNDSCONSTRAINTS.Right)
                        throw new ArgumentOutOfRangeException("Size.Width", string.Format(GrapeCity.QuaveRen.SectionReportModel.Resources.ControlBoundsException, "Size.Width", 0, BOUNDSCONSTRAINTS.Right));

                    if (value.Height > BOUNDSCONSTRAINTS.Bottom)
                        throw new ArgumentOutOfRangeException("Size.Height", string.Format(GrapeCity.QuaveRen.SectionReportModel.Resources.ControlBoundsException, "Size.Height", 0, BOUNDSCONSTRAINTS.Bottom));
                }

                // SizeChanged runs only when the clamped size differs from the stored one.
                if (m_size != sz)
                {
                    this.m_size = sz;
                    this.SizeChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the x-coordinate of a control's left edge in inches.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Localizable(true)]
        [Browsable(false)]
        [DescriptionRes("Desc_ARControl_Left")]
        [Category("Layout")]
        public float Left
        {
            get
            {
                return this.Location.X;
            }
            set
            {
                // Goes through the Location setter, so the same range check and change
                // notification apply.
                this.Location = new PointF(value, this.m_location.Y);
            }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of a control's top edge in inches.
        /// </summary>
        [Localizable(true), Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(false), DescriptionRes("Desc_ARControl_Top")]
        public float Top
        {
            get
            {
                return this.Location.Y;
            }
            set
            {
                // Goes through the Location setter, so the range check and change notification
                // apply.
                this.Location = new PointF(this.Location.X, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of a control in inches.
        /// </summary>
        [Localizable(true), Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(false), DescriptionRes("Desc_ARControl_Width")]
        public float Width
        {
            get
            {
                return this.Size.Width;
            }
            set
            {
                // Goes through the Size setter, so clamping, the range check and SizeChanged all
                // apply.
                this.Size = new SizeF(value, this.Size.Height);
            }
        }

        /// <summary>
        /// Gets or sets the height of a control in inches.
        /// </summary>
        [Localizable(true), Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(false), DescriptionRes("Desc_ARControl_Height")]
        public float Height
        {
            get
            {
                return this.m_size.Height;
            }

            set
            {
                // Goes through the Size setter, so a negative height is clamped to 0.
                this.Size = new SizeF(this.Size.Width, value);
            }
        }

        /// <summary>
        /// Gets or sets the value to associate with the control. The source can be a field name in the recordset
        /// or an aggregate that's only available at runtime.
        /// </summary>
        /// <remarks>
        /// You can set the DataField property in the Code window using this syntax:
        /// object.DataField = "source"
        /// </remarks>
        [Category("Data"), DefaultValue(null), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("Desc_ARControl_DataField")]
        public virtual string DataField
        {
            get
            {
                return this.m_dataField;
            }
            set
            {
                // Stored without any check; an empty string is kept but not written by WriteXml.
                this.m_dataField = value;
            }
        }


        /// <summary>
        /// Gets an object representing the control's border.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), Browsable(false), DescriptionRes("Desc_ARControl_Border")]
        public virtual Border Border
        {
            get
            {
                // The first read creates a Border and stores it, and later reads return that same
                // instance. Even reading this property gives _border a value.
                return this._border ?? (this._border = new Border());
            }
        }

        /// <summary>
        /// Gets or sets an expression that stores any extra data (a rich object)
        /// that you want to associate with the control.
        /// </summary>
        /// <remarks>Only strings and primitive types can be serialized.
        /// </remarks>
        [Category("Data"), TypeConverter(typeof(System.ComponentModel.StringConverter)), DefaultValue(null), DescriptionRes("Desc_ARControl_Tag")]
        public object Tag
        {
            get
            {
                return this.m_tag;
            }

            set
            {
                // Accepts any object, but both persistence paths store Tag.ToString(), so after a
                // load Tag is always a string or null.
                this.m_tag = value;
            }
        }

        internal RectangleF SpanRect { get; set; }
        #endregion

        #region IControlInternal
        /// <summary>
        /// Starts both multipliers at 1 and adds an amount for each side by style: 0.25 for Single,
        /// Double, Solid, Hairline, Groove8pt and Inset; 0.50 for the dot and dash styles; and 0.75
        /// for Groove16pt. Any other style, such as None, adds nothing. For example, a Solid top
        /// (+0.25) and a Groove16pt bottom (+0.75) give yMultiplier 2. Each axis can reach at most
        /// 2.5. Reading Border here creates it if it was null.
        /// </summary>
        void IControlInternal.CompensateForBorder()
        {
            //Reset multipliers
            xMultiplier = 1f;
            yMultiplier = 1f;

            // The left side contributes to the horizontal multiplier.
            switch (this.Border.LeftStyle)
            {
                case BorderLineStyle.Single:
                case BorderLineStyle.Double:
                case BorderLineStyle.Solid:
                case BorderLineStyle.Hairline:
                case BorderLineStyle.Groove8pt:
                case BorderLineStyle.Inset:
                    xMultiplier += 0.25f;
                    break;
                case BorderLineStyle.Dot:
                case BorderLineStyle.DashDot:
                case BorderLineStyle.DashDotDot:
                case BorderLineStyle.Dash:
                case BorderLineStyle.DashLargeGap:
                case BorderLineStyle.DashSmallGap:
                    xMultiplier += 0.50f;
                    break;
                case BorderLineStyle.Groove16pt:
                    xMultiplier += 0.75f;
                    break;
            }

            // The right side adds to the same horizontal multiplier as the left.
            switch (this.Border.RightStyle)
            {
                case BorderLineStyle.Single:
                case BorderLineStyle.Double:
                case BorderLineStyle.Solid:
                case BorderLineStyle.Hairline:
                case BorderLineStyle.Groove8pt:
                case BorderLineStyle.Inset:
                    xMultiplier += 0.25f;
                    break;
                case BorderLineStyle.Dot:
                case BorderLineStyle.DashDot:
                case BorderLineStyle.DashDotDot:
                case BorderLineStyle.Dash:
                case BorderLineStyle.DashLargeGap:
                case BorderLineStyle.DashSmallGap:
                    xMultiplier += 0.50f;
                    break;
                case BorderLineStyle.Groove16pt:
                    xMultiplier += 0.75f;
                    break;
            }

            // The top side contributes to the vertical multiplier.
            switch (this.Border.TopStyle)
            {
                case BorderLineStyle.Single:
                case BorderLineStyle.Double:
                case BorderLineStyle.Solid:
                case BorderLineStyle.Hairline:
                case BorderLineStyle.Groove8pt:
                case BorderLineStyle.Inset:
                    yMultiplier += 0.25f;
                    break;
                case BorderLineStyle.Dot:
                case BorderLineStyle.DashDot:
                case BorderLineStyle.DashDotDot:
                case BorderLineStyle.Dash:
                case BorderLineStyle.DashLargeGap:
                case BorderLineStyle.DashSmallGap:
                    yMultiplier += 0.50f;
                    break;
                case BorderLineStyle.Groove16pt:
                    yMultiplier += 0.75f;
                    break;
            }

            // The bottom side adds to the same vertical multiplier as the top.
            switch (this.Border.BottomStyle)
            {
                case BorderLineStyle.Single:
                case BorderLineStyle.Double:
                case BorderLineStyle.Solid:
                case BorderLineStyle.Hairline:
                case BorderLineStyle.Groove8pt:
                case BorderLineStyle.Inset:
                    yMultiplier += 0.25f;
                    break;
                case BorderLineStyle.Dot:
                case BorderLineStyle.DashDot:
                case BorderLineStyle.DashDotDot:
                case BorderLineStyle.Dash:
                case BorderLineStyle.DashLargeGap:
                case BorderLineStyle.DashSmallGap:
                    yMultiplier += 0.50f;
                    break;
                case BorderLineStyle.Groove16pt:
                    yMultiplier += 0.75f;
                    break;
            }
        }

        /// <summary>
        /// Routes through the explicit interface method so that it is the single place where this
        /// happens; the base implementation ignores the stylesheet.
        /// </summary>
        internal void SetStyleSheet(MivoVia.StyleSheet styleSheet)
        {
            ((IControlInternal)this).SetStyleSheet(styleSheet);
        }

        /// <summary>
        /// Empty in the base class. ReadXml calls it with the owning report's stylesheet.
        /// </summary>
        void IControlInternal.SetStyleSheet(MivoVia.StyleSheet styleSheet)
        {
        }

        /// <summary>
        /// Empty in the base class; the cookie is ignored.
        /// </summary>
        void IControlInternal.NewIdentity(int cookie)
        {
        }

        /// <summary>
        /// Empty in the base class; the cookie is ignored.
        /// </summary>
        void IControlInternal.DisposeIdentity(int cookie)
        {
        }
        #endregion

        #region GetBounds
        /// <summary>
        /// Retrieves the bounding rectangle for this control, in inches.
        /// </summary>
        [DescriptionRes("Desc_ARControl_GetBounds")]
        public RectangleF GetBounds()
        {
            // Reads the fields directly, bypassing the virtual Location and Size getters that the
            // Bounds property uses.
            return new RectangleF(this.m_location, this.m_size);
        }

        /// <summary>
        /// Sets the bounding rectangle for this control, in inches.
        /// </summary>
        [DescriptionRes("Desc_ARControl_SetBounds")]
        public void SetBounds(RectangleF bounds)
        {
            // Same order as the Bounds setter: Location first, so a failing Size still leaves the
            // new Location applied.
            this.Location = bounds.Location;
            this.Size = bounds.Size;
        }
        #endregion

        #region Flex/Cut/CanCut

        internal bool SupportsFlexSize()
        {
            // Routes to the explicit implementation, which returns false in the base class.
            return ((IControlInternal)this).SupportsFlexSize();
        }
        bool IControlInternal.SupportsFlexSize()
        {
            return false;
        }

        internal bool FlexSize(GraphicsCache cache, ref SizeF size)
        {
            ((IControlInternal)this).CompensateForBorder();
            // Multipliers are refreshed before the flex call. The base implementation returns
            // false and leaves size unchanged.
            return ((IControlInternal)this).FlexSize(cache, ref size);
        }
        bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
        {
            return false;
        }

        internal bool CalcCut(ref float pos)
        {
            ((IControlInternal)this).CompensateForBorder();
            // Multipliers are refreshed first. The base implementation returns false and leaves
            // pos unchanged.
            return ((IControlInternal)this).CalcCut(ref pos);
        }
        bool IControlInternal.CalcCut(ref float pos)
        {
            return false;
        }

        internal bool CanCut(float pos)
        {
            // Unlike FlexSize and CalcCut, this does not recompute the border multipliers first.
            // The base implementation always returns false.
            return ((IControlInternal)this).CanCut(pos);
        }
        bool IControlInternal.CanCut(float pos)
        {
            return false;
        }
        #endregion

        /// <include file='Doc\ARControl.uex' path='docs/doc[@for="ARControl.Draw"]/*' />
        public void Draw(IARControlSite surface, GraphicsCache cache, PointF offset)
        {
            ((IControlInternal)this).CompensateForBorder();
            ((IControlInternal)this).Draw(surface, cache, offset);
        }

        /// <summary>
        /// The base implementation only recomputes the multipliers and draws nothing.
        /// </summary>
        void IControlInternal.Draw(IARControlSite surface, GraphicsCache cache, PointF offset)
        {
            ((IControlInternal)this).CompensateForBorder();
        }

        #region Render
        /// <summary>
        /// Draws one control onto a page. It returns before any output, including ControlInfoEnd,
        /// when the control is hidden. Otherwise it computes the multipliers, lets the control
        /// render, and then draws the border over the content at pageOffset plus the control's
        /// location, sized to the control. The page receives a clone rather than the control's own
        /// Border instance.
        /// </summary>
        internal void Render(GraphicsCache gRef, Page page, PointF pageOffset, float startPos, float endPos)
        {
            //if the control isn't visible returns
            if (!_visible)
                return;
            //performs a multiplier left and right margin compensation
            ((IControlInternal)this).CompensateForBorder();
            //invokes control's render method
            ((IControlInternal)this).Render(gRef, page, pageOffset, startPos, endPos);

            //draws the control's border if it's applicable
            if (IsBorderRequired())
                page.DrawBorder(this._border.Clone(), pageOffset.X + this.m_location.X, pageOffset.Y + this.m_location.Y, 
                    this.m_size.Width, this.m_size.Height);
            // Reached only for visible controls, after the content and the optional border.
            page.ControlInfoEnd();
        }

        private bool IsBorderRequired()
        {
            // No border is drawn when the Border was never read (null field), when it reports
            // IsEmpty, or when the control is a SubReport, CrossSectionControl, PageBreak or Line.
            return _border != null && !(this is SubReport) && !_border.IsEmpty() && !(this is CrossSectionControl) && !(this is PageBreak) && !(this is Line);
        }

        /// <summary>
        /// The base implementation only recomputes the multipliers and renders nothing.
        /// </summary>
        void IControlInternal.Render(GraphicsCache gRef, Page page, PointF pageOffset, float startPos, float endPos)
        {
            ((IControlInternal)this).CompensateForBorder();
        }
        #endregion

        /// <summary>
        /// Must only be called when the report instance is being saved.
        /// </summary>
        void IControlInternal.QuickSave(BinaryWriter binWriter)
        {
            // Routes to the virtual overload so that derived controls can add their own fields.
            QuickSave(binWriter);
        }

        /// <summary>
        /// Called when a report instance is being saved.
        /// </summary>
        protected virtual void WriteBounds(BinaryWriter binWriter)
        {
            // Writes four singles (16 bytes) in X, Y, Width, Height order; ReadBounds reads them
            // back in the same order.
            binWriter.Write(m_location.X);
            binWriter.Write(m_location.Y);
            binWriter.Write(m_size.Width);
            binWriter.Write(m_size.Height);
        }

        /// <summary>
        /// Called when a report instance is being saved.
        /// </summary>
        protected virtual void QuickSave(BinaryWriter binWriter)
        {
            // Stream layout: bounds, visible flag, tag string, a side mask byte, then a style byte
            // and an ARGB int for each side set in the mask. QuickLoad depends on exactly this
            // order.
            WriteBounds(binWriter);
            binWriter.Write(Visible);

            // A null tag is written as an empty string, so after QuickLoad the Tag is "" rather
            // than null.
            if (Tag == null)
                binWriter.Write("");
            else
                binWriter.Write(Tag.ToString());

            // One bit per side that has a style: left 0x01, right 0x02, top 0x04, bottom 0x08. For
            // example, left and bottom borders give 0x09, followed by two style-and-colour pairs
            // (10 bytes).
            byte val = 0;
            if (this.Border.LeftStyle != BorderLineStyle.None)
                val |=(byte) 0x01;
            if (this.Border.RightStyle != BorderLineStyle.None)
                val |= 0x02;
            if (this.Border.TopStyle!= BorderLineStyle.None)
                val |= 0x04;
            if (this.Border.BottomStyle != BorderLineStyle.None)
                val |= 0x08;
            // With no borders, only the zero mask byte is written.
            if (val == 0)
            {
                binWriter.Write((byte)0);
                return;
            }
            // Side data follows in left, right, top, bottom order, matching the bit order.
            binWriter.Write(val);
            if ((val & 0x01) != 0)
            {
                binWriter.Write( (byte)this.Border.LeftStyle );
                binWriter.Write(this.Border.LeftColor.ToArgb());
            }
            if ((val & 0x02) != 0)
            {
                binWriter.Write((byte)this.Border.RightStyle);
                binWriter.Write(this.Border.RightColor.ToArgb());
            }
            if ((val & 0x04) != 0)
            {
                binWriter.Write((byte)this.Border.TopStyle);
                binWriter.Write(this.Border.TopColor.ToArgb());
            }
            if ((val & 0x08) != 0)
            {
                binWriter.Write((byte)this.Border.BottomStyle);
                binWriter.Write(this.Border.BottomColor.ToArgb());
            }
        }

        /// <summary>
        /// Must only be called when the report instance is being restored.
        /// </summary>
        void IControlInternal.QuickLoad(BinaryReader binReader)
        {
            // Routes to the virtual overload so that derived controls can read back what their
            // QuickSave override added.
            QuickLoad(binReader);
        }

        /// <summary>
        /// Called when a report instance is being loaded.
        /// </summary>
        protected virtual void ReadBounds(BinaryReader binReader)
        {
            // Assigns the fields directly, with no range checks and no LocationChanged or
            // SizeChanged call.
            m_location.X = binReader.ReadSingle();
            m_location.Y = binReader.ReadSingle();
            m_size.Width = binReader.ReadSingle();
            m_size.Height = binReader.ReadSingle();
        }

        /// <summary>
        /// Called when a report instance is being restored.
        /// </summary>
        protected virtual void QuickLoad(BinaryReader binReader)
        {
            // Reads in the same order that QuickSave wrote; any change on one side must be
            // mirrored on the other.
            ReadBounds(binReader);
            this.Visible = binReader.ReadBoolean();
            // Tag always comes back as a string, which is empty when it was null at save time.
            Tag = binReader.ReadString();

            byte val = 0;
            val = binReader.ReadByte();
            // A zero mask clears all four styles and leaves the colours as they were.
            if (0 == val)
            {
                this.Border.LeftStyle = BorderLineStyle.None;
                this.Border.RightStyle = BorderLineStyle.None;
                this.Border.TopStyle = BorderLineStyle.None;
                this.Border.BottomStyle = BorderLineStyle.None;
                return;
            }
            // When the mask is non-zero, sides whose bit is clear keep their current style and
            // colour.
            if ((val & 0x01) != 0)
            {
                this.Border.LeftStyle = (BorderLineStyle)binReader.ReadByte();
                // ReadColor turns any colour with zero alpha into Color.Transparent.
                this.Border.LeftColor = ReadColor(binReader);
            }
            if ((val & 0x02) != 0)
            {
                this.Border.RightStyle = (BorderLineStyle)binReader.ReadByte();
                this.Border.RightColor = ReadColor(binReader);
            }
            if ((val & 0x04) != 0)
            {
                this.Border.TopStyle = (BorderLineStyle)binReader.ReadByte();
                this.Border.TopColor = ReadColor(binReader);
            }
            if ((val & 0x08) != 0)
            {
                this.Border.BottomStyle = (BorderLineStyle)binReader.ReadByte();
                this.Border.BottomColor = ReadColor(binReader);
            }
        }
        /// <summary>
        /// Empty in the base class; the value is ignored.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
        }

        /// <summary>
        /// Empty in the base class; the value is ignored.
        /// </summary>
        void IControlInternal.SetSecondaryBoundValue(object val)
        {
        }

        /// <summary>
        /// Called when a report is being written to XML.
        /// </summary>
        protected virtual void WriteBounds(XmlElement controlNode)
        {
            // Each bound is written as inches times 1440, cast to float, in invariant culture; for
            // example, a Left of 0.5 inch is written as "720".
            XmlAttribute xAttr = controlNode.OwnerDocument.CreateAttribute("Left");
            xAttr.Value = ((float)(this.Location.X * 1440)).ToString(CultureInfo.InvariantCulture);
            controlNode.Attributes.Append(xAttr);

            xAttr = controlNode.OwnerDocument.CreateAttribute("Top");
            xAttr.Value = ((float)(this.Location.Y * 1440)).ToString(CultureInfo.InvariantCulture);
            controlNode.Attributes.Append(xAttr);

            xAttr = controlNode.OwnerDocument.CreateAttribute("Width");
            xAttr.Value = ((float)(this.Size.Width * 1440)).ToString(CultureInfo.InvariantCulture);
            controlNode.Attributes.Append(xAttr);

            xAttr = controlNode.OwnerDocument.CreateAttribute("Height");
            xAttr.Value = ((float)(this.Size.Height * 1440)).ToString(CultureInfo.InvariantCulture);
            controlNode.Attributes.Append(xAttr);
        }

        /// <summary>
        /// Called when a report is being read from XML.
        /// </summary>
        protected virtual bool ReadBounds(XmlNode controlNode)
        {
            // Divides each attribute by 1440 back into inches. It returns false at the first
            // missing attribute, and fields read before that point stay assigned. For example,
            // with Left and Top present but Width missing, the location changes, the size does
            // not, and the result is false. A malformed number throws from float.Parse.
            XmlNode node;
            node = controlNode.Attributes.GetNamedItem("Left");
            if (node == null)
                return false;
            this.m_location.X = float.Parse(node.Value, CultureInfo.InvariantCulture) / 1440;

            node = controlNode.Attributes.GetNamedItem("Top");
            if (node == null)
                return false;
            this.m_location.Y = float.Parse(node.Value, CultureInfo.InvariantCulture) / 1440;

            node = controlNode.Attributes.GetNamedItem("Width");
            if (node == null)
                return false;
            this.m_size.Width = float.Parse(node.Value, CultureInfo.InvariantCulture) / 1440;

            node = controlNode.Attributes.GetNamedItem("Height");
            if (node == null)
                return false;
            this.m_size.Height = float.Parse(node.Value, CultureInfo.InvariantCulture) / 1440;
            return true;
        }

        /// <summary>
        /// Notifies the designer only when the control is sited and the site provides
        /// IComponentChangeService; the null member means the whole component is changing.
        /// </summary>
        protected void RaiseOnComponentChanging()
        {
            IComponentChangeService changeService = null;
            if (((IComponent)this).Site != null)
                changeService = ((IComponent)this).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this, null);

        }

        /// <summary>
        /// Paired with RaiseOnComponentChanging; it does nothing without a site or the change
        /// service.
        /// </summary>
        protected void RaiseOnComponentChanged()
        {
            IComponentChangeService changeService = null;
            if (((IComponent)this).Site != null)
                changeService = ((IComponent)this).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanged(this, null, null, null);
        }

        /// <summary>
        /// Name is always written. DataField is written only when non-empty, Visible only when
        /// false, and Tag as its ToString. For the border, only sides with a style are written, and
        /// each colour only when it is not Black. Bounds come last, and the method always returns
        /// true.
        /// </summary>
        protected virtual bool WriteXml(XmlElement controlNode)
        {
            ARUtils.WriteStringAttr(controlNode, "Name", Name);

            if (this.m_dataField != null && this.m_dataField.Length != 0)
            {
                ARUtils.WriteStringAttr(controlNode, "DataField", this.m_dataField);
            }
            if (this._visible != true)
            {
                ARUtils.WriteBoolAttr(controlNode, "Visible", this._visible);
            }
            if (this.m_tag != null)
            {
                ARUtils.WriteStringAttr(controlNode, "Tag", this.m_tag.ToString());
            }


            if (this._border != null)
            {
                if (this._border.LeftStyle != BorderLineStyle.None)
                {
                    // The style enum is stored as an integer via a byte cast; ReadXml truncates it
                    // back to a byte.
                    ARUtils.WriteI4Attr(controlNode, "BorderLeftStyle", (byte)this._border.LeftStyle);
                    // Black is left out because ReadXml sets Black before checking for the colour
                    // attribute.
                    if (this._border.LeftColor != System.Drawing.Color.Black)
                        ARUtils.WriteI4Attr(controlNode, "BorderLeftColor", ARUtils.ColorToRGBInt(this._border.LeftColor));
                }
                if (this._border.TopStyle != BorderLineStyle.None)
                {
                    ARUtils.WriteI4Attr(controlNode, "BorderTopStyle", (byte)this._border.TopStyle);
                    if (this._border.TopColor != System.Drawing.Color.Black)
                        ARUtils.WriteI4Attr(controlNode, "BorderTopColor", ARUtils.ColorToRGBInt(this._border.TopColor));
                }
                if (this._border.RightStyle != BorderLineStyle.None)
                {
                    ARUtils.WriteI4Attr(controlNode, "BorderRightStyle", (byte)this._border.RightStyle);
                    if (this._border.RightColor != System.Drawing.Color.Black)
                        ARUtils.WriteI4Attr(controlNode, "BorderRightColor", ARUtils.ColorToRGBInt(this._border.RightColor));
                }
                if (this._border.BottomStyle != BorderLineStyle.None)
                {
                    ARUtils.WriteI4Attr(controlNode, "BorderBottomStyle", (byte)this._border.BottomStyle);
                    if (this._border.BottomColor != System.Drawing.Color.Black)
                        ARUtils.WriteI4Attr(controlNode, "BorderBottomColor", ARUtils.ColorToRGBInt(this._border.BottomColor));
                }
            }
            // Bounds attributes are added after the name, data and border attributes.
            WriteBounds(controlNode);
            return true;
        }

        protected virtual bool ReadXml(XmlNode controlNode)
        {
            // The changing notice is raised before anything is read, even if the method then
            // returns false.
            RaiseOnComponentChanging();
            XmlNode node;

            node = controlNode.Attributes.GetNamedItem("Name");
            // A missing Name attribute returns false before any field of the control has been
            // changed.
            if (node == null)
                return false;

            // Without a site, the name is stored directly, with no validation and no change to a
            // site.
            if (site == null)
            {
                this.m_name = node.Value;
            }
            else
            {
                // With a site, the name goes through its property descriptor so that the designer
                // sees the change. This happens only when the name differs, which avoids a
                // needless rename.
                PropertyDescriptor propDesc = TypeDescriptor.GetProperties(this)["Name"];
                if (propDesc != null && m_name != null && m_name.CompareTo(node.Value) != 0)
                {
                    propDesc.SetValue(this, node.Value);
                }
            }

            // When the control's properties include a Modifiers entry, it is reset to Private on
            // every load.
            PropertyDescriptor modifiersDesc = TypeDescriptor.GetProperties(this)["Modifiers"];
            if (modifiersDesc != null)
            {
                modifiersDesc.SetValue(this, MemberAttributes.Private);
            }

            // DataField is replaced only when the attribute is present. Unlike Visible and Tag, it
            // is not reset to a default when the attribute is missing.
            node = controlNode.Attributes.GetNamedItem("DataField");
            if (node != null)
                this.m_dataField = node.Value;

            // Reset to the default true first, so a missing attribute means visible.
            this._visible = true;
            XmlNames.ReadBool(controlNode, "Visible", ref this._visible);

            // Reset to null first, so a missing attribute clears any previous tag.
            this.m_tag = null;
            node = controlNode.Attributes.GetNamedItem("Tag");
            if (node != null)
                this.m_tag = node.Value;

            // Missing bounds return false after the name, data field, visibility and tag have
            // already been applied.
            if (!this.ReadBounds(controlNode))
                return false;

            // The existing Border is reused, so sides with no style attribute keep their current
            // settings.
            Border border;
            if (this._border != null)
                border = this._border;
            else
                border = new Border();

            // This holder is reused for all four sides, and each side uses it only when ReadInt32
            // reports that the colour attribute was found.
            int colorValue = 0;

            node = controlNode.Attributes.GetNamedItem("BorderLeftStyle");
            if (node != null)
            {
                // The integer is truncated to a byte before the enum cast, matching the byte cast
                // WriteXml used.
                border.LeftStyle = (BorderLineStyle)((byte)int.Parse(node.Value));
                // Black is the default, and the optional colour attribute overrides it.
                border.LeftColor = System.Drawing.Color.Black;
                if (XmlNames.ReadInt32(controlNode, "BorderLeftColor", ref colorValue))
                {
                    border.LeftColor = ARUtils.RGBIntToColor(colorValue);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderTopStyle");
            if (node != null)
            {
                border.TopStyle = (BorderLineStyle)((byte)int.Parse(node.Value));
                border.TopColor = System.Drawing.Color.Black;
                if (XmlNames.ReadInt32(controlNode, "BorderTopColor", ref colorValue))
                {
                    border.TopColor = ARUtils.RGBIntToColor(colorValue);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderRightStyle");
            if (node != null)
            {
                border.RightStyle = (BorderLineStyle)((byte)int.Parse(node.Value));
                border.RightColor = System.Drawing.Color.Black;
                if (XmlNames.ReadInt32(controlNode, "BorderRightColor", ref colorValue))
                {
                    border.RightColor = ARUtils.RGBIntToColor(colorValue);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderBottomStyle");
            if (node != null)
            {
                border.BottomStyle = (BorderLineStyle)((byte)int.Parse(node.Value));
                border.BottomColor = System.Drawing.Color.Black;
                if (XmlNames.ReadInt32(controlNode, "BorderBottomColor", ref colorValue))
                {
                    border.BottomColor = ARUtils.RGBIntToColor(colorValue);
                }
            }
            // Stores the border, which is a new instance only when none existed before.
            this._border = border;

            // Only sited controls re-resolve the owning report from the designer host and apply
            // its stylesheet.
            if (this.site != null)
            {
                IDesignerHost dh = this.site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (dh != null)
                {
                    this.m_theReport = dh.RootComponent;
                }

                if (m_theReport != null)
                {
                    var parent = m_theReport as SectionReport;

                    // The stylesheet is passed only when the root component is a SectionReport.
                    if (parent != null)
                        ((IControlInternal)this).SetStyleSheet(((IStyleSheetProvider)parent).StyleSheet);
                }
            }
            return true;
        }

        bool IPersistControl.WriteXml(XmlElement controlNode)
        {
            // Routes to the virtual overload so that derived controls can add their own
            // attributes.
            return WriteXml(controlNode);
        }

        bool IPersistControl.ReadXml(XmlNode controlNode)
        {
            // Routes to the virtual overload so that derived controls can read their own
            // attributes.
            return ReadXml(controlNode);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled in only where
        /// DEBUG_CONTROLS is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_CONTROLS")]
        internal static void LogStr(string str)
        {
        }

        /// <summary>
        /// Also conditional on DEBUG_CONTROLS; it appends the text as one line to the named file.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_CONTROLS")]
        internal static void LogStr(string str, string filename)
        {
            // FileMode.Append creates the file if it does not exist, and each call opens and
            // closes it again.
            FileStream fs = new FileStream(filename, System.IO.FileMode.Append);
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);

            sw.WriteLine(str);
            sw.Close();
            fs.Close();
        }


        /// <summary>
        /// Static and shared by all controls: -10000 to 10000 inches on both axes. Location checks
        /// both ends, while Size checks only Right and Bottom as maximums.
        /// </summary>
        protected internal static RectangleF BOUNDSCONSTRAINTS = RectangleF.FromLTRB(-10000, -10000, 10000, 10000);

        internal void LocationChanged()
        {
            // Called from the Location setter only when the value changes; ReadBounds and
            // QuickLoad do not call it.
            InternalLocationChanged();
        }
        /// <summary>
        /// Empty in the base class; derived controls override it to react to moves.
        /// </summary>
        internal virtual void InternalLocationChanged()
        {
        }

        internal void SizeChanged()
        {
            // Called from the Size setter only when the clamped value changes; ReadBounds and
            // QuickLoad do not call it.
            InternalSizeChanged();
        }

        /// <summary>
        /// Empty in the base class; derived controls override it to react to resizing.
        /// </summary>
        internal virtual void InternalSizeChanged()
        {
        }

        #region Conversion Utilities

        /// <summary>
        /// Right, Center and Justify map directly; every other value maps to Left.
        /// </summary>
        internal static TextAlignment AlignCSSToCanvas(ddTextAlignTypes tAlign)
        {
            switch (tAlign)
            {
                case ddTextAlignTypes.Right:
                    return TextAlignment.Right;
                case ddTextAlignTypes.Center:
                    return TextAlignment.Center;
                case ddTextAlignTypes.Justify:
                    return TextAlignment.Justify;
                default:
                    return TextAlignment.Left;
            }
        }

        /// <summary>
        /// Auto, Distribute and DistributeAllLines map directly; any other value falls back to
        /// Auto.
        /// </summary>
        internal static ddTextJustifyTypes JustifyCanvasToCSS(GrapeCity.QuaveRen.Drawing.TextJustify value)
        {
            switch (value)
            {
                case TextJustify.Auto:
                    return ddTextJustifyTypes.Auto;
                case TextJustify.Distribute:
                    return ddTextJustifyTypes.Distribute;
                case TextJustify.DistributeAllLines:
                    return ddTextJustifyTypes.Distribute_all_lines;
                default:
                    return ddTextJustifyTypes.Auto;
            }
        }

        /// <summary>
        /// Inverse of JustifyCanvasToCSS; unmatched values fall back to Auto.
        /// </summary>
        internal static TextJustify JustifyCSSToCanvas(ddTextJustifyTypes justify)
        {
            switch (justify)
            {
                case ddTextJustifyTypes.Auto:
                    return TextJustify.Auto;
                case ddTextJustifyTypes.Distribute:
                    return TextJustify.Distribute;
                case ddTextJustifyTypes.Distribute_all_lines:
                    return TextJustify.DistributeAllLines;
                default:
                    return TextJustify.Auto;
            }
        }

        /// <summary>
        /// Unmatched values map to Inherit, which AlignCSSToCanvas in turn maps to Left.
        /// </summary>
        internal static ddTextAlignTypes AlignCanvasToCSS(TextAlignment tAlign)
        {
            switch (tAlign)
            {
                case TextAlignment.Center:
                    return ddTextAlignTypes.Center;
                case TextAlignment.Left:
                    return ddTextAlignTypes.Left;
                case TextAlignment.Right:
                    return ddTextAlignTypes.Right;
                case TextAlignment.Justify:
                    return ddTextAlignTypes.Justify;
                default:
                    return ddTextAlignTypes.Inherit;
            }
        }

        /// <summary>
        /// Middle and Bottom map directly; everything else, including Top, becomes Top.
        /// </summary>
        internal static VerticalTextAlignment VAlignCSSToCanvas(ddVerticalAlignTypes vAlign)
        {
            switch (vAlign)
            {
                case ddVerticalAlignTypes.Middle:
                    return VerticalTextAlignment.Middle;
                case ddVerticalAlignTypes.Bottom:
                    return VerticalTextAlignment.Bottom;
                default:
                    return VerticalTextAlignment.Top;
            }
        }

        /// <summary>
        /// Inverse of VAlignCSSToCanvas; any value other than Middle or Bottom becomes Top.
        /// </summary>
        internal static ddVerticalAlignTypes VAlignCanvasToCSS(VerticalTextAlignment align)
        {
            switch (align)
            {
                case VerticalTextAlignment.Middle:
                    return ddVerticalAlignTypes.Middle;
                case VerticalTextAlignment.Bottom:
                    return ddVerticalAlignTypes.Bottom;
                default:
                    return ddVerticalAlignTypes.Top;
            }
        }

        /// <summary>
        /// Reads an ARGB int. Any value with zero alpha becomes Color.Transparent and loses its
        /// RGB, so 0x00FF0000 loads as Transparent.
        /// </summary>
        internal Color ReadColor(BinaryReader binReader)
        {
            Color color = Color.FromArgb(binReader.ReadInt32());
            if (color.A == 0)
                color = Color.Transparent;
            return color;
        }
        #endregion

        /// <summary>
        /// Brings this control to the front.
        /// </summary>
        [DescriptionRes("Desc_ARControl_BringToFront")]
        public void BringToFront()
        {
            // An unparented control has no z-order to change, so the call returns silently.
            if (this.m_parentControls == null)
                return;
            this.m_parentControls.BringToFront(this);
        }

        /// <summary>
        /// Sends this control to the back.
        /// </summary>
        [DescriptionRes("Desc_ARControl_SendToBack")]
        public void SendToBack()
        {
            // An unparented control has no z-order to change, so the call returns silently.
            if (this.m_parentControls == null)
                return;
            this.m_parentControls.SendToBack(this);
        }
    }
}
