using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using SelectionContainer = Microsoft.VisualStudio.Shell.SelectionContainer;

namespace GrapeCity.QuaveRen.VisualStudio.Editor
{
	/// <summary>
	/// Report editor frame in Visual Studio
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class EditorPane : Designer, IObservableColorableControl,
		IOleCommandTarget, IVsDeferredDocView, IVsMultiViewDocumentView,
		IVsTextLinesEvents, IVsToolboxUser, IVsWindowPane
	{
		private sealed class ArErrorTask : ErrorTask
		{
			public readonly TaskType Type;
			public readonly Action<Point> Handle;
			public readonly Exception Exception;

			public ArErrorTask(TaskType type, Exception e, Action<Point> handler)
				: base(e)
			{
				if (e == null)
					throw new ArgumentNullException("Task for null exception not allowed");
				if (handler == null)
					throw new ArgumentNullException("Task with null handler forbidden");

				Type = type;
				Exception = e;

				// Script errors may carry their position in Data["pos"] as a Point, with X as the
				// column and Y as the line.
				var pos = e.Data["pos"];
				if (pos != null)
				{
					var point = (Point)pos;
					Line = point.Y;
					Column = point.X;
				}
				Handle = handler;
			}

			public ArErrorTask(TaskType type, Exception e)
				: this(type, e, b => { })
			{
			}
		}
		private enum TaskType
		{
			Script,
			Xml
		}

		#region Constant fields

		private static readonly Guid guidVSStd97 = new Guid("{5efc7975-14bc-11cf-9b2b-00aa00573819}");
		/// <summary>
		/// Maps each error-list task to the panes that reported it. The map is static because the
		/// error list provider is shared by every open pane; a task leaves the list only when no
		/// pane still references it.
		/// </summary>
		private static readonly Dictionary<ErrorTask, ArrayList> __errorTasks = new Dictionary<ErrorTask, ArrayList>();

		private const uint cmdidZoom = 57;
		private const uint cmdidZoomLevels = 58;
		private const uint cmdidStyle = 114;
		private const uint cmdidStyleList = 115;
		private const uint cmdidFontName = 116;
		private const uint cmdidFontNameList = 117;
		private const uint cmdidFontSize = 118;
		private const uint cmdidFontSizeList = 119;
		private const uint cmdidSaveLayout = 1344;
		private const uint cmdidLoadLayout = 1346;

		#endregion

		#region Variables

		private ServiceProvider _vsServiceProvider;
		private IVsTextLines _textLines;
		private uint _cookie;
		private string _fileName;
		private bool _updatingOnUserEdit;
		private bool _gettingCheckoutStatus;
		private ITrackSelection _trackSelection;
		/// <summary>
		/// Created once by the first pane that is sited and then reused by every later pane.
		/// </summary>
		private static ErrorListProvider __errorListProvider;
		private readonly DesignerReportType _reportEngine;
		private readonly List<ErrorTask> _currentTasks = new List<ErrorTask>();
		private readonly IPackageService _packageService;
		private bool _contentChangeLatched;

		#endregion

		#region Construction

		public EditorPane(string fileName, IVsTextLines textBuffer, IPackageService package)
			: base(package)
		{
			_packageService = package;
			SelectionContainer = new SelectionContainer(false, false);
			SelectionContainer.SelectedObjectsChanged += OnSelectedObjectsChanged;

			PrivateInit(fileName, textBuffer);
			_reportEngine = IdentifyReportEngine(fileName);
			InitializeComponent();
		}

		private DesignerReportType IdentifyReportEngine(string fileName)
		{
			var expectedExts = new[] { ".rdl", ".rdlx", ".rdlx-master" };
			// The extension comparison ignores case, so ".RDLX" is treated as RDL; every other
			// extension opens in the section designer.
			return expectedExts.Contains(Path.GetExtension(fileName), StringComparer.InvariantCultureIgnoreCase)
						? DesignerReportType.Rdl
						: DesignerReportType.Section;
		}

		#endregion Construction

		#region IObservableColorableControl implementation

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.DesignerPanel,
					ElementType = ElementType.Background,
					ApplyColor = color => BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.DesignerPanel,
					ElementType = ElementType.Text,
					ApplyColor = color => ForeColor = color
				}
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		public Action ColorsChanged { get; set; }

		#endregion IObservableColorableControl implementation

		internal bool IsLicensedCheck { get { return IsLicensed; } }

		private ITrackSelection TrackSelection
		{
			get
			{
				return _trackSelection ??
					   (_trackSelection = GetVSService(typeof(STrackSelection)) as ITrackSelection);
			}
		}

		internal SelectionContainer SelectionContainer { get; private set; }

