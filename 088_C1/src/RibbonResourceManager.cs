/*
 * Localizes a ribbon built from wrapper objects and fills its icon sets from embedded .ico
 * resources. ApplyTabResources is the entry point: it applies the tab's own resources, then walks
 * each group, building dot-separated resource keys from tab, group and item names.
 * ApplyItemResources recurses through containers, galleries, drop-downs and menus, passing the
 * growing key down. The same key plus ".ico" names the embedded icon that LoadIcons adds when an
 * icon set is still empty, and items flagged to reuse their parent's icon copy sizes from the
 * nearest group or image item that has icons. A nested static class separately caches fixed icon
 * sets that are loaded on first access.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet.WinForms.Ribbon;
using static GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonIconItem;
using ImageRibbonItem = C1.Win.Ribbon.ImageRibbonItem;

internal sealed class RibbonResourceManager : ComponentResourceManager
{
    /// <summary>
    /// Prefix of every manifest resource name used here; callers append a dot-separated key, so the
    /// key "Home.Font" with ".ico" appended becomes this prefix followed by "Home.Font.ico".
    /// </summary>
    private const string ResourcesPath = "GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.";

    // The icon size lists of the ribbon items (RibbonIconItem), as the ribbon's other resource manager copy
    // (RibbonBarResourcesManager) gives them for the same icons.
    private static readonly Size[] _smallIconSizes = AllIconSizes;
    /// <summary>
    /// Passed explicitly by the RibbonIcons properties that need a size list other than the default
    /// in _smallIconSizes; LoadIconSet falls back to _smallIconSizes when no list is given.
    /// </summary>
    private static readonly Size[] _middleIconSizes = SmallIconSizes;
    private static readonly Size[] _printIconSizes = LargeIconSizes;

    #region Reference

    /// <summary>
    /// Assembly-qualified type name (full type name, a comma, then the assembly name), in the form
    /// Type.GetType resolves.
    /// </summary>
    internal const string FillEffectFormTypeName = "FarPoint.Win.Spread.Dialogs.FillEffectForm, FarPoint.Win.Spread";

    #endregion

    #region Cache

    /// <summary>
    /// Lazy cache of fixed icon sets addressed by property rather than by ribbon key. Each property
    /// pairs a private field with a resource name relative to ResourcesPath, so the first read
    /// loads the icons and every later read returns that same IconSet instance.
    /// </summary>
    internal static class RibbonIcons
    {
        private static IconSet _optionButton;
        private static IconSet _uncheckedOptionButton;
        private static IconSet _picture;
        private static IconSet _colorPicker;
        private static IconSet _currency;
        private static IconSet _general;
        private static IconSet _number;
        private static IconSet _percentage;
        private static IconSet _text;
        private static IconSet _insertFunction;
        private static IconSet _textFunctionLibrary;
        private static IconSet _autoSum;
        private static IconSet _filter;
        private static IconSet _sortAToZ;
        private static IconSet _sortZToA;
        private static IconSet _heightMorePages;
        private static IconSet _textToColumns;
        private static IconSet _slicerSettings;
        private static IconSet _shapes;
        private static IconSet _illustrations;
        private static IconSet _font;
        private static IconSet _fillColor;
        private static IconSet _gradientFill;
        private static IconSet _noFill;
        private static IconSet _automatic;
        private static IconSet _shapeOptions;
        private static IconSet _moreColors;
        private static IconSet _outline;
        private static IconSet _shapeEffects;
        private static IconSet _formatAsTable;
        private static IconSet _cellStyles;
        private static IconSet _newTableStyle;
        private static IconSet _clearTableStyle;
        private static IconSet _outline_data;
        private static IconSet _calculationOptions;
        private static IconSet _calculateSheet;
        private static IconSet _sparkline;
        private static IconSet _line;
        private static IconSet _switchRowColumn;
        private static IconSet _group;
        private static IconSet _ungroup;
        private static IconSet _clearFormat;
        private static IconSet _pictureWidth;
        private static IconSet _pictureSize;
        private static IconSet _bringToFront;
        private static IconSet _cellStyle;
        private static IconSet _blockArrows6;
        private static IconSet _blockArrows4;
        private static IconSet _blockArrows5;
        private static IconSet _basicShapes25;
        private static IconSet _MakeCommentFloating;
        private static IconSet _MakeCommentCellBound;
        private static IconSet _lastCustomMargin;
        private static IconSet _deleteRows;
        private static IconSet _deleteColumns;
        private static IconSet _foreColorStyle;
        private static IconSet _backColorStyle;
        private static IconSet _outlineColor;
        private static IconSet _thickness;
        private static IconSet _outlineStyle;
        private static IconSet _dropShadow;
        private static IconSet _sendToBack;
        private static IconSet _sheetSettings;
        private static IconSet _comments;
        private static IconSet _resetPictureSize;
        private static IconSet _cropToShape;
        private static IconSet _formatCell;
        private static IconSet _focusCell;

        // Developer
        public static IconSet OptionButton => LoadIconSet(ref _optionButton, "Developer.FormControls.OptionButton.ico");

        // Components
        public static IconSet UncheckedOptionButton => LoadIconSet(ref _uncheckedOptionButton, "Components.UI.UncheckedOptionButton.ico");
        public static IconSet PictureInsert => LoadIconSet(ref _picture, "Insert.Illustrations.Picture.ico");
        public static IconSet ColorPicker => LoadIconSet(ref _colorPicker, "Components.ColorPicker.ColorPicker.ico");

        // Number fotmat
        public static IconSet CurrencyFormat => LoadIconSet(ref _currency, "Home.Number.NumberFormat.Currency.ico");
        public static IconSet GeneralFormat => LoadIconSet(ref _general, "Home.Number.NumberFormat.General.ico");
        public static IconSet NumberFormat => LoadIconSet(ref _number, "Home.Number.NumberFormat.Number.ico");
        public static IconSet PercentageFormat => LoadIconSet(ref _percentage, "Home.Number.NumberFormat.Percentage.ico");
        public static IconSet TextFormat => LoadIconSet(ref _text, "Home.Number.NumberFormat.Text.ico");

        public static IconSet Function => LoadIconSet(ref _insertFunction, "Formulas.Function.ico");
        public static IconSet FunctionLibraryText => LoadIconSet(ref _textFunctionLibrary, "Formulas.FunctionLibrary.Text.ico");
        public static IconSet AutoSum => LoadIconSet(ref _autoSum, "Formulas.FunctionLibrary.AutoSum.ico");
        public static IconSet FilterButton => LoadIconSet(ref _filter, "Home.Editing.SortFilter.Filter.ico");
        public static IconSet SortAscending => LoadIconSet(ref _sortAToZ, "Home.Editing.SortFilter.SortAtoZ.ico");
        public static IconSet SortDescending => LoadIconSet(ref _sortZToA, "Home.Editing.SortFilter.SortZtoA.ico");

        // Pan layout
        public static IconSet ScaleToFitHeightMorePages => LoadIconSet(ref _heightMorePages, "PageLayout.ScaleToFit.ScaleToFitHeight.MorePages.ico", _middleIconSizes);

        public static IconSet DataTools => LoadIconSet(ref _textToColumns, "Data.DataTools.ico");             // Data ribbon

        // Insert Ribbon
        public static IconSet InsertFilters => LoadIconSet(ref _slicerSettings, "Insert.Filters.ico");
        public static IconSet InsertShapes => LoadIconSet(ref _shapes, "Insert.Illustrations.Shapes.ico");
        public static IconSet InsertIllustrations => LoadIconSet(ref _illustrations, "Insert.Illustrations.ico");

        // Home Ribbon
        public static IconSet Font => LoadIconSet(ref _font, "Home.Font.ico");
        public static IconSet FontFillColor => LoadIconSet(ref _fillColor, "Home.Font.FillColor.ico");
        public static IconSet WordArtFillGradient => LoadIconSet(ref _gradientFill, "ShapeFormat.WordArtStyles.Fill.Gradient.ico", _middleIconSizes);
        public static IconSet NoFillColor => LoadIconSet(ref _noFill, "Components.ColorPicker.NoFill.ico", _middleIconSizes);
        public static IconSet AutomaticColor => LoadIconSet(ref _automatic, "Components.ColorPicker.Automatic.ico", _middleIconSizes);
        public static IconSet ShapeFormatStyle => LoadIconSet(ref _shapeOptions, "Components.Shape.FormatStyle.ico");
        public static IconSet MoreColors => LoadIconSet(ref _moreColors, "Components.ColorPicker.MoreColors.ico", _middleIconSizes);
        public static IconSet ShapeOutline => LoadIconSet(ref _outline, "ShapeFormat.ShapeStyles.Outline.ico");
        public static IconSet ShapeEffects => LoadIconSet(ref _shapeEffects, "ShapeFormat.ShapeStyles.Effects.ico", _middleIconSizes);
        public static IconSet Tables => LoadIconSet(ref _formatAsTable, "Insert.Tables.ico");
        public static IconSet CellStyles => LoadIconSet(ref _cellStyles, "Home.Styles.CellStyles.ico");
        public static IconSet NewTableStyle => LoadIconSet(ref _newTableStyle, "Home.Styles.FormatAsTable.NewTableStyle.ico", _middleIconSizes);
        public static IconSet ClearTableStyle => LoadIconSet(ref _clearTableStyle, "TableDesign.TableStyles.TableStyles.ClearTableStyle.ico", _middleIconSizes);
        public static IconSet DataOutline => LoadIconSet(ref _outline_data, "Data.Outline.ico");    // Data ribbon

        // Formulas Ribbon
        public static IconSet CalculationOptions => LoadIconSet(ref _calculationOptions, "Formulas.Calculation.CalculationOptions.ico");
        public static IconSet CalculateSheet => LoadIconSet(ref _calculateSheet, "Formulas.Calculation.CalculateSheet.ico");

        // Sparklines Ribbon
        public static IconSet Sparkline => LoadIconSet(ref _sparkline, "Sparkline.Sparkline.ico");
        public static IconSet SparklinesLine => LoadIconSet(ref _line, "Insert.Sparklines.Line.ico");

        // Design Ribbon
        public static IconSet SwitchData => LoadIconSet(ref _switchRowColumn, "ChartDesign.Data.Switch.ico");

        public static IconSet ArrangeGroup => LoadIconSet(ref _group, "PageLayout.Arrange.Group.ico");
        public static IconSet UngroupShapes => LoadIconSet(ref _ungroup, "PageLayout.Arrange.Group.Ungroup.ico");

        public static IconSet ClearCells => LoadIconSet(ref _clearFormat, "Home.Editing.Clear.ico", _middleIconSizes);

        // Picture Tools Ribbon
        public static IconSet PictureWidth => LoadIconSet(ref _pictureWidth, "PictureFormat.Size.Width.ico", _middleIconSizes);
        public static IconSet PictureSize => LoadIconSet(ref _pictureSize, "PictureFormat.Size.ico");

        // Arrange
        public static IconSet BringToFront => LoadIconSet(ref _bringToFront, "PageLayout.Arrange.BringForward.BringToFront.ico");

        public static IconSet Styles => LoadIconSet(ref _cellStyle, "Home.Styles.ico");

        // Shapes Ribbon
        public static IconSet BlockArrows6 => LoadIconSet(ref _blockArrows6, "Insert.Illustrations.Shapes.BlockArrows6.ico");
        public static IconSet BlockArrows4 => LoadIconSet(ref _blockArrows4, "Insert.Illustrations.Shapes.BlockArrows4.ico");
        public static IconSet BlockArrows5 => LoadIconSet(ref _blockArrows5, "Insert.Illustrations.Shapes.BlockArrows5.ico");
        public static IconSet BasicShapes25 => LoadIconSet(ref _basicShapes25, "Insert.Illustrations.Shapes.BasicShapes25.ico");

        public static IconSet AnnotationMode => LoadIconSet(ref _MakeCommentFloating, "Insert.Illustrations.AnnotationMode.ico");
        public static IconSet AnnotationModeCancel => LoadIconSet(ref _MakeCommentCellBound, "Insert.Illustrations.AnnotationModeCancel.ico");

        // Page Layout Ribbon
        public static IconSet LastCustomMargins => LoadIconSet(ref _lastCustomMargin, "PageLayout.PageSetup.Margins.LastCustomSetting.ico", _printIconSizes);

        // Home
        public static IconSet DeleteRows => LoadIconSet(ref _deleteRows, "Home.Cells.Delete.DeleteRows.ico");
        public static IconSet DeleteColumns => LoadIconSet(ref _deleteColumns, "Home.Cells.Delete.DeleteColumns.ico");

        // DrawingTools Ribbon
        public static IconSet ShapeForeColor => LoadIconSet(ref _foreColorStyle, "DrawingTools.ShapeStyles.ForeColor.ico");
        public static IconSet ShapeBackColor => LoadIconSet(ref _backColorStyle, "DrawingTools.ShapeStyles.BackColor.ico");
        public static IconSet ShapeOutlineColor => LoadIconSet(ref _outlineColor, "DrawingTools.ShapeStyles.OutlineColor.ico");
        public static IconSet ShapeThickness => LoadIconSet(ref _thickness, "DrawingTools.ShapeStyles.Thickness.ico");
        public static IconSet ShapeOutlineStyle => LoadIconSet(ref _outlineStyle, "DrawingTools.ShapeStyles.OutlineStyle.ico");
        public static IconSet ShapeDropShadow => LoadIconSet(ref _dropShadow, "DrawingTools.ShapeStyles.DropShadow.ico");

        // Arrange
        public static IconSet SendToBack => LoadIconSet(ref _sendToBack, "PageLayout.Arrange.SendBackward.SendToBack.ico");

        // Settings Ribbon
        public static IconSet SheetSettings => LoadIconSet(ref _sheetSettings, "Settings.SheetSettings.ico");

        // Review Ribbon
        public static IconSet Comments => LoadIconSet(ref _comments, "Review.Comments.ico");

        // Picture Menu
        public static IconSet ResetPicture => LoadIconSet(ref _resetPictureSize, "PictureFormat.Adjust.Reset.Reset.ico", _middleIconSizes);
        public static IconSet CropToShape => LoadIconSet(ref _cropToShape, "PictureFormat.Size.Crop.CropToShape.ico", _middleIconSizes);

        // Contex menu commands
        public static IconSet FormatCells => LoadIconSet(ref _formatCell, "Components.ContextMenu.FormatCells.ico", _middleIconSizes);
        public static IconSet FocusCell => LoadIconSet(ref _focusCell, "View.Show.FocusCell.ico", _middleIconSizes);

        /// <summary>
        /// Fills the caller's field through ref, so the cached set lives in the field named by each
        /// property. The set is built only while the field is null; once assigned it is returned
        /// unchanged. With sizes null, _smallIconSizes is used, e.g. FocusCell passes
        /// _middleIconSizes while Font takes the default. The resource name already ends in ".ico",
        /// so only ResourcesPath is prepended, unlike LoadIcons, which appends the extension. The
        /// false argument is the same flag LoadIcons forwards as useLargeIconSize.
        /// </summary>
        internal static IconSet LoadIconSet(ref IconSet iconSet, string resource, Size[] sizes = null)
        {
            if (iconSet == null)
            {
                iconSet = new IconSet(null);
                iconSet.AddFromResources(ResourcesPath + resource, sizes ?? _smallIconSizes, false);
            }
            return iconSet;
        }
    }

    #endregion

    /// <summary>
    /// The type is handed to ComponentResourceManager, which uses it to find the .resources set
    /// that the lookups below read from.
    /// </summary>
    public RibbonResourceManager(Type type) : base(type)
    {
    }

    /// <summary>
    /// Applies resources twice: first to the wrapper object itself, then, for a ribbon item or
    /// group wrapper, to the native control it wraps under the same object name, so properties
    /// reach both layers. Other values get only the first pass.
    /// </summary>
    public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
    {
        base.ApplyResources(value, objectName, culture);

        switch (value)
        {
            case RibbonItem ribbonItem:
                base.ApplyResources(ribbonItem.NativeItem, objectName, culture);
                break;
            case RibbonGroup ribbonGroup:
                base.ApplyResources(ribbonGroup.NativeGroup, objectName, culture);
                break;
        }
    }

    /// <summary>
    /// Entry point for one tab: the tab's own properties are keyed by its name, then each group is
    /// processed in order with keys that start from the tab name.
    /// </summary>
    public void ApplyTabResources(RibbonTabItem tab)
    {
        base.ApplyResources(tab, tab.Name);
        foreach (RibbonGroup2 group in tab.Groups)
        {
            ApplyResources(group);
        }
    }

    /// <summary>
    /// Applies one group and all its items. Example: tab "Home", group "Font" and no
    /// ResourceKeyBase give the prefix "Home.Font", which keys the group's properties, names the
    /// group icon "Home.Font.ico" and becomes the prefix for item keys such as "Home.Font.Bold".
    /// </summary>
    private void ApplyResources(RibbonGroup2 tabBar)
    {
        // A group's Tag must be a RibbonGroup; any other type throws InvalidCastException. A null
        // ResourceKeyBase falls back to the tab name, so the key becomes "<tab>.<group>".
        var group = (RibbonGroup)tabBar.Tag;
        var prefix = group.ResourceKeyBase;
        if (prefix == null)
        {
            prefix = tabBar.Tab.Name;
        }
        prefix = prefix + "." + tabBar.Name;

        base.ApplyResources(tabBar, prefix);

        // Ribbon tab default icon set
        var tabGroupIconSet = @group.IconSet;
        // Group icons are loaded only when the set is empty, so icons set beforehand are kept and
        // no resource lookup is done.
        if (tabGroupIconSet.Count == 0)
        {
            LoadIcons(tabGroupIconSet, prefix, _smallIconSizes);
        }

        // Icon inheritance in this loop runs only when the native group holds icons. It runs
        // before ApplyItemResources on purpose: an item that has just copied the group's icons no
        // longer has an empty set, so ApplyItemResources skips loading its own ".ico" for it.
        bool useLargeIcons = tabBar.IconSet.Count > 0;
        foreach (RibbonItem2 item in tabBar.Items)
        {
            if (useLargeIcons && item is ImageRibbonItem)
            {
                // Casts without a check, so an ImageRibbonItem here must carry a RibbonIconItem in
                // Tag.
                var iconItem = (RibbonIconItem)item.Tag;
                if (iconItem.UseSameIconAsParent)
                {
                    // Size choice: LargeIcon with SmallIcon copies every size, LargeIcon alone
                    // copies LargeIconSize only, and without LargeIcon only SmallIconSize is
                    // copied, whatever SmallIcon says.
                    if (iconItem.LargeIcon)
                    {
                        if (iconItem.SmallIcon)
                            iconItem.IconSet.AddAll(tabGroupIconSet);
                        else
                            iconItem.IconSet.AddBySize(tabGroupIconSet, LargeIconSize);
                    }
                    else
                        iconItem.IconSet.AddBySize(tabGroupIconSet, SmallIconSize);
                }
            }
            ApplyItemResources(item, prefix);
        }
    }
    /// <summary>
    /// Walks up the Parent chain to find where an item's inherited icons come from. The first image
    /// item ancestor ends the search: it is returned if its native IconSet has icons, otherwise the
    /// result is null and higher ancestors are not tried. A group is returned as soon as it is
    /// reached; plain ribbon items are climbed through, and any other parent type ends the walk
    /// with null.
    /// </summary>
    private object FindRibbonIconItemIconSetParent(ImageRibbonItem ribbonItem)
    {
        var parent = (object)ribbonItem.Parent;
        while (parent != null)
        {
            if (parent is ImageRibbonItem iconItem) return (iconItem.IconSet.Count > 0) ? iconItem : null;    //with icon set
            if (parent is RibbonGroup2 tabBar) return tabBar;
            if (parent is RibbonItem2 item) parent = item.Parent; else return null;
        }
        return null;
    }

    /// <summary>
    /// Fills an image item's icons from its parent only if its native set is still empty and its
    /// Tag is a RibbonIconItem with UseSameIconAsParent. A group source supplies the RibbonGroup's
    /// IconSet, an image item source supplies its RibbonIconItem's IconSet, and no source leaves
    /// the item unchanged. The sizes copied follow the same LargeIcon and SmallIcon rule as
    /// ApplyResources(RibbonGroup2).
    /// </summary>
    private void SetIconSetForUseParentIconSet(ImageRibbonItem ribbonItem)
    {
        if (ribbonItem.IconSet.Count == 0)
        {
            var iconItem = ribbonItem.Tag as RibbonIconItem;
            if (iconItem == null || !iconItem.UseSameIconAsParent) return;

            IconSet iconSet;
            switch (FindRibbonIconItemIconSetParent(ribbonItem))
            {
                case RibbonGroup2 tabBar:
                    var @group = (RibbonGroup)tabBar.Tag;
                    iconSet = @group.IconSet;
                    break;
                case ImageRibbonItem parentItem:
                    iconSet = ((RibbonIconItem)parentItem.Tag).IconSet;
                    break;
                default:
                    return;
            }
            if (iconItem.LargeIcon)
            {
                if (iconItem.SmallIcon)
                    iconItem.IconSet.AddAll(iconSet);
                else
                    iconItem.IconSet.AddBySize(iconSet, LargeIconSize);
            }
            else
                iconItem.IconSet.AddBySize(iconSet, SmallIconSize);
        }
    }

    /// <summary>
    /// Here each item's own resources and icons are applied first, and the parent's icons are
    /// copied only if the native icon set is still empty afterwards, so an embedded icon named
    /// after the item takes precedence.
    /// </summary>
    private void ApplyResources(RibbonItemCollection2 items, string prefix)
    {
        foreach (RibbonItem2 item in items)
        {
            ApplyItemResources(item, prefix);
            if (item is ImageRibbonItem rii) SetIconSetForUseParentIconSet(rii);
        }
    }
    /// <summary>
    /// Only named gallery items get key-based resources, since an unnamed one would reuse the bare
    /// prefix; every item still gets parent icon inheritance. isSubmenu is not read.
    /// </summary>
    private void ApplyResources(GalleryItemCollection items, string prefix, bool isSubmenu = false)
    {
        foreach (GalleryItemModel item in items)
        {
            if (!String.IsNullOrEmpty(item.Name))
            {
                ApplyItemResources(item, prefix);
            }
            SetIconSetForUseParentIconSet(item);

            // A group heading is localized with the key prefix + "." + GroupName. Example: prefix
            // "Insert.Shapes" and GroupName "Lines" look up "Insert.Shapes.Lines". The base
            // GetString is called directly so a missing entry yields null and the heading stays as
            // it was, instead of being replaced by the key as the override in this class would do.
            var gallery_prefix = item.GroupName;
            if (!String.IsNullOrEmpty(gallery_prefix))
            {
                var fullName = prefix + "." + gallery_prefix;
                gallery_prefix = base.GetString(fullName);
                if (gallery_prefix != null) item.GroupName = gallery_prefix;
            }
        }
    }

    /// <summary>
    /// Applies resources to one item under a key built from the parent prefix and the item name,
    /// then recurses into the item's children. Items whose Tag is not a RibbonItem are skipped
    /// entirely, including their children.
    /// </summary>
    internal void ApplyItemResources(RibbonItem2 item, string name)
    {
        var ribbonItem = item.Tag as RibbonItem;
        if (ribbonItem == null)
        {
            return;
        }

        var itemName = item.Name;
        var newName = ribbonItem?.ResourceKeyBase;
        // A ResourceKeyBase on the item replaces the inherited prefix entirely, not just the item's
        // own segment.
        if (newName != null)
            name = newName;

        string currentName;
        // Key joining: "Home.Font" with "Bold" gives "Home.Font.Bold"; an empty item name keeps
        // the prefix alone, and an empty prefix gives just the item name.
        currentName = String.IsNullOrEmpty(itemName) ? name : (String.IsNullOrEmpty(name) ? itemName : name + "." + itemName);

        bool useLargeIconSize;
        // Cases are tested top to bottom, so an item matching several types takes the first
        // matching case. Container cases return after recursing with currentName as the new
        // prefix; only the gallery item, color picker and image item cases fall through to the
        // shared property and icon step below.
        switch (item)
        {
            case GroupOwner owner:
                ApplyResources(owner.Items, currentName);
                return;
            case ToolBarItem toolBar:
                ApplyResources(toolBar.Items, currentName);
                return;
            case ToggleGroupItem toggleGroup:
                ApplyResources(toggleGroup.Items, currentName);
                return;
            // For a combo box, menu items and list items are handled before the combo's own icons
            // and properties. Its icons are loaded without first checking whether the set is
            // empty.
            case ComboBoxCore comboBox:
                ApplyResources(comboBox.MenuItems, currentName);
                ApplyResources(comboBox.Items, currentName);
                var comboIconItem = (RibbonIconItem)item.Tag;
                LoadIcons(comboIconItem.IconSet, currentName, comboIconItem.GetIconSizes());
                base.ApplyResources(item, currentName);
                return;
            case GalleryItemModel galleryItem:
                // The gallery item's Parent must be a RibbonGallery2 whose Tag is a RibbonGallery;
                // that gallery's UseOriginSizeAsKey decides the icon flag passed to LoadIcons for
                // every item it holds.
                useLargeIconSize = ((RibbonGallery)((RibbonGallery2)galleryItem.Parent).Tag).UseOriginSizeAsKey;
                break;
            case RibbonColorPicker2 _:
                useLargeIconSize = false;
                break;
            case RibbonGallery2 gallery:
                base.ApplyResources(gallery, currentName);
                ApplyResources(gallery.MenuItems, currentName);

                var rig = (RibbonGallery)gallery.Tag;
                base.ApplyResources(gallery, currentName);

                // Gallery icons are loaded only when the gallery's set is empty and are sized by
                // the gallery's own GetIconSizes.
                if (rig.IconSet.Count == 0)
                {
                    LoadIcons(rig.IconSet, currentName, rig.GetIconSizes());
                }
                ApplyResources(gallery.Items, currentName);
                return;
            // Each pane of the application menu gets its own key segment, so an item named "Open"
            // in the left pane of a menu keyed "File" is keyed "File.LeftPaneItems.Open".
            case ApplicationMenuHandle ftpi:
                base.ApplyResources(ftpi, currentName);
                ApplyResources(ftpi.LeftPaneItems, currentName + ".LeftPaneItems");
                ApplyResources(ftpi.RightPaneItems, currentName + ".RightPaneItems");
                ApplyResources(ftpi.BottomPaneItems, currentName + ".BottomPaneItems");
                return;
            case DropDownBase dropDown:
                // A drop-down's Tag must be a RibbonDropDownBase; its properties and icons are
                // applied before its child items are walked.
                var ribbonDropDown = (RibbonDropDownBase)dropDown.Tag;
                base.ApplyResources(dropDown, currentName);

                if (ribbonDropDown.IconSet.Count == 0)
                {
                    LoadIcons(ribbonDropDown.IconSet, currentName, ribbonDropDown.GetIconSizes());
                }
                ApplyResources(dropDown.Items, currentName);
                return;
            case ImageRibbonItem _:
                useLargeIconSize = false;
                break;
            default:
                base.ApplyResources(item, currentName);
                return;
        }

        // A named item loads its icon from the key currentName + ".ico" only while its set is
        // empty. An unnamed item is keyed by the inherited prefix alone, so it gets properties but
        // no icons, which avoids loading its parent's icon a second time.
        if (!String.IsNullOrEmpty(itemName))
        {
            base.ApplyResources(item, currentName);
            var iconItem = (RibbonIconItem)item.Tag;

            if (iconItem.IconSet.Count == 0)
            {
                LoadIcons(iconItem.IconSet, currentName, iconItem.GetIconSizes(), useLargeIconSize);
            }
        }
        else
            base.ApplyResources(item, currentName);
    }

    /// <summary>
    /// A null size list means the item wants no icons, so nothing is looked up. A resource that is
    /// absent from the ribbon assembly is skipped without error, so a key may have no icon at all.
    /// Example: "Home.Font" is tried as ResourcesPath + "Home.Font.ico".
    /// </summary>
    internal void LoadIcons(IconSet iconSet, string resourceName, Size[] sizes, bool useLargeIconSize = false)
    {
        if (sizes == null)
            return;

        Assembly assembly = typeof(RibbonBar).Assembly;
        var ribbonImageResourceName = ResourcesPath + resourceName + ".ico";
        if (assembly.GetManifestResourceInfo(ribbonImageResourceName) != null)
            iconSet.AddFromResources(ribbonImageResourceName, sizes, useLargeIconSize);
    }

    /// <summary>
    /// Returns null when the resource is missing. Otherwise the requested pixel size is scaled by
    /// the current DPI factor, rounded, and reduced to a multiple of 8 by integer division.
    /// Examples for size 16: factor 1.5 gives 24; factor 1.25 gives 20, which becomes 16; factor
    /// 1.75 gives 28, which becomes 24. At factor 1 the size is used as given.
    /// </summary>
    internal Bitmap GetIconBitmap(string resourceName, int size = 16)
    {
        var assembly = typeof(RibbonBar).Assembly;
        var ribbonImageResourceName = ResourcesPath + resourceName + ".ico";
        if (assembly.GetManifestResourceInfo(ribbonImageResourceName) == null) return null;

        var currentScaleFactor = DPIUtils.ScaleFactor;
        if (currentScaleFactor != 1f)
        {
            size = (int)Math.Round((double)(size * currentScaleFactor), MidpointRounding.AwayFromZero) / 8 * 8;
        }
        var icon = DPIUtils.GetIcon(assembly, ribbonImageResourceName, size, size);
        return icon.ToBitmap();
    }

    /// <summary>
    /// Missing entries return the key itself rather than null, so a missing string shows its key
    /// instead of an empty value. Code here that needs to detect a missing entry calls
    /// base.GetString instead.
    /// </summary>
    public override string GetString(string name)
    {
        var value = base.GetString(name);
        if (value == null)
            return name;

        return value;
    }
}
