/*
 * Hosts a drop-down calculator inside a border as one control that cannot take selection. The
 * control's child is a DropDownBorder, which in turn holds the DropDownCalculatorView; both are
 * created lazily by their getters. Border style, border color and padding are passed through to
 * that border. The control's preferred size comes from the border, and each size change is copied
 * to it. Setting FlatStyle hands the style to the calculator and gives the border a matching UI
 * theme.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FpControl = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
using FpUITheme = GrapeCity.Framework.Spread.InputMan.CellType.Views.UITheme;
using FpControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
using GcTheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme;

namespace GrapeCity.Win.Views
{
    internal class BorderedDropDownCalculatorView : FpControl
    {
        DropDownBorder _border;
        DropDownCalculatorView _dropDownCalculatorView;
        /// <summary>
        /// Stays null until FlatStyle is first set. Until then the getter reports Standard.
        /// </summary>
        FlatStyle? _flatStyle;

        /// <summary>
        /// Reading Border here builds both the border and the calculator view, so they exist from
        /// construction on.
        /// </summary>
        public BorderedDropDownCalculatorView()
        {
            Children.Add(Border);
            SetStyle(FpControlStyles.Selectable, false);
        }

        public DropDownCalculatorView DropDownCalculatorView
        {
            get
            {
                if (_dropDownCalculatorView == null)
                    _dropDownCalculatorView = new DropDownCalculatorView();
                return _dropDownCalculatorView;
            }
        }

        public DropDownBorder Border
        {
            get
            {
                if (_border == null)
                {
                    _border = new DropDownBorder();
                    // The calculator becomes the border's child rather than this control's, so the
                    // tree is control, then border, then calculator.
                    _border.Children.Add(DropDownCalculatorView);
                }
                return _border;
            }
        }

        public BorderStyle BorderStyle
        {
            get { return Border.BorderStyle; }
            set
            {
                Border.BorderStyle = value;
            }
        }

        public Color SingleBorderColor
        {
            get { return Border.SingleBorderColor; }
            set
            {
                Border.SingleBorderColor = value;
            }
        }

        public FlatStyle? FlatStyle
        {
            // Never returns null despite the nullable type: a style that is unset or set to null
            // reads as Standard.
            get { return _flatStyle ?? System.Windows.Forms.FlatStyle.Standard; }
            set
            {
                // While the field is unset, the HasValue test lets the first assignment apply even
                // when it is null, so the calculator and border always get an initial theme. After
                // that, an unchanged value skips the work.
                if (!_flatStyle.HasValue || _flatStyle != value)
                {
                    _flatStyle = value;
                    DropDownCalculatorView.FlatStyle = value ?? System.Windows.Forms.FlatStyle.Standard;
                    FpUITheme uiTheme = null;
                    // A null value takes the Standard branch, matching the getter and the
                    // calculator's style above.
                    switch (value ?? System.Windows.Forms.FlatStyle.Standard)
                    {
                        case System.Windows.Forms.FlatStyle.Flat:
                            uiTheme = new GrapeCity.Framework.Spread.InputMan.CellType.Views.FlatUITheme();
                            break;
                        case System.Windows.Forms.FlatStyle.Popup:
                            uiTheme = new GrapeCity.Framework.Spread.InputMan.CellType.Views.PopupUITheme();
                            break;
                        case System.Windows.Forms.FlatStyle.Standard:
                            {
                                // Standard follows the theme created for this control: a
                                // SystemTheme gets the system UI theme, and any other theme gets
                                // the standard one.
                                var theme = UITheme.CreateTheme(this);
                                if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.SystemTheme)
                                    uiTheme = new GrapeCity.Framework.Spread.InputMan.CellType.Views.SystemUITheme();
                                else
                                    uiTheme = new GrapeCity.Framework.Spread.InputMan.CellType.Views.StandardUITheme();
                            }
                            break;
                        case System.Windows.Forms.FlatStyle.System:
                            uiTheme = new GrapeCity.Framework.Spread.InputMan.CellType.Views.SystemUITheme();
                            break;
                    }
                    Border.UITheme = uiTheme;
                }
            }
        }

        public override Padding Padding
        {
            get { return Border.Padding; }
            set { Border.Padding = value; }
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored, and the border's preferred size is used as is.
            return Border.PreferredSize;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the border, and the calculator inside it, covering the whole control after
            // every resize.
            Border.Size = Size;
        }
    }
}
