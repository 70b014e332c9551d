/*
 * Edits the three arguments of a Gradient expression (type, first color, second color) and paints
 * a preview of it. The editors are bound to a GradientWrapper that holds the current values.
 * SetExpression writes that wrapper from parsed arguments, and GetExpression rebuilds the call
 * from it. Any editor change invalidates the picture box, so its Paint handler redraws the
 * gradient from the wrapper.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using static GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class GradientPanel : DataVisualizerBasePanel
	{
		private PictureBox _pbGradient;
		private TypedValueEditor _gradientType;
		private TypedValueEditor _color1;
		private TypedValueEditor _color2;
		private GradientWrapper _gradientWrapper;
		
		/// <summary>
		/// Maps a gradient type to a GDI+ brush over rect; a type not listed below yields null.
		/// </summary>
		Brush CreateGradientBrush(Rectangle rect, GradientType dt, Color sampleColor1, Color sampleColor2)
		{
			Brush b = null;

			switch (dt)
			{
				// DiagonalUp uses the backward diagonal mode turned 180 degrees, which reverses
				// the direction the two colors run.
				case GradientType.DiagonalUp:
					b = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
					((System.Drawing.Drawing2D.LinearGradientBrush)b).RotateTransform(180);
					break;
				case GradientType.DiagonalDown:
					b = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
					break;
				case GradientType.FromCenter:
				case GradientType.FromCorner:
					// The circle's diameter equals the rectangle's diagonal, so it just reaches
					// the corners; a 223 by 50 box gives about 228.5. FromCenter puts color1 in
					// the middle and color2 at the rim, and FromCorner swaps them.
					var radius = (float)Math.Sqrt((rect.Width * rect.Width) + (rect.Height * rect.Height));
					var path = new System.Drawing.Drawing2D.GraphicsPath();

					var center = new PointF(rect.Left + (rect.Width / 2), rect.Top + (rect.Height / 2));
					path.AddEllipse(center.X - radius / 2, center.Y - radius / 2, radius, radius);
					var brush = new System.Drawing.Drawing2D.PathGradientBrush(path);
					brush.CenterPoint = center;
					brush.CenterColor = ((GradientType.FromCenter == dt) ? sampleColor1 : sampleColor2);
					brush.SurroundColors = new[] { ((GradientType.FromCenter == dt) ? sampleColor2 : sampleColor1) };

					b = brush;

					break;
				case GradientType.Horizontal:
					b = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
					break;
				case GradientType.Vertical:
					b = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
					break;
			}
			return b;
		}

		public GradientPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator)
			: base(provider, expressionEvaluator)
		{
			InitializeComponent();
		}

		public override string GetExpression()
		{
			return string.Format(CultureInfo.InvariantCulture, "=Gradient({0},{1},{2})",
				ConvertToExpression(_gradientWrapper.GradientType.ToString()),
				ConvertToExpression((string)_gradientWrapper.Color1),
				ConvertToExpression((string)_gradientWrapper.Color2));
		}

		public override void SetExpression(ExpressionInfo[] arguments, string functionName = null)
		{
			string message;
			// A converted type that is not a GradientType becomes the enum default, and any
			// undefined value is then replaced by Horizontal.
			_gradientWrapper.GradientType =
				(_gradientType.ConvertFromSafely(arguments[0].IsConstant ? arguments[0].EvalConst() : arguments[0], out message) as GradientType?).GetValueOrDefault();

			if (!Enum.IsDefined(typeof(GradientType), _gradientWrapper.GradientType))
			{
				_gradientWrapper.GradientType = GradientType.Horizontal;
			}

			// Constant arguments are evaluated first, and a result that is not an ExpressionInfo
			// stores null.
			_gradientWrapper.Color1 = _color1.ConvertFromSafely(arguments[1].IsConstant ? arguments[1].EvalConst() : arguments[1], out message)
					as ExpressionInfo;
			_gradientWrapper.Color2 = _color2.ConvertFromSafely(arguments[2].IsConstant ? arguments[2].EvalConst() : arguments[2], out message)
					as ExpressionInfo;

			// The wrapper was written directly, not through the editors' Value, so each editor's
			// UpdateValue is called before the preview repaints.
			_gradientType.UpdateValue();
			_color1.UpdateValue();
			_color2.UpdateValue();
			_pbGradient.Invalidate();
		}

		private void DrawGradient(Graphics g)
		{
			// Colors that cannot be evaluated fall back to White and Black. The brush is rebuilt
			// from the current client rectangle at every paint.
			g.FillRectangle(CreateGradientBrush(_pbGradient.ClientRectangle, _gradientWrapper.GradientType,
				ExpressionToColor(_gradientWrapper.Color1, Color.White),
				ExpressionToColor(_gradientWrapper.Color2, Color.Black)),
				_pbGradient.ClientRectangle);
			ControlPaint.DrawBorder(g, _pbGradient.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
		}
		private void pbColorScale_Paint(object sender, PaintEventArgs e)
		{
			DrawGradient(e.Graphics);
		}

		/// <summary>
		/// This only invalidates, because the preview is drawn in the Paint handler, not stored as
		/// an image.
		/// </summary>
		private void ValueChanged(object sender, EventArgs e)
		{
			_pbGradient.Invalidate();
		}

		/// <summary>
		/// Uses fixed locations and sizes with a 24-pixel left margin, with the preview on row 0
		/// and the editors below it.
		/// </summary>
		private void InitializeComponent()
		{
			AutoSize = true;
			Dock = DockStyle.Fill;
			_gradientWrapper = new GradientWrapper();
			_gradientType = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormGradientTypeLabel, _gradientWrapper, "GradientType");
			_color1 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormGradientColor1Label, _gradientWrapper, "Color1");
			_color2 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormGradientColor2Label, _gradientWrapper, "Color2");
			_pbGradient = new PictureBox();
			SuspendLayout();
			((ISupportInitialize)(_pbGradient)).BeginInit();
			Controls.Add(_pbGradient, 0, 0);
			Controls.Add(_gradientType, 0, 1);
			Controls.Add(_color1, 0, 2);
			Controls.Add(_color2, 0, 3);

			_pbGradient.Location = new Point(24, 7);
			_pbGradient.Size = new Size(223, 50);
			_pbGradient.Margin = new Padding(24, 7, 0, 0);
			_pbGradient.Paint += pbColorScale_Paint;
			
			_gradientType.Indentions = 0;
			_gradientType.Location = new Point(15, 64);
			_gradientType.Margin = new Padding(24, 0, 0, 0);
			_gradientType.Size = new Size(223, 48);
			_gradientType.ValueChanged += ValueChanged;

			_color1.Indentions = 0;
			_color1.Location = new Point(15, 105);
			_color1.Margin = new Padding(24, 0, 0, 0);
			_color1.Size = new Size(223, 48);
			_color1.ValueChanged += ValueChanged;

			_color2.Indentions = 0;
			_color2.Location = new Point(15, 146);
			_color2.Margin = new Padding(24, 0, 0, 0);
			_color2.Size = new Size(223, 48);
			_color2.ValueChanged += ValueChanged;

			ResumeLayout(false);
			((ISupportInitialize)(_pbGradient)).EndInit();
		}
	}
}
