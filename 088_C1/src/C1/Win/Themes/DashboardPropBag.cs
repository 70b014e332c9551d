/*
 * Builds the theme property tree for dashboard styles. C1DashboardStylesPropBag is the root, with
 * Common, ContainerHeader, ItemContainer and Cues children. Each of these is a ThemeItem subclass
 * whose InitChildren adds named ColorProp, IntProp, ThicknessProp or ImageProp leaves. Derived
 * nodes call base.InitChildren first, so inherited entries lead the list. Several nodes add a Hot
 * child typed as their leaner base class, so the hot state exposes only the base entries. Every
 * class returns ThemeItemAttrs.InitChildren from Attrs.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.Themes
{
    //===================================================================================================
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardStylesPropBag : ThemeItem
    {
        /// <summary>
        /// The root adds only nested nodes and no leaves, and the order here is the order the four
        /// groups appear in Children.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new C1DashboardCommonStylePropBag()
            {
                Name = "Common"
            });
            Children.AddInt(new C1DashboardContainerHeaderStylePropBag()
            {
                Name = "ContainerHeader"
            });
            Children.AddInt(new C1DashboardItemContainerStylePropBag()
            {
                Name = "ItemContainer"
            });
            Children.AddInt(new C1DashboardCuesStylePropBag()
            {
                Name = "Cues"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardCommonStylePropBag : ThemeItem
    {
        /// <summary>
        /// Common holds shared spacing and a BackColor. Padding and Margins are thickness values
        /// rather than single integers.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new ThicknessProp()
            {
                Name = "Padding"
            });
            Children.AddInt(new ThicknessProp()
            {
                Name = "Margins"
            });
            Children.AddInt(new ColorProp()
            {
                Name = "BackColor"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardItemContainerStylePropBag : C1DashboardBaseItemContainerStylePropBag
    {
        /// <summary>
        /// Resulting children, in order: BackColor from the base, then Corners, PlaceHolderColor,
        /// MaximizeIcon, RestoreIcon, ToolIcon, ToolIconColor, Padding, Margins and Hot, ten in
        /// all.
        /// </summary>
        protected override void InitChildren()
        {
            base.InitChildren();
            Children.AddInt(new IntProp()
            {
                Name = "Corners"
            });
            Children.AddInt(new ColorProp()
            {
                Name = "PlaceHolderColor"
            });
            Children.AddInt(new ImageProp()
            {
                Name = "MaximizeIcon"
            });
            Children.AddInt(new ImageProp()
            {
                Name = "RestoreIcon"
            });
            Children.AddInt(new ImageProp()
            {
                Name = "ToolIcon"
            });
            Children.AddInt(new ColorProp()
            {
                Name = "ToolIconColor"
            });
            Children.AddInt(new ThicknessProp()
            {
                Name = "Padding"
            });
            Children.AddInt(new ThicknessProp()
            {
                Name = "Margins"
            });
            // Hot is the base type, which adds only BackColor and no Hot of its own. The hot state
            // therefore has a single entry, and nesting stops at one level.
            Children.AddInt(new C1DashboardBaseItemContainerStylePropBag()
            {
                Name = "Hot"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardBaseItemContainerStylePropBag : ThemeItem
    {
        /// <summary>
        /// This type is also used directly as the Hot child of item containers and of cues, so
        /// adding a child here changes those Hot nodes as well.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp()
            {
                Name = "BackColor"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardContainerHeaderStylePropBag : C1DashboardBaseContainerHeaderStylePropBag
    {
        /// <summary>
        /// Produces BackColor, ForeColor, Corners, Padding, Hot and Icon, in that order. Hot
        /// repeats only the two base colors.
        /// </summary>
        protected override void InitChildren()
        {
            base.InitChildren();
            Children.AddInt(new IntProp()
            {
                Name = "Corners"
            });
            Children.AddInt(new ThicknessProp()
            {
                Name = "Padding"
            });
            Children.AddInt(new C1DashboardBaseContainerHeaderStylePropBag()
            {
                Name = "Hot"
            });
            Children.AddInt(new C1DashboardContainerHeaderIconStylePropBag()
            {
                Name = "Icon"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardContainerHeaderIconStylePropBag : C1DashboardBaseContainerHeaderIconStylePropBag
    {
        /// <summary>
        /// The chain of base calls yields BackColor, ForeColor and BorderColor, then Corners,
        /// Border and Hot. Border here is an integer entry, separate from the BorderColor color
        /// entry.
        /// </summary>
        protected override void InitChildren()
        {
            base.InitChildren();
            Children.AddInt(new IntProp()
            {
                Name = "Corners"
            });
            Children.AddInt(new IntProp()
            {
                Name = "Border"
            });
            // Hot takes the base icon type, so it carries BackColor, ForeColor and BorderColor but
            // not Corners or Border.
            Children.AddInt(new C1DashboardBaseContainerHeaderIconStylePropBag()
            {
                Name = "Hot"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }
    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardCuesStylePropBag : C1DashboardCueStylePropBag
    {
        /// <summary>
        /// Children end up as BackColor, inherited from C1DashboardCueStylePropBag, followed by
        /// Hot.
        /// </summary>
        protected override void InitChildren()
        {
            base.InitChildren();
            // Hot uses the item-container base type rather than the cue type. Its contents
            // therefore follow changes to C1DashboardBaseItemContainerStylePropBag, not to
            // C1DashboardCueStylePropBag.
            Children.AddInt(new C1DashboardBaseItemContainerStylePropBag()
            {
                Name = "Hot"
            });
        }

        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }


    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardCueStylePropBag : ThemeItem
    {
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp()
            {
                Name = "BackColor"
            });
        }

        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }



    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardBaseContainerHeaderIconStylePropBag : C1DashboardBaseContainerHeaderStylePropBag
    {
        /// <summary>
        /// Runs the header base first, giving BackColor and ForeColor before BorderColor.
        /// </summary>
        protected override void InitChildren()
        {
            base.InitChildren();
            Children.AddInt(new ColorProp()
            {
                Name = "BorderColor"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }


    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DashboardBaseContainerHeaderStylePropBag : ThemeItem
    {
        /// <summary>
        /// Root of the header hierarchy: these two colors appear first in every header, header icon
        /// and header Hot node built on this class.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp()
            {
                Name = "BackColor"
            });
            Children.AddInt(new ColorProp()
            {
                Name = "ForeColor"
            });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
    }
}
