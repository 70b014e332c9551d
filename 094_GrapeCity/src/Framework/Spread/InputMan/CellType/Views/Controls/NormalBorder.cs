/*
 * Paints a border in one of three styles: none, a one-pixel line in the foreground color, or a
 * themed 3D frame, with the background filled inside it. BorderSize follows the chosen style, so
 * the Border base reserves a matching margin around children. For the 3D style, mouse and focus
 * events switch a stored hot or normal state whose setter triggers a repaint. Painting itself
 * calls GetBorderState, which reads enabled, focus and mouse-over directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class NormalBorder : Border
    {
        #region Properties

        /// <summary>
        /// Stored hover state. A disabled control reports Disabled whatever was stored, and setting
        /// a new value only triggers a repaint.
        /// </summary>
        protected ComponentState BorderState
        {
            get
            {
                if (!Enabled)
                {
                    return ComponentState.Disabled;
                }

                return _borderState;
            }
            set
            {
                if (_borderState != value)
                {
                    _borderState = value;
                    Refresh();
                }
            }
        }

        #endregion

        #region Methods

        protected override void OnPaintControl(PaintEventArgs e)
        {
            // The background goes first so the border strokes land on top of it.
            PaintBackground(e);

            switch (_borderStyle)
            {
                case BorderStyle.FixedSingle:

                    using (Pen borderPen = new Pen(GetRenderedForeColor()))
                    {
                        // Using Width - 1 and Height - 1 keeps the outline inside the control,
                        // because a GDI+ rectangle outline covers one pixel more than its width
                        // and height.
                        e.Context.GdiplusGraphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
                    }

                    break;
                case BorderStyle.Fixed3D:

                    // A theme is created on each paint; BorderSize builds its own BorderRender
                    // from the same kind of theme to measure the frame.
                    Theme theme = UITheme.CreateTheme(this);
                    BorderRender borderRender = new BorderRender(theme, GetBorderState());

                    borderRender.Draw(e.Context.GdiplusGraphics, new Rectangle(0, 0, Width, Height), UseVistaVisualStyle);

                    break;
            }
        }

        protected virtual void PaintBackground(PaintEventArgs pevent)
        {
            // Runs only when EraseBackground is set. The fill and the optional image cover
            // ClientRectangle, the area inside the border.
            if (GetStyle(ControlStyles.EraseBackground))
            {
                ComponentRender.FillRectangle(pevent.Context.GdiplusGraphics, GetRenderedBackColor(), ClientRectangle);

                if (BackgroundImage != null)
                {
                    ImageRender.Draw(pevent.Context.GdiplusGraphics, BackgroundImage, ClientRectangle, BackgroundImageLayout);
                }
            }
        }

        /// <summary>
        /// The hover and focus handlers act only for Fixed3D; the other styles ignore this state.
        /// </summary>
        protected override void OnMouseIn(EventArgs e)
        {
            if (BorderStyle == BorderStyle.Fixed3D)
            {
                BorderState = ComponentState.Hot;
            }

            base.OnMouseIn(e);
        }

        protected override void OnMouseOut(EventArgs e)
        {
            // If the mouse leaves while focus is still inside, the Hot look stays; OnFocusOut
            // mirrors this by checking the mouse.
            if (BorderStyle == BorderStyle.Fixed3D && !ContainsFocus)
            {
                BorderState = ComponentState.Normal;
            }

            base.OnMouseOut(e);
        }

        protected override void OnFocusIn(EventArgs e)
        {
            if (BorderStyle == BorderStyle.Fixed3D)
            {
                BorderState = ComponentState.Hot;
            }

            base.OnFocusIn(e);
        }

        protected override void OnFocusOut(EventArgs e)
        {
            if (BorderStyle == BorderStyle.Fixed3D && !IsMouseOver)
            {
                BorderState = ComponentState.Normal;
            }

            base.OnFocusOut(e);
        }

        /// <summary>
        /// Disabled takes priority over everything else. Focus anywhere inside the control, or the
        /// mouse over it, gives Hot; otherwise the result is Normal.
        /// </summary>
        protected virtual ComponentState GetBorderState()
        {
            ComponentState result = ComponentState.Normal;

            if (!Enabled)
            {
                result |= ComponentState.Disabled;
            }
            else if (ContainsFocus)
            {
                result |= ComponentState.Hot;
            }
            else if (IsMouseOver)
            {
                result |= ComponentState.Hot;
            }

            return result;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Defaults are a themed 3D frame with the Vista visual style turned on.
        /// </summary>
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        private bool _useVistaVisualStyle = true;
        private ComponentState _borderState;

        #endregion

        #region Properties

        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    // Changing the style can change BorderSize, so layout is redone before
                    // repainting. UseVistaVisualStyle below only repaints, since BorderSize does
                    // not read it.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        public bool UseVistaVisualStyle
        {
            get
            {
                return _useVistaVisualStyle;
            }
            set
            {
                if (_useVistaVisualStyle != value)
                {
                    _useVistaVisualStyle = value;
                    Refresh();
                }
            }
        }

        public override Padding BorderSize
        {
            get
            {
                switch (_borderStyle)
                {
                    case BorderStyle.None:
                        return Padding.Empty;

                    case BorderStyle.FixedSingle:
                        return new Padding(1);

                    case BorderStyle.Fixed3D:

                        Theme theme = UITheme.CreateTheme(this);
                        // The frame is measured with only Normal or Disabled, so the reserved
                        // margin does not depend on hover or focus.
                        BorderRender borderRender = new BorderRender(theme, Enabled ? ComponentState.Normal : ComponentState.Disabled);

                        return borderRender.BorderSize;
                }

                // Any other BorderStyle value reserves no space.
                return Padding.Empty;
            }
        }

        #endregion
    }
}
