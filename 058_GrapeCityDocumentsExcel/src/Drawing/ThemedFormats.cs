/*
 * Combines two font formats, or two colour formats, into one read view. A property getter takes
 * the override format's value when that format exists and has the property set locally; otherwise
 * it takes the base format's value. Setters and hierarchy changes go to the base format only, so
 * the override layer is read-only through these types. The font overlay's Color builds a colour
 * overlay over both layers' colours, so colour reads follow the same precedence.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class FontFormatOverlay : IHierarchyNode<FontPropertyKind>, IFontFormat
    {
        private IFontFormat _firstFormat;
        private IFontFormat _secondFormat;

        /// <summary>
        /// The override may be null, and the getters then fall back to the base alone. The base is
        /// expected to be non-null, since the getters and setters dereference it.
        /// </summary>
        public FontFormatOverlay(IFontFormat firstFormat, IFontFormat secondFormat)
        {
            this.BaseFormat = firstFormat;
            this.OverrideFormat = secondFormat;
        }

        /// <summary>
        /// 第一格式，属性优先级低。
        /// </summary>
        public IFontFormat BaseFormat
        {
            get { return _firstFormat; }
            private set
            {
                _firstFormat = value;
            }
        }

        /// <summary>
        /// 第二格式。属性优先级高。
        /// </summary>
        public IFontFormat OverrideFormat
        {
            get { return _secondFormat; }
            private set
            {
                _secondFormat = value;
            }
        }

        /// <summary>
        /// The layers are also viewed as hierarchy nodes, so their per-property set flags can be
        /// queried; the property getters rely on this for the override layer.
        /// </summary>
        IHierarchyNode<FontPropertyKind> FirstFormatSource
        {
            get { return BaseFormat as IHierarchyNode<FontPropertyKind>; }
        }

        IHierarchyNode<FontPropertyKind> SecondFormatSource
        {
            get { return OverrideFormat as IHierarchyNode<FontPropertyKind>; }
        }

        #region 格式属性
        public bool Bold
        {
            get{
                // Validate with false checks only the override's own flag, not its parents, so an
                // override that merely inherits Bold does not win. Example: with base Bold false
                // and Bold set to true on the override, the getter gives true. Setting Bold to
                // false then writes the base, and the getter still returns true.
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Bold, false))
                {
                    return OverrideFormat.Bold;
                }
                return BaseFormat.Bold;
            }

            // Setters write the base layer only; any value set on the override stays in force.
            set{ BaseFormat.Bold = value;}
        }

        public IColorFormat Color
        {
            // A new overlay is built on every read, pairing the two layers' colours, so callers
            // should compare colour values rather than references. Writes through the returned
            // object reach the base colour.
            get { return new ColorFormatOverlay( BaseFormat.Color as SolidColorFormat, OverrideFormat == null ? null : OverrideFormat.Color as SolidColorFormat);}
        }

        public bool Italic
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Italic, false))
                {
                    return OverrideFormat.Italic;
                }
                return BaseFormat.Italic;
            }

            set{ BaseFormat.Italic = value;}

        }

        public string Name
        {
            get{
                // Name, Size and the other font properties use the same override-then-base rule as
                // Bold.
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Name, false))
                {
                    return OverrideFormat.Name;
                }
                return BaseFormat.Name;
            }

            set{ BaseFormat.Name = value;}
        }

        public double Size
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Size, false))
                {
                    return OverrideFormat.Size;
                }
                return BaseFormat.Size;
            }

            set{ BaseFormat.Size = value;}
        }

        public bool Strikethrough
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Strikethrough, false))
                {
                    return OverrideFormat.Strikethrough;
                }
                return BaseFormat.Strikethrough;
            }

            set{ BaseFormat.Strikethrough = value;}
        }

        public bool Subscript
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Subscript, false))
                {
                    return OverrideFormat.Subscript;
                }
                return BaseFormat.Subscript;
            }

            set { BaseFormat.Subscript = value; }
        }

        public bool Superscript
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Superscript, false))
                {
                    return OverrideFormat.Superscript;
                }
                return BaseFormat.Superscript;
            }

            set { BaseFormat.Superscript = value; }
        }

        public ThemeFont ThemeFont
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.ThemeFont, false))
                {
                    return OverrideFormat.ThemeFont;
                }
                return BaseFormat.ThemeFont;
            }

            set{ BaseFormat.ThemeFont = value;}
        }

        public TextUnderlineType Underline
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(FontPropertyKind.Underline, false))
                {
                    return OverrideFormat.Underline;
                }
                return BaseFormat.Underline;
            }

            set { BaseFormat.Underline = value; }
        }
        #endregion
        #region IHierarchyNode

        /// <summary>
        /// The property counts as set if either layer has set it. As in the getters, a null
        /// override is skipped.
        /// </summary>
        public bool Validate(FontPropertyKind key, bool includeOverride)
        {
            return FirstFormatSource.Validate(key, includeOverride) || (OverrideFormat != null && SecondFormatSource.Validate(key, includeOverride));
        }

        // The remaining node members follow the getters and setters above: checks read both
        // layers, and changes go to the base format only.
        public bool TryAdd(FontPropertyKind key, bool includeParent = false)
        {
            return FirstFormatSource.TryAdd(key, includeParent) || SecondFormatSource.TryAdd(key, includeParent);
        }

        public bool Validate(bool includeParent = false)
        {
            return FirstFormatSource.Validate(includeParent) || SecondFormatSource.Validate(includeParent);
        }

        /// <summary>
        /// Flag changes go to the base node, so Insert marks the same layer the setters write to.
        /// </summary>
        public void Insert(FontPropertyKind key, bool set) { FirstFormatSource.Insert(key, set); }
        public void Dirty(FontPropertyKind key) { FirstFormatSource.Dirty(key); }
        public void Remove(FontPropertyKind key) { FirstFormatSource.Remove(key); }
        public void Remove() { FirstFormatSource.Remove(); }
        public void Detach() { FirstFormatSource.Detach(); }
        public void Reset() { FirstFormatSource.Reset(); }
        /// <summary>
        /// Root state, parent and children are those of the base node; the overlay adds no node of
        /// its own to the hierarchy.
        /// </summary>
        public bool IsRoot { get { return FirstFormatSource.IsRoot; } }

        public IHierarchyNode<FontPropertyKind> Parent
        {
            get { return FirstFormatSource.Parent; }
            set { FirstFormatSource.Parent = value; }
        }

        public IHierarchyNode<FontPropertyKind>[] Children { get { return FirstFormatSource.Children; } }
        public void AddChild(IHierarchyNode<FontPropertyKind> child) { FirstFormatSource.AddChild(child); }
        public void RemoveChild(IHierarchyNode<FontPropertyKind> child) { FirstFormatSource.RemoveChild(child); }
        #endregion
    }

    internal partial class ColorFormatOverlay : IColorFormat, IHierarchyNode<ColorProperty>
    {
        private IColorFormat _firstFormat;
        private IColorFormat _secondFormat;

        /// <summary>
        /// Uses the same layering as the font overlay: the override may be null, and the base is
        /// dereferenced by the getters and setters.
        /// </summary>
        public ColorFormatOverlay(IColorFormat firstFormat, IColorFormat secondFormat)
        {
            this.BaseFormat = firstFormat;
            this.OverrideFormat = secondFormat;
        }

        /// <summary>
        /// 第一格式，属性优先级低。
        /// </summary>
        public IColorFormat BaseFormat
        {
            get { return _firstFormat; }
            private set
            {
                _firstFormat = value;
            }
        }

        /// <summary>
        /// 第二格式。属性优先级高。
        /// </summary>
        public IColorFormat OverrideFormat
        {
            get { return _secondFormat; }
            private set
            {
                _secondFormat = value;
            }
        }

        IHierarchyNode<ColorProperty> FirstFormatSource
        {
            get { return BaseFormat as IHierarchyNode<ColorProperty>; }
        }

        IHierarchyNode<ColorProperty> SecondFormatSource
        {
            get { return OverrideFormat as IHierarchyNode<ColorProperty>; }
        }

        #region 格式属性
        public double Brightness
        {
            get{
                // The override wins only when its own Brightness flag is set, checked without
                // parents.
                if (OverrideFormat != null && SecondFormatSource.Validate(ColorProperty.Brightness, false))
                {
                    return OverrideFormat.Brightness;
                }
                return BaseFormat.Brightness;
            }

            set { BaseFormat.Brightness = value; }
        }

        public SolidColorType ColorType
        {
            get{
                // ColorType, ObjectThemeColor and TintAndShade follow the same rule as Brightness.
                if (OverrideFormat != null && SecondFormatSource.Validate(ColorProperty.ColorType, false))
                {
                    return OverrideFormat.ColorType;
                }
                return BaseFormat.ColorType;
            }

            set { BaseFormat.ColorType = value; }
        }

        public ThemeColor ObjectThemeColor
        {
            get{
                if (OverrideFormat != null && SecondFormatSource.Validate(ColorProperty.ObjectThemeColor, false))
                {
                    return OverrideFormat.ObjectThemeColor;
                }
                return BaseFormat.ObjectThemeColor;
            }

            set { BaseFormat.ObjectThemeColor = value; }
        }

        public Color2 RgbColor
        {
            get
            {
                // RGB precedence is decided by the RGB flag. The value is converted from
                // System.Drawing.Color to Color2 by an explicit cast here, and back again in the
                // setter.
                if (OverrideFormat != null && SecondFormatSource.Validate(ColorProperty.RGB, false))
                {
                    return (Color2)OverrideFormat.RGB;
                }
                return (Color2)BaseFormat.RGB;
            }

            set
            {
                BaseFormat.RGB = (System.Drawing.Color)value;
            }
        }

        /// <summary>
        /// The interface's RGB goes through RgbColor, so both views share one precedence rule and
        /// one write path to the base.
        /// </summary>
        System.Drawing.Color IColorFormat.RGB
        {
            get { return (System.Drawing.Color)RgbColor; }
            set { RgbColor = (Color2)value; }
        }

        public double TintAndShade
        {
            get
            {
                if (OverrideFormat != null && SecondFormatSource.Validate(ColorProperty.TintAndShade, false))
                {
                    return OverrideFormat.TintAndShade;
                }
                return BaseFormat.TintAndShade;
            }

            set { BaseFormat.TintAndShade = value; }
        }
        #endregion
        #region IHierarchyNode

        public bool Validate(ColorProperty key, bool includeOverride)
        {
            // As in the getters, a null override is skipped.
            return FirstFormatSource.Validate(key, includeOverride) || (OverrideFormat != null && SecondFormatSource.Validate(key, includeOverride));
        }

        // The remaining node members follow the getters and setters above: checks read both
        // layers, and changes go to the base format only.
        public bool TryAdd(ColorProperty key, bool includeParent = false)
        {
            return FirstFormatSource.TryAdd(key, includeParent) || SecondFormatSource.TryAdd(key, includeParent);
        }

        public bool Validate(bool includeParent = false)
        {
            return FirstFormatSource.Validate(includeParent) || SecondFormatSource.Validate(includeParent);
        }

        /// <summary>
        /// Flag edits go to the base node only, matching where the setters write, so the override's
        /// flags are never changed through this overlay.
        /// </summary>
        public void Insert(ColorProperty key, bool set) { FirstFormatSource.Insert(key, set); }
        public void Dirty(ColorProperty key) { FirstFormatSource.Dirty(key); }
        public void Remove(ColorProperty key) { FirstFormatSource.Remove(key); }
        public void Remove() { FirstFormatSource.Remove(); }
        public void Detach() { FirstFormatSource.Detach(); }
        public void Reset() { FirstFormatSource.Reset(); }
        public bool IsRoot { get { return FirstFormatSource.IsRoot; } }

        /// <summary>
        /// Parent and Children are those of the base node; setting Parent moves the base within the
        /// hierarchy.
        /// </summary>
        public IHierarchyNode<ColorProperty> Parent
        {
            get { return FirstFormatSource.Parent; }
            set { FirstFormatSource.Parent = value; }
        }

        public IHierarchyNode<ColorProperty>[] Children { get { return FirstFormatSource.Children; } }
        public void AddChild(IHierarchyNode<ColorProperty> child) { FirstFormatSource.AddChild(child); }
        public void RemoveChild(IHierarchyNode<ColorProperty> child) { FirstFormatSource.RemoveChild(child); }
        #endregion
    }
}
