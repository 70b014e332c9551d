/*
 * Provides the OK button of the date-time picker drop-down: a framework Button that starts with
 * DropDownPicker's default button colors and has its Selectable style turned off.
 */
namespace GrapeCity.Win.Views
{
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
    using GrapeCity.Win.Spread.InputMan.CellType;

    using InternalButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
    using VistaVisual = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VistaVisualStyleElement;

    internal class DateTimePickerOKButton : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Button
    {
        public DateTimePickerOKButton() : base()
        {
            // The colors are set in the constructor, so they apply from creation and can still be
            // replaced afterwards through BackColor and ForeColor.
            BackColor = DropDownPicker.DEFAULT_BUTTONBACKCOLOR;
            ForeColor = DropDownPicker.DEFAULT_BUTTONFORECOLOR;
            SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
        }


    }
}
