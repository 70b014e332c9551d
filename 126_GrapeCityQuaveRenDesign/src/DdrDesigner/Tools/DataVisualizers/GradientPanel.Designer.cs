using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Editors;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
    internal class GradientPanel : DataVisualizerBasePanel
    {
        private PictureBox _pbGradient;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _gradientType;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _color1;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _color2;
        GradientWrapper _gradientWrapper;

        Brush CreateGradientBrush(Rectangle rect, GradientType dt, Color sampleColor1, Color sampleColor2)
        {
            Brush brush = null;
            switch (dt)
            {
                case GradientType.ForwardDiagonal:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
                    ((System.Drawing.Drawing2D.LinearGradientBrush)brush).RotateTransform(180);
                    break;
                case GradientType.BackwardDiagonal:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
                    break;
                case GradientType.Center:
                case GradientType.Border:
                    var radius = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
                    var path = new System.Drawing.Drawing2D.GraphicsPath();
                    var c = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    path.AddEllipse(c.X - radius / 2, c.Y - radius / 2, radius, radius);
                    var pthGrBrush = new System.Drawing.Drawing2D.PathGradientBrush(path)
                    {
                        CenterColor = GradientType.Center == dt ? sampleColor1 : sampleColor2,
                        SurroundColors = new[] { GradientType.Center == dt ? sampleColor2 : sampleColor1 },
                        CenterPoint = c
                    };
                    brush = pthGrBrush;
                    break;
                case GradientType.Horizontal:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                    break;
                case GradientType.Vertical:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, sampleColor1, sampleColor2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    break;
            }
            return brush;
        }

        public GradientPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator)
            : base(provider, expressionEvaluator)
        {
            InitializeComponent();
        }

        public override string GetExpression()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "=Gradient({0},{1},{2})",
                ConvertToExpression(_gradientWrapper.GradientType.ToString()), ConvertToExpression((string)_gradientWrapper.Color1), ConvertToExpression((string)_gradientWrapper.Color2));
        }

        public override void SetExpression(ExpressionInfo[] arguments, string functionName = null)
        {
            _gradientWrapper.GradientType = (_gradientType.ConvertFromSafely((arguments[0].IsConstant ? arguments[0].EvalConst(false) : arguments[0]), out _) as GradientType?).GetValueOrDefault();
            if (!Enum.IsDefined(typeof(GradientType), _gradientWrapper.GradientType))
            {
                _gradientWrapper.GradientType = GradientType.Horizontal;
            }
            _gradientWrapper.Color1 = _color1.ConvertFromSafely((arguments[1].IsConstant ? arguments[1].EvalConst(false) : arguments[1]), out _) as ExpressionInfo;
            _gradientWrapper.Color2 = _color2.ConvertFromSafely((arguments[2].IsConstant ? arguments[2].EvalConst(false) : arguments[2]), out _) as ExpressionInfo;
            _gradientType.UpdateValue();
            _color1.UpdateValue();
            _color2.UpdateValue();
            _pbGradient.Invalidate();
        }

        void DrawGradient(Graphics g)
        {
            g.FillRectangle(CreateGradientBrush(_pbGradient.ClientRectangle, _gradientWrapper.GradientType, ExpressionToColor(_gradientWrapper.Color1, Color.White), ExpressionToColor(_gradientWrapper.Color2, Color.Black)), _pbGradient.ClientRectangle);
            ControlPaint.DrawBorder(g, _pbGradient.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
        }

        private void pbColorScale_Paint(object sender, PaintEventArgs e)
        {
            DrawGradient(e.Graphics);
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            _pbGradient.Invalidate();
        }

        private void InitializeComponent()
        {
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;
            _gradientWrapper = new GradientWrapper();
            this._gradientType = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormGradientTypeLabel, _gradientWrapper, "GradientType");
            this._color1 = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormGradientColor1Label, _gradientWrapper, "Color1");
            this._color2 = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormGradientColor2Label, _gradientWrapper, "Color2");
            this._pbGradient = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pbGradient)).BeginInit();
            this.Controls.Add(this._pbGradient, 0, 0);
            this.Controls.Add(this._gradientType, 0, 1);
            this.Controls.Add(this._color1, 0, 2);
            this.Controls.Add(this._color2, 0, 3);
            // 
            // pbGradient
            // 
            this._pbGradient.Location = new System.Drawing.Point(24, 7);
            this._pbGradient.Size = new System.Drawing.Size(223, 50);
            this._pbGradient.Margin = new System.Windows.Forms.Padding(24, 7, 0, 0);
            this._pbGradient.Paint += new System.Windows.Forms.PaintEventHandler(this.pbColorScale_Paint);
            // 
            // gradientType
            // 
            this._gradientType.Indentions = 0;
            this._gradientType.Location = new System.Drawing.Point(15, 64);
            this._gradientType.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            this._gradientType.Size = new System.Drawing.Size(223, 48);
            this._gradientType.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // color1
            // 
            this._color1.Indentions = 0;
            this._color1.Location = new System.Drawing.Point(15, 105);
            this._color1.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            this._color1.Size = new System.Drawing.Size(223, 48);
            this._color1.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // color2
            // 
            this._color2.Indentions = 0;
            this._color2.Location = new System.Drawing.Point(15, 146);
            this._color2.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            this._color2.Size = new System.Drawing.Size(223, 48);
            this._color2.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pbGradient)).EndInit();
        }
    }

    public class EnumNumericConverter : EnumConverter
    {
        public EnumNumericConverter(Type type) : base(type) { }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            if (result != null && Enum.IsDefined(EnumType, result))
                return result;
            else
                throw new Exception(string.Format(Resources.CommonResources.EnumConverterException, result, EnumType.Name));
        }

    }

    class GradientWrapper
    {
        private GradientType _gradientType;
        private ExpressionInfo _color1;
        private ExpressionInfo _color2;
        internal GradientWrapper()
        {
            _gradientType = GradientType.Vertical;
            _color1 = ExpressionInfo.FromString("White");
            _color2 = ExpressionInfo.FromString("Black");
        }
        [TypeConverter(typeof(EnumNumericConverter))]
        [Editor(typeof(GradientEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public GradientType GradientType { get => _gradientType; set => _gradientType = value; }
        
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Color1 { get => _color1; set => _color1 = value; }

        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Color2 { get => _color2; set => _color2 = value; }
    }
}
