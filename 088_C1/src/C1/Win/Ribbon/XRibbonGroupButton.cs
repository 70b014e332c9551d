/*
 * Represents a whole ribbon group as one button: the group's icon in a box, its caption split over
 * two lines, and a drop-down arrow. Pressing the button opens a pane that holds the group itself.
 * SetGroup binds the group and moves it into the drop-down pane. It also sets IsPressedState so
 * that the next Layout or Render splits the caption using the Graphics at hand. Display text,
 * tooltip, accessible text and the collected popup locators all come from the bound group.
 * ApplyStyleRecursive sizes the button to the tab content height, while UpdateStyle colors it by
 * disabled, dropped-down and hot state.
 */
namespace C1.Win.Ribbon
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XRibbonGroupButton : XRibbonDropDownBase
    {
        private C1.Framework.ColumnPanel imageBox;

        private IconElementWithStates iconElement;

        private C1.Framework.TextElement textElement;

        private protected C1.Framework.TextElement _text2Element;

        private C1.Framework.ImageElement arrowElement;

        private protected C1.Framework.RowPanel _bottomCell;

        private XRibbonGroup ribbonGroup;

        internal XRibbonGroupButton(IRibbonItem item)
        : base(item)
        {
        }

        /// <summary>
        /// CheckButton stacks the image box, the first caption line and a bottom row vertically.
        /// The bottom row holds the second caption line followed by the arrow.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            iconElement = new IconElementWithStates(RibbonItem);
            textElement = new global::C1.Framework.TextElement();
            arrowElement = new global::C1.Framework.ImageElement();
            _text2Element = new global::C1.Framework.TextElement();
            _bottomCell = new global::C1.Framework.RowPanel();
            imageBox = new global::C1.Framework.ColumnPanel();
            imageBox.Children.Add(iconElement);
            CheckButton.Orientation = System.Windows.Forms.Orientation.Vertical;
            CheckButton.Children.Add(imageBox);
            CheckButton.Children.Add(textElement);
            CheckButton.Children.Add(_bottomCell);
            base.Children.Add(CheckButton);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(arrowElement);
        }

        /// <summary>
        /// Must run before anything reads ribbonGroup; display text, tooltips, Layout, Render and
        /// ApplyStyleRecursive all dereference it. The group becomes a child of the drop-down pane,
        /// so it is what the popup shows.
        /// </summary>
        internal void SetGroup(XRibbonGroup group)
        {
            ribbonGroup = group;
            DropDownPane.Children.Add(group);
            textElement.Text = group.Text;
            // The second line is cleared here; the real two-line split is deferred until a
            // Graphics is available in Layout or Render.
            _text2Element.Text = string.Empty;
            // IsPressedState acts as the "caption needs splitting" flag, which Layout and Render
            // clear after splitting.
            IsPressedState = true;
            NotifyPressedChanged();
            // Copies the group's visibility once, at binding time.
            Visible = group.Visible;
        }

        public override bool IsDraggable => false;

        internal override string GetDisplayText()
        {
            // A hidden button yields an empty string. Otherwise CollapsedText is used, falling
            // back to the access keys taken from the group's Text when CollapsedText is empty.
            string text = string.Empty;
            if (IsVisible)
            {
                text = ribbonGroup.CollapsedText;
                if (text.Length == 0)
                {
                    text = RibbonHelpers.GetAccessKeys(ribbonGroup.Text);
                }
            }
            return text;
        }

        internal override System.Drawing.Point ComputeAnchorPoint(System.Drawing.Size size, System.Drawing.Rectangle bounds)
        {
            // Centers the size horizontally in the bounds and places the point a third of its
            // height above the bottom, less one. For example, bounds X=100, Width=60, Bottom=80
            // and size 20×30 give x=(60−20)/2+100=120 and y=80−10−1=69.
            int x = (bounds.Width - size.Width) / 2 + bounds.X;
            int y = bounds.Bottom - size.Height / 3 - 1;
            return new System.Drawing.Point(x, y);
        }

        internal override string GetToolTipTextInternal()
        {
            return ribbonGroup.CollapsedText;
        }

        internal override string GetAccessibleTextInternal()
        {
            return ribbonGroup.Text;
        }

        internal override void AddItems(System.Collections.Generic.List<IPopupLocator> items)
        {
            ribbonGroup.CollectElements(items);
        }

        public XRibbonGroup Group => ribbonGroup;

        internal void NotifyPressedChanged()
        {
            // Prefers the group's KeyTip and falls back to its Text with accelerators removed.
            string tip = ribbonGroup.KeyTip;
            if (tip.Length == 0)
            {
                tip = DisplayHelpers.RemoveAccelerators(ribbonGroup.Text);
            }
            ToolTip = tip;
        }

        internal override XRibbonDropDownPane CreatePane()
        {
            return new GroupPopupPane(this);
        }

        internal override RibbonDropDownForm CreateForm()
        {
            return new GroupPopupBehavior(this);
        }

        public override C1.Framework.Element GetDropDownSpot()
        {
            // The arrow element is reported as the drop-down spot.
            return arrowElement;
        }

        internal override void SuspendTooltip()
        {
            base.SuspendTooltip();
            // Suspending the tooltip also clears the hot flag of the bound group.
            ribbonGroup.IsHot = false;
        }

        internal override bool IsPopupOpen()
        {
            return true;
        }

        public override void Layout(System.Drawing.Graphics g)
        {
            // Splits the caption before base layout so the measured text elements already hold
            // their final text. Render repeats the check in case it runs before any Layout.
            if (IsPressedState)
            {
                IsPressedState = false;
                DisplayHelpers.SplitTextElements(g, ribbonGroup.Text, textElement, _text2Element);
            }
            base.Layout(g);
        }

        public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle r)
        {
            if (IsPressedState)
            {
                IsPressedState = false;
                DisplayHelpers.SplitTextElements(g, ribbonGroup.Text, textElement, _text2Element);
            }
            base.Render(g, r);
        }

        protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
        {
            RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet colors = theme.ColorSet;
            StyleColor arrowColor;
            switch (ds.Name)
            {
                case "GroupButtonInner":
                    // The inner button gets a border of (0,0,1,0) logical units in the
                    // GroupSeparator color. Its background is set only when enabled, with the
                    // dropped-down state taking priority over hot.
                    ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 0, 1, 0);
                    ds.BorderBrush = colors.GetBrush(StyleColor.GroupSeparator);
                    if (IsEnabled)
                    {
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.GroupButtonPressed);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.GroupButtonHot);
                        }
                        else
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.GroupButton);
                        }
                    }
                    return true;
                case "GroupButtonText":
                case "CenteredText":
                    // For text, the disabled state wins over the dropped-down and hot states.
                    if (!IsEnabled)
                    {
                        ds.ForeColor = colors[StyleColor.DisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ds.ForeColor = colors[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        ds.ForeColor = colors[StyleColor.HotText];
                    }
                    else
                    {
                        ds.ForeColor = colors[StyleColor.Text];
                    }
                    return true;
                case "DropDownArrow":
                    // The arrow checks dropped-down before disabled, so an open drop-down shows
                    // the pressed arrow regardless of the enabled state.
                    if (IsDroppedDown)
                    {
                        arrowColor = StyleColor.DropDownArrowPressed;
                    }
                    else if (!IsEnabled)
                    {
                        arrowColor = StyleColor.SmallArrowDisabled;
                    }
                    else if (IsHot)
                    {
                        arrowColor = StyleColor.DropDownArrowHot;
                    }
                    else
                    {
                        arrowColor = StyleColor.SmallArrow;
                    }
                    ds.BackImage = theme.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colors[arrowColor], flipRtl: false);
                    return true;
            }
            return false;
        }

        protected bool HasImage => !iconElement.IsDefaultImage;

        internal override void ApplyStyleRecursive(XStyleSet styles)
        {
            RibbonThemeStyle theme = styles.RibbonStyle;
            // Height is the theme's content-area constant in device units, minus the paddings of
            // the tab content and tab pages areas. For example, 92 units with paddings of 2 and 4
            // gives 86.
            int areaHeight = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[StyleConst.ContentAreaHeight]);
            areaHeight -= styles[XRibbonStyles.TabContentArea].Padding.Height;
            areaHeight -= styles[XRibbonStyles.TabPagesArea].Padding.Height;
            base.Height = areaHeight;
            Style = styles[XGroupStyles.GroupButtonOuter];
            CheckButton.Height = -1;
            CheckButton.Style = styles[XGroupStyles.GroupButtonInner];
            if (!CheckButton.Style.Corners.IsEmpty)
            {
                UseCornerPath = true;
            }
            // By default a 16-unit icon sits in a square box sized by GroupButtonBoxSize. When a
            // large image exists, the icon grows to 32 units and the box drops its fixed size and
            // style.
            int iconSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
            imageBox.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[StyleConst.GroupButtonBoxSize]);
            imageBox.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[StyleConst.GroupButtonBoxSize]);
            imageBox.Style = styles[XGroupStyles.GroupImageBox];
            if (iconElement.HasLargeImage(IconVisualState.Normal))
            {
                iconSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
                imageBox.Width = -1;
                imageBox.Height = -1;
                imageBox.Style = null;
            }
            iconElement.Style = styles[XGroupStyles.GroupImage];
            if (IsHostedInQAT)
            {
                // In the Quick Access Toolbar the icon is always monochrome. Elsewhere it is
                // recolored with the DropDown palette, using the same transparent-first rule as
                // gallery items.
                iconElement.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Always;
            }
            else
            {
                System.Drawing.Color recolor = System.Drawing.Color.Transparent;
                iconElement.Style.ForeColor = recolor;
                if (theme != null)
                {
                    recolor = theme.GetImageRecolor(StyleImagePalette.DropDown);
                }
                if (recolor.A != 0)
                {
                    iconElement.Style.ForeColor = recolor;
                }
                iconElement.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Auto;
            }
            C1.Framework.IconSet iconSet = ribbonGroup.IconSet;
            // Without a group icon set, iconElement keeps its previous icon and visibility.
            if (iconSet != null)
            {
                iconElement.SetIconSet(IconVisualState.Normal, iconSet);
                iconElement.Visible = HasImage;
            }
            iconElement.AllowImageScaling = IsHitTestEnabled;
            iconElement.UpdateSize(new System.Drawing.Size(iconSize, iconSize));
            textElement.Style = styles[XGroupStyles.GroupButtonText];
            // Both caption lines take the shared text height inflated by their own style padding.
            textElement.Height = textElement.Style.InflateHeight(styles.textHeight);
            _text2Element.Style = styles[XCommonStyles.CenteredText];
            _text2Element.Height = _text2Element.Style.InflateHeight(styles.textHeight);
            // The image is cleared because the arrow glyph is painted as the "DropDownArrow"
            // style's BackImage in UpdateStyle.
            arrowElement.Image = null;
            arrowElement.Style = styles[XCommonStyles.DropDownArrow];
            // Arrow width is the SmallArrowDown glyph width inflated by its style; its height is
            // the plain shared text height.
            arrowElement.Width = arrowElement.Style.InflateWidth(theme.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
            arrowElement.Height = styles.textHeight;
            _bottomCell.Style = styles[XElementStyles.Text2ArrowCell];
        }
    }
}