		private void OnSelectedObjectsChanged(object sender, EventArgs e)
		{
			var host = DesignerHost;
			if (host == null)
				return;
			var ss = host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (ss != null)
				ss.SetSelectedComponents(SelectionContainer.SelectedObjects);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SelectionChanged -= OnDesignerSelectionChanged;
				LayoutChanged -= OnDesignerLayoutChanged;
				ReportChanged -= OnReportChanged;

				ColorsChanged = (Action)Delegate.Remove(ColorsChanged, (Action)OnDesignerColorsChanged);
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

		/// <summary>
		/// Before Visual Studio 2017, processing in this method was limited to calling ProcessMnemonic for non-space keys.
		/// Calling ProcessMnemonic when space key pressed caused problems with switching docked tool windows
		/// (SpecialKeyProcessed ended up being True when called switching to preview tab, then focus switching in base.ProcessDialogChar was ignored.
		/// (Possibly problem appeared because OnKeyDown was skipped on switching).
		/// Starting with VS2017 call with space came to be needed - window focus switching stopped working.
		/// With current version seems either case works (at least test cases succeed with or without call with space).
		/// (ProcessMnemonic checks if mnemonics are enabled anyways).  
		/// </summary>
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		protected override bool ProcessDialogChar(char charCode)
		{
			// Space is passed straight to the base handler rather than treated as a mnemonic.
			if (charCode != ' ' && ProcessMnemonic(charCode))
				return true;

			return base.ProcessDialogChar(charCode);
		}

		/// <summary>
		/// Sets the window of the report script as active.
		/// <param name="set">True to set the window of the report script as active otherwise, false.</param>
		/// </summary>
		public void SetScriptTabActive(bool set)
		{
			var action = set ? DesignerAction.EditScript : DesignerAction.EditDesigner;
			ExecuteAction(action);
		}

		private void PrivateInit(string fileName, IVsTextLines textBuffer)
		{
			_updatingOnUserEdit = false;
			_gettingCheckoutStatus = false;

			_textLines = textBuffer;
			_fileName = fileName;
		}

		private void InitializeToolBoxService()
		{
			Toolbox = new ToolBoxServiceVS(_vsServiceProvider, this);
		}

		/// <summary>
		/// Sets the specified text over the whole buffer, thus replacing all the text,
		/// clearing the undo stack, etc...
		/// </summary>
		/// <param name="newText">New text to set to</param>
		private void SetText(string newText)
		{
			// The whole range from (0,0) to the end of the last line is replaced, so the buffer
			// ends up holding exactly newText; a null newText gives a length of 0 and empties the
			// buffer.
			int lastLineIndex, lastLineLength;
			ErrorHandler.ThrowOnFailure(_textLines.GetLastLineIndex(out lastLineIndex, out lastLineLength));
			var newTextLength = newText == null ? 0 : newText.Length;
			var ptr = Marshal.StringToCoTaskMemAuto(newText);
			try
			{
				var hr = _textLines.ReplaceLines(0, 0, lastLineIndex, lastLineLength, ptr, newTextLength, null);
				ErrorHandler.ThrowOnFailure(hr);
			}
			finally
			{
				// The native copy is freed even when ReplaceLines fails.
				Marshal.FreeCoTaskMem(ptr);
			}
		}

		/// <summary>
		/// Returns the whole content of the underlying text buffer.
		/// </summary>
		/// <returns>Text of the whole buffer</returns>
		private string GetText()
		{
			// GetLineCount returns a count, so the last line index is count - 1; for 3 lines the
			// text is read from (0,0) to the end of line 2.
			int lastLine;
			_textLines.GetLineCount(out lastLine);

			int lineLength;
			_textLines.GetLengthOfLine(lastLine - 1, out lineLength);

			string documentText;
			_textLines.GetLineText(0, 0, lastLine - 1, lineLength, out documentText);

			return documentText;
		}

		/// <summary>
		/// Reads the loaded text from underlying textbuffer
		/// and sets the data to given IDataSourceProvider.
		/// </summary>
		/// <param name="text">Report layout xml text</param>
		private void LoadFromText(string text)
		{
			try
			{
				// While latched, OnReportChanged returns at once, so loading the report from the
				// buffer text does not serialize it straight back into the same buffer.
				_contentChangeLatched = true;
				var fi = new FileInfo(_fileName);
				var path = fi.DirectoryName;
				if (!path.EndsWith("\\"))
					path += "\\";
				using (TextReader sr = new StringReader(text))
					using (var reader = XmlReader.Create(sr))
				LoadReport(reader, _reportEngine, path, _fileName);

				// Undo entries from before the reload refer to the report that was just replaced,
				// so they are dropped.
				UndoManager.Clear();
				UpdateVSPropertyView();
			}
			finally
			{
				_contentChangeLatched = false;
			}
		}

		/// <summary>
		/// Returns report layout xml text.
		/// </summary>
		private string GetReportLayoutContent()
		{
			using (Stream s = new MemoryStream())
			{
				var dirtyState = IsDirty;
				var xmlSettings = new XmlWriterSettings
				{
					Indent = true,
					Encoding = Encoding.UTF8
				};

				// Saving must not raise ReportChanged, or reading the layout would push text back
				// into the buffer; the dirty flag is restored afterwards so a plain read leaves
				// the document's dirty state as it was.
				SupressReportChanged = true;
				try
				{
					using (var writer = XmlWriter.Create(s, xmlSettings))
						SaveReport(writer);
					IsDirty = dirtyState;
				}
				finally
				{
					SupressReportChanged = false;
				}
				// XmlWriter has written and flushed UTF-8 bytes into the stream; rewind before
				// reading them back as text.
				s.Position = 0;
				using (var reader = new StreamReader(s, Encoding.UTF8))
					return reader.ReadToEnd();
			}
		}

		private object GetVSService(Type serviceType)
		{
			return _vsServiceProvider == null ? null : _vsServiceProvider.GetService(serviceType);
		}

		private bool CanEditFile()
		{
			// Guards against re-entry: QueryEditFiles can show UI and pump messages, which may
			// raise ReportChanged again while the first query is still pending.
			if (_gettingCheckoutStatus)
				return false;

			// The edit query runs on the UI thread, and the caller waits for the result.
			if (InvokeRequired)
				return (bool) Invoke(new Func<bool>(CanEditFile));

			try
			{
				_gettingCheckoutStatus = true;

				var queryEditQuerySave = (IVsQueryEditQuerySave2)GetVSService(typeof(SVsQueryEditQuerySave));

				//When passing null in for rgfQueryMoreInfo2, you will get an AV.
				//http://support.microsoft.com/kb/317999
				uint editResult;
				uint editResultFlags;
				var editFiles = new[] { _fileName };
				// A checkout that is refused or fails leaves the buffer unchanged, so designer
				// edits stay in the designer only.
				if (ErrorHandler.Succeeded(queryEditQuerySave.QueryEditFiles(0, 1, editFiles, null, null, out editResult, out editResultFlags))
					&& editResult == (uint)tagVSQueryEditResult.QER_EditOK)
					return true;
			}
			catch (AccessViolationException exc)
			{
				var uiShell = (IVsUIShell)GetVSService(typeof(SVsUIShell));
				if (uiShell != null)
				{
					int pnResult;
					var emptyGuid = Guid.Empty;
					uiShell.ShowMessageBox(0, ref emptyGuid, Resources.InternalError, exc.Message,
										   string.Empty, 0, 0, 0, OLEMSGICON.OLEMSGICON_WARNING, 0, out pnResult);
				}
			}
			finally
			{
				_gettingCheckoutStatus = false;
			}
			return false;
		}

		/// <summary>
		/// Subscribe or unsubscribe to Language-service textbuffer events
		/// </summary>
		private void AdviseTextLinesEvents(bool subscribe)
		{
			var connectionPointContainer = (IConnectionPointContainer)_textLines;
			if (connectionPointContainer != null)
			{
				IConnectionPoint connectionPoint;
				var iidTextLinesEvents = typeof(IVsTextLinesEvents).GUID;
				connectionPointContainer.FindConnectionPoint(ref iidTextLinesEvents, out connectionPoint);
				if (subscribe)
				{
					// The cookie is kept so the later Unadvise call targets this connection; a
					// zero cookie means nothing is subscribed.
					connectionPoint.Advise(this, out _cookie);
				}
				else
				{
					if (_cookie == 0)
						return;
					connectionPoint.Unadvise(_cookie);
					_cookie = 0;
				}
			}

			//register with ITextManagerEvents which gets fired when the encoding of the document changes
			var textManager = (IVsTextManager)GetVSService(typeof(SVsTextManager));
			if (textManager != null)
			{
				if (subscribe)
					textManager.RegisterIndependentView(this, _textLines);
				else
					textManager.UnregisterIndependentView(this, _textLines);
			}
		}

		private void ProcessXmlException(XmlException xmlException)
		{
			if (xmlException != null && !string.IsNullOrEmpty(xmlException.Message))
			{
				UnregisterErrorTask();

				// If another pane already reported the same message for this file, that task is
				// shared instead of adding a duplicate row.
				foreach (ErrorTask task in __errorListProvider.Tasks)
				{
					if (task.Text.Equals(xmlException.Message) && task.Document.Equals(_fileName))
					{
						RegisterErrorTask(task);
						return;
					}
				}

				var error = new ArErrorTask(TaskType.Xml, xmlException)
				{
					Document = _fileName,
					Line = xmlException.LineNumber - 1,
					Column = xmlException.LinePosition - 1
				};
				RegisterErrorTask(error);

			}
		}

		private void UnregisterErrorTask()
		{
			// Keys are collected first and removed afterwards, because removing entries while
			// enumerating the dictionary would throw.
			var tasks = new List<ErrorTask>();
			foreach (var kvp in __errorTasks)
			{
				UnregisterErrorTask(kvp.Key);
				if (__errorTasks[kvp.Key] == null || __errorTasks[kvp.Key].Count == 0)
					tasks.Add(kvp.Key);
			}
			foreach (var task in tasks)
				__errorTasks.Remove(task);

		}

		private void UnregisterErrorTask(ErrorTask task)
		{
			if (__errorTasks.ContainsKey(task) && __errorTasks[task] != null && __errorTasks[task].Count > 0)
			{
				if (__errorTasks[task].Contains(this))
					__errorTasks[task].Remove(this);

				// The task leaves the error list only when the last pane referencing it has
				// released it.
				if (__errorTasks[task].Count == 0 && __errorListProvider.Tasks.Contains(task))
					__errorListProvider.Tasks.Remove(task);
			}
		}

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
				// The navigate handler is attached only when the task is first added to the list,
				// so a shared task navigates through the pane that first added it.
				task.Navigate += NavigateDocument;
				__errorListProvider.Tasks.Add(task);
				__errorListProvider.DisableAutoRoute = false;
				__errorListProvider.Show();
			}
		}

		/// <summary>
		/// Handles navigation from an item of the Error list window.
		/// Opens report file.
		/// If error occured in code, sets cursor to error position.
		/// </summary>
		/// <param name="sender"> Error task list item.</param>
		/// <param name="e">Type of exception.</param>
		private void NavigateDocument(object sender, EventArgs e)
		{
			// One view GUID is used for XML errors; the other GUID, which differs by one digit, is
			// used for script errors. Only the script view goes on to move the caret.
			var viewGuid = "{7651A702-06E5-11D1-8EBD-00A0C90F26EA}";
			var t = sender as ArErrorTask;
			if (t != null && t.Type == TaskType.Script)
				viewGuid = "{7651A701-06E5-11D1-8EBD-00A0C90F26EA}";

			if (!(GetVSService(typeof(_DTE)) is DTE dte))
				return;

			dte.ItemOperations.OpenFile(_fileName, viewGuid);
			Activate();

			if (viewGuid != "{7651A701-06E5-11D1-8EBD-00A0C90F26EA}") //open source
				return;
			// Only script tasks reach this point, and each was built by this class with a handler,
			// so t is an ArErrorTask.
			var positionData = t.Exception.Data["pos"];
			if (positionData == null)
				return;
			var position = (Point)positionData;
			t.Handle.Invoke(position);
		}

		private void OnReportChanged(object sender, EventArgs e)
		{
			if (_contentChangeLatched)
				return;

			// Only copy designer changes into the buffer once the environment allows the file to
			// be edited.
			if (!CanEditFile())
				return;

			// Prevent our own editor from recursing when we call SetText
			try
			{
				_updatingOnUserEdit = true;
				SetText(GetReportLayoutContent());
			}
			finally
			{
				_updatingOnUserEdit = false;
			}

			var uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
			uiShell?.UpdateCommandUI(1);


			UpdateVSPropertyView();
		}

		private void OnDesignerSelectionChanged()
		{
			UpdateVSPropertyView();
		}

		private void OnDesignerLayoutChanged(object sender, LayoutChangedArgs e)
		{
			// Runs only when a master report has just been loaded from a .rdl or .rdlx file; that
			// file is then renamed to .rdlx-master.
			if (e.Type != LayoutChangeType.ReportLoad)
				return;
			if (!GetIsMaster())
				return;
			var ext = Path.GetExtension(_fileName);

			if (string.IsNullOrEmpty(ext)) return;
			if (ext.ToLowerInvariant() != ".rdl" && ext.ToLowerInvariant() != ".rdlx") return;

			// rdl and rdlx-master are for different products
			var oldFilename = _fileName;
			var baseFileName = _fileName.Substring(0, _fileName.Length - ext.Length);
			var postfix = string.Empty;
			// Probes "name.rdlx-master", then "name2.rdlx-master", "name3.rdlx-master" and so on
			// until it finds a name that is not taken. The ulong bound stops the loop from
			// wrapping around.
			for (ulong i = 2; File.Exists(baseFileName + postfix + ".rdlx-master"); ++i)
			{
				if (i == ulong.MaxValue)
					break;
				postfix = i.ToString(CultureInfo.InvariantCulture);
			}
			_fileName = baseFileName + postfix + ".rdlx-master";
			// update file name in solution explorer
			if (!(GetVSService(typeof(_DTE)) is DTE dte)) return;
			var document = dte.Documents.Item(oldFilename);
			if (document == null) return;
			var item = document.ProjectItem;
			if (item == null) return;
			// Renaming the project item changes the file name shown in Solution Explorer.
			item.Name = Path.GetFileName(_fileName);
			Activate();
			UpdateVSPropertyView();
		}

		protected override void OnProperties(object sender, EventArgs e)
		{
			IVsWindowFrame file = null;
			var shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
			if (shell != null)
			{
				var toolRef = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
				shell.FindToolWindow(0x80000, ref toolRef, out file);
			}

			file?.Show();

			UpdateVSPropertyView();
		}

		private void OnDesignerColorsChanged()
		{
			Refresh();
		}

		/// <summary>
		/// ScriptReportDesigner fires event that errors in script occured
		/// Errors are forwarded to error handler.
		/// Error handler forwards errors to Error List Provider.
		/// </summary>
		/// <param name="errors">List of exceptions to forward (all new or empty list to delete all the errors)</param>
		/// <param name="handler">Action to handle double click on error invoking code editor with cursor positioned to Point</param>
		protected override void HandleScriptErrorsChange(System.Exception[] errors, Action<Point> handler)
		{
			// Every script error reported earlier by this pane is released before the new set is
			// registered; null or empty errors therefore only clear the list.
			foreach (var task in _currentTasks)
				UnregisterErrorTask(task);

			if (errors == null)
				return;

			foreach (var e in errors)
			{
				var task = new ArErrorTask(TaskType.Script, e, handler);
				RegisterErrorTask(task);
				_currentTasks.Add(task);
			}
		}

		/// <summary>
		/// Drops sections, groups, detailed grouping
		/// </summary>
		/// <param name="originalComponents">Objects to filter</param>
		private IComponent[] FilterComponents(IComponent[] originalComponents)
		{
			switch (_reportEngine)
			{
				case DesignerReportType.Section:
					return originalComponents;

				case DesignerReportType.Rdl:
				case DesignerReportType.Page:
					// RDL-type reports are cast to PageReport so the package can hide components
					// that cannot be selected in the properties window for this layout kind.
					var isFpl = PropertyFilterImpl.IsFpl((PageReport)Report);
					return _packageService.FilterSelectableComponents(originalComponents, isFpl);

				default:
					return originalComponents;
			}
		}

		private void UpdateVSPropertyView()
		{
			var allComponents = DesignerHost.Container.Components.Cast<IComponent>().ToArray();
			var selectedComponents = Selection.Cast<IComponent>().ToArray();
			SelectionContainer.SelectableObjects = FilterComponents(allComponents);
			SelectionContainer.SelectedObjects = FilterComponents(selectedComponents);
			// ITrackSelection is a COM service, so notifying it from another thread is marshalled
			// to the UI thread.
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(UpdateTrackSelection));
			else
				UpdateTrackSelection();
		}

		private void UpdateTrackSelection()
		{
			var ts = TrackSelection;
			ts?.OnSelectChange(SelectionContainer);
		}

		/// <summary>
		/// Once the pane is sited, services come from the environment rather than from the
		/// designer's own provider.
		/// </summary>
		protected override object GetService(Type service)
		{
			return _vsServiceProvider == null ? base.GetService(service) : _vsServiceProvider.GetService(service);
		}

		private void InitializeComponent()
		{
			SelectionChanged += OnDesignerSelectionChanged;
			LayoutChanged += OnDesignerLayoutChanged;

			ColorsChanged = (Action)Delegate.Combine(ColorsChanged, (Action)OnDesignerColorsChanged);
		}

		internal void Activate()
		{
			var dte2 = GetVSService(typeof(DTE)) as DTE;

			if (dte2 == null)
				return;

			try
			{
				var docWindows = dte2.Documents.Item(_fileName).Windows;
				if (docWindows == null)
					return;

				foreach (Window window in docWindows)
				{
					// The document may have several windows; only the one whose caption ends with
					// the editor caption is activated. Failures are ignored because activation is
					// best effort.
					if (window != null && !string.IsNullOrEmpty(window.Caption) &&
						window.Caption.EndsWith(Resources.EditorCaption))
					{
						window.Activate();
						break;
					}
				}
			}
			catch
			{
			}
		}

		#region IOleCommandTarget Members

		/// <summary>Allows the single document designer to define where and how single document designer supports its commands.</summary>
		/// <param name="pguidCmdGroup">A unique identifier of the command group.</param>
		/// <param name="cCmds">The number of commands in the prgCmds array.</param>
		/// <param name="prgCmds">A caller-allocated array of OLECMD structures that indicate the commands for which the caller needs status information.</param>
		/// <param name="pCmdText">A pointer to an OLECMDTEXT structure in which to return name and/or status information of a single command. Can be NULL to indicate that the caller does not require this information.</param>
		/// <returns>S_OK, OLECMDERR_E_UNKNOWNGROUP, E_UNSPEC. See http://msdn.microsoft.com/en-us/library/ms683310(VS.85).aspx </returns>
		int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			if (pguidCmdGroup == guidVSStd97)
			{
				// Only the first command in prgCmds is checked; the rest of the array is ignored.
				var id = (VSConstants.VSStd97CmdID)prgCmds[0].cmdID;
				switch (id)
				{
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
						// Font and formatting commands from the standard group are reported as
						// unknown, so the environment does not enable its own handlers for them;
						// these commands come through the package's command set instead.
						return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
					case VSConstants.VSStd97CmdID.MultiLevelRedo:
					case VSConstants.VSStd97CmdID.MultiLevelUndo:
					case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					case VSConstants.VSStd97CmdID.MultiLevelRedoList:
						prgCmds[0].cmdf = (uint)QueryUndoRedoCommandStatus(id);
						return VSConstants.S_OK;
				}
			}

			if (pguidCmdGroup == GuidList.guidARVsPackageCmdSet)
			{
				var res = QueryCustomCommandStatus(prgCmds);
				if (res == VSConstants.S_OK)
					return res;
			}

			// Commands not handled above are mapped back to a designer action; commands with no
			// mapping are reported as unknown so the environment keeps routing them.
			var option = Designer.ReverseMap(new CommandID(pguidCmdGroup, (int)prgCmds[0].cmdID));

			if (option == null)
				return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;

			// These are OLECMDF flag values: SUPPORTED 1, ENABLED 2, LATCHED 4, INVISIBLE 16.
			uint probedStatus = 1; //OLECMDF_SUPPORTED
			if (QueryActionEnabled(option.Value)) probedStatus |= 2; //OLECMDF_ENABLED
			if (QueryActionChecked(option.Value)) probedStatus |= 4; //OLECMDF_LATCHED
			if (!QueryActionVisible(option.Value)) probedStatus |= 16; //OLECMDF_INVISIBLE
			prgCmds[0].cmdf = probedStatus;

			return VSConstants.S_OK;
		}

		/// <summary>Allows the single document designer to perform a command.</summary>
		/// <param name="pguidCmdGroup">A unique identifier of the command group. The pguidCmdGroup parameter can be NULL to specify the standard group.</param>
		/// <param name="nCmdID">The command to be executed. This command must belong to the group specified with pguidCmdGroup.</param>
		/// <param name="nCmdexecopt">Values taken from the OLECMDEXECOPT enumeration that describe how the object should execute the command.</param>
		/// <param name="pvaIn">A pointer to a VARIANTARG structure containing input arguments. Can be NULL.</param>
		/// <param name="pvaOut">A pointer to a VARIANTARG structure to receive command output. Can be NULL.</param>
		/// <returns>S_OK, OLECMDERR_E_UNKNOWNGROUP, E_UNSPEC. See http://msdn.microsoft.com/en-us/library/ms687539(VS.85).aspx </returns>
		int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			if (pguidCmdGroup == guidVSStd97)
			{
				var id = (VSConstants.VSStd97CmdID)nCmdID;
				switch (id)
				{
					case VSConstants.VSStd97CmdID.SaveSolution:
					case VSConstants.VSStd97CmdID.SaveProjectItemAs:
					case VSConstants.VSStd97CmdID.SaveProjectItem:
						((IARDesignerService)this).ExitEditModeImmediately();
						break;
					case VSConstants.VSStd97CmdID.Redo:
					case VSConstants.VSStd97CmdID.MultiLevelRedo:
					case VSConstants.VSStd97CmdID.Undo:
					case VSConstants.VSStd97CmdID.MultiLevelUndo:
					case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					case VSConstants.VSStd97CmdID.MultiLevelRedoList:
						return ProcessUndoRedoCommand(id, pvaIn, pvaOut);
					case VSConstants.VSStd97CmdID.Find:
						// Find is swallowed on the Preview tab; on other tabs it goes on to the
						// general mapping.
						if (ActiveTab == DesignerTab.Preview)
							return VSConstants.S_OK;
						break;
				}
			}

			if (pguidCmdGroup == GuidList.guidARVsPackageCmdSet)
			{
				var res = ProcessCustomCommand(nCmdID, pvaIn, pvaOut);
				if (res == VSConstants.S_OK)
					return res;
			}

			//We have to map command ids from MS to ours
			var option = Designer.ReverseMap(new CommandID(pguidCmdGroup, (int)nCmdID));

			if (option == null)
				return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;

			ExecuteAction(option.Value);
			return VSConstants.S_OK;
		}

		private int QueryCustomCommandStatus(OLECMD[] prgCmds)
		{
			prgCmds[0].cmdf = 1; //OLECMDF_SUPPORTED

			DesignerAction option;
			switch (prgCmds[0].cmdID)
			{
				case cmdidFontName:
				// The font size command is enabled by the same rule as font name.
				case cmdidFontSize:
					option = DesignerAction.FormatFontName;
					break;
				case cmdidStyle:
					option = DesignerAction.FormatStyle;
					break;
				case cmdidZoom:
					option = DesignerAction.ZoomValue;
					break;
				case cmdidSaveLayout:
				case cmdidLoadLayout:
					if (ActiveTab == DesignerTab.Preview)
						prgCmds[0].cmdf |= 2; //OLECMDF_ENABLED
					return VSConstants.S_OK;
				default:
					// E_NOTIMPL makes QueryStatus fall back to the general command mapping.
					return VSConstants.E_NOTIMPL;
			}

			if (QueryActionEnabled(option))
				prgCmds[0].cmdf |= 2; //OLECMDF_ENABLED

			return VSConstants.S_OK;
		}

		private int ProcessCustomCommand(uint cmdId, IntPtr vaIn, IntPtr vaOut)
		{
			switch (cmdId)
			{
				case cmdidFontName:
					ProcessInOutCommand(vaIn, vaOut, () => (string)((IARDesignerService)this).QueryActionValue(DesignerAction.FormatFontName),
									s => ExecuteAction(DesignerAction.FormatFontName, s));
					break;
				case cmdidFontNameList:
					ProcessFillCommand(() => Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontNames, vaOut);
					break;
				case cmdidFontSize:
					ProcessInOutCommand(vaIn, vaOut, () => (string)((IARDesignerService)this).QueryActionValue(DesignerAction.FormatFontSize),
									s => ExecuteAction(DesignerAction.FormatFontSize, s));
					break;
				case cmdidFontSizeList:
					ProcessFillCommand(() => Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontSizeArray, vaOut);
					break;
				case cmdidStyle:
					ProcessInOutCommand(vaIn, vaOut, () => (string)((IARDesignerService)this).QueryActionValue(DesignerAction.FormatStyle),
									s => ExecuteAction(DesignerAction.FormatStyle, s));
					break;
				case cmdidStyleList:
					var ipi = DesignerHost.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
					if (ipi != null) ProcessFillCommand(ipi.GetStyleSheets, vaOut);
					break;
				case cmdidZoom:
					ProcessInOutCommand(vaIn, vaOut, () => (string)((IARDesignerService)this).QueryActionValue(DesignerAction.ZoomValue),
									s => ExecuteAction(DesignerAction.ZoomValue, s));
					break;
				case cmdidZoomLevels:
					ProcessFillCommand(() => Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.ZoomLevels, vaOut);
					break;
				case cmdidLoadLayout:
					((IARDesignerService)this).LoadLayout();
					return VSConstants.S_OK;
				case cmdidSaveLayout:
					((IARDesignerService)this).SaveLayout();
					return VSConstants.S_OK;
			}

			return VSConstants.E_NOTIMPL;
		}

		private static void ProcessInOutCommand(IntPtr vaIn, IntPtr vaOut, 
			Func<string> getter, Action<string> setter)
		{
			// For combo commands a non-empty input value sets the value, and a non-null output
			// pointer receives the current value; both can happen in one call.
			if (vaIn != IntPtr.Zero)
			{
				var res = Marshal.GetObjectForNativeVariant(vaIn) as string;
				if (!string.IsNullOrEmpty(res))
					setter(res);
			}
			if (vaOut != IntPtr.Zero)
				Marshal.GetNativeVariantForObject(getter(), vaOut);
		}

		private static void ProcessFillCommand(Func<string[]> getter, IntPtr vaOut)
		{
			// If the getter returns null, vaOut is left untouched.
			var collection = getter();
			if (collection != null)
				Marshal.GetNativeVariantForObject(collection, vaOut);
		}

		#region Undo/Redo Commands

		private OLECMDF QueryUndoRedoCommandStatus(VSConstants.VSStd97CmdID id)
		{
			OLECMDF cmd = OLECMDF.OLECMDF_SUPPORTED;
			switch (id)
			{
				case VSConstants.VSStd97CmdID.Redo:
				case VSConstants.VSStd97CmdID.MultiLevelRedo:
					if (QueryActionEnabled(DesignerAction.EditRedo))
						cmd |= OLECMDF.OLECMDF_ENABLED;
					break;
				case VSConstants.VSStd97CmdID.Undo:
				case VSConstants.VSStd97CmdID.MultiLevelUndo:
					if (QueryActionEnabled(DesignerAction.EditUndo))
						cmd |= OLECMDF.OLECMDF_ENABLED;
					break;
				default:
					// The undo and redo list commands are always enabled.
					cmd |= OLECMDF.OLECMDF_ENABLED;
					break;
			}

			return cmd;
		}

		private int ProcessUndoRedoCommand(VSConstants.VSStd97CmdID cmdId, IntPtr vaIn, IntPtr vaOut)
		{
			switch (cmdId)
			{
				case VSConstants.VSStd97CmdID.MultiLevelUndoList:
					var undoArr = new string[UndoManager.UndoCount];

					for (var i = 0; i < UndoManager.UndoCount; i++)
						undoArr[i] = UndoManager.UndoDescription(i);

					//Visual studio expects bottom-up list
					Array.Reverse(undoArr);
					Marshal.GetNativeVariantForObject(undoArr, vaOut);
					break;
				case VSConstants.VSStd97CmdID.MultiLevelRedoList:
					var redoArr = new string[UndoManager.RedoCount];

					for (var i = 0; i < UndoManager.RedoCount; i++)
						redoArr[i] = UndoManager.RedoDescription(i);

					//Visual studio expects bottom-up list
					Array.Reverse(redoArr);
					Marshal.GetNativeVariantForObject(redoArr, vaOut);
					break;
				case VSConstants.VSStd97CmdID.Redo:
					ExecuteAction(DesignerAction.EditRedo);
					break;
				case VSConstants.VSStd97CmdID.Undo:
					ExecuteAction(DesignerAction.EditUndo);
					break;
				case VSConstants.VSStd97CmdID.MultiLevelRedo:
				case VSConstants.VSStd97CmdID.MultiLevelUndo:
					var count = 1;
					// The count of steps comes in as an integer variant; without input it is one
					// step. For example, 3 runs EditUndo three times.
					if (vaIn != IntPtr.Zero) count = (int)Marshal.GetObjectForNativeVariant(vaIn);
					while (count-- > 0)
						ExecuteAction(VSConstants.VSStd97CmdID.MultiLevelRedo == cmdId ? DesignerAction.EditRedo : DesignerAction.EditUndo);
					break;
			}

			return VSConstants.S_OK;
		}

		#endregion Undo/Redo Commands

		#endregion IOleCommandTarget Members

		#region IDataViewObject Members

		/// <summary>
		/// Returns command guid
		/// </summary>
		/// <param name="pGuidCmdId">Command guid</param>
		int IVsDeferredDocView.get_CmdUIGuid(out Guid pGuidCmdId)
		{
			pGuidCmdId = GuidList.guidEditorFactory;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Gets the document view
		/// </summary>
		/// <param name="ppUnkDocView">IUnknown of the DocView</param>
		[EnvironmentPermission(SecurityAction.Demand)]
		int IVsDeferredDocView.get_DocView(out IntPtr ppUnkDocView)
		{
			ppUnkDocView = Marshal.GetIUnknownForObject(this);
			return VSConstants.S_OK;
		}

		#endregion IDataViewObject Members

		#region IMultiViewDocViewObject Members

		/// <summary>
		/// Switches editor between code and design
		/// </summary>
		/// <param name="rguidLogicalView">Guid of tab to switch to</param>
		int IVsMultiViewDocumentView.ActivateLogicalView(ref Guid rguidLogicalView)
		{
			SetScriptTabActive(rguidLogicalView == VSConstants.LOGVIEWID_Code);
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Returns Logical view currently active in this one
		/// </summary>
		/// <param name="pguidLogicalView">Logical view guid</param>
		int IVsMultiViewDocumentView.GetActiveLogicalView(out Guid pguidLogicalView)
		{
			pguidLogicalView = IsScriptTabActive ? VSConstants.LOGVIEWID_Code : VSConstants.LOGVIEWID_Designer;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Called by VS to determine what logical view is active
		/// </summary>
		/// <param name="rguidLogicalView">Guid of logical view to check</param>
		/// <param name="pIsActive">True or false</param>
		int IVsMultiViewDocumentView.IsLogicalViewActive(ref Guid rguidLogicalView, out int pIsActive)
		{
			// This reports the code view as active while the script tab is showing, and the
			// designer view as active otherwise. Any other view GUID is reported as active.
			if (VSConstants.LOGVIEWID_Designer == rguidLogicalView)
				pIsActive = IsScriptTabActive ? 0 : 1;
			else if (rguidLogicalView == VSConstants.LOGVIEWID_Code)
				pIsActive = IsScriptTabActive ? 1 : 0;
			else
				pIsActive = 1;

			return VSConstants.S_OK;
		}

		private bool IsScriptTabActive
		{
			get { return ActiveTab == DesignerTab.Script; }
		}

		#endregion IMultiViewDocViewObject Members

		#region IVsTextLinesEvents Members

		void IVsTextLinesEvents.OnChangeLineAttributes(int iFirstLine, int iLastLine)
		{
		}

		/// <summary>
		/// Editing occurs, occures on editor tab changes
		/// </summary>
		/// <param name="pTextLineChange">Text atributions</param>
		/// <param name="fLast">Is this last event in series</param>
		void IVsTextLinesEvents.OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
		{
			// Set only while this pane writes the designer's own layout into the buffer; skipping
			// here keeps that write from being parsed back into the designer, which would clear
			// its undo stack and loop through ReportChanged again.
			if (!_updatingOnUserEdit)
			{
				try
				{
					var content = GetText();
					LoadFromText(content);
					ReportChanged -= OnReportChanged;
					ReportChanged += OnReportChanged;

				}
				catch (XmlException exc)
				{
					ProcessXmlException(exc);
				}
			}
		}

		#endregion IVsTextLinesEvents Members

		#region IVsToolboxUser Members

		/// <summary>
		/// Returns true if toolbox drag and drop operation is supported
		/// </summary>
		/// <param name="dataObject">Data dragged to this pane</param>
		int IVsToolboxUser.IsSupported(IDataObject dataObject)
		{
			var d = new OleDataObject(dataObject);
			// The return value is 0 (S_OK) when the data holds a ToolboxItem and 1 (S_FALSE) when
			// it does not.
			return d.GetDataPresent(typeof(ToolboxItem)) ? 0 : 1;
		}

		/// <summary>
		/// Handles drop of toolbox item
		/// </summary>
		/// <param name="dataObject">Toolbox item</param>
		int IVsToolboxUser.ItemPicked(IDataObject dataObject)
		{
			var d = new OleDataObject(dataObject);
			if (d.GetDataPresent(typeof(ToolboxItem)))
			{
				var toolboxItem = d.GetData(typeof(ToolboxItem)) as ToolboxItem;
				if (toolboxItem == null)
					return 1;
				var toolUser = DesignerHost.GetDesigner(DesignerHost.RootComponent) as IToolboxUser;
				if (toolUser == null)
					return 1;

				// The drop runs inside a system-aware DPI scope so the new item is laid out at
				// system DPI.
				_packageService.RunInSystemAwareDpiScope(() => toolUser.ToolPicked(toolboxItem));
			}
			return 0;
		}

		#endregion IVsToolboxUser Members

		#region IVsWindowPane Members

		/// <summary>
		/// Instructs window pane to inject itself into VS window
		/// Occures before CreatePaneWindow
		/// </summary>
		/// <param name="psp">Parent VS service provider</param>
		int IVsWindowPane.SetSite(IOleServiceProvider psp)
		{
			_vsServiceProvider = new ServiceProvider(psp);
			// SetSite runs before CreatePaneWindow, so the shared provider and the toolbox service
			// are ready before the report loads.
			if (__errorListProvider == null)
				__errorListProvider = new ErrorListProvider(_vsServiceProvider);
			InitializeToolBoxService();
			InitializeReportResourceProviderService();

			return VSConstants.S_OK;
		}

		int IVsWindowPane.ClosePane()
		{
			var vsToolbox = GetService(typeof(SVsToolbox)) as IVsToolbox;
			// The designer's toolbox tabs are removed when the pane closes.
			if (vsToolbox != null)
				foreach (var category in ArVsPackage14.ToolboxCategories)
					vsToolbox.RemoveTab(category);

			Dispose(true);
			return VSConstants.S_OK;
		}

		int IVsWindowPane.TranslateAccelerator(MSG[] lpmsg)
		{
			//We should be sure that we are handling messages from right editor
			if (lpmsg == null || lpmsg.Length == 0)
				return 1;

			// Only the first message is translated; returning S_FALSE lets the environment process
			// the message itself.
			var msg = Message.Create(lpmsg[0].hwnd, (int)lpmsg[0].message, lpmsg[0].wParam, lpmsg[0].lParam);
			return (PreProcessControlMessage(ref msg) == PreProcessControlState.MessageProcessed) ? VSConstants.S_OK : VSConstants.S_FALSE;
		}

		int IVsWindowPane.SaveViewState(IStream pStream)
		{
			return VSConstants.S_OK;
		}

		int IVsWindowPane.LoadViewState(IStream pStream)
		{
			return VSConstants.S_OK;
		}

		int IVsWindowPane.GetDefaultSize(SIZE[] pSize)
		{
			//VS fix
			if (pSize.Length >= 1)
			{
				pSize[0].cx = Size.Width;
				pSize[0].cy = Size.Height;
			}

			return VSConstants.S_OK;
		}

		int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
		{
			// Buffer events are subscribed before the first load, and ReportChanged is hooked only
			// after that load succeeds. If the XML is invalid, the error is listed and designer
			// edits are not written back until a reload succeeds.
			AdviseTextLinesEvents(true);
			try
			{
				var content = GetText();
				LoadFromText(content);
				ReportChanged += OnReportChanged;
			}
			catch (XmlException exc)
			{
				ProcessXmlException(exc);
			}
			Win32Methods.SetParent(Handle, hwndParent);

			hwnd = Handle;
			// The width and height are computed as cx - x and cy - y.
			Size = new Size(cx - x, cy - y);

			return VSConstants.S_OK;
		}

		#endregion IVsWindowPane Members
	}
}
