/*
 * Extends IDropDown with an array of string items and a settable SelectedIndex whose changes raise
 * SelectedIndexChanged. It also exposes a read-only Font.
 */
using System;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Views
{
    internal interface IInternalDropDown : IDropDown
    {
        /// <summary>
        /// Occurs when the SelectedIndex property value changes.
        /// </summary>
        event EventHandler SelectedIndexChanged;

        string[] DropDownItems { get; }
        int SelectedIndex { get; set; }
        Font Font { get; }
    }
}
