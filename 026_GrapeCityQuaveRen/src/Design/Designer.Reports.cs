/*
 * Creates, loads and saves reports in the designer control, and passes inner events and commands
 * between the active implementation and the control's public API. Creation and load paths first
 * call SwitchImpl, which keeps _impl when it already matches the needed engine and otherwise tears
 * down the host and installs a fresh ArReportImpl or DdrReportImpl. Most work then goes to _impl,
 * followed by a toolbox update and a LayoutChanged notification. The explicit IARDesignerService
 * members are the callbacks implementations use to raise this control's events and to re-raise
 * input events through the UserControl base handlers. ExecuteAction handles save, open and
 * new-report dialogs itself and hands every other action to _impl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Licenses;
using Action = System.Action;
using DesignerRes = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// A visual control for editing of QuaveRen layouts.
	/// </summary>
	public partial class Designer : UserControl, IUIService, IARDesignerService
	{
		/// <summary>
		/// The engine must be switched before _impl.NewReport, so that the report is created by the
		/// implementation matching the type. Drawing on toSuspend stays suspended across the whole
		/// sequence (switch, new report, select mouse mode, toolbox update, Zoom reset to 1,
		/// ReportClear notification) to avoid intermediate repaints.
		/// </summary>
		internal void NewReport(DesignerReportType type, Control toSuspend)
		{
			try
			{
				if (toSuspend != null)
					DrawingHelper.SuspendDrawing(toSuspend);

				SwitchImpl(GetDesignerEngine(type));
				_impl.NewReport(type);
				ExecuteAction(DesignerAction.MouseModeSelect);
				_impl.UpdateToolbox();
				Zoom = 1;

				((IARDesignerService)this).OnLayoutChanged(LayoutChangeType.ReportClear);
			}
			finally
			{
				// This runs in finally, so drawing resumes even when any step above throws.
				if (toSuspend != null)
					DrawingHelper.ResumeDrawing(toSuspend);
			}
		}

		/// <summary>
		/// Creates new report.
		/// </summary>
		/// <param name="type">Report type.</param>
		public void NewReport(DesignerReportType type)
		{
			NewReport(type, null);
		}

		/// <summary>
		/// Only Section maps to Ar; every other report type, such as Page or Rdl, maps to Ddr.
		/// </summary>
		private static DesignerEngine GetDesignerEngine(DesignerReportType reportType)
		{
			return reportType == DesignerReportType.Section ? DesignerEngine.Ar : DesignerEngine.Ddr;
		}

		/// <summary>
		/// A new implementation is built only when the current _impl is not already of the required
		/// class, so loading two reports of the same kind reuses one instance. A new DdrReportImpl
		/// gets its ReloadReportEvent wired to CleanResolvedCredentialCache.
		/// </summary>
		private void SwitchImpl(DesignerEngine engine)
		{
			IReportDesignerImpl impl = null;
			switch (engine)
			{
				case DesignerEngine.Ar:
					if (!(_impl is ArReportImpl))
						impl = new ArReportImpl(this, _designerSettings);
					break;
				case DesignerEngine.Ddr:
					if (!(_impl is DdrReportImpl))
					{
						impl = new DdrReportImpl(this, _designerSettings);
						((DdrReportImpl)impl).ReloadReportEvent += CleanResolvedCredentialCache;
					}

					break;
			}

			// On replacement, the old host is destroyed, a full collection runs, finalizers are
			// awaited and pending window messages are pumped, all before the new implementation is
			// assigned to _impl. The new implementation starts on the Designer tab.
			if (impl != null)
			{
				DestroyHost();
				GC.Collect();
				GC.WaitForPendingFinalizers();
				Application.DoEvents();
				impl.ActiveTab = DesignerTab.Designer;
				_impl = impl;
			}

			// Raised on every call, including when the existing implementation was kept.
			ReportTypeChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Throws ArgumentException on a null report. Otherwise it builds the host directly from an
		/// EndUserDesignerLoader wrapping the given instance rather than through _impl, clears
		/// MasterReport, empties undo history and resets IsDirty, so the report opens as
		/// unmodified.
		/// </summary>
		private void NewReport(SectionReport report)
		{
			if (report == null)
				throw new ArgumentException("Report is null");

			SwitchImpl(DesignerEngine.Ar);
			CreateDesignerHost(new EndUserDesignerLoader(report));
			report.MasterReport = false;
			UndoManager.Clear();
			IsDirty = false;

			((IARDesignerService)this).OnLayoutChanged(LayoutChangeType.ReportClear);
		}

		/// <summary>
		/// Loads report from file.
		/// </summary>
		/// <param name="fileInfo">File info</param>
		public void LoadReport(FileInfo fileInfo)
		{
			// The engine is picked from the extension alone. For example, "a.RDLX" matches
			// case-insensitively and selects Ddr, while "a.rpx" or a file with no extension
			// selects Ar. Unlike the reader overloads, this path also clears the resolved
			// credential cache after loading.
			SwitchImpl(IsRdlxReport(fileInfo.Extension) ? DesignerEngine.Ddr : DesignerEngine.Ar);
			_impl.Load(fileInfo.FullName);
			_impl.UpdateToolbox();
			((IARDesignerService)this).OnLayoutChanged(LayoutChangeType.ReportLoad);
			CleanResolvedCredentialCache();
		}

		/// <summary>
		/// Path.GetExtension takes the text from the last dot, so a bare extension such as
		/// ".rdlx-master" is returned whole and matched. Any extension not in the list yields
		/// false.
		/// </summary>
		private static bool IsRdlxReport(string fileName)
		{
			var rdl = new[] { ".rdl", ".rdlx", ".rdlx-master" };
			return rdl.Contains(Path.GetExtension(fileName), StringComparer.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Loads report from stream.
		/// </summary>
		/// <param name="stream">Stream</param>
		[Obsolete("This method has been deprecated. Please, use LoadReport(XmlReader,DesignerReportType) method instead")]
		public void LoadReport(Stream stream)
		{
			// GetReportType reads ahead and then rewinds, so a non-seekable stream is first copied
			// to memory. Only that temporary copy is disposed here; the caller's stream is left
			// open.
			var s = stream;
			var disposeTempStream = false;
			if (!stream.CanSeek)
			{
				s = GetSeekableStream(stream);
				disposeTempStream = true;
			}

			var engine = GetReportType(s);
			SwitchImpl(engine);
			_impl.Load(s);
			_impl.UpdateToolbox();
			if (disposeTempStream)
				s.Dispose();
			((IARDesignerService)this).OnLayoutChanged(LayoutChangeType.ReportLoad);
		}

		/// <summary>
		/// Copies in 10 KB chunks until Read returns 0. A 25 KB source is written as 10, 10 and 5
		/// KB. Position is reset to 0 so that later readers start at the first byte.
		/// </summary>
		private static Stream GetSeekableStream(Stream stream)
		{
			var memoryStream = new MemoryStream();
			var buffer = new byte[10 * 1024];
			int readBytesCount;
			while ((readBytesCount = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				memoryStream.Write(buffer, 0, readBytesCount);
			}

			memoryStream.Position = 0;
			return memoryStream;
		}

		private static DesignerEngine GetReportType(Stream stream)
		{
			// The starting position is saved instead of assuming 0, so a stream that was already
			// advanced is restored to its own offset.
			var xmlRoot = stream.Position;
			var reader = XmlReader.Create(stream);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					stream.Position = xmlRoot;
					// Only the first element decides the format. "Report" selects the Ddr engine,
					// "QuaveRenLayout" selects Ar, and any other root name throws. An empty
					// document with no element also throws.
					if (reader.Name == "Report")
						return DesignerEngine.Ddr;
					if (reader.Name == "QuaveRenLayout")
						return DesignerEngine.Ar;
					throw new InvalidOperationException("Load failure: unknown report format");
				}
			}

			// The position is restored even on failure, so the stream is left where it started
			// before the exception.
			stream.Position = xmlRoot;
			throw new InvalidOperationException("Load failure: unknown report format");
		}

		/// <summary>
		/// Loads report from XmlReader.
		/// </summary>
		/// <param name="reader">XmlReader.</param>
		/// <param name="type"><see cref="DesignerReportType"/> of loading report.</param>
		public void LoadReport(XmlReader reader, DesignerReportType type)
		{
			LoadReport(reader, type, null);
		}

		/// <summary>
		/// Loads report from XmlReader.
		/// </summary>
		/// <param name="reader">XmlReader.</param>
		/// <param name="type"><see cref="DesignerReportType"/> of loading report.</param>
		/// <param name="reportName"> Specify the name of displayed report</param>
		public void LoadReport(XmlReader reader, DesignerReportType type, string reportName)
		{
			var docPath = string.Empty;
			if (reader.BaseURI.StartsWith("file:///"))
				docPath = reader.BaseURI.Substring("file:///".Length);
			LoadReport(reader, type, docPath, reportName);
		}

		/// <summary>
		/// Loads report from XmlReader.
		/// </summary>
		/// <param name="reader">XmlReader.</param>
		/// <param name="type"><see cref="DesignerReportType"/> of loading report.</param>
		/// <param name="docPath">The path to the file used to load <paramref name="reader"/>.</param>
		/// <param name="reportName"> Specify the name of displayed report</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "It's checked in overload")]
		protected void LoadReport(XmlReader reader, DesignerReportType type, string docPath, string reportName = null)
		{
			LoadReport(reader, GetDesignerEngine(type), docPath, reportName);
		}

		/// <summary>
		/// A null reader returns silently, with no engine switch and no LayoutChanged event.
		/// </summary>
		internal void LoadReport(XmlReader reader, DesignerEngine engine, string docPath, string reportName = null)
		{
			if (reader == null)
				return;

			SwitchImpl(engine);
			_impl.Load(reader, docPath, reportName);
			_impl.UpdateToolbox();
			((IARDesignerService)this).OnLayoutChanged(LayoutChangeType.ReportLoad);
		}

		/// <summary>
		/// Saves report to file.
		/// </summary>
		/// <param name="file">file info</param>
		public void SaveReport(FileInfo file)
		{
			// _loader is flushed before the implementation writes the file. The Stream and
			// XmlWriter overloads skip this step.
			_loader.Flush();
			_impl.SaveReport(file.FullName);
		}

		/// <summary>
		/// Saves report to stream.
		/// </summary>
		/// <param name="stream"></param>
		[Obsolete("This method has been deprecated. Please, use SaveReport(XmlWriter) method instead")]
		public void SaveReport(Stream stream)
		{
			_impl.SaveReport(stream);
		}

		/// <summary>
		/// Saves report to XmlWriter.
		/// </summary>
		/// <param name="writer">XmlWriter.</param>
		public void SaveReport(XmlWriter writer)
		{
			// A null writer is ignored without raising an error.
			if (writer == null)
				return;

			_impl.SaveReport(writer);
		}

		/// <summary>
		/// Gets or sets <see cref="PropertyGrid"/>.
		/// </summary>
		[DescriptionRes(nameof(DesignerRes.Desc_Designer_PropertyGrid)), Category("Design")]
		public PropertyGrid PropertyGrid
		{
			// Setting the same instance is a no-op. A non-null grid gets its toolbar shown.
			// Outside design mode, it is also registered as a PropertyGrid service and is
			// immediately given the current selection through OnProperties.
			get
			{
				return _propertyGrid;
			}
			set
			{
				if (_propertyGrid == value)
					return;

				_propertyGrid = value;
				if (_propertyGrid != null)
				{
					if (!DesignMode)
						_hostingServiceContainer.AddService(typeof(PropertyGrid), _propertyGrid);
					_propertyGrid.ToolbarVisible = true;

					if (!DesignMode)
						OnProperties(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Raises the Properties event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e"> An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnProperties(object sender, EventArgs e)
		{
			// Copies the root component's current selection into the grid and focuses it. An empty
			// selection gives an empty SelectedObjects array. With no root component, no grid, or
			// in design mode, it does nothing.
			if (_host.RootComponent == null || _propertyGrid == null || DesignMode)
				return;

			var selectionService = _host.RootComponent.Site.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
				return;

			var selection = selectionService.GetSelectedComponents();
			_propertyGrid.SelectedObjects = selection.Cast<object>().ToArray();
			_propertyGrid.Focus();
		}

		/// <summary>
		/// Show a context depended settings dialog for the current component.
		/// </summary>
		protected virtual void OnSmartDialogProperties(object sender, EventArgs e)
		{
			// Only the primary selection is used. Its own site supplies the
			// DesignerActionUIService that shows the settings UI. A missing service, selection or
			// root quietly does nothing.
			if (_host.RootComponent == null)
				return;

			var selectionService = _host.RootComponent.Site.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
				return;

			var component = selectionService.PrimarySelection as IComponent;
			if (component == null)
				return;

			var service = component.Site.GetService(typeof(DdrDesigner.Services.UI.DesignerActionUIService)) as DdrDesigner.Services.UI.DesignerActionUIService;
			service?.ShowUI(component);
		}

		/// <summary>
		/// Handles a change of the script errors.
		/// </summary>
		protected virtual void HandleScriptErrorsChange(Exception[] errors, Action<Point> action)
		{
		}

		/// <summary>
		/// Gets or sets the tool box for the designer.
		/// </summary>
		[Browsable(false)]
		[DescriptionRes(nameof(DesignerRes.Desc_Designer_Toolbox))]
		public IToolboxService Toolbox
		{
			// Assigning null stores NullableToolboxService.Instance instead, so _toolboxService is
			// not null after any set.
			get { return _toolboxService; }
			set
			{
				if (_toolboxService == value)
					return;
				_toolboxService = value ?? NullableToolboxService.Instance;
				// The old registration is removed before adding, so the container holds the new
				// instance under IToolboxService.
				_hostingServiceContainer.RemoveService(typeof(IToolboxService));
				_hostingServiceContainer.AddService(typeof(IToolboxService), _toolboxService);
				// The root designer is reinitialized against the new service. A BaseToolbox then
				// also gets the current host.
				InitToolbox();
				var toolbox = _toolboxService as BaseToolbox;
				if (toolbox != null)
					toolbox.DesignerHost = _host;
			}
		}

		/// <summary>
		/// Chooses the toolbox setup by the root component's designer: a section ReportDesigner
		/// receives EnableOleObject, and a ReportDefinitionDesigner uses its own InitToolbox. Any
		/// other designer gets no setup.
		/// </summary>
		internal virtual void InitToolbox()
		{
			var designer = _host.GetDesigner(_host.RootComponent);
			if (designer is ArDesigner.ReportDesigner.ReportDesigner)
				((ArDesigner.ReportDesigner.ReportDesigner)designer).InitializeToolbox(EnableOleObject);
			else if (designer is ReportDefinitionDesigner)
				((ReportDefinitionDesigner)designer).InitToolbox();
		}

		void IARDesignerService.InitToolbox()
		{
			InitToolbox();
		}

		/// <summary>
		/// Converts coordinates from the sender's client space to this control's client space
		/// through screen coordinates, keeping the button, click count and delta. For example, a
		/// click at (10,10) in a child whose client origin sits at (100,50) inside the designer
		/// becomes (110,60).
		/// </summary>
		private MouseEventArgs GetMouseArgs(Control ctl, MouseEventArgs e)
		{
			Point pCtl = ctl.PointToScreen(new Point(e.X, e.Y));
			pCtl = PointToClient(pCtl);
			return new MouseEventArgs(e.Button, e.Clicks, pCtl.X, pCtl.Y, e.Delta);

		}

		/// <summary>
		/// These OnCall members re-raise inner-control events through the UserControl base
		/// handlers, so subscribers to the Designer's own events receive them. Down, move, up and
		/// wheel use remapped coordinates.
		/// </summary>
		void IARDesignerService.OnCallMouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(GetMouseArgs(sender as Control, e));
		}

		void IARDesignerService.OnCallMouseMove(object sender, MouseEventArgs e)
		{
			base.OnMouseMove(GetMouseArgs(sender as Control, e));
		}

		void IARDesignerService.OnCallMouseUp(object sender, MouseEventArgs e)
		{
			base.OnMouseUp(GetMouseArgs(sender as Control, e));
		}

		void IARDesignerService.OnCallMouseLeave(object sender, EventArgs e)
		{
			base.OnMouseLeave(e);
		}

		void IARDesignerService.OnCallMouseWheel(object sender, MouseEventArgs e)
		{
			base.OnMouseWheel(GetMouseArgs(sender as Control, e));
		}
		void IARDesignerService.OnCallMouseEnter(object sender, EventArgs e)
		{
			base.OnMouseEnter(e);
		}

		void IARDesignerService.OnCallMouseHover(object sender, EventArgs e)
		{
			base.OnMouseHover(e);
		}

		void IARDesignerService.OnCallMouseClick(object sender, MouseEventArgs e)
		{
			// Click and double-click mouse arguments are passed unchanged, so their coordinates
			// remain relative to the sender rather than to this control.
			base.OnMouseClick(e);
		}
		void IARDesignerService.OnCallMouseCaptureChanged(object sender, EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
		}
		void IARDesignerService.OnCallMouseDoubleClick(object sender, MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
		}

		void IARDesignerService.OnCallClick(object sender, EventArgs e)
		{
			base.OnClick(e);
		}

		void IARDesignerService.OnCallDoubleClick(object sender, EventArgs e)
		{
			base.OnDoubleClick(e);
		}

		void IARDesignerService.OnCallDragEnter(object sender, DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);
		}

		void IARDesignerService.OnCallDragOver(object sender, DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
		}

		void IARDesignerService.OnCallDragLeave(object sender, EventArgs drgevent)
		{
			base.OnDragLeave(drgevent);
		}

		void IARDesignerService.OnCallDragDrop(object sender, DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
		}

		void IARDesignerService.OnCallKeyDown(object sender, KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		void IARDesignerService.OnCallKeyUp(object sender, KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		void IARDesignerService.OnCallKeyPress(object sender, KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}

		void IARDesignerService.OnCallValidating(object sender, CancelEventArgs e)
		{
			base.OnValidating(e);
		}

		void IARDesignerService.OnCallSizeChanged(object sender, EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		void IARDesignerService.OnCallGiveFeedback(object sender, GiveFeedbackEventArgs gfbevent)
		{
			base.OnGiveFeedback(gfbevent);
		}

		/// <summary>
		/// Tests the command status of the Reports Designer. 
		/// </summary>
		/// <param name="action"><see cref="DesignerAction"/></param>
		[DescriptionRes("Desc_Designer_QueryActionChecked")]
		public bool QueryActionChecked(DesignerAction action)
		{
			return _impl.QueryActionChecked(action);
		}

		/// <summary>
		/// Tests the command status of the Reports Designer. 
		/// </summary>
		/// <param name="action"><see cref="DesignerAction"/></param>
		/// <returns>
		/// <see langwords="True"/> if a menu item or command should be present as enabled, in most cases meaning that  
		/// the item will be active (text will be drawn in black and can be invoked by the user). 
		/// If the value equals <see langword="false"/>, an item or command menu item will be drawn in gray and 
		/// cannot be activated.
		/// </returns>
		[DescriptionRes("Desc_Designer_QueryActionEnabled")]
		public bool QueryActionEnabled(DesignerAction action)
		{
			// These three actions report enabled regardless of the active implementation; FileOpen
			// and NewReport are handled by ExecuteAction here. Every other action asks _impl.
			switch (action)
			{
				case DesignerAction.FileOpen:
				case DesignerAction.QueryValue:
				case DesignerAction.NewReport:
					return true;
			}
			return _impl.QueryActionEnabled(action);
		}

		/// <summary>
		/// Returns value indicating whether menu item for specified <paramref name="action"/> is visible.
		/// </summary>
		/// <param name="action">Action to query</param>
		/// <returns>
		/// <see langword="True"/> if a menu item or coommand should be presented as visible; 
		/// if menu item or command should be hidden – <see langwrod="false"/>.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool QueryActionVisible(DesignerAction action)
		{
			return _impl.QueryActionVisible(action);
		}

		object IARDesignerService.QueryActionValue(DesignerAction action)
		{
			return QueryActionValue(action);
		}

		internal object QueryActionValue(DesignerAction action)
		{
			return _impl.QueryActionValue(action);
		}

		void IARDesignerService.UpdateEUDToolBars()
		{
			_commandsStatus.InvalidateCommandsState();
		}

		/// <summary>
		/// Gets <see cref="CommandID"/> corresponding to <see cref="DesignerAction"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static CommandID Map(DesignerAction action)
		{
			// The Ar table is tried first, with Ddr as the fallback. An action known to both
			// yields the Ar command, and one known to neither yields null.
			return ArReportImpl.Map(action) ?? DdrReportImpl.Map(action);
		}

		/// <summary>
		/// Gets <see cref="DesignerAction"/> corresponding to <see cref="CommandID"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected static DesignerAction? ReverseMap(CommandID commandId)
		{
			// Same lookup order as Map: the Ar result wins, and null comes back only when both
			// tables miss.
			return ArReportImpl.ReverseMap(commandId) ?? DdrReportImpl.ReverseMap(commandId);
		}

		void IARDesignerService.OnContextMenuOpen(object source, ContextMenuTypes menuType, ref bool cancel)
		{
			// cancel is overwritten only when a handler is attached; otherwise the caller's value
			// stands.
			var args = new ContextMenuOpenArgs(source, menuType);
			if (ContextMenuOpen != null)
			{
				ContextMenuOpen(this, args);
				cancel = args.Cancel;
			}
		}

		void IARDesignerService.OnLayoutChanged(LayoutChangeType type)
		{
			var args = new LayoutChangedArgs(type);
			if (LayoutChanged != null)
				LayoutChanged(this, args);

			// After subscribers run, the toolbox refreshes only for ReportLoad and ReportClear,
			// first ensuring BaseToolbox categories exist. Other change types leave it untouched.
			if (_toolboxService != null && (type == LayoutChangeType.ReportLoad || type == LayoutChangeType.ReportClear))
			{
				var tb = _toolboxService as BaseToolbox;
				tb?.EnsureCategories();
				_toolboxService.Refresh();
			}
		}

		void IARDesignerService.OnScriptErrorsChanged(Exception[] errors)
		{
			// The navigation callback acts only when _impl is an ArReportImpl with a
			// ReportDesigner; otherwise invoking it does nothing. The base
			// HandleScriptErrorsChange is empty, so errors have a visible effect only in a
			// subclass.
			HandleScriptErrorsChange(errors, point => (_impl as ArReportImpl)?.ReportDesigner?.NavigateScript(point));
		}

		void IARDesignerService.LoadLayout()
		{
			_impl.ExecuteAction(DesignerAction.FileOpen, null);
		}

		void IARDesignerService.SaveLayout()
		{
			_impl.ExecuteAction(DesignerAction.FileSave, null);
		}

		void IARDesignerService.ExitEditModeImmediately()
		{
			_impl.ExitEditModeImmediately();
		}

		void IARDesignerService.OnLayoutChanging(LayoutChangeType type, SelectionType selectionType, string name, object newValue, object oldValue, string oldSectionName, string newSectionName, ref bool allowChange)
		{
			// With no subscribers, allowChange keeps the value passed in.
			if (LayoutChanging != null)
			{
				var args = new LayoutChangingArgs(type, selectionType, name, newValue, oldValue, oldSectionName, newSectionName);
				LayoutChanging(this, args);
				allowChange = args.AllowChange;
			}
		}

		void IARDesignerService.OnEditModeEntering(object item, ref bool cancel)
		{
			if (EditModeEntering != null)
			{
				EditModeEnteringEventArgs args = new EditModeEnteringEventArgs(item);
				EditModeEntering(this, args);
				cancel = args.Cancel;
			}
		}

		void IARDesignerService.OnEditModeExit(object item, ExitType type)
		{
			if (EditModeExit != null)
			{
				EditModeExit(this, new EditModeExitEventArgs(item, type));
			}
		}

		void IARDesignerService.OnChartDataSourceClicked(ChartControl control, out bool cancel)
		{
			// cancel must be assigned on every path because it is an out parameter. It defaults to
			// false when there is no handler.
			cancel = false;
			var handler = ChartDataSourceClicked;
			if (handler != null)
			{
				var args = new ChartDataSourceClickedEventArgs(control);
				handler(this, args);
				cancel = args.Cancel;
			}
		}

		void IARDesignerService.OnScriptChanged(string oldValue, string newValue)
		{
			// This event is raised with a null sender, unlike the other forwarders here, which
			// pass this or the given sender.
			if (ScriptChanged != null)
				ScriptChanged(null, new ScripEditorEventArgs(oldValue, newValue));
		}

		void IARDesignerService.OnSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged();
		}

		void IARDesignerService.OnStatusChanged(object sender)
		{
			if (StatusChanged != null)
				StatusChanged(sender, EventArgs.Empty);
		}

		void IARDesignerService.OnToolboxItemChanged(object sender)
		{
			if (ToolboxItemChanged != null)
				ToolboxItemChanged(sender, EventArgs.Empty);
		}

		void IARDesignerService.OnDataSourceIconClick(ref bool cancel)
		{
			var args = new DataSourceIconClickEventArgs();
			if (DataSourceIconClick != null)
			{
				DataSourceIconClick(this, args);
				cancel = args.Cancel;
			}
		}

		void IARDesignerService.OnDataSourceIconClicked(DialogResult dialogResult)
		{
			var handler = DataSourceIconClicked;
			handler?.Invoke(this, new DataSourceIconClickedEventArgs(dialogResult));
		}

		void IARDesignerService.OnDesignerTabChanged(DesignerTabChangedEventArgs e)
		{
			if (DesignerTabChanged != null)
				DesignerTabChanged(this, e);
		}

		/// <summary>
		/// Creates <see cref="ToolStrip"/> corresponding to <see cref="DesignerToolStrips"/>.
		/// </summary>
		public ToolStrip[] CreateToolStrips(params DesignerToolStrips[] strips)
		{
			// Calling with no arguments is treated as a request for All. For example,
			// CreateToolStrips() builds the strips for { All }.
			IList<DesignerToolStrips> list = strips.Length == 0 ? new DesignerToolStrips[] { DesignerToolStrips.All } : strips;
			return new List<ToolStrip>(ToolsHandler.CreateToolStrips(list)).ToArray();
		}

		/// <summary>
		/// Executes specified <paramref name="action"/> with <see langword="null"/> parameter.
		/// </summary>
		public void ExecuteAction(DesignerAction action)
		{
			ExecuteAction(action, null);
		}

		void IARDesignerService.ExecuteAction(DesignerAction action, object parameter)
		{
			ExecuteAction(action, parameter);
		}

		/// <summary>
		/// Executes designer's action.
		/// </summary>
		/// <param name="action">Action to execute. See <see cref="DesignerAction"/> for detail info</param>
		/// <param name="parameter">Action parameter</param>
		public void ExecuteAction(DesignerAction action, object parameter)
		{
			// FileSave and FileOpen need an IUIServiceEx from the host. Without one, or when the
			// dialog is cancelled, the case breaks out and the method ends with nothing done;
			// these actions are never passed to _impl.
			switch (action)
			{
				case DesignerAction.FileSave:
					if (!(DesignerHost.GetService(typeof(IUIServiceEx)) is IUIServiceEx uiHost))
						break;
					// The filter depends on the report type and, for Rdl, on whether the report is
					// a master.
					var dlg = new SaveFileDialog { Filter = GetSaveFilter(ReportType, GetIsMaster()) };
					if (uiHost.ShowDialog(dlg) == DialogResult.OK)
					{
						SaveReport(new FileInfo(dlg.FileName));
						return;
					}
					break;
				case DesignerAction.FileOpen:
					if (!(DesignerHost.GetService(typeof(IUIServiceEx)) is IUIServiceEx dialogHost))
						break;
					var openDialog = new OpenFileDialog { Filter = GrapeCity.QuaveRen.Design.Resources.CommonResources.OpenReportDialogFilter, FileName = string.Empty };
					var selectedIndex = -1;
					// The callback shows the dialog with one extra "open as library" choice and
					// writes the chosen index into selectedIndex through the closure; the value
					// stays -1 unless the callback assigns it.
					Func<CommonDialog, DialogResult> showDialogCallback = dialog => OpenFileDialogExtension.ShowDialog((OpenFileDialog)dialog, this, new[] { GrapeCity.QuaveRen.Design.Resources.CommonResources.OpenAsLibrary }, out selectedIndex);
					if (dialogHost.ShowDialog(openDialog, showDialogCallback) == DialogResult.OK)
					{
						// Index 0 means the library choice was taken, and the file goes to
						// IReportsLibraryService. Any other value loads the file into the
						// designer, with load errors shown through the UI service.
						if (selectedIndex != 0)
						{
							ExecuteWithRedirectExceptionsToUiService(DesignerHost, () =>
							{
								LoadReport(new FileInfo(openDialog.FileName));
							});
						}
						else
						{
							var service = DesignerHost.GetService<IReportsLibraryService>();
							service?.LoadReport(openDialog.FileName);
						}
						return;
					}
					break;
				case DesignerAction.NewReport:
					// A null result, from cancelling or from having no IUIService, leaves the
					// current report untouched. The parameter, when it is a Control, is the one
					// whose drawing is suspended during creation.
					var newType = CreateNewReport();
					if (newType != null)
					{
						NewReport(newType.Value, parameter as Control);
						CleanResolvedCredentialCache();
					}
					return;
				default:
					// Every action not handled above goes to the active implementation.
					_impl.ExecuteAction(action, parameter);
					return;
			}
		}
		
		/// <summary>
		/// Returns null when no IUIService is registered or when the dialog closes with anything
		/// other than OK.
		/// </summary>
		internal virtual DesignerReportType? CreateNewReport()
		{
			var service = _hostingServiceContainer.GetService(typeof(IUIService)) as IUIService;
			if (service == null)
				return null;

			var dialog = new NewReportDialog();
			if (service.ShowDialog(dialog) != DialogResult.OK)
				return null;

			return dialog.ReportType;
		}

		/// <summary>
		/// Without an IUIService, the action runs unguarded and exceptions reach the caller. With
		/// one, a ReportException is shown as is, and any other exception is shown with its message
		/// inserted into the load-layout error text. The ReportException clause comes first so it
		/// is not swallowed by the general one.
		/// </summary>
		internal static void ExecuteWithRedirectExceptionsToUiService(IServiceProvider serviceProvider, Action action)
		{
			var uiSrv = serviceProvider.GetService(typeof(IUIService)) as IUIService;
			if (uiSrv == null)
			{
				action();
				return;
			}

			try
			{
				action();
			}
			catch (ReportException ex)
			{
				uiSrv.ShowError(ex);
			}
			catch (Exception ex)
			{
				uiSrv.ShowError(ex, string.Format(GrapeCity.QuaveRen.Design.Resources.CommonResources.LoadLayoutError, ex.Message));
			}
		}

		/// <summary>
		/// Gets <see cref="Boolean"/> value indicating whether report <see cref="IComponent.Site">site</see> contains
		/// <see cref="IMasterContentService"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool GetIsMaster()
		{
			// Only Rdl reports can be masters. The chain goes from the report's site to
			// IDesignerHost and then to IMasterContentService, and any missing link yields false.
			var isMaster = false;
			if (ReportType == DesignerReportType.Rdl)
			{
				var site = ((Component)Report).Site;
				if (site != null)
				{
					var designerHost = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (designerHost != null)
					{
						var masterContentService = designerHost.GetService(typeof(IMasterContentService)) as IMasterContentService;
						isMaster = masterContentService?.IsMaster ?? false;
					}
				}
			}

			return isMaster;
		}

		/// <summary>
		/// Section and any unlisted type use the rpx filter. Rdl picks the master filter only when
		/// isMaster is true.
		/// </summary>
		private static string GetSaveFilter(DesignerReportType type, bool isMaster)
		{
			switch (type)
			{
				case DesignerReportType.Section:
					return GrapeCity.QuaveRen.Design.Resources.CommonResources.SaveRpxFilter;
				case DesignerReportType.Page:
					return GrapeCity.QuaveRen.Design.Resources.CommonResources.SavePageReportFilter;
				case DesignerReportType.Rdl:
					return !isMaster ? GrapeCity.QuaveRen.Design.Resources.CommonResources.SaveRdlReportFilter : GrapeCity.QuaveRen.Design.Resources.CommonResources.SaveRdlReportMasterFilter;
			}
			return GrapeCity.QuaveRen.Design.Resources.CommonResources.SaveRpxFilter;
		}

		/// <summary>
		/// Gets a value indicating whether license is valid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		protected bool IsLicensed => _isEditorPane ? QuaveRenEditorPaneLicenseProvider.IsLicensed(_license) : QuaveRenDesignerLicenseProvider.IsLicensed(_license);
	}
}
