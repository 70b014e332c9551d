/*
 * Hosts the script editor of the current report inside a panel below a FlatScriptToolStrip.
 * ReportDesignerUpdate goes from the report's site to its IDesignerHost. If the root designer is
 * an ArDesigner ReportDesigner, it reuses that designer's MainView.ScriptEditor. Otherwise it
 * takes a CodeEditor from CoreUIService. After a successful rebind only one of _scriptEditor and
 * _codeEditor is set, and the toolstrip gets the same editor with the other one cleared.
 * EnablePanel and EnableScripting show or hide the control and notify EnableChanged. The
 * toolstrip's BackAction, set in the constructor, hides the control and returns the designer to
 * layout view. ReportDesigner must be assigned before any of the update methods run.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;

    /// <summary>
    /// Represents the script editor for the flat report designer.
    /// </summary>
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FlatScriptEditor : UserControl
    {
        /// <summary>
        /// The additional action that is execute when the active state of the scripts editor changed.
        /// </summary>
        public Action<bool> EnableChanged;

        /// <summary>
        /// The gutter line colour, applied to whichever editor kind is hosted.
        /// </summary>
        private readonly Color GutterPenColor = Color.LightGray;
        /// <summary>
        /// Both editor fields start null. A rebind sets one of them and clears the other, so
        /// toolstrip commands target a single editor.
        /// </summary>
        private ScriptEditor _scriptEditor = null;
        private DdrDesigner.Editors.CodeEditor _codeEditor = null;
        private IComponent _currentReport;
        /// <summary>
        /// Mirrors the last argument passed to EnablePanel.
        /// </summary>
        private bool _isEnabledPanel = false;

        private IContainer components = null;
        private FlatScriptToolStrip flatScriptToolStrip;
        private Panel scriptEditorPanel;

        /// <summary>
        /// True, if the editor is active, false otherwise.
        /// </summary>
        public bool IsEnabledPanel => _isEnabledPanel;

        private FlatDesigner _reportDesigner;

        /// <summary>
        /// Gets or sets the report designer used in the editor.
        /// </summary>
        public FlatDesigner ReportDesigner
        {
            // Null is ignored and the previous designer is kept. Otherwise the toolstrip gets the
            // designer and the hosted editor is rebound at once.
            set
            {
                if (value == null)
                {
                    return;
                }

                _reportDesigner = value;
                flatScriptToolStrip.ReportDesigner = value;
                ReportDesignerUpdate();
            }
            get => _reportDesigner;
        }

        /// <summary>
        /// Updates the designer content.
        /// </summary>
        public void ReportDesignerUpdate()
        {
            IComponent report = ReportDesigner.Report;
            _currentReport = report;
            // A report with no site, or no report at all, leaves the panel and both editor fields
            // as they were.
            var reportSite = _currentReport == null ? null : _currentReport.Site;
            if (reportSite != null)
            {
                var host = reportSite.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null)
                {
                    var designer = host.GetDesigner(host.RootComponent) as ArDesigner.ReportDesigner.ReportDesigner;
                    if (designer != null)
                    {
                        // The same ScriptEditor, compared by GetHashCode, returns early. This
                        // skips re-parenting and also the Focus call below.
                        if (_scriptEditor != null && _scriptEditor.GetHashCode() == designer.MainView.ScriptEditor.GetHashCode())
                            return;
                        // Removes the previous editor first, so exactly one editor fills the
                        // panel.
                        scriptEditorPanel.Controls.Clear();
                        _scriptEditor = designer.MainView.ScriptEditor;
                        scriptEditorPanel.Controls.Add(_scriptEditor);
                        _scriptEditor.Dock = DockStyle.Fill;
                        _scriptEditor.Visible = true;
                        _scriptEditor.EditControl.BorderStyle = VelneNo.Common.EditBorderStyle.None;
                        _scriptEditor.BorderStyle = BorderStyle.None;
                        _scriptEditor.EditControl.Gutter.PenColor = GutterPenColor;
                        _scriptEditor.Focus();
                        this.flatScriptToolStrip.ScriptEditor = _scriptEditor;
                        this.flatScriptToolStrip.CodeEditor = null;
                        _codeEditor = null;
                    }
                    else
                    {
                        // Other designers get their editor from CoreUIService. If the service is
                        // missing, or its view is not a CodeEditor, nothing changes.
                        if (host.GetService(typeof(CoreUIService)) is CoreUIService ui)
                        {
                            DdrDesigner.Editors.ICodeEditor code = ui.GetCodeEditor();
                            if (code != null && code.CodeEditorView is DdrDesigner.Editors.CodeEditor editor)
                            {
                                scriptEditorPanel.Controls.Clear();
                                _codeEditor = editor;
                                scriptEditorPanel.Controls.Add(editor);
                                editor.Dock = DockStyle.Fill;
                                _codeEditor.SyntaxEditor.BorderStyle = VelneNo.Common.EditBorderStyle.None;
                                _codeEditor.SyntaxEditor.Gutter.PenColor = GutterPenColor;
                                editor.BorderStyle = BorderStyle.None;
                                editor.Visible = true;
                                this.flatScriptToolStrip.CodeEditor = editor;
                                this.flatScriptToolStrip.ScriptEditor = null;
                                _scriptEditor = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables editor panel.
        /// </summary>
        /// <param name="isEnable">True, if editor panel should be visible, false if the editor should be collapsed.</param>
        public void EnablePanel(bool isEnable)
        {
            // The flag is stored and the editor rebound before visibility changes. EnableChanged
            // listeners and UpdateStrip then see the new state.
            _isEnabledPanel = isEnable;
            ReportDesignerUpdate();
            this.Visible = isEnable;
            EnableChanged?.Invoke(isEnable);
            this.flatScriptToolStrip.UpdateStrip();
            // Only the CodeEditor path is focused here, because ReportDesignerUpdate already
            // focuses a ScriptEditor when it binds one.
            if (isEnable && _codeEditor != null)
            {
                _codeEditor.SyntaxEditor.Focus();
            }
        }

        /// <summary>
        /// Enables editor panel.
        /// </summary>
        /// <param name="isEnable">True if the script tab is enabled, false if the script tab is disabled.</param>
        public void EnableScripting(bool isEnable)
        {
            // Switches the designer to script editing before the panel is shown. Disabling runs no
            // designer action here; BackAction runs EditDesigner afterwards.
            if (isEnable)
            {
                ReportDesigner.ExecuteAction(DesignerAction.EditScript);
            }
            EnablePanel(isEnable);
        }

        /// <summary>
        /// Creates instance of the FlatScriptEditor.
        /// </summary>
        public FlatScriptEditor()
        {
            InitializeComponent();
            // Shows a wait cursor while it hides the panel and switches the designer back to
            // layout view, then restores the default cursor.
            flatScriptToolStrip.BackAction += () =>
            {
                Cursor = Cursors.WaitCursor;
                EnableScripting(false);
                ReportDesigner.ExecuteAction(DesignerAction.EditDesigner);
                Cursor = Cursors.Default;
            };
        }

        /// <summary>
        /// Opens preview tab.
        /// </summary>
        public void PreviewReport()
        {
            // Does nothing when no preview action has been registered.
            flatScriptToolStrip.PreviewAction?.Invoke();
        }

        /// <summary>
        /// Adds the preview action to the toolstrip.
        /// </summary>
        /// <param name="previewAction">The preview action.</param>
        public void SetPreviewAction(Action previewAction)
        {
            // Handlers accumulate, so registering the same action twice runs it twice.
            flatScriptToolStrip.PreviewAction += previewAction;
        }

        /// <summary>
        /// Closes Script Editor.
        /// </summary>
        public void CloseScriptEditor()
        {
            // Takes the same path as the constructor's BackAction handler, including the switch to
            // EditDesigner.
            flatScriptToolStrip.BackAction?.Invoke();
        }

        /// <summary>
        /// Undo previous action in a script editor.
        /// </summary>
        public void Undo()
        {
            // The toolstrip holds whichever editor ReportDesignerUpdate bound, so Undo and Redo
            // act on that one.
            flatScriptToolStrip.Undo();
        }

        /// <summary>
        /// Redo editor action.
        /// </summary>
        public void Redo()
        {
            flatScriptToolStrip.Redo();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The fill panel is added before the top-docked toolstrip, so it is laid out last and
        /// takes the remaining space. Its one-pixel top padding shows a light gray line under the
        /// strip.
        /// </summary>
        private void InitializeComponent()
        {
            this.scriptEditorPanel = new Panel();
            this.flatScriptToolStrip = new FlatScriptToolStrip();
            this.SuspendLayout();
            // 
            // scriptEditorPanel
            // 
            this.scriptEditorPanel.BackColor = Color.LightGray;
            this.scriptEditorPanel.Dock = DockStyle.Fill;
            this.scriptEditorPanel.Location = new Point(0, 45);
            this.scriptEditorPanel.Name = "scriptEditorPanel";
            this.scriptEditorPanel.Padding = new Padding(0, 1, 0, 0);
            this.scriptEditorPanel.Size = new Size(840, 536);
            this.scriptEditorPanel.TabIndex = 1;
            // 
            // flatScriptToolStrip
            // 
            this.flatScriptToolStrip.BackColor = Color.FromArgb(241, 241, 241);
            this.flatScriptToolStrip.Dock = DockStyle.Top;
            this.flatScriptToolStrip.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.flatScriptToolStrip.ForeColor = Color.Black;
            this.flatScriptToolStrip.Location = new Point(0, 0);
            this.flatScriptToolStrip.Name = "flatScriptToolStrip";
            this.flatScriptToolStrip.Size = new Size(840, 40);
            this.flatScriptToolStrip.TabIndex = 0;
            // 
            // FlatScriptEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.scriptEditorPanel);
            this.Controls.Add(this.flatScriptToolStrip);
            this.Name = "FlatScriptEditor";
            this.Size = new Size(840, 581);
            this.ResumeLayout(false);
        }
    }
}
