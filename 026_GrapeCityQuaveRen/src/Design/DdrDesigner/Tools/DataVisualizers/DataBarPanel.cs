/*
 * Edits the arguments of a DataBar expression and previews the bar. Editors for value, minimum,
 * maximum, zero, color and negative color all share one DataBarWrapper, and a check box decides
 * whether the negative color is used. SetExpression fills the editors from parsed arguments, and
 * GetExpression rebuilds the call from their text. Every edit reruns UpdateDataBarImage, which
 * evaluates a DataBar call with literal numbers and shows the resulting image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class DataBarPanel : DataVisualizerBasePanel
	{
		private CheckBoxEx chkDataBarAlternateColor;
		private TypedValueEditor _dataBarValue;
		private TypedValueEditor _dataBarMinimum;
		private TypedValueEditor _dataBarMaximum;
		private TypedValueEditor _dataBarZero;
		private TypedValueEditor _dataBarColor;
		private TypedValueEditor _dataBarNegativeColor;
		private PictureBox pbDataBar;

		public DataBarPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator)
			: base(provider, expressionEvaluator)
		{
			InitializeComponent();
			UpdateDataBarImage();
		}

		public override string GetExpression()
		{
			// The negative color becomes a sixth argument only while the check box is on.
			// ConvertToExpression strips a leading "=" and quotes text that is not a typed
			// expression.
			if (chkDataBarAlternateColor.Checked)
			{
				return string.Format(CultureInfo.InvariantCulture, "=DataBar({0},{1},{2},{3},{4},{5})",
					ConvertToExpression((string)_dataBarValue.ValueAsExpression),
					ConvertToExpression((string)_dataBarMinimum.ValueAsExpression),
					ConvertToExpression((string)_dataBarMaximum.ValueAsExpression),
					ConvertToExpression((string)_dataBarZero.ValueAsExpression),
					ConvertToExpression((string)_dataBarColor.ValueAsExpression),
					ConvertToExpression((string)_dataBarNegativeColor.ValueAsExpression)
					);
			}
			return string.Format(CultureInfo.InvariantCulture, "=DataBar({0},{1},{2},{3},{4})",
				ConvertToExpression((string)_dataBarValue.ValueAsExpression),
				ConvertToExpression((string)_dataBarMinimum.ValueAsExpression),
				ConvertToExpression((string)_dataBarMaximum.ValueAsExpression),
				ConvertToExpression((string)_dataBarZero.ValueAsExpression),
				ConvertToExpression((string)_dataBarColor.ValueAsExpression)
				);
		}

		public override void SetExpression(ExpressionInfo[] arguments, string functionName)
		{
			string message;
			// At least five arguments are required. Constant colors are evaluated before
			// conversion, and the message from each conversion is not read.
			_dataBarValue.Value = _dataBarValue.ConvertFromSafely(arguments[0], out message);
			_dataBarMinimum.Value = _dataBarMinimum.ConvertFromSafely(arguments[1], out message);
			_dataBarMaximum.Value = _dataBarMaximum.ConvertFromSafely(arguments[2], out message);
			_dataBarZero.Value = _dataBarZero.ConvertFromSafely(arguments[3], out message);
			_dataBarColor.Value = _dataBarColor.ConvertFromSafely(
				arguments[4].IsConstant ? arguments[4].EvalConst() : arguments[4],
				out message);
			// The negative color is taken from index 7 when there are eight arguments, or from
			// index 5 when there are six. Any other count unchecks the box and leaves that editor
			// as it was.
			if (arguments.Length == 8)
			{
				chkDataBarAlternateColor.Checked = true;
				_dataBarNegativeColor.Value =
					_dataBarNegativeColor.ConvertFromSafely(
						arguments[7].IsConstant ? arguments[7].EvalConst() : arguments[7],
						out message);
			}
			else if (arguments.Length == 6)
			{
				chkDataBarAlternateColor.Checked = true;
				_dataBarNegativeColor.Value =
					_dataBarNegativeColor.ConvertFromSafely(
						arguments[5].IsConstant ? arguments[5].EvalConst() : arguments[5],
						out message);
			}
			else
			{
				chkDataBarAlternateColor.Checked = false;
			}
			UpdateDataBarImage();
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			UpdateDataBarImage();
		}

		private void chkDataBarAlternateColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateDataBarImage();
		}

		private void UpdateDataBarImage()
		{
			_dataBarNegativeColor.Enabled = chkDataBarAlternateColor.Checked;
			float value;
			// Text that does not parse as a number falls back: the minimum to 0 and the maximum to
			// minimum + 100. So a minimum of 20 with an empty maximum gives a range of 20 to 120.
			if (!float.TryParse((string)_dataBarMinimum.ValueAsExpression, out var minimum))
			{
				minimum = 0.0f;
			}
			float maximum;
			if (!float.TryParse((string)_dataBarMaximum.ValueAsExpression, out maximum))
			{
				maximum = minimum + 100f;
			}
			// Reversed bounds are swapped, so a minimum of 50 and a maximum of 10 become 10 and
			// 50.
			if (minimum > maximum)
			{
				float swap = maximum;
				maximum = minimum;
				minimum = swap;
			}
			if (!float.TryParse((string)_dataBarValue.ValueAsExpression, out value))
			{
				value = (maximum - minimum) * 0.5f + minimum;
			}
			// A value outside the range is replaced by the midpoint rather than clamped: with a
			// range of 10 to 50, a value of 70 shows as 30.
			if (value < (double)minimum || value > (double)maximum)
			{
				value = (maximum - minimum) * 0.5f + minimum;
			}
			if (!float.TryParse((string)_dataBarZero.ValueAsExpression, out var axis))
			{
				axis = 0.0f;
			}
			string exprString;
			// Sizes are given in inches at 96 pixels per inch, so a picture box 192 pixels wide
			// gives "2in".
			if (chkDataBarAlternateColor.Checked)
			{
				exprString = string.Format(CultureInfo.InvariantCulture, "=DataBar(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}in\",\"{6}in\",\"{7}\")", value, minimum, maximum, axis, _dataBarColor.ValueAsExpression, pbDataBar.Width / 96f, pbDataBar.Height / 96f, _dataBarNegativeColor.ValueAsExpression);
			}
			else
			{
				exprString = string.Format(CultureInfo.InvariantCulture, "=DataBar(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}in\",\"{6}in\")", value, minimum, maximum, axis, _dataBarColor.ValueAsExpression, pbDataBar.Width / 96f, pbDataBar.Height / 96f);
			}
			object result = _expressionEvaluator.Evaluate(ExpressionInfo.FromString(exprString));
			// A DataVisualizerInfo result is rendered at the box size, any other non-null result
			// is read as image bytes, and a null result keeps the old image.
			if (result is DataVisualizerInfo)
			{
				pbDataBar.Image = System.Drawing.Image.FromStream(((DataVisualizerInfo)result).GetImage(pbDataBar.Width, pbDataBar.Height, 96f, 96f).Stream);
			}
			else if (result != null)
			{
				pbDataBar.Image = System.Drawing.Image.FromStream(new MemoryStream((byte[])result));
			}
		}

		/// <summary>
		/// Rows run picture, value, minimum, zero, maximum, color, check box, negative color. Every
		/// editor's ValueChanged and the check box's CheckedChanged redraw the preview.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(DataVisualizerForm));
			chkDataBarAlternateColor = new CheckBoxEx(_serviceProvider);
			var dataBarWrapper = new DataBarWrapper();
			_dataBarValue = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarValueLabel, dataBarWrapper, "Value");
			_dataBarMinimum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarMinimumLabel, dataBarWrapper, "Minimum");
			_dataBarMaximum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarMaximumLabel, dataBarWrapper, "Maximum");
			_dataBarZero = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarZeroValueLabel, dataBarWrapper, "Zero");
			_dataBarColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarColorLabel, dataBarWrapper, "Color");
			_dataBarNegativeColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormDataBarAlternateColorLabel, dataBarWrapper, "NegativeColor");
			pbDataBar = new PictureBox();
			SuspendLayout();
			((ISupportInitialize)(pbDataBar)).BeginInit();
			resources.ApplyResources(this, "tlpDataBar");
			Controls.Add(pbDataBar, 0, 0);
			Name = "tlpDataBar";
			Controls.Add(_dataBarValue, 0, 1);
			Controls.Add(_dataBarMinimum, 0, 2);
			Controls.Add(_dataBarZero, 0, 3);
			Controls.Add(_dataBarMaximum, 0, 4);
			Controls.Add(_dataBarColor, 0, 5);
			Controls.Add(chkDataBarAlternateColor, 0, 6);
			Controls.Add(_dataBarNegativeColor, 0, 7);

			pbDataBar.BackColor = Color.White;
			pbDataBar.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(pbDataBar, "pbDataBar");
			pbDataBar.Name = "_pbDataBar";
			pbDataBar.TabStop = false;

			resources.ApplyResources(chkDataBarAlternateColor, "chkDataBarAlternateColor");
			chkDataBarAlternateColor.Indentions = 0;
			chkDataBarAlternateColor.Name = "_chkDataBarAlternateColor";
			chkDataBarAlternateColor.Text = CommonResources.DataVisualizerFormUseAlternateColorLabel;
			chkDataBarAlternateColor.UseVisualStyleBackColor = true;
			chkDataBarAlternateColor.CheckedChanged += chkDataBarAlternateColor_CheckedChanged;

			_dataBarValue.Indentions = 0;
			resources.ApplyResources(_dataBarValue, "_dataBarValue");
			_dataBarValue.Name = "_dataBarValue";
			_dataBarValue.ValueChanged += ValueChanged;

			_dataBarMinimum.Indentions = 0;
			resources.ApplyResources(_dataBarMinimum, "_dataBarMinimum");
			_dataBarMinimum.Name = "_dataBarMinimum";
			_dataBarMinimum.ValueChanged += ValueChanged;

			_dataBarMaximum.Indentions = 0;
			resources.ApplyResources(_dataBarMaximum, "_dataBarMaximum");
			_dataBarMaximum.Name = "_dataBarMaximum";
			_dataBarMaximum.ValueChanged += ValueChanged;

			_dataBarZero.Indentions = 0;
			resources.ApplyResources(_dataBarZero, "_dataBarZero");
			_dataBarZero.Name = "_dataBarZero";
			_dataBarZero.ValueChanged += ValueChanged;

			_dataBarColor.Indentions = 0;
			resources.ApplyResources(_dataBarColor, "_dataBarColor");
			_dataBarColor.Name = "_dataBarColor";
			_dataBarColor.ValueChanged += ValueChanged;

			_dataBarNegativeColor.Indentions = 0;
			resources.ApplyResources(_dataBarNegativeColor, "_dataBarNegativeColor");
			_dataBarNegativeColor.Name = "_dataBarNegativeColor";
			_dataBarNegativeColor.ValueChanged += ValueChanged;

			ResumeLayout(false);
			((ISupportInitialize)(pbDataBar)).EndInit();
		}
	}
}
