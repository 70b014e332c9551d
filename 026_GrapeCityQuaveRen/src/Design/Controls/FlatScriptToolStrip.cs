/*
 * Provides a flat toolbar for a report script editor, with back, preview, undo, redo, copy, cut
 * and paste buttons and object and event drop-downs. Each button acts on whichever editor field is
 * set: the ScriptEditor, which drives the enabling rules for section reports, or the CodeEditor
 * otherwise. Assigning ReportDesigner calls UpdateStrip, which shows the drop-downs only for
 * section reports and refreshes button states. The editor setters hook selection and text events
 * to keep the buttons current. ReportDesigner must be assigned before either editor raises those
 * events, because the enabling code reads its ReportType.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class FlatScriptToolStrip : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private Designer _reportDesigner;
		private Design.ArDesigner.Editor.ScriptEditor _scriptEditor;
		private Design.DdrDesigner.Editors.CodeEditor _codeEditor;

		/// <summary>
		/// Callbacks run by the back and preview buttons; when left null, a click does nothing.
		/// </summary>
		internal System.Action BackAction;
		internal System.Action PreviewAction;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton copyBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton cutBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton pasteBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton previewBtn;
		private PictureBox pictureBox1;
		private PictureBox pictureBox2;
		private ToolTip toolTip;
		private AdvancedCombobox objectAdvCmb;
		private AdvancedCombobox eventAdvCmb;
		private PictureBox separator3;
		private Label objectLabel;
		private Label eventLabel;
		private TooltipPanel mainPanel;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton backBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton undoBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton redoBtn;
		private PictureBox pictureBox3;

		internal Designer ReportDesigner
		{
			get
			{
				return _reportDesigner;
			}
			set
			{
				_reportDesigner = value;
				// Setting this refreshes the whole strip, so the value must not be null:
				// UpdateStrip reads its ReportType at once.
				UpdateStrip();
			}
		}

		internal Design.ArDesigner.Editor.ScriptEditor ScriptEditor
		{
			get
			{
				return _scriptEditor;
			}
			set
			{
				_scriptEditor = value;
				// Each assignment adds a new pair of handlers, so selection changes re-evaluate
				// copy, cut and paste, and text edits re-evaluate undo and redo.
				if (_scriptEditor != null)
				{
					_scriptEditor.EditControl.SelectionChanged +=
						(_, __) => CopyCutPasteBtnsEnabling();
					_scriptEditor.EditControl.TextChanged += (_, __) => EnableUndoRedoButtons();
				}
			}
		}

		internal Design.DdrDesigner.Editors.CodeEditor CodeEditor
		{
			get
			{
				return _codeEditor;
			}
			set
			{
				_codeEditor = value;
				if (_codeEditor != null)
				{
					_codeEditor.SyntaxEditor.Selection.SelectionChanged +=
						(_, __) => CopyCutPasteBtnsEnabling();
					_codeEditor.SyntaxEditor.TextChanged += (_, __) => EnableUndoRedoButtons();
				}
			}
		}

		/// <summary>
		/// For the script editor, the designer's undo manager counts decide the states; for the
		/// code editor, its own source does. If both editors are set, the code editor's result wins
		/// because it is applied last.
		/// </summary>
		private void EnableUndoRedoButtons()
		{
			if (_scriptEditor != null)
			{
				undoBtn.Enabled = _reportDesigner.UndoManager.UndoCount > 0;
				redoBtn.Enabled = _reportDesigner.UndoManager.RedoCount > 0;
			}
			if (_codeEditor != null)
			{
				redoBtn.Enabled = _codeEditor.SyntaxEditor.Source.CanRedo();
				undoBtn.Enabled = _codeEditor.SyntaxEditor.Source.CanUndo();
			}
		}
		public void UpdateStrip()
		{
			CopyCutPasteBtnsEnabling();
			// Only section reports use the strip's object and event drop-downs, their labels and
			// the separator; other report types hide them.
			var isSectionTypeReport = _reportDesigner.ReportType == DesignerReportType.Section;
			eventAdvCmb.Visible = isSectionTypeReport;
			eventLabel.Visible = isSectionTypeReport;
			objectAdvCmb.Visible = isSectionTypeReport;
			objectLabel.Visible = isSectionTypeReport;
			separator3.Visible = isSectionTypeReport;
			if (isSectionTypeReport)
			{
				if (ScriptEditor != null)
				{
					// Hides the editor's own drop-downs so the strip's copies are the only ones
					// shown.
					ScriptEditor.SetComboBoxesVisibility(false);
				}
				objectAdvCmb.Items.Clear();
				// The object list is the default objects followed by one entry per report section.
				// For example, two default objects and three sections give five items.
				objectAdvCmb.Items.AddRange(Design.ArDesigner.Editor.ScriptEditor.DEFAULT_OBJECTS);
				var sectionReport = ReportDesigner.Report as SectionReport;
				if (sectionReport != null)
				{
					foreach (GrapeCity.QuaveRen.SectionReportModel.Section section in sectionReport.Sections)
					{
						objectAdvCmb.Items.Add(section.Name);
					}
				}
				objectAdvCmb.UpdateHeight();
			}
			EnableUndoRedoButtons();
		}
		private void InitTooltips()
		{
			this.toolTip.SetToolTip(backBtn, Resources.CommonResources.BackString);
			this.toolTip.SetToolTip(copyBtn, Resources.CommonResources.Copy);
			this.toolTip.SetToolTip(cutBtn, Resources.CommonResources.Cut);
			this.toolTip.SetToolTip(pasteBtn, Resources.CommonResources.Paste);
			this.toolTip.SetToolTip(previewBtn, Resources.CommonResources.PreviewTooltip);
			this.toolTip.SetToolTip(undoBtn, Resources.CommonResources.Undo);
			this.toolTip.SetToolTip(redoBtn, Resources.CommonResources.Redo);
			// First throws if the drop-down contains no child Button, so both drop-downs must have
			// one once InitializeComponent has run.
			this.toolTip.SetToolTip(objectAdvCmb.Controls.OfType<Button>().First(), Resources.CommonResources.ObjectName);
			this.toolTip.SetToolTip(eventAdvCmb.Controls.OfType<Button>().First(), Resources.CommonResources.EventName);
		}
		public FlatScriptToolStrip()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Making the selected-item color match the background means the chosen entry is not
			// highlighted.
			objectAdvCmb.SelectedItemBackColor = objectAdvCmb.BackColor;
			eventAdvCmb.SelectedItemBackColor = eventAdvCmb.BackColor;
			// Choosing an event navigates the script editor to that object and event handler, then
			// clears the event list and the object selection so the next pick starts afresh.
			eventAdvCmb.SelectedItemChanged +=
				(_, __) =>
				{
					if (ScriptEditor != null)
					{
						ScriptEditor.Navigate((string)objectAdvCmb.SelectedItem, (string)eventAdvCmb.SelectedItem);
						eventAdvCmb.SelectedIndex = -1;
						eventAdvCmb.Items.Clear();
						eventAdvCmb.UpdateHeight();
						objectAdvCmb.SelectedIndex = -1;
					}
				};
			objectAdvCmb.SelectedItemChanged += this.ObjectComboBox_SelectedIndexChanged;

			InitTooltips();			
		}

		/// <summary>
		/// Fills the event list for the chosen object. The first default object gets the report
		/// events, and any other entry, such as a section name, gets the section events.
		/// </summary>
		private void ObjectComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			var selectedItem = (string)objectAdvCmb.SelectedItem;
			// With no object selected, for example after the reset to -1, the event list is kept
			// and only its height is recalculated.
			if (selectedItem != null)
			{
				eventAdvCmb.Items.Clear();
				if (Design.ArDesigner.Editor.ScriptEditor.DEFAULT_OBJECTS[0].Equals(selectedItem))
				{
					eventAdvCmb.Items.AddRange(Design.ArDesigner.Editor.ScriptEditor.REPORT_EVENTS);
				}
				else
				{
					eventAdvCmb.Items.AddRange(Design.ArDesigner.Editor.ScriptEditor.SECTION_EVENTS);
				}
				eventAdvCmb.SelectedIndex = -1;
			}
			eventAdvCmb.UpdateHeight();
		}
		private void backBtn_Click(object sender, EventArgs e)
		{
			this.BackAction?.Invoke();
		}
		private void previewBtn_Click(object sender, EventArgs e)
		{
			this.PreviewAction?.Invoke();
		}

		/// <summary>
		/// Copies from every editor that is set, then re-evaluates the buttons, since the selection
		/// or the clipboard may have changed.
		/// </summary>
		private void copyBtn_Click(object sender, EventArgs e)
		{
			if (_scriptEditor != null)
			{
				_scriptEditor.CopySelected();
			}
			if (_codeEditor != null)
			{
				_codeEditor.SyntaxEditor.Selection.Copy();
			}
			CopyCutPasteBtnsEnabling();
		}

		private void cutBtn_Click(object sender, EventArgs e)
		{
			if (_scriptEditor != null)
			{
				_scriptEditor.CutSelected();
			}
			if (_codeEditor != null)
			{
				_codeEditor.SyntaxEditor.Selection.Cut();
			}
			CopyCutPasteBtnsEnabling();
		}

		/// <summary>
		/// Pastes into every editor that is set, the code editor first.
		/// </summary>
		private void pasteBtn_Click(object sender, EventArgs e)
		{
			if (_codeEditor != null)
			{
				_codeEditor.SyntaxEditor.Selection.Paste();
			}
			if (_scriptEditor != null)
			{
				_scriptEditor.Paste();
			}
		}

		/// <summary>
		/// For section reports only the script editor's CanPaste, CanCopy and CanCut count.
		/// Otherwise the code editor decides, and copy and cut also need a non-empty selection.
		/// </summary>
		private void CopyCutPasteBtnsEnabling()
		{
			var isSectionTypeReport = _reportDesigner.ReportType == DesignerReportType.Section;
			pasteBtn.Enabled = isSectionTypeReport ?
				_scriptEditor != null && _scriptEditor.CanPaste() :
				_codeEditor != null && _codeEditor.SyntaxEditor.Selection.CanPaste();

			var canCopy = false;
			var canCut = false;
			if (_codeEditor != null)
			{
				var text = _codeEditor.SyntaxEditor.Selection.SelectedText;
				// A null or empty selection disables copy and cut, whatever CanCopy or CanCut
				// report.
				var hasSelection = text != null && text != string.Empty;
				canCopy = hasSelection && _codeEditor.SyntaxEditor.Selection.CanCopy();
				canCut = hasSelection && _codeEditor.SyntaxEditor.Selection.CanCut();
			}

			copyBtn.Enabled = isSectionTypeReport ? _scriptEditor != null && _scriptEditor.CanCopy()
				: _codeEditor != null && canCopy;

			cutBtn.Enabled = isSectionTypeReport ? _scriptEditor != null && _scriptEditor.CanCut()
				: _codeEditor != null && canCut;
		}

		private void undoButton_Click(object sender, EventArgs e)
		{
			Undo();
		}

		private void redoButton_Click(object sender, EventArgs e)
		{
			Redo();
		}

		/// <summary>
		/// The script path runs the designer's EditRedo action only while RedoCount is above zero,
		/// then refreshes the buttons. The code path asks the editor's source to redo directly.
		/// </summary>
		public void Redo()
		{
			if (_scriptEditor != null)
			{
				var undoCount = _reportDesigner.UndoManager.RedoCount;
				if (undoCount > 0)
				{
					_reportDesigner.ExecuteAction(DesignerAction.EditRedo);
					EnableUndoRedoButtons();
				}
			}
			if (_codeEditor != null)
			{
				_codeEditor.SyntaxEditor.Source.Redo();
			}
		}

		/// <summary>
		/// The script path runs the designer's EditUndo action and refreshes the buttons. The code
		/// path asks the editor's source to undo.
		/// </summary>
		public void Undo()
		{
			if (_scriptEditor != null)
			{
				_reportDesigner.ExecuteAction(DesignerAction.EditUndo);
				EnableUndoRedoButtons();
			}
			if (_codeEditor != null)
			{
				_codeEditor.SyntaxEditor.Source.Undo();
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The tooltip was created inside components, so disposing the container also disposes
			// it.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and applies their layout and images from resources. The tooltip is
		/// created before mainPanel because the panel takes it in its constructor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatScriptToolStrip));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mainPanel = new GrapeCity.QuaveRen.Design.Win.Controls.TooltipPanel(this.toolTip);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.separator3 = new System.Windows.Forms.PictureBox();
            this.objectLabel = new System.Windows.Forms.Label();
            this.eventLabel = new System.Windows.Forms.Label();
            this.redoBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.undoBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.eventAdvCmb = new GrapeCity.QuaveRen.Design.Controls.AdvancedCombobox();
            this.objectAdvCmb = new GrapeCity.QuaveRen.Design.Controls.AdvancedCombobox();
            this.pasteBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.cutBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.copyBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.previewBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.backBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.eventAdvCmb);
            this.mainPanel.Controls.Add(this.eventLabel);
            this.mainPanel.Controls.Add(this.objectAdvCmb);
            this.mainPanel.Controls.Add(this.objectLabel);
            this.mainPanel.Controls.Add(this.separator3);
            this.mainPanel.Controls.Add(this.pasteBtn);
            this.mainPanel.Controls.Add(this.cutBtn);
            this.mainPanel.Controls.Add(this.copyBtn);
            this.mainPanel.Controls.Add(this.pictureBox3);
            this.mainPanel.Controls.Add(this.redoBtn);
            this.mainPanel.Controls.Add(this.undoBtn);
            this.mainPanel.Controls.Add(this.pictureBox2);
            this.mainPanel.Controls.Add(this.previewBtn);
            this.mainPanel.Controls.Add(this.pictureBox1);
            this.mainPanel.Controls.Add(this.backBtn);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // eventAdvCmb
            // 
            resources.ApplyResources(this.eventAdvCmb, "eventAdvCmb");
            this.eventAdvCmb.HoverItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.eventAdvCmb.ListMaxHeight = 330;
            this.eventAdvCmb.ListWidth = 125;
            this.eventAdvCmb.Name = "eventAdvCmb";
            this.eventAdvCmb.SelectedIndex = -1;
            this.eventAdvCmb.SelectedItem = null;
            this.eventAdvCmb.SelectedItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
            // 
            // eventLabel
            // 
            this.eventLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.eventLabel, "eventLabel");
            this.eventLabel.Name = "eventLabel";
            // 
            // objectAdvCmb
            // 
            resources.ApplyResources(this.objectAdvCmb, "objectAdvCmb");
            this.objectAdvCmb.HoverItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.objectAdvCmb.ListMaxHeight = 330;
            this.objectAdvCmb.ListWidth = 125;
            this.objectAdvCmb.Name = "objectAdvCmb";
            this.objectAdvCmb.SelectedIndex = -1;
            this.objectAdvCmb.SelectedItem = null;
            this.objectAdvCmb.SelectedItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
            // 
            // objectLabel
            // 
            this.objectLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.objectLabel, "objectLabel");
            this.objectLabel.Name = "objectLabel";
            // 
            // separator3
            // 
            resources.ApplyResources(this.separator3, "separator3");
            this.separator3.Name = "separator3";
            this.separator3.TabStop = false;
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // redoBtn
            // 
            this.redoBtn.Active = false;
            this.redoBtn.ActiveColor = System.Drawing.Color.Empty;
            this.redoBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.redoBtn, "redoBtn");
            this.redoBtn.FlatAppearance.BorderSize = 0;
            this.redoBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.redoBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.redoBtn.IsTextShown = false;
            this.redoBtn.Name = "redoBtn";
            this.redoBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.redoBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.redoBtn.UseVisualStyleBackColor = true;
            this.redoBtn.Click += new System.EventHandler(this.redoButton_Click);
            // 
            // undoBtn
            // 
            this.undoBtn.Active = false;
            this.undoBtn.ActiveColor = System.Drawing.Color.Empty;
            this.undoBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.undoBtn, "undoBtn");
            this.undoBtn.FlatAppearance.BorderSize = 0;
            this.undoBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.undoBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.undoBtn.IsTextShown = false;
            this.undoBtn.Name = "undoBtn";
            this.undoBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.undoBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.undoBtn.UseVisualStyleBackColor = true;
            this.undoBtn.Click += new System.EventHandler(this.undoButton_Click);
            // 
            // pasteBtn
            // 
            this.pasteBtn.Active = false;
            this.pasteBtn.ActiveColor = System.Drawing.Color.Empty;
            this.pasteBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.pasteBtn, "pasteBtn");
            this.pasteBtn.FlatAppearance.BorderSize = 0;
            this.pasteBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.pasteBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.pasteBtn.IsTextShown = false;
            this.pasteBtn.Name = "pasteBtn";
            this.pasteBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.pasteBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.pasteBtn.UseVisualStyleBackColor = true;
            this.pasteBtn.Click += new System.EventHandler(this.pasteBtn_Click);
            // 
            // cutBtn
            // 
            this.cutBtn.Active = false;
            this.cutBtn.ActiveColor = System.Drawing.Color.Empty;
            this.cutBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.cutBtn, "cutBtn");
            this.cutBtn.FlatAppearance.BorderSize = 0;
            this.cutBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.cutBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.cutBtn.IsTextShown = false;
            this.cutBtn.Name = "cutBtn";
            this.cutBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.cutBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.cutBtn.UseVisualStyleBackColor = true;
            this.cutBtn.Click += new System.EventHandler(this.cutBtn_Click);
            // 
            // copyBtn
            // 
            this.copyBtn.Active = false;
            this.copyBtn.ActiveColor = System.Drawing.Color.Empty;
            this.copyBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.copyBtn, "copyBtn");
            this.copyBtn.FlatAppearance.BorderSize = 0;
            this.copyBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.copyBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.copyBtn.IsTextShown = false;
            this.copyBtn.Name = "copyBtn";
            this.copyBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.copyBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.copyBtn.UseVisualStyleBackColor = true;
            this.copyBtn.Click += new System.EventHandler(this.copyBtn_Click);
            // 
            // previewBtn
            // 
            this.previewBtn.Active = false;
            this.previewBtn.ActiveColor = System.Drawing.Color.Empty;
            this.previewBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.previewBtn, "previewBtn");
            this.previewBtn.FlatAppearance.BorderSize = 0;
            this.previewBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.previewBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.previewBtn.IsTextShown = false;
            this.previewBtn.Name = "previewBtn";
            this.previewBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.previewBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.previewBtn.UseVisualStyleBackColor = true;
            this.previewBtn.Click += new System.EventHandler(this.previewBtn_Click);
            // 
            // backBtn
            // 
            this.backBtn.Active = false;
            this.backBtn.ActiveColor = System.Drawing.Color.Empty;
            this.backBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.backBtn, "backBtn");
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.backBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.backBtn.IsTextShown = false;
            this.backBtn.Name = "backBtn";
            this.backBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.backBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            // 
            // FlatScriptToolStrip
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.Controls.Add(this.mainPanel);
            this.Name = "FlatScriptToolStrip";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion
	}
}
