/*
 * Holds a shape's glow settings and passes a stored glow model through for saving. Radius and
 * Transparency follow a parent chain: each returns the local field when TryAdd reports its flag or
 * no parent exists, and otherwise the parent's property. Color is created lazily and linked to the
 * parent's color. Apply keeps the model it gets, and Create returns that model or a clone without
 * writing the properties into it.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// 表示一个形状的荧光格式。
    /// </summary>
    internal class GlowEffect : FlagNode<GlowChangeFlags>, IGlowFormat, IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2>
    {
        private readonly IShapeInfo _shapeInfo;
        /// <summary>
        /// Fallback for properties this instance does not answer; null ends the chain.
        /// </summary>
        private readonly GlowEffect _parentFormat;
        private SolidColorFormat _color;
        private double _radius;
        private double _transparency;
        private GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2 _glowEffectModel;
        public GlowEffect(IShapeInfo shapeInfo, GlowEffect parentFormat=null) :base(null)
        {
            this._shapeInfo = shapeInfo;
            this._parentFormat = parentFormat;
        }
        #region 实现IGlowFormat

        /// <summary>
        /// 获取荧光格式的颜色
        /// </summary>
        public IColorFormat Color
        {
            get
            {
                // Created on first read; CreateColor also reads the parent's Color, which creates
                // that one too.
                if (_color == null)
                {
                    _color = CreateColor();
                }
                return _color;
            }
        }
        /// <summary>
        /// 设置或返回荧光半径，单位：磅
        /// </summary>
        public double Radius
        {
            // The || binds tighter than ?:, so the parent is consulted only when TryAdd returns
            // false and a parent exists.
            get => this.TryAdd(GlowChangeFlags.Radius, false) || _parentFormat == null ? _radius : _parentFormat.Radius;
            set
            {
                _radius = value;
                Dirty(GlowChangeFlags.Radius);
            }
        }
        
        /// <summary>
        /// 获取或设置发光效果的透明度:透明度（0.0（不透明）至1.0（透明））
        /// </summary>
        public double Transparency
        {
            get => this.TryAdd(GlowChangeFlags.Transparency, false) || _parentFormat == null ? _transparency : _parentFormat.Transparency;
            set
            {
                _transparency = value;
                Dirty(GlowChangeFlags.Transparency);
            }
        }
        #endregion

        #region IConverter 实现

        public void Apply(GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2 glowEffectModel, WorkbookContext3 context)
        {
            _glowEffectModel = glowEffectModel;
        }

        public GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2 Create(WorkbookContext3 context, bool useCached = true)
        {
            if (_glowEffectModel != null)
            {
                // With useCached the stored instance itself is returned, otherwise a Clone; null
                // when Apply never stored a model.
                return useCached ? _glowEffectModel : _glowEffectModel.Clone();
            }
            else
            {
                return null;
            }
        }

        #endregion

        private SolidColorFormat CreateColor() => new SolidColorFormat(_shapeInfo, _parentFormat != null ? _parentFormat.Color as SolidColorFormat : null) { ColorType = SolidColorType.None };

        public override void Insert(GlowChangeFlags flag, bool value)
        {
            base.Insert(flag, value);
            // After the flag is stored, a radius or transparency flag switches an existing color
            // whose ColorType is the enum's zero value to RGB.
            if (flag == GlowChangeFlags.Radius || flag == GlowChangeFlags.Transparency)
            {
                if (_color != null && _color.ColorType == 0)
                    _color.ColorType = SolidColorType.RGB;
            }
        }

        private void ApplyColorModel(GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2 model)
        {
            // Nothing is written when Color was never read.
            if (_color == null)
                return;
            if (_color.ColorType == SolidColorType.Theme)
            {
                model.Effects = new DrawingContainerLite() { Theme = ChartTypeHelper.ToModelThemeColor(_color.ObjectThemeColor) };
                // Brightness goes out as two values scaled by 100000: 0.25 gives 25000, and 1 -
                // 0.25 gives 75000.
                if (_color.Brightness != 0)
                {
                    model.Effects.FrontShapes.Add(new OoIntSettingC(){Value = (int) (_color.Brightness * 100000)});
                    model.Effects.BackShapes.Add(new OoIntSettingC(){Value = (int) ((1 - _color.Brightness) * 100000)});
                }

                // TintAndShade strictly between 0 and 1 is scaled by 200000 (0.5 gives 100000);
                // exactly 1 adds an empty group; 0 or below adds nothing.
                if (_color.TintAndShade > 0 && _color.TintAndShade < 1)
                {
                    model.Effects.Items.Add(
                        new OoSettingGroupC { Setting = new OoIntSettingD { Value = (int)(Color.TintAndShade * 200000) } });
                }
                else if (_color.TintAndShade == 1)
                {
                    model.Effects.RootItems.Add(new OoSettingGroupC());
                }
            }
            else if (_color.ColorType == SolidColorType.RGB)
            {
                // RGB colors become an R, G, B byte payload plus the same brightness pair.
                model.Line = new SheetDrawingModel() { Payload = new[] { _color.Rgb.R, _color.Rgb.G, _color.Rgb.B } };
                if (_color.Brightness != 0)
                {
                    model.Line.Tables.Add(new OoIntSettingC(){Value = (int) (_color.Brightness * 100000)});
                    model.Line.Charts.Add(new OoIntSettingC(){Value = (int) ((1 - _color.Brightness) * 100000)});
                }

                // Uses the glow's effective Transparency, so 0.4 is written as 40000; zero is
                // omitted.
                if (Transparency != 0)
                {
                    model.Line.Notes.Add(new OoSettingGroupC(){Setting = new OoIntSettingD { Value = (int) (Transparency * 100000) }});
                }
            }
        }
    }
}
