/*
 * Designer panel that edits a hatch fill: a preview picture box sits above three editors for the
 * pattern style and two colors. All three editors are bound by property name to one shared
 * HatchWrapper. SetExpression loads an existing Hatch call into that wrapper, and each editor
 * change repaints the preview. GetExpression writes the wrapper back out as
 * "=Hatch(style,color1,color2)".
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class HatchPanel : DataVisualizerBasePanel
	{
		private PictureBox _pbHatch;
		private TypedValueEditor _hatchStyle;
		private TypedValueEditor _color1;
		private TypedValueEditor _color2;

		/// <summary>
		/// Single instance shared by the three editors and the preview; SetExpression writes into
		/// it and GetExpression reads from it.
		/// </summary>
		private HatchWrapper _hatchWrapper;

		public HatchPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator) : base(provider, expressionEvaluator)
		{
			InitializeComponent();
		}

		public override string GetExpression()
		{
			// The style is written by its enum name, so Cross becomes "Cross" before
			// ConvertToExpression.
			return string.Format(CultureInfo.InvariantCulture, "=Hatch({0},{1},{2})",
				ConvertToExpression(_hatchWrapper.HatchStyle.ToString()),
				ConvertToExpression((string) _hatchWrapper.Color1),
				ConvertToExpression((string) _hatchWrapper.Color2));
		}

		public override void SetExpression(ExpressionInfo[] arguments, string functionName = null)
		{
			// Same object as _hatchWrapper, because HatchWrapper is a class, so the style set
			// through it is what the check below reads.
			var tempHatchWrapper = _hatchWrapper;
			// Constant arguments are evaluated first so the editor converts a value, not an
			// expression. A result that isn't a HatchStyle gives null and falls back to Cross.
			var style = _hatchStyle.ConvertFromSafely(arguments[0].IsConstant ? arguments[0].EvalConst() : arguments[0], out _) as HatchStyle?;
			tempHatchWrapper.HatchStyle = style ?? HatchStyle.Cross;
			// Check enum in set
			if (!Enum.IsDefined(typeof(HatchStyle), _hatchWrapper.HatchStyle))
			{
				// A number outside the enum, such as one taken from an integer constant, is reset
				// so the preview brush gets a defined style.
				_hatchWrapper.HatchStyle = HatchStyle.Cross;
			}
			_hatchWrapper.Color1 = _color1.ConvertFromSafely(arguments[1].IsConstant ? arguments[1].EvalConst() : arguments[1], out _) as ExpressionInfo;
			_hatchWrapper.Color2 = _color2.ConvertFromSafely(arguments[2].IsConstant ? arguments[2].EvalConst() : arguments[2], out _) as ExpressionInfo;

			// The editors are refreshed only after all three wrapper values are set, and the
			// preview is repainted last.
			_hatchStyle.UpdateValue();
			_color1.UpdateValue();
			_color2.UpdateValue();
			_pbHatch.Invalidate();
		}

		private void DrawHatch(Graphics g)
		{
			// White and Black are passed for the two colors, the same values as the wrapper's
			// defaults.
			g.FillRectangle(new HatchBrush(_hatchWrapper.HatchStyle, ExpressionToColor(_hatchWrapper.Color1, Color.White), ExpressionToColor(_hatchWrapper.Color2, Color.Black)), _pbHatch.ClientRectangle);
			// The border is drawn after the fill so that it stays on top.
			ControlPaint.DrawBorder(g, _pbHatch.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
		}

		private void pbColorScale_Paint(object sender, PaintEventArgs e)
		{
			DrawHatch(e.Graphics);
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			_pbHatch.Invalidate();
		}

		/// <summary>
		/// The wrapper is created before the editors because each editor binds to it by property
		/// name.
		/// </summary>
		private void InitializeComponent()
		{
			AutoSize = true;
			Dock = DockStyle.Fill;
			_hatchWrapper = new HatchWrapper();
			_hatchStyle = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormHatchStyleLabel, _hatchWrapper, "HatchStyle");
			_color1 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormHatchColor1Label, _hatchWrapper, "Color1");
			_color2 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormHatchColor2Label, _hatchWrapper, "Color2");
			_pbHatch = new PictureBox();
			SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pbHatch)).BeginInit();
			// 
			// panel controls
			// 
			Controls.Add(_pbHatch, 0, 0);
			Controls.Add(_hatchStyle, 0, 1);
			Controls.Add(_color1, 0, 2);
			Controls.Add(_color2, 0, 3);
			//
			// _pbHatch
			// 
			_pbHatch.Location = new Point(24, 7);
			_pbHatch.Size = new Size(223, 50);
			_pbHatch.Margin = new Padding(24, 7, 0, 0);
			_pbHatch.Paint += pbColorScale_Paint;
			// 
			// _hatchStyle
			//
			_hatchStyle.Indentions = 0;
			_hatchStyle.Location = new Point(15, 64);
			_hatchStyle.Margin = new Padding(24, 0, 0, 0);
			_hatchStyle.Size = new Size(223, 48);
			_hatchStyle.ValueChanged += ValueChanged;
			//
			// _color1
			// 
			_color1.Indentions = 0;
			_color1.Location = new Point(15, 105);
			_color1.Margin = new Padding(24, 0, 0, 0);
			_color1.Size = new Size(223, 48);
			_color1.ValueChanged += ValueChanged;
			//
			// _color2
			// 
			_color2.Indentions = 0;
			_color2.Location = new Point(15, 146);
			_color2.Margin = new Padding(24, 0, 0, 0);
			_color2.Size = new Size(223, 48);
			_color2.ValueChanged += ValueChanged;
			ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._pbHatch)).EndInit();
		}
	}
}
