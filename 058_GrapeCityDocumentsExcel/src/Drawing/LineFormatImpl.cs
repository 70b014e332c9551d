/*
 * Holds the outline format of a drawing or chart shape as a node in a property-flag hierarchy. A
 * stored property counts as set only after its setter or a read marks its flag, and unset
 * properties fall back to a theme source of the same type. Colour, pattern and gradient settings
 * live in a nested FillFormat, whose parent is kept as the theme source's fill. Apply or
 * ApplyFormatOptionally reads a stored options model into fields and flags. Create writes one
 * back, and returns the read model as it is when nothing has changed. For SVG picture shapes,
 * setting the weight or dash style can also rewrite the stroke attributes inside the picture
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Svg;
using OD = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// 用于描述线条对象的格式。 
    /// </summary>
    internal class LineFormatImpl : FlagNode<FormatProperty>, ILineFormat, IConverter<OD.ChartSeriesOptions3>
    {
        #region 构造

        /// <summary>
        /// 主题样式格式
        /// </summary>
        /// <param name="shape">所属形状</param>
        /// <param name="themeSource">主题样式默认值</param>
        /// <param name="getCurrentThemeSchemeFunc"></param>
        public LineFormatImpl(IShapeInfo shape, LineFormatImpl themeSource = null, Func<SolidColorFormat> getCurrentThemeSchemeFunc = null) : base(themeSource)
        {
            // The theme source goes to the base constructor and is also kept here, because the
            // getters below read it directly when their own flag is unset.
            _shape = shape;
            _themeSource = themeSource;
            _getCurrentThemeSchemeFunc = getCurrentThemeSchemeFunc;

            // The fill is built at once with the theme source's fill as its fallback, so line
            // colours inherit along with the other line properties. The Fill getter rebuilds it
            // the same way if it is later set to null.
            _fillFormat = new FillFormat(_shape, _themeSource == null ? null : _themeSource.Fill, getCurrentThemeSchemeFunc, null);
        }
        #endregion

        #region 属性

        /// <summary>
        /// 背景色
        /// </summary>
        public IColorFormat PatternColor
        {
            // Pattern and solid colours are not stored on this node. Both come from the nested
            // fill format, so their set or unset state is tracked there, and TryAdd redirects
            // their keys to it.
            get { return Fill.PatternForeground; }
        }

        /// <summary>
        /// 前景色
        /// </summary>
        public IColorFormat Color
        {
            get { return Fill.SolidColor; }
        }


        /// <summary>
        /// 获取或设置箭头开头长度。
        /// </summary>
        public ArrowheadLength BeginArrowheadLength
        {
            get
            {
                // Resolution rule shared by the flagged properties: TryAdd with false checks only
                // this node's own flag. When that flag is unset and a theme source exists, the
                // theme source's getter answers, and it may in turn defer to its own theme source.
                // Otherwise the field is returned, which for this property is its Medium default
                // until it is set or read.
                if(!TryAdd(FormatProperty.BeginArrowheadLength,false) && _themeSource != null)
                    return _themeSource.BeginArrowheadLength;
                return _beginArrowheadLength;
            }
            set
            {
                // Storing the value and then inserting the flag makes the local value win over the
                // theme from now on. It also makes TryAdd with true succeed in WriteFormatModel,
                // so the value is written out.
                _beginArrowheadLength = value;
                Insert(FormatProperty.BeginArrowheadLength,true);
            }
        }

        /// <summary>
        /// 获取或设置箭头开头样式。
        /// </summary>
        public ArrowheadStyle BeginArrowheadStyle
        {
            get
            {
                // The other flagged properties repeat this pattern; only their field defaults
                // differ, and fields without an initializer start at the enum's zero member.
                if(!TryAdd(FormatProperty.BeginArrowheadStyle,false) && _themeSource != null)
                    return _themeSource.BeginArrowheadStyle;
                return _beginArrowheadStyle;
            }
            set
            {
                _beginArrowheadStyle = value;
                Insert(FormatProperty.BeginArrowheadStyle,true);
            }
        }

        /// <summary>
        /// 获取或设置箭头开头宽度。
        /// </summary>
        public ArrowheadWidth BeginArrowheadWidth
        {
            get
            {
                if(!TryAdd(FormatProperty.BeginArrowheadWidth,false) && _themeSource != null)
                    return _themeSource.BeginArrowheadWidth;
                return _beginArrowheadWidth;
            }
            set
            {
                _beginArrowheadWidth = value;
                Insert(FormatProperty.BeginArrowheadWidth,true);
            }
        }

        /// <summary>
        /// 获取或设置线型。
        /// </summary>
        public LineDashStyle DashStyle
        {
            get
            {
                if(!TryAdd(FormatProperty.DashStyle,false) && _themeSource != null)
                    return _themeSource.DashStyle;
                return _dashStyle;
            }
            set
            {
                // The local field is compared, not the resolved property, so a dash style
                // inherited from the theme plays no part in this check.
                var previousDashStyle = _dashStyle;
                _dashStyle = value;
                // Non-solid styles are pushed into an SVG picture. Setting Solid after a non-solid
                // style clears the dash array already written into the picture.
                if (value != LineDashStyle.Solid || previousDashStyle != LineDashStyle.Solid)
                {
                    // Only SVG pictures are rewritten. Any other shape or image type just records
                    // the new style and flag.
                    var shape = _shape as PictureShape;
                    
                    if (shape != null && shape.PictureFormat != null && shape.PictureFormat.Type == ImageType.SVG) 
                    {
                        // Dash lengths are scaled by each element's current stroke width. Setting
                        // Weight before DashStyle therefore gives dashes that match the new width;
                        // in the other order, they keep the old width's scale.
                        SetSVGLineDashStyle(shape);
                    }
        
                }
                Insert(FormatProperty.DashStyle,true);
            }
        }

        /// <summary>
        /// 获取或设置线条结尾端点样式。
        /// </summary>
        public LineCapStyle CapStyle
        {
            get
            {
                if(!TryAdd(FormatProperty.CapStyle,false) && _themeSource != null)
                    return _themeSource.CapStyle;
                return _capStyle;
            }
            set
            {
                _capStyle = value;
                Insert(FormatProperty.CapStyle,true);
            }
        }

        /// <summary>
        /// 获取或设置线条的连接样式。
        /// </summary>
        public LineJoinStyle JoinStyle
        {
            get
            {
                if(!TryAdd(FormatProperty.JoinStyle,false) && _themeSource != null)
                    return _themeSource.JoinStyle;
                return _joinStyle;
            }
            set
            {
                _joinStyle = value;
                Insert(FormatProperty.JoinStyle,true);
            }
        }

        /// <summary>
        /// 获取或设置箭头末端长度。
        /// </summary>
        public ArrowheadLength EndArrowheadLength
        {
            get
            {
                if(!TryAdd(FormatProperty.EndArrowheadLength,false) && _themeSource != null)
                    return _themeSource.EndArrowheadLength;
                return _endArrowheadLength;
            }
            set
            {
                _endArrowheadLength = value;
                Insert(FormatProperty.EndArrowheadLength,true);
            }
        }

        /// <summary>
        /// 获取或设置箭头末端样式。
        /// </summary>
        public ArrowheadStyle EndArrowheadStyle
        {
            get
            {
                if(!TryAdd(FormatProperty.EndArrowheadStyle,false) && _themeSource != null)
                    return _themeSource.EndArrowheadStyle;
                return _endArrowheadStyle;
            }
            set
            {
                _endArrowheadStyle = value;
                Insert(FormatProperty.EndArrowheadStyle,true);
            }
        }

        /// <summary>
        /// 获取或设置箭头末端宽度。
        /// </summary>
        public ArrowheadWidth EndArrowheadWidth
        {
            get
            {
                if(!TryAdd(FormatProperty.EndArrowheadWidth,false) && _themeSource != null)
                    return _themeSource.EndArrowheadWidth;
                return _endArrowheadWidth;
            }
            set
            {
                _endArrowheadWidth = value;
                Insert(FormatProperty.EndArrowheadWidth,true);
            }
        }

        /// <summary>
        /// 获取或设置一个True值标识，该值表示从内部画线时是否使用默认的铅笔区块。
        /// </summary>
        public bool InsetPen
        {
            get
            {
                if(!TryAdd(FormatProperty.InsetPen,false) && _themeSource != null)
                    return _themeSource.InsetPen;
                return _insetPen;
            }
            set
            {
                _insetPen = value;
                Insert(FormatProperty.InsetPen,true);
            }
        }

        /// <summary>
        /// 获取虚线图样
        /// </summary>
        public PatternType Pattern
        {
            // Read-only here; the pattern changes through Patterned, which passes it to the fill.
            get { return Fill.Pattern; }
        }
        /// <summary>
        /// 获取或设置渐变预设。
        /// </summary>
        public PresetGradientType GradientPreset
        {
            // From outside, the gradient preset, degree, style and variant change only through the
            // gradient methods below, which hand them to the fill together.
            get { return Fill.PresetGradientType; }
            private set { Fill.PresetGradientType = value; }
        }

        /// <summary>
        /// Unlike the other gradient values, the angle has a public setter that writes straight to
        /// the fill.
        /// </summary>
        public double GradientAngle
        {
            get { return Fill.GradientAngle; }
            set { Fill.GradientAngle = value; }
        }
        public FillDetails FillDetails
        {
            // Reports the fill's colour mode, so it changes whenever the fill's own settings do.
            get { return Fill.ColorMode; }
        }

        public double GradientDegree
        {
            get { return Fill.GradientDegree; }
            private set { Fill.GradientDegree = value; }
        }

        public IGradientStops GradientStops
        {
            get { return Fill.GradientStops; }
        }

        /// <summary>
        /// 获取渐变样式类型
        /// </summary>
        public GradientStyle GradientStyle
        {
            get { return Fill.GradientStyle; }
            private set { Fill.GradientStyle = value; }
        }



        /// <summary>
        /// 获取渐变样式的特例
        /// </summary>
        public int GradientVariant
        {
            get { return Fill.GradientVariant; }
            private set { Fill.GradientVariant = value; }
        }

        /// <summary>
        /// 获取或设置线条的类型。
        /// </summary>
        public LineStyle Style
        {
            get 
            { 
                if(!TryAdd(FormatProperty.Style,false) && _themeSource != null)
                    return _themeSource.Style;
                return _style;
            }
            set
            {
                _style = value;
                Insert(FormatProperty.Style,true);
            }
        }

        /// <summary>
        /// 获取或设置线条的透明度，以0.0 (不透明) 和 1.0 (完全透明) 之间的十进制值来表示。
        /// </summary>
        public double Transparency
        {
            // The value is passed to the fill unchanged, with no clamping in this class.
            get { return Fill.Transparency; }
            set { Fill.Transparency = value; }
        }

        /// <summary>
        /// 获取或设置一个True值标识，该值表示线条是否可见。
        /// </summary>
        public bool Visible
        {
            get 
            {
                // An unset Visible with no theme source reads as true from the field initializer.
                // WriteFormatModel reads the field itself, not this property.
                if(!TryAdd(FormatProperty.Visible,false) && _themeSource != null)
                    return _themeSource.Visible;
                return _visible;
            }
            set
            {
                _visible = value;
                Insert(FormatProperty.Visible,true);
            }
        }

        /// <summary>
        /// 获取或设置线条的粗细，单位磅。
        /// </summary>
        public double Weight
        {
            get
            {
                // With no local flag and no theme, the -1 default comes back, and WriteFormatModel
                // treats that as no weight to write.
                if(!TryAdd(FormatProperty.Weight,false) && _themeSource != null)
                    return _themeSource.Weight;
                return _weight;
            }
            set
            {
                // The field is assigned before the SVG rewrite because SetElemStrokeWidth reads
                // _weight, not the value argument.
                _weight = value;
                PictureShape shape = _shape as PictureShape;

                if (shape != null && shape.PictureFormat != null && shape.PictureFormat.Type == ImageType.SVG)
                {
                    SetSVGLineWidth(shape);
                }

                Insert(FormatProperty.Weight,true);
            }
        }

        /// <summary>
        /// Round-trips the picture bytes through the SVG library: it parses them, sets the stroke
        /// width on graphics elements at any depth, saves to a new stream and replaces
        /// PictureFormat.Fill with the saved bytes.
        /// </summary>
        private void SetSVGLineWidth(PictureShape shape)
        {
            MemoryStream ms = new MemoryStream(shape.PictureFormat.Fill);

            GcSvgDocument doc = GcSvgDocument.FromStream(ms);
            SvgSvgElement root = (doc).RootSvg;

            SetElemStrokeWidth(root.Children);

            System.IO.Stream svgStream = new System.IO.MemoryStream();

            doc.Save(svgStream);

            // Position goes back to 0 after Save, so the following Read copies the whole saved
            // document from its start.
            svgStream.Position = 0;
            byte[] bData = new byte[svgStream.Length];
            svgStream.Read(bData, 0, bData.Length);
            svgStream.Close();
            ms.Close();
            // The rewritten bytes replace the picture data, so the next weight or dash rewrite
            // starts from this result.
            shape.PictureFormat.Fill = bData;
        }

        /// <summary>
        /// Walks the element tree depth first. The width is written as a unitless number equal to
        /// the weight in points; for example, Weight 1.5 gives a stroke width of 1.5. Elements that
        /// are not graphics elements are left as they are, but their children are still visited.
        /// </summary>
        private void SetElemStrokeWidth(SvgElementCollection children)
        {
            foreach (SvgElement item in children)
            {
                SvgGraphicsElement graphicsElement = item as SvgGraphicsElement;
                if (graphicsElement != null)
                    graphicsElement.StrokeWidth = new SvgLength((float)_weight, SvgLengthUnits.Number);
                SetElemStrokeWidth(item.Children);
            }
        }

        /// <summary>
        /// Follows the same parse, edit, save and replace sequence as SetSVGLineWidth, with the
        /// dash edit in place of the width edit.
        /// </summary>
        private void SetSVGLineDashStyle(PictureShape shape)
        {
            MemoryStream ms = new MemoryStream(shape.PictureFormat.Fill);

            GcSvgDocument doc = GcSvgDocument.FromStream(ms);
            SvgSvgElement root = (doc).RootSvg;

            SetElemStrokeLineStyle(root.Children);

            System.IO.Stream svgStream = new System.IO.MemoryStream();

            doc.Save(svgStream);

            svgStream.Position = 0;
            byte[] bData = new byte[svgStream.Length];
            svgStream.Read(bData, 0, bData.Length);
            svgStream.Close();
            ms.Close();
            shape.PictureFormat.Fill = bData;
        }

        /// <summary>
        /// Recomputes the dash array of each graphics element from _dashStyle and from that
        /// element's own stroke width.
        /// </summary>
        private void SetElemStrokeLineStyle(SvgElementCollection children)
        {
            foreach (SvgElement item in children)
            {
                SvgGraphicsElement saveElement = item as SvgGraphicsElement;
                if (saveElement != null)
                {
                    
                    // The scale w is the element's stroke width, or 1 when none is set. Example: a
                    // stroke width of 2 with Dash gives [8, 6]; with LongDashDot it gives [16, 6,
                    // 2, 6].
                    float multiplu = 1;
                    if (saveElement.StrokeWidth.HasValue)
                    {
                        // Only the numeric part of the SvgLength is taken and its unit is ignored,
                        // so a width of 2 in any unit scales the dashes by 2.
                        multiplu = saveElement.StrokeWidth.Value.Value;
                    }
                    List<SvgLength> list = null;

                    switch (_dashStyle)
                    {
                        case LineDashStyle.RoundDot:
                            {
                                // With round caps, each zero-length dash is drawn as a dot as wide
                                // as the stroke, and the dots are spaced by the 2w gap.
                                saveElement.StrokeLineCap = SvgStrokeLineCap.Round;
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(0,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*2,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.SquareDot:
                            {
                                saveElement.StrokeLineCap = SvgStrokeLineCap.Square;
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*2,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*2,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.Dash:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*4,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.DashDot:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*4,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number),
                                    new SvgLength(multiplu, SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        // DashDotDot starts with a 3w dash rather than 4w, and its two dots are
                        // separated by gaps of w.
                        case LineDashStyle.DashDotDot:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.LongDash:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*8,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.LongDashDot:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*8,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number),
                                    new SvgLength(multiplu, SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number)
                                };
                                break;
                            }
                        case LineDashStyle.LongDashDotDot:
                            {
                                list = new List<SvgLength>()
                                {
                                    new SvgLength(multiplu*8,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number),
                                    new SvgLength(multiplu,SvgLengthUnits.Number),
                                    new SvgLength(multiplu*3,SvgLengthUnits.Number)
                                };
                                break;
                            }
                    }
                    // Any style not listed, Solid included, leaves list null, so this assignment
                    // clears a dash array written earlier.
                    saveElement.StrokeDashArray = list;
                }
                // Children are visited for every element, so graphics elements nested at any depth
                // also get the dash array.
                SetElemStrokeLineStyle(item.Children);
            }
        }


        /// <summary>
        /// 设置一色渐变。
        /// </summary>
        /// <param name="gradientStyle">渐变样式</param>
        /// <param name="gradientVariant">渐变变体</param>
        /// <param name="degree">渐变深度</param>
        public void OneColorGradient(GradientStyle gradientStyle, int gradientVariant, double degree)
        {
            // Gradient setup is handed to the fill in full. Any change the fill records is seen
            // through the _fillFormat.Validate check in Validate, so Create rebuilds the model.
            Fill.OneColorGradient(gradientStyle, gradientVariant, degree);
        }

        /// <summary>
        /// 设置两种颜色的渐变。前景色与背景色进行渐变。
        /// </summary>
        /// <param name="gradientStyle">渐变样式</param>
        /// <param name="gradientVariant">渐变变体</param>
        public void TwoColorGradient(GradientStyle gradientStyle, int gradientVariant)
        {
            Fill.TwoColorGradient(gradientStyle, gradientVariant);
        }


        /// <summary>
        /// 设置预设渐变。
        /// </summary>
        /// <param name="gradientStyle">渐变样式</param>
        /// <param name="gradientVariant">渐变变体</param>
        /// <param name="presetGradientType">预设渐变类型</param>
        public void PresetGradient(GradientStyle gradientStyle, int gradientVariant, PresetGradientType presetGradientType)
        {
            Fill.PresetGradient(gradientStyle, gradientVariant, presetGradientType);
        }

        /// <summary>
        /// 设置纯色填充。
        /// </summary>
        public void Solid()
        {
            Fill.Solid();
        }

        /// <summary>
        /// 设置虚线填充图样。
        /// </summary>
        /// <param name="PatternType"></param>
        public void Patterned(PatternType PatternType)
        {
            // The pattern colours set up here are then read through PatternColor and Color.
            Fill.Patterned(PatternType);
        }
        #endregion

        #region 内部
        /// <summary>
        /// 填充格式
        /// </summary>
        FillFormat _fillFormat;

        /// <summary>
        /// 填充格式
        /// </summary>
        internal FillFormat Fill
        {
            get
            {
                // Update sets _fillFormat to null when the read model carries no fill, and Clone
                // can copy a null. The next access here builds a fresh fill tied to the current
                // theme source's fill.
                if (_fillFormat == null)
                {
                    _fillFormat = new FillFormat(_shape, _themeSource == null ? null : _themeSource.Fill, _getCurrentThemeSchemeFunc, null);
                }
                return _fillFormat;
            }
        }

        /// <summary>
        /// 填充
        /// </summary>
        public FillType Type => Fill.Type;

        #region 底层实现
        /// <summary>
        /// The shape decides whether Weight and DashStyle also rewrite SVG picture data.
        /// </summary>
        readonly IShapeInfo _shape;
        readonly Func<SolidColorFormat> _getCurrentThemeSchemeFunc;
        /// <summary>
        /// Not readonly, because OnParentChanged and Clone replace it.
        /// </summary>
        LineFormatImpl _themeSource;
        /// <summary>
        /// The model last read by Apply. WriteFormatModel returns it unchanged when nothing is
        /// flagged, or uses it or a clone of it as the base for writing, so model parts this class
        /// does not map are kept.
        /// </summary>
        OD.ChartSeriesOptions3 _readFormatModel;

        /// <summary>
        /// Arrowhead lengths and widths default to Medium; the other enum fields start at their
        /// zero member.
        /// </summary>
        ArrowheadLength _beginArrowheadLength = ArrowheadLength.Medium;
        ArrowheadStyle _beginArrowheadStyle;
        ArrowheadWidth _beginArrowheadWidth = ArrowheadWidth.Medium;
        LineDashStyle _dashStyle;
        LineCapStyle _capStyle;
        LineJoinStyle _joinStyle;
        ArrowheadLength _endArrowheadLength = ArrowheadLength.Medium;
        ArrowheadStyle _endArrowheadStyle;
        ArrowheadWidth _endArrowheadWidth = ArrowheadWidth.Medium;
        bool _insetPen;

        LineStyle _style;
        /// <summary>
        /// Visible defaults to true. When it is false, WriteFormatModel writes the no-fill marker
        /// instead of the fill.
        /// </summary>
        bool _visible = true;
        /// <summary>
        /// -1 marks no weight: Update restores it when the model has a negative width, and
        /// WriteFormatModel only writes a weight of zero or more.
        /// </summary>
        double _weight = -1;

        /// <summary>
        /// 重写TryAdd(FormatProperty key, bool includeOverride)，支持填充格式中的颜色属性
        /// </summary>
        /// <param name="key"></param>
        /// <param name="includeOverride"></param>
        /// <returns></returns>
        public override bool TryAdd(FormatProperty key, bool includeOverride = false)
        {
            // The colour and pattern-colour flags live on the fill's colour formats, so these two
            // keys are answered by those formats' Validate with the same includeOverride value.
            // When the fill or that colour is absent, the base flags are used.
            if (key == FormatProperty.Color && _fillFormat != null && _fillFormat.Color!=null)
            {
                return (_fillFormat.Color as SolidColorFormat).Validate(includeOverride);
            }
            else if(key == FormatProperty.PatternColor && _fillFormat != null && _fillFormat.PatternColor!=null)
            {
                return (_fillFormat.PatternColor as SolidColorFormat).Validate(includeOverride);
            }

            return base.TryAdd(key,includeOverride);
        }

        /// <summary>
        /// 是否有属性更改过，包含填充色格式中的属性
        /// </summary>
        /// <param name="includeOverride">是否包含覆写源</param>
        /// <returns>是否修改过</returns>
        public override bool Validate(bool includeOverride = false)
        {
            // A local change to the fill counts as a change to the line, so Create rebuilds the
            // model even when only a colour or gradient was set. The fill is checked without
            // overrides, whatever includeOverride is.
            if (_fillFormat != null && _fillFormat.Validate(false))
            {
                return true;
            }

            return base.Validate(includeOverride);
        }

        /// <summary>
        /// 重写OnParentChanged方法，支持线条格式的填充格式。
        /// </summary>
        /// <param name="themeSource"></param>
        protected override void OnParentChanged(IHierarchyNode<FormatProperty> themeSource)
        {
            // A parent of another type leaves _themeSource null, and the getters then use only
            // local fields.
            _themeSource = themeSource as LineFormatImpl;

            // The fill's parent follows the line's, so inherited colours come from the same theme
            // as the other properties. A fill created later gets its parent through the Fill
            // getter.
            if(_fillFormat != null)
                _fillFormat.Parent = _themeSource == null ? null: _themeSource.Fill;
        }

        /// <summary>
        /// 读取线条格式
        /// </summary>
        /// <param name="lineFormatModel"></param>
        /// <param name="context"></param>
        public void Apply(OD.ChartSeriesOptions3 lineFormatModel, WorkbookContext3 context)
        {
            // The model is kept so that WriteFormatModel can return it or build on it.
            _readFormatModel = lineFormatModel;
            Update(lineFormatModel, context, false);
        }

        /// <summary>
        /// use this method while reading duplicated shapes
        /// </summary>
        /// <param name="lineFormatModel"></param>
        /// <param name="context"></param>
        /// <param name="forceToUpdateFormat"></param>
        public void ApplyFormatOptionally(OD.ChartSeriesOptions3 lineFormatModel, WorkbookContext3 context, bool forceToUpdateFormat)
        {
            _readFormatModel = lineFormatModel;
            // Same as Apply, except that forceToUpdateFormat set to true leaves the current fill
            // as it is.
            Update(lineFormatModel, context, forceToUpdateFormat);
        }

        /// <summary>
        /// 返回线条格式的存储模型，为写入准备数据。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isRead"></param>
        public OD.ChartSeriesOptions3 Create(WorkbookContext3 context,bool isRead = true)
        {
            // When isRead is true, the write goes into the read model itself; when it is false, it
            // goes into a clone, so the read model stays as it was read.
            return WriteFormatModel(context,isRead);
        }

        /// <summary>
        /// 更新线条格式
        /// </summary>
        /// <param name="lineFormatModel"></param>
        /// <param name="context"></param>
        /// <param name="forceToUpdateFormat">为true时不读取填充格式</param>
        void Update(OD.ChartSeriesOptions3 lineFormatModel, WorkbookContext3 context,bool forceToUpdateFormat = false)
        {
            // The reads below go through the public setters, so each marks its flag, and Weight or
            // DashStyle can rewrite the SVG data of a picture shape. Detach comes first and Reset
            // last, so these calls run between the two.
            Detach();

            // At most one fill slot is used, checked in the order PlotArea, Axis, Legend, Title. A
            // Title slot is read as explicit no fill, and no slot at all drops the fill format,
            // which Fill rebuilds on its next access.
            if(!forceToUpdateFormat)
            {
                // 填充
                if(lineFormatModel.PlotArea != null)
                    Fill.Apply(lineFormatModel.PlotArea,context);
                else if(lineFormatModel.Axis != null)
                    Fill.Apply(lineFormatModel.Axis,context);
                else if(lineFormatModel.Legend != null)
                    Fill.Apply(lineFormatModel.Legend,context);
                else if(lineFormatModel.Title != null)
                    Fill.SolidColor.ColorType = SolidColorType.None;//表示无填充样式
                else
                    _fillFormat = null;
            }

            // The begin and end arrowheads are read only when present; otherwise their fields and
            // flags are not changed here.
            if(lineFormatModel.ValueTrackerA != null)
                ReadBeginArrowheadModel(lineFormatModel.ValueTrackerA);

            if(lineFormatModel.ValueTrackerB != null)
                ReadEndArrowheadModel(lineFormatModel.ValueTrackerB);

            // SeriesIndex holds the width in EMUs. A value of zero or more is converted to points
            // through the Weight setter; a negative value means no width and clears both the field
            // and the flag.
            if (lineFormatModel.SeriesIndex >= 0)
                Weight = FormulaUtil.EmuToPoints(lineFormatModel.SeriesIndex);
            else
            {
                _weight = -1;
                Remove(FormatProperty.Weight);
            }

            // Style is set from Mode on every read, so after a read it counts as locally set and
            // its theme value is not used.
            Style = ChartTypeHelper.FromModelCompoundLine(lineFormatModel.Mode);
            // This runs after Weight, so for SVG pictures the dash lengths are scaled by the width
            // just written.
            if (lineFormatModel.LineOptions != null)
                DashStyle = ChartTypeHelper.FromModelDashStyle(lineFormatModel.LineOptions.Format);
            else
                Remove(FormatProperty.DashStyle);

            // Cap style changes only when Kind has a value; otherwise its earlier value and flag
            // stay.
            if (lineFormatModel.Kind.HasValue)
                CapStyle = ChartTypeHelper.FromModelLineCap(lineFormatModel.Kind.Value);

            // The join style comes from whichever options object is present, checked in the order
            // DataOptions (Bevel), MarkerOptions (Round), BorderOptions (Miter). When none is
            // present, JoinStyle is left unchanged.
            if(lineFormatModel.DataOptions != null)
                JoinStyle = LineJoinStyle.Bevel;
            else if(lineFormatModel.MarkerOptions != null)
                JoinStyle = LineJoinStyle.Round;
            else if(lineFormatModel.BorderOptions != null)
                JoinStyle = LineJoinStyle.Miter;

            // Only the in alignment is mapped; any other value removes the InsetPen flag.
            if(lineFormatModel.AxisKind == OD.PenAlignment.@in)
                InsetPen = true;
            else
                Remove(FormatProperty.InsetPen);

            Reset();

        }

        /// <summary>
        /// 返回线条格式的存储模型，为写入准备数据。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isRead"></param>
        OD.ChartSeriesOptions3 WriteFormatModel(WorkbookContext3 context, bool isRead = true)
        {
            // An unchanged format hands back the read model itself, so a read followed by a write
            // gives back the input. With no read model, a new model is built.
            if (!Validate(false) && _readFormatModel != null)
                return _readFormatModel;

            OD.ChartSeriesOptions3 lineFormatModel = null;
            if (_readFormatModel != null)
                lineFormatModel = isRead ? _readFormatModel : _readFormatModel.Clone();
            else
                lineFormatModel = new OD.ChartSeriesOptions3();

            // reset fill format
            lineFormatModel.Title = null;
            lineFormatModel.Axis = null;
            lineFormatModel.PlotArea = null;
            lineFormatModel.Legend = null;
            // An invisible line is written as an empty ChartPlotArea in the Title slot, the same
            // marker Update reads as no fill. Otherwise the fill model goes into the slot matching
            // its runtime type.
            if(!_visible)
            {
                // no fill
                lineFormatModel.Title = new OD.ChartPlotArea();
            }
            // color format, including fill format (fill format is a part of line format)
            else if(_fillFormat != null)
            {
                // The fill model's type picks the slot: ChartFloor goes to PlotArea, ChartPlotArea
                // to Title, ChartAxisLink to Axis and ChartDataSeries to Legend. Any other type,
                // or a null fill format, leaves all four slots empty after the clearing above.
                var model = _fillFormat.Create(context,isRead);
                if(model is OD.ChartFloor)
                    lineFormatModel.PlotArea = model as OD.ChartFloor;
                else if(model is OD.ChartPlotArea)
                    lineFormatModel.Title = model as OD.ChartPlotArea;
                else if(model is OD.ChartAxisLink)
                    lineFormatModel.Axis = model as OD.ChartAxisLink;
                else if(model is OD.ChartDataSeries)
                    lineFormatModel.Legend = model as OD.ChartDataSeries;
            }

            // begin arrowhead settings
            lineFormatModel.ValueTrackerA = WriteArrowheadModel();

            // end arrowhead settings
            lineFormatModel.ValueTrackerB = WriteEndArrowheadModel();

            // weight
            if(Weight >=0)
                lineFormatModel.SeriesIndex = FormulaUtil.PointsToEmu(Weight);

            // line style
            if(TryAdd(FormatProperty.Style,true))
                lineFormatModel.Mode = ChartTypeHelper.ToModelCompoundLine(Style);

            // dash style
            if(TryAdd(FormatProperty.DashStyle,true))
                lineFormatModel.LineOptions = (OD.FormatHolder)ChartTypeHelper.ToModelDashStyle(DashStyle);

            // cap style
            if(TryAdd(FormatProperty.CapStyle,true))
                lineFormatModel.Kind = ChartTypeHelper.ToModelLineCap(CapStyle);

            // join style
            if(TryAdd(FormatProperty.JoinStyle,true))
            {
                // Each join style reuses the matching options object from the read model, itself
                // when isRead is true and a clone otherwise, or creates an empty one.
                switch(JoinStyle)
                {
                    case LineJoinStyle.Round:
                        if(_readFormatModel?.MarkerOptions != null)
                            lineFormatModel.MarkerOptions = isRead ? _readFormatModel.MarkerOptions : _readFormatModel.MarkerOptions.Clone();
                        else
                            lineFormatModel.MarkerOptions = new OD.DataOptions();
                        break;
                    case LineJoinStyle.Bevel:
                        if(_readFormatModel?.DataOptions != null)
                            lineFormatModel.DataOptions = isRead ? _readFormatModel.DataOptions : _readFormatModel.DataOptions.Clone();
                        else
                            lineFormatModel.DataOptions = new OD.MarkerOptions2();
                        break;
                    case LineJoinStyle.Miter:
                        // useDefaultValue is true only when a read model exists without
                        // BorderOptions. With the null check below, the border value is copied
                        // from the read model when that model had BorderOptions, and set to 800000
                        // in every other case.
                        var useDefaultValue = _readFormatModel != null && _readFormatModel.BorderOptions == null;
                        if(_readFormatModel?.BorderOptions != null)
                            lineFormatModel.BorderOptions = isRead ? _readFormatModel.BorderOptions : _readFormatModel.BorderOptions.Clone();
                        else
                            lineFormatModel.BorderOptions = new OD.BorderOptions();
                        if(_readFormatModel?.BorderOptions != null && !useDefaultValue)
                            lineFormatModel.BorderOptions.Border.Value = _readFormatModel.BorderOptions.Border.Value;
                        else
                        {
                            lineFormatModel.BorderOptions.Border.Value = 800000;
                        }
                        break;
                }
            }

            // inset pen
            if (_insetPen)
                lineFormatModel.AxisKind = OD.PenAlignment.@in;

            return lineFormatModel;
        }

        /// <summary>
        /// 返回箭头设置的存储模型，为写入准备数据。
        /// </summary>
        /// <returns></returns>
        private OD.ValueTracker WriteArrowheadModel()
        {
            // Starts from an empty tracker and fills only the fields whose flags are set, checked
            // with TryAdd and true. If none is set, null is returned, so the model's ValueTrackerA
            // is cleared.
            OD.ValueTracker arrowheadsProp = new OD.ValueTracker();
            bool changed = false;

            if(TryAdd(FormatProperty.BeginArrowheadStyle,true))
            {
                arrowheadsProp.Value = AutoShapeGeometryMap.ToArrowheadShape(BeginArrowheadStyle);
                changed = true;
            }
            if(TryAdd(FormatProperty.BeginArrowheadWidth,true))
            {
                arrowheadsProp.Mode = AutoShapeGeometryMap.ToArrowheadWidthKind(BeginArrowheadWidth);
                changed = true;
            }
            if(TryAdd(FormatProperty.BeginArrowheadLength,true))
            {
                arrowheadsProp.Kind = AutoShapeGeometryMap.ToArrowheadLengthKind(BeginArrowheadLength);
                changed = true;
            }

            if(changed)
                return arrowheadsProp;
            else
                return null;
        }

        /// <summary>
        /// 从存储的透视模型读取箭头的设置。
        /// </summary>
        /// <param name="arrowheadsProp">箭头设置的透视</param>
        private void ReadBeginArrowheadModel(OD.ValueTracker arrowheadsProp)
        {
            // The fields are written directly and all three flags are set together, so
            // WriteArrowheadModel later writes all three values back.
            _beginArrowheadStyle = AutoShapeGeometryMap.ToArrowheadStyle(arrowheadsProp.Value);
            _beginArrowheadWidth = AutoShapeGeometryMap.ToArrowheadWidth(arrowheadsProp.Mode);
            _beginArrowheadLength = AutoShapeGeometryMap.ToArrowheadLength(arrowheadsProp.Kind);

            Insert(FormatProperty.BeginArrowheadStyle, true);
            Insert(FormatProperty.BeginArrowheadWidth, true);
            Insert(FormatProperty.BeginArrowheadLength, true);
        }

        /// <summary>
        /// 返回结尾箭头设置的存储模型，为写入准备数据。
        /// </summary>
        /// <returns>结尾箭头设置的存储模型</returns>
        private OD.ValueTracker WriteEndArrowheadModel()
        {
            // Mirrors WriteArrowheadModel for the end arrowhead, which feeds ValueTrackerB.
            OD.ValueTracker arrowheadsProp = new OD.ValueTracker();
            bool changed = false;

            if (TryAdd(FormatProperty.EndArrowheadStyle, true))
            {
                arrowheadsProp.Value = AutoShapeGeometryMap.ToArrowheadShape(EndArrowheadStyle);
                changed = true;
            }
            if (TryAdd(FormatProperty.EndArrowheadWidth, true))
            {
                arrowheadsProp.Mode = AutoShapeGeometryMap.ToArrowheadWidthKind(EndArrowheadWidth);
                changed = true;
            }
            if (TryAdd(FormatProperty.EndArrowheadLength, true))
            {
                arrowheadsProp.Kind = AutoShapeGeometryMap.ToArrowheadLengthKind(EndArrowheadLength);
                changed = true;
            }

            if (changed)
                return arrowheadsProp;
            else
                return null;
        }

        /// <summary>
        /// 从存储的透视模型读取结尾箭头的设置。
        /// </summary>
        /// <param name="arrowheadsProp">箭头设置的透视</param>
        private void ReadEndArrowheadModel(OD.ValueTracker arrowheadsProp)
        {
            // Returns on null; Update also checks this before calling.
            if (arrowheadsProp == null)
                return;

            _endArrowheadStyle = AutoShapeGeometryMap.ToArrowheadStyle(arrowheadsProp.Value);
            _endArrowheadWidth = AutoShapeGeometryMap.ToArrowheadWidth(arrowheadsProp.Mode);
            _endArrowheadLength = AutoShapeGeometryMap.ToArrowheadLength(arrowheadsProp.Kind);

            Insert(FormatProperty.EndArrowheadStyle, true);
            Insert(FormatProperty.EndArrowheadWidth, true);
            Insert(FormatProperty.EndArrowheadLength, true);
        }

        /// <summary>
        /// 浅复制
        /// </summary>
        public LineFormatImpl Clone()
        {
            // The copy is built with only the shape: no theme source goes through the constructor
            // and no theme-scheme delegate is passed. _readFormatModel is not carried over, so
            // Create on the copy starts from a new model.
            var newLineFormat = new LineFormatImpl(_shape);
            if(_fillFormat != null)
                newLineFormat._fillFormat = _fillFormat.Clone();
            else
                newLineFormat._fillFormat = null;

            newLineFormat._beginArrowheadLength = _beginArrowheadLength;
            newLineFormat._beginArrowheadStyle = _beginArrowheadStyle;
            newLineFormat._beginArrowheadWidth = _beginArrowheadWidth;
            newLineFormat._dashStyle = _dashStyle;
            newLineFormat._capStyle = _capStyle;
            newLineFormat._joinStyle = _joinStyle;
            newLineFormat._endArrowheadLength = _endArrowheadLength;
            newLineFormat._endArrowheadStyle = _endArrowheadStyle;
            newLineFormat._endArrowheadWidth = _endArrowheadWidth;
            newLineFormat._insetPen = _insetPen;

            newLineFormat._style = _style;
            newLineFormat._visible = _visible;
            newLineFormat._weight = _weight;
            
            // Copying the flags keeps the same properties marked as locally set. _themeSource is
            // assigned directly, so the copy's getters fall back to the same theme as this object.
            newLineFormat.flags = flags;
            newLineFormat._themeSource = _themeSource;

            return newLineFormat;
        }
        #endregion // end of 底层实现

		#endregion
    }


}
