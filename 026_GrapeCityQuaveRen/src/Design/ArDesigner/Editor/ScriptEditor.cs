/*
 * Hosts a syntax-highlighting editor for a section report's script, plus object and event
 * drop-downs that jump to an event handler or generate a new one. Setting Report loads the script,
 * picks the C# or VB parser from the report's language name, fills the object list with the
 * default report object and the section names, and passes the report to the parser. User edits go
 * through seScript_TextChanged into the report's Script property inside a designer transaction.
 * _isScriptChangedFromOutside blocks that write-back while the control changes the text itself.
 * After each reparse, errors from the syntax tree are passed to the designer service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Text;
using System.Text.RegularExpressions;

using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Parsers;

using GrapeCity.QuaveRen.Design.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
	internal class ScriptEditor : System.Windows.Forms.UserControl, IColorableControl
	{
		#region Designer Fields

		private System.ComponentModel.IContainer components;
		private VelneNo.Editor.SyntaxEdit seScript;
		private System.Windows.Forms.Label lblObject;
		private System.Windows.Forms.ComboBox cmbObject;
		private System.Windows.Forms.Label lblEvent;
		private System.Windows.Forms.ComboBox cmbEvent;
		private VelneNo.Editor.TextSource.TextSource tsScript;

		#endregion

		#region Fields

		/// <summary>
		/// Filled lazily by EUDService from the report's site. parser_TextReparsed reads the field
		/// directly, so errors are reported only after EUDService has been queried once.
		/// </summary>
		private IARDesignerService _endUserDesignerService;
		private SectionReport _report;
		private ReportDesignerMain _reportDesignerMain;
		private ScriptEditorLanguage _scriptLanguage;
		/// <summary>
		/// Starts true, so no edit is written back before a report has been assigned.
		/// </summary>
		private bool _isScriptChangedFromOutside = true;

		/// <summary>
		/// Element 0 is compared in cmbObject_SelectedIndexChanged to choose report events instead
		/// of section events.
		/// </summary>
		internal static readonly string[] DEFAULT_OBJECTS = new string[] { "ActiveReport" };
		internal static readonly string[] REPORT_EVENTS = new string[] 
            { "ReportStart", "ReportEnd", "PageStart", "PageEnd", "DataInitialize", "FetchData", "NoData" };
		internal static readonly string[] SECTION_EVENTS = new string[]{ "Format", "BeforePrint", "AfterPrint" };

		/// <summary>
		/// Applied to every parser that CreateSyntaxParser returns.
		/// </summary>
		private const SyntaxOptions PARSER_OPTIONS = SyntaxOptions.Outline | 
            SyntaxOptions.SmartIndent | 
            SyntaxOptions.CodeCompletion | 
            SyntaxOptions.SyntaxErrors | 
            SyntaxOptions.AutoComplete | 
            SyntaxOptions.FormatCase | 
            SyntaxOptions.FormatSpaces;

		#endregion

		#region Propeties

		/// <summary>
		/// Each element pairs a control type and a colour role with a setter; the gutter background
		/// setter also colours the control itself. As a side effect, every call removes the
		/// editor's border.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			if (seScript == null)
				return Enumerable.Empty<ColorableElement>();
			seScript.BorderStyle = EditBorderStyle.None;
			return new[]
            {
                new ColorableElement{ControlType = ControlType.Label, ElementType = ElementType.Text, ApplyColor = color => lblObject.ForeColor = lblEvent.ForeColor = color },
                new ColorableElement{ControlType = ControlType.ComboBox, ElementType = ElementType.Background, ApplyColor = color => cmbObject.BackColor = cmbEvent.BackColor = color },
                new ColorableElement{ControlType = ControlType.ComboBox, ElementType = ElementType.Text, ApplyColor = color => cmbObject.ForeColor = cmbEvent.ForeColor = color },
                new ColorableElement{ControlType = ControlType.ScriptEditorGutter, ElementType = ElementType.Background, ApplyColor = color => BackColor = seScript.Gutter.BrushColor = color },
                new ColorableElement { ControlType = ControlType.ScriptEditorGutter, ElementType = ElementType.Text, ApplyColor = color => seScript.Gutter.LineNumbersForeColor = color }, 
            };
		}

		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

		public Action<IColorableControl> ReApplyColors { get; set; }

        #region Internal

        /// <summary>
        /// CsSnippetParser implements this interface; the cast throws if the current lexer does
        /// not.
        /// </summary>
        internal IReportScriptParser ScriptParser => (IReportScriptParser)seScript.Lexer;

        /// <summary>
        /// Needs _report to be set and sited; the service is looked up once and then cached.
        /// </summary>
        private IARDesignerService EUDService {
			get {
				if (_endUserDesignerService == null)
					_endUserDesignerService = (((IComponent)_report).Site.GetService(typeof(IARDesignerService)) as IARDesignerService);
				return _endUserDesignerService;
			}
		}

		internal ReportDesignerMain ReportDesignerMain {
			set { _reportDesignerMain = value; }
		}

		/// <summary>
		/// Content is loaded before _report is assigned, then the parser is refreshed with the
		/// stored value, or with null after clearing.
		/// </summary>
		internal SectionReport Report {
			set {
				_isScriptChangedFromOutside = true;
				if (value == null)
					ClearContent();
				else
					UpdateContent(value);
				_report = value;
				ScriptParser.RefreshReportObjects(_report);
				_isScriptChangedFromOutside = false;
			}
		}

		[Description("Get or set script language")]
		[DefaultValue(ScriptEditorLanguage.CSharp)]
		internal ScriptEditorLanguage ScriptLanguage {
			get { return _scriptLanguage; }
			set {
				// The parser is detached from report objects first and the lexer is replaced only
				// on a real change. The refresh at the end then gives the report to whichever
				// parser is current.
				ScriptParser.RefreshReportObjects(null);
				if (value != _scriptLanguage) {
					seScript.Lexer = CreateSyntaxParser(value);
					_scriptLanguage = value;
				}
				ScriptParser.RefreshReportObjects(_report);
			}
		}

		internal string Script {
			get { return tsScript.Text; }
			set {
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				// Raising the flag keeps this programmatic change out of the report. The lexer is
				// updated at once, so the tree matches the fixed-up text.
				_isScriptChangedFromOutside = true;
				tsScript.Text = ScriptUtils.FixScript(value);
				tsScript.Lexer.Update();
				_isScriptChangedFromOutside = false;
			}
		}

		internal Point EditorPosition {
			set { tsScript.Position = value; }
		}

		#endregion

		#endregion

		#region Constructors

		public ScriptEditor()
		{
			// Strings are localized for the UI culture before InitializeComponent applies
			// resources.
			StringConsts.Localize(Thread.CurrentThread.CurrentUICulture);
			InitializeComponent();
			LocalizeComponent();
			seScript.Lexer = CreateSyntaxParser(_scriptLanguage);
			tsScript.Text = string.Empty;
			// The empty strip serves only as a hook; its Opening event shows the designer's script
			// menu at the cursor instead.
			seScript.ContextMenuStrip = new ContextMenuStrip();
			seScript.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
		}

		private void LocalizeComponent()
		{
			lblObject.Text = ArDesigner.Dialogs.Resources.lblObject_Text;
			lblEvent.Text = ArDesigner.Dialogs.Resources.lblEvent_Text;
		}

		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			if (_report == null)
				return;
			// Relies on the report's site providing IMenuCommandService.
			var menuService = (IMenuCommandService)((IComponent)_report).Site.GetService(typeof(IMenuCommandService));
			menuService.ShowContextMenu(ARMenuCommands.SelectedScriptEditorMenu, Cursor.Position.X, Cursor.Position.Y);
		}

		#endregion

		#region Methods

		#region Public

		#region Menu stuff

		/// <summary>
		/// Copy, cut and delete need a non-empty selection, while paste is allowed when there is no
		/// selection object at all.
		/// </summary>
		public bool CanCopy()
		{
			return (seScript.Selection != null &&
                seScript.Selection.SelectionLength != 0 &&
                seScript.Selection.CanCopy());
		}

		public bool CanCut()
		{
			return (seScript.Selection != null &&
                seScript.Selection.SelectionLength != 0 &&
                seScript.Selection.CanCut());
		}

		public bool CanPaste()
		{
			return (seScript.Selection == null || seScript.Selection.CanPaste());
		}

		public bool CanDelete()
		{
			return (seScript.Selection != null && seScript.Selection.SelectionLength != 0);
		}

		public void CutSelected()
		{
			if (CanCut()) seScript.Selection.Cut();
		}

		public void CopySelected()
		{
			if (CanCopy()) seScript.Selection.Copy();
		}

		public void Paste()
		{
			seScript.Selection.Paste();
		}

		public void DeleteSelected()
		{
			if (CanDelete()) seScript.Selection.Delete();
		}

		/// <summary>
		/// Both checks return true, so Indent and Outdent always act on the selection.
		/// </summary>
		public bool CanIndent()
		{
			return true;
		}

		public bool CanOutdent()
		{
			return true;
		}

		public void Indent()
		{
			if (CanIndent())
				seScript.Selection.Indent();
		}

		public void Outdent()
		{
			if (CanOutdent())
				seScript.Selection.UnIndent();
		}

		public void SelectAll()
		{
			seScript.Selection.SelectAll();
		}

		/// <summary>
		/// Undo and redo go to the text source, not to the edit control.
		/// </summary>
		public bool CanUndo()
		{
			return (tsScript.CanUndo());
		}

		public bool CanRedo()
		{
			return (tsScript.CanRedo());
		}

		public void Undo()
		{
			tsScript.Undo();
		}

		public void Redo()
		{
			tsScript.Redo();
		}

		#endregion

		#region Navigation methods

		public void Navigate(string fullEventHandlerName)
		{
			// The handler node is looked up by name in the current parse tree.
			ISyntaxNode methodNode = FindEventHandlerNode(fullEventHandlerName);
			Point cursorPosition = Point.Empty;

			if (methodNode == null) {
				// When the tree has no such node, the text is searched for the exact generated
				// declaration. A handler is appended only if that search fails. The caret then
				// goes to column 0, five lines before the line count.
				string methodDeclaration = CreateMethodDeclaration(fullEventHandlerName, IsFetchDataMethod(fullEventHandlerName));
				if (!seScript.Find(methodDeclaration, SearchOptions.CaseSensitive | SearchOptions.WholeWordsOnly | SearchOptions.EntireScope | SearchOptions.SearchHiddenText, (Regex)null, ref cursorPosition, out int _, out Match _)) {
					tsScript.Text += CreateEventHandler(fullEventHandlerName);
					cursorPosition = new Point(0, tsScript.Lines.Count - 5);
				}
			}
			else {
				cursorPosition = methodNode.Position;
				if (methodNode.HasAttributes) {
					// The caret is set to the midpoint of two attribute positions (indices 3 and 4
					// for C#, 1 and 2 for VB). Example: top (4,10) and bottom (4,12) give
					// X=(8.5)/2=4 and Y=(22.5)/2=11.
					Point top = methodNode.Attributes[_scriptLanguage == ScriptEditorLanguage.CSharp ? 3 : 1].Position;
					Point bottom = methodNode.Attributes[_scriptLanguage == ScriptEditorLanguage.CSharp ? 4 : 2].Position;
					cursorPosition.X = (int)((top.X + bottom.X + 0.5) / 2.0);
					cursorPosition.Y = (int)((top.Y + bottom.Y + 0.5) / 2.0);
				}
			}
			// UpdateCaret and Refresh make the move visible right away.
			seScript.Position = cursorPosition;
			seScript.UpdateCaret();
			seScript.Refresh();
		}

		public void Navigate(string objectName, string eventName)
		{
			// For example, "Section1" and "Format" give "Section1_Format".
			string eventHandlerName = string.Format("{0}_{1}", objectName, eventName);
			Navigate(eventHandlerName);
		}

		#endregion

		#endregion

		#region Internal

		/// <summary>
		/// Builds declaration, body and a trailing blank line. Any name ending in FetchData gets
		/// the bool signature and a body that returns eof.
		/// </summary>
		internal string CreateEventHandler(string name)
		{
			var isFetchDataMethod = IsFetchDataMethod(name);
			return new StringBuilder()
				.AppendLine(CreateMethodDeclaration(name, isFetchDataMethod))
				.AppendLine(CreateMethodBody(name, isFetchDataMethod))
				.AppendLine().ToString();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.IO.TextWriter.WriteLine(System.String)")]
		private string CreateMethodBody(string name, bool isFetchDataMethod)
		{
			var methodBodyBuilder = new StringBuilder();
			switch (_scriptLanguage) {
				case ScriptEditorLanguage.CSharp:
					methodBodyBuilder.AppendLine("{");
					// For a non-FetchData handler, the body line holds only a tab.
					methodBodyBuilder.AppendLine("\t" + (isFetchDataMethod ? "return eof;" : string.Empty));
					methodBodyBuilder.AppendLine("}");
					break;
				case ScriptEditorLanguage.VbNet:
					// A VB FetchData function returns by assigning EOF to its own name, and the
					// closing keyword must match Function or Sub.
					methodBodyBuilder.AppendLine("\t" + (isFetchDataMethod ? name + " = EOF" : string.Empty));
					methodBodyBuilder.AppendLine("End " + (isFetchDataMethod ? "Function" : "Sub"));
					break;
				default:
					throw new InvalidOperationException("Don't know how to create body for language " + _scriptLanguage);
			}

			return methodBodyBuilder.ToString();
		}

		private static bool IsFetchDataMethod(string methodFullName)
		{
			// Only the suffix is checked, so the object part of the name has no effect.
			return methodFullName.EndsWith("FetchData");
		}

		private string CreateMethodDeclaration(string methodName, bool isFetchDataMethod)
		{
			switch (_scriptLanguage) {
				case ScriptEditorLanguage.CSharp:
					// Examples: "public void Section1_Format()" in C#, "Sub Section1_Format" in
					// VB, and "Function X_FetchData(ByVal EOF as Boolean) as Boolean" for VB
					// FetchData.
					return string.Format("public {0} {1}({2})", (isFetchDataMethod ? "bool" : "void"), methodName, (isFetchDataMethod ? "bool eof" : string.Empty));
				case ScriptEditorLanguage.VbNet:
					return string.Format("{0} {1}{2}", (isFetchDataMethod ? "Function" : "Sub"), methodName, (isFetchDataMethod ? "(ByVal EOF as Boolean) as Boolean" : string.Empty));

				default:
					throw new InvalidOperationException("Don't know how to create method declaration for language " + _scriptLanguage);
			}
		}

		#endregion

		#region Protected

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Private

		#region Initialization

		private SyntaxParser CreateSyntaxParser(ScriptEditorLanguage language)
		{
			NetSyntaxParser snippetParser;

			switch (language) {
				case ScriptEditorLanguage.CSharp:
					snippetParser = new CsSnippetParser();
					break;
				case ScriptEditorLanguage.VbNet:
					snippetParser = new VbSnippetParser();
					break;
				default:
					throw new InvalidOperationException("Don't know which parser use for language " + _scriptLanguage);
			}
			snippetParser.Options = PARSER_OPTIONS;
			// Each new parser reports its reparses here, and that is how syntax errors reach the
			// designer service.
			snippetParser.TextReparsed += parser_TextReparsed;
			return snippetParser;
		}

		private void parser_TextReparsed(object sender, EventArgs e)
		{
			NetSyntaxParser parser = (NetSyntaxParser)sender;
			// Nothing is collected until EUDService has cached the service.
			if (_endUserDesignerService == null)
				return;
			List<Exception> exceptions = new List<Exception>();
			CollectErrors(parser.SyntaxTree.Root, exceptions);
			_endUserDesignerService.OnScriptErrorsChanged(exceptions.ToArray());
		}

		/// <summary>
		/// Walks the tree depth-first. Each error becomes an Exception with a 1-based line number
		/// in both the message and Source, and the raw position is stored under Data["pos"].
		/// Example: an error at Y=4 gives Source "Script:5".
		/// </summary>
		private static void CollectErrors(ISyntaxNode node, List<Exception> collector)
		{
			if (node == null)
				return;
			if (node.HasErrors) {
				var exceptions = Array.ConvertAll(node.Errors, (ISyntaxError error) =>
						new Exception(string.Format(CommonResources.ScriptEditor_ExceptionMessage, error.Position.Y + 1, error.Name, error.Description))
						{
							Source = "Script:" + (error.Position.Y + 1),
							Data = { { "pos", error.Position } }
						}
					);
				collector.AddRange(exceptions);
			}
			if (node.HasChildren)
				foreach (ISyntaxNode child in node.Childs)
					CollectErrors(child, collector);
		}

		#endregion

		#region Report Processing

		private void UpdateContent(SectionReport report)
		{
			// Order: text first, then language, which may swap the lexer, then the object list,
			// then the parser refresh.
			tsScript.Text = ScriptUtils.FixScript(report.Script);
			SetScriptLanguage(report.ScriptLanguage);
			SetElementsValues(report.Sections);
			ScriptParser.RefreshReportObjects(report);
		}

		private void ClearControlElements()
		{
			cmbObject.Items.Clear();
			cmbEvent.Items.Clear();
		}

		private void ClearContent()
		{
			tsScript.Text = string.Empty;
			ClearControlElements();
		}

		private void SetElementsValues(SectionCollection sections)
		{
			cmbObject.Items.AddRange(DEFAULT_OBJECTS);
			foreach (Section section in sections)
				cmbObject.Items.Add(section.Name);
		}

		private void SetScriptLanguage(string lngName)
		{
			// Only "VB.NET" or "VBScript" selects VB; any other value, including null, selects C#.
			if ("VB.NET".Equals(lngName) || "VBScript".Equals(lngName))
				ScriptLanguage = ScriptEditorLanguage.VbNet;
			else
				ScriptLanguage = ScriptEditorLanguage.CSharp;
		}

		#endregion

		#region Syntax Tree

		/// <summary>
		/// Searches breadth-first, one level at a time, and returns the first node whose name and
		/// node type both match. Returns null once a level has no children left to descend into.
		/// </summary>
		private static ISyntaxNode FindFirstNode(IEnumerable<ISyntaxNode> nodes, string nodeName, int nodeType)
		{
			List<ISyntaxNode> descendNodes = new List<ISyntaxNode>();
			foreach (ISyntaxNode node in nodes) {
				if (node.Name.Equals(nodeName) && node.NodeType == nodeType)
					return node;
				if (node.HasChildren)
					descendNodes.AddRange(node.Childs);
			}
			if (descendNodes.Count == 0)
				return null;
			return FindFirstNode(descendNodes, nodeName, nodeType);
		}

		private static ISyntaxNode FindFirstNode(ISyntaxNode startNode, string nodeName, int nodeType)
		{
			// The start node itself is never tested; the search begins at its children.
			if (startNode.HasChildren)
				return FindFirstNode((IEnumerable<ISyntaxNode>)startNode.Childs, nodeName, nodeType);
			return null;
		}

		private ISyntaxNode FindEventHandlerNode(string name)
		{
			// Handlers are matched by name and node type 17 in the tree of whichever lexer is
			// current.
			return FindFirstNode(((ISyntaxParser)seScript.Lexer).SyntaxTree.Root, name, 17);
		}

		#endregion

		#region Designer generated code


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptEditor));
			this.seScript = new VelneNo.Editor.SyntaxEdit(this.components);
			this.tsScript = new VelneNo.Editor.TextSource.TextSource(this.components);
			this.lblObject = new System.Windows.Forms.Label();
			this.cmbObject = new System.Windows.Forms.ComboBox();
			this.lblEvent = new System.Windows.Forms.Label();
			this.cmbEvent = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// seScript
			// 
			resources.ApplyResources(this.seScript, "seScript");
			this.seScript.BackColor = System.Drawing.SystemColors.Window;
			this.seScript.BorderStyle = VelneNo.Common.EditBorderStyle.System;
			this.seScript.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.seScript.Gutter.Options = VelneNo.Editor.GutterOptions.PaintLineNumbers | VelneNo.Editor.GutterOptions.PaintLinesOnGutter | VelneNo.Editor.GutterOptions.PaintBookMarks | VelneNo.Editor.GutterOptions.PaintLineModificators | VelneNo.Editor.GutterOptions.SelectLineOnClick;
			this.seScript.Name = "seScript";
			this.seScript.Outlining.AllowOutlining = true;
			this.seScript.Scrolling.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.seScript.Source = this.tsScript;
			this.seScript.WordWrap = false;
			this.seScript.TextChanged += new System.EventHandler(this.seScript_TextChanged);
			// 
			// lblObject
			// 
			resources.ApplyResources(this.lblObject, "lblObject");
			this.lblObject.Name = "lblObject";
			// 
			// cmbObject
			// 
			this.cmbObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbObject.FormattingEnabled = true;
			resources.ApplyResources(this.cmbObject, "cmbObject");
			this.cmbObject.Name = "cmbObject";
			this.cmbObject.SelectedIndexChanged += new System.EventHandler(this.cmbObject_SelectedIndexChanged);
			// 
			// lblEvent
			// 
			resources.ApplyResources(this.lblEvent, "lblEvent");
			this.lblEvent.Name = "lblEvent";
			// 
			// cmbEvent
			// 
			this.cmbEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEvent.FormattingEnabled = true;
			resources.ApplyResources(this.cmbEvent, "cmbEvent");
			this.cmbEvent.Name = "cmbEvent";
			this.cmbEvent.SelectedIndexChanged += new System.EventHandler(this.cmbEvent_SelectedIndexChanged);
			// 
			// ScriptEditor
			// 
			this.Controls.Add(this.cmbEvent);
			this.Controls.Add(this.lblEvent);
			this.Controls.Add(this.cmbObject);
			this.Controls.Add(this.lblObject);
			this.Controls.Add(this.seScript);
			this.Name = "ScriptEditor";
			resources.ApplyResources(this, "$this");
			this.Enter += new System.EventHandler(this.OnEnter);
			this.ResumeLayout(false);

        }

        public void SetComboBoxesVisibility(bool visible)
        {
            cmbEvent.Visible = visible;
            cmbObject.Visible = visible;
            lblObject.Visible = visible;
            lblEvent.Visible = visible;
            // With the selectors hidden the editor fills the control; with them shown it is
            // undocked, so its resource layout applies again.
            if (visible)
                seScript.Dock = DockStyle.None;
            else
                seScript.Dock = DockStyle.Fill;
        }

        private void cmbObject_SelectedIndexChanged(object sender, EventArgs e)
		{
			string objectName = (string)cmbObject.SelectedItem;
			if (objectName == null) return;

			// Choosing the default report object lists report events; any section lists section
			// events.
			cmbEvent.Items.Clear();
			if (DEFAULT_OBJECTS[0].Equals(objectName))
				cmbEvent.Items.AddRange(REPORT_EVENTS);
			else
				cmbEvent.Items.AddRange(SECTION_EVENTS);
			cmbEvent.SelectedIndex = -1;
		}

		private void cmbEvent_SelectedIndexChanged(object sender, EventArgs e)
		{
			Navigate((string)cmbObject.SelectedItem, (string)cmbEvent.SelectedItem);
		}

		private void seScript_TextChanged(object sender, EventArgs e)
		{
			// Text changes made by the control itself, or made while no report is set, are not
			// written back.
			if (_isScriptChangedFromOutside || _report == null)
				return;
			
			// The service gets the old and the new script before the Script property changes.
			if (EUDService != null) 
				EUDService.OnScriptChanged(_report.Script, tsScript.Text);
			
			DesignerTransaction t = null;
			try {
				if (_reportDesignerMain != null && _reportDesignerMain.DesignerHost != null)
					t = _reportDesignerMain.DesignerHost.CreateTransaction("ScriptEditing");

				if (t != null) {
					// Inside a transaction, the caret position is stored in the undo and redo
					// position properties around the Script write, when those properties exist.
					PropertyDescriptor pdPosBefore = TypeDescriptor.GetProperties(_report).Find("ScriptEditorPositionForUndo", false);
					if (pdPosBefore != null)
						pdPosBefore.SetValue(_report, tsScript.Position);
				}

				// Writing through a PropertyDescriptor, rather than setting the field, lets
				// designer change tracking see the edit.
				PropertyDescriptor pd = TypeDescriptor.GetProperties(_report).Find("Script", false);
				if (pd != null)
					pd.SetValue(_report, tsScript.Text);

				if (t != null) {
                    PropertyDescriptor pdPosAfter = TypeDescriptor.GetProperties(_report).Find("ScriptEditorPositionForRedo", false);
					if (pdPosAfter != null)
						pdPosAfter.SetValue(_report, tsScript.Position);
				}
			} catch (Exception ex) {
				// On failure the error is shown and the text is restored from the report's Script.
				// The flag is raised so the restore is not written back, then put back to its
				// earlier value.
				_reportDesignerMain.UISerivce.ShowError(ex);
				//restore script
				var oldScriptState = _isScriptChangedFromOutside; 
				_isScriptChangedFromOutside = true;
				tsScript.Text = ScriptUtils.FixScript(_report.Script);
				_isScriptChangedFromOutside = oldScriptState;
			} finally {
				// The transaction is committed whether or not the write succeeded.
				if (t != null)
					t.Commit();
			}
		}

		private void OnEnter(object sender, EventArgs e)
		{
			if (_report != null) {
				// Entering the control reloads everything from the report. The combo items are
				// cleared first because SetElementsValues only adds.
				ClearControlElements();
				UpdateContent(_report);
                seScript.Modified = false;
				seScript.Refresh();
			}
		}

		public void SetPosition(Point p)
		{
			seScript.Position = p;
		}

		#region test support

		internal SyntaxEdit EditControl => seScript;

		internal void FOR_TESTS_ONLY_SetScript(string script)
		{
			// Sets the text through the edit control, so the TextChanged write-back runs when a
			// report is set and the flag is clear.
			seScript.Text = script;
		}

		private static object[] ToArray(ComboBox.ObjectCollection collection)
		{
			var result = new object[collection.Count];
			collection.CopyTo(result, 0);
			return result;
		}

		internal object[] FOR_TESTS_ONLY_GetCmbObjectValues()
		{
			return ToArray(cmbObject.Items);
		}

		internal object[] FOR_TESTS_ONLY_GetCmbEventsValues()
		{
			return ToArray(cmbEvent.Items);
		}

		internal void CodeCompletionTest(int i, Point startPoint, Point endPoint, bool needParse)
		{
			// The integer is cast straight to CodeCompletionType; the positions and the reparse
			// flag are passed through unchanged.
			EditControl.CodeCompletion(new CodeCompletionArgs
				{
					CompletionType = (CodeCompletionType) i,
					StartPosition = startPoint,
					EndPosition = endPoint,
					NeedReparse = needParse
				});
		}

		#endregion

		#endregion

		#endregion

		#endregion
    }
}
