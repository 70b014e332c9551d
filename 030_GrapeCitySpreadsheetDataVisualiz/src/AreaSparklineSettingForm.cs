/*
 * Edits the eight arguments of an AREASPARKLINE cell formula. When the form loads, it maps each
 * argument position to an input control and sets default colours. If the active cell already holds
 * a formula, it parses it, stores each argument's text and copies it into the matching control,
 * turning positions 5 to 7 into colours. GetParameter then returns the stored text for each
 * argument unless that argument's bit in ModifyFlags is set, in which case it reads the control.
 * IsValidFormula accepts the form only when the points text is a valid value-array formula.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;

namespace GrapeCity.Spreadsheet.DataVisualization
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class AreaSparklineSettingForm : InputFormulaForm
	{
		// Fields
		private AreaSparklineFunction _function;
		/// <summary>
		/// Sizes both arrays, caps how many parsed arguments are read and becomes MaxArgs;
		/// arguments past the eighth in an existing formula are ignored.
		/// </summary>
		private const int PARAMETER_COUNT = 8;
		/// <summary>
		/// Entry i is the control for argument i; built during Load, so it stays null until the
		/// form has loaded.
		/// </summary>
		private Control[] _argControls;
		/// <summary>
		/// Text of each argument unparsed from the existing formula; entries stay null for
		/// arguments the formula did not supply.
		/// </summary>
		private string[] m_argsString;
		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel tableLayoutPanel1;
		private Label lblLine1;
		private Label lblLine2;
		private Label lblMinimumValue;
		private Label lblMaximumValue;
		private Label lblNegativeColor;
		private Label lblLineColor;
		private Label lblPositiveColor;
		private Label lblPoints;
		private ModelessTextBox txtPoints;
		private QuickColor qclPositiveColor;
		private QuickColor qclNegativeColor;
		private QuickColor qclLineColor;
		private TextBox txtLine2;
		private TextBox txtLine1;
		private TextBox txtMaxValue;
		private TextBox txtMinValue;

		/// <summary>
		/// 返回公式的名称
		/// </summary>
		protected override string FunctionName
		{
			get
			{
				return "AREASPARKLINE";
			}
		}

		/// <summary>
		/// 创建AreaSparklineSettingForm的一个新实例
		/// </summary>
		public AreaSparklineSettingForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 创建AreaSparklineSettingForm的一个新实例
		/// </summary>
		/// <param name="spread"></param>
		public AreaSparklineSettingForm(RalraNo spread)
			: base(spread)
		{
			InitializeComponent();
		}

		/// <summary>
		/// 创建AreaSparklineSettingForm的一个新实例
		/// </summary>
		/// <param name="spread"></param>
		/// <param name="function"></param>
		public AreaSparklineSettingForm(RalraNo spread, AreaSparklineFunction function)
			: base(spread)
		{
			_function = function;
			InitializeComponent();
			InitControl(function);
		}

		private void InitControl(AreaSparklineFunction function)
		{
		}

		private void SetMultilingualResources()
		{
			// Resource keys match the control names, and these strings replace the designer's
			// English texts at load.
			var mr = new FarPoint.MultilingualResourcesManager(typeof(AreaSparklineSettingForm));
			this.Text = mr.GetString("this.Text");

			this.lblPoints.Text = mr.GetString("lblPoints");
			this.lblLine1.Text = mr.GetString("lblLine1");
			this.lblLine2.Text = mr.GetString("lblLine2");
			this.lblMinimumValue.Text = mr.GetString("lblMinimumValue");
			this.lblMaximumValue.Text = mr.GetString("lblMaximumValue");
			this.lblPositiveColor.Text = mr.GetString("lblPositiveColor");
			this.lblNegativeColor.Text = mr.GetString("lblNegativeColor");
			this.lblLineColor.Text = mr.GetString("lblLineColor");
		}

		private void SignArgControls()
		{
			m_argsString = new string[PARAMETER_COUNT];
			_argControls = new Control[PARAMETER_COUNT];
			_argControls[0] = txtPoints;
			_argControls[1] = txtMinValue;
			_argControls[2] = txtMaxValue;
			_argControls[3] = txtLine1;
			_argControls[4] = txtLine2;
			_argControls[5] = qclPositiveColor;
			_argControls[6] = qclNegativeColor;
			_argControls[7] = qclLineColor;
		}

		private void SetControlEvents(bool attach = true)
		{
			// Called at the end of Load, so the controls filled from the existing formula are set
			// before these handlers are attached.
			AttachValueChangedEvent(_argControls);
			txtPoints.Enter += ModelessTextBox_Enter;
			txtPoints.Leave += ModelessTextBox_Leave;
		}

		/// <summary>
		/// 计算是否有效的值
		/// </summary>
		/// <returns></returns>
		public override bool IsValidFormula()
		{
			string field;
			// Only the points argument is checked; whitespace-only text counts as empty.
			var isValid = !string.IsNullOrEmpty(field = txtPoints.Text.Trim());
			if (isValid)
			{
				var view = spread.ActiveSheet;
				var row = view.ActiveRowIndex;
				var col = view.ActiveColumnIndex;

				// "=A1:A10" and "A1:A10" are checked the same way, relative to the active row and
				// column.
				if (field.StartsWith("="))
				{ field = field.Substring(1); }

				isValid = IsValidValueArrayFormula(field, row, col);
			}

			if (!isValid)
			{
				MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), SpreadResource.GetString("RalraNo.FarpointSpread"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				txtPoints.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// 获取参数
		/// </summary>
		/// <param name="index"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		protected override bool GetParameter(int index, out string param)
		{
			// For example, with AREASPARKLINE(A1:A5,0,10), if only bit 2 (value 4) is set, index 2
			// reads txtMaxValue while index 1 returns "0" as stored.
			param = m_argsString[index];

			if ((ModifyFlags & (1 << index)) != 0)
			{
				var workbook = (Workbook)spread.AsWorkbook();

				switch (index)
				{
					// Points
					case 0:
						// Points is read through GetRangeAsText rather than the raw box text.
						param = GetRangeAsText(this.txtPoints);
						break;

					// NegativeColor
					case 6:
						param = ColorConvertBack(workbook, qclNegativeColor.Color);
						break;

					// PositiveColor
					case 5:
						param = ColorConvertBack(workbook, qclPositiveColor.Color);
						break;

					// LineColor
					case 7:
						param = ColorConvertBack(workbook, qclLineColor.Color);
						break;

					// Covers indexes 1 to 4, the plain text boxes, trimmed.
					default:
						param = _argControls[index].Text.Trim();
						break;
				}
			}

			// False for an empty argument, including one that was neither in the original formula
			// nor modified.
			return !string.IsNullOrEmpty(param);
		}

		private void InputFormulaForm_Load(object sender, EventArgs e)
		{
			this.SetMultilingualResources();
			SignArgControls();
			SetIsFormulaSparklineCheckBox(false, false, false);

			// Init
			var workbook = (Workbook)spread.AsWorkbook();
			var sheet = workbook.ActiveSheet;

			qclPositiveColor.AttachWorkbook(workbook);
			qclNegativeColor.AttachWorkbook(workbook);
			// Set before the formula is read, so a colour argument that is absent or has no
			// defined colour keeps these defaults.
			qclPositiveColor.Color = Color.FromArgb(-8882056);
			qclNegativeColor.Color = Color.FromArgb(-3473408);
			qclLineColor.Color = Color.FromArgb(-16777013);

			var context = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
			var cell = sheet.ActiveCell;
			if (cell != null)
			{
				int row0, col0;
				sheet.View.GetActiveCell(out row0, out col0);

				// Unparsing and colour evaluation are relative to the active cell. ExitContext in
				// finally keeps the engine's context balanced even when an exception is
				// thrown out of the block.
				context.EnterContext(sheet, row0, col0);
				try
				{
					TargetCell = new CellReference(cell.Row, cell.Column);
					var hasFormula = cell.HasFormula;
					var refA1 = (spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);
					var bef = refA1 ? cell.Formula : cell.FormulaR1C1;
					// HasFormula is nullable and is used only when true; the text is read and
					// parsed in A1 or R1C1 to match the sheet's reference style.
					if (hasFormula.HasValue && hasFormula.Value && !string.IsNullOrEmpty(bef))
					{
						var expr = sheet.ParseFormula(bef, row0, col0, refA1);

						int count;
						// Each node is one argument; no nodes, or more than MaxSupportedArguments
						// + 1, sets count to 0 and leaves every control at its default.
						if ((expr == null) || ((count = expr.NodeCount) == 0) || (count - 1 > GrapeCity.CalcEngine.Function.MaxSupportedArguments))
							count = 0;

						if (count >= 1)
						{
							// Parameter
							for (int i = 0; i < count && i < PARAMETER_COUNT; ++i)
							{
								var node = expr.GetNode(i);
								// Each argument is turned back into text relative to the target
								// cell and kept as the value GetParameter returns when unmodified.
								m_argsString[i] = sheet.UnparseFormula(node, cell.Row, cell.Column, refA1);

								switch (i)
								{
									case 0:
										((ModelessTextBox)_argControls[i]).Text = m_argsString[i];
										break;

									case 5:
										// Positions 5 to 7 are evaluated in the entered context; a
										// result with no defined colour leaves the default.
										var n1 = ColorConvert(workbook, cell, node, context);
										if (!n1.IsNoDefinedColor())
										{ this.qclPositiveColor.Color = n1; }
										break;

									case 6:
										var n2 = ColorConvert(workbook, cell, node, context);
										if (!n2.IsNoDefinedColor())
										{ this.qclNegativeColor.Color = n2; }
										break;

									case 7:
										var n3 = ColorConvert(workbook, cell, node, context);
										if (!n3.IsNoDefinedColor())
										{ this.qclLineColor.Color = n3; }
										break;

									default:
										_argControls[i].Text = m_argsString[i];
										break;
								}
							}
						}
					}
				}
				finally
				{
					context.ExitContext();
				}
			}

			// Set after parsing, then events attached, so loading an existing formula goes through
			// no change handlers.
			MaxArgs = PARAMETER_COUNT;
			SetControlEvents();
		}
	}
}
