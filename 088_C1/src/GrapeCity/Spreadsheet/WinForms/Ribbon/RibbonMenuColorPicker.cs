/*
 * Ribbon menu that fills itself with color-picker items on its first drop-down, using
 * RibbonColorPicker.BuildItems with the stored captions and handler. On later drop-downs, if the
 * workbook theme differs from the one recorded last time, each hosted ColorSetSelector is attached
 * to the workbook again. The theme is recorded after every drop-down.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using C1.Win.Input;
using C1.Win.Ribbon;
using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal sealed class RibbonMenuColorPicker : RibbonMenu
    {
        /// <summary>
        /// Theme seen at the last drop-down; null until the first one.
        /// </summary>
        Theme _theme;

        QueryValueHandler _colorChangeHandler;
        string _automaticColor;
        string _noColor;
        string _moreColor;

        public RibbonMenuColorPicker(string name, QueryValueHandler colorChangeHandler, string automaticColor = null, string noColor = null, string moreColor = null)
            : base(name)
        {
            _colorChangeHandler = colorChangeHandler;
            _automaticColor = automaticColor;
            _noColor = noColor;
            _moreColor = moreColor;
            // Items are built on demand in the handler rather than here, so OwnerBar is read only
            // once the menu opens.
            NativeMenu.DropDown += C1RibbonMenu_DropDown;
        }

        private void C1RibbonMenu_DropDown(object sender, EventArgs e)
        {
            if (Items.Count == 0)
            {
                RibbonColorPicker.BuildItems(OwnerBar, Items, _automaticColor, _noColor, _moreColor, _colorChangeHandler, Name);
            }
            else if (Items.Count > 0 && _theme != OwnerBar.Workbook.Theme)
            {
                foreach (RibbonItem2 item in NativeMenu.Items)
                {
                    if (item is RibbonControlHost2)
                    {
                        ColorSetSelector selector = (item as RibbonControlHost2).Control as ColorSetSelector;
                        if (selector != null)
                        {
                            selector.Attach(OwnerBar.Workbook);
                        }
                    }
                }
            }

            _theme = OwnerBar.Workbook.Theme;
        }
    }
}
