using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.AR.TypeConverters;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.FontResolver;
using GrapeCity.QuaveRen.Types;
using MivoVia;
using Configuration = GrapeCity.QuaveRen.Document.Configuration;
using Resources = GrapeCity.QuaveRen.SectionReportModel.Resources;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// This class represents the base control class from which all controls in QuaveRen are derived.
	/// </summary>
	/// <remarks>
	/// This is the base class for all QuaveRen controls. All common properties of all controls are defined
	/// and maintained in this class. For a complete list of members for the class go to <see cref="ARControl"></see> members.
	/// </remarks>
	[DesignerSerializer("GrapeCity.QuaveRen.Serializer.ControlCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ToolboxItem(false)]
	[ToolboxItemFilter("GrapeCity.QuaveRen.SectionReportModel.ARControl", ToolboxItemFilterType.Require)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportControlDesigner, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[DescriptionResourceAttribute("Desc_ARControl")]
	public class ARControl : IComponent, IDisposable, IPersistControl, IControlInternal
	{
		
		/// <summary>
		/// The version decimal.
		/// </summary>
		internal const decimal ActualLayoutVersion = 3.5m;

		internal ControlCollection m_parentControls;
		private string m_name = string.Empty;
		internal object m_theReport;
		internal string m_dataField;
		internal PointF m_location;
		internal SizeF m_size;
		private bool _visible = true;
		private Border _border;

		/// <summary>
		/// The maximum layout space reachable by a control.
		/// </summary>
		/// <value>
		/// [MaxValue,MinValue,MaxValue,MinValue].
		/// </value>
		protected internal static readonly RectangleF BOUNDSCONSTRAINTS = RectangleF.FromLTRB(-10000.0f, -10000.0f,
				10000.0f, 10000.0f);

		internal const float PADDING = 1f / 72f;
		protected internal float xMultiplier;
		protected internal float yMultiplier;
		internal const float INCHTOPOINT = 72F;

		bool _isDisposed;

		private ISite site;

		#region Constructors

		/// <summary>
		/// Initializes a new empty instance of the <see cref="ARControl"></see> class.
		/// </summary>
		/// <overload>
		/// Initializes a new empty instance of the <see cref="ARControl"></see> class.
		/// </overload>
		public ARControl() { }

		/// <overload>
		/// Initializes a new empty instance of the <see cref="ARControl"/> class.
		/// </overload>
		/// <summary>
		/// Initializes a new empty instance of the <see cref="ARControl"/>
		/// class with the specified size.
		/// </summary>
		/// <remarks>
		/// This constructor is protected, since you should not be
		/// creating instances of this class directly in your report
		/// applications. This constructor can only be called by any
		/// classes that derive from ARControl.
		/// </remarks>
		/// <param name="size">The size of the new control.</param>
		protected ARControl(SizeF size)
		{
			m_size = size;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Releases all resources used by this <see cref="ARControl"/>
		/// object.
		/// </summary>
		public void Dispose()
		{
			// Dispose of the component
			Dispose(true);

			// This object is already dead to the user,
			// so clean up all remaining resources that refer to this object
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Disposes the control and all its contained controls.
		/// </summary>
		/// <param name="bdisposing">
		/// <b>true</b> indicates we need
		/// explicitly disposing all resources; <b>false</b> otherwise.
		/// </param>
		protected virtual void Dispose(bool bdisposing)
		{

			// A second Dispose call returns here, so Disposed is raised at most once.
			if (_isDisposed) return;

			if (bdisposing)
			{
				// Disposed is raised only on explicit disposal, not from a finalizer path.
				if (Disposed != null)
					Disposed(this, EventArgs.Empty);
			}
			_isDisposed = true;
		}

		#endregion

		internal DeviceInfo DeviceInfo
		{
			// A control that is not yet attached to a report uses the default device info. The
			// following properties likewise fall back to freshly created services or defaults.
			get { return ((SectionReport)m_theReport)?.DeviceInfo ?? DeviceInfo.Default; }
		}

		/// <summary>
		/// Without a report, every read of this property builds a new layout service, so callers
		/// should hold on to the instance instead of reading it repeatedly.
		/// </summary>
		internal ITextLayoutService TextLayout => ((SectionReport)m_theReport)?.TextLayout ??
		                                          new GcTextLayoutService(new CustomDocumentFontsFactory(GlobalFonts.Fonts),
			                                          new GcTextLayoutService.TextSettings
			                                          {
				                                          LineBreaking = SettingsExtensions.LineBreaking,
			                                          });

		internal IImageConverterService ImageConverterService =>
			((SectionReport) m_theReport)?.ImageConverterService ??
			new GcImageConverterService(new CustomDocumentFontsFactory(GlobalFonts.Fonts));

		internal ITextMetricsProvider MetricsProvider => ((SectionReport) m_theReport)?.MetricsProvider ?? TextMetricsProvider.Default;

		/// <summary>
		/// Gets the compatibility mode of the report that contains this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CompatibilityModes CompatibilityMode =>
			((SectionReport)m_theReport)?.CompatibilityMode ?? CompatibilityModes.CrossPlatform;

		/// <summary>
		/// Lets the control re-adjust the sizes of its child controls.
		/// </summary>
		/// <remarks>
		/// This method is called automatically after a stylesheet
		/// is assigned to this control or an existing stylesheet is
		/// modified. Overriding this method gives a control chance
		/// to recalculate the sizes of its contained controls.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RefreshStyles() { }

		/// <overload>
		/// Gets the xMultiplier and yMultiplier values.
		/// </overload>
		/// <summary>
		/// Gets the xMultiplier and yMultiplier values.
		/// </summary>
		/// <remarks>
		/// This method gets the xMultiplier and yMultiplier values needed for the canvas report,
		/// so that the layout can display report with the proper measurements when borders are present.
		/// </remarks>
		/// <param name="xMultiplier">The full inch width needed when there is a left border.</param>
		/// <param name="yMultiplier">The full inch height needed where there is a top border.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CompensateForBorder(out float xMultiplier, out float yMultiplier)
		{
			((IControlInternal)this).CompensateForBorder();
			// The internal compensation fills the instance fields first, and their values are then
			// copied into the out parameters.
			xMultiplier = this.xMultiplier;
			yMultiplier = this.yMultiplier;
		}

		#region Properties

		ISite IComponent.Site
		{
			get { return site; }
			set
			{
				// Assigning a site also points the control at the designer's root component, so
				// name validation and device settings come from the designed report.
				site = value;
				if (site != null)
				{
					IDesignerHost host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						m_theReport = host.RootComponent;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Occurs when the control is disposing.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler Disposed;
		
		/// <summary>
		/// Gets the parent control that contains this control.
		/// </summary>
		[Browsable(false)]
		public Object Parent
		{
			get { return _parent; }
			internal set { _parent = value; }
		}

		// Determines whether the specified name is valid, returns true if valid.
		internal static bool IsNameValid(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			return IdentifierRules.IsValidLanguageIndependentIdentifier(name);
		}

		// Gets a unique name.
		internal static string GetUniqueName(string prefix)
		{
			// The GUID is formatted with "N", giving 32 hex digits with no dashes, so the result
			// stays a valid identifier when the prefix is one.
			return (prefix != null ? prefix : string.Empty) + Guid.NewGuid().ToString("N");
		}

		internal static string IncrementallyNameItem(string nameBase, ArrayList namesList)
		{
			if (nameBase == null)
			{
				return string.Empty;
			}
			if (namesList == null)
			{
				return nameBase;
			}
			// Tries the suffixes 1, 2, 3, and so on. For "TextBox" with TextBox1 already taken it
			// returns "TextBox2". The loop only ends when a free name is found.
			for (int i = 1; ; i++)
			{
				string str = nameBase + i.ToString();
				if (!namesList.Contains(str))
				{
					return str;
				}
			}
		}

		/// <summary>
		/// Checks the control name for syntax validity and character validity and replaces the
		/// invalid characters with the substitute character.
		/// </summary>
		/// <remarks>This method checks the control name for the following kind of invalidity
		/// of the Right type:
		/// Syntax invalidity:the first character must be a letter or underscore
		/// Character invalidity for characters other than \w, namely, a-zA-Z0-9_.
		/// alphabet characters(from any language), digits and underscore pass the test and
		/// other characters are replaced with the substitute character.</remarks>
		/// <param name="name">The name</param>
		/// <returns>The name with invalid characters replaced</returns>
		internal static string ParseAndCorrectName(string name)
		{
			// A null name becomes an empty string, which IsNameValid still rejects.
			if (name == null)
			{
				return string.Empty;

			}
			//check first character for starting with a letter or an underscore
			name = Regex.Replace(name, "\\A[^\\p{L}a-zA-Z_]", "_");
			//check for every alphabet is a letter or digit or underscore
			return Regex.Replace(name, "[^\\p{L}a-zA-Z\\d_]", "_");
		}

		/// <summary>
		/// Gets or sets the name of the control.
		/// </summary>
		/// <remarks>
		/// The <see cref="Name"/> property lets you set your own
		/// name for a control. The name must be unique within the context
		/// of the report in which it is added.  The name can only include:
		/// alphabetical characters, the underscore and digits (0-9), but must start
		/// with an alphabetical character or an underscore.
		/// </remarks>
		[ParenthesizePropertyName(true)]
		[DescriptionResourceAttribute("Desc_ARControl_Name"), Category("Design")]
		[Browsable(false)]
		public string Name
		{
			get
			{
				// For a sited control the site's name is the source of truth, and reading it
				// overwrites the stored name.
				if (site != null)
					m_name = site.Name;
				return m_name;
			}
			set
			{
				// Validation runs only when the value differs from the stored name. Assigning the
				// same name again does not throw, even if that name is null.
				if (m_name != value)
				{
					if (string.IsNullOrEmpty(value))
					{
						throw new ReportException(Resources.ControlMustHaveAName)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
					}
					if (!IsNameValid(value))
					{
						throw new ReportException(Resources.ControlsException2)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
					}
					// The report-level uniqueness check runs only for an unsited control. The
					// site-name check runs whether or not the control is sited.
					if (m_theReport != null)
					{
						if (m_theReport is SectionReport && site == null &&
								!((SectionReport)m_theReport).ValidateControlName(value))
						{
							throw new ReportException(string.Format(Resources.ControlException1, value))
							{
								ErrorCode = ReportProcessingError.InvalidReport
							};
						}
						
						if (m_theReport is SectionReport && !((SectionReport)m_theReport).ValidateSiteName(this, value))
						{
							throw new ReportException(string.Format(Resources.ControlsException4, value))
							{
								ErrorCode = ReportProcessingError.InvalidReport
							};
						}
					}

					m_name = value;
					// The site name is written back only when it differs, so a designer rename is
					// not triggered again for the same value.
					if ((site != null) && (site.Name != m_name))
						site.Name = m_name;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is visible.
		/// </summary>
		/// <remarks>
		/// If you set the <see cref="Visible"></see> property to False, the control will not be rendered.
		/// </remarks>
		[DefaultValue(true)]
		[DescriptionResourceAttribute("Desc_ARControl_Visible"), Category("Behavior")]
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}

		/// <summary>
		/// Gets or sets the control's position and size.
		/// </summary>
		/// <remarks>
		/// This bounding rectangle encapsulates the control's position
		/// and size.
		/// </remarks>
		[Browsable(false)]
		[TypeConverter(typeof(BoundsConverter))]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public RectangleF Bounds
		{
			get { return new RectangleF(Location, Size); }
			set
			{
				Location = value.Location;
				Size = value.Size;
			}
		}

		/// <summary>
		/// Gets or sets the coordinates of the control relative to the upper-left
		/// corner inside the container/parent (in inches).
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(LocationConverter))]
		[DescriptionResourceAttribute("Desc_ARControl_Location"), Category("Layout")]
		public virtual PointF Location
		{
			get
			{
				return m_location;
			}
			set
			{
				// check against allowable limits
				if ((!SectionReport.IsRunning(m_theReport as SectionReport) && value.Y < BOUNDSCONSTRAINTS.Top)
					|| value.Y > BOUNDSCONSTRAINTS.Bottom)
				{
					throw new ArgumentOutOfRangeException("Location.Y", string.Format(Resources.ControlBoundsException,
						"Location.Y", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom));
				}

				// LocationChanged fires only when the value actually changes, so setting the same
				// point again does nothing.
				if (m_location != value)
				{
					m_location = value;
					LocationChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the height and width of the control (in inches).
		/// </summary>
		/// <remarks>
		/// This structure stores the Height
		/// and Width of an ordered pair of floating point numbers, typically a the dimensions of a rectangle.
		/// </remarks>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(SizeFConverter))]
		[DescriptionResourceAttribute("Desc_ARControl_Size"), Category("Layout")]
		public virtual SizeF Size
		{
			get
			{
				return m_size;
			}
			set
			{
				// A negative width or height is clamped to zero. The upper limit check below still
				// uses the value as passed in, not the clamped size.
				SizeF size = value;
				if (size.Width < 0.0f)
				{
					size.Width = 0.0f;
				}
				if (size.Height < 0.0f)
				{
					size.Height = 0.0f;
				}
				// While the report is running, sizes above the bounds limit are accepted.
				if (!SectionReport.IsRunning(m_theReport as SectionReport))
				{
					if (value.Width > BOUNDSCONSTRAINTS.Right)
						throw new ArgumentOutOfRangeException("Size.Width", string.Format(Resources.ControlBoundsException,
							"Size.Width", 0, BOUNDSCONSTRAINTS.Right));
					if (value.Height > BOUNDSCONSTRAINTS.Bottom)
						throw new ArgumentOutOfRangeException("Size.Height", string.Format(Resources.ControlBoundsException,
							"Size.Height", 0, BOUNDSCONSTRAINTS.Bottom));
				}
				// SizeChanged fires only when the clamped size differs from the stored one.
				if (m_size != size)
				{
					m_size = size;
					SizeChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal (x-axis) coordinate of the control (in inches).
		/// </summary>
		[Browsable(false)]
		[DescriptionResourceAttribute("Desc_ARControl_Left"),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		Localizable(true),
		Category("Layout")]
		public float Left
		{
			get
			{
				return this.Location.X;
			}
			set
			{
				this.Location = new PointF(value, m_location.Y);
			}
		}

		/// <summary>
		/// Gets or sets the vertical (y-axis) coordinate of the control (in inches).
		/// </summary>
		[Browsable(false)]
		[DescriptionResourceAttribute("Desc_ARControl_Top"),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		Localizable(true),
		Category("Layout")]
		public float Top
		{
			get
			{
				return this.Location.Y;
			}
			set
			{
				this.Location = new PointF(this.Location.X, value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the control (in inches).
		/// </summary>
		/// <remarks>
		/// If you set the
		/// <see cref="ARControl.Width"></see> to a lower negative numerical value during design time it may not be visible in the Layout. You need to 
		/// select the control in the designer (i.e. TextBox1) and set a higher postive numerical value.
		/// </remarks>
		[Browsable(false)]
		[DescriptionResourceAttribute("Desc_ARControl_Width"),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		Localizable(true),
		Category("Layout")]
		public float Width
		{
			get
			{
				return this.Size.Width;
			}
			set
			{
				this.Size = new SizeF(value, this.Size.Height);
			}
		}

		/// <summary>
		/// Gets or sets the height of the control (in inches).
		/// </summary>
		/// <remarks>
		/// If you set the <see cref="ARControl.Height"></see> to a lower negative numerical value during design time it may not be visible in the Layout. You need to 
		/// select the control in the designer (i.e. TextBox1) and set a higher postive numerical value.
		/// </remarks>
		[Browsable(false)]
		[DescriptionResourceAttribute("Desc_ARControl_Height"),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		Localizable(true),
		Category("Layout")]
		public float Height
		{
			get
			{
				return m_size.Height;
			}
			set
			{
				this.Size = new SizeF(this.Size.Width, value);
			}
		}


		/// <summary>
		/// Gets or sets a value indicating which column in the related recordset a control is bound to.
		/// </summary>
		/// <remarks>This property can only be set to the name of an existing column in the data source specified by the DataSource property.
		/// The data is displayed in this control using the data settings.
		/// </remarks>
		[DefaultValue(null)]
		[DescriptionResourceAttribute("Desc_ARControl_DataField"), TypeConverter(typeof(DataFieldConverter)), Category("Data")]
		public virtual String DataField
		{
			get { return m_dataField; }
			set { m_dataField = value; }
		}

		/// <summary>
		/// Gets the border for the control.
		/// </summary>
		/// <remarks>
		///	This object has no properties to set in code.
		///	Use the <see cref="Border"></see> property to set what borders will draw around
		///	the control.
		/// </remarks>
		[DescriptionResourceAttribute("Desc_ARControl_Border"), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public virtual Border Border => _border ?? (_border = new Border());

		/// <summary>
		/// Gets or sets a value stored for your own use.
		/// </summary>
		/// <remarks>Use this property for storing unique information you want part of your
		/// control definition.
		/// </remarks>
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		[DescriptionResourceAttribute("Desc_ARControl_Tag"), Category("Data")]
		public object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}

		#region Non Browsable Properties
		internal RectangleF SpanRect { get; set; }
		#endregion
		void IControlInternal.CompensateForBorder()
		{
			// Each multiplier starts at 1 and grows by 0.25 for a single-line side, 0.5 for a
			// double-line side and 0.75 for LineAndAntiAliasedDot. For example, solid left and
			// double right sides give an xMultiplier of 1.75. Styles not listed, such as NoLine,
			// add nothing.
			xMultiplier = 1;
			yMultiplier = 1;
			switch (Border.LeftStyle)
			{
				case BorderLineStyle.Dot:
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot2:
				case BorderLineStyle.Dash2:
				case BorderLineStyle.Dash3:
					xMultiplier += .25F;
					break;
				case BorderLineStyle.DoubleSolid:
				case BorderLineStyle.DoubleDash:
				case BorderLineStyle.DoubleDot:
				case BorderLineStyle.Double2:
				case BorderLineStyle.DoubleDash2:
				case BorderLineStyle.DoubleDash3:
					xMultiplier += .5F;
					break;
				case BorderLineStyle.LineAndAntiAliasedDot:
					xMultiplier += .75F;
					break;
			}
			switch (Border.RightStyle)
			{
				case BorderLineStyle.Dot:
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot2:
				case BorderLineStyle.Dash2:
				case BorderLineStyle.Dash3:
					xMultiplier += .25F;
					break;
				case BorderLineStyle.DoubleSolid:
				case BorderLineStyle.DoubleDash:
				case BorderLineStyle.DoubleDot:
				case BorderLineStyle.Double2:
				case BorderLineStyle.DoubleDash2:
				case BorderLineStyle.DoubleDash3:
					xMultiplier += .5F;
					break;
				case BorderLineStyle.LineAndAntiAliasedDot:
					xMultiplier += .75F;
					break;
			}
			switch (Border.TopStyle)
			{
				case BorderLineStyle.Dot:
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot2:
				case BorderLineStyle.Dash2:
				case BorderLineStyle.Dash3:
					yMultiplier += .25F;
					break;
				case BorderLineStyle.DoubleSolid:
				case BorderLineStyle.DoubleDash:
				case BorderLineStyle.DoubleDot:
				case BorderLineStyle.Double2:
				case BorderLineStyle.DoubleDash2:
				case BorderLineStyle.DoubleDash3:
					yMultiplier += .5F;
					break;
				case BorderLineStyle.LineAndAntiAliasedDot:
					yMultiplier += .75F;
					break;
			}
			switch (Border.BottomStyle)
			{
				case BorderLineStyle.Dot:
				case BorderLineStyle.Solid:
				case BorderLineStyle.Dash:
				case BorderLineStyle.Dot2:
				case BorderLineStyle.Dash2:
				case BorderLineStyle.Dash3:
					yMultiplier += .25F;
					break;
				case BorderLineStyle.DoubleSolid:
				case BorderLineStyle.DoubleDash:
				case BorderLineStyle.DoubleDot:
				case BorderLineStyle.Double2:
				case BorderLineStyle.DoubleDash2:
				case BorderLineStyle.DoubleDash3:
					yMultiplier += .5F;
					break;
				case BorderLineStyle.LineAndAntiAliasedDot:
					yMultiplier += .75F;
					break;
			}
		}

		internal void SetStyleSheet(StyleSheet styleSheet)
		{
			((IControlInternal)this).SetStyleSheet(styleSheet);
		}

		void IControlInternal.SetStyleSheet(StyleSheet styleSheet)
		{
		}

		void IControlInternal.NewIdentity(int cookie) { }

		void IControlInternal.DisposeIdentity(int cookie) { }

		#region API Functions
		/// <summary>
		/// Gets the bounds of the control as a <see cref="RectangleF"/> built from its
		/// <see cref="PointF"/> location and <see cref="SizeF"/> size.
		/// </summary>
		/// <returns>
		/// A <see cref="RectangleF"/> whose upper left corner is the control's location
		/// and whose size is the control's size.
		/// </returns>
		[DescriptionResourceAttribute("Desc_ARControl_GetBounds")]
		public RectangleF GetBounds()
		{
			return new RectangleF(m_location, m_size);
		}

		/// <summary>
		/// Sets the bounds of the control, passing in a <see cref="RectangleF"/>.
		/// </summary>
		/// <param name="bounds">The size and position of the control.</param>
		[DescriptionResourceAttribute("Desc_ARControl_SetBounds")]
		public void SetBounds(RectangleF bounds)
		{
			this.Location = bounds.Location;
			this.Size = bounds.Size;
		}

		internal bool SupportsFlexSize()
		{
			return ((IControlInternal)this).SupportsFlexSize();
		}

		bool IControlInternal.SupportsFlexSize()
		{
			return false;
		}

		internal bool FlexSize(ref SizeF size)
		{
			((IControlInternal)this).CompensateForBorder();
			return ((IControlInternal)this).FlexSize(ref size);
		}

		bool IControlInternal.FlexSize(ref SizeF size)
		{
			return false;
		}

		internal bool CalcCut(ref float pos)
		{
			((IControlInternal)this).CompensateForBorder();
			return ((IControlInternal)this).CalcCut(ref pos);
		}

		bool IControlInternal.CalcCut(ref float pos)
		{
			return false;
		}

		internal bool CanCut(float pos)
		{
			return ((IControlInternal) this).CanCut(pos);
		}

		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

		/// <overload>
		/// This is an internal method used to custom rendering by the QuaveRen rendering engine. You should not call this method.
		/// </overload>
		/// <summary>
		/// This is an internal method used to custom rendering by the QuaveRen rendering engine. You should not call this method.
		/// </summary>
		/// <remarks>This is an internal method that is overridden by control developers to provide rendering services for this control. </remarks>
		internal void Render(GrapeCity.QuaveRen.Core.Document.Page page, PointF pageOffset, float startPos, float endPos, DeviceInfo info, ITextLayoutService textLayout, IImageConverterService imageConverterService)
		{
			// A hidden control writes nothing to the page, not even the control-info begin and end
			// markers.
			if (_visible)
			{
				page.ControlInfoBegin(ControlType, Name, GetControlBounds(pageOffset, startPos, endPos));
				((IControlInternal)this).CompensateForBorder();
				var canvas = new DrawCanvas(info, textLayout, imageConverterService, page);
				((IControlInternal)this).Render(canvas, pageOffset, startPos, endPos);

				// The border is drawn after the control's own content, so it appears on top of it.
				// A clone is passed so that drawing cannot alter the control's border.
				if (IsBorderRequired())
					canvas.DrawBorder(_border.Clone(), pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height);

				page.ControlInfoEnd();
			}
		}

		/// <summary>
		/// Replaces "\r\n" and "\r" line breaks with "\n".
		/// </summary>
		/// <param name="inputString">The text to normalize.</param>
		/// <returns>The text with normalized line breaks.</returns>
		protected static string NormalizeLineFeeds(string inputString)
		{
			// Strings with no line-break characters are returned as they are, without building a
			// new string.
			if (string.IsNullOrEmpty(inputString) || inputString.IndexOfAny(new[] { '\n', '\r' }) < 0)
				return inputString;
			// "\r\n" is replaced first so that a Windows line break becomes a single "\n" and not
			// two.
			return inputString.Replace("\r\n", "\n").Replace("\r", "\n");
		}

		/// <summary>
		/// This is an internal method that is overridden by control developers to provide custom rendering for this control.
		/// </summary>
		protected virtual ControlType ControlType => ControlType.Undefined;

		/// <summary>
		/// Gets the bounds of the control on the page.
		/// </summary>
		/// <param name="pageOffset">The offset of the control's container on the page.</param>
		/// <param name="startPos">The start position of the rendered part.</param>
		/// <param name="endPos">The end position of the rendered part.</param>
		/// <returns>The control bounds moved by the page offset.</returns>
		protected virtual RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			var bounds = new RectangleF(Location, Size);
			bounds.Offset(pageOffset);
			return bounds;
		}

		private bool IsBorderRequired()
		{
			// Sub-reports, cross-section controls, page breaks, lines and input fields never get a
			// border from the base class, and neither does a control whose border was never
			// created or is empty.
			if (_border == null || this is SubReport || _border.IsEmpty())
				return false;
			if (this is CrossSectionControl || this is PageBreak || this is Line)
				return false;
			return !(this is InputField);
		}

		void IControlInternal.Render(GrapeCity.QuaveRen.Document.Section.DrawCanvas page, PointF pageOffset,
			float startPos, float endPos)
		{
			((IControlInternal)this).CompensateForBorder();
		}

		void IControlInternal.QuickSave(BinaryWriter binWriter)
		{
			QuickSave(binWriter);
		}

		/// <summary>
		/// This is an internal method used by the QuaveRen rendering engine and not meant to be called by users.
		/// </summary>
		/// <param name="binWriter">The <see cref="BinaryWriter"/> that will write items to the file.</param>
		protected virtual void WriteBounds(BinaryWriter binWriter)
		{
			binWriter.Write(m_location.X);
			binWriter.Write(m_location.Y);
			binWriter.Write(m_size.Width);
			binWriter.Write(m_size.Height);
		}

		/// <summary>
		/// This is an internal method used by the QuaveRen rendering engine and not meant to be called by users.
		/// </summary>
		/// <remarks>
		/// The command signature uses the .Quickly file definitions. This is an internal method that is
		/// overridden by control developers to provide rendering services for this control.
		/// </remarks>
		/// <param name="binWriter">The <see cref="BinaryWriter"/> that will write items to the file.</param>
		protected virtual void QuickSave(BinaryWriter binWriter)
		{
			// The field order here (bounds, visibility, tag, border) is the binary layout that
			// QuickLoad expects. Derived classes that add data must keep this prefix.
			WriteBounds(binWriter);
			binWriter.Write(Visible);
			// A null tag is written as an empty string, so a tag whose text is empty also loads
			// back as null.
			if (Tag == null)
				binWriter.Write(String.Empty);
			else
				binWriter.Write(Tag.ToString());
			
			// Save Border
			byte borderByte = 0;
			if (Border.LeftStyle != BorderLineStyle.NoLine)
				borderByte |= 0x1;
			if (Border.RightStyle != BorderLineStyle.NoLine)
				borderByte |= 0x2;
			if (Border.TopStyle != BorderLineStyle.NoLine)
				borderByte |= 0x4;
			if (Border.BottomStyle != BorderLineStyle.NoLine)
				borderByte |= 0x8;

			// With no lines only the zero byte is written and no style or color records follow it.
			if (borderByte == 0)
				binWriter.Write((byte)0);
			else
			{
				binWriter.Write(borderByte);
				// Each side that has a line adds one style byte and one 32-bit ARGB color, in
				// left, right, top, bottom order. Sides with NoLine add nothing to the stream.
				if ((borderByte & 0x1) != 0)
				{
					binWriter.Write((byte)Border.LeftStyle);
					binWriter.Write(Border.LeftColor.ToArgb());
				}
				if ((borderByte & 0x2) != 0)
				{
					binWriter.Write((byte)Border.RightStyle);
					binWriter.Write(Border.RightColor.ToArgb());
				}
				if ((borderByte & 0x4) != 0)
				{
					binWriter.Write((byte)Border.TopStyle);
					binWriter.Write(Border.TopColor.ToArgb());
				}
				if ((borderByte & 0x8) != 0)
				{
					binWriter.Write((byte)Border.BottomStyle);
					binWriter.Write(Border.BottomColor.ToArgb());
				}
			}
		}

		void IControlInternal.QuickLoad(BinaryReader binReader)
		{
			QuickLoad(binReader);
		}

		/// <summary>
		/// This is an internal method used by the QuaveRen rendering engine and not meant to be called by users.
		/// </summary>
		/// <param name="binReader">The <see cref="BinaryReader"/> that will read the .Quickly file.</param>
		protected virtual void ReadBounds(BinaryReader binReader)
		{
			m_location.X = binReader.ReadSingle();
			m_location.Y = binReader.ReadSingle();
			m_size.Width = binReader.ReadSingle();
			m_size.Height = binReader.ReadSingle();
		}

		/// <summary>
		/// This is an internal method used by the QuaveRen rendering engine and not meant to be called by users.
		/// </summary>
		/// <remarks>
		/// The command signature uses the .Quickly file definitions. This method is an
		/// internal method that is a part of the QuaveRen rendering engine.
		/// </remarks>
		/// <param name="binReader">The <see cref="BinaryReader"/> that will read the .Quickly file.</param>
		protected virtual void QuickLoad(BinaryReader binReader)
		{
			// Reads the fields in exactly the order QuickSave wrote them. Bounds go straight into
			// the fields, so the range checks and change hooks of Location and Size are skipped.
			ReadBounds(binReader);
			Visible = binReader.ReadBoolean();
			string tagString = binReader.ReadString();
			// An empty string stands for a null tag, which mirrors what QuickSave writes.
			if (tagString == String.Empty)
				Tag = null;
			else
				Tag = tagString;

			// Load Border
			byte border = binReader.ReadByte();
			// A zero mask clears all four sides. With a nonzero mask, only the flagged sides are
			// set and the other sides keep whatever style they had before the load.
			if (border == 0)
			{
				Border.LeftStyle = BorderLineStyle.NoLine;
				Border.RightStyle = BorderLineStyle.NoLine;
				Border.TopStyle = BorderLineStyle.NoLine;
				Border.BottomStyle = BorderLineStyle.NoLine;
			}
			else
			{
				if ((border & 0x1) != 0)
				{
					Border.LeftStyle = (BorderLineStyle)binReader.ReadByte();
					Border.LeftColor = ReadColor(binReader);
				}
				if ((border & 0x2) != 0)
				{
					Border.RightStyle = (BorderLineStyle)binReader.ReadByte();
					Border.RightColor = ReadColor(binReader);
				}
				if ((border & 0x4) != 0)
				{
					Border.TopStyle = (BorderLineStyle)binReader.ReadByte();
					Border.TopColor = ReadColor(binReader);
				}
				if ((border & 0x8) != 0)
				{
					Border.BottomStyle = (BorderLineStyle)binReader.ReadByte();
					Border.BottomColor = ReadColor(binReader);
				}
			}
		}

		void IControlInternal.SetDefaultBoundValue(object val) { }
		void IControlInternal.SetSecondaryBoundValue(object val) { }

		/// <summary>
		/// Writes the bounds to the XML.
		/// </summary>
		/// <param name="controlNode">The <see cref="XmlElement">xml element</see> that will contain the layout defintion XML.</param>
		protected virtual void WriteBounds(XmlElement controlNode)
		{
			XmlAttribute attr;
			// Inches are written as twips with the invariant culture, so the layout reads the same
			// under any locale; 1.5 inches becomes "2160".
			attr = controlNode.OwnerDocument.CreateAttribute("Left");
			attr.Value = ((float)this.Location.X * 1440F).ToString(CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Top");
			attr.Value = ((float)this.Location.Y * 1440F).ToString(CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Width");
			attr.Value = ((float)this.Size.Width * 1440F).ToString(CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
			attr = controlNode.OwnerDocument.CreateAttribute("Height");
			attr.Value = ((float)this.Size.Height * 1440F).ToString(CultureInfo.InvariantCulture);
			controlNode.Attributes.Append(attr);
		}

		/// <summary>
		/// Reads the bounds from the XML layout file.
		/// </summary>
		/// <param name="controlNode">The xml with the control definition.</param>
		protected virtual bool ReadBounds(XmlNode controlNode)
		{
			// Returns false at the first missing attribute, so the values read before it are
			// already stored in the control and the rest keep their old values.
			XmlNode attr = controlNode.Attributes.GetNamedItem("Left");
			if (attr == null)
				return false;
			// Layout XML stores positions and sizes in twips, 1440 per inch; a Left of 2880 reads
			// back as 2.0 inches. An attribute that is not a valid invariant-culture number makes
			// float.Parse throw instead of returning false.
			m_location.X = float.Parse(attr.Value, CultureInfo.InvariantCulture) / 1440F; ;
			attr = controlNode.Attributes.GetNamedItem("Top");
			if (attr == null)
				return false;
			m_location.Y = float.Parse(attr.Value, CultureInfo.InvariantCulture) / 1440F;
			attr = controlNode.Attributes.GetNamedItem("Width");
			if (attr == null)
				return false;
			m_size.Width = float.Parse(attr.Value, CultureInfo.InvariantCulture) / 1440F;
			attr = controlNode.Attributes.GetNamedItem("Height");
			if (attr == null)
				return false;
			m_size.Height = float.Parse(attr.Value, CultureInfo.InvariantCulture) / 1440F;
			return true;
		}

		/// <summary>
		/// Notifies the designer that the control is about to change.
		/// </summary>
		protected void RaiseOnComponentChanging()
		{
			IComponentChangeService change = null;
			if (((IComponent)this).Site != null)
				change = ((IComponent)this).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (change != null)
				change.OnComponentChanging(this, null);
		}

		/// <summary>
		/// Notifies the designer that the control has changed.
		/// </summary>
		protected void RaiseOnComponentChanged()
		{
			IComponentChangeService change = null;
			if (((IComponent)this).Site != null)
				change = ((IComponent)this).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (change != null)
				change.OnComponentChanged(this, null, null, null);
		}

		/// <summary>
		/// Writes the ARControl to the xml layout report definition.
		/// </summary>
		/// <param name="controlNode">The <see cref="XmlElement">xml element</see> that will contain the layout defintion XML.</param>
		/// <returns>
		/// <b>true</b> if the write opertaion succeeded; otherwise <b>false</b>.
		/// </returns>
		protected virtual bool WriteXml(XmlElement controlNode)
		{
			// Name is always written, since ReadXml rejects a node without it. The other
			// attributes are left out when they hold default values (empty data field, visible,
			// null tag, NoLine, black) to keep the layout small.
			ControlAttributeWriter.WriteStringAttr(controlNode, "Name", Name);
			if (m_dataField != null && m_dataField.Length > 0)
				ControlAttributeWriter.WriteStringAttr(controlNode, "DataField", m_dataField);
			if (_visible == false)
				ControlAttributeWriter.WriteBoolAttr(controlNode, "Visible", _visible);
			if (m_tag != null)
				ControlAttributeWriter.WriteStringAttr(controlNode, "Tag", m_tag.ToString());
			if (_border != null)
			{
				if (_border.LeftStyle != BorderLineStyle.NoLine)
				{
					ControlAttributeWriter.WriteI4Attr(controlNode, "BorderLeftStyle", (int)_border.LeftStyle);
					if (_border.LeftColor != Color.Black)
						ControlAttributeWriter.WriteI4Attr(controlNode, "BorderLeftColor", ControlAttributeWriter.ColorToRGBInt(_border.LeftColor));
				}
				if (_border.TopStyle != BorderLineStyle.NoLine)
				{
					ControlAttributeWriter.WriteI4Attr(controlNode, "BorderTopStyle", (int)_border.TopStyle);
					if (_border.TopColor != Color.Black)
						ControlAttributeWriter.WriteI4Attr(controlNode, "BorderTopColor", ControlAttributeWriter.ColorToRGBInt(_border.TopColor));
				}
				if (_border.RightStyle != BorderLineStyle.NoLine)
				{
					ControlAttributeWriter.WriteI4Attr(controlNode, "BorderRightStyle", (int)_border.RightStyle);
					if (_border.RightColor != Color.Black)
						ControlAttributeWriter.WriteI4Attr(controlNode, "BorderRightColor", ControlAttributeWriter.ColorToRGBInt(_border.RightColor));
				}
				if (_border.BottomStyle != BorderLineStyle.NoLine)
				{
					ControlAttributeWriter.WriteI4Attr(controlNode, "BorderBottomStyle", (int)_border.BottomStyle);
					if (_border.BottomColor != Color.Black)
						ControlAttributeWriter.WriteI4Attr(controlNode, "BorderBottomColor", ControlAttributeWriter.ColorToRGBInt(_border.BottomColor));
				}
			}
			// Bounds are written last. The reader finds attributes by name, so the order only
			// affects how the XML looks.
			WriteBounds(controlNode);
			return true;
		}

		/// <summary>
		/// reads the ARControl from the xml layout report definition.
		/// </summary>
		/// <param name="controlNode">The <see cref="XmlNode">xml node</see> containg the layout defintion XML.</param>
		/// <returns>
		/// <b>true</b> if the read opertaion succeeded; otherwise <b>false</b>.
		/// </returns>
		protected virtual bool ReadXml(XmlNode controlNode)
		{
			// The designer is told a change is starting before any field is touched. An early
			// return of false below leaves the changing call without a matching changed call.
			RaiseOnComponentChanging();
			XmlNode attr = controlNode.Attributes.GetNamedItem("Name");
			if (attr != null)
			{
				// Without a site the name is stored directly, skipping the Name setter's
				// validation. A sited control goes through the property descriptor, so the
				// designer and site name stay in step.
				if (site == null)
					m_name = attr.Value;
				else
				{
					PropertyDescriptor nameDescr = TypeDescriptor.GetProperties(this)["Name"];
					if (nameDescr != null && m_name != null && m_name.CompareTo(attr.Value) != 0)
					{
						nameDescr.SetValue(this, attr.Value);
					}
				}
			}
			else
			{
				// A node without a Name attribute is rejected before any other field is read.
				return false;
			}
			attr = controlNode.Attributes.GetNamedItem("DataField");
			if (attr != null)
			{
				m_dataField = attr.Value;
			}
			// Visible is reset to true first, because the writer emits the attribute only when it
			// is false; a missing attribute therefore means visible.
			_visible = true;
			AttributeReader.ReadBool(controlNode, "Visible", ref _visible);
			// The tag is cleared before reading so that a node with no Tag attribute loads as null
			// rather than keeping a previous value.
			m_tag = null;
			attr = controlNode.Attributes.GetNamedItem("Tag");
			if (attr != null)
			{
				m_tag = attr.Value;
			}
			if (!ReadBounds(controlNode))
				return false;
			// The existing border object is reused when there is one, so sides with no style
			// attribute keep their current settings.
			Border border = null;
			if (_border != null)
				border = _border;
			else
				border = new Border();
			// The color variable is shared by all four sides. Each side only uses it when
			// ReadInt32 reports that the attribute was found.
			int color = 0;
			attr = controlNode.Attributes.GetNamedItem("BorderLeftStyle");
			if (attr != null)
			{
				// The style is parsed with the current culture and no range check, and a
				// non-numeric value throws.
				border.LeftStyle = (BorderLineStyle)int.Parse(attr.Value);
				// The color defaults to black when no color attribute is present. This mirrors
				// WriteXml, which leaves out the color for black lines.
				border.LeftColor = Color.Black;
				if (AttributeReader.ReadInt32(controlNode, "BorderLeftColor", ref color))
					border.LeftColor = ControlAttributeWriter.RGBIntToColor(color);
			}
			attr = controlNode.Attributes.GetNamedItem("BorderTopStyle");
			if (attr != null)
			{
				border.TopStyle = (BorderLineStyle)int.Parse(attr.Value);
				border.TopColor = Color.Black;
				if (AttributeReader.ReadInt32(controlNode, "BorderTopColor", ref color))
					border.TopColor = ControlAttributeWriter.RGBIntToColor(color);
			}
			attr = controlNode.Attributes.GetNamedItem("BorderRightStyle");
			if (attr != null)
			{
				border.RightStyle = (BorderLineStyle)int.Parse(attr.Value);
				border.RightColor = Color.Black;
				if (AttributeReader.ReadInt32(controlNode, "BorderRightColor", ref color))
					border.RightColor = ControlAttributeWriter.RGBIntToColor(color);
			}
			attr = controlNode.Attributes.GetNamedItem("BorderBottomStyle");
			if (attr != null)
			{
				border.BottomStyle = (BorderLineStyle)int.Parse(attr.Value);
				border.BottomColor = Color.Black;
				if (AttributeReader.ReadInt32(controlNode, "BorderBottomColor", ref color))
					border.BottomColor = ControlAttributeWriter.RGBIntToColor(color);
			}
			_border = border;
			// Once loaded in a designer, the control takes the host's root component as its report
			// and applies that report's stylesheet.
			if (site != null)
			{
				IDesignerHost designerHost = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (designerHost != null)
					m_theReport = designerHost.RootComponent;
				if (m_theReport != null)
				{
					SectionReport report = m_theReport as SectionReport;
					if (report != null)
					{
						((IControlInternal)this).SetStyleSheet(((IStyleSheetProvider)report).StyleSheet);
					}
				}
			}
			return true;
		}

		bool IPersistControl.WriteXml(XmlElement controlNode)
		{
			return WriteXml(controlNode);
		}

		bool IPersistControl.ReadXml(XmlNode controlNode)
		{
			return ReadXml(controlNode);
		}
		#endregion

		#region Debug Methods
		[Conditional("DEBUG_CONTROLS")]
		internal static void LogStr(string str)
		{
		}
		[Conditional("DEBUG_CONTROLS")]
		internal static void LogStr(string str, string filename)
		{
			// open the log file
			FileStream fs = new FileStream(filename, FileMode.Append);
			StreamWriter sw = new StreamWriter(fs);

			// log to disk for easier debugging
			sw.WriteLine(str);

			// close the log file
			sw.Close();
			fs.Close();
		}

		/// <summary>
		/// Tells the control when the control has changed Location.
		/// </summary>
		internal void LocationChanged()
		{
			InternalLocationChanged();
		}

		/// <summary>
		/// Called after the control's location has changed.
		/// </summary>
		internal virtual void InternalLocationChanged()
		{
		}

		/// <summary>
		/// Tells the control when the control has changed Size.
		/// </summary>
		internal void SizeChanged()
		{
			InternalSizeChanged();
		}

		/// <summary>
		/// Called after the control's size has changed.
		/// </summary>
		internal virtual void InternalSizeChanged()
		{
		}
		#region New Methods
		/// <summary>
		/// Calculates the line height.
		/// </summary>
		protected float CalcLineHeight(GrapeCity.QuaveRen.Document.Drawing.Font font, float lineSpacing)
		{
			// The line spacing is given in points and converted to inches before adding, so 7.2
			// points of spacing adds 0.1 inch.
			return ((ITextLineHeightService)TextLayout).GetLineHeight(font) + lineSpacing / INCHTOPOINT;
		}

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
			}
			// Any other CSS alignment, including inherit, maps to Left.
			return TextAlignment.Left;
		}

		internal static ddTextJustifyTypes JustifyCanvasToCSS(TextJustify value)
		{
			switch (value)
			{
				case TextJustify.Distribute:
					return ddTextJustifyTypes.Distribute;
				case TextJustify.DistributeAllLines:
					return ddTextJustifyTypes.Distribute_all_lines;
			}
			return ddTextJustifyTypes.Auto;
		}

		internal static TextJustify JustifyCSSToCanvas(ddTextJustifyTypes justify)
		{
			switch (justify)
			{
				case ddTextJustifyTypes.Distribute:
					return TextJustify.Distribute;
				case ddTextJustifyTypes.Distribute_all_lines:
					return TextJustify.DistributeAllLines;
			}
			return TextJustify.Auto;
		}

		/// <summary>
		/// Aligns the canvas to css.
		/// </summary>
		/// <param name="tAlign">The align.</param>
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
			}
			// Alignments with no CSS case map to Inherit, so a round trip through AlignCSSToCanvas
			// gives Left.
			return ddTextAlignTypes.Inherit;
		}

		/// <summary>
		/// Converts a CSS vertical alignment to a canvas vertical alignment.
		/// </summary>
		internal static VerticalTextAlignment VAlignCSSToCanvas(ddVerticalAlignTypes vAlign)
		{
			switch (vAlign)
			{
				case ddVerticalAlignTypes.Middle:
					return VerticalTextAlignment.Middle;
				case ddVerticalAlignTypes.Bottom:
					return VerticalTextAlignment.Bottom;
			}
			return VerticalTextAlignment.Top;
		}

		/// <summary>
		/// Converts a canvas vertical alignment to a CSS vertical alignment.
		/// </summary>
		internal static ddVerticalAlignTypes VAlignCanvasToCSS(VerticalTextAlignment align)
		{
			switch (align)
			{
				case VerticalTextAlignment.Middle:
					return ddVerticalAlignTypes.Middle;
				case VerticalTextAlignment.Bottom:
					return ddVerticalAlignTypes.Bottom;
			}
			return ddVerticalAlignTypes.Top;
		}

		internal Color ReadColor(BinaryReader binReader)
		{
			// A color read with zero alpha is replaced by Color.Transparent, so every fully
			// transparent color loads as that one named value.
			var color = Color.FromArgb(binReader.ReadInt32());
			if (color.A == 0)
				color = Color.Transparent;
			return color;
		}
		#endregion
		#endregion
		#region Z-order methods

		/// <summary>
		/// Moves this control's z-order to the top of all controls.
		/// </summary>
		/// <remarks>
		/// We use the following terminology when talking about z-order.
		/// When we say that you <b>BringToFront()</b> that means that
		/// the particular control will be moved to the top of the
		/// z-order, and will be rendered on top of all controls.
		/// We say that you <b>SendToBack()</b> to mean
		/// that the control will be move to the bottom of the z-order
		/// and will be rendered beneath all controls.
		///</remarks>
		[DescriptionResourceAttribute("Desc_ARControl_BringToFront")]
		public void BringToFront()
		{
			// A control that is not in a collection has no z-order, so the call is ignored.
			if (m_parentControls == null)
				return;
			m_parentControls.BringToFront(this);
		}

		/// <summary>
		///  Moves this control's z-order to the bottom of all controls.
		/// </summary>
		/// <remarks>
		/// We use the following terminology when talking about z-order.
		/// When we say that you <b>BringToFront()</b> that means that
		/// the particular control will be moved to the top of the
		/// z-order, and will be rendered on top of all controls.
		/// We say that you <b>SendToBack()</b> to mean
		/// that the control will be move to the bottom of the z-order
		/// and will be rendered beneath all controls.
		///</remarks>
		[DescriptionResourceAttribute("Desc_ARControl_SendToBack")]
		public void SendToBack()
		{
			if (m_parentControls == null)
				return;
			m_parentControls.SendToBack(this);
		}

		#endregion

		#region Private Fields

		private object _parent;
		private object m_tag;
		internal bool m_bBelowSectionHeight;

		#endregion
	}
}
