using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
	/// <summary>
	/// Stand-in for the section designer's script editor (ArDesigner/Editor/ScriptEditor.cs, left out
	/// of the build: its syntax editor engine is in no part). The script tab shows the report's
	/// script in a plain text box, with no colouring, outline or completion; edits go to the
	/// report's Script through the designer (undoable), and Navigate finds or appends an event
	/// handler as the full editor does.
	/// </summary>
	internal class ScriptEditor : UserControl, IColorableControl
	{
		internal static readonly string[] DEFAULT_OBJECTS = new string[] { "ActiveReport" };
		internal static readonly string[] REPORT_EVENTS = new string[]
			{ "ReportStart", "ReportEnd", "PageStart", "PageEnd", "DataInitialize", "FetchData", "NoData" };
		internal static readonly string[] SECTION_EVENTS = new string[] { "Format", "BeforePrint", "AfterPrint" };

		private readonly RichTextBox _text = new RichTextBox { Dock = DockStyle.Fill, AcceptsTab = true, WordWrap = false, DetectUrls = false, Font = new Font(FontFamily.GenericMonospace, 10f) };
		private ReportDesignerMain _reportDesignerMain;
		private SectionReport _report;
		private bool _isScriptChangedFromOutside = true;

		public ScriptEditor()
		{
			Controls.Add(_text);
			_text.TextChanged += OnTextChanged;
			_isScriptChangedFromOutside = false;
		}

		internal ReportDesignerMain ReportDesignerMain
		{
			set { _reportDesignerMain = value; }
		}

		internal SectionReport Report
		{
			set
			{
				_isScriptChangedFromOutside = true;
				_text.Text = value == null ? string.Empty : ScriptUtils.FixScript(value.Script);
				_report = value;
				_isScriptChangedFromOutside = false;
			}
		}

		internal string Script
		{
			get { return _text.Text; }
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				_isScriptChangedFromOutside = true;
				_text.Text = ScriptUtils.FixScript(value);
				_isScriptChangedFromOutside = false;
			}
		}

		/// <summary>The caret as (column, line).</summary>
		internal Point EditorPosition
		{
			set { SetPosition(value); }
		}

		internal RichTextBox EditControl => _text;

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[] { new ColorableElement { ControlType = ControlType.ScriptEditorGutter, ElementType = ElementType.Background, ApplyColor = color => BackColor = color } };
		}

		public IEnumerable<IColorableControl> GetChildControls() => new IColorableControl[0];

		public Action<IColorableControl> ReApplyColors { get; set; }

		public void SetPosition(Point p)
		{
			var line = Math.Max(0, Math.Min(p.Y, _text.Lines.Length - 1));
			var start = _text.GetFirstCharIndexFromLine(line);
			_text.SelectionStart = start < 0 ? _text.TextLength : start + p.X;
			_text.SelectionLength = 0;
		}

		public bool CanCopy() => _text.SelectionLength != 0;
		public bool CanCut() => _text.SelectionLength != 0;
		public bool CanPaste() => Clipboard.ContainsText();
		public bool CanDelete() => _text.SelectionLength != 0;
		public bool CanIndent() => true;
		public bool CanOutdent() => true;
		public void CutSelected() { if (CanCut()) _text.Cut(); }
		public void CopySelected() { if (CanCopy()) _text.Copy(); }
		public void Paste() => _text.Paste();
		public void DeleteSelected() { if (CanDelete()) _text.SelectedText = string.Empty; }
		public void SelectAll() => _text.SelectAll();
		public void Indent() => _text.SelectedText = "\t" + _text.SelectedText.Replace("\n", "\n\t");
		public void Outdent()
		{
			// One tab off the start of each selected line.
			var text = _text.SelectedText.Replace("\n\t", "\n");
			_text.SelectedText = text.StartsWith("\t") ? text.Substring(1) : text;
		}

		/// <summary>The plain pane has no object and event lists.</summary>
		public void SetComboBoxesVisibility(bool visible)
		{
		}

		public void Navigate(string objectName, string eventName)
		{
			Navigate(string.Format("{0}_{1}", objectName, eventName));
		}

		/// <summary>Puts the caret in the handler's body, appending the handler when the script has none.</summary>
		public void Navigate(string fullEventHandlerName)
		{
			var isFetchData = fullEventHandlerName.EndsWith("FetchData");
			var isVb = _report != null && _report.ScriptLanguage != null && _report.ScriptLanguage.StartsWith("VB", StringComparison.OrdinalIgnoreCase);
			var declaration = isVb
				? string.Format("{0} {1}{2}", isFetchData ? "Function" : "Sub", fullEventHandlerName, isFetchData ? "(ByVal EOF as Boolean) as Boolean" : string.Empty)
				: string.Format("public {0} {1}({2})", isFetchData ? "bool" : "void", fullEventHandlerName, isFetchData ? "bool eof" : string.Empty);
			var index = _text.Text.IndexOf(declaration, StringComparison.Ordinal);
			if (index < 0)
			{
				var body = isVb
					? "\t" + (isFetchData ? fullEventHandlerName + " = EOF" : string.Empty) + Environment.NewLine + "End " + (isFetchData ? "Function" : "Sub")
					: "{" + Environment.NewLine + "\t" + (isFetchData ? "return eof;" : string.Empty) + Environment.NewLine + "}";
				_text.AppendText(declaration + Environment.NewLine + body + Environment.NewLine + Environment.NewLine);
				index = _text.Text.LastIndexOf(declaration, StringComparison.Ordinal);
			}
			// The body line: the one after the declaration (C#: after the opening brace).
			var line = _text.GetLineFromCharIndex(index) + (isVb ? 1 : 2);
			SetPosition(new Point(_text.Lines.Length > line ? _text.Lines[line].Length : 0, line));
			_text.Focus();
		}

		private Point CaretPosition
		{
			get
			{
				var line = _text.GetLineFromCharIndex(_text.SelectionStart);
				return new Point(_text.SelectionStart - _text.GetFirstCharIndexFromLine(line), line);
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			if (_isScriptChangedFromOutside || _report == null)
				return;
			var site = ((IComponent)_report).Site;
			(site?.GetService(typeof(IARDesignerService)) as IARDesignerService)?.OnScriptChanged(_report.Script, _text.Text);
			var host = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var transaction = host?.CreateTransaction("ScriptEditing");
			try
			{
				// The caret before and after goes with the script, so undo and redo restore it.
				TypeDescriptor.GetProperties(_report).Find("ScriptEditorPositionForUndo", false)?.SetValue(_report, CaretPosition);
				TypeDescriptor.GetProperties(_report).Find("Script", false)?.SetValue(_report, _text.Text);
				TypeDescriptor.GetProperties(_report).Find("ScriptEditorPositionForRedo", false)?.SetValue(_report, CaretPosition);
			}
			finally
			{
				transaction?.Commit();
			}
		}
	}
}
