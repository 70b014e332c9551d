/*
 * Shows a ribbon group on the Quick Access Toolbar as a single small button carrying the group's
 * icon, whose drop-down hosts the group itself. SetGroup attaches the group to the drop-down pane,
 * sets the tooltip and copies the group's visibility; most other members read the group without
 * checking it, so SetGroup has to run first. UpdateStyle and ApplyStyleRecursive pick icon colours
 * and button brushes from the theme, depending on group state, toolbar position, and whether the
 * group sits in the toolbar's drop-down.
 */
namespace C1.Win.Ribbon
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XRibbonQatGroupButton : XRibbonDropDownBase
    {
        /// <summary>
        /// Icon placed inside CheckButton in Initialize; its hot and pressed flags are copied from
        /// this button.
        /// </summary>
        private IconElementWithStates icon;
        private XRibbonGroup group;

        public override bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        internal XRibbonQatGroupButton(IRibbonItem item)
            : base(item)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            icon = new IconElementWithStates(RibbonItem);
            CheckButton.Children.Add(icon);
            Children.Add(CheckButton);
        }

        /// <summary>
        /// Must be called before AddItems, AccName, NotifyPressedChanged, SuspendTooltip or
        /// ApplyStyleRecursive, which all dereference the group without a null check.
        /// </summary>
        internal void SetGroup(XRibbonGroup group)
        {
            this.group = group;
            // The group element becomes a child of the drop-down pane, so opening the button shows
            // the group.
            DropDownPane.Children.Add(group);
            NotifyPressedChanged();
            Visible = group.Visible;
        }

        internal override void AddItems(System.Collections.Generic.List<IPopupLocator> items)
        {
            group.CollectElements(items);
        }

        protected override System.Windows.Forms.AccessibleRole AccRole
        {
            get
            {
                return System.Windows.Forms.AccessibleRole.ButtonDropDownGrid;
            }
        }

        protected override string AccName
        {
            get
            {
                return DisplayHelpers.RemoveAccelerators(group.Text);
            }
        }

        internal XRibbonGroup Group
        {
            get
            {
                return group;
            }
        }

        /// <summary>
        /// Despite its name, it only refreshes the tooltip: the group's KeyTip when non-empty,
        /// otherwise the group text with accelerators removed.
        /// </summary>
        internal void NotifyPressedChanged()
        {
            string toolTip = group.KeyTip;
            if (toolTip.Length == 0)
            {
                toolTip = DisplayHelpers.RemoveAccelerators(group.Text);
            }

            ToolTip = toolTip;
        }

        internal override XRibbonDropDownPane CreatePane()
        {
            return new GroupPopupPane(this);
        }

        internal override RibbonDropDownForm CreateForm()
        {
            return new GroupPopupBehavior(this);
        }

        /// <summary>
        /// Clears the host's items without syncing; a missing group is tolerated here.
        /// </summary>
        internal void ClearGroupItems()
        {
            if (group != null)
            {
                group.RibbonItemHost.Items.ClearWithoutSync();
            }
        }

        internal override void SuspendTooltip()
        {
            base.SuspendTooltip();
            // The hosted group also loses its hot state.
            group.IsHot = false;
        }

        protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
        {
            RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet colors = theme.ColorSet;
            switch (ds.Name)
            {
                case "ButtonImage":
                    // In group state the icon takes the drop-down text colour. Otherwise it takes
                    // the active title text colour below the ribbon and the form item text colour
                    // above it.
                    if (IsInGroupState)
                    {
                        ds.ForeColor = colors[StyleColor.DropDownText];
                        return true;
                    }
                    else if (IsBelowRibbonQat)
                    {
                        ds.ForeColor = colors[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = colors[StyleColor.FormItemText];
                    }

                    return true;
                case "SmallButton":
                    // Form brushes are used only when the toolbar is below the ribbon and the
                    // button is not in group state; elsewhere the regular Pressed and Hot brushes
                    // apply, with pressed taking precedence over hot.
                    if (IsBelowRibbonQat && !IsInGroupState)
                    {
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.WindowHotButton : StyleBrush.FormHotButton);
                        }
                    }
                    else
                    {
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                    }

                    return true;
            }

            return false;
        }

        internal override void ApplyStyleRecursive(XStyleSet styleSet)
        {
            RibbonThemeStyle theme = styleSet.RibbonStyle;
            Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[StyleConst.QatItemHeight]);
            Style = styleSet[XCommonStyles.SpreadContents];
            CheckButton.Style = styleSet[XElementStyles.SmallButton];
            // In the toolbar's drop-down the icon is always monochrome. Otherwise its fore colour
            // is reset to transparent and replaced by the theme's form item recolour only when
            // that colour has a non-zero alpha, and monochrome is left at Auto.
            if (group.IsInQatDropDown)
            {
                icon.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Always;
            }
            else
            {
                System.Drawing.Color foreColor = System.Drawing.Color.Transparent;
                icon.Style.ForeColor = foreColor;
                if (theme != null)
                {
                    foreColor = theme.GetImageRecolor(StyleImagePalette.FormItem);
                }

                if (foreColor.A != 0)
                {
                    icon.Style.ForeColor = foreColor;
                }

                icon.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Auto;
            }

            icon.SetIconSet(IconVisualState.Normal, group.IconSet);
            icon.AllowImageScaling = true;
            icon.Style = styleSet[XCommonStyles.ButtonImage];
            // The icon box is 16 logical units converted to device units, then enlarged by the
            // ButtonImage style through Inflate.
            int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
            icon.Size = icon.Style.Inflate(size, size);
        }

        protected override void ProcessHotChanged()
        {
            icon.IsHot = IsHot;
        }

        protected override void ProcessPressedChanged()
        {
            icon.IsPressed = IsPressed;
        }
    }
}
