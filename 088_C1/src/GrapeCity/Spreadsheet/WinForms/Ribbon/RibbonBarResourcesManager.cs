/*
 * Localizes the spreadsheet ribbon and fills its icon sets from embedded resources. Starting from
 * a tab, the manager walks the native C1 ribbon tree through groups and nested items. At each
 * level it builds a dotted key from the tab name or a ResourceKeyBase plus item names, and applies
 * that key's resources to the native control. For icon-bearing items it also loads the embedded
 * .ico with the same key. Wrapper objects held in each native item's Tag supply key bases, icon
 * sets and size choices. Items flagged UseSameIconAsParent copy icons from the nearest group or
 * icon-bearing ancestor, and a nested static class caches shared, named icon sets.
 */
using C1.Framework;
using C1.Win.Ribbon;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Core.Commands;
using System;
using System.Buffers;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Resource manager for the ribbon. Besides the usual ComponentResourceManager lookup, it
    /// pushes each resource onto the native C1 control behind a wrapper, resolves hierarchical keys
    /// for nested ribbon items, and fills IconSet objects from embedded .ico files.
    /// </summary>
    internal sealed class RibbonBarResourcesManager : ComponentResourceManager
    {
        /// <summary>
        /// Namespace prefix of the embedded icon files. LoadIcons and GetIconImage append the
        /// resource key plus ".ico" to it, while Icons.GetIconSet appends a name that already ends
        /// in ".ico".
        /// </summary>
        private const string PREFIX_ICON_PATH = "GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.";
        internal const string Rm_FillEffectForm = "FarPoint.Win.Spread.Dialogs.FillEffectForm, FarPoint.Win.SpreadJ";

        public RibbonBarResourcesManager(Type t)
            : base(t)
        {
        }

        /// <summary>
        /// Applies resources to the object itself first. When the object is a wrapper RibbonItem or
        /// RibbonGroup, the same key is applied again to its native C1 item or group, so both carry
        /// the localized values; any other object gets only the first pass.
        /// </summary>
        public override void ApplyResources(object value, string objectName, CultureInfo culture)
        {
            base.ApplyResources(value, objectName, culture);
            RibbonItem ribbonItem = value as RibbonItem;
            RibbonGroup ribbonGroup;
            if (ribbonItem == null)
            {
                ribbonGroup = value as RibbonGroup;
                if (ribbonGroup == null)
                {
                    return;
                }
            }
            else
            {
                base.ApplyResources(ribbonItem.NativeItem, objectName, culture);
                return;
            }
            base.ApplyResources(ribbonGroup.NativeGroup, objectName, culture);
        }

        /// <summary>
        /// Entry point for one tab. The tab's own resources use its Name as the key, and each group
        /// is then processed with that name available as the fallback key base.
        /// </summary>
        public void ApplyRibbonResources(global::RibbonTabItem tab)
        {
            base.ApplyResources(tab, tab.Name);
            foreach (global::RibbonGroup2 group in tab.Groups)
            {
                ApplyRibbonResources(group);
            }
        }

        /// <summary>
        /// Processes one native group. Its key is the wrapper group's ResourceKeyBase, or the tab
        /// name when that is null, followed by "." and the group name, so "Home" and "Font" give
        /// "Home.Font". The native group's Tag must hold a GrapeCity RibbonGroup, otherwise the
        /// cast throws.
        /// </summary>
        private void ApplyRibbonResources(global::RibbonGroup2 c1Group)
        {
            GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGroup group = (GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGroup)c1Group.Tag;
            string text = group.ResourceKeyBase;
            if (text == null)
            {
                text = c1Group.Tab.Name;
            }

            text = $"{text}.{c1Group.Name}";
            base.ApplyResources(c1Group, text);
            IconSet iconSet = group.IconSet;
            // Icons are loaded only when the wrapper group has none yet, so icon sets filled
            // elsewhere are not replaced; when no matching .ico exists the set stays empty.
            if (iconSet.Count == 0) { LoadIcons(iconSet, text, RibbonIconItem.AllIconSizes); }
            // Read from the native group after loading, so child items copy group icons only when
            // the native group actually ended up with some.
            bool isIconSetDefined = c1Group.IconSet.Count > 0;
            foreach (global::RibbonItem2 item in c1Group.Items)
            {
                // For image items that share their parent's icon, the item's flags decide which
                // sizes are copied. LargeIcon and SmallIcon together copy every size, LargeIcon
                // alone copies the large size, and any other combination copies the small size.
                // The item's Tag must be a RibbonIconItem here or the cast throws.
                if (isIconSetDefined && item is C1.Win.Ribbon.ImageRibbonItem)
                {
                    RibbonIconItem iconItem = (RibbonIconItem)item.Tag;
                    if (iconItem.UseSameIconAsParent)
                    {
                        if (iconItem.LargeIcon)
                        {
                            if (iconItem.SmallIcon)
                            {
                                iconItem.IconSet.AddAll(iconSet);
                            }
                            else
                            {
                                iconItem.IconSet.AddBySize(iconSet, RibbonIconItem.LargeIconSize);
                            }
                        }
                        else
                        {
                            iconItem.IconSet.AddBySize(iconSet, RibbonIconItem.SmallIconSize);
                        }
                    }
                }
                // Children are keyed under the group key, so a button named "Bold" in "Home.Font"
                // resolves as "Home.Font.Bold" unless its own ResourceKeyBase replaces the prefix.
                ApplyRibbonResources(item, text);
            }
        }

        /// <summary>
        /// Finds the source for an inherited icon by walking up Parent links. The first
        /// ImageRibbonItem met ends the search, and it is returned only if its IconSet is
        /// non-empty, otherwise null. A RibbonGroup2 is returned as is, and plain RibbonItem2
        /// parents are stepped over. Any other parent type, or reaching a null parent, yields null.
        /// </summary>
        private object GetRibbonIconItemAncestor(C1.Win.Ribbon.ImageRibbonItem c1RibbonIconItem)
        {
            object c1Parent = c1RibbonIconItem.Parent;
            while (c1Parent != null)
            {
                C1.Win.Ribbon.ImageRibbonItem ribbonIconItem = c1Parent as C1.Win.Ribbon.ImageRibbonItem;
                if (ribbonIconItem != null)
                {
                    if (ribbonIconItem.IconSet.Count > 0)
                    {
                        return ribbonIconItem;
                    }
                    return null;
                }

                global::RibbonGroup2 ribbonGroup = c1Parent as global::RibbonGroup2;
                if (ribbonGroup != null)
                {
                    return ribbonGroup;
                }

                global::RibbonItem2 c1Item = c1Parent as global::RibbonItem2;
                if (c1Item != null)
                {
                    c1Parent = c1Item.Parent;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives an item flagged UseSameIconAsParent the icons of its ancestor when the native item
        /// has none. For a group ancestor the set comes from the group wrapper, and for an icon
        /// item from its RibbonIconItem wrapper; with no usable ancestor nothing changes. Sizes are
        /// chosen by the same LargeIcon/SmallIcon rule as in group processing.
        /// </summary>
        private void LoadInheritedIcon(C1.Win.Ribbon.ImageRibbonItem c1RibbonIconItem)
        {
            if (c1RibbonIconItem.IconSet.Count == 0)
            {
                RibbonIconItem iconItem = c1RibbonIconItem.Tag as RibbonIconItem;
                if (iconItem != null && iconItem.UseSameIconAsParent)
                {
                    IconSet iconSet;
                    object ancestorObj = GetRibbonIconItemAncestor(c1RibbonIconItem);
                    global::RibbonGroup2 c1RibbonGroup = ancestorObj as global::RibbonGroup2;
                    if (c1RibbonGroup != null)
                    {
                        GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGroup group = (GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGroup)c1RibbonGroup.Tag;
                        iconSet = group.IconSet;
                    }
                    else
                    {
                        C1.Win.Ribbon.ImageRibbonItem icon = ancestorObj as C1.Win.Ribbon.ImageRibbonItem;
                        if (icon != null)
                        {
                            iconSet = ((RibbonIconItem)icon.Tag).IconSet;
                        }
                        else
                        {
                            return;
                        }
                    }
                    if (iconItem.LargeIcon)
                    {
                        if (iconItem.SmallIcon)
                        {
                            iconItem.IconSet.AddAll(iconSet);
                        }
                        else
                        {
                            iconItem.IconSet.AddBySize(iconSet, RibbonIconItem.LargeIconSize);
                        }
                    }
                    else
                    {
                        iconItem.IconSet.AddBySize(iconSet, RibbonIconItem.SmallIconSize);
                    }
                }
            }
        }

        /// <summary>
        /// Processes a child collection under the given prefix. Each item's own resources,
        /// including any icons under its own key, are applied before LoadInheritedIcon checks for
        /// an empty icon set, so inheritance only fills items that are still empty after that pass.
        /// </summary>
        private void ApplyRibbonResources(global::RibbonItemCollection2 items, string prefix)
        {
            foreach (global::RibbonItem2 item in items)
            {
                ApplyRibbonResources(item, prefix);
                C1.Win.Ribbon.ImageRibbonItem c1RibbonIconItem = item as C1.Win.Ribbon.ImageRibbonItem;
                if (c1RibbonIconItem != null)
                {
                    LoadInheritedIcon(c1RibbonIconItem);
                }
            }
        }

        /// <summary>
        /// Gallery item variant. Unnamed items get no resources of their own, because their key
        /// would be just the gallery prefix, but they can still inherit icons.
        /// </summary>
        private void ApplyRibbonResources(global::GalleryItemCollection items, string resourceName, bool useOriginSizeAsKey = false)
        {
            foreach (global::GalleryItemModel item in items)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    ApplyRibbonResources((global::RibbonItem2)item, resourceName);
                }
                LoadInheritedIcon(item);
                string groupName = item.GroupName;
                if (!string.IsNullOrEmpty(groupName))
                {
                    string groupResourceName = resourceName + "." + groupName;
                    // Uses the base lookup rather than this class's GetString override, so a
                    // missing key yields null and the existing GroupName is kept instead of being
                    // replaced by the key text. For example, group "Recent" under key "Gallery"
                    // looks up "Gallery.Recent".
                    var groupNameNew = base.GetString(groupResourceName);
                    if (groupNameNew != null)
                    {
                        item.GroupName = groupNameNew;
                    }
                }
            }
        }

        /// <summary>
        /// Applies resources to one native item and recurses into its children according to the
        /// item's type. Items whose Tag is not a wrapper RibbonItem are skipped together with their
        /// whole subtree.
        /// </summary>
        internal void ApplyRibbonResources(global::RibbonItem2 item, string prefix)
        {
            RibbonItem ribbonItem = item.Tag as RibbonItem;
            if (ribbonItem == null)
            {
                return;
            }
            string name = item.Name;
            // A non-null ResourceKeyBase discards the inherited prefix, so an item nested at any
            // depth can use an absolute key.
            string text = ribbonItem?.ResourceKeyBase;
            if (text != null)
            {
                prefix = text;
            }
            // Key building: an empty name gives the prefix alone, an empty prefix gives the name
            // alone, and otherwise the result is "prefix.name". For example, prefix
            // "Insert.Illustrations" and name "Picture" give "Insert.Illustrations.Picture".
            string text2 = ((string.IsNullOrEmpty(name)) ? prefix : ((!string.IsNullOrEmpty(prefix)) ? (prefix + "." + name) : name));
            // The type tests run in this order and the first match wins, so an item matching
            // several of these types is handled by the earliest branch. The menu, group-owner and
            // toolbar branches only recurse and apply no resources to the container itself.
            if (item is global::RibbonMenuItem)
            {
                ApplyRibbonResources(((global::RibbonMenuItem)item).Items, text2);
            }
            else if (item is global::GroupOwner)
            {
                ApplyRibbonResources(((global::GroupOwner)item).Items, text2);
            }
            else if (item is global::ToolBarItem)
            {
                ApplyRibbonResources(((global::ToolBarItem)item).Items, text2);
            }
            else if (item is global::SplitButton2)
            {
                global::SplitButton2 c1SplitButton = (global::SplitButton2)item;
                ApplyRibbonResources(c1SplitButton.Items, text2);
                ApplyRibbonResources(c1SplitButton.Items, text2);
                // Split buttons load icons without first checking whether the set is empty, using
                // the sizes the wrapper reports; the Tag must be a RibbonIconItem.
                RibbonIconItem iconItem = (RibbonIconItem)item.Tag;
                LoadIcons(iconItem.IconSet, text2, iconItem.GetIconSizes());
                base.ApplyResources(item, text2);
            }
            else if (item is global::GalleryItemModel)
            {
                // A gallery item's parent must be a RibbonGallery2 whose Tag is a RibbonGallery.
                // That gallery's UseOriginSizeAsKey flag is passed on to icon loading.
                bool useOriginSizeAsKey = ((RibbonGallery)((global::RibbonGallery2)item.Parent).Tag).UseOriginSizeAsKey;
                ApplyIconItemResources(item, name, text2, useOriginSizeAsKey);
            }
            else if (item is global::Separator2)
            {
                ApplyIconItemResources(item, name, text2, false);
            }
            else if (item is global::RibbonGallery2)
            {
                global::RibbonGallery2 c1RibbonGallery = (global::RibbonGallery2)item;
                base.ApplyResources(item, text2);
                ApplyRibbonResources(c1RibbonGallery.MenuItems, text2);
                RibbonGallery ribbonGallery = (RibbonGallery)item.Tag;
                base.ApplyResources(item, text2);
                // Gallery icons are loaded only when the set is empty. The gallery's own items are
                // then processed after its menu items, both under the gallery key.
                if (ribbonGallery.IconSet.Count == 0)
                {
                    LoadIcons(ribbonGallery.IconSet, text2, ribbonGallery.GetIconSizes());
                }
                ApplyRibbonResources(c1RibbonGallery.Items, text2);
            }
            else if (item is global::ApplicationMenuHandle)
            {
                base.ApplyResources(item, text2);
                global::ApplicationMenuHandle rpItem = (global::ApplicationMenuHandle)item;
                // The three panes get fixed suffixes on the menu key, so "File" gives
                // "File.LeftPaneItems" and so on, and each pane's items resolve under a separate
                // subkey.
                ApplyRibbonResources(rpItem.LeftPaneItems, text2 + ".LeftPaneItems");
                ApplyRibbonResources(rpItem.RightPaneItems, text2 + ".RightPaneItems");
                ApplyRibbonResources(rpItem.BottomPaneItems, text2 + ".BottomPaneItems");
            }
            else if (item is global::ComboBoxCore)
            {
                // Combo boxes need a RibbonDropDownBase wrapper in Tag. Their list items are
                // processed under the combo box's key.
                RibbonDropDownBase ribbonComboBox = (RibbonDropDownBase)item.Tag;
                base.ApplyResources(item, text2);
                if (ribbonComboBox.IconSet.Count == 0)
                {
                    LoadIcons(ribbonComboBox.IconSet, text2, ribbonComboBox.GetIconSizes());
                }
                ApplyRibbonResources(((global::ComboBoxCore)item).Items, text2);
            }
            else if (item is C1.Win.Ribbon.ImageRibbonItem)
            {
                ApplyIconItemResources(item, name, text2, false);
            }
            else
            {
                base.ApplyResources(item, text2);
            }
        }

        /// <summary>
        /// Applies resources to an icon-bearing item. Icons are loaded under the same key only when
        /// the item has a name and its icon set is still empty. An unnamed item's key equals its
        /// parent's prefix, so no icon is searched for under it.
        /// </summary>
        private void ApplyIconItemResources(global::RibbonItem2 item, string name, string resourceName, bool useOriginSizeAsKey)
        {
            if (!string.IsNullOrEmpty(name))
            {
                base.ApplyResources(item, resourceName);
                RibbonIconItem iconItem = (RibbonIconItem)item.Tag;
                if (iconItem.IconSet.Count == 0)
                {
                    LoadIcons(iconItem.IconSet, resourceName, iconItem.GetIconSizes(), useOriginSizeAsKey);
                }
            }
            else base.ApplyResources(item, resourceName);
        }

        /// <summary>
        /// Adds icons from the embedded file named prefix + resourceName + ".ico" in the assembly
        /// that holds RibbonBar. Null sizes or a missing resource leave the set untouched, and the
        /// existence check keeps AddFromResources from being called for keys that have no icon
        /// file.
        /// </summary>
        internal void LoadIcons(IconSet iconSet, string resourceName, Size[] sizes, bool useOriginSizeAsKey = false)
        {
            if (sizes == null)
            {
                return;
            }
            var assembly = typeof(RibbonBar).Assembly;
            var resourceString = PREFIX_ICON_PATH + resourceName + ".ico";
            var resourceInfo = assembly.GetManifestResourceInfo(resourceString);
            if (resourceInfo != null)
            {
                iconSet.AddFromResources(resourceString, sizes, useOriginSizeAsKey);
            }
        }

        /// <summary>
        /// Never returns null: a missing resource yields the key itself, so callers get the key
        /// text instead of null.
        /// </summary>
        public override string GetString(string name)
        {
            return base.GetString(name) ?? name;
        }

        #region getIconImage
        /// <summary>
        /// Returns one bitmap from the embedded icon for resourceName at a DPI-scaled size, or null
        /// when no such resource exists.
        /// </summary>
        internal Bitmap GetIconImage(string resourceName, int size = 16)
        {
            var assembly = typeof(RibbonBar).Assembly;
            var resourceString = PREFIX_ICON_PATH + resourceName + ".ico";
            var resourceInfo = assembly.GetManifestResourceInfo(resourceString);
            if (resourceInfo != null)
            {
                var factor = DPIUtils.ScaleFactor;
                if (factor != 1.0f)
                {
                    // Scales the requested size, then rounds it down to a multiple of 8 by integer
                    // division. At factor 1.25, 16 becomes 20 and then 16; at 1.5 it stays 24; at
                    // 1.75, 28 becomes 24. At factor 1.0 the size is used unchanged.
                    size = (int)Math.Round(size * factor, MidpointRounding.AwayFromZero) / 8 * 8;
                }
                return DPIUtils.GetIcon(assembly, resourceString, size, size).ToBitmap();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Lazily built, process-wide icon sets looked up by fixed resource names. Each property
        /// returns the same IconSet instance on every call, so any change made to a returned set is
        /// seen by all of its users.
        /// </summary>
        internal static class Icons
        {
            private static IconSet _optionButton;
            private static IconSet _uncheckedOptionButton;
            private static IconSet _picture;
            private static IconSet _colorPicker;
            private static IconSet _noFill;
            private static IconSet _automaticColor;
            private static IconSet _tables;
            private static IconSet _cellStyles;
            private static IconSet _outline;
            private static IconSet _editSparkline;
            private static IconSet _sparklineLine;
            private static IconSet _newTableStyle;
            private static IconSet _clearTableStyle;
            private static IconSet _numberFormat_Currency;
            private static IconSet _numberFormat_General;
            private static IconSet _numberFormat_Number;
            private static IconSet _numberFormat_Percentage;
            private static IconSet _numberFormat_Text;
            private static IconSet _calculationOptions;
            private static IconSet _calculateSheet;
            private static IconSet _function;
            private static IconSet _function_Text;
            private static IconSet _function_AutoSum;
            private static IconSet _filter;
            private static IconSet _sortAtoZ;
            private static IconSet _sortZtoA;
            private static IconSet _switchRowColumn;
            private static IconSet _clear;
            private static IconSet _quickStyles;
            private static IconSet _morePage;
            private static IconSet _removeDuplicates;
            private static IconSet _insertSlicer;
            private static IconSet _shapes;
            private static IconSet _illustrations;
            private static IconSet _fontColor;
            private static IconSet _fillColor;
            private static IconSet _gradient;
            private static IconSet _formatStyle;
            private static IconSet _moreColors;
            private static IconSet _cropToShape;
            private static IconSet _shapeOutline;
            private static IconSet _shapeEffects;
            private static IconSet _groupShape;
            private static IconSet _ungroupShape;
            private static IconSet _shapeWidth;
            private static IconSet _shapeHeight;
            private static IconSet _shapeBringToFront;
            private static IconSet _shapeSendToBack;
            private static IconSet _arrowBoth;
            private static IconSet _arrowHorizontal;
            private static IconSet _arrowVertical;
            private static IconSet _ban;
            private static IconSet _deleteRows;
            private static IconSet _deleteColumns;
            private static IconSet _annotationMode;
            private static IconSet _annotationModeCancel;
            private static IconSet _customMargin;
            private static IconSet _formatCells;
            private static IconSet _foreColor;
            private static IconSet _backColor;
            private static IconSet _outlineColor;
            private static IconSet _thickness;
            private static IconSet _outlineStyle;
            private static IconSet _dropShadow;
            private static IconSet _sheetSettings;
            private static IconSet _newComment;
            private static IconSet _resetPicture;

            /// <summary>
            /// Properties without a size argument load every size in RibbonIconItem.AllIconSizes,
            /// and those passing a size array load only the sizes in that array.
            /// </summary>
            public static IconSet OptionButton => GetIconSet(ref _optionButton, "Developer.FormControls.OptionButton.ico");

            public static IconSet UncheckedOptionButton => GetIconSet(ref _uncheckedOptionButton, "Components.UI.UncheckedOptionButton.ico");

            public static IconSet Picture => GetIconSet(ref _picture, "Insert.Illustrations.Picture.ico");

            public static IconSet ColorPicker => GetIconSet(ref _colorPicker, "Components.ColorPicker.ColorPicker.ico");

            public static IconSet NumberFormat_Currency => GetIconSet(ref _numberFormat_Currency, "Home.Number.NumberFormat.Currency.ico");

            public static IconSet NumberFormat_General => GetIconSet(ref _numberFormat_General, "Home.Number.NumberFormat.General.ico");

            public static IconSet NumberFormat_Number => GetIconSet(ref _numberFormat_Number, "Home.Number.NumberFormat.Number.ico");

            public static IconSet NumberFormat_Percentage => GetIconSet(ref _numberFormat_Percentage, "Home.Number.NumberFormat.Percentage.ico");

            public static IconSet NumberFormat_Text => GetIconSet(ref _numberFormat_Text, "Home.Number.NumberFormat.Text.ico");

            public static IconSet Function => GetIconSet(ref _function, "Formulas.Function.ico");

            public static IconSet Function_Text => GetIconSet(ref _function_Text, "Formulas.FunctionLibrary.Text.ico");

            public static IconSet Function_AutoSum => GetIconSet(ref _function_AutoSum, "Formulas.FunctionLibrary.AutoSum.ico");

            public static IconSet Filter => GetIconSet(ref _filter, "Home.Editing.SortFilter.Filter.ico");

            public static IconSet SortAtoZ => GetIconSet(ref _sortAtoZ, "Home.Editing.SortFilter.SortAtoZ.ico");

            public static IconSet SortZtoA => GetIconSet(ref _sortZtoA, "Home.Editing.SortFilter.SortZtoA.ico");

            public static IconSet MorePages16 => GetIconSet(ref _morePage, "PageLayout.ScaleToFit.ScaleToFitHeight.MorePages.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet RemoveDuplicates => GetIconSet(ref _removeDuplicates, "Data.DataTools.ico");

            public static IconSet InsertSlicer => GetIconSet(ref _insertSlicer, "Insert.Filters.ico");

            public static IconSet Shapes => GetIconSet(ref _shapes, "Insert.Illustrations.Shapes.ico");

            public static IconSet Illustrations => GetIconSet(ref _illustrations, "Insert.Illustrations.ico");

            public static IconSet FontColor => GetIconSet(ref _fontColor, "Home.Font.ico");

            public static IconSet FillColor => GetIconSet(ref _fillColor, "Home.Font.FillColor.ico");

            public static IconSet Gradient16 => GetIconSet(ref _gradient, "ShapeFormat.WordArtStyles.Fill.Gradient.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet NoFill16 => GetIconSet(ref _noFill, "Components.ColorPicker.NoFill.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet AutomaticColor16 => GetIconSet(ref _automaticColor, "Components.ColorPicker.Automatic.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet FormatStyle => GetIconSet(ref _formatStyle, "Components.Shape.FormatStyle.ico");

            public static IconSet MoreColors16 => GetIconSet(ref _moreColors, "Components.ColorPicker.MoreColors.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet ShapeOutline => GetIconSet(ref _shapeOutline, "ShapeFormat.ShapeStyles.Outline.ico");

            public static IconSet ShapeEffects16 => GetIconSet(ref _shapeEffects, "ShapeFormat.ShapeStyles.Effects.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet Tables => GetIconSet(ref _tables, "Insert.Tables.ico");

            public static IconSet CellStyles => GetIconSet(ref _cellStyles, "Home.Styles.CellStyles.ico");

            public static IconSet NewTableStyle16 => GetIconSet(ref _newTableStyle, "Home.Styles.FormatAsTable.NewTableStyle.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet ClearTableStyle => GetIconSet(ref _clearTableStyle, "TableDesign.TableStyles.TableStyles.ClearTableStyle.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet Outline => GetIconSet(ref _outline, "Data.Outline.ico");

            public static IconSet CalculationOptions => GetIconSet(ref _calculationOptions, "Formulas.Calculation.CalculationOptions.ico");

            public static IconSet CalculateSheet => GetIconSet(ref _calculateSheet, "Formulas.Calculation.CalculateSheet.ico");

            public static IconSet EditSparkline => GetIconSet(ref _editSparkline, "Sparkline.Sparkline.ico");

            public static IconSet SparklineLine => GetIconSet(ref _sparklineLine, "Insert.Sparklines.Line.ico");

            public static IconSet SwitchRowColumn => GetIconSet(ref _switchRowColumn, "ChartDesign.Data.Switch.ico");

            public static IconSet GroupShape => GetIconSet(ref _groupShape, "PageLayout.Arrange.Group.ico");

            public static IconSet UngroupShape => GetIconSet(ref _ungroupShape, "PageLayout.Arrange.Group.Ungroup.ico");

            public static IconSet Clear16 => GetIconSet(ref _clear, "Home.Editing.Clear.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet ShapeWidth16 => GetIconSet(ref _shapeWidth, "PictureFormat.Size.Width.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet ShapeHeight => GetIconSet(ref _shapeHeight, "PictureFormat.Size.ico");

            public static IconSet ShapeBringToFront => GetIconSet(ref _shapeBringToFront, "PageLayout.Arrange.BringForward.BringToFront.ico");

            public static IconSet QuickStyles => GetIconSet(ref _quickStyles, "Home.Styles.ico");

            public static IconSet ArrowBoth => GetIconSet(ref _arrowBoth, "Insert.Illustrations.Shapes.BlockArrows6.ico");

            public static IconSet ArrowHorizontal => GetIconSet(ref _arrowHorizontal, "Insert.Illustrations.Shapes.BlockArrows4.ico");

            public static IconSet ArrowVertical => GetIconSet(ref _arrowVertical, "Insert.Illustrations.Shapes.BlockArrows5.ico");

            public static IconSet Ban => GetIconSet(ref _ban, "Insert.Illustrations.Shapes.BasicShapes25.ico");

            public static IconSet AnnotationMode => GetIconSet(ref _annotationMode, "Insert.Illustrations.AnnotationMode.ico");

            public static IconSet AnnotationModeCancel => GetIconSet(ref _annotationModeCancel, "Insert.Illustrations.AnnotationModeCancel.ico");

            public static IconSet CustomMargin16 => GetIconSet(ref _customMargin, "PageLayout.PageSetup.Margins.LastCustomSetting.ico", RibbonIconItem.LargeIconSizes);

            public static IconSet DeleteRows => GetIconSet(ref _deleteRows, "Home.Cells.Delete.DeleteRows.ico");

            public static IconSet DeleteColumns => GetIconSet(ref _deleteColumns, "Home.Cells.Delete.DeleteColumns.ico");

            public static IconSet ForeColor => GetIconSet(ref _foreColor, "DrawingTools.ShapeStyles.ForeColor.ico");

            public static IconSet BackColor => GetIconSet(ref _backColor, "DrawingTools.ShapeStyles.BackColor.ico");

            public static IconSet OutlineColor => GetIconSet(ref _outlineColor, "DrawingTools.ShapeStyles.OutlineColor.ico");

            public static IconSet Thickness => GetIconSet(ref _thickness, "DrawingTools.ShapeStyles.Thickness.ico");

            public static IconSet OutlineStyle => GetIconSet(ref _outlineStyle, "DrawingTools.ShapeStyles.OutlineStyle.ico");

            public static IconSet DropShadow => GetIconSet(ref _dropShadow, "DrawingTools.ShapeStyles.DropShadow.ico");

            public static IconSet ShapeSendToBack => GetIconSet(ref _shapeSendToBack, "PageLayout.Arrange.SendBackward.SendToBack.ico");

            public static IconSet SheetSettings => GetIconSet(ref _sheetSettings, "Settings.SheetSettings.ico");

            public static IconSet NewComment => GetIconSet(ref _newComment, "Review.Comments.ico");

            public static IconSet ResetPicture16 => GetIconSet(ref _resetPicture, "PictureFormat.Adjust.Reset.Reset.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet CropToShape16 => GetIconSet(ref _cropToShape, "PictureFormat.Size.Crop.CropToShape.ico", RibbonIconItem.SmallIconSizes);

            public static IconSet FormatCells => GetIconSet(ref _formatCells, "Components.ContextMenu.FormatCells.ico", RibbonIconItem.SmallIconSizes);

            /// <summary>
            /// Fills the cache slot on first use and returns the cached set afterwards. The
            /// resource name given here already ends in ".ico", unlike the keys passed to
            /// LoadIcons, and a null sizes array means all icon sizes.
            /// </summary>
            internal static IconSet GetIconSet(ref IconSet iconSet, string resourceName, Size[] sizes = null)
            {
                if (iconSet == null)
                {
                    iconSet = new IconSet(null);
                    iconSet.AddFromResources(PREFIX_ICON_PATH + resourceName, sizes ?? RibbonIconItem.AllIconSizes);
                }
                return iconSet;
            }
        }
    }
}
