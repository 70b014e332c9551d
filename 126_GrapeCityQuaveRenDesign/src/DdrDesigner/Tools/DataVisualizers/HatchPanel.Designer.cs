using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Editors;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
    internal class HatchPanel : DataVisualizerBasePanel
    {
        private PictureBox _pbHatch;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _hatchStyle;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _color1;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor _color2;
        HatchWrapper _hatchWrapper;
        public HatchPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator)
            : base(provider, expressionEvaluator)
        {
            InitializeComponent();
        }

        public override string GetExpression()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "=Hatch({0},{1},{2})",
                ConvertToExpression(_hatchWrapper.HatchStyle.ToString()), ConvertToExpression((string)_hatchWrapper.Color1), ConvertToExpression((string)_hatchWrapper.Color2));
        }

        public override void SetExpression(ExpressionInfo[] arguments, string functionName = null)
        {
            _hatchWrapper.HatchStyle = (_hatchStyle.ConvertFromSafely((arguments[0].IsConstant ? arguments[0].EvalConst(false) : arguments[0]), out _) as HatchStyle?) ?? HatchStyle.Cross;
            if (!Enum.IsDefined(typeof(HatchStyle), _hatchWrapper.HatchStyle))
            {
                _hatchWrapper.HatchStyle = HatchStyle.Cross;
            }
            _hatchWrapper.Color1 = _color1.ConvertFromSafely((arguments[1].IsConstant ? arguments[1].EvalConst(false) : arguments[1]), out _) as ExpressionInfo;
            _hatchWrapper.Color2 = _color2.ConvertFromSafely((arguments[2].IsConstant ? arguments[2].EvalConst(false) : arguments[2]), out _) as ExpressionInfo;
            _hatchStyle.UpdateValue();
            _color1.UpdateValue();
            _color2.UpdateValue();
            _pbHatch.Invalidate();
        }

        void DrawHatch(Graphics g)
        {
            g.FillRectangle(new System.Drawing.Drawing2D.HatchBrush(_hatchWrapper.HatchStyle, ExpressionToColor(_hatchWrapper.Color1, Color.White), ExpressionToColor(_hatchWrapper.Color2, Color.Black)), _pbHatch.ClientRectangle);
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

        private void InitializeComponent()
        {
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;
            _hatchWrapper = new HatchWrapper();
            this._hatchStyle = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormHatchStyleLabel, _hatchWrapper, "HatchStyle");
            this._color1 = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormHatchColor1Label, _hatchWrapper, "Color1");
            this._color2 = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(_serviceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, Resources.CommonResources.DataVisualizerFormHatchColor2Label, _hatchWrapper, "Color2");
            this._pbHatch = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pbHatch)).BeginInit();
            this.Controls.Add(this._pbHatch, 0, 0);
            this.Controls.Add(this._hatchStyle, 0, 1);
            this.Controls.Add(this._color1, 0, 2);
            this.Controls.Add(this._color2, 0, 3);
            // 
            // hatchStyle
            // 
            this._hatchStyle.Indentions = 0;
            this._hatchStyle.Location = new System.Drawing.Point(15, 64);
            this._hatchStyle.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            this._hatchStyle.Size = new System.Drawing.Size(223, 48);
            this._hatchStyle.ValueChanged += new System.EventHandler(this.ValueChanged);
            //
            //hatch 
            //
            this._pbHatch.Location = new System.Drawing.Point(24, 7);
            this._pbHatch.Size = new System.Drawing.Size(223, 50);
            this._pbHatch.Margin = new System.Windows.Forms.Padding(24, 7, 0, 0);
            this._pbHatch.Paint += new System.Windows.Forms.PaintEventHandler(this.pbColorScale_Paint);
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
            ((System.ComponentModel.ISupportInitialize)(this._pbHatch)).EndInit();
        }
    }

    class HatchWrapper
    {
        private HatchStyle _hatchStyle;
        private ExpressionInfo _color1;
        private ExpressionInfo _color2;
        internal HatchWrapper()
        {
            _hatchStyle = HatchStyle.Cross;
            _color1 = ExpressionInfo.FromString("White");
            _color2 = ExpressionInfo.FromString("Black");
        }
        [TypeConverter(typeof(EnumNumericConverter))]
        [Editor(typeof(PatternEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public HatchStyle HatchStyle { get => _hatchStyle; set => _hatchStyle = value; }

        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Color1 { get => _color1; set => _color1 = value; }

        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Color2 { get => _color2; set => _color2 = value; }
    }
}
