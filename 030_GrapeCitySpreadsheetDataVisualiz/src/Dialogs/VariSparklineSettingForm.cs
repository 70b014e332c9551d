/*
 * Dialog for editing the ten arguments of a VARISPARKLINE formula in the active cell. On load it
 * parses the cell's existing formula, keeps each argument's text, and fills the matching control;
 * check-box and color arguments are evaluated instead of being shown as text. When the base form
 * asks for arguments, GetParameter returns the original text unless that index's bit in
 * ModifyFlags is set. In that case it uses the control's current value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization;
using FarPoint.Win.Spread.Commands;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
	using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class VariSparklineSettingForm : InputFormulaForm
	{
		public VariSparklineSettingForm(RalraNo spread)
			: base(spread)
		{
			// The cast requires the spread's workbook to be a Workbook. SetDefaultValue reads the
			// active sheet, calculation engine and color pickers through this field.
			_ifcBook = (Workbook)spread.AsWorkbook();
		}

		Workbook _ifcBook;

		/// <summary>
		/// Holds the unparsed text of the existing arguments, indexed by position. It stays null
		/// when the active cell holds no parsable VARISPARKLINE formula.
		/// </summary>
		string[] _oldParams;
		protected override string FunctionName { get { return "VARISPARKLINE"; } }

		#region 事件处理
		void VariSparklineSettingForm_Load(object sender, EventArgs e)
		{
			// The controls are filled from the old formula before the value-changed handlers are
			// attached.
			SetDefaultValue();
			AttachEventToControl();
			txtVariance.Focus();
		}

		#endregion
		#region 初始化和资源、默认值设置
		void SetDefaultValue()
		{
			var worksheet1 = _ifcBook.ActiveSheet;
			ScatterSparklineSettingForm.InitializeColorPicker(cboColorPositive, _ifcBook);
			ScatterSparklineSettingForm.InitializeColorPicker(cboColorNegative, _ifcBook);
			SetIsFormulaSparklineCheckBox(false, false, false);
			// These fallback colors are used when the formula has no color argument or its color
			// is undefined.
			var ydefault = Color.FromArgb(unchecked((int)0xFF008000));
			var ndefault = Color.FromArgb(unchecked((int)0xFFFF0000));
			var context = worksheet1.WorkbookSet.CalculationEngine.EvaluationContext;
			var actcell = worksheet1.ActiveCell;
			if (actcell != null)
			{
				int row, col;
				worksheet1.View.GetActiveCell(out row, out col);
				// Evaluation below runs in the active cell's context. The finally block exits that
				// context even on an early return or an exception.
				context.EnterContext(worksheet1, row, col);
				try
				{
					TargetCell = new CellReference(row, col);
					bool? isexpr = actcell.HasFormula;
					// The formula is read, parsed and unparsed in the sheet's current reference
					// style, so argument text comes back in A1 or R1C1 form to match.
					bool isca1 = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
					string fa = isca1 ? actcell.Formula : actcell.FormulaR1C1;
					if (isexpr.HasValue && isexpr.Value && !string.IsNullOrEmpty(fa) && fa.StartsWith("VARISPARKLINE"))
					{
						Expression expr = worksheet1.ParseFormula(fa, row, col, isca1, false);
						if (expr == null) return;
						int count = expr.NodeCount;
						// Accepts one to ten arguments. With eleven nodes, count - 1 = 10 > 9, so
						// nothing is loaded from the formula.
						if (count == 0 || count - 1 > 9) return;
						_oldParams = new string[10];
						// Each argument is handled in its own try, so one that fails to unparse or
						// evaluate is skipped and the rest still load. For example,
						// VARISPARKLINE(A1,B1) gives count 2, fills slots 1 and 0, and leaves
						// slots 2–9 null.
						for (int i = count - 1; i >= 0; i--)
						{
							try
							{
								Expression nodei = expr.GetNode(i);
								_oldParams[i] = worksheet1.UnparseFormula(nodei, row, col, isca1);
								switch (i)
								{
									case 0: txtVariance.Text = _oldParams[i] ?? ""; break;
									case 1: txtReference.Text = _oldParams[i] ?? ""; break;
									case 2: txtMini.Text = _oldParams[i] ?? ""; break;
									case 3: txtMaxi.Text = _oldParams[i] ?? ""; break;
									case 4: txtMark.Text = _oldParams[i] ?? ""; break;
									case 5: txtTickUnit.Text = _oldParams[i] ?? ""; break;
									case 6:
										IValue value;
										worksheet1.Evaluate(row, col, nodei, out value, false);
										// The box is checked only when the argument evaluates to a
										// non-blank value that is logically true.
										chkLegend.Checked = value.ValueType != GrapeCity.CalcEngine.ValueType.Blank && value.GetLogical(context, true);
										break;
									case 7:
									case 8:
										Color colori = ColorConvert(_ifcBook, actcell, nodei, context);
										if (!colori.IsNoDefinedColor())
										{
											// Index 7 replaces the positive fallback and index 8
											// the negative one.
											if (i == 7) ydefault = colori; else ndefault = colori;
										}
										break;
									case 9:
										IValue value1;
										worksheet1.Evaluate(row, col, nodei, out value1, false);
										chkVertical.Checked = value1.ValueType != GrapeCity.CalcEngine.ValueType.Blank && value1.GetLogical(context, true);
										break;
								}
							}
							catch
							{

							}
						}
					}
				}
				finally
				{
					context.ExitContext();
				}
			}
			// These are applied after parsing, so a color read from the formula wins over the
			// fallback.
			cboColorPositive.Color = ydefault;
			cboColorNegative.Color = ndefault;
			MaxArgs = 10;
		}


		/// <summary>
		/// Replaces the designer's fixed label text with localized strings. It runs right after
		/// InitializeComponent, once the controls exist.
		/// </summary>
		void LoadResources()
		{
			var resManager = new FarPoint.MultilingualResourcesManager(typeof(VariSparklineSettingForm));
			lblColorNegative.Text = resManager.GetString("txtColorNegative");
			lblColorPositive.Text = resManager.GetString("txtColorPositive");
			chkLegend.Text = resManager.GetString("txtLegend");
			lblMark.Text = resManager.GetString("txtMark");
			lblMaxi.Text = resManager.GetString("txtMaxi");
			lblMini.Text = resManager.GetString("txtMini");
			lblReference.Text = resManager.GetString("txtReference");
			lblTickUnit.Text = resManager.GetString("txtTickUnit");
			lblVariance.Text = resManager.GetString("txtVariance");
			Text = resManager.GetString("txtVariSparkline");
			chkVertical.Text = resManager.GetString("txtVertical");

		}

		void AttachEventToControl()
		{
			// The controls are passed in argument order 0–9, the same indices GetParameter
			// switches on.
			AttachValueChangedEvent(txtVariance, txtReference, txtMini, txtMaxi, txtMark, txtTickUnit, chkLegend, cboColorPositive, cboColorNegative, chkVertical);
		}
		#endregion
		#region 重写基类方法(显示、获取值)

		/// <summary>
		/// Starts from the old argument text, or empty when no formula was loaded. It takes the
		/// control's value only when bit "index" of ModifyFlags is set; for example, index 3 tests
		/// mask 8 and reads txtMaxi. Returns false for empty text, including a slot that stayed
		/// null.
		/// </summary>
		protected override bool GetParameter(int index, out string param)
		{
			param = _oldParams == null ? "" : _oldParams[index];
			if ((ModifyFlags & (1 << index)) != 0)
			{
				switch (index)
				{
					case 0:
						param = txtVariance.Text.Trim();
						break;
					case 1:
						param = txtReference.Text.Trim();
						break;
					case 2:
						param = txtMini.Text.Trim();
						break;
					case 3:
						param = txtMaxi.Text.Trim();
						break;
					case 4:
						param = txtMark.Text.Trim();
						break;
					case 5:
						param = txtTickUnit.Text.Trim();
						break;
					case 6:
						param = GetParamTextByCheckState(chkLegend.CheckState);
						break;
					case 7:
						param = this.ColorConvertBack(_ifcBook, cboColorPositive.Color);
						break;
					case 8:
						param = this.ColorConvertBack(_ifcBook, cboColorNegative.Color);
						break;
					case 9:
						param = GetParamTextByCheckState(chkVertical.CheckState);
						break;
				}
			}
			return !string.IsNullOrEmpty(param);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			//根據當前焦點控件所屬MainForm進行Alt的快捷鍵的處理
			if (InputFormulaForm.NeedProcessKey(keyData, this.ActiveControl))
			{
				// Only the key code is matched: N opens the negative color picker and P the
				// positive one. Other keys fall through to the base handler.
				Keys key = keyData & Keys.KeyCode;
				switch (key)
				{
					case Keys.N:
						this.cboColorNegative.ShowDropDown();
						return true;
					case Keys.P:
						this.cboColorPositive.ShowDropDown();
						return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override Control InitializeMainControl()
		{
			// The controls must be created before LoadResources sets their text. The panel holding
			// all controls is returned to the base form.
			InitializeComponent();
			LoadResources();
			return tableLayoutPanel1;
		}

		#endregion
	}
}
