/*
 * Models a shape or chart shadow (outer, inner or preset) with offsets, blur, size, transparency,
 * visibility and an overriding color. Each property except Fill returns its local field when
 * TryAdd reports the matching ShapeChangeFlags value or there is no parent, and otherwise reads
 * the parent's property. Setters store the value and call Insert, whose override turns a shadow
 * with no reported Style flag into an outer shadow when a geometry or transparency flag is stored.
 * Changing Style or Type resets the other fields to defaults for that kind of shadow. Private
 * builders turn the effective values into outer-shadow, inner-shadow and reflection models.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// 表示应用于图表、图形或相关对象的阴影格式。
    /// </summary>
    /// <include file='Doc\ShadowFormat.xml' path='ShadowFormat/Class[@name="internal:Shadow"]/*'/>
    internal class ShadowEffect : FlagNode<ShapeChangeFlags>, IShadowFormat, IConverter<ICopyable>
    {
        private readonly IShapeInfo _shapeInfo;
        /// <summary>
        /// Fallback format; when null, the local fields are always used.
        /// </summary>
        private readonly ShadowEffect _parentFormat;
        private SolidColorFormat _color;

        #region 属性默认值
        private const double cDefOffsetX = -6f;
        #endregion

        private double _blur = 5.0;
        private double _offsetX = 2.07995176;
        private double _offsetY = 2.07995176;
        private bool _rotateWithShape = false;//默认false
        private double _size = 100;//100%
        private double _transparency;
        private ShadowStyle _style;
        private bool _isObscured;
        private ShadowType _type;
        private bool _visible;
        private ICopyable _model;

        /// <summary>
        /// 创建阴影格式，可指定父级格式
        /// </summary>
        /// <param name="shapeInfo"></param>
        /// <param name="parentFormat"></param>
        public ShadowEffect(IShapeInfo shapeInfo, ShadowEffect parentFormat = null) : base(null)
        {
            _shapeInfo = shapeInfo;
            _parentFormat = parentFormat;
        }

        /// <summary>
        /// Called from the Style setter before the new style is stored, so the Style checks below
        /// see the previous effective style. It zeroes blur, offsets and transparency, restores
        /// size 100 and removes the Type flag.
        /// </summary>
        void ResetDefaultsForShading()
        {
            _blur = 0;
            _offsetX = 0;
            _offsetY = 0;
            _size = 100;     
            _transparency = 0;
            this.Remove(ShapeChangeFlags.Type);
            // A previous style at the enum's zero value clears rotation, OuterShadow sets it, and
            // any other style keeps the current field.
            if (Style == 0)
            {
                _rotateWithShape = false;
                return;
            }
            if (Style == ShadowStyle.OuterShadow)
            {
                _rotateWithShape = true;
            }
        }
        /// <summary>
        /// Called by the Type setter after the Type flag is stored. It puts back blur 5, offsets
        /// -6, size 100 and transparency 0.5 as plain field writes, then removes the Style flag.
        /// </summary>
        void ResetDefaultForPreset()
        {
            _blur = 5.0;
            _offsetX = -6;
            _offsetY = -6;
            _size = 100;     
            _transparency = 0.5;
            this.Remove(ShapeChangeFlags.Style);
        }

        /// <summary>
        /// Starts with ColorType None and links to the parent's _color field directly, which is
        /// null when the parent's Fill was never read.
        /// </summary>
        private SolidColorFormat CreateColor() => new SolidColorFormat(_shapeInfo, _parentFormat != null ? _parentFormat._color : null) {ColorType = SolidColorType.None};

        #region IShadowFormat实现
        /// <summary>
        /// 获取重写阴影颜色的 ColorFormat 对象。
        /// </summary>
        public IColorFormat Fill
        {
            get
            {
                // Built on first read; until then the shadow-color writer adds nothing.
                if (_color == null)
                    _color = CreateColor();
               return _color;
            }
        }
        
        /// <summary>
        /// 遮罩
        /// </summary>
        public bool Obscured
        {
            get => this.TryAdd(ShapeChangeFlags.Obscured, false) || _parentFormat == null ? _isObscured : _parentFormat.Obscured;
            set
            {
                _isObscured = value;
                this.Insert(ShapeChangeFlags.Obscured, true);
            }
        }

        /// <summary>
        /// 设置或返回阴影的糊化或柔化等级
        /// </summary>
        public double Blur
        {
            // As with every flag-backed property here, || is evaluated before ?:, so the parent is
            // asked only when TryAdd returns false and a parent exists.
            get => this.TryAdd(ShapeChangeFlags.Blur, false) || _parentFormat == null ? _blur : _parentFormat.Blur;
            set
            {
                _blur = value;
                this.Insert(ShapeChangeFlags.Blur, true);
            }
        }
        
        /// <summary>
        /// 阴影的水平位置
        /// </summary>
        public double OffsetX
        {
            get=> this.TryAdd(ShapeChangeFlags.OffsetX, false) || _parentFormat == null ? _offsetX : _parentFormat.OffsetX;
            set
            {
                _offsetX = value;
                this.Insert(ShapeChangeFlags.OffsetX, true);
            }
        }
        
        /// <summary>
        /// 阴影的垂直位置
        /// </summary>
        public double OffsetY
        {
            get=> this.TryAdd(ShapeChangeFlags.OffsetY, false) || _parentFormat == null ? _offsetY : _parentFormat.OffsetY;
            set
            {
                _offsetY = value;
                this.Insert(ShapeChangeFlags.OffsetY, true);
            }
        }
        
        /// <summary>
        /// 如果为 TRUE，则在形状或图表旋转时旋转阴影。
        /// </summary>
        public bool RotateWithShape
        {
            get=> this.TryAdd(ShapeChangeFlags.RotateWithShape, false) || _parentFormat == null ? _rotateWithShape : _parentFormat.RotateWithShape;
            set
            {
                // The value is dropped when the effective Style is the enum's zero value or when
                // TryAdd reports the Type flag, so a preset's rotation cannot be changed through
                // this setter.
                if(Style == 0 || this.TryAdd(ShapeChangeFlags.Type, false))
                    return;
                _rotateWithShape = value;
                this.Insert(ShapeChangeFlags.RotateWithShape, true);
            }
        }
        
        /// <summary>
        /// 获取设置阴影大小
        /// </summary>
        public double Size
        {
            get=> this.TryAdd(ShapeChangeFlags.Size, false) || _parentFormat == null ? _size : _parentFormat.Size;
            set
            {
                _size = value;
                this.Insert(ShapeChangeFlags.Size, true);
            }
        }
        
        /// <summary>
        /// 获取或设置一个值，该值指示格式化阴影为外部、内部或不是阴影。
        /// </summary>
        public ShadowStyle Style
        {
            get => this.TryAdd(ShapeChangeFlags.Style, false) || _parentFormat == null ? _style : _parentFormat.Style;
            set
            {
                // Only a real change of the effective style resets the other settings; setting the
                // same style again keeps them.
                if (Style != value)
                {
                    this.ResetDefaultsForShading();
                }
                _style = value;
                this.Insert(ShapeChangeFlags.Style, true);
            }
        }
        
        /// <summary>
        /// 获取或设置阴影的相对透明度，其中1表示完全透明，0不透明。
        /// </summary>
        public double Transparency
        {
            get => this.TryAdd(ShapeChangeFlags.Transparency, false) || _parentFormat == null ? _transparency : _parentFormat.Transparency;
            set
            {
                _transparency = value;
                this.Insert(ShapeChangeFlags.Transparency, true);
            }
        }
        
        /// <summary>
        /// 获取或设置预制阴影的类型
        /// </summary>
        public ShadowType Type
        {
            get => this.TryAdd(ShapeChangeFlags.Type, false) || _parentFormat == null ? _type : _parentFormat.Type;
            set
            {
                _type = value;
                this.Insert(ShapeChangeFlags.Type, true);
                // The reset runs after the flag is stored and overwrites blur, offsets, size and
                // transparency, so values set before choosing a preset are replaced; set them
                // afterwards.
                this.ResetDefaultForPreset();
            }
        }
        
        /// <summary>
        /// 获取或设置一个值，当为真时表示对象在绘图画布上是可见的。
        /// </summary>
        public bool Visible
        {
            get => this.TryAdd(ShapeChangeFlags.Visible, false) || _parentFormat == null ? _visible : _parentFormat.Visible;
            set
            {
                _visible = value;
                this.Insert(ShapeChangeFlags.Visible, true);
                // Applies only when no Style flag is reported; the field is written directly
                // without Insert, so the Style flag stays absent.
                if (value && !this.TryAdd(ShapeChangeFlags.Style, false))
                {
                    _style = ShadowStyle.OuterShadow;//同excel,visible为true时,设置style为外阴影
                }
            }
        }
        #endregion

        public void AddOffsetX(double offset)
        {
            // Reads the effective value, which may come from the parent, and stores the sum
            // locally through the setter: a parent offset of 3 plus 2 stores 5 on this shadow.
            this.OffsetX += offset;
        }

        public void AddOffsetY(double offset)
        {
            // Same as AddOffsetX, for the vertical offset.
            this.OffsetY += offset;
        }

        #region IConverter实现
        public void Apply(ICopyable model, WorkbookContext3 context)
        {
            _model = model;
        }

        public ICopyable Create(WorkbookContext3 context, bool useCached = true)
        {
            if (_model != null)
            {
                // With useCached the stored instance is returned, otherwise a Copy; null when no
                // model was applied. The properties are not written into it.
                return useCached ? _model : _model.Copy();
            }
            else
            {
                return null;
            }
        }
        #endregion

        private ChartLegendOptions2 GetOuterShadow()
        {
            // The offsets are turned into polar form. The distance is the hypotenuse of the two
            // offsets (3 and 4 give 5 points) and is converted to EMU, while the angle from
            // GetAngle is scaled by 60000 and truncated.
            double ir = NumericHelper.SquareRoot(OffsetX * OffsetX + OffsetY * OffsetY);
            var shadow = new ChartLegendOptions2
            {
                Offset = FormulaUtil.PointsToEmu(ir),
                Position = (int) (NumericHelper.GetAngle(OffsetX, OffsetY, ir) * 60000d),
                Layout = GetPresetShadowVal(Type)
            };
            // The color goes on last and adds nothing when Fill was never read.
            ApplyShadowColor(shadow);
            return shadow;
        }

        private ShadowPreset GetPresetShadowVal(ShadowType type)
        {
            // ShadowType ShadowN maps to preset shdwN for N from 1 to 20; any other value falls
            // back to shdw1.
            ShadowPreset preShadow = ShadowPreset.shdw1;
            switch (type)
            {
                case ShadowType.Shadow1:
                    preShadow = ShadowPreset.shdw1;
                    break;
                case ShadowType.Shadow2:
                    preShadow = ShadowPreset.shdw2;
                    break;
                case ShadowType.Shadow3:
                    preShadow = ShadowPreset.shdw3;
                    break;
                case ShadowType.Shadow4:
                    preShadow = ShadowPreset.shdw4;
                    break;
                case ShadowType.Shadow5:
                    preShadow = ShadowPreset.shdw5;
                    break;
                case ShadowType.Shadow6:
                    preShadow = ShadowPreset.shdw6;
                    break;
                case ShadowType.Shadow7:
                    preShadow = ShadowPreset.shdw7;
                    break;
                case ShadowType.Shadow8:
                    preShadow = ShadowPreset.shdw8;
                    break;
                case ShadowType.Shadow9:
                    preShadow = ShadowPreset.shdw9;
                    break;
                case ShadowType.Shadow10:
                    preShadow = ShadowPreset.shdw10;
                    break;
                case ShadowType.Shadow11:
                    preShadow = ShadowPreset.shdw11;
                    break;
                case ShadowType.Shadow12:
                    preShadow = ShadowPreset.shdw12;
                    break;
                case ShadowType.Shadow13:
                    preShadow = ShadowPreset.shdw13;
                    break;
                case ShadowType.Shadow14:
                    preShadow = ShadowPreset.shdw14;
                    break;
                case ShadowType.Shadow15:
                    preShadow = ShadowPreset.shdw15;
                    break;
                case ShadowType.Shadow16:
                    preShadow = ShadowPreset.shdw16;
                    break;
                case ShadowType.Shadow17:
                    preShadow = ShadowPreset.shdw17;
                    break;
                case ShadowType.Shadow18:
                    preShadow = ShadowPreset.shdw18;
                    break;
                case ShadowType.Shadow19:
                    preShadow = ShadowPreset.shdw19;
                    break;
                case ShadowType.Shadow20:
                    preShadow = ShadowPreset.shdw20;
                    break;
            }

            return preShadow;
        }

        private ChartSeriesFormat GetInnerShadow()
        {
            // Blur and the offset distance both go out in EMU, as width and height.
            double ir = NumericHelper.SquareRoot(OffsetX * OffsetX + OffsetY * OffsetY);
            var shadow = new ChartSeriesFormat
            {
                Width = FormulaUtil.PointsToEmu(Blur),
                Height = FormulaUtil.PointsToEmu(ir),
            };
            // The direction is written only when there is an offset, so a zero offset leaves Depth
            // unset instead of taking the angle of a zero-length vector.
            if (OffsetX != 0 || OffsetY != 0)
            {
                shadow.Depth = (int) (NumericHelper.GetAngle(OffsetX, OffsetY, ir) * 60000d);
            }
            shadow.Fill = CreateTransparencyModel();
            return shadow;
        }

        private ChartPlotOptions GetReflectionEffect()
        {
            double ir = NumericHelper.SquareRoot(OffsetX * OffsetX + OffsetY * OffsetY);
            var reflection = new ChartPlotOptions
            {
                Opacity = FormulaUtil.PointsToEmu(Blur),
                Scale = FormulaUtil.PointsToEmu(ir),
            };
            if (OffsetX != 0 || OffsetY != 0)
            {
                reflection.Rank = (int) (NumericHelper.GetAngle(OffsetX, OffsetY, ir) * 60000d);
            }
            // RotateWithShape is written to Visible, and Size goes to both bounds scaled by 1000,
            // so 100 percent becomes 100000.
            reflection.Visible = RotateWithShape;
            reflection.MinBound = new OoIntSettingD { Value = (int) (Size * 1000d) };
            reflection.MaxBound = new OoIntSettingD { Value = (int) (Size * 1000d) };
            reflection.Fill = CreateTransparencyModel();
            return reflection;
        }

        private void ApplyShadowColor(ChartLegendOptions2 shdwModel)
        {
            // No color is written unless Fill was read, because reading Fill is what creates
            // _color.
            if (_color == null)
                return;
            if (_color.ColorType == SolidColorType.Theme)
            {
                shdwModel.Effects = new DrawingContainerLite() { Theme = ChartTypeHelper.ToModelThemeColor(_color.ObjectThemeColor) };
                // Brightness b is written as b·100000 and (1 − b)·100000; for 0.25 that is 25000
                // and 75000.
                if (_color.Brightness != 0)
                {
                    shdwModel.Effects.FrontShapes.Add(new OoIntSettingC()
                    {
                        Value = (int) (_color.Brightness * 100000)
                    });
                    shdwModel.Effects.BackShapes.Add(new OoIntSettingC()
                    {
                        Value = (int) ((1 - _color.Brightness) * 100000)
                    });
                }

                // TintAndShade strictly between 0 and 1 is scaled by 200000 (0.5 gives 100000);
                // exactly 1 adds an empty group; 0 or below adds nothing.
                if (_color.TintAndShade > 0 && _color.TintAndShade < 1)
                {
                    shdwModel.Effects.Items.Add(
                        new OoSettingGroupC { Setting = new OoIntSettingD { Value = (int)(_color.TintAndShade * 200000) } });
                }
                else if (_color.TintAndShade == 1)
                {
                    shdwModel.Effects.RootItems.Add(new OoSettingGroupC());
                }
            }
            else if (_color.ColorType == SolidColorType.RGB)
            {
                // RGB colors go out as an R, G, B byte payload with the same brightness pair;
                // ColorType None writes nothing.
                shdwModel.Line = new SheetDrawingModel() { Payload = new[] { _color.Rgb.R, _color.Rgb.G, _color.Rgb.B } };
                if (_color.Brightness != 0)
                {
                    shdwModel.Line.Tables.Add(new OoIntSettingC()
                    {
                        Value = (int) (_color.Brightness * 100000),
                    });
                    shdwModel.Line.Charts.Add(new OoIntSettingC()
                    {
                        Value = (int) ((1- _color.Brightness) * 100000)
                    });
                }

                // Uses the shadow's effective Transparency, not the color's: 0.5 becomes 50000,
                // and zero is omitted.
                if (Transparency != 0)
                {
                    shdwModel.Line.Notes.Add(new OoSettingGroupC()
                    {
                        Setting = new OoIntSettingD { Value = (int) (Transparency * 100000) }
                    });
                }
            }
        }

        private OoDrawingModel CreateTransparencyModel()
        {
            var model = new OoDrawingModel();
            // An empty model is returned when transparency is zero, so the builders always receive
            // a non-null Fill.
            if (Transparency != 0)
            {
                model.AnchorOffsets.Add(new OoSettingGroupC()
                {
                    Setting = new OoIntSettingD { Value = (int) (Transparency * 100000) }
                });
            }
            return model;
        }

        public override void Insert(ShapeChangeFlags flag, bool value)
        {
            // The flag is stored first. A blur, offset, rotation, size or transparency flag then
            // makes a shadow with no reported Style flag an outer shadow, written to the field so
            // no Style flag is added. Style, Type, Visible and Obscured flags skip this step.
            base.Insert(flag, value);
            switch (flag)
            {
                case ShapeChangeFlags.Blur:
                case ShapeChangeFlags.OffsetX:
                case ShapeChangeFlags.OffsetY:
                case ShapeChangeFlags.RotateWithShape:
                case ShapeChangeFlags.Size:
                case ShapeChangeFlags.Transparency:
                    if (!this.TryAdd(ShapeChangeFlags.Style, false))
                    {
                        _style = ShadowStyle.OuterShadow;
                    }
                    break;
            }
        }
    }
}
