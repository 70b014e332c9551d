using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data.Converters;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.DataVisualization
{
	/// <summary>
	/// The base of the sparkline setting forms: the subclass lays out its main control and builds each
	/// argument; OK writes FunctionName(arguments) into the target cell of the grid's active sheet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class InputFormulaForm : Form
	{
		protected RalraNo spread;
		protected CheckBox cbFmlSparkline = new CheckBox();
		private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel();
		private readonly Dictionary<Control, int> _flagBits = new Dictionary<Control, int>();
		private bool _compactMode;

		public InputFormulaForm()
			: this(null)
		{
		}

		public InputFormulaForm(RalraNo spread)
		{
			this.spread = spread;
		}

		// The layout is built before Load is raised, so the Load handlers the subclasses' InitializeComponent
		// subscribes (they read the cell's formula and watch the edits) run.
		protected override void OnLoad(EventArgs e)
		{
			BuildLayout();
			base.OnLoad(e);
		}

		protected virtual string FunctionName => string.Empty;

		protected int MaxArgs { get; set; }

		/// <summary>Bit n is set when argument n was edited.</summary>
		public int ModifyFlags { get; set; }

		protected GrapeCity.Spreadsheet.CellReference TargetCell { get; set; }

		protected ModelessTextBox ActiveTextBox { get; private set; }

		protected System.Resources.ResourceManager ResourceManager { get; } = new System.Resources.ResourceManager(typeof(InputFormulaForm));

		protected System.Resources.ResourceManager SpreadResource { get; } = new System.Resources.ResourceManager(typeof(RalraNo));

		public bool CompactMode
		{
			get { return _compactMode; }
			set
			{
				if (_compactMode == value) return;
				_compactMode = value;
				OnPropertyChanged(new PropertyChangedEventArgs("CompactMode"));
			}
		}

		protected virtual Control InitializeMainControl() => null;

		public virtual bool IsValidFormula() => true;

		protected virtual bool GetParameter(int index, out string param)
		{
			param = string.Empty;
			return false;
		}

		protected virtual void DisplayInvalidMessageIfNeed() { }

		public virtual Reference[] GetLocationRanges() => new[] { new Reference(TargetCell.Row, TargetCell.Column) };

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) { }

		private void BuildLayout()
		{
			var main = InitializeMainControl();
			var ok = new Button { Text = "OK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => Accept();
			_buttons.Dock = DockStyle.Bottom;
			_buttons.FlowDirection = FlowDirection.RightToLeft;
			_buttons.AutoSize = true;
			_buttons.Controls.Add(cancel);
			_buttons.Controls.Add(ok);
			_buttons.Controls.Add(cbFmlSparkline);
			if (main != null)
			{
				main.Dock = DockStyle.Fill;
				Controls.Add(main);
			}
			Controls.Add(_buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void Accept()
		{
			if (!IsValidFormula())
			{
				DisplayInvalidMessageIfNeed();
				return;
			}
			if (ModifyFlags != 0)
			{
				// Unset arguments between set ones stay as empty places; trailing ones are dropped.
				var args = new List<string>();
				int last = -1;
				for (int i = 0; i < MaxArgs; i++)
				{
					string param;
					if (GetParameter(i, out param))
						last = i;
					args.Add(param ?? string.Empty);
				}
				string formula = FunctionName + "(" + string.Join(",", args.GetRange(0, last + 1)) + ")";
				spread.ActiveSheet.SetFormula(TargetCell.Row, TargetCell.Column, formula);
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>The form's keys go to the grid (range picking) unless a text box or list is being edited.</summary>
		protected internal static bool NeedProcessKey(Keys keyData, Control activeControl)
		{
			Keys key = keyData & Keys.KeyCode;
			if (key == Keys.Enter || key == Keys.Escape || key == Keys.Tab)
				return true;
			return !(activeControl is TextBoxBase || activeControl is ComboBox || activeControl is NumericUpDown);
		}

		/// <summary>Each control's edits set its bit (its place in <paramref name="controls"/>) in ModifyFlags.</summary>
		protected void AttachValueChangedEvent(params Control[] controls)
		{
			for (int i = 0; i < controls.Length; i++)
			{
				Control control = controls[i];
				_flagBits[control] = 1 << i;
				EventHandler handler = (s, e) => ModifyFlags |= _flagBits[(Control)s];
				if (control is CheckBox checkBox) checkBox.CheckedChanged += handler;
				else if (control is ComboBox comboBox) comboBox.SelectedIndexChanged += handler;
				else if (control is NumericUpDown numeric) numeric.ValueChanged += handler;
				else control.TextChanged += handler;
			}
		}

		/// <summary>Sets the "formula sparkline" check box: checked, enabled, visible.</summary>
		protected void SetIsFormulaSparklineCheckBox(bool isChecked, bool enabled, bool visible)
		{
			cbFmlSparkline.Checked = isChecked;
			cbFmlSparkline.Enabled = enabled;
			cbFmlSparkline.Visible = visible;
		}

		protected string GetRangeAsText(ModelessTextBox textBox) => textBox.Text.Trim().TrimStart('=');

		protected string GetParamTextByCheckState(CheckState state)
		{
			switch (state)
			{
				case CheckState.Checked: return "TRUE";
				case CheckState.Unchecked: return "FALSE";
				default: return string.Empty;
			}
		}

		protected void SetNumericUpDownValue(NumericUpDown numeric, double value)
		{
			decimal d = (decimal)value;
			numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, d));
		}

		private Worksheet ActiveWorksheet => ((Workbook)spread.AsWorkbook()).ActiveSheet;

		private bool IsA1 => spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;

		/// <summary>The text parses, at (<paramref name="row"/>, <paramref name="column"/>), as a formula (a value, array or reference).</summary>
		protected bool IsValidValueArrayFormula(string text, int row, int column)
		{
			if (string.IsNullOrWhiteSpace(text)) return false;
			try
			{
				return ActiveWorksheet.ParseFormula(text.Trim().TrimStart('='), row, column, IsA1, false) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected bool IsValidReferenceFormula(string text, int row, int column, out RangeReference range)
		{
			range = default(RangeReference);
			if (string.IsNullOrWhiteSpace(text)) return false;
			var refs = UIHelper.ParseReferences(ActiveWorksheet, row, column, text.Trim().TrimStart('='), IsA1);
			if (refs == null || refs.Length != 1) return false;
			Reference r = refs[0].Range;
			range = new RangeReference(r.Row, r.Column, r.Row2, r.Column2);
			return true;
		}

		/// <summary>The ranges the text refers to, relative to the target cell; null when it is not references.</summary>
		protected Reference[] GetReferences(IEvaluationContext context, string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			var refs = UIHelper.ParseReferences(ActiveWorksheet, TargetCell.Row, TargetCell.Column, text.Trim().TrimStart('='), IsA1);
			if (refs == null) return null;
			var result = new Reference[refs.Length];
			for (int i = 0; i < refs.Length; i++)
				result[i] = refs[i].Range;
			return result;
		}

		/// <summary>
		/// The reference text of grid ranges of <paramref name="sheet"/>, joined with commas: relative or
		/// <paramref name="absolute"/>, in the sheet's reference style, with the sheet's name unless <paramref name="excludeSheetName"/>.
		/// Whole rows or columns (-1) run to the sheet's last row or column.
		/// </summary>
		protected string GetFormula(FarPoint.Win.Spread.Model.CellRange[] ranges, bool absolute, bool excludeSheetName, SheetView sheet)
		{
			IWorksheet worksheet = sheet.AsWorksheet();
			var style = sheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1 ? ReferenceStyle.A1 : ReferenceStyle.R1C1;
			var texts = new List<string>();
			foreach (FarPoint.Win.Spread.Model.CellRange r in ranges)
			{
				int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
				int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row + r.RowCount - 1;
				int column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column + r.ColumnCount - 1;
				texts.Add(worksheet.Range(new Reference(row, column, row2, column2)).Address(absolute, absolute, style, !excludeSheetName));
			}
			return string.Join(",", texts);
		}

		/// <summary>A cell of the active sheet's selections (the active cell when none) holds a value.</summary>
		protected bool IsSelectionContainsData()
		{
			SheetView sheet = spread.ActiveSheet;
			FarPoint.Win.Spread.Model.CellRange[] ranges = sheet.GetSelections();
			if (ranges.Length == 0)
				ranges = new[] { new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1) };
			foreach (FarPoint.Win.Spread.Model.CellRange r in ranges)
			{
				int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row + r.RowCount - 1;
				int column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column + r.ColumnCount - 1;
				for (int row = Math.Max(0, r.Row); row <= row2; row++)
					for (int column = Math.Max(0, r.Column); column <= column2; column++)
						if (sheet.GetValue(row, column) != null)
							return true;
			}
			return false;
		}

		/// <summary>
		/// The grid ranges the reference text names (added to <paramref name="areas"/>) and the grid sheet of the first one (the
		/// active sheet when the text names no sheet); nothing for a text that is not references.
		/// </summary>
		protected void GetExpression(string text, out SheetView sheet, List<FarPoint.Win.Spread.Model.CellRange> areas)
		{
			sheet = spread.ActiveSheet;
			if (string.IsNullOrWhiteSpace(text)) return;
			var refs = UIHelper.ParseReferences(ActiveWorksheet, TargetCell.Row, TargetCell.Column, text.Trim().TrimStart('='), IsA1);
			if (refs == null) return;
			for (int i = 0; i < refs.Length; i++)
			{
				// The bridge's worksheets have their grid sheets' names.
				if (i == 0 && refs[i].Worksheet != null)
					foreach (SheetView view in spread.Sheets)
						if (view.SheetName == refs[i].Worksheet.Name)
							sheet = view;
				Reference r = refs[i].Range;
				areas.Add(new FarPoint.Win.Spread.Model.CellRange(r.Row, r.Column, r.Row2 - r.Row + 1, r.Column2 - r.Column + 1));
			}
		}

		/// <summary>The colour an argument gives: its value read as the sparkline functions read a colour text.</summary>
		protected Color ColorConvert(IWorkbook workbook, IRange range, Expression node, IEvaluationContext context)
		{
			IValue value;
			((Worksheet)range.Worksheet).Evaluate(range.Row, range.Column, node, out value, false);
			string text = value == null ? null : value.GetText(context, true);
			var brush = new BrushConverter().Convert(text, workbook) as GrapeCity.Drawing.SolidColorBrush;
			return brush == null ? Color.Empty : workbook.WorkbookSet.ColorManager.ToColor(workbook, brush.Color);
		}

		/// <summary>The argument text of a colour: "#RRGGBB" in quotes.</summary>
		protected string ColorConvertBack(IWorkbook workbook, Color color)
		{
			return "\"" + new ColorManager().ToHtml(workbook, color) + "\"";
		}

		/// <summary>Shows the ranges of the entered text as the grid's selection.</summary>
		protected void OnActivatingTextBoxEnter(string text)
		{
			var refs = GetReferences(null, text);
			if (refs == null || refs.Length == 0) return;
			SheetView sheet = spread.ActiveSheet;
			sheet.ClearSelection();
			foreach (Reference r in refs)
				sheet.AddSelection(r.Row, r.Column, r.Row2 - r.Row + 1, r.Column2 - r.Column + 1);
		}

		protected void ModelessTextBox_Enter(object sender, EventArgs e)
		{
			ActiveTextBox = sender as ModelessTextBox;
			if (ActiveTextBox != null && !CompactMode)
				OnActivatingTextBoxEnter(ActiveTextBox.Text.Trim('='));
		}

		protected void ModelessTextBox_Leave(object sender, EventArgs e)
		{
		}
	}
}
