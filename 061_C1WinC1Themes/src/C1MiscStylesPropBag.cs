/*
 * Declares theme property bags for several controls: multi-select and tag-editor parts, check-list
 * nodes, a rules manager, a tree view and a grid. Most bags build their child list in
 * InitChildren, and derived bags call the base first so inherited properties come before their
 * own. Small shared bags such as C1MultiSelectBasePropStylesPropBag and
 * C1RulesManagerPanelStylePropBag serve both as base classes and as nested state or part bags.
 * Only the tree view and grid bags do more than name children, by giving initial values, an
 * allowed background set or minimum padding.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace C1.Win.C1Themes
{
    #region C1MultiSelect

    /// <summary>
    /// Drop-down button style: the content properties plus corners, image, margins, padding and
    /// four state bags. The state bags are plain content bags, so a state can change background,
    /// border and fore color but not image or spacing.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1MultiSelectDropDownButtonStylesPropBag : C1MultiSelectBaseContentStylesPropBag
    {
        protected override void InitChildren()
        {
            // The inherited background, border, border color and fore color are added first.
            base.InitChildren();

            Children.AddInt(new IntProp() { Name = "Corners" });
            Children.AddInt(new ImageProp() { Name = "Image" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Hot" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Pressed" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "HotPressed" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Disabled" });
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
    /// Adds ForeColor to the background and border properties of
    /// C1MultiSelectBasePropStylesPropBag. It serves as the base class of the button and tag bags
    /// and as the type of most of their state bags.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1MultiSelectBaseContentStylesPropBag : C1MultiSelectBasePropStylesPropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new ColorProp() { Name = "ForeColor" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    #endregion

    #region C1TagEditor
 
    /// <summary>
    /// Whole tag editor style: content properties plus font, border style, margins, padding, and
    /// Hot and Disabled states. Its states use C1MultiSelectBasePropStylesPropBag, which lacks
    /// ForeColor, so a state here cannot change text color, unlike the tag and button states.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TagEditorCommonStylesPropBag : C1MultiSelectBaseContentStylesPropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new FontProp() { Name = "Font" });
            Children.AddInt(new EnumProp<BorderStyle>() { Name = "BorderStyle" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            Children.AddInt(new C1MultiSelectBasePropStylesPropBag() { Name = "Hot" });
            Children.AddInt(new C1MultiSelectBasePropStylesPropBag() { Name = "Disabled" });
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
    /// Single tag style with corners, margins, padding, and Hot, Pressed and Disabled states. It
    /// has no HotPressed state, unlike the drop-down button.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TagEditorTagStylesPropBag : C1MultiSelectBaseContentStylesPropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new IntProp() { Name = "Corners" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Hot" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Pressed" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Disabled" });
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
    /// Tag remove button style: corners, image, margins and padding, with only Hot and Disabled
    /// states.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TagEditorRemoveButtonStylesPropBag : C1MultiSelectBaseContentStylesPropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new IntProp() { Name = "Corners" });
            Children.AddInt(new ImageProp() { Name = "Image" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Hot" });
            Children.AddInt(new C1MultiSelectBaseContentStylesPropBag() { Name = "Disabled" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    #endregion

    #region C1CheckList

    /// <summary>
    /// Check-list node style with just a fore color and a background; it does not derive from the
    /// multi-select bags.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1CheckListNodeStylesPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp() { Name = "ForeColor" });
            Children.AddInt(new BackgroundProp() { Name = "Background" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    #endregion

    #region Common styles

    /// <summary>
    /// Root of the multi-select chain: a background, a border thickness given per side by a
    /// ThicknessProp, and a border color.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1MultiSelectBasePropStylesPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new BackgroundProp() { Name = "Background" });
            Children.AddInt(new ThicknessProp() { Name = "Border" });
            Children.AddInt(new ColorProp() { Name = "BorderColor" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }
    #endregion

    #region RulesManager

    /// <summary>
    /// Top-level rules manager style grouping six part bags. Each child name selects one part, and
    /// the child's type decides which settings it has.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new C1RulesManagerCommonStylePropBag() { Name = "Common" });
            Children.AddInt(new C1RulesManagerTextBoxesStylePropBag() { Name = "TextBoxes" });
            Children.AddInt(new C1RulesManagerButtonsStylePropBag() { Name = "Buttons" });
            Children.AddInt(new C1RulesManagerRuleItemStylePropBag() { Name = "Rules" });
            Children.AddInt(new C1RulesManagerStringsStylePropBag() { Name = "Strings" });
            Children.AddInt(new C1RulesManagerDropDownsStylePropBag() { Name = "DropDowns" });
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
    /// Shared rules manager settings: the panel properties plus horizontal and vertical child
    /// spacing, margins and an empty-area back color. Attrs is not overridden, so it reports what
    /// C1RulesManagerPanelStylePropBag returns.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerCommonStylePropBag : C1RulesManagerPanelStylePropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new IntProp() { Name = "ChildSpacingHorz" });
            Children.AddInt(new IntProp() { Name = "ChildSpacingVert" });
            Children.AddInt(new ThicknessProp() { Name = "Margins" });
            Children.AddInt(new ColorProp() { Name = "EmptyBackColor" });
        }
    }

    /// <summary>
    /// Panel look used by Common, by the drop-down Form and as the base of the List bag: padding,
    /// background, border color, and an integer Line with its own color.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerPanelStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ThicknessProp() { Name = "Padding" });
            Children.AddInt(new BackgroundProp() { Name = "Background" });
            Children.AddInt(new ColorProp() { Name = "BorderColor" });
            Children.AddInt(new IntProp() { Name = "Line" });
            Children.AddInt(new ColorProp() { Name = "LineColor" });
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
    /// Text box style extended with an Invalid state bag and a nested clickable Button style. The
    /// inherited properties come from TextBoxElementStylePropBag's InitChildren, which is called
    /// first.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerTextBoxesStylePropBag : TextBoxElementStylePropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new StateElementStylePropBag() { Name = "Invalid" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "Button" });
        }
    }

    /// <summary>
    /// Seven button kinds, each a separate ClickableElementStylePropBag, so every kind is themed
    /// independently of the others.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerButtonsStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ClickableElementStylePropBag() { Name = "CancelButton" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "SplitButton" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "AcceptButton" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "ImageButton" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "CheckBox" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "AddRuleButton" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "TabButton" });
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
    /// Rule item style: clickable element properties plus a second font named Font2 and a clickable
    /// Glyph bag.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerRuleItemStylePropBag : ClickableElementStylePropBag
    {

        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new FontProp() { Name = "Font2" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "Glyph" });
        }
    }

    /// <summary>
    /// Three text styles for headers, titles and labels, each a TextElementStylePropBag.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerStringsStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new TextElementStylePropBag() { Name = "Header" });
            Children.AddInt(new TextElementStylePropBag() { Name = "Titles" });
            Children.AddInt(new TextElementStylePropBag() { Name = "Labels" });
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
    /// Drop-down style split into the Form panel and the List. Form reuses the plain panel bag,
    /// while List uses the panel bag extended with a font and items.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerDropDownsStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new C1RulesManagerPanelStylePropBag() { Name = "Form" });
            Children.AddInt(new C1RulesManagerListStylePropBag() { Name = "List" });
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
    /// Panel properties plus a font and a clickable Items bag; like Common, it inherits Attrs from
    /// the panel bag.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1RulesManagerListStylePropBag : C1RulesManagerPanelStylePropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new FontProp() { Name = "Font" });
            Children.AddInt(new ClickableElementStylePropBag() { Name = "Items" });
        }
    }

   
    #endregion

    #region TreeView

    /// <summary>
    /// Tree view style: control-wide settings, a column header bag, and seven node cell state bags
    /// from Default to Disabled.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TreeViewStylesPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            // The first six properties get initial values at construction: a ColumnsHeaderOnly
            // border style, Windows10 check boxes, border and line width 1, black lines, and lines
            // shown. The properties after them have no Value set here.
            Children.AddInt(new EnumProp<TreeViewBorderStyleEnum>() {Name = "BorderStyle", Value = TreeViewBorderStyleEnum.ColumnsHeaderOnly});
            Children.AddInt(new EnumProp<CheckBoxStyleEnum>() {Name = "CheckBoxStyle", Value = CheckBoxStyleEnum.Windows10});
            Children.AddInt(new IntProp() {Name = "Border", Value = 1});
            Children.AddInt(new IntProp() {Name = "LinesWidth", Value = 1});
            Children.AddInt(new ColorProp() {Name = "LinesColor", Value = Color.Black});
            Children.AddInt(new BoolProp() {Name = "ShowLines", Value = true});
            Children.AddInt(new ColorProp { Name = "BorderColor" });
            Children.AddInt(new FontProp() { Name = "Font" });
            // The full type names bind these to the WinForms alignment enums. Without them, a
            // same-named type in C1.Win.C1Themes would take precedence over the using directives.
            Children.AddInt(new EnumProp<System.Windows.Forms.HorizontalAlignment>() { Name = "HorizontalAlign" });
            Children.AddInt(new EnumProp<System.Windows.Forms.VisualStyles.VerticalAlignment>() { Name = "VerticalAlign" });
            Children.AddInt(new BoolProp() { Name = "WordWrap" });

            // Each cell state is its own bag holding only BackBrush and ForeColor.
            Children.AddInt(new C1TreeViewColumnHeaderStylePropBag() { Name = "ColumnHeader" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "Default" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "Selected" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "Hot" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "HotSelected" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "UnfocusedSelected" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "Editor" });
            Children.AddInt(new C1TreeViewNodeCellStylePropBag() { Name = "Disabled" });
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
    /// Column header style: the node cell brush and fore color plus its own font, alignment and
    /// word wrap, the same text settings the control-wide bag carries.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TreeViewColumnHeaderStylePropBag : C1TreeViewNodeCellStylePropBag
    {
        protected override void InitChildren()
        {
            base.InitChildren();

            Children.AddInt(new FontProp() { Name = "Font" });
            Children.AddInt(new EnumProp<System.Windows.Forms.HorizontalAlignment>() { Name = "HorizontalAlign" });
            Children.AddInt(new EnumProp<System.Windows.Forms.VisualStyles.VerticalAlignment>() { Name = "VerticalAlign" });
            Children.AddInt(new BoolProp() { Name = "WordWrap" });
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
    /// One cell look: a background named BackBrush and a fore color.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TreeViewNodeCellStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new BackgroundProp() { Name = "BackBrush" });
            Children.AddInt(new ColorProp() { Name = "ForeColor" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }

    #endregion

    #region TrueDBGrid
        
    /// <summary>
    /// Grid style: font, a background limited to image, hatch or solid fills, back and foreground
    /// images with their placement enums, borders, alignment, padding with non-negative sides,
    /// trimming and wrapping.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TrueDBGridStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new FontProp() { Name = "Font" });
            // AllowedTypes is set to the union of the Image, Hatch and Solid flags, leaving other
            // ThemeBackgroundType values out of the set.
            Children.AddInt(new BackgroundProp() { Name = "Background", AllowedTypes = ThemeBackgroundType.Image | ThemeBackgroundType.Hatch | ThemeBackgroundType.Solid });
            Children.AddInt(new ImageProp() { Name = "BackImage" });
            Children.AddInt(new EnumProp<BackgroundPictureDrawModeEnum>() { Name = "BackImageDrawMode" });
            Children.AddInt(new C1TrueDBGridBordersPropBag() { Name = "Borders" });
            Children.AddInt(new ColorProp() { Name = "ForeColor" });
            Children.AddInt(new ImageProp() { Name = "ForegroundImage" });
            Children.AddInt(new EnumProp<ForegroundPicturePosition>() { Name = "ForegroundPicturePosition" });
            Children.AddInt(new EnumProp<AlignHorzEnum>() { Name = "HorizontalAlignment" });
            Children.AddInt(new EnumProp<AlignVertEnum>() { Name = "VerticalAlignment" });
            // Padding is built before it is added so its sides can be limited first. The code
            // expects the new ThicknessProp to already hold IntProp children named Left, Top,
            // Right and Bottom, and sets each MinValue to 0. The other ThicknessProp instances in
            // these files get no such limit.
            var padding = new ThicknessProp() { Name = "Padding" };
            ((IntProp)padding.Children["Left"]).MinValue =    0;
            ((IntProp)padding.Children["Top"]).MinValue    = 0;
            ((IntProp)padding.Children["Right"]).MinValue   = 0;
            ((IntProp)padding.Children["Bottom"]).MinValue = 0;
            Children.AddInt(padding);
            Children.AddInt(new EnumProp<System.Drawing.StringTrimming>() { Name = "Trimming" });
            Children.AddInt(new BoolProp() { Name = "WrapText" });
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
    /// Grid border settings: a BorderType, one color, and four side widths as separate integers
    /// rather than a ThicknessProp, with no minimum set.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1TrueDBGridBordersPropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new EnumProp<BorderType>() { Name = "BorderType" });
            Children.AddInt(new ColorProp() { Name = "Color" });

            Children.AddInt(new IntProp() { Name = "Left" });
            Children.AddInt(new IntProp() { Name = "Top" });
            Children.AddInt(new IntProp() { Name = "Right" });
            Children.AddInt(new IntProp() { Name = "Bottom" });
        }

        public override ThemeItemAttrs Attrs
        {
            get
            {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }  

    #endregion 
}
