/*
 * Holds the font settings of a drawing text element as a node in a FlagNode tree: each property
 * has a local field plus a flag, and an unflagged property is read from the parent font, so a run
 * can inherit from its paragraph. Apply loads a DrawingObjectOptions or FontStyle2 model into the
 * fields, and Create writes the flagged properties back out, using Validate to decide what is
 * dirty. Name and ThemeFont exclude each other: setting one clears the other and its flag. The
 * font colour lives in a child FillFormat whose parent is kept in step with this node's parent.
 */
using System;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// IFontFormatのインプリメンテーションです。
    /// このクラスのリーフはフォントの非既定値を実装しています。リーフは最上位となる場合のみ実体を持ちます。
    /// プロパティがダーティかどうか調べるには Validateメソッドに引数 includeLeaf:true で呼び出します。
    /// </summary>
    internal class FontFormat : FlagNode<FontPropertyKind>, IFontFormat,
        IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.DrawingObjectOptions>,
        IConverter<FontStyle2>
    {
        /// <summary>
        /// Local values; a getter uses one only when its FontPropertyKind is reported for this node
        /// or there is no parent.
        /// </summary>
        private bool bold;
        private string? name;
        private bool italic;
        private ThemeFont themeFont;
        private double size;
        private bool strikethrough;
        private bool subscript;
        private bool superscript;
        private TextUnderlineType underline;
        /// <summary>
        /// Fill carrying the font colour; it becomes null after Apply calls SetFill(null), and the
        /// FillFormat property rebuilds it on demand.
        /// </summary>
        private FillFormat fill;

        private readonly IShapeInfo shapeInfo;
        /// <summary>
        /// Typed copy of the FlagNode parent, refreshed in OnParentChanged, that the getters ask
        /// for inherited values.
        /// </summary>
        private FontFormat? parent;
        /// <summary>
        /// Model last passed to Apply; Create edits it or a clone of it, so attributes this class
        /// does not set keep their loaded values.
        /// </summary>
        private OOModels.DrawingObjectOptions? model;
        /// <summary>
        /// Per-script font names captured in Apply; Create writes them back over the chosen name
        /// until ClearCache drops them.
        /// </summary>
        private string? eastAsianName;
        private string? latinName;
        private string? complexScriptName;

        /// <summary>
        /// The fill is parented to the parent's fill so colour inherits like the other properties.
        /// Defaults go into the fields without a flag, so they are not dirty and stay hidden while
        /// a parent exists: with a parent and a default Size of 10, Size still returns parent.Size
        /// until it is set.
        /// </summary>
        public FontFormat(IShapeInfo shapeInfo, FontFormat? parent = null, ChartTextDefaults? defaultProps = null) : base(parent)
        {
            this.shapeInfo = shapeInfo;
            fill = new FillFormat(shapeInfo, parent?.FillFormat);
            this.parent = parent;
            if (defaultProps != null)
            {
                if (defaultProps.Size is { } defaultSize)
                    size = defaultSize;
                if (defaultProps.Bold is { } defaultBold)
                    bold = defaultBold;
            }
        }


        #region public プロパティ

        public bool Bold
        {
            // Pattern shared by the flag-backed getters: when TryAdd reports this kind for this
            // node, or there is no parent, the local field wins; otherwise the parent is asked,
            // recursing up to the root.
            get { return TryAdd(FontPropertyKind.Bold) || parent is null ? bold : parent.Bold; }
            // Setters store the value and flag the kind, which stops inheritance and marks the
            // property for Create.
            set { bold = value; Insert(FontPropertyKind.Bold, true); }
        }

        /// <summary>
        /// Colour is not a font field; it reads through the fill, creating the fill if it is null.
        /// </summary>
        public IColorFormat Color => FillFormat.Color;

        public bool Italic
        {
            get { return TryAdd(FontPropertyKind.Italic) || parent is null ? italic : parent.Italic; }
            set { italic = value; Insert(FontPropertyKind.Italic, true); }
        }

        public FontFormat? ParentFont => parent;

        public string? Name
        {
            // Inherits only when neither Name nor ThemeFont is flagged here; otherwise a theme
            // font is resolved to a concrete name through the shape info, else the stored literal
            // name is returned.
            get { return !HasNameOrThemeFont() && parent is not null ? parent.Name : ResolveName(); }
            // ClearCache must follow, or the per-script names captured at load would overwrite the
            // new name in Create.
            set { SetNameCore(value); ClearCache(); }
        }

        public double Size
        {
            get { return TryAdd(FontPropertyKind.Size) || parent is null ? size : parent.Size; }
            set { size = value; Insert(FontPropertyKind.Size, true); }
        }

        public bool Strikethrough
        {
            get { return TryAdd(FontPropertyKind.Strikethrough) || parent is null ? strikethrough : parent.Strikethrough; }
            set { strikethrough = value; Insert(FontPropertyKind.Strikethrough, true);}
        }

        public bool Subscript
        {
            get { return TryAdd(FontPropertyKind.Subscript) || parent is null ? subscript : parent.Subscript; }
            set { subscript = value; Insert(FontPropertyKind.Subscript, true); }
        }

        public bool Superscript
        {
            get { return TryAdd(FontPropertyKind.Superscript) || parent is null ? superscript : parent.Superscript; }
            set { superscript = value; Insert(FontPropertyKind.Superscript, true); }
        }

        public TextUnderlineType Underline
        {
            get { return TryAdd(FontPropertyKind.Underline) || parent is null ? underline : parent.Underline; }
            set { underline = value; Insert(FontPropertyKind.Underline, true); }
        }

        public ThemeFont ThemeFont
        {
            get { return TryAdd(FontPropertyKind.ThemeFont) || parent is null ? themeFont : parent.ThemeFont; }
            // ClearCache follows for the same reason as in the Name setter.
            set { SetThemeFontCore(value); ClearCache(); }
        }

        #endregion

        public override bool Validate(bool includeLeaf = false)
        {
            // A dirty fill makes the whole font dirty whatever includeLeaf is; the fill itself is
            // checked without its leaves.
            if (fill != null && fill.Validate(false))
                return true;
            return base.Validate(includeLeaf);
        }

        #region 非公開メソッド

        private bool HasNameOrThemeFont() =>
            HasFlag(FontPropertyKind.Name) || HasFlag(FontPropertyKind.ThemeFont);

        /// <summary>
        /// Runs whenever the node is rewired, including the Parent assignment in TextRange, so that
        /// both parent and the fill's parent follow.
        /// </summary>
        protected override void OnParentChanged(IHierarchyNode<FontPropertyKind>? value) // 継承元のメソッドを破棄
        {
            parent = value as FontFormat;
            if (fill is not null)
            {
                if (parent is not null)
                    fill.Parent = parent.FillFormat;
                else
                    fill.Parent = null;
            }
        }

        private string? ResolveName()
        {
            // A theme font takes precedence over the stored name, which SetThemeFontCore has
            // already cleared.
            if (themeFont == ThemeFont.None)
                return name;
            else
                return shapeInfo.GetThemeFontName(themeFont);
        }

        private void SetNameCore(string? value)
        {
            // Theme placeholders for any script map to a theme font rather than a literal name:
            // "+mj-ea" becomes Major, "+mn-lt" Minor.
            if (value == "+mj-cs" || value == "+mj-ea" || value == "+mj-lt")
            {
                SetThemeFontCore(ThemeFont.Major);
                return;
            }
            else if (value == "+mn-cs" || value == "+mn-ea" || value == "+mn-lt")
            {
                SetThemeFontCore(ThemeFont.Minor);
                return;
            }
            // A literal name, null included, is flagged and resets the theme font to None with its
            // flag cleared, so Name and ThemeFont are never both flagged by this path.
            name = value;
            Insert(FontPropertyKind.Name, true);
            themeFont = ThemeFont.None;
            Insert(FontPropertyKind.ThemeFont, false);
        }

        private void SetThemeFontCore(ThemeFont value)
        {
            // Mirror of SetNameCore: flags the theme font and drops the literal name and its flag.
            themeFont = value;
            Insert(FontPropertyKind.ThemeFont, true);
            name = null;
            Insert(FontPropertyKind.Name, false);
        }

        #endregion

        #region 公開メソッド

        internal void ClearCache()
        {
            latinName = null;
            complexScriptName = null;
            eastAsianName = null;

            // Child fonts are cleared too, since the name they inherit changes with this one.
            foreach (IHierarchyNode<FontPropertyKind> child in Children)
            {
                if (child is FontFormat t)
                {
                    t.ClearCache();
                }
            }
        }


        /// <summary>
        /// The copy has no parent and shares the shape info; only flagged properties are copied,
        /// and the fill and loaded model are not.
        /// </summary>
        public FontFormat Clone() //独立したインスタンスを作成して返す
        {
            FontFormat res = new(shapeInfo);
            CopyTo(res);
            return res;
        }

        /// <summary>
        /// Copies the flagged properties onto res as Clone does (TextBody hands the copy over to a new
        /// font when it reloads).
        /// </summary>
        internal void CopyTo(FontFormat res)
        {
            // Each flagged kind goes through the copy's public setter, so the copy flags it as
            // well; the value read is the getter's, which for a flagged kind is the local field.
            foreach (FontPropertyKind key in System.Enum.GetValues(typeof(FontPropertyKind)))
            {
                if (HasFlag(key))
                {
                    switch (key)
                    {
                    case FontPropertyKind.Bold:
                        res.Bold = Bold;
                        break;
                    case FontPropertyKind.Italic:
                        res.Italic = Italic;
                        break;
                    case FontPropertyKind.Name:
                        res.Name = Name;
                        break;
                    case FontPropertyKind.Size:
                        res.Size = Size;
                        break;
                    case FontPropertyKind.Strikethrough:
                        res.Strikethrough = Strikethrough;
                        break;
                    case FontPropertyKind.Subscript:
                        res.Subscript = Subscript;
                        break;
                    case FontPropertyKind.Superscript:
                        res.Superscript = Superscript;
                        break;
                    case FontPropertyKind.ThemeFont:
                        res.ThemeFont = ThemeFont;
                        break;
                    case FontPropertyKind.Underline:
                        res.Underline = Underline;
                        break;
                    }
                }
            }
        }


        #endregion

        /// <summary>
        /// Rebuilt lazily after SetFill(null), again parented to the parent's fill.
        /// </summary>
        internal FillFormat FillFormat
        {
            get
            {
                if (fill is null)
                    fill = new FillFormat(shapeInfo, parent?.FillFormat);
                return fill;
            }
        }

        public void Apply(OOModels.DrawingObjectOptions options, WorkbookContext3? modelContext)
        {
            // Detach comes before every setter call below and Reset after the last one, bracketing
            // the load; the loaded model is kept for Create.
            Detach();
            model = options;

            // Primary, Secondary and Tertiary image names are stored as the Latin, East Asian and
            // complex-script names.
            if (options.PrimaryImage != null)
            {
                latinName = options.PrimaryImage.ImageName;
            }
            if (options.SecondaryImage != null)
            {
                eastAsianName = options.SecondaryImage.ImageName;
            }
            if (options.TertiaryImage != null)
            {
                complexScriptName = options.TertiaryImage.ImageName;
            }

            // 実際に適用するフォント名は以下の優先順位
            if(!string.IsNullOrEmpty(latinName))
            {
                // Latin wins over East Asian, which wins over complex script, and empty names are
                // skipped; a placeholder such as "+mn-lt" becomes ThemeFont.Minor. No ClearCache
                // here, so the captured names stay for Create.
                SetNameCore(latinName);
            }
            else if (!string.IsNullOrEmpty(eastAsianName))
            {
                SetNameCore(eastAsianName);
            }
            else if (!string.IsNullOrEmpty(complexScriptName))
            {
                SetNameCore(complexScriptName);
            }

            if (options.ZOrderSet)
            {
                // sz は1/100の単位
                double sz = options.ZOrder / 100d;
                // For example a ZOrder of 1050 gives 10.5 points, assigned through the setter only
                // when the local size is not already 10.5.
                if (size != sz)
                    Size = sz;
            }
            else
            {
                // With no size in the model the Size flag is cleared, so the getter falls back to
                // the parent.
                Insert(FontPropertyKind.Size, false);
            }

            if (options.LockedSet)
            {
                Bold = options.Locked;
            }

            if (options.HiddenSet)
            {
                Italic = options.Hidden;
            }

            if (options.CropSet)
            {
                // Single and double strikes both map to true.
                Strikethrough = options.Crop == OOModels.StrikeStyle.sngStrike || options.Crop == OOModels.StrikeStyle.dblStrike;
            }

            if (options.TransformSet)
            {
                Underline = ChartTypeHelper.FromModelUnderline(options.Transform);
            }

            // Any non-zero offset, positive or negative, turns on Subscript; Superscript is not
            // changed here.
            if (options.Data != null && options.Data.Value != 0)
            {
                Subscript = true; //上付きは取れない
            }
            else
            {
                Subscript = false;
            }

            // The first fill slot present wins, in this order; FillFormat alone means no fill and
            // is recorded as colour type None, and with no slot the fill node is dropped.
            if (options.LineFormat != null)
            {
                FillFormat.Apply(options.LineFormat, modelContext);
            }
            else if (options.FillFormat != null)
            {
                FillFormat.Color.ColorType = SolidColorType.None; //Fill.None
            }
            else if (options.Format != null)
            {
                FillFormat.Apply(options.Format, modelContext);
            }
            else if (options.EffectFormat != null)
            {
                FillFormat.Apply(options.EffectFormat, modelContext);
            }
            else if (options.TextFormat != null)
            {
                FillFormat.Apply(options.TextFormat, modelContext);
            }
            else
            {
                SetFill(null);
            }

            //Detach を呼ばずにセットすると対応する dirty ビットがセットされないので Reset を呼ぶ
            Reset();
        }

        /// <summary>
        /// Swaps node out of the tree: its children move to replacement, replacement takes node's
        /// place under the same parent, and node is detached. With a null node nothing happens, so
        /// replacement is not attached either.
        /// </summary>
        private void ReplaceNode<T>(FlagNode<T>? node, FlagNode<T>? replacement)
        {
            if (node is not null)
            {
                node.ReparentChildren(replacement);

                if (replacement is not null)
                    replacement.Parent = node.Parent;
                node.Parent = null;
            }
        }

        /// <summary>
        /// With null, the old fill's children lose their parent and the FillFormat property later
        /// builds a fresh fill.
        /// </summary>
        private void SetFill(FillFormat? value)
        {
            ReplaceNode(fill, value);
            fill = value;

        }

        /// <summary>
        /// Builds the options model for saving: deep true edits and returns the loaded model
        /// itself, deep false a clone of it, and without a loaded model a new one is filled.
        /// </summary>
        public OOModels.DrawingObjectOptions Create(WorkbookContext3 modelContext, bool deep = true)
        {
            if (!Validate(true))
                return new OOModels.DrawingObjectOptions(); //ダーティでなければ変更なしの要求のはずなので、dummyで使われない値をセットしたオブジェクトを返す 
            //OOModels.DrawingObjectOptions返却オブジェクトをそのまま使用する場合、何も変更されていないのにダーティにしてしまう
            OOModels.DrawingObjectOptions? result = null;
            if (model != null)
            {
                result = (deep) ? model : model.Clone(); //cloneよ
            }
            else
            {
                result = new OOModels.DrawingObjectOptions();
            }

            // A flagged literal name goes to all three script slots, creating any missing slot.
            if (Validate(FontPropertyKind.Name, true))
            {
                string? fontName = Name;
                if(result.PrimaryImage == null)
                {
                    result.PrimaryImage = new OOModels.ShapeImageData();
                }
                result.PrimaryImage.ImageName = fontName;
                if(result.SecondaryImage == null)
                {
                    result.SecondaryImage = new OOModels.ShapeImageData();
                }
                result.SecondaryImage.ImageName = fontName;
                if(result.TertiaryImage == null)
                {
                    result.TertiaryImage = new OOModels.ShapeImageData();
                }
                result.TertiaryImage.ImageName = fontName;
            }
            else if(Validate(FontPropertyKind.ThemeFont, true) && ThemeFont != ThemeFont.None)
            {
                // ThemeFont
                if(result.PrimaryImage == null)
                {
                    result.PrimaryImage= new OOModels.ShapeImageData();
                }
                // Major writes "+mj-lt", "+mj-ea" and "+mj-cs", Minor the "+mn-" forms, the same
                // strings SetNameCore maps back on load.
                result.PrimaryImage.ImageName = (ThemeFont == ThemeFont.Major) ? "+mj-lt" : "+mn-lt";
                if(result.SecondaryImage == null)
                {
                    result.SecondaryImage= new OOModels.ShapeImageData();
                }
                result.SecondaryImage.ImageName = (ThemeFont == ThemeFont.Major) ? "+mj-ea" : "+mn-ea";
                if(result.TertiaryImage== null)
                {
                    result.TertiaryImage= new OOModels.ShapeImageData();
                }
                result.TertiaryImage.ImageName = (ThemeFont == ThemeFont.Major) ? "+mj-cs" : "+mn-cs";
            }

            // Load時に保持しておいたフォント情報の書き戻し
            if (!string.IsNullOrEmpty(latinName) ||
                !string.IsNullOrEmpty(eastAsianName) ||
                !string.IsNullOrEmpty(complexScriptName)
                )
            {
                // This runs after the name logic, so each non-empty captured name overrides its
                // slot; only ClearCache, run when Name or ThemeFont is set, lets a new name reach
                // every slot.
                if (!string.IsNullOrEmpty(latinName))
                {
                    if(result.PrimaryImage == null)
                    {
                        result.PrimaryImage = new OOModels.ShapeImageData();
                    }
                    result.PrimaryImage.ImageName = latinName;
                }
                if (!string.IsNullOrEmpty(eastAsianName))
                {
                    if(result.SecondaryImage == null)
                    {
                        result.SecondaryImage = new OOModels.ShapeImageData();
                    }
                    result.SecondaryImage.ImageName = eastAsianName;
                }
                if (!string.IsNullOrEmpty(complexScriptName))
                {
                    if(result.TertiaryImage == null)
                    {
                        result.TertiaryImage = new OOModels.ShapeImageData();
                    }
                    result.TertiaryImage.ImageName = complexScriptName;
                }
            }


            // Sizes below 1 are not written; 10.5 becomes 1050, and the int cast truncates finer
            // fractions, so 10.555 gives 1055.
            if (Validate(FontPropertyKind.Size, true) && Size >= 1)
            {
                int sizeValue = (int)(Size * 100);
                result.ZOrder = sizeValue;
            }
            else
            {
                // An unflagged property is zeroed with its Set flag turned off; the same holds for
                // Bold, Italic, Strikethrough and Underline below.
                result.ZOrder = 0;
                result.ZOrderSet = false;
            }

            if (Validate(FontPropertyKind.Bold, true))
            {
                result.Locked = Bold;
            }
            else
            {
                result.Locked = false;
                result.LockedSet = false;
            }

            if (Validate(FontPropertyKind.Italic, true))
            {
                result.Hidden = Italic;
            }
            else
            {
                result.Hidden = false;
                result.HiddenSet = false;
            }

            if (Validate(FontPropertyKind.Strikethrough, true))
            {
                // True always writes a single strike, so a double strike read in Apply comes back
                // as single.
                result.Crop = Strikethrough ? OOModels.StrikeStyle.sngStrike : OOModels.StrikeStyle.noStrike;
            }
            else
            {
                result.Crop = OOModels.StrikeStyle.noStrike;
                result.CropSet = false;
            }

            if (Validate(FontPropertyKind.Underline, true))
            {
                result.Transform = ChartTypeHelper.ToModelUnderline(Underline);
            }
            else
            {
                result.Transform = OOModels.UnderlineStyle.none;
                result.TransformSet = false;
            }

            // An existing offset is kept while Subscript or Superscript is on; otherwise
            // Subscript, checked first, writes -25000 and Superscript 30000. With neither on, the
            // offset is removed.
            if (Subscript && result.Data == null)
            {
                result.Data = new OOModels.OoIntSettingD() { Value = -25000 };
            }
            else if (Superscript && result.Data == null)
            {
                result.Data = new OOModels.OoIntSettingD() { Value = 30000 };
            }
            else if (!Subscript && !Superscript)
            {
                result.Data = null;
                result.DataSet = false;
            }

            // All fill slots are cleared first, so only the slot matching the fill model's type is
            // filled below.
            result.LineFormat = null;
            result.Format = null;
            result.EffectFormat = null;
            result.TextBodyFormat = null;
            result.FillFormat = null;
            result.TextFormat = null;

            if (fill is not null && fill.Validate(true))
            {
                // The runtime type of the fill model picks the slot; a type not listed leaves
                // every slot empty.
                OOModels.ChartElement2? fillModel = fill.Create(modelContext, deep);
                if (fillModel is OOModels.ChartFloor chartFloor)
                {
                    result.LineFormat = chartFloor;
                }
                else if (fillModel is OOModels.ChartAxisLink axisLink)
                {
                    result.TextFormat = axisLink;
                }
                else if (fillModel is OOModels.ChartDataPoint dataPoint)
                {
                    result.Format = dataPoint;
                }
                else if (fillModel is OOModels.ChartDataSeries dataSeries)
                {
                    result.EffectFormat = dataSeries;
                }
                else if (fillModel is OOModels.ChartPlotArea plotArea)
                {
                    result.FillFormat = plotArea;
                }
            }

            return result;

        }

        public void Apply(FontStyle2 style, WorkbookContext3? modelContext)
        {
            // Every property is assigned, so all of them become flagged.
            Bold = style.Bold;
            Italic = style.Italic;
            Name = style.Name;
            // Name is set first, so a non-None scheme then replaces the literal name; a None
            // scheme leaves the name in place.
            if (style.Scheme != ThemeFont.None)
                ThemeFont = style.Scheme;
            Size = style.Size;
            Underline = ChartTypeHelper.ToTextUnderlineType(style.Underline);
            Strikethrough = style.Strike;
            // VertAlign is tested bit by bit, so both flags are set when both bits are present.
            Subscript = (style.VertAlign & ScriptPosition.Subscript) == ScriptPosition.Subscript;
            Superscript = (style.VertAlign & ScriptPosition.Superscript) == ScriptPosition.Superscript;
            ((IConverter<ExcelColor>)FillFormat.SolidColor).Apply(style.Color, modelContext);
        }

        FontStyle2 IConverter<FontStyle2>.Create(WorkbookContext3 modelContext, bool deep)
        {
            // Uses effective values, inherited ones included, not just flagged ones.
            FontStyle2 res = new();
            res.Bold = Bold;
            res.Italic = Italic;
            res.Name = Name;
            res.Scheme = ThemeFont;
            res.Size = Size;
            res.Underline = ChartTypeHelper.ToUnderlineType(Underline);
            res.Strike = Strikethrough;
            // Subscript wins when both are on; with neither on, VertAlign keeps its default.
            if (Subscript)
                res.VertAlign = ScriptPosition.Subscript;
            else if (Superscript)
                res.VertAlign = ScriptPosition.Superscript;
            // Colour is written only when the fill exists and its solid colour is dirty and not
            // None.
            if (fill is not null && fill.SolidColor.Validate(true) && fill.SolidColor.ColorType != SolidColorType.None)
                res.Color = ((IConverter<ExcelColor>)fill.SolidColor).Create(modelContext, deep);
            return res;
        }
    }
}
