/*
 * Edits a color-scale expression with either two or three color stops, and shows a live gradient
 * preview of it. GetExpression turns seven typed value editors into "=ColorScale2(...)" or
 * "=ColorScale3(...)" text, and the middle-color checkbox picks which form. SetExpression goes the
 * other way: it fills the editors from parsed arguments and sets the checkbox from the argument
 * count. Every editor change and every checkbox change invalidates the picture box, and its Paint
 * handler redraws the preview. All editors are bound to one ColorScaleWrapper, which is seeded
 * with the report item's value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class ColorScalePanel : DataVisualizerBasePanel
	{
		private readonly ReportItem _reportItem;
		private CheckBoxEx chkColorScaleMiddleColor;
		private PictureBox pbColorScale;
		private TypedValueEditor _colorScaleValue;
		private TypedValueEditor _colorScaleMinimum;
		private TypedValueEditor _colorScaleMinimumColor;
		private TypedValueEditor _colorScaleMiddle;
		private TypedValueEditor _colorScaleMiddleColor;
		private TypedValueEditor _colorScaleMaximum;
		private TypedValueEditor _colorScaleMaximumColor;

		internal ColorScalePanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator, ReportItem reportItem)
			: base(provider, expressionEvaluator)
		{
			_reportItem = reportItem;

			InitializeComponent();

			// Queues the first preview paint now that the editors exist.
			pbColorScale.Invalidate();
		}

		public override string GetExpression()
		{
			// Arguments go in this order: value, then the bounds (minimum, middle, maximum), then
			// the colors in the same order. SetExpression reads them back in that order.
			if (chkColorScaleMiddleColor.Checked)
			{
				return string.Format(global::System.Globalization.CultureInfo.InvariantCulture,
									 "=ColorScale3({0},{1},{2},{3},{4},{5},{6})",
									ConvertToExpression((string)_colorScaleValue.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMinimum.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMiddle.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMaximum.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMinimumColor.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMiddleColor.ValueAsExpression),
									ConvertToExpression((string)_colorScaleMaximumColor.ValueAsExpression));
			}

			return string.Format(
				global::System.Globalization.CultureInfo.InvariantCulture,
				"=ColorScale2({0},{1},{2},{3},{4})",
				ConvertToExpression((string)_colorScaleValue.ValueAsExpression),
				ConvertToExpression((string)_colorScaleMinimum.ValueAsExpression),
				ConvertToExpression((string)_colorScaleMaximum.ValueAsExpression),
				ConvertToExpression((string)_colorScaleMinimumColor.ValueAsExpression),
				ConvertToExpression((string)_colorScaleMaximumColor.ValueAsExpression)
				);
		}

		public override void SetExpression(ExpressionInfo[] arguments, string functionName)
		{
			// Seven arguments mean the three-stop form. Otherwise argIndex skips both middle
			// slots, so five arguments map to value, minimum, maximum, minimum color and maximum
			// color.
			bool useDouble = arguments.Length == 7;

			int argIndex = 0;
			string invalidExpressionMessage;

			_colorScaleValue.Value = _colorScaleValue.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);
			_colorScaleMinimum.Value = _colorScaleMinimum.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);

			if (useDouble)
				_colorScaleMiddle.Value = _colorScaleMiddle.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);

			_colorScaleMaximum.Value = _colorScaleMaximum.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);
			_colorScaleMinimumColor.Value = _colorScaleMinimumColor.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);

			if (useDouble)
				_colorScaleMiddleColor.Value = _colorScaleMiddleColor.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);

			_colorScaleMaximumColor.Value = _colorScaleMaximumColor.ConvertFromSafely(arguments[argIndex++], out invalidExpressionMessage);

			// The checkbox is set last, and its CheckedChanged handler also repaints.
			chkColorScaleMiddleColor.Checked = useDouble;

			pbColorScale.Invalidate();
		}

		/// <summary>
		/// Only a TextItem contributes its Value. Any other item type seeds the shared wrapper with
		/// an empty expression.
		/// </summary>
		private ExpressionInfo DetermineReportItemValue()
		{
			if (!(_reportItem is TextItem))
				return ExpressionInfo.FromString(string.Empty);

			return ((TextItem)_reportItem).Value;
		}

		private void DrawColorScaleImage(Graphics g)
		{
			// The middle editors are enabled or disabled on every paint, so they follow the
			// checkbox.
			_colorScaleMiddle.Enabled = chkColorScaleMiddleColor.Checked;
			_colorScaleMiddleColor.Enabled = chkColorScaleMiddleColor.Checked;

			// A string that is not a known color name, such as an expression, gives a color with
			// ARGB 0. The preview then falls back to a fixed gray.
			Color minimumColor = Color.FromName((string)_colorScaleMinimumColor.ValueAsExpression);
			if (minimumColor.IsEmpty || minimumColor.ToArgb() == 0)
				minimumColor = Color.Silver;

			Color middleColor = Color.FromName((string)_colorScaleMiddleColor.ValueAsExpression);
			if (middleColor.IsEmpty || middleColor.ToArgb() == 0)
				middleColor = Color.Gainsboro;

			Color maximumColor = Color.FromName((string)_colorScaleMaximumColor.ValueAsExpression);
			if (maximumColor.IsEmpty || maximumColor.ToArgb() == 0)
				maximumColor = Color.WhiteSmoke;

			Rectangle rectAreaToDraw = pbColorScale.ClientRectangle;

			if (chkColorScaleMiddleColor.Checked)
			{
				// Example with a client width of 200: the left half fills x 0–99, and middle is
				// 99. The right brush spans x 99–199, but the rectangle is then shifted to x 100
				// with width 100, so the halves meet without overlapping.
				rectAreaToDraw.Width /= 2;
				using (LinearGradientBrush lgb = new LinearGradientBrush(rectAreaToDraw, minimumColor, middleColor, LinearGradientMode.Horizontal))
				{
					g.FillRectangle(lgb, rectAreaToDraw);
				}

				int middle = rectAreaToDraw.Right - 1;

				rectAreaToDraw = pbColorScale.ClientRectangle;
				rectAreaToDraw.Width -= middle - rectAreaToDraw.Left;
				rectAreaToDraw.X = middle;

				using (LinearGradientBrush lgb2 = new LinearGradientBrush(rectAreaToDraw, middleColor, maximumColor, LinearGradientMode.Horizontal))
				{
					rectAreaToDraw.Width--;
					rectAreaToDraw.X++;
					g.FillRectangle(lgb2, rectAreaToDraw);
				}
			}
			else
			{
				using (LinearGradientBrush lgb = new LinearGradientBrush(rectAreaToDraw, minimumColor, maximumColor, LinearGradientMode.Horizontal))
				{
					g.FillRectangle(lgb, rectAreaToDraw);
				}
			}

			// The border is drawn last, on top of the gradient.
			ControlPaint.DrawBorder(g, pbColorScale.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
		}

		private void chkColorScaleMiddleColor_CheckedChanged(object sender, EventArgs e)
		{
			pbColorScale.Invalidate();
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			pbColorScale.Invalidate();
		}

		private void pbColorScale_Paint(object sender, PaintEventArgs e)
		{
			DrawColorScaleImage(e.Graphics);
		}

		/// <summary>
		/// The panel lays out as one column: the preview in row 0, then the editors and the
		/// checkbox in rows 1–8. The checkbox starts checked, so a new panel defaults to three
		/// stops.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(DataVisualizerForm));
			this.chkColorScaleMiddleColor = new CheckBoxEx(_serviceProvider);

			var wrapper = new ColorScaleWrapper(DetermineReportItemValue());
			this._colorScaleValue = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleValueLabel, wrapper, "Value");
			this._colorScaleMinimum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMinimumLabel, wrapper, "Minimum");
			this._colorScaleMinimumColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMinimumColorLabel, wrapper, "MinimumColor");
			this._colorScaleMiddle = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMiddleLabel, wrapper, "Middle");
			this._colorScaleMiddleColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMiddleColorLabel, wrapper, "MiddleColor");
			this._colorScaleMaximum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMaximumLabel, wrapper, "Maximum");
			this._colorScaleMaximumColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormColorScaleMaximumColorLabel, wrapper, "MaximumColor");

			this.pbColorScale = new PictureBox();
			this.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.pbColorScale)).BeginInit();

			resources.ApplyResources(this, "tlpColorScale");
			this.Controls.Add(this.pbColorScale, 0, 0);
			this.Name = "tlpColorScale";
			this.Controls.Add(_colorScaleValue, 0, 1);
			this.Controls.Add(_colorScaleMinimum, 0, 2);
			this.Controls.Add(_colorScaleMinimumColor, 0, 3);
			this.Controls.Add(this.chkColorScaleMiddleColor, 0, 4);
			this.Controls.Add(_colorScaleMiddle, 0, 5);
			this.Controls.Add(_colorScaleMiddleColor, 0, 6);
			this.Controls.Add(_colorScaleMaximum, 0, 7);
			this.Controls.Add(_colorScaleMaximumColor, 0, 8);

			//
			// pbColorScale
			//
			resources.ApplyResources(this.pbColorScale, "pbColorScale");
			this.pbColorScale.Name = "_pbColorScale";
			this.pbColorScale.TabStop = false;
			this.pbColorScale.Paint += new PaintEventHandler(this.pbColorScale_Paint);
			//
			// chkColorScaleMiddleColor
			//
			this.chkColorScaleMiddleColor.Checked = true;
			this.chkColorScaleMiddleColor.CheckState = CheckState.Checked;
			resources.ApplyResources(this.chkColorScaleMiddleColor, "chkColorScaleMiddleColor");
			this.chkColorScaleMiddleColor.Indentions = 0;
			this.chkColorScaleMiddleColor.Name = "_chkColorScaleMiddleColor";
			this.chkColorScaleMiddleColor.Text = CommonResources.DataVisualizerFormUseMiddleColorLabel;
			this.chkColorScaleMiddleColor.UseVisualStyleBackColor = true;
			this.chkColorScaleMiddleColor.CheckedChanged += new System.EventHandler(this.chkColorScaleMiddleColor_CheckedChanged);
			//
			// _colorScaleValue
			//			
			this._colorScaleValue.Indentions = 0;
			resources.ApplyResources(this._colorScaleValue, "_colorScaleValue");
			this._colorScaleValue.Name = "_colorScaleValue";
			this._colorScaleValue.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMinimum
			//
			this._colorScaleMinimum.Indentions = 0;
			resources.ApplyResources(this._colorScaleMinimum, "_colorScaleMinimum");
			this._colorScaleMinimum.Name = "_colorScaleMinimum";
			this._colorScaleMinimum.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMinimumColor
			//
			this._colorScaleMinimumColor.Indentions = 0;
			resources.ApplyResources(this._colorScaleMinimumColor, "_colorScaleMinimumColor");
			this._colorScaleMinimumColor.Name = "_colorScaleMinimumColor";
			this._colorScaleMinimumColor.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMiddle
			//
			this._colorScaleMiddle.Indentions = 0;
			resources.ApplyResources(this._colorScaleMiddle, "_colorScaleMiddle");
			this._colorScaleMiddle.Name = "_colorScaleMiddle";
			this._colorScaleMiddle.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMiddleColor
			//
			this._colorScaleMiddleColor.Indentions = 0;
			resources.ApplyResources(this._colorScaleMiddleColor, "_colorScaleMiddleColor");
			this._colorScaleMiddleColor.Name = "_colorScaleMiddleColor";
			this._colorScaleMiddleColor.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMaximum
			//
			this._colorScaleMaximum.Indentions = 0;
			resources.ApplyResources(this._colorScaleMaximum, "_colorScaleMaximum");
			this._colorScaleMaximum.Name = "_colorScaleMaximum";
			this._colorScaleMaximum.ValueChanged += new System.EventHandler(this.ValueChanged);
			//
			// _colorScaleMaximumColor
			//
			this._colorScaleMaximumColor.Indentions = 0;
			resources.ApplyResources(this._colorScaleMaximumColor, "_colorScaleMaximumColor");
			this._colorScaleMaximumColor.Name = "_colorScaleMaximumColor";
			this._colorScaleMaximumColor.ValueChanged += new System.EventHandler(this.ValueChanged);
			
			this.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)(this.pbColorScale)).EndInit();
		}
	}
}
