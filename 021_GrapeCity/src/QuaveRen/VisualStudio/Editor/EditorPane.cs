/*
 * Hosts a report designer as a Visual Studio document view and keeps the designer and the file's
 * text buffer in step in both directions. When the buffer changes, OnChangeLineText reads the
 * whole text and reloads the designer through LoadFromText. When the designer raises
 * ReportChanged, OnReportChanged serializes the report and replaces the buffer through SetText.
 * The flags _updatingOnUserEdit and _contentChangeLatched stop each direction from echoing back
 * into the other. Shell commands are mapped to designer actions, and XML and script errors become
 * Error List tasks in static state shared by every pane. SetSite must run before CreatePaneWindow,
 * because service lookups, the toolbox and the error list all depend on the service provider it
 * stores.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Reflection;
using System.Linq;

using EnvDTE;
using EnvDTE80;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.PlatformUI;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;

namespace GrapeCity.QuaveRen.VisualStudio.Editor
{
	/// <summary>
	/// One instance is both the Windows Forms designer control and the COM view object, so buffer
	/// events, command routing, toolbox picks and pane lifecycle calls all arrive on the same
	/// object.
	/// </summary>
	[DoNotObfuscateAttribute]
	[LicenseProvider(typeof(GrapeCity.Licenses.AR7WinStandardLicenseProvider))]
	internal sealed class EditorPane : Designer, IOleCommandTarget, IVsDeferredDocView, IVsMultiViewDocumentView, IVsTextLinesEvents, IVsToolboxUser, IVsWindowPane
	{

#region private vars
		/// <summary>
		/// Script tasks open the second view in NavigateDocument and call the designer's position
		/// handler; Xml tasks only open the document.
		/// </summary>
		private enum TaskType
		{
			Script,
			Xml
		}
		/// <summary>
		/// Error List entry that keeps its source exception and a callback that takes the error's
		/// position.
		/// </summary>
		private sealed class ArErrorTask : ErrorTask
		{
			/// <summary>
			/// Read by NavigateDocument to choose which view to open.
			/// </summary>
			public readonly TaskType Type;
			public readonly Exception Exception;
			/// <summary>
			/// For script errors this is the handler passed to HandleScriptErrorsChange;
			/// NavigateDocument calls it with the stored position.
			/// </summary>
			public readonly Action<Point> Handle;

			public ArErrorTask(TaskType type, Exception e, Action<Point> handler)
				: base(e)
			{
				if (e == null)
				{
					throw new ArgumentNullException("Task for null exception not allowed");
				}
				if (handler == null)
				{
					throw new ArgumentNullException("Task with null handler forbidden");
				}
				Type = type;
				Exception = e;
				var point = e.Data["pos"];
				if (point != null)
				{
					var p = (Point)point;
					Line = p.Y;
					Column = p.X;
				}
				Handle = handler;
			}

			/// <summary>
			/// Supplies a do-nothing handler so XML tasks still pass the non-null handler check.
			/// </summary>
			public ArErrorTask(TaskType type, Exception e) : this(type, e, pos => { })
			{
			}
		}
		/// <summary>
		/// Static and shared by all panes: maps each task to the panes currently holding it. A task
		/// is taken off the Error List only when its holder list becomes empty, so two panes on the
		/// same file can share one XML error entry.
		/// </summary>
		private static Dictionary<ErrorTask, ArrayList> __errorTasks = new Dictionary<ErrorTask, ArrayList>();
		/// <summary>
		/// Compared against the command group in QueryStatus and Exec to recognize the standard
		/// command set.
		/// </summary>
		private static readonly Guid guidVSStd97 = new Guid("{5efc7975-14bc-11cf-9b2b-00aa00573819}");

		// service provider
		private ServiceProvider _vsServiceProvider;
		// text lines
		private IVsTextLines _textLines;
		// connection point cookie
		private uint _cookie;
		// name and path of the file associated with the pane
		private string _fileName;
		// when this flag is set it indicates that update comes from user
		bool _updatingOnUserEdit;
		// this flag prevents reenterable getting check out status.
		private bool _gettingCheckoutStatus;
		/// <summary>
		/// Filled lazily by the TrackSelection property.
		/// </summary>
		private ITrackSelection _trackSelection;

		/// <summary>
		/// Static and created by the first SetSite call. ProcessXmlException and the register and
		/// unregister methods use it without a null check, so they depend on a pane having been
		/// sited.
		/// </summary>
		private static ErrorListProvider __errorListProvider;

		private readonly DesignerEngine _reportEngine;
		private readonly IPackageService _packageService;
		private License _license;

		/// <summary>
		/// True only while LoadFromText is loading, so OnReportChanged does not write a freshly
		/// loaded report back into the buffer it came from.
		/// </summary>
		bool _contentChangeLatched = false;

		/// <summary>
		/// Script error tasks added by the last HandleScriptErrorsChange call, so the next call can
		/// remove exactly those.
		/// </summary>
		private readonly List<ErrorTask> _currentTasks = new List<ErrorTask>();
#endregion

		/// <summary>
		/// PrivateInit must store the file name before IdentifyReportEngine reads it. ReportChanged
		/// is not subscribed here; CreatePaneWindow subscribes it after the first load.
		/// </summary>
		public EditorPane(string fileName, IVsTextLines textBuffer, IPackageService package)
			: base(package)
		{
			try
			{
				ValidateLicense();
			}
			catch (LicenseException)
			{
			}

			_packageService = package;
			SelectionContainer = new SelectionContainer(false, false);
			SelectionContainer.SelectedObjectsChanged += OnSelectedObjectsChanged;
			PrivateInit(fileName, textBuffer);
			_reportEngine = IdentifyReportEngine(fileName);
			InitializeComponent();
		}

		/// <summary>
		/// This overload leaves the text buffer, file name, package service and engine unset.
		/// </summary>
		public EditorPane() : base(false)
		{
			ValidateLicense();
		}

		/// <summary>
		/// The engine is chosen once from the file name: QuaveRen when IsRdlxReport is true,
		/// otherwise Srx. The field is readonly, so a later rename does not change it.
		/// </summary>
		private DesignerEngine IdentifyReportEngine(string fileName)
		{
			return IsRdlxReport(fileName) ? DesignerEngine.QuaveRen : DesignerEngine.Srx;
		}

		/// <summary>
		/// True only when the validated license is a PowerToolsLicense that is non-empty, exists,
		/// is valid and has not expired; any other license type, or none, gives false.
		/// </summary>
		internal override bool IsLicensed
		{
			[DoNotObfuscateAttribute]
			get
			{
				var license = _license as GrapeCity.Licenses.PowerToolsLicense;
				if (license == null)
				{
					return false;
				}
				var valid = !license.IsEmpty && license.Exist && license.Valid && !license.Expired;
				return valid;
			}
		}

		private void ValidateLicense()
		{
			_license = System.ComponentModel.LicenseManager.Validate(typeof(EditorPane), this);
		}

		/// <summary>
		/// Gets the ITrackSelection associated with this editor pane.
		/// </summary>
		private ITrackSelection TrackSelection
		{
			// A null result is not cached, so a lookup made before SetSite is tried again on the
			// next access.
			get 
			{ 
				if (_trackSelection == null) 
				{
					return _trackSelection = GetVSService(typeof(STrackSelection)) as ITrackSelection;
				}
				return _trackSelection; 
			}
		}

		internal SelectionContainer SelectionContainer { get; private set; }

		/// <summary>
		/// Copies the selection made in the Properties window into the designer host's selection
		/// service; it does nothing when there is no host or service.
		/// </summary>
		private void OnSelectedObjectsChanged(object sender, EventArgs e)
		{
			var host = DesignerHost;
			if (host == null)
			{
				return;
			}

			var selectionService = host.GetService(typeof(ISelectionService)) as ISelectionService;
			selectionService?.SetSelectedComponents(SelectionContainer.SelectedObjects);
		}

		/// <summary>
		/// The text buffer is unadvised before _textLines is cleared because AdviseTextLinesEvents
		/// needs the buffer. UnregisterErrorTask removes this pane from every shared task, and a
		/// task is dropped from the Error List when this pane was its last holder.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SelectionChanged -= OnDesignerSelectionChanged;
				LayoutChanged -= OnDesignerLayoutChanged;
				ReportChanged -= OnReportChanged;

				if (_license != null)
				{
					_license.Dispose();
					_license = null;
				}

				if (_textLines != null)
				{
					AdviseTextLinesEvents(false);
					_textLines = null;
				}

				if (SelectionContainer != null)
				{
					SelectionContainer.SelectedObjectsChanged -= OnSelectedObjectsChanged;
					SelectionContainer = null;
				}

				UnregisterErrorTask();
			}
			base.Dispose(disposing);
		}

		#region custom processing of dialog chars (i.e. tab, enter, arrows etc.)
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		protected override bool ProcessDialogChar(char charCode)
		{
			if (charCode != ' ' && ProcessMnemonic(charCode))
			{
				return true;
			}
			return base.ProcessDialogChar(charCode);
		}
		#endregion

		public void SetScriptTabActive(bool set)
		{
			// Used by ActivateLogicalView: true selects the script tab and false selects the
			// design tab.
			var action = set ? DesignerAction.ScriptTab : DesignerAction.DesignTab;
			ExecuteAction(action);
		}

#region private helper methods
		private void PrivateInit(string fileName, IVsTextLines textBuffer)
		{
			// Both guard flags start cleared so the first buffer event and the first edit check
			// run normally.
			_updatingOnUserEdit = false;
			_gettingCheckoutStatus = false;
			_textLines = textBuffer;
			_fileName = fileName;
		}

		private void InitializeToolBoxService()
		{
			// Needs _vsServiceProvider, so it runs from SetSite rather than from the constructor.
			Toolbox = new ToolBoxServiceVS(_vsServiceProvider, this);
		}

		// Sets the text of the buffer to the specified text.
		private void SetText(string newText)
		{
			// support for undo and the save points relies on the fact that we always
			// send a full text instead of empty line.
			int lastLine, lastIndex;
			// The range from (0,0) to the last line and index covers the whole buffer, so each
			// call replaces everything as one edit.
			ErrorHandler.ThrowOnFailure(_textLines.GetLastLineIndex(out lastLine, out lastIndex));
			// A null newText is sent with a length of 0.
			var newChars = newText == null ? 0 : newText.Length;
			// The string is copied to unmanaged memory for ReplaceLines and freed in finally even
			// when ReplaceLines fails.
			var buffer = Marshal.StringToCoTaskMemAuto(newText);
			try
			{
				ErrorHandler.ThrowOnFailure(_textLines.ReplaceLines(0, 0, lastLine, lastIndex, buffer, newChars, null));
			}
			finally
			{
				Marshal.FreeCoTaskMem(buffer);
			}
		}

		// Gets the whole text from the Lines buffer obj layer.
		private string GetText()
		{
			// Reads from (0,0) to the end of the last line. For a 3-line buffer whose last line
			// holds 7 characters it calls GetLineText(0, 0, 2, 7). Return codes are not checked
			// here.
			int marker;
			_textLines.GetLineCount(out marker);
			int lastIndex;
			_textLines.GetLengthOfLine(marker - 1, out lastIndex);
			string textOut;
			_textLines.GetLineText(0, 0, marker - 1, lastIndex, out textOut);
			return textOut;
		}

		// Load a report from a string.
		private void LoadFromText(string text)
		{
			try
			{
				// Set before the load so that ReportChanged events raised while loading are
				// ignored by OnReportChanged.
				_contentChangeLatched = true;
				using (TextReader reader = new StringReader(text))
				{
				    using (var xmlReader = XmlReader.Create(reader))
					{
						// An XmlException thrown here propagates to OnChangeLineText or
						// CreatePaneWindow, and both pass it to ProcessXmlException.
						LoadReport(xmlReader, _reportEngine, _fileName, null);
					}
				}
				// Undo history is cleared after each reload from text, so undo cannot step back
				// across a reload.
				UndoManager.Clear();
				UpdateVSPropertyView();
			}
			finally
			{
				_contentChangeLatched = false;
			}
		}

		// Retrieves the content of report layout editor as a string.
		private string GetReportLayoutContent()
		{
			// make sure backup stream is empty
			using (Stream backupStream = new System.IO.MemoryStream())
			{
				// The dirty flag is captured and, after a successful save, restored, so
				// serializing for the buffer leaves the dirty state the designer reports
				// unchanged.
				bool oldDirty = IsDirty;
				var settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
				// Keeps ReportChanged from firing during the save, which would otherwise start
				// OnReportChanged again while its own serialization is running.
				SupressReportChanged = true;
				try
				{
					using (var xmlWriter = XmlWriter.Create(backupStream, settings))
					{
						SaveReport(xmlWriter);
					}
					IsDirty = oldDirty;
				}
				finally
				{
					SupressReportChanged = false;
				}
				// Rewinds to the start before reading; both writer and reader use UTF-8.
				backupStream.Position = 0;
				using (var reader = new StreamReader(backupStream, Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}
		/// <summary>
		/// Returns null until SetSite has stored a provider.
		/// </summary>
		private object GetVSService(Type serviceType)
		{
			return _vsServiceProvider == null ? null : _vsServiceProvider.GetService(serviceType);
		}
		private bool CanEditFile()
		{
			// Prevents a second check from starting while one is in progress, for example when the
			// query dialog causes the designer to raise another change.
			if (_gettingCheckoutStatus)
				return false;

			// Runs the whole check on the UI thread and returns its result, before the guard flag
			// is set.
			if (InvokeRequired)
				return (bool)Invoke(new Func<bool>(CanEditFile));

			try
			{
				_gettingCheckoutStatus = true;
				var queryEditQuerySave = (IVsQueryEditQuerySave2)GetVSService(typeof(SVsQueryEditQuerySave));
				var files = new[] {_fileName};
				uint fEditVerdict, fMoreInfo;
				// Asks source control about this single file and allows in-memory edits. The
				// result is true only when the call succeeds and the verdict is QER_EditOK.
				var status = queryEditQuerySave.QueryEditFiles((uint) tagVSQueryEditFlags.QEF_AllowInMemoryEdits, 1, files,
															   null, null, out fEditVerdict, out fMoreInfo);


				if (ErrorHandler.Succeeded(status) && fEditVerdict == (uint)tagVSQueryEditResult.QER_EditOK)
				{
					return true;
				}
			}
			catch (AccessViolationException accessEx)
			{
				// An access violation is shown as a warning box when a UI shell exists, and the
				// method then returns false.
				var uiShell = (IVsUIShell)GetVSService(typeof(SVsUIShell));
				if (uiShell != null)
				{
					// With a UI shell present, we'll show an error giving the user the opportunity to cancel.
					Guid emptyComponent = Guid.Empty;
					int result;
					uiShell.ShowMessageBox(
						0,
						ref emptyComponent,
						Resources.InternalError,
						accessEx.Message,
						string.Empty,
						0,
						OLEMSGBUTTON.OLEMSGBUTTON_OK,
						OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
						OLEMSGICON.OLEMSGICON_WARNING,
						0,
						out result);
				}
			}
			finally
			{
				_gettingCheckoutStatus = false;
			}
			return false;
		}

		/// <summary>
		/// Subscribing advises the buffer's IVsTextLinesEvents connection point, stores the cookie
		/// and registers an independent view. Unsubscribing unadvises and resets the cookie to 0;
		/// with a 0 cookie it returns before the text manager step.
		/// </summary>
		private void AdviseTextLinesEvents(bool subscribe)
		{
			var cpc = (IConnectionPointContainer)_textLines;
			if (cpc != null)
			{
				IConnectionPoint cp;
				var IID_IVsTextLinesEvents = typeof(IVsTextLinesEvents).GUID;
				cpc.FindConnectionPoint(ref IID_IVsTextLinesEvents, out cp);
				if (subscribe)
				{
					cp.Advise(this, out _cookie);
				}
				else
				{
					if (_cookie == 0)
						return;
					cp.Unadvise(_cookie);
					_cookie = 0;
				}
			}

			var textManager = (IVsTextManager)GetVSService(typeof(SVsTextManager));
			if (textManager != null)
			{
				if (subscribe)
				{
					textManager.RegisterIndependentView(this, (IVsTextBuffer)_textLines);
				}
				else
				{
					textManager.UnregisterIndependentView(this, (IVsTextBuffer)_textLines);
				}
			}
		}

		/// <summary>
		/// First removes this pane from every task. If a task with the same message and document
		/// already exists, possibly from another pane on the same file, it is reused; otherwise a
		/// new XML task is created.
		/// </summary>
		private void ProcessXmlException(XmlException xmlException)
		{
			if (xmlException == null || string.IsNullOrEmpty(xmlException.Message))
				return;
			UnregisterErrorTask();
			foreach (ErrorTask task in __errorListProvider.Tasks)
			{
				if (task.Text.Equals(xmlException.Message) && task.Document.Equals(_fileName))
				{
					RegisterErrorTask(task);
					return;
				}
			}
			var errorTask = new ArErrorTask(TaskType.Xml, xmlException) 
			{ 
				Document = _fileName, Line = xmlException.LineNumber - 1, Column = xmlException.LinePosition - 1 
			};
			RegisterErrorTask(errorTask);
		}

		/// <summary>
		/// Detaches this pane from every task, then drops keys whose holder list is empty. Removals
		/// are collected first because the dictionary cannot change while it is being enumerated.
		/// </summary>
		private void UnregisterErrorTask()
		{
			var removelist = new List<ErrorTask>();
			foreach (var pair in __errorTasks)
			{
				UnregisterErrorTask(pair.Key);
				if (__errorTasks[pair.Key] == null || __errorTasks[pair.Key].Count == 0)
					removelist.Add(pair.Key);
			}

			foreach (var task in removelist)
			{
				__errorTasks.Remove(task);
			}
		}

		/// <summary>
		/// Removes this pane from the task's holders; once none remain, the task is also taken off
		/// the Error List.
		/// </summary>
		private void UnregisterErrorTask(ErrorTask task)
		{
			if (__errorTasks.ContainsKey(task) && __errorTasks[task] != null && (__errorTasks[task].Count > 0))
			{
				if (__errorTasks[task].Contains(this))
					__errorTasks[task].Remove(this);
				if (__errorTasks[task].Count == 0 && __errorListProvider.Tasks.Contains(task))
					__errorListProvider.Tasks.Remove(task);
			}
		}

		/// <summary>
		/// Adds this pane as a holder. Only when the task is not yet on the Error List is Navigate
		/// hooked, so navigation uses the pane that first added it, and the list is then shown.
		/// </summary>
		private void RegisterErrorTask(ErrorTask task)
		{
			if (!__errorTasks.ContainsKey(task))
			{
				__errorTasks.Add(task, new ArrayList());
				__errorTasks[task].Add(this);
			}
			if (__errorTasks[task] == null)
				__errorTasks[task] = new ArrayList();
			if (!__errorTasks[task].Contains(this))
				__errorTasks[task].Add(this);
				
			if (!__errorListProvider.Tasks.Contains(task))
			{
				task.Navigate += NavigateDocument;
				__errorListProvider.Tasks.Add(task);
				__errorListProvider.DisableAutoRoute = false;
				__errorListProvider.Show();				
			}
		}

		//Method is an eventhandler which opens the file with 'task'
		private void NavigateDocument(object sender, EventArgs e)
		{
			// Xml tasks open the file in this default view; script tasks switch to the second view
			// string.
			var view = "{7651A702-06E5-11D1-8EBD-00A0C90F26EA}";
			var task = sender as ArErrorTask;
			if (task != null && task.Type == TaskType.Script)
			{
				view = "{7651A701-06E5-11D1-8EBD-00A0C90F26EA}";
			}
			var dte = GetVSService(typeof (_DTE)) as DTE;
			if (dte == null)
				return;
			dte.ItemOperations.OpenFile(_fileName, view);
			Activate();

			// Only script tasks reach this branch, and they are expected to carry a Point under
			// "pos"; the designer's handler then moves to that position.
			if (view == "{7651A701-06E5-11D1-8EBD-00A0C90F26EA}")
			{
				// there is no data member in ARErrorTask class
				// however we do have it in Exception class
				// which is member of ARErrorTask
				var pos = (Point)task.Exception.Data["pos"];
				task.Handle(pos);
			}
		}

		/// <summary>
		/// Skipped while a load is latched or when source control refuses the edit. The buffer is
		/// rewritten with _updatingOnUserEdit set, so OnChangeLineText ignores the echo of this
		/// write.
		/// </summary>
		private void OnReportChanged(object sender, EventArgs e)
		{
			if (_contentChangeLatched || !CanEditFile())
				return;
			try
			{
				_updatingOnUserEdit = true;
				SetText(GetReportLayoutContent());
			}
			finally
			{
				_updatingOnUserEdit = false;
			}

			var shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
			if (shell != null)
			{
				// A non-zero argument asks the shell to refresh command states immediately, for
				// example undo and redo after the edit.
				shell.UpdateCommandUI(1);
			}

			UpdateVSPropertyView();
		}

		private void OnDesignerSelectionChanged()
		{
			UpdateVSPropertyView();
		}

		/// <summary>
		/// Acts only on FileNameChanged for master reports whose file ends in .rdl or .rdlx; both
		/// extensions are renamed to the .rdlx-master form.
		/// </summary>
		private void OnDesignerLayoutChanged(object sender, LayoutChangedArgs e)
		{
			if (e.Type != LayoutChangeType.FileNameChanged)
				return;
			if (!GetIsMaster())
				return;
			var ext = Path.GetExtension(_fileName);
			if (string.IsNullOrEmpty(ext))
				return;
			if (ext.ToLowerInvariant() != ".rdl" && ext.ToLowerInvariant() != ".rdlx")
				return;
			// cases .rdl-master/.rdlx-master and .rdlx-master(n)
			string oldFileName = _fileName;
			// Example: for Report.rdlx, when Report.rdlx-master exists and Report2.rdlx-master
			// does not, the loop tries "" then "2" and picks Report2.rdlx-master.
			var name = _fileName.Substring(0, _fileName.Length - ext.Length);
			var suffix = string.Empty;
			var i = 2UL;
			// if file name .rdl-master(n) already exist try to find not occupied (n) using loop
			while (File.Exists(name + suffix + ".rdlx-master"))
			{
				// Stops counting at ulong.MaxValue and uses the last suffix tried.
				if (i == ulong.MaxValue)
					break;
				suffix = i.ToString(CultureInfo.InvariantCulture);
				i++;
			}
			// _fileName changes before the DTE lookup, so oldFileName is kept to find the open
			// document.
			_fileName = name + suffix + ".rdlx-master";

			//NOTE: can't use IVsUIHierarchyWindow.SetProperty or IVsFileChangeEvents.FileNameChanged, because the Designer changes FilePath property (not the IFile.Path property itself) which isn't reflected in IVsHierarchy
			// as a result we end up with two items in solution: one old, another new (with changed FileName)
			var service = GetVSService(typeof (_DTE)) as DTE;
			if (service == null)
				return;
			// item = the item in solution for old file (attached to the Designer, who changed the FilePath property)
			var item = service.Documents.Item(oldFileName);
			if (item == null)
				return;
			ProjectItem projectItem = item.ProjectItem;
			if (projectItem == null)
				return;
			projectItem.Name = Path.GetFileName(_fileName);
			Activate();
			UpdateVSPropertyView();
		}

		/// <summary>
		/// Finds the Properties window frame through the UI shell, shows it if found, and refreshes
		/// what it displays.
		/// </summary>
		protected override void OnProperties(object sender, EventArgs e)
		{
			IVsWindowFrame propertiesFrame = null;
			var shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
			if (shell != null)
			{
				var clsid = new Guid(ToolWindowGuids80.PropertyBrowser);
				shell.FindToolWindow((uint) __VSFINDTOOLWIN.FTW_fFindFirst, ref clsid, out propertiesFrame);
			}
			if (propertiesFrame != null)
				propertiesFrame.Show();
			UpdateVSPropertyView();
		}

		/// <summary>
		/// Removes the tasks from the previous call and then adds one task per error, each carrying
		/// the same handler. A null array only clears.
		/// </summary>
		protected override void HandleScriptErrorsChange(Exception[] errors, Action<Point> handler)
		{
			//Clear old
			foreach (var task in _currentTasks)
			{
				UnregisterErrorTask(task);
			}
			_currentTasks.Clear();

			if (errors == null)
				return;
			foreach (var ex in errors)
			{
				var task = new ArErrorTask(TaskType.Script, ex, handler);
				RegisterErrorTask(task);
				_currentTasks.Add(task);
			}
		}

		/// <summary>
		/// Srx reports pass through unchanged. QuaveRen reports are filtered by the package
		/// service, which is told whether the report is FPL.
		/// </summary>
		private IComponent[] FilterComponents(IComponent[] originalComponents)
		{
			switch (_reportEngine)
			{
				case DesignerEngine.Srx:
					return originalComponents;
				case DesignerEngine.QuaveRen:
					var isFpl = GrapeCity.QuaveRen.Design.Utils.IsFplReport(Report as PageReport);
					return _packageService.FilterSelectableComponents(originalComponents, isFpl);
			}
			return originalComponents;
		}

		private void UpdateVSPropertyView()
		{
			// Both the selectable list and the current selection go through the same filter before
			// reaching the Properties window.
			SelectionContainer.SelectableObjects = FilterComponents(Components.Cast<IComponent>().ToArray());
			SelectionContainer.SelectedObjects = FilterComponents(Selection.Cast<IComponent>().ToArray());

			// Off the UI thread the selection service is notified asynchronously on the UI thread,
			// after these assignments.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateTrackSelection));
			}
			else
			{
				UpdateTrackSelection();
			}
		}

		private void UpdateTrackSelection()
		{
			var selection = TrackSelection;
			if (selection != null)
			{
				selection.OnSelectChange(SelectionContainer);
			}
		}

		/// <summary>
		/// Once sited, every service request goes to the Visual Studio provider instead of the base
		/// designer.
		/// </summary>
		protected override object GetService(Type service)
		{
			return _vsServiceProvider == null ? base.GetService(service) : _vsServiceProvider.GetService(service);
		}
#endregion

		private void InitializeComponent()
		{
			SelectionChanged += OnDesignerSelectionChanged;
			LayoutChanged += OnDesignerLayoutChanged;
		}

		/// <summary>
		/// Gives focus to the open window whose caption ends with the editor caption; exceptions
		/// from a document that is no longer open are ignored.
		/// </summary>
		internal void Activate()
		{
			var dte = GetVSService(typeof(DTE)) as DTE;
			if (dte == null)
				return;
			try
			{
				//set focus on document
				Windows windows = ((Documents)dte.Documents).Item(_fileName).Windows;
				if (windows == null)
					return;
				foreach (Window wnd in windows)
				{
					if (wnd != null && !String.IsNullOrEmpty(wnd.Caption) && wnd.Caption.EndsWith(Resources.EditorCaption))
					{
						wnd.Activate();
						break;
					}
				}
			}
			catch
			{
				// _fileName does not reference any opened tab if user closes tab, but not file
			}
		}


#region IOleCommandTarget Members
		/// <summary>
		/// Only prgCmds[0] is examined. Formatting commands in the standard group are reported as
		/// unsupported, and multi-level undo and redo come from the designer. Package commands use
		/// QueryCustomCommandStatus, and E_NOTIMPL falls through to the ReverseMap lookup.
		/// </summary>
		int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			#region stdcommands
			if (pguidCmdGroup == guidVSStd97)
			{
				var cmd = (VSConstants.VSStd97CmdID)prgCmds[0].cmdID;
				switch (cmd)
				{
					//the following are not implemented
					case VSConstants.VSStd97CmdID.FontName:
					case VSConstants.VSStd97CmdID.FontSize:
					case VSConstants.VSStd97CmdID.BackColor:
					case VSConstants.VSStd97CmdID.Bold:
					case VSConstants.VSStd97CmdID.ForeColor:
					case VSConstants.VSStd97CmdID.Italic:
					case VSConstants.VSStd97CmdID.JustifyCenter:
					case VSConstants.VSStd97CmdID.JustifyGeneral:
					case VSConstants.VSStd97CmdID.JustifyLeft:
					case VSConstants.VSStd97CmdID.JustifyRight:
					case VSConstants.VSStd97CmdID.Underline:
						return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;

					case VSConstants.VSStd97CmdID.MultiLevelRedo:
					case VSConstants.VSStd97CmdID.MultiLevelUndo:
					case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					case VSConstants.VSStd97CmdID.MultiLevelRedoList:
						prgCmds[0].cmdf = (uint) QueryUndoRedoCommandStatus(cmd);
						return VSConstants.S_OK;
				}
			}
			#endregion
			else if (pguidCmdGroup == GuidList.guidARVsPackageCmdSet)
			{
				var result = QueryCustomCommandStatus(prgCmds);
				if (result == VSConstants.S_OK)
					return result;
			}

			var commandId = new CommandID(pguidCmdGroup, (int) prgCmds[0].cmdID);
			var mappedAction = ReverseMap(commandId);
			if (mappedAction == null)
				return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;

			// The bits are 1 supported, 2 enabled, 4 checked and 16 invisible. An enabled,
			// unchecked, visible action gives 3.
			var status = 1U; //Supported
			if (QueryActionEnabled(mappedAction.Value))
				status |= 2U; //Enabled
			if (QueryActionChecked(mappedAction.Value))
				status |= 4U; //Checked
			if (!QueryActionVisible(mappedAction.Value))
				status |= 16U;// !Invisible

			prgCmds[0].cmdf = status;

			return VSConstants.S_OK;
		}

		/// <summary>
		/// Standard undo and redo go to ProcessUndoRedoCommand. Find is consumed on the Preview
		/// tab. Package commands returning E_NOTIMPL, and the other standard commands, fall through
		/// to ReverseMap.
		/// </summary>
		int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			if (pguidCmdGroup == guidVSStd97)
			{
				var cmdId = (VSConstants.VSStd97CmdID)nCmdID;
				switch (cmdId)
				{
					case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					case VSConstants.VSStd97CmdID.MultiLevelRedoList:
					case VSConstants.VSStd97CmdID.Undo:
					case VSConstants.VSStd97CmdID.Redo:
					case VSConstants.VSStd97CmdID.MultiLevelUndo:
					case VSConstants.VSStd97CmdID.MultiLevelRedo:
						return ProcessUndoRedoCommand(cmdId, pvaIn, pvaOut);

					case VSConstants.VSStd97CmdID.Find:
						if (ActiveTab == DesignerTab.Preview)
							return VSConstants.S_OK;
						break;

					case VSConstants.VSStd97CmdID.SaveSolution:
					case VSConstants.VSStd97CmdID.SaveProjectItemAs:
					case VSConstants.VSStd97CmdID.SaveProjectItem:
						((IARDesignerService)this).ExitEditModeImmediately();
						break;
				}
			}
			else if (pguidCmdGroup == GuidList.guidARVsPackageCmdSet)
			{
				var result = ProcessCustomCommand(nCmdID, pvaIn, pvaOut);
				if (result == VSConstants.S_OK)
					return result;
			}

			var commandId = new CommandID(pguidCmdGroup, (int) nCmdID);
			var mappedAction = ReverseMap(commandId);
			if (mappedAction == null)
				return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;

			ExecuteAction(mappedAction.Value);
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Starts as supported only. Layout and server commands are enabled only on the
		/// ReportDesigner tab. Unknown ids return E_NOTIMPL so QueryStatus falls back to
		/// ReverseMap, and this includes cmdidDisconnectFromServer.
		/// </summary>
		private int QueryCustomCommandStatus(OLECMD[] prgCmds)
		{
			prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
			DesignerAction action;
			switch (prgCmds[0].cmdID)
			{
				case PkgCmdIDList.cmdidFontName:
				case PkgCmdIDList.cmdidFontSize:
					action = DesignerAction.DomFonts;
					break;

				case PkgCmdIDList.cmdidStyleSheet:
					action = DesignerAction.DomCSSList;
					break;

				case PkgCmdIDList.cmdidZoom:
					action = DesignerAction.Zoom;
					break;

				case PkgCmdIDList.cmdidSaveLayout:
				case PkgCmdIDList.cmdidLoadLayout:
				case PkgCmdIDList.cmdidLoadLayoutFromServer:
				case PkgCmdIDList.cmdidSaveLayoutToServer:
				case PkgCmdIDList.cmdidConnectToServer:
					if (ActiveTab == DesignerTab.ReportDesigner)
						prgCmds[0].cmdf |= (uint) OLECMDF.OLECMDF_ENABLED;
					return VSConstants.S_OK;

				default:
					return VSConstants.E_NOTIMPL;
			}
			if (QueryActionEnabled(action))
				prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Each combo has two ids: the main id reads or sets the current value and the New id fills
		/// the drop-down list. Known ids return S_OK, including cmdAssignStyleSheet when no
		/// integration service exists.
		/// </summary>
		private int ProcessCustomCommand(uint cmdId, IntPtr vaIn, IntPtr vaOut)
		{
			switch (cmdId)
			{
				case PkgCmdIDList.cmdidFontName:
					ProcessInOutCommand(vaIn, vaOut, () => (string) QueryActionValue(DesignerAction.DomFonts), s => ExecuteAction(DesignerAction.DomFonts, s));
					break;
				case PkgCmdIDList.cmdidNewFontName:
					ProcessFillCommand(() => ReportDesigner.VsPackageIntegrationService.FontNames, vaOut);
					break;

				case PkgCmdIDList.cmdidFontSize:
					ProcessInOutCommand(vaIn, vaOut, () => (string) QueryActionValue(DesignerAction.DomFontSize), s => ExecuteAction(DesignerAction.DomFontSize, s));
					break;

				case PkgCmdIDList.cmdidNewFontSize:
					ProcessFillCommand(() => ReportDesigner.VsPackageIntegrationService.FontSizeArray, vaOut);
					break;

				case PkgCmdIDList.cmdidStyleSheet:
					ProcessInOutCommand(vaIn, vaOut, () => (string)QueryActionValue(DesignerAction.DomCSSList), s => ExecuteAction(DesignerAction.DomCSSList, s));
					break;

				case PkgCmdIDList.cmdAssignStyleSheet:
					var integrationService = DesignerHost.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
					if (integrationService == null)
						break;
					ProcessFillCommand(integrationService.GetStyleSheets, vaOut);
					break;
				case PkgCmdIDList.cmdidZoom:
					ProcessInOutCommand(vaIn, vaOut, () => (string)QueryActionValue(DesignerAction.Zoom), s => ExecuteAction(DesignerAction.Zoom, s));
					break;
				case PkgCmdIDList.cmdidNewZoom:
					ProcessFillCommand(() => ReportDesigner.VsPackageIntegrationService.ZoomLevels, vaOut);
					break;

				case PkgCmdIDList.cmdidLoadLayout:
					((IARDesignerService)this).LoadLayout();
					return VSConstants.S_OK;
				case PkgCmdIDList.cmdidSaveLayout:
					((IARDesignerService)this).SaveLayout();
					return VSConstants.S_OK;
				case PkgCmdIDList.cmdidLoadLayoutFromServer:
					((IARDesignerService)this).LoadLayoutFromServer();
					return VSConstants.S_OK;
				case PkgCmdIDList.cmdidSaveLayoutToServer:
					((IARDesignerService)this).SaveLayoutToServer();
					return VSConstants.S_OK;
				case PkgCmdIDList.cmdidConnectToServer:
					ConnectToServer();
					return VSConstants.S_OK;
				case PkgCmdIDList.cmdidDisconnectFromServer:
					DisconnectFromServer();
					return VSConstants.S_OK;

				default:
					return VSConstants.E_NOTIMPL;
			}
			return VSConstants.S_OK;
		}

		/// <summary>
		/// A null or empty input is ignored, and a call may both set a value and read back the
		/// current one.
		/// </summary>
		private static void ProcessInOutCommand(IntPtr vaIn, IntPtr vaOut, Func<string> getter, Action<string> setter)
		{
			if (vaIn != IntPtr.Zero)
			{
				var newValue = Marshal.GetObjectForNativeVariant(vaIn) as string;
				if (!string.IsNullOrEmpty(newValue))
				{
					setter(newValue);
				}
			}
			if (vaOut != IntPtr.Zero)
			{
				var value = getter();
				Marshal.GetNativeVariantForObject(value, vaOut);
			}
		}

		/// <summary>
		/// A null list leaves vaOut untouched.
		/// </summary>
		private static void ProcessFillCommand(Func<string[]> getter, IntPtr vaOut)
		{
			var values = getter();
			if (values != null)
			{
				Marshal.GetNativeVariantForObject(values, vaOut);
			}
		}

		/// <summary>
		/// Undo and redo are enabled from the designer's state; every other id, such as the list
		/// commands, is reported enabled.
		/// </summary>
		private OLECMDF QueryUndoRedoCommandStatus(VSConstants.VSStd97CmdID id)
		{
			var status = OLECMDF.OLECMDF_SUPPORTED;
			switch (id)
			{
				case VSConstants.VSStd97CmdID.Redo:
				case VSConstants.VSStd97CmdID.MultiLevelRedo:
					if (QueryActionEnabled(DesignerAction.Redo))
						status |= OLECMDF.OLECMDF_ENABLED;
					break;

				case VSConstants.VSStd97CmdID.Undo:
				case VSConstants.VSStd97CmdID.MultiLevelUndo:
					if (QueryActionEnabled(DesignerAction.Undo))
						status |= OLECMDF.OLECMDF_ENABLED;
					break;

				default:
					status |= OLECMDF.OLECMDF_ENABLED;
					break;
			}
			return status;
		}

		private int ProcessUndoRedoCommand(VSConstants.VSStd97CmdID cmdId, IntPtr vaIn, IntPtr vaOut)
		{
			switch (cmdId)
			{
				case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					// Descriptions are collected from index 0 upward and then reversed; with 3
					// entries the shell receives [d2, d1, d0].
					var undoActions = new string[UndoManager.UndoCount];
					for (var i = 0; i < UndoManager.UndoCount; i++)
					{
						undoActions[i] = UndoManager.UndoDescription(i);
					}
					Array.Reverse(undoActions);
					Marshal.GetNativeVariantForObject(undoActions, vaOut);
					break;

				case VSConstants.VSStd97CmdID.MultiLevelRedoList:
					var redoActions = new string[UndoManager.RedoCount];
					for (var i = 0; i < UndoManager.RedoCount; i++)
					{
						redoActions[i] = UndoManager.RedoDescription(i);
					}
					Array.Reverse(redoActions);
					Marshal.GetNativeVariantForObject(redoActions, vaOut);
					break;

				case VSConstants.VSStd97CmdID.Undo:
					ExecuteAction(DesignerAction.Undo);
					break;

				case VSConstants.VSStd97CmdID.Redo:
					ExecuteAction(DesignerAction.Redo);
					break;

				case VSConstants.VSStd97CmdID.MultiLevelRedo:
				case VSConstants.VSStd97CmdID.MultiLevelUndo:
					var count = 1;
					if (vaIn != IntPtr.Zero)
					{
						// The input variant must hold an int. A count of 3 runs the action three
						// times, and 0 or less runs nothing.
						count = (int)Marshal.GetObjectForNativeVariant(vaIn);
					}
					while (count-- > 0)
					{
						ExecuteAction(cmdId == VSConstants.VSStd97CmdID.MultiLevelUndo ? DesignerAction.Undo : DesignerAction.Redo);
					}
					break;
			}
			return VSConstants.S_OK;
		}
#endregion

		#region IVsDeferredDocView Members

		int IVsDeferredDocView.get_CmdUIGuid(out Guid pGuidCmdId)
		{
			// Command UI uses the editor factory's guid.
			pGuidCmdId = GuidList.guidEditorFactory;
			return VSConstants.S_OK;
		}

		[EnvironmentPermissionAttribute(SecurityAction.Demand)]
		int IVsDeferredDocView.get_DocView(out IntPtr ppUnkDocView)
		{
			// The pane itself is returned as the document view.
			ppUnkDocView = Marshal.GetIUnknownForObject(this);
			return VSConstants.S_OK;
		}
		#endregion


		#region IVsMultiViewDocumentView Members

		int IVsMultiViewDocumentView.ActivateLogicalView(ref Guid rguidLogicalView)
		{
			// Any view other than the code view selects the design tab.
			SetScriptTabActive(rguidLogicalView == VSConstants.LOGVIEWID_Code);
			return VSConstants.S_OK;
		}

		int IVsMultiViewDocumentView.GetActiveLogicalView(out Guid pguidLogicalView)
		{
			pguidLogicalView = IsScriptTabActive ? VSConstants.LOGVIEWID_Code : VSConstants.LOGVIEWID_Designer;
			return VSConstants.S_OK;
		}

		int IVsMultiViewDocumentView.IsLogicalViewActive(ref Guid rguidLogicalView, out int pIsActive)
		{
			if (VSConstants.LOGVIEWID_Designer == rguidLogicalView)
			{
				pIsActive = IsScriptTabActive ? 0 : 1;
			}
			else if (rguidLogicalView == VSConstants.LOGVIEWID_Code)
			{
				pIsActive = IsScriptTabActive ? 1 : 0;
			}
			else
			{
				// Views other than designer and code are always reported active.
				pIsActive = 1;
			}
			return VSConstants.S_OK;
		}

		private bool IsScriptTabActive
		{
			get => ActiveTab == DesignerTab.ScriptTab;
		}
		#endregion


		#region IVsTextLinesEvents Members

		void IVsTextLinesEvents.OnChangeLineAttributes(int iFirstLine, int iLastLine)
		{
		}

		void IVsTextLinesEvents.OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
		{
			// Reloads the whole text on every buffer change unless the change came from
			// OnReportChanged; parse failures go to the Error List.
			if (_updatingOnUserEdit == false)
			{
				try // Catch any XML exceptions from the LoadFromText method.
				{
					//Get our Text from VS
					var text = GetText();
					//Load from New text
					LoadFromText(text);
				}
				catch (XmlException ex)
				{
					ProcessXmlException(ex);
				}
			}
		}
		#endregion
	
		#region IVsToolboxUser Members

		int IVsToolboxUser.IsSupported(Microsoft.VisualStudio.OLE.Interop.IDataObject dataObject)
		{
			// Accepts only data that contains a ToolboxItem.
			var data = new OleDataObject(dataObject);
			if (data.GetDataPresent(typeof(ToolboxItem)))
			{
				return VSConstants.S_OK;
			}
			return VSConstants.S_FALSE;
		}

		int IVsToolboxUser.ItemPicked(Microsoft.VisualStudio.OLE.Interop.IDataObject dataObject)
		{
			var data = new OleDataObject(dataObject);
			if (data.GetDataPresent(typeof(ToolboxItem)))
			{
				var toolboxItem = data.GetData(typeof(ToolboxItem)) as ToolboxItem;
				if (toolboxItem == null)
				{
					return VSConstants.S_FALSE;
				}

				// The pick is forwarded to the root component's designer; S_OK is returned even
				// when the data has no ToolboxItem.
				var toolUser = DesignerHost.GetDesigner(DesignerHost.RootComponent) as IToolboxUser;
				if (toolUser == null)
				{
					return VSConstants.S_FALSE;
				}
				// this event needs special processing from the (report) designer
				toolUser.ToolPicked(toolboxItem);				
			}
			return VSConstants.S_OK;
		}
		#endregion


		#region IVsWindowPane Members

		int IVsWindowPane.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
		{
			// Must run before CreatePaneWindow. The static error list provider is created once,
			// with the first sited pane's provider.
			_vsServiceProvider = new ServiceProvider(psp);
			if (__errorListProvider == null)
			{
				__errorListProvider = new ErrorListProvider(_vsServiceProvider);
			}
			InitializeToolBoxService();
			InitializeReportResourceProviderService();
			return VSConstants.S_OK;
		}

		int IVsWindowPane.ClosePane()
		{
			var toolbox = GetService(typeof(SVsToolbox)) as IVsToolbox;
			if (toolbox != null)
			{
				// Removes every tab listed in ToolboxCategories from the shell toolbox before
				// disposing the pane.
				foreach (var tabName in ArVsPackage.ToolboxCategories)
				{
					toolbox.RemoveTab(tabName);
				}
			}
			Dispose(true);
			return VSConstants.S_OK;
		}

		int IVsWindowPane.TranslateAccelerator(MSG[] lpmsg)
		{
			// Only the first message is translated. S_FALSE lets the shell go on handling a
			// message the control did not process.
			if (lpmsg == null || lpmsg.Length == 0)
				return VSConstants.S_FALSE;

			var message = Message.Create(lpmsg[0].hwnd, (int) lpmsg[0].message, lpmsg[0].wParam, lpmsg[0].lParam);
			return PreProcessControlMessage(ref message) == PreProcessControlMessageResult.Processed ? VSConstants.S_OK : VSConstants.S_FALSE;
		}

		int IVsWindowPane.SaveViewState(IStream pStream)
		{
			// View state is neither saved nor restored.
			return VSConstants.S_OK;
		}

		int IVsWindowPane.LoadViewState(IStream pStream)
		{
			return VSConstants.S_OK;
		}

		int IVsWindowPane.GetDefaultSize(SIZE[] pSize)
		{
			if (pSize.Length >= 1)
			{
				// Reports the control's current size.
				pSize[0].cx = Size.Width;
				pSize[0].cy = Size.Height;
			}
			return VSConstants.S_OK;
		}

		int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
		{
			// Advises first so that later buffer edits reach OnChangeLineText. ReportChanged is
			// subscribed only after a successful first load, so after an XML failure designer
			// edits are not written back by this pane.
			AdviseTextLinesEvents(true);
			try
			{
				var text = GetText();
				LoadFromText(text);
				ReportChanged += OnReportChanged;
			}
			catch (XmlException ex)
			{
				ProcessXmlException(ex);
			}

			// Places the control under the shell's parent window; reading Handle creates the
			// control's window if it does not exist yet.
			Win32Methods.SetParent(Handle, hwndParent);

			hwnd = Handle;
			Size = new Size(cx - x, cy - y);
			return VSConstants.S_OK;
		}
#endregion
	}
}
