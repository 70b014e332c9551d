namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.Viewer.Win.Theming;
	using GrapeCity.QuaveRen.Design.Services;

	/// <summary>
	/// Reports library is a control that allows to create a list of quaveren
	/// </summary>
	[ToolboxItem(true), ToolboxBitmap(typeof(CommonResources), "CommonResources.ReportsLibrary.png")]
	[DescriptionRes("Desc_ReportsLibrary")]
	public class ReportsLibrary : UserControl, IObservableColorableControl
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Every public member forwards to this inner control. It is created in InitializeComponent
		/// during construction and docked to fill the whole panel.
		/// </summary>
		private ReportsLibraryInternal libraryInternal;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of ReportsLibrary class
		/// </summary>
		public ReportsLibrary()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		#endregion /Constructor

		#region PROperties

		/// <summary>
		/// Gets and sets current selected QuaveRen
		/// </summary>
		[Category("Designer"), DescriptionRes("Desc_ReportsLibrary_ReportDesigner")]
		[ComVisible(false)]
		public Designer ReportDesigner
		{
			// No designer reference is kept here. Both get and set go straight to the inner
			// control, so the two always agree.
			get { return libraryInternal.ReportDesigner; }
			set { libraryInternal.ReportDesigner = value; }
		}

		/// <summary>
		/// Gets or sets report library service
		/// </summary>
		public IReportsLibraryService ReportsLibraryService
		{
			get { return libraryInternal.ReportsLibraryService; }
			set { libraryInternal.ReportsLibraryService = value; }
		}

		/// <summary>
		/// Set show filter by given type
		/// Null - show all report
		/// </summary>
		/// <param name="reportType"></param>
		public void SetReportTypeFilter(DesignerReportType? reportType)
		{
			// The inner control applies the filter; this wrapper keeps no copy of it.
			libraryInternal.SetReportTypeFilter(reportType);
		}
		
		/// <summary>
		/// Forwarded like the other properties; the wrapper stores no service provider of its own.
		/// </summary>
		public IServiceProvider ServiceProvider
		{
			get { return libraryInternal.ServiceProvider; }
			set { libraryInternal.ServiceProvider = value; }
		}
		#endregion /Properties

		#region Public Methods

		/// <summary>
		/// Add PageReport to ReportsLibrary 
		/// </summary>
		/// <param name="report">PageReport</param>
		/// <param name="nodeName">Node name</param>
		public void Add(PageReport report, string nodeName)
		{
			libraryInternal.Add(report, nodeName);
		}

		/// <summary>
		/// Add SectionReport to ReportsLibrary 
		/// </summary>
		/// <param name="report">SectionReport</param>
		/// <param name="nodeName">Node name</param>
		public void Add(SectionReport report, string nodeName)
		{
			libraryInternal.Add(report, nodeName);
		}

		/// <summary>
		/// Clear this control
		/// </summary>
		public void Clear()
		{
			libraryInternal.Clear();
		}
		#endregion // Public Methods

		#region IObservableColorableControl
		/// <summary>
		/// Occurs when changing TemplateTheme or BuiltinTheme.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public System.Action ColorsChanged
		{
			// The interface cast makes the inner control's interface implementation apply, even
			// when that implementation is explicit.
			get { return ((IObservableColorableControl)libraryInternal).ColorsChanged; }
			set { ((IObservableColorableControl)libraryInternal).ColorsChanged = value; }
		}

		/// <summary>
		/// Occures when theme changes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public System.Action<IColorableControl> ReApplyColors
		{
			get { return ((IColorableControl)libraryInternal).ReApplyColors; }
			set { ((IColorableControl)libraryInternal).ReApplyColors = value; }
		}

		/// <summary>
		/// Gets or sets the function that inverts icons.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public System.Func<Bitmap, Color, Bitmap> InvertIcon
		{
			// The inner control must implement IIconicControl, or this cast throws.
			get { return ((IIconicControl)libraryInternal).InvertIcon; }
			set { ((IIconicControl)libraryInternal).InvertIcon = value; }
		}
	
		/// <summary>
		/// Lists child controls that should be coloured.
		/// </summary>
		/// <returns></returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			// Theming walks the inner control's children, not this wrapper's own Controls
			// collection.
			return ((IColorableControl)libraryInternal).GetChildControls();
		}
	
		/// <summary>
		/// List all elements that should be coloured.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public IEnumerable<ColorableElement> GetElements()
		{
			return ((IColorableControl)libraryInternal).GetElements();
		}
		#endregion // IObservableColorableControl

		#region Private Methods

		/// <summary>
		/// Dispose controlhost
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// The inner control is not disposed here. As a child in Controls, it is
					// disposed by base.Dispose.
					components.Dispose();
				}
			}
			// Runs on both the disposing and the finalizer path.
			base.Dispose(disposing);
		}

		// Required by the Windows.Forms Class Composition Designer support
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.libraryInternal = new GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryInternal();
			this.libraryInternal.SuspendLayout();
			this.SuspendLayout();
			// 
			// libraryInternal
			// 
			this.libraryInternal.Location = new System.Drawing.Point(0, 0);
			this.libraryInternal.Dock = DockStyle.Fill;
			this.libraryInternal.Name = "libraryInternal";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.libraryInternal);
			this.Name = "ReportsLibrary";
			this.Size = new System.Drawing.Size(253, 211);
			libraryInternal.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion /Private Methods
	}
}
