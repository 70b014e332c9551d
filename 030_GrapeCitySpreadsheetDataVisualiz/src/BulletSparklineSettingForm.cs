/*
 * Edits the BULLETSPARKLINE formula of the active cell through a dialog with one control per
 * leading argument. On load, the cell's existing formula is parsed into up to seventeen argument
 * texts, which fill the text boxes, color picker and Vertical check box. Each control's Tag is a
 * bit position in ModifyFlags, set whenever that control changes. When the formula is rebuilt,
 * GetParameter returns the control's value for edited arguments and the original argument text for
 * the rest.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;

using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace GrapeCity.Spreadsheet.DataVisualization
{
	using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class BulletSparklineSettingForm : InputFormulaForm
	{
		Workbook activeWorkbook;
		/// <summary>
		/// Unparsed text of each existing formula argument, indexed by argument position, used by
		/// GetParameter for arguments the user has not edited.
		/// </summary>
		string[] args;

		protected override string FunctionName
		{
			get { return "BULLETSPARKLINE"; }
		}

		public BulletSparklineSettingForm()
		{
			InitializeComponent();
		}

		public BulletSparklineSettingForm( RalraNo spread ) : base( spread )
		{
			InitializeComponent();
			this.activeWorkbook = (Workbook)spread.AsWorkbook();
		}

		private void BulletSparklineSettingForm_Load( object sender, EventArgs e )
		{
			this.ApplyResources();

            // Controls are filled here before HookControlEvent attaches handlers, so loading the
            // existing formula does not mark any argument as modified.
            UpdateRange();

            SetIsFormulaSparklineCheckBox( false, false, true );

			HookControlEvent();
			SetControlTag();
			measureTextBox.Focus();
		}

		private void UpdateRange()
		{
			Worksheet sheet = activeWorkbook.ActiveSheet;
			cboColor1.AttachWorkbook( activeWorkbook );

			GrapeCity.CalcEngine.IEvaluationContext c = sheet.WorkbookSet.CalculationEngine.EvaluationContext;
			IRange activeRange = sheet.ActiveCell;
			if ( activeRange == null ) return;
			int row, col;
			sheet.View.GetActiveCell( out row, out col );
			// Evaluation runs in the active cell's context so the color and logical arguments
			// resolve relative references; the finally block always exits it, even on an early
			// return.
			c.EnterContext( sheet, row, col );
			try
			{
				TargetCell = new CellReference( activeRange.Row, activeRange.Column );

				bool? hasFormula = activeRange.HasFormula;
				// Parsing and unparsing use the sheet's own reference style, so argument texts
				// appear as A1 or R1C1 to match what the user sees.
				bool isRef1Style = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
				string formula = isRef1Style ? activeRange.Formula : activeRange.FormulaR1C1;

				MaxArgs = 17;
				// A fresh array means a cell without a formula leaves every slot null, and
				// GetParameter then reports those arguments as absent.
				args = new string[17];
				if ( hasFormula.HasValue && hasFormula.Value && string.IsNullOrEmpty( formula ) == false )
				{
					var expr = sheet.ParseFormula( formula, row, col, isRef1Style );
					if ( expr == null || expr.NodeCount == 0 ) return;

					int count = expr.NodeCount;
					for ( int i = count - 1; i >= 0; i-- )
					{
						try
						{
							GrapeCity.CalcEngine.Expression node = expr.GetNode( i );
							// Node index i is treated as argument position i, so the switch maps
							// positions 0 to 6 onto the text boxes.
							switch ( i )
							{
								case 0:
                                    args[i] = measureTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 1:
                                    args[i] = this.targetTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 2:
                                    args[i] = this.maxiTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 3:
                                    args[i] = this.goodTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 4:
                                    args[i] = this.badTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 5:
                                    args[i] = this.forecastTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 6:
                                    args[i] = tickUnitTextBox.Text = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 7:
                                    // The picker shows the evaluated color, while args keeps the
                                    // argument's formula text for the unedited case.
                                    cboColor1.Color = ColorConvert( activeWorkbook, activeRange, node, c );
                                    args[i] = sheet.UnparseFormula( node, row, col, isRef1Style );
									break;
								case 8:
                                    args[i] = sheet.UnparseFormula( node, row, col, isRef1Style );
                                    GrapeCity.CalcEngine.IValue value;
                                    // The argument is evaluated to a logical value with false as
                                    // the fallback, so a non-logical result leaves the box
                                    // unchecked.
                                    sheet.Evaluate( row, col, node, out value, true );
									this.cbVertical.Checked = value.GetLogical( c, false );
									break;
								default:
                                    args[i] = sheet.UnparseFormula( node, row, col, isRef1Style );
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
				c.ExitContext();
			}
		}

		private void HookControlEvent()
		{
			measureTextBox.TextChanged += OnFormula_TextChanged;
			targetTextBox.TextChanged += OnFormula_TextChanged;
			maxiTextBox.TextChanged += OnFormula_TextChanged;
			goodTextBox.TextChanged += OnFormula_TextChanged;
			badTextBox.TextChanged += OnFormula_TextChanged;
			forecastTextBox.TextChanged += OnFormula_TextChanged;
			tickUnitTextBox.TextChanged += OnFormula_TextChanged;
			cbVertical.CheckedChanged += OnFormula_TextChanged;
			cboColor1.ColorChanged += OnFormula_TextChanged;
		}

		private void SetControlTag()
		{
			measureTextBox.Tag = 0;
			targetTextBox.Tag = 1;
			maxiTextBox.Tag = 2;
			goodTextBox.Tag = 3;
			badTextBox.Tag = 4;
			forecastTextBox.Tag = 5;
			tickUnitTextBox.Tag = 6;
			// Tags must equal the argument positions used in GetParameter: the color picker is
			// argument 7 and the check box is argument 8, the reverse of their screen order.
			cbVertical.Tag = 8;
			cboColor1.Tag = 7;
		}

		private void OnFormula_TextChanged( object sender, EventArgs e )
		{
			int tag = (int)( (Control)sender ).Tag;
			// For example, typing in targetTextBox (tag 1) ORs in 1 << 1 = 2, and toggling
			// cbVertical (tag 8) ORs in 256.
			this.ModifyFlags |= ( 1 << tag );
		}

		protected override bool GetParameter( int index, out string param )
		{
			param = string.Empty;
			// Only tags 0 to 8 ever set bits, so indexes 9 to 16 always come from args.
			if ( ( this.ModifyFlags & ( 1 << index ) ) != 0 )
			{
				switch ( index )
				{
					case 0:
						param = this.measureTextBox.Text;
						break;
					case 1:
						param = this.targetTextBox.Text;
						break;
					case 2:
						param = this.maxiTextBox.Text;
						break;
					case 3:
						param = this.goodTextBox.Text;
						break;
					case 4:
						param = this.badTextBox.Text;
						break;
					case 5:
						param = this.forecastTextBox.Text;
						break;
					case 6:
						param = this.tickUnitTextBox.Text;
						break;
					case 7:
						param = ColorConvertBack( activeWorkbook, cboColor1.Color );
						break;
					case 8:
						// The check box becomes a literal logical value rather than a cell
						// reference.
						param = cbVertical.Checked ? "TRUE" : "FALSE";
						break;
				}
			}
			else
				param = args[index];
			// An empty result, such as a cleared text box or an argument absent from the original
			// formula, reports the parameter as missing.
			return string.IsNullOrEmpty( param ) == false;
		}

		private void ApplyResources()
		{
			// Localized strings replace the designer's English texts; this runs first in the Load
			// handler.
			MultilingualResourcesManager manager = new MultilingualResourcesManager( typeof( BulletSparklineSettingForm ) );
			this.lblBad.Text = manager.GetString( "txtBad" );
			this.Text = manager.GetString( "txtBulletSparkline" );
			this.lblColorScheme.Text = manager.GetString( "txtColorScheme" );
			this.lblForecast.Text = manager.GetString( "txtForecast" );
			this.lblGood.Text = manager.GetString( "txtGood" );
			this.lblMaxi.Text = manager.GetString( "txtMaxi" );
			this.lblMeasure.Text = manager.GetString( "txtMeasure" );
			this.lblTarget.Text = manager.GetString( "txtTarget" );
			this.lblTickUnit.Text = manager.GetString( "txtTickunit" );
			this.cbVertical.Text = manager.GetString( "txtVertical" );
		}
	}
}
