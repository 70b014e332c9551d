/*
 * Implements the drop-down side button of an edit control and how it looks under each theme.
 * Position, Active and DroppedDown hold layout and state; the ButtonState getter adjusts the base
 * state while the list is dropped down, and ConvertToComponentState turns that state into the
 * ComponentState that OnPaintControl and DrawOffice2007Theme paint from. Painting either draws one
 * Vista combo-box visual style element, chosen by three mutually clearing flags, or falls back to
 * a theme-specific background and border. FlatAppearance is a separate appearance object; its
 * changes are copied into the base FlatButtonAppearance, with the border color passed through
 * GetRenderedBorderColor.
 */
using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using InternalButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using VistaVisual = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VistaVisualStyleElement;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Win.Views
{
    internal class DropDownButtonView : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.DropDownButton, ISideButton
    {
        #region construstors
        public DropDownButtonView()
            : base()
        {

        }
        #endregion construstors
        #region properties
        /// <exclude/>
        public override System.Windows.Forms.Padding Padding
        {
            get
            {
                // The theme is created on every read, and under ActiveFlatTheme or
                // ProfessionalTheme one extra pixel is added on each side; for example, a base
                // padding of 2 on all sides is returned as 3.
                System.Windows.Forms.Padding padding = base.Padding;
                
                Theme uitheme = UITheme.CreateTheme(this);
                if (uitheme is ActiveFlatTheme || uitheme is ProfessionalTheme)
                {
                    padding += new Padding(1);
                }
                return padding;
            }
            set
            {
                // The value is stored exactly as given, so the theme pixel is added only when the
                // property is read.
                base.Padding = value;
            }
        }

        /// <exclude/>
        public ButtonPosition Position
        {
            get
            {
                return this._position;
            }
            set
            {
                // Nothing is updated unless the value actually changes.
                if (this._position != value)
                {
                    this._position = value;
                    // Either left position turns RightAlignLayout off; every other position,
                    // including the default RightInside, turns it on.
                    if (value == ButtonPosition.LeftInside || value == ButtonPosition.LeftOutside)
                    {
                        this.RightAlignLayout = false;
                        return;
                    }
                    this.RightAlignLayout = true;
                }
            }
        }

        /// <exclude/>
        public SideButtonInnerPosition InnerPosition
        {
            get
            {
                return this._innerPosition;
            }
            set
            {
                // The value is only stored and no repaint is requested here; DrawOffice2007Theme
                // reads it when drawing the border.
                if (this._innerPosition != value)
                {
                    this._innerPosition = value;
                }
            }
        }

        /// <exclude/>
        public ButtonVisibility Visibility
        {
            get
            {
                return this._visibility;
            }
            set
            {
                if (this._visibility != value)
                {
                    this._visibility = value;
                }
            }
        }

        /// <exclude/>
        public int ButtonWidth
        {
            get
            {
                return this.Size.Width;
            }
            set
            {
                // Only the width changes; the current height is kept by rebuilding Size from the
                // new width and ButtonHeight.
                this.Size = new Size(value, this.ButtonHeight);
            }
        }

        /// <exclude/>
        public int ButtonHeight
        {
            get
            {
                return this.Size.Height;
            }
        }

        /// <exclude/>
        public bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                // A repaint is requested only on a real change, because ConvertToComponentState
                // adds Hot for ActiveFlat and Professional themes while the button is Active and
                // enabled.
                if (this._active != value)
                {
                    this._active = value;
                    this.Refresh();
                }
            }
        }

        /// <exclude/>
        [NonSerialized]
        private bool _active;

        /// <exclude/>
        public bool DroppedDown
        {
            get
            {
                return this._droppedDown;
            }
            set
            {
                // The repaint is needed because the ButtonState getter returns a different state
                // while the list is dropped down.
                if (this._droppedDown != value)
                {
                    this._droppedDown = value;
                    this.Refresh();
                }
            }
        }

        public override InternalButtonState ButtonState
        {
            get
            {
                // While dropped down, Hover is removed, and under the ActiveFlat, Professional and
                // three Office2007 flat styles Pushed is added. For example, a base state of Hover
                // under FlatStyleEx.Professional becomes Pushed, while under any other flat style
                // only the Hover bit is dropped.
                if (this.DroppedDown)
                {
                    InternalButtonState buttonState = base.ButtonState;
                    if ((buttonState & InternalButtonState.Hover) == InternalButtonState.Hover)
                    {
                        buttonState &= ~InternalButtonState.Hover;
                    }
                    EditBase editBase = base.Container as EditBase;
                    if (editBase != null && (editBase.FlatStyle == FlatStyleEx.ActiveFlat || editBase.FlatStyle == FlatStyleEx.Professional || editBase.FlatStyle == FlatStyleEx.Office2007Blue || editBase.FlatStyle == FlatStyleEx.Office2007Black || editBase.FlatStyle == FlatStyleEx.Office2007Silver))
                    {
                        buttonState |= InternalButtonState.Pushed;
                    }
                    return buttonState;
                }
                // When the list is not dropped down, the base state is returned unchanged.
                return base.ButtonState;
            }
            set
            {
                base.ButtonState = value;
            }
        }

        public Point LocationOnContainer
        {
            get
            {
                // Converts the button's own visual origin into container coordinates, giving the
                // button's top-left corner on the container.
                return base.PointVisualToContainer(Point.Empty);
            }
        }


        #endregion properties

        #region methods

        /// <exclude/>
        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewMouseDown(e, context);
            // Acts only when this button is the destination, earlier handlers have not handled the
            // message, and the mouse device has captured this button.
            if (context.Destination == this && !context.Handled)
            {
                var mouse = this.Container.Mouse as ElementMouseDevice;
                if (mouse != null && mouse.CapturedElement == this)//This means this control had been under a MouseDown event!
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // A left press moves keyboard focus to the container.
                        this.Container.Keyboard.Focus();
                        // Control.MouseButtons reports the buttons held right now; if that differs
                        // from the button in the event, the message is marked handled.
                        if (e.Button != System.Windows.Forms.Control.MouseButtons)
                        {
                            context.Handled = true;
                        }
                    }
                }
            }
        }

        /// <exclude/>
        protected override ComponentState ConvertToComponentState(InternalButtonState buttonState)
        {
            // The base mapping is the starting point; each theme branch below may replace it or
            // add to it.
            ComponentState result = base.ConvertToComponentState(buttonState);
            // Container must be a Windows Forms Control here, because FindForm is called on the
            // result of the cast.
            Form form = (base.Container as System.Windows.Forms.Control).FindForm();
            // Under the ActiveFlat or Professional UI themes, Hot is reduced to Normal while the
            // form does not contain focus.
            if (form != null && !form.ContainsFocus && result == ComponentState.Hot && (this.UITheme is ActiveFlatUITheme || this.UITheme is ProfessionalUITheme))
            {
                result = ComponentState.Normal;
            }
            var theme = UITheme.CreateTheme(this);
            if (theme is Office2007Theme)
            {
                // Under Office2007Theme, Pushed always maps to Pressed; otherwise the button shows
                // Hover when the mouse is not over it but some other element of the container is
                // hot.
                if ((buttonState & InternalButtonState.Pushed) == InternalButtonState.Pushed)
                {
                    result = ComponentState.Pressed;
                }
                else if (!this.IsMouseOver && Container.Mouse.HotElement != null)
                {
                    result = ComponentState.Hover;
                }
            }
            else if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
            {
                if (this.Active && this.Enabled)
                {
                    // Hot is OR-ed into the existing flags rather than replacing them, so whatever
                    // the base mapping chose is kept.
                    result |= ComponentState.Hot;
                }
            }
            else if ((buttonState & InternalButtonState.Pushed) == InternalButtonState.Pushed)
            {
                // Themes not named above show Pushed as Pressed.
                result = ComponentState.Pressed;
            }
            // Disabled is applied last, so it overrides every theme branch above.
            if (!this.Enabled)
            {
                result = ComponentState.Disabled;
            }
            return result;
        }

        /// <exclude/>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The border color is refreshed before the base handler runs, because
            // GetRenderedBorderColor depends on Enabled, and handlers of the base event then see
            // the new value.
            this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
            base.OnEnabledChanged(e);
        }

        /// <exclude/>
        protected override void OnForeColorChanged(EventArgs e)
        {
            // The same refresh runs for ForeColor, which GetRenderedBorderColor also reads.
            this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
            base.OnForeColorChanged(e);
        }

        internal Color GetRenderedBorderColor()
        {
            // White is used only when all three conditions hold: the button is disabled, no border
            // color is set, and ForeColor is Transparent. In every other case the FlatAppearance
            // color is used, and reading FlatAppearance here creates it if needed.
            if (!this.Enabled && this.FlatAppearance.BorderColor == Color.Empty && this.ForeColor == Color.Transparent)
            {
                return Color.White;
            }
            return this.FlatAppearance.BorderColor;
        }

        internal bool KeepPressedState
        {
            get { return this._keepPressedState; }
            set
            {
                // OnMouseUp and OnMouseOut read this flag to put the pushed look back after the
                // base handlers run.
                this._keepPressedState = value;
            }
        }
        internal bool AsVistaComboDropDownStyleEffect
        {
            get { return this._asVistaComboDropDownStyleEffect; }
            set
            {
                this._asVistaComboDropDownStyleEffect = value; 
                // Setting any of the three effect flags to true clears the other two, so at most
                // one is true when they are set only through these properties; setting a flag to
                // false leaves the others as they are.
                if (value)
                {
                    this._asVistaComboDropDownListStyleEffect = false;
                    this._asVistaComboDropDownStyleEffectWithBorder = false;
                }
            }
        }

        internal bool AsVistaComboDropDownStyleEffectWithBorder
        {
            get { return this._asVistaComboDropDownStyleEffectWithBorder; }
            set {
                // Same mutual clearing as above; OnPaintControl checks this flag second.
                this._asVistaComboDropDownStyleEffectWithBorder = value;
                if (value)
                {
                    this._asVistaComboDropDownListStyleEffect = false;
                    this._asVistaComboDropDownStyleEffect = false;
                }
            }
        }

        internal bool AsVistaComboDropDownListStyleEffect
        {
            get { return this._asVistaComboDropDownListStyleEffect; }
            set {
                // Same mutual clearing as above; this flag selects the list-style drawing, which
                // also requires an inside position.
                this._asVistaComboDropDownListStyleEffect = value;
                if (value)
                {
                    this._asVistaComboDropDownStyleEffectWithBorder = false;
                    this._asVistaComboDropDownStyleEffect = false;
                }
            }
        }

        internal void DrawEffectAsState(InternalButtonState state)
        {
            // The state is applied through the overridden setter and then repainted at once, so
            // the requested look shows without waiting for mouse input.
            this.ButtonState = state;
            this.Refresh(true);
        }

        private System.Windows.Forms.VisualStyles.VisualStyleElement GetDropDownButtonElement(bool isVistaComboDropDownStyle)
        {
            System.Windows.Forms.VisualStyles.VisualStyleElement element = null;
            // In combo drop-down mode the element follows the current state, and a disabled button
            // is treated as Inactive; the side comes from RightAlignLayout.
            if (isVistaComboDropDownStyle)
            {
                InternalButtonState state = this.ButtonState;
                if (!this.Enabled)
                {
                    state = InternalButtonState.Inactive;
                }
                // Any state value without a case here, such as Hover combined with Inactive,
                // leaves the element null.
                switch (state)
                {
                    case InternalButtonState.Normal:
                        if (this.RightAlignLayout)
                        {
                            element = VistaVisual.ComboBox.DropDownButtonRight.Normal;
                        }
                        else
                        {
                            element = VistaVisual.ComboBox.DropDownButtonLeft.Normal;
                        }
                        break;
                    case InternalButtonState.Hover:
                        if (this.RightAlignLayout)
                        {
                            element = VistaVisual.ComboBox.DropDownButtonRight.Hot;
                        }
                        else
                        {
                            element = VistaVisual.ComboBox.DropDownButtonLeft.Hot;
                        }
                        break;
                    case InternalButtonState.Pushed:
                    // A pushed state is drawn as Pressed whether or not Hover is also set.
                    case InternalButtonState.Pushed | InternalButtonState.Hover:
                        if (this.RightAlignLayout)
                        {
                            element = VistaVisual.ComboBox.DropDownButtonRight.Pressed;
                        }
                        else
                        {
                            element = VistaVisual.ComboBox.DropDownButtonLeft.Pressed;
                        }
                        break;
                    case InternalButtonState.Inactive:
                        if (this.RightAlignLayout)
                        {
                            element = VistaVisual.ComboBox.DropDownButtonRight.Disabled;
                        }
                        else
                        {
                            element = VistaVisual.ComboBox.DropDownButtonLeft.Disabled;
                        }
                        break;
                }
            }
            else
            {
                // In list mode only Normal or Disabled are used, and the side comes from Position:
                // RightInside picks the right-hand element and any other position the left-hand
                // one. The only caller allows just LeftInside and RightInside.
                if (this.Position == ButtonPosition.RightInside)
                {
                    if (this.Enabled)
                    {
                        element = VistaVisual.ComboBox.DropDownButtonRight.Normal;
                    }
                    else
                    {
                        element = VistaVisual.ComboBox.DropDownButtonRight.Disabled;
                    }
                }
                else if (this.Enabled)
                {
                    element = VistaVisual.ComboBox.DropDownButtonLeft.Normal;
                }
                else
                {
                    element = VistaVisual.ComboBox.DropDownButtonLeft.Disabled;
                }
            }
            return element;
        }

        private void DrawVistaComboDropDownStyleEffect(PaintEventArgs e, bool withBorder)
        {
            // Nothing is drawn unless the Vista visual style is in use, one of the two drop-down
            // effect flags is set, and the renderer reports support.
            if (!this.UseVistaVisualStyle || (!this.AsVistaComboDropDownStyleEffectWithBorder && !this.AsVistaComboDropDownStyleEffect) || !VistaVisualStyleRender.IsSupported)
            {
                return;
            }
            if (withBorder)
            {
                // The first text box border is widened by 1 plus ComboBorderLineWidth on each side
                // and starts left of the origin, so its side edges fall outside the button and
                // only its top and bottom show; if ComboBorderLineWidth were 1, the rectangle
                // would be x = -2 with width Width + 4.
                VistaVisualStyleRender.DrawBackground(e.Context.GdiplusGraphics, new Rectangle(-(1 + Drawing.BorderDrawHelper.ComboBorderLineWidth), 0, Width + 2 * (1 + Drawing.BorderDrawHelper.ComboBorderLineWidth), Height), VistaVisual.TextBox.Border.Normal);
                VistaVisualStyleRender.DrawBackground(e.Context.GdiplusGraphics, new Rectangle(0, 0, Width, Height), VistaVisual.TextBox.Border.Normal);
            }
            System.Windows.Forms.VisualStyles.VisualStyleElement element = GetDropDownButtonElement(true);


            // The drop-down button element is drawn last, on top of any border.
            VistaVisualStyleRender.DrawBackground(e.Context.GdiplusGraphics, new Rectangle(0, 0, Width, Height), element);
        }

        private void DrawVistaComboDropDownListStyleEffect(PaintEventArgs e)
        {
            // Because && binds tighter than ||, the last two tests together return early whenever
            // Position is neither LeftInside nor RightInside.
            if (!this.UseVistaVisualStyle || !this.AsVistaComboDropDownListStyleEffect || !VistaVisualStyleRender.IsSupported || this.Position != ButtonPosition.LeftInside && this.Position != ButtonPosition.RightInside)
            {
                return;
            }
            System.Windows.Forms.VisualStyles.VisualStyleElement element = GetDropDownButtonElement(false);

            VistaVisualStyleRender.DrawBackground(e.Context.GdiplusGraphics, new Rectangle(0, 0, Width, Height), element);
        }

        /// <exclude/>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // After the base handler has updated the state, the pushed look is restored and
            // repainted while KeepPressedState is set.
            base.OnMouseUp(e);
            if (this.KeepPressedState)
            {
                this.ButtonState = InternalButtonState.Pushed;
                this.Refresh(true);
            }
        }

        /// <exclude/>
        protected override void OnMouseOut(EventArgs e)
        {
            // Leaving the button would normally clear the pushed look; with KeepPressedState it is
            // put back.
            base.OnMouseOut(e);
            if (this.KeepPressedState)
            {
                this.ButtonState = InternalButtonState.Pushed;
                this.Refresh(true);
            }
        }

        /// <exclude/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            GrapeCity.Framework.Spread.InputMan.CellType.OSInfo currentOS = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
            // This extra handling runs only when the OS is known and reported as Win2k.
            if (currentOS.IsAvailable && currentOS.Name == GrapeCity.Framework.Spread.InputMan.CellType.OSName.Win2k)
            {
                // While the mouse is captured, moving outside the client area clears Pushed so the
                // button is no longer shown pressed.
                if (this.Capture && !this.ClientRectangle.Contains(e.X, e.Y) && (this.ButtonState & InternalButtonState.Pushed) == InternalButtonState.Pushed)
                {
                    this.ButtonState &= ~InternalButtonState.Pushed;
                }
            }
        }

        /// <exclude/>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            // The Vista effect flags are checked in this order and each returns at once, skipping
            // the window fill, base painting and all theme drawing below.
            if (this.AsVistaComboDropDownStyleEffect)
            {
                this.DrawVistaComboDropDownStyleEffect(e, false);
                return;
            }
            else if (this.AsVistaComboDropDownStyleEffectWithBorder)
            {
                this.DrawVistaComboDropDownStyleEffect(e, true);
                return;
            }
            else if (this.AsVistaComboDropDownListStyleEffect)
            {
                this.DrawVistaComboDropDownListStyleEffect(e);
                return;
            }

            // The client area is filled with the window color before base painting draws over it.
            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Window, this.ClientRectangle);

            base.OnPaintControl(e);
            // State and theme are computed once here and drive the branch chosen below.
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState state = this.ConvertToComponentState(this.ButtonState);
            Theme theme = UITheme.CreateTheme(this);
            Rectangle rectangle = this.ClientRectangle;
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ButtonRender buttonRender = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ButtonRender(theme, state, this.Focused, false);
            buttonRender.Padding = this.Padding;

            if (theme is Office2007Theme)
            {
                // Office2007Theme painting is handed to DrawOffice2007Theme, which computes the
                // state again itself.
                this.DrawOffice2007Theme(theme as Office2007Theme, e.Context.GdiplusGraphics, rectangle);
            }
            else if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
            {
                EditBase parentEdit = this.Container as EditBase;

                // Under ActiveFlat or Professional themes, extra borders are drawn only when this
                // button is disabled or its parent edit is disabled; an enabled button gets only
                // the base painting.
                if (state == ComponentState.Disabled || (parentEdit != null && !parentEdit.Enabled))
                {
                    // SystemColors.Control is the fallback; either theme replaces it with its
                    // ButtonDisabledBackColor.
                    Color focusColor = SystemColors.Control;

                    ActiveFlatTheme actFlatTheme = theme as ActiveFlatTheme;
                    if (actFlatTheme != null)
                    {
                        focusColor = actFlatTheme.ColorTable.ButtonDisabledBackColor;
                    }

                    ProfessionalTheme profTheme = theme as ProfessionalTheme;
                    if (profTheme != null)
                    {
                        focusColor = profTheme.ColorTable.ButtonDisabledBackColor;
                    }

                    // This branch covers a disabled button whose parent edit is still enabled.
                    if (parentEdit != null && parentEdit.Enabled)
                    {
                        // Width and height shrink by one because DrawRectangle also covers the
                        // right and bottom edge pixels; for example, a 17 by 20 client rectangle
                        // becomes 16 by 19, which still stays inside the button.
                        rectangle.Height--;
                        rectangle.Width--;
                        // Draw external border of the button.
                        InputContainer editContainer = parentEdit != null ? parentEdit.TopLevelElement as InputContainer : null;
                        if (editContainer != null)
                        {
                            // The highlight outline is drawn only while the container's border
                            // state is Hot or Hover.
                            if (editContainer.GetBorderState() == ComponentState.Hot ||
                                editContainer.GetBorderState() == ComponentState.Hover)
                            {
                                e.Context.GdiplusGraphics.DrawRectangle(SystemPens.Highlight, rectangle);
                            }
                        }
                        // Shrinking by one on each side puts the inner border just inside the
                        // outer one; the 0,0,16,19 rectangle becomes 1,1,14,17.
                        rectangle.Inflate(-1, -1);

                        using (Pen pen = new Pen(focusColor))
                            e.Context.GdiplusGraphics.DrawRectangle(pen, rectangle);
                    }
                    else
                    {
                        // When the parent edit is disabled or missing, the outer border always
                        // uses the control color.
                        rectangle.Height--;
                        rectangle.Width--;
                        e.Context.GdiplusGraphics.DrawRectangle(System.Drawing.SystemPens.Control, rectangle);
                        rectangle.Inflate(-1, -1);
                        using (Pen pen = new Pen(focusColor))
                            e.Context.GdiplusGraphics.DrawRectangle(pen, rectangle);
                        return;
                    }
                }
            }
        }


        private void DrawOffice2007Theme(Office2007Theme theme, Graphics graphics, Rectangle bounds)
        {
            // Background, border and arrow are drawn in this order, each over the previous one;
            // the border also depends on Position and InnerPosition.
            ComponentState state = this.ConvertToComponentState(this.ButtonState);
            Office2007ThemeHelper.DrawSideButtonBackground(theme, graphics, bounds, state);
            Office2007ThemeHelper.DrawSideButtonBorder(theme, graphics, bounds, state, this.Position, this.InnerPosition);
            Office2007ThemeHelper.DrawDropdownButtonArrow(theme, graphics, bounds, state);
        }

        #endregion methods



        #region subclasses /_subclases
        public GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance FlatAppearance
        {
            get
            {
                // The appearance object is created on first access, and its change handler is
                // attached once, at creation.
                if (this._flatAppearance == null)
                {
                    this._flatAppearance = new GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance();
                    this._flatAppearance.PropertyChanged += new PropertyChangedEventHandler(this.OnFlatAppearancePropertyChanged);
                }
                return this._flatAppearance;
            }
        }

        private void OnFlatAppearancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each named property is copied into the base FlatButtonAppearance; BorderColor goes
            // through GetRenderedBorderColor instead of being copied directly, and other property
            // names are ignored.
            switch (e.PropertyName)
            {
                case "BorderSize":
                    base.FlatButtonAppearance.BorderSize = this.FlatAppearance.BorderSize;
                    break;
                case "BorderColor":
                    base.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
                    break;
                case "CheckedBackColor":
                    base.FlatButtonAppearance.CheckedBackColor = this.FlatAppearance.CheckedBackColor;
                    break;
                case "MouseDownBackColor":
                    base.FlatButtonAppearance.MouseDownBackColor = this.FlatAppearance.MouseDownBackColor;
                    break;
                case "MouseOverBackColor":
                    base.FlatButtonAppearance.MouseOverBackColor = this.FlatAppearance.MouseOverBackColor;
                    break;
            }
        }



        private bool _droppedDown;
        private bool _keepPressedState;
        private bool _asVistaComboDropDownStyleEffect;
        private bool _asVistaComboDropDownStyleEffectWithBorder;
        private bool _asVistaComboDropDownListStyleEffect;
        private GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance _flatAppearance;
        /// <summary>
        /// These defaults mean a new button sits on the right inside the edit, is placed last among
        /// inner buttons and is always visible.
        /// </summary>
        private ButtonPosition _position = ButtonPosition.RightInside;
        private SideButtonInnerPosition _innerPosition = SideButtonInnerPosition.Last;
        private ButtonVisibility _visibility = ButtonVisibility.ShowAlways;

        #endregion

    }
}
