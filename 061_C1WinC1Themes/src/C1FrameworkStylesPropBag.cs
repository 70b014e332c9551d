/*
 * Describes the theme property tree for a framework-drawn element. A state style bag holds font,
 * background, color, spacing, border, corner and text-layout settings, and a style bag adds Hot,
 * Pressed, HotPressed and Disabled copies of it. Small bags cover border and corner details. Each
 * bag registers its children in InitChildren and answers per-child defaults in
 * GetChildPropDefaultValue by matching the child's name relative to the bag, with nested children
 * written with a backslash, such as Padding\Left. Names a bag does not match go to its base class,
 * so a derived bag's switch is tried before its parent's.
 */
using System.Drawing;
using C1.Framework;
using System.Drawing.Design;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Style for one visual state: the settings a framework element can take in a single state,
    /// with defaults supplied by GetChildPropDefaultValue below.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1FrameworkStateStylePropBag : ThemeItem
    {
        /// <summary>
        /// These static and constant defaults are handed out by GetChildPropDefaultValue. A default
        /// only takes effect once a case there returns it, so a new property needs a value here and
        /// a matching case there.
        /// </summary>
        private static readonly ThemeBackground defaultBackground = ThemeBackground.Transparent;
        private static readonly Color defaultForeColor = Color.Transparent;

        private static readonly Color defaultColor = Color.Black;
        /// <summary>
        /// These defaults belong to the background image. The label image further down has its own
        /// pair.
        /// </summary>
        private const ImageAlignment defaultBackImageAlignment = ImageAlignment.LeftTop;
        private const ImageScaling defaultBackImageScaling = ImageScaling.TileStretch;
        // LABELS STRINGFORMAT PROPERTIES

        private const bool defaultWordWrap = true;
        private const Alignment defaultHorAlignment = Alignment.NotSet;
        private const Alignment defaultVertAlignment = Alignment.NotSet;
        private const ImageAlignment defaultImageAlignment = ImageAlignment.LeftTop;
        /// <summary>
        /// The label image defaults to Clip, unlike the back image's TileStretch, so the two
        /// scaling settings are independent children with different defaults.
        /// </summary>
        private const ImageScaling defaultImageScaling = ImageScaling.Clip;
        private const StringTrimming defaultTrimming = StringTrimming.None;
        private const bool defaultShadow = false;

        /// <summary>
        /// Registers the child properties in a fixed order. The Name given to each one is the key
        /// the default switch matches, so renaming a child here without renaming its case sends it
        /// to the base default.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new FontProp() { Name = "Font" });

            Children.AddInt(new BackgroundProp() { Name = "Background" });
            Children.AddInt(new ImageProp() { Name = "BackImage" });
            Children.AddInt(new EnumProp<ImageAlignment>() { Name = "BackImageAlignment" });
            Children.AddInt(new EnumProp<ImageScaling>() { Name = "BackImageScaling" });

            Children.AddInt(new ColorProp() { Name = "ForeColor" });

            // Padding and Margins are thickness properties whose sides are matched one by one in
            // the default switch, as Padding\Left through Margins\Bottom.
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            // The zero defaults for the Corners sides come from this class's switch
            // (Corners\LeftTop and the others). Border's color and thickness defaults are in
            // C1FrameworkBorderPropBag's own override.
            Children.AddInt(new C1FrameworkBorderPropBag() { Name = "Border" });
            Children.AddInt(new C1FrameworkCornersPropBag() { Name = "Corners" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });

            // LABELS STRINGFORMAT PROPERTIES
            Children.AddInt(new EnumProp<Alignment>() { Name = "HorizontalAlignment" });
            Children.AddInt(new EnumProp<Alignment>() { Name = "VerticalAlignment" });
            Children.AddInt(new EnumProp<ImageAlignment>() { Name = "ImageAlignment" });
            Children.AddInt(new EnumProp<ImageScaling>() { Name = "ImageScaling" });
            Children.AddInt(new BoolProp() { Name = "WordWrap" });
            Children.AddInt(new EnumProp<StringTrimming>() { Name = "Trimming" });
            // Format is a free string whose default is the empty string.
            Children.AddInt(new StringProp() { Name = "Format" });
            Children.AddInt(new BoolProp() { Name = "Shadow" });
        }

        /// <summary>
        /// Returns the default for a child by its name relative to this bag. For example, the Top
        /// side of Padding arrives as Padding\Top and gets 0, while Font and BackImage have no case
        /// and fall through to the base class.
        /// </summary>
        public override DefaultValue GetChildPropDefaultValue(ThemePropBase child)
        {
            switch (child.GetRelativeName(this))
            {
                case "Background": return new DefaultValue(defaultBackground);
                case "BackImageAlignment": return new DefaultValue(defaultBackImageAlignment);
                case "BackImageScaling": return new DefaultValue(defaultBackImageScaling);
                case "ForeColor": return new DefaultValue(defaultForeColor);
                case "Padding\\Left": return new DefaultValue((int)0);
                case "Padding\\Top": return new DefaultValue((int)0);
                case "Padding\\Right": return new DefaultValue((int)0);
                case "Padding\\Bottom": return new DefaultValue((int)0);
                case "Corners\\LeftTop": return new DefaultValue((int)0);
                case "Corners\\RightTop": return new DefaultValue((int)0);
                case "Corners\\RightBottom": return new DefaultValue((int)0);
                case "Corners\\LeftBottom": return new DefaultValue((int)0);
                case "Margins\\Left": return new DefaultValue((int)0);
                case "Margins\\Top": return new DefaultValue((int)0);
                case "Margins\\Right": return new DefaultValue((int)0);
                case "Margins\\Bottom": return new DefaultValue((int)0);
                case "HorizontalAlignment": return new DefaultValue(defaultHorAlignment);
                case "VerticalAlignment": return new DefaultValue(defaultVertAlignment);
                case "ImageAlignment": return new DefaultValue(defaultImageAlignment);
                case "ImageScaling": return new DefaultValue(defaultImageScaling);
                case "WordWrap": return new DefaultValue(defaultWordWrap);
                case "Trimming": return new DefaultValue(defaultTrimming);
                case "Format": return new DefaultValue(string.Empty);
                case "Shadow": return new DefaultValue(defaultShadow);
                default:
                    return base.GetChildPropDefaultValue(child);
            }
        }

        /// <summary>
        /// Reports the InitChildren attribute; the derived style bag below returns the same value.
        /// </summary>
        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    /// <summary>
    /// Full style of an element: the normal-state settings inherited from
    /// C1FrameworkStateStylePropBag plus one nested state bag each for Hot, Pressed, HotPressed and
    /// Disabled. The nested bags are plain state bags, so they carry no states of their own and the
    /// tree stops one level down.
    /// </summary>
    public class C1FrameworkStylePropBag : C1FrameworkStateStylePropBag
    {
        protected override void InitChildren()
        {
            // Base properties are registered first, so the four state bags follow them in child
            // order.
            base.InitChildren();

            Children.AddInt(new C1FrameworkStateStylePropBag() { Name = "Hot", Description = "Hot style" });
            Children.AddInt(new C1FrameworkStateStylePropBag() { Name = "Pressed", Description = "Pressed style" });
            // The Name stays HotPressed, which is what GetChildPropDefaultValue compares;
            // Hot&Pressed is only the DisplayName.
            Children.AddInt(new C1FrameworkStateStylePropBag() { Name = "HotPressed", DisplayName = "Hot&Pressed", Description = "Hot & Pressed style" });
            Children.AddInt(new C1FrameworkStateStylePropBag() { Name = "Disabled", Description = "Disabled style" });
        }

        public override DefaultValue GetChildPropDefaultValue(ThemePropBase child)
        {
            // The four state bags default to null. Every other name, including inherited ones such
            // as ForeColor or Padding\Left, is passed to the state bag's switch.
            string relativeChildName = child.GetRelativeName(this);
            if (relativeChildName == "Hot" || relativeChildName == "Pressed"
             || relativeChildName == "HotPressed" || relativeChildName == "Disabled")
            {
                return new DefaultValue(null);
            }

            return base.GetChildPropDefaultValue(child);
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    /// <summary>
    /// Border settings: one color, a per-side thickness, and per-edge colors in
    /// C1FrameworkBorderEdgesPropBag. Defaults are black and zero on each side, and BorderEdges has
    /// no case, so it falls through to the base.
    /// </summary>
    public class C1FrameworkBorderPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp() { Name = "Color" });
            Children.AddInt(new ThicknessProp() { Name = "Thickness" });
            Children.AddInt(new C1FrameworkBorderEdgesPropBag() { Name = "BorderEdges" });
        }

        public override DefaultValue GetChildPropDefaultValue(ThemePropBase child)
        {
            switch (child.GetRelativeName(this))
            {
                case "Color": return new DefaultValue(Color.Black);
                case "Thickness\\Left": return new DefaultValue((int)0);
                case "Thickness\\Top": return new DefaultValue((int)0);
                case "Thickness\\Right": return new DefaultValue((int)0);
                case "Thickness\\Bottom": return new DefaultValue((int)0);
                default:
                    return base.GetChildPropDefaultValue(child);
            }
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    /// <summary>
    /// Four corner values in the order LeftTop, RightTop, RightBottom, LeftBottom. This bag has no
    /// default override; the state style bag's switch lists zero for these names under Corners.
    /// </summary>
    public class C1FrameworkCornersPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new IntProp() { Name = "LeftTop" });
            Children.AddInt(new IntProp() { Name = "RightTop" });
            Children.AddInt(new IntProp() { Name = "RightBottom" });
            Children.AddInt(new IntProp() { Name = "LeftBottom" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    /// <summary>
    /// Separate colors for the four border edges, with no default override in this bag.
    /// </summary>
    public class C1FrameworkBorderEdgesPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp() { Name = "Left" });
            Children.AddInt(new ColorProp() { Name = "Top" });
            Children.AddInt(new ColorProp() { Name = "Right" });
            Children.AddInt(new ColorProp() { Name = "Bottom" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }
}
