/*
 * A WinForms user control that hosts one ReportsLibraryInternal docked to fill it, restyles that
 * control's tree view, and passes designer, service, report-adding and theming members straight
 * through to it. Tree focus and selection changes become calls to the FocusedNodeChanged callback.
 * The callback gets true only when the selected node's Tag is a report or a report item. Icons for
 * item types come from the global type resolver service, but only when that service is an
 * AdvancedTypeResolver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	/// <summary>
	/// Internal control, not intended to use.
	/// </summary>
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class FlatReportsLibrary : UserControl, IObservableColorableControl, IIconicControl
	{
		private IContainer components;
		private ReportsLibraryInternal libraryInternal;

		public FlatReportsLibrary()
		{
			// InitializeComponent has to run first because it creates libraryInternal, and every
			// statement below dereferences it.
			this.InitializeComponent();

			// make the external Treeview look like just the replication of the internal
			libraryInternal.treeViewMain.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
			libraryInternal.treeViewMain.ImageList.ImageSize = new Size(24, 24);
			// The row height matches the 24-pixel icon size set just above, so each icon fits its
			// row.
			libraryInternal.treeViewMain.ItemHeight = 24;
			libraryInternal.treeViewMain.ShowRootLines = false;

			// Losing focus always reports false. Gaining focus and changing the selection both go
			// through RaiseFocusNode, which re-evaluates the selected node.
			libraryInternal.treeViewMain.LostFocus += RaiseLostFocus;
			libraryInternal.treeViewMain.GotFocus += RaiseFocusNode;
			libraryInternal.treeViewMain.AfterSelect += RaiseFocusNode;

			libraryInternal.ReportsLibraryNodeImage = Design.Resources.FlatDesignerResources.ReportsLibrary;
			libraryInternal.PageNodeImage = Design.Resources.FlatDesignerResources.PageReport;
			libraryInternal.SectionNodeImage = Design.Resources.FlatDesignerResources.SectionReport;
			// The lambda looks up the resolver service on every call, so a service registered
			// after construction is still found.
			libraryInternal.GetImageFunction = type => GetImageFromTypeResolver(type);
		}

		/// <summary>
		/// This is a public delegate field, not an event, so assigning to it replaces any previous
		/// handler. Every raise site invokes it with a null check.
		/// </summary>
		public Action<bool> FocusedNodeChanged;

		private void RaiseLostFocus(object sender, EventArgs e)
		{
			FocusedNodeChanged?.Invoke(false);
		}

		/// <summary>
		/// For example, a selected node whose Tag is a ReportsLibraryReport reports true. A node
		/// whose Tag is some other ReportsLibraryItem, or that has no Tag, reports false. No
		/// selection at all also reports false.
		/// </summary>
		private void RaiseFocusNode(object sender, EventArgs e)
		{
			var node = libraryInternal.treeViewMain.SelectedNode;
			if (node == null)
			{
				FocusedNodeChanged?.Invoke(false);
				return;
			}

			var item = node.Tag as ReportsLibraryItem;
			FocusedNodeChanged?.Invoke(item != null && (item is ReportsLibraryReport || item is ReportsLibraryReportItem));
		}

		/// <summary>
		/// Returns null when the registered TypeResolver is missing or is not an
		/// AdvancedTypeResolver.
		/// </summary>
		private Image GetImageFromTypeResolver(string typeName)
		{
			return (GlobalServices.Instance.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.TypeResolver))
				as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.AdvancedTypeResolver)?.GetBitmapFromType(typeName);
		}

		[Category("Designer")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public Designer ReportDesigner
		{
			get { return this.libraryInternal.ReportDesigner; }
			set { this.libraryInternal.ReportDesigner = value; }
		}

		internal IReportsLibraryService ReportsLibraryService
		{
			get { return this.libraryInternal.ReportsLibraryService; }
			set { this.libraryInternal.ReportsLibraryService = value; }
		}

		internal void SetReportTypeFilter(DesignerReportType? reportType)
		{
			this.libraryInternal.SetReportTypeFilter(reportType);
		}

		internal IServiceProvider ServiceProvider
		{
			get { return this.libraryInternal.ServiceProvider; }
			set { this.libraryInternal.ServiceProvider = value; }
		}

		public void Add(PageReport report, string nodeName)
		{
			this.libraryInternal.Add(report, nodeName);
		}

		public void Add(SectionReport report, string nodeName)
		{
			this.libraryInternal.Add(report, nodeName);
		}

		/// <summary>
		/// The listener is told false after clearing, since no node can stay selected.
		/// </summary>
		public void Clear()
		{
			this.libraryInternal.Clear();
			FocusedNodeChanged?.Invoke(false);
		}

		public void HideSelectedNode()
		{
			this.libraryInternal.HideSelectedNode();
		}

		/// <summary>
		/// The theming members below cast libraryInternal to the theming interfaces, so the
		/// wrapper's colors and icons are entirely those of the inner control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action ColorsChanged
		{
			get { return ((IObservableColorableControl)this.libraryInternal).ColorsChanged; }
			set { ((IObservableColorableControl)this.libraryInternal).ColorsChanged = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action<IColorableControl> ReApplyColors
		{
			get { return ((IColorableControl)this.libraryInternal).ReApplyColors; }
			set { ((IColorableControl)this.libraryInternal).ReApplyColors = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return ((IColorableControl)this.libraryInternal).GetChildControls();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public IEnumerable<ColorableElement> GetElements()
		{
			return ((IColorableControl)this.libraryInternal).GetElements();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Func<Bitmap, Color, Bitmap> InvertIcon
		{
			get { return ((IIconicControl)this.libraryInternal).InvertIcon; }
			set { ((IIconicControl)this.libraryInternal).InvertIcon = value; }
		}

		/// <summary>
		/// Only the components container is disposed here. libraryInternal is a child control, so
		/// base.Dispose disposes it through the Controls collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended while the child's properties are set and it is added, then resumed
		/// without forcing an immediate layout pass.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.libraryInternal = new ReportsLibraryInternal();
			this.libraryInternal.SuspendLayout();
			this.SuspendLayout();
			this.libraryInternal.Location = new Point(0, 0);
			this.libraryInternal.Dock = DockStyle.Fill;
			this.libraryInternal.Name = "libraryInternal";
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.libraryInternal);
			this.Name = "ReportsLibrary";
			this.Size = new Size(253, 211);
			this.libraryInternal.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
