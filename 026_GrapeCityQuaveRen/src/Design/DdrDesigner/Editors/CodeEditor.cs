/*
 * Hosts a syntax-highlighting editor for the report script and keeps the report's Code property in
 * step with it. The constructor gets designer services and splits the stored code into a master
 * part, which is kept aside, and an editable part, which is shown in the editor. For a master
 * report, the master code itself is what gets edited. Text edits only mark a write as pending.
 * Leaving the editor, losing focus or a Modified change writes the master part plus the editor
 * text back through the designer's shadow Code property. The control also registers with the theme
 * manager for gutter colors and sends its context menu to the designer's menu command service.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System.ComponentModel.Design;
using System.Threading;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Help;
using GrapeCity.QuaveRen.Design.Editor;
using IComponent = System.ComponentModel.IComponent;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
    internal sealed class CodeEditor : UserControl, ICodeEditor, ReportViewerWinForms.Utils.IContextSelector, IColorableControl
    {
        private SyntaxEdit _syntaxEditor;
        private TextSource _textSource;
        private readonly IServiceProvider _serviceProvider;
        private readonly IDesignerHost _host;
        private System.ComponentModel.IContainer components;
        private readonly IComponentChangeService _componentChangeService;
        private readonly PageReport _report;
        private readonly ReportDesigner _designer;
        private readonly IMasterContentService _masterContentService;
        /// <summary>
        /// Master part of the script, put unchanged in front of the editor text on every flush. It
        /// is empty when the report is itself the master, and null if the constructor returned
        /// before computing it.
        /// </summary>
        private readonly string _masterCode;
        /// <summary>
        /// Set by each text change and cleared by FlushInternal, so a burst of Leave, LostFocus and
        /// ModifiedChanged events writes the code only once per run of edits.
        /// </summary>
        private bool _needFlush;
        /// <summary>
        /// Cache for EUDService; while the service is not found it stays null and is looked up
        /// again on each access.
        /// </summary>
        private IARDesignerService _endUserDesignerService;

        private CodeEditor()
        {
            // String constants are localized for the current UI culture before the child controls
            // are built, and the public constructor chains through here.
            StringConsts.Localize(Thread.CurrentThread.CurrentUICulture);
            InitializeComponent();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Utils.UpdateThemeSettings(this);
        }

        /// <summary>
        /// The early returns below leave the editor empty, with no TextChanged subscription,
        /// context menu or theme registration. Because _needFlush then never becomes true, the
        /// flush handlers wired in InitializeComponent do nothing.
        /// </summary>
        public CodeEditor(IServiceProvider serviceProvider): this()
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            _serviceProvider = serviceProvider;
            _host = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (_host == null)
            {
                return;
            }
            _componentChangeService = _serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            _masterContentService = _serviceProvider.GetService(typeof(IMasterContentService)) as IMasterContentService;
            if (_masterContentService == null)
            {
                return;
            }
            _report = _host.RootComponent as PageReport;
            if (_report == null)
            {
                return;
            }
            _designer = _host.GetDesigner(_report.Report) as ReportDesigner;
            // Both the master part and the editable part are derived from the same shadow Code
            // value.
            _masterCode = _masterContentService.IsMaster ? string.Empty : GetMasterCode();
            // The text is assigned before TextChanged is subscribed, so loading the initial code
            // does not mark a flush as pending.
            _syntaxEditor.Text = GetEditableCode();

            _syntaxEditor.TextChanged += syntaxEditor_TextChanged;
            _syntaxEditor.ContextMenuStrip = new ContextMenuStrip();
            _syntaxEditor.ContextMenuStrip.Opening += ContextMenuStrip_Opening;

            var themeManager = (_serviceProvider.GetService(typeof(IPackageService)) as IPackageService)?.ThemeManager;
            themeManager?.AddControl(this);
            // Unregisters on dispose so the theme manager does not keep referring to a disposed
            // control.
            Disposed += (sender, args) => themeManager?.RemoveControl(this);
        }

        /// <summary>
        /// Instead of showing its own empty strip, it asks the designer's menu command service to
        /// show the script-editor menu at the current screen cursor position.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (_report == null)
                return;
            var service = (IMenuCommandService)_report.Site.GetService(typeof(IMenuCommandService));

            service.ShowContextMenu(
                Services.Infrastructure.DdrCommands.SelectedScriptEditorMenu,
                System.Windows.Forms.Cursor.Position.X,
                System.Windows.Forms.Cursor.Position.Y);
        }

        /// <summary>
        /// Exposes two gutter elements: the background color goes to both this control and the
        /// gutter brush, and the text color goes to the line numbers. It turns the editor border
        /// off as a side effect, and returns nothing once Dispose has nulled the editor.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            if (_syntaxEditor == null)
            {
                return Enumerable.Empty<ColorableElement>();
            }
            _syntaxEditor.BorderStyle = EditBorderStyle.None;
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ScriptEditorGutter,
                    ElementType = ElementType.Background,
                    ApplyColor = color => { BackColor = _syntaxEditor.Gutter.BrushColor = color; }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ScriptEditorGutter,
                    ElementType = ElementType.Text,
                    ApplyColor = color => { _syntaxEditor.Gutter.LineNumbersForeColor = color; }
                }
            };
        }

        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

        /// <summary>
        /// Handlers are detached before the editor is disposed, and the field is nulled so later
        /// GetElements calls return an empty set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_syntaxEditor != null)
                {
                    _syntaxEditor.TextChanged -= syntaxEditor_TextChanged;
                    _syntaxEditor.Leave -= syntaxEditor_Leave;
                    _syntaxEditor.LostFocus -= syntaxEditor_LostFocus;
                    _syntaxEditor.ModifiedChanged -= syntaxEditor_ModifiedChanged;
                    _syntaxEditor.Dispose();
                    _syntaxEditor = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _syntaxEditor = new VelneNo.Editor.SyntaxEdit(components);
            _textSource = new VelneNo.Editor.TextSource.TextSource(components);
            this.SuspendLayout();
            // 
            // _syntaxEditor
            // 
            this._syntaxEditor.AcceptReturns = true;
            this._syntaxEditor.AcceptTabs = true;
            this._syntaxEditor.AllowDrop = true;
            this._syntaxEditor.AutoCorrectDelimiters = new char[] {
        ' ',
        '.',
        ',',
        ';',
        ':',
        '\r',
        '\t'};
            this._syntaxEditor.AutoCorrection = false;
            this._syntaxEditor.BackColor = System.Drawing.SystemColors.Window;
            this._syntaxEditor.BorderStyle = VelneNo.Common.EditBorderStyle.System;
            this._syntaxEditor.Cursor = System.Windows.Forms.Cursors.IBeam;
            this._syntaxEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._syntaxEditor.FirstSearch = true;
            this._syntaxEditor.Font = new System.Drawing.Font("Courier New", 10F);
            this._syntaxEditor.HideCaret = false;
            this._syntaxEditor.Lexer = new VbSnippetParser();
            this._syntaxEditor.LineTerminator = "\r\n";
            this._syntaxEditor.Location = new System.Drawing.Point(0, 0);
            this._syntaxEditor.Modified = false;
            this._syntaxEditor.Name = "_syntaxEditor";
            this._syntaxEditor.Position = new System.Drawing.Point(0, 0);
            this._syntaxEditor.SearchPos = new System.Drawing.Point(0, 0);
            this._syntaxEditor.Size = new System.Drawing.Size(256, 200);
            this._syntaxEditor.Strings = new string[0];
            this._syntaxEditor.TabIndex = 0;
            this._syntaxEditor.Text = "";
            this._syntaxEditor.Transparent = false;
            this._syntaxEditor.WordWrap = false;
            this._syntaxEditor.WrapAtMargin = false;
            // 
            // SyntaxEdit.Gutter
            // 
            this._syntaxEditor.Gutter.Width = 16;
            this._syntaxEditor.Gutter.Options = VelneNo.Editor.GutterOptions.PaintLineNumbers
                | VelneNo.Editor.GutterOptions.PaintLinesOnGutter
                | VelneNo.Editor.GutterOptions.PaintBookMarks
                | VelneNo.Editor.GutterOptions.PaintLineModificators
                | VelneNo.Editor.GutterOptions.SelectLineOnClick;
            this._syntaxEditor.Gutter.LineNumbersAlignment = System.Drawing.StringAlignment.Far;
            // 
            // SyntaxEdit.Outlining
            // 
            this._syntaxEditor.Outlining.AllowOutlining = true;
            // 
            // _syntaxEditor
            // 
            this._syntaxEditor.Leave += new System.EventHandler(this.syntaxEditor_Leave);
            this._syntaxEditor.LostFocus += new System.EventHandler(this.syntaxEditor_LostFocus);
            this._syntaxEditor.ModifiedChanged += new System.EventHandler(this.syntaxEditor_ModifiedChanged);
            // 
            // _textSource
            // 
            this._textSource.ActiveEdit = null;
            this._textSource.BracesOptions = VelneNo.Editor.TextSource.BracesOptions.Highlight 
                | VelneNo.Editor.TextSource.BracesOptions.HighlightBounds
                | VelneNo.Editor.TextSource.BracesOptions.TempHighlight;
            this._textSource.LineTerminator = "\r\n";
            this._textSource.Modified = false;
            this._textSource.Position = new System.Drawing.Point(0, 0);
            this._textSource.ReadOnly = false;
            this._textSource.State = VelneNo.Editor.TextSource.NotifyState.SyntaxChanged;
            this._textSource.Strings = new string[0];
            this._textSource.UndoLimit = 0;
            // 
            // CodeEditor
            // 
            this.Controls.Add(this._syntaxEditor);
            this.Name = "CodeEditor";
            this.Size = new System.Drawing.Size(256, 200);
            this.ResumeLayout(false);

        }
        #endregion

        #region ICodeEditor

        public System.Windows.Forms.Control CodeEditorView
        {
            get { return this; }
        }

        /// <summary>
        /// Writes any pending text and then clears Modified. If that raises ModifiedChanged, the
        /// nested FlushInternal finds _needFlush already cleared and returns.
        /// </summary>
        public void Flush()
        {
            FlushInternal();
            _syntaxEditor.Modified = false;
        }

        private void FlushInternal()
        {
            if (!_needFlush)
            {
                return;
            }
            try
            {
                // Outside a designer transaction, the change service is notified about the Code
                // property before the value is set, with null old and new values. Inside a
                // transaction, no notification is raised here.
                if (!_host.InTransaction && _componentChangeService != null)
                {
                    var member = TypeDescriptor.GetProperties(_report.Report)["Code"];
                    _componentChangeService.OnComponentChanged(_report.Report, member, null, null);
                }
                // No separator is inserted: a master part "A" and editor text "B" are stored as
                // "AB".
                _designer.ShadowProperties["Code"].SetValue(_report.Report, _masterCode + _syntaxEditor.Text);
            }
            finally
            {
                // Cleared even if setting the value throws, so a failed write is not retried until
                // the next text change.
                _needFlush = false;
            }
        }

        #endregion //ICodeEditor

        Guid ReportViewerWinForms.Utils.IContextSelector.UserContext => UserContexts.CodeUIContext;

        private IARDesignerService EUDService =>
            _endUserDesignerService ?? (_endUserDesignerService =
                _report.Site.GetService(typeof(IARDesignerService)) as IARDesignerService);


        /// <summary>
        /// Passes the report's current Code property together with the new editor text, so the
        /// end-user designer service sees both values before the flush.
        /// </summary>
        private void syntaxEditor_TextChanged(object sender, EventArgs e)
        {
            _needFlush = true;

            if (EUDService != null)
            {
                EUDService.OnScriptChanged(_report.Report.Code, _syntaxEditor.Text);
            }
        }

        private void syntaxEditor_Leave(object sender, EventArgs e)
        {
            Flush();
        }

        private void syntaxEditor_LostFocus(object sender, EventArgs e)
        {
            Flush();
        }

        /// <summary>
        /// Unlike Leave and LostFocus, this writes pending text without resetting Modified.
        /// </summary>
        private void syntaxEditor_ModifiedChanged(object sender, EventArgs e)
        {
            FlushInternal();
        }

        /// <summary>
        /// Only the editable part is exposed; the master part never appears here.
        /// </summary>
        public string Content
        {
            get { return _syntaxEditor.Text; }
            internal set { _syntaxEditor.Text = value; }
        }

        /// <summary>
        /// Reads the shadow Code, runs it through FixScript, then returns the master or child
        /// section depending on whether this report is the master. With no master content service,
        /// the whole fixed script is returned.
        /// </summary>
        private string GetEditableCode()
        {
            if (_designer == null)
            {
                return string.Empty;
            }
            var code = _designer.ShadowProperties["Code"].GetValue(_report.Report) as string;
            //try to extract user script from generated script
            code = GrapeCity.QuaveRen.Design.Tools.ScriptUtils.FixScript(code);
            if (_masterContentService == null)
            {
                return code;
            }
            return _masterContentService.IsMaster
                ? _masterContentService.GetCode(code).MasterCode
                : _masterContentService.GetCode(code).ChildCode;
        }

        /// <summary>
        /// Uses the same read-and-fix step as GetEditableCode but always takes the master section;
        /// returns empty when the designer or master service is missing.
        /// </summary>
        private string GetMasterCode()
        {
            if (_designer == null || _masterContentService == null)
            {
                return string.Empty;
            }
            var code = _designer.ShadowProperties["Code"].GetValue(_report.Report) as string;
            //try to extract user script from generated script
            code = GrapeCity.QuaveRen.Design.Tools.ScriptUtils.FixScript(code);
            return _masterContentService.GetCode(code).MasterCode;
        }

        internal ISyntaxEdit SyntaxEditor => _syntaxEditor;
    }
}
