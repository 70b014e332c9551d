/*
 * Implements a ribbon drop-down menu of theme colors. The constructor stores the titles and the
 * value handler and hooks the native DropDown event. On the first open,
 * RibbonColorPicker.BuildItems fills the empty menu. On later opens, the hosted color selectors
 * are reattached to the workbook only if its theme has changed since the last open.
 */
using System;
using GrapeCity.Core;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Represents the ColorPickerItem button.
    /// </summary>
    internal sealed class ThemedColorMenu:RibbonMenu
    {
        /// <summary>
        /// The theme seen at the last drop-down, compared by reference to detect a changed workbook
        /// theme.
        /// </summary>
        private Theme _theme = null;
        private QueryValueHandler _queryValueHandler = null;
        private string _moreColorTitle = null;
        private string _autoColorTitle = null;
        private string _noColorTitle = null;
        /// <summary>
        /// Instantiates a new instance of the <see cref="ThemedColorMenu" /> class.
        /// </summary>
        public ThemedColorMenu(string text,QueryValueHandler queryValueHandler,
            string moreColorTitle = null,
            string autoColorTitle = null,
            string noColorTitle = null)
            :base(text)
        {
            _queryValueHandler= queryValueHandler;
            _moreColorTitle = moreColorTitle;
            _autoColorTitle = autoColorTitle;
            _noColorTitle = noColorTitle;
            // Items are built lazily in the handler, not in the constructor.
            this.NativeMenu.DropDown += ColorPickerMenu_DropDown;
        }
        private void ColorPickerMenu_DropDown(object sender, EventArgs e)
        {
            if (this.Items.Count == 0)
            {
                RibbonColorPicker.BuildItems(this.OwnerBar, this.Items, _moreColorTitle, _autoColorTitle, _noColorTitle, _queryValueHandler, Name);
            }
            else if(this.Items.Count > 0 && _theme != this.OwnerBar.Workbook.Theme)
            {
                // Scans the native items; anything that is not a hosted ColorSetSelector is
                // skipped.
                var colorPickerCollection = this.NativeMenu.Items;
                for (int k = 0, k1 = colorPickerCollection.Count; k < k1; k++)
                {
                    var item = colorPickerCollection[k] as RibbonControlHost2;
                    if (item != null)
                    {
                        var colorSelector = item.Control as ColorSetSelector;
                        if (colorSelector != null)
                        {
                            colorSelector.Attach(this.OwnerBar.Workbook);
                        }
                    }
                }
            }
            // Recorded after either branch, so later opens reattach only after another theme
            // change.
            _theme = this.OwnerBar.Workbook.Theme;
        }
    }
}
