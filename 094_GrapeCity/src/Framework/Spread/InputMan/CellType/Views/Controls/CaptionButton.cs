/*
 * A button that paints one of the WinForms caption-button glyphs, with Close as the default. On
 * each paint it builds a theme from UITheme for this control and a CaptionButtonRender from the
 * converted button state and the button type. That render then fills the whole client area.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class CaptionButton : ButtonBase
    {
        #region 생성자/소멸자

        /// <summary>
        /// The parameterless constructor chains to the typed one with CaptionButton.Close.
        /// </summary>
        public CaptionButton()
            : this(System.Windows.Forms.CaptionButton.Close)
        {
        }

        public CaptionButton(System.Windows.Forms.CaptionButton type)
        {
            _buttonType = type;
            SetStyle(ControlStyles.Selectable, false);
        }

        #endregion

        #region 버튼 종류

        private System.Windows.Forms.CaptionButton _buttonType;

        public System.Windows.Forms.CaptionButton ButtonType
        {
            get { return _buttonType; }
            set
            {
                if (_buttonType != value)
                {
                    _buttonType = value;
                    // Repaints only when the glyph type really changes.
                    Refresh(true);
                }
            }
        }

        #endregion

        #region 그리기

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            // The theme and render are rebuilt on every paint, so the current state and theme are
            // always drawn. The base paint is not called, so the render alone draws the control.
            Theme theme = this.UITheme.CreateTheme(this);
            Rectangle bounds = ClientRectangle;

            CaptionButtonRender render
                = new CaptionButtonRender(theme,
                    ConvertToComponentState(this.ButtonState),
                    ButtonType);

            render.Draw(e.Context.GdiplusGraphics, bounds);
        }

        #endregion
    }
}
