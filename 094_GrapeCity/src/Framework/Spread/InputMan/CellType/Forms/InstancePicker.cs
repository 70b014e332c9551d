/*
 * Shows and edits a value of a given Type through the UITypeEditor and TypeConverter that
 * TypeDescriptor supplies for that Type. The constructor calls Initialize, which turns the
 * editor's paint support and edit style, and the converter's abilities, into _flags. Those flags
 * then decide the layout (icon, text and button rectangles), the painting and the input handling.
 * When the converter can read strings, a hosted TextBox edits the value and its text is converted
 * back on validation; otherwise the text is painted directly. The button, or F4, Alt+Down or
 * Alt+Up, runs DoEdit, which either runs the UITypeEditor or shows the converter's standard values
 * in a DropDownList held by DropDownContainer, a borderless form that pumps messages until it is
 * hidden.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// Kept out of the designer toolbox; the constructor needs the Type to edit, so instances are
    /// built in code.
    /// </summary>
    [ToolboxItem(false)]
    internal class InstancePicker : Control, IServiceProvider
    {
        /// <summary>
        /// Width in pixels of the strip where the editor paints its value preview; used by
        /// IconBounds only when the Icon flag is set.
        /// </summary>
        private const int ICON_WIDTH = 24;

        /// <summary>
        /// Gap in pixels between the icon strip and the text area; TextBounds adds it only when
        /// HasIcon is true.
        /// </summary>
        private const int ICON_TEXT_SPACE = 8;

        /// <summary>
        /// Holds two kinds of bits in one field: capability bits (Icon, DropDown, Popup, Editable)
        /// set once by Initialize, and the ButtonHovering and ButtonPushed bits that the mouse
        /// handlers toggle.
        /// </summary>
        private InstancePicker.TypeEditorFlags _flags;

        private System.Type _type;

        /// <summary>
        /// Assigned only inside the Value setter, so every change of the value goes through its
        /// change check, text sync, event and repaint.
        /// </summary>
        private object _value;

        /// <summary>
        /// Created by Initialize only when the converter can convert from string; when it stays
        /// null the control paints the text itself, and many members branch on that null.
        /// </summary>
        private System.Windows.Forms.TextBox _textBox;

        private BorderStyle _borderStyle = BorderStyle.Fixed3D;

        public event EventHandler ValueChanged;

        public InstancePicker(System.Type type)
        {
            // The type must be assigned before Initialize, because the UITypeEditor and
            // TypeConverter lookups read it. The color resets run while the TextBox is still null,
            // so at this point they change only the control's own colors.
            _type = type;
            ResetBackColor();
            ResetForeColor();
            Initialize();

            SetStyle(ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Children are not scaled automatically; SetBoundsCore sizes and places the TextBox from
        /// TextBounds instead.
        /// </summary>
        protected override bool ScaleChildren
        {
            get
            {
                return false;
            }
        }
        [Browsable(false)]
        public System.Type Type
        {
            get
            {
                return _type;
            }
        }
        [Browsable(false), DefaultValue(null)]
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Both sides are object, so != compares references; an equal value that is boxed
                // or converted again still counts as a change and raises ValueChanged.
                if (_value != value)
                {
                    _value = value;
                    // Text is formatted from the new Value, so the hosted box shows what the
                    // converter produces for it.
                    if (TextBox != null)
                        TextBox.Text = this.Text;
                    this.OnValueChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                // Formatting order: the converter if it can produce a string, then ToString, and
                // for a null Value with no string converter the empty string.
                string text = string.Empty;
                if (TypeConverter != null && TypeConverter.CanConvertTo(typeof(string)))
                {
                    text = (string)TypeConverter.ConvertTo(Value, typeof(string));
                }
                else if (Value != null)
                {
                    text = Value.ToString();
                }
                return text;
            }
            set
            {
                // In design mode, a Text equal to the control's Name is ignored, so the designer's
                // default text is never converted into a value.
                if (this.DesignMode && value == this.Name)
                    return;

                // With no TextBox the converter cannot read strings, so text cannot set a value.
                if (TextBox == null)
                    return;

                // Text equal to the current formatted value is skipped, which avoids a conversion
                // and a ValueChanged event.
                if (this.Text == value)
                    return;

                // Conversion errors are swallowed here and Value stays as it was; only
                // OnTextBoxValidating reports failures to the user.
                try
                {
                    this.Value = ConvertTextToValue(value);
                }
                catch
                {
                }
            }
        }
        [DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                // Undefined enum values are rejected. A valid change re-runs layout and repaints,
                // because GetBorderWidth feeds every bounds rectangle.
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                    throw new InvalidEnumArgumentException();

                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    this.PerformLayout();
                    Refresh();
                }
            }
        }
        protected bool HasIcon
        {
            get
            {
                return (_flags & InstancePicker.TypeEditorFlags.Icon) == InstancePicker.TypeEditorFlags.Icon;
            }
        }
        /// <summary>
        /// Left part of the area inside the border, ICON_WIDTH wide and full height. Example: a
        /// 120x20 Fixed3D control has inner area (2,2,116,16), so the icon gets (2,2,24,16).
        /// </summary>
        protected System.Drawing.Rectangle IconBounds
        {
            get
            {
                if (HasIcon)
                {
                    Rectangle clientBounds = GetActualClientRectangle();
                    return new Rectangle(clientBounds.Location, new Size(ICON_WIDTH, clientBounds.Height));
                }
                else
                {
                    return System.Drawing.Rectangle.Empty;
                }
            }
        }
        protected bool HasButton
        {
            get
            {
                // A button is drawn for either the drop-down or the modal edit style; Initialize
                // sets at most one of the two.
                return (_flags & (InstancePicker.TypeEditorFlags.DropDown | InstancePicker.TypeEditorFlags.Popup)) != 0;
            }
        }
        /// <summary>
        /// Right edge of the inner area, one vertical scrollbar wide. Example with a scrollbar
        /// width of 17 and inner area (2,2,116,16): classic gives (101,2,17,16), while visual
        /// styles shift it one pixel right and one pixel past the top and bottom, giving
        /// (102,1,17,18).
        /// </summary>
        protected System.Drawing.Rectangle ButtonBounds
        {
            get
            {
                if (HasButton)
                {
                    Rectangle clientBounds = GetActualClientRectangle();
                    if (Application.RenderWithVisualStyles)
                    {
                        return new Rectangle(clientBounds.Right - SystemInformation.VerticalScrollBarWidth + 1, clientBounds.Top - 1, SystemInformation.VerticalScrollBarWidth, clientBounds.Height + 2);
                    }
                    return new Rectangle(clientBounds.Right - SystemInformation.VerticalScrollBarWidth, clientBounds.Top, SystemInformation.VerticalScrollBarWidth, clientBounds.Height);
                }
                else
                {
                    return System.Drawing.Rectangle.Empty;
                }
            }
        }
        protected System.Windows.Forms.TextBox TextBox
        {
            get
            {
                return _textBox;
            }
        }
        /// <summary>
        /// The inner area minus the icon and gap on the left, and the button plus one pixel on the
        /// right. Example: icon and button, inner area (2,2,116,16), button width 17: x = 2+24+8 =
        /// 34 and width = 116-32-17-1 = 66.
        /// </summary>
        protected System.Drawing.Rectangle TextBounds
        {
            get
            {
                Rectangle clientBouns = GetActualClientRectangle();
                clientBouns.Offset(IconBounds.Width + (HasIcon ? ICON_TEXT_SPACE : 0), 0);
                clientBouns.Width -= IconBounds.Width + (HasIcon ? ICON_TEXT_SPACE : 0) + ButtonBounds.Width + (HasButton ? 1 : 0);
                return clientBouns;
            }
        }
        /// <summary>
        /// Looked up again on every access; null when the type has no editor. Virtual so subclasses
        /// can supply a different editor.
        /// </summary>
        protected virtual System.Drawing.Design.UITypeEditor UITypeEditor
        {
            get
            {
                return (System.Drawing.Design.UITypeEditor)TypeDescriptor.GetEditor(this.Type, typeof(System.Drawing.Design.UITypeEditor));
            }
        }
        protected virtual TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(this.Type);
            }
        }
        /// <summary>
        /// Only the width matters in practice, because SetBoundsCore always replaces the height
        /// with the preferred height.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(120, 20);
            }
        }
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Color.Empty maps to the window color. The value is copied to the hosted TextBox
                // so the two look like one field.
                if (value == Color.Empty)
                    value = SystemColors.Window;

                base.BackColor = value;
                if (TextBox != null)
                    TextBox.BackColor = value;
            }
        }
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // Color.Empty maps to the window text color, and the value is mirrored to the
                // TextBox just like BackColor.
                if (value == Color.Empty)
                    value = SystemColors.WindowText;

                base.ForeColor = value;
                if (TextBox != null)
                    TextBox.ForeColor = value;
            }
        }
        private bool ButtonHovering
        {
            get
            {
                return ((_flags & InstancePicker.TypeEditorFlags.ButtonHovering) == InstancePicker.TypeEditorFlags.ButtonHovering);
            }
            // Clearing hover also clears the pushed state. A press that is dragged off the button
            // is therefore dropped, and OnMouseUp will not open the editor. Each real change
            // repaints only the button area.
            set
            {
                if (this.ButtonHovering == value)
                    return;

                if (value)
                    this._flags |= InstancePicker.TypeEditorFlags.ButtonHovering;
                else
                {
                    this._flags &= ~InstancePicker.TypeEditorFlags.ButtonHovering;
                    this.ButtonPushed = false;
                }
                RefreshButton();
            }
        }
        private bool ButtonPushed
        {
            get
            {
                return (_flags & InstancePicker.TypeEditorFlags.ButtonPushed) == InstancePicker.TypeEditorFlags.ButtonPushed;
            }
            // Setting the same state again is a no-op, so repeated mouse events do not cause
            // repeated repaints.
            set
            {
                if (this.ButtonPushed == value)
                    return;
                if (value)
                    this._flags |= InstancePicker.TypeEditorFlags.ButtonPushed;
                else
                {
                    this._flags &= ~InstancePicker.TypeEditorFlags.ButtonPushed;
                }
                RefreshButton();
            }
        }
        /// <summary>
        /// False opens the editor on mouse-up over the button; a subclass returning true opens it
        /// on mouse-down instead.
        /// </summary>
        protected virtual bool ShowTypeEditorWhenMouseDown
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Called from the constructor. Paint support adds Icon. A DropDown edit style adds
        /// DropDown, Modal adds Popup, and any other style adds no button. With no editor, a
        /// converter with standard values still gets a DropDown button.
        /// </summary>
        protected void Initialize()
        {
            System.Drawing.Design.UITypeEditor uiTypeEditor = this.UITypeEditor;
            TypeConverter typeConverter = this.TypeConverter;
            if (uiTypeEditor != null)
            {
                if (uiTypeEditor.GetPaintValueSupported())
                {
                    this._flags |= InstancePicker.TypeEditorFlags.Icon;
                }
                UITypeEditorEditStyle editStyle = uiTypeEditor.GetEditStyle();
                if (editStyle != UITypeEditorEditStyle.DropDown)
                {
                    if (editStyle == UITypeEditorEditStyle.Modal)
                    {
                        this._flags |= InstancePicker.TypeEditorFlags.Popup;
                    }
                }
                else
                {
                    this._flags |= InstancePicker.TypeEditorFlags.DropDown;
                }
            }
            else if (typeConverter != null && typeConverter.GetStandardValuesSupported())
            {
                this._flags |= InstancePicker.TypeEditorFlags.DropDown;
            }
            if (typeConverter != null && typeConverter.CanConvertFrom(typeof(string)))
            {
                // A string-capable converter makes the control editable: a borderless TextBox is
                // hosted and filled with the current formatted value, and its Validating and
                // KeyDown events feed changes back.
                this._flags |= InstancePicker.TypeEditorFlags.Editable;
                this._textBox = new InstancePicker.InnerTextBox(this);
                this._textBox.BorderStyle = BorderStyle.None;
                this.Controls.Add(this._textBox);
                this._textBox.Text = this.Text;
                this._textBox.Validating += OnTextBoxValidating;
                this._textBox.KeyDown += OnTextBoxKeyDown;
            }
        }
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is passed on to the hosted TextBox; without one, the text area is invalidated
            // so OnPaint draws or erases the focus rectangle.
            if (TextBox == null)
                Invalidate(TextBounds);
            else
                TextBox.Focus();

            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            if (TextBox == null)
                Invalidate(TextBounds);

            base.OnLostFocus(e);
        }
        /// <summary>
        /// Throws when strings cannot be converted. The Text setter swallows the error, while
        /// OnTextBoxValidating shows its message.
        /// </summary>
        protected virtual object ConvertTextToValue(string text)
        {
            if (TypeConverter != null && TypeConverter.CanConvertFrom(typeof(string)))
                return TypeConverter.ConvertFrom(text);
            throw (new Exception("Have no valid TypeConverter!"));
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // F4, Alt+Down and Alt+Up open the editor only when a button exists; these are the
            // same keys DropDownContainer treats as cancel.
            if (HasButton)
            {
                switch (keyData)
                {
                    case Keys.F4:
                    case Keys.Alt | Keys.Down:
                    case Keys.Alt | Keys.Up:
                        {
                            DoEdit();
                            return true;
                        }
                }
            }
            return base.ProcessDialogKey(keyData);
        }
        protected virtual void OnTextBoxValidating(object sender, CancelEventArgs e)
        {
            // Text that still matches the formatted Value is skipped, so leaving an untouched box
            // never re-converts it.
            if (TextBox.Text == this.Text)
                return;

            try
            {
                UpdateValue(ConvertTextToValue(TextBox.Text));
            }
            catch (Exception ex)
            {
                // The exception message is shown with OK and Cancel. OK keeps the typed text for
                // correction, while Cancel restores the current value's text. In both cases
                // e.Cancel keeps focus in the box and the text is selected.
                DialogResult result = MessageBox.Show(ex.Message, this.TopLevelControl.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (result == DialogResult.Cancel)
                    TextBox.Text = this.Text;
                // Resets the button state so the button repaints in its normal look while the
                // message box has been shown.
                ButtonHovering = false;
                ButtonPushed = false;
                TextBox.SelectAll();
                e.Cancel = true;
            }
        }
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Up steps backward and Down steps forward. The key counts as handled only when a next
            // value exists, so otherwise the TextBox handles it as usual.
            if (e.KeyCode == Keys.Up)
            {
                object value = GetNextSelectValue(false);
                if (value != null)
                {
                    UpdateValue(value);
                    this._textBox.SelectAll();
                    e.Handled = true;
                }
                return;
            }
            if (e.KeyCode == Keys.Down)
            {
                object value = GetNextSelectValue(true);
                if (value != null)
                {
                    UpdateValue(value);
                    this._textBox.SelectAll();
                    e.Handled = true;
                }
                return;
            }
        }
        /// <summary>
        /// Fixed3D, and any other style not listed, counts as 2 pixels; FixedSingle counts as 1 and
        /// None as 0.
        /// </summary>
        protected int GetBorderWidth()
        {
            switch (this.BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.None:
                    return 0;

                case System.Windows.Forms.BorderStyle.FixedSingle:
                    return 1;

                default:
                    return 2;
            }
        }
        protected virtual System.Drawing.Rectangle GetActualClientRectangle()
        {
            // The client rectangle shrunk on every side by the border width; for example, 120x20
            // with Fixed3D becomes (2,2,116,16).
            return Rectangle.Inflate(this.ClientRectangle, -GetBorderWidth(), -GetBorderWidth());
        }

        public virtual object GetService(System.Type serviceType)
        {
            // Delegates to the Site; returns null when the control is not sited.
            if (this.Site != null)
                return this.Site.GetService(serviceType);
            return null;
        }
        /// <summary>
        /// When hosted, the height is the TextBox's preferred height plus the border on top and
        /// bottom. Example: 16 + 2*2 = 20 for Fixed3D.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            proposedSize = base.GetPreferredSize(proposedSize);
            if (TextBox != null)
            {
                proposedSize.Height = TextBox.GetPreferredSize(proposedSize).Height;
                proposedSize.Height += GetBorderWidth() * 2;
            }
            return proposedSize;
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Any requested height is overridden by the preferred height, so only the width can be
            // set freely.
            height = this.GetPreferredSize(Size).Height;
            base.SetBoundsCore(x, y, width, height, specified);
            if (TextBox != null)
            {
                // The TextBox fills TextBounds horizontally and is centered vertically in it; for
                // a 16-pixel area and a 14-pixel box the offset is 1.
                TextBox.Size = TextBounds.Size;
                TextBox.Location = new Point(TextBounds.Left, TextBounds.Top + (TextBounds.Height - TextBox.Size.Height) / 2);
            }
        }
        private static void DrawBorder(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, Color color)
        {
            // DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps the
            // outline inside the bounds.
            bounds.Width--;
            bounds.Height--;
            using (Pen pen = new Pen(color))
            {
                g.DrawRectangle(pen, bounds);
            }
        }
        /// <summary>
        /// Paint order: border, icon preview, self-drawn text, then button. BorderStyle.None draws
        /// no border, and with visual styles both fixed styles use the themed text-edit background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            bool useVisualStyle = Application.RenderWithVisualStyles;
            switch (BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    if (useVisualStyle)
                    {
                        VisualStyleElement element = VisualStyleElement.TextBox.TextEdit.Normal;
                        new VisualStyleRenderer(element).DrawBackground(e.Graphics, ClientRectangle);
                    }
                    else
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken, Border3DSide.All);
                    }
                    break;
                case System.Windows.Forms.BorderStyle.FixedSingle:
                    if (useVisualStyle)
                    {
                        VisualStyleElement element = VisualStyleElement.TextBox.TextEdit.Normal;
                        new VisualStyleRenderer(element).DrawBackground(e.Graphics, ClientRectangle);
                    }
                    else
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Flat, Border3DSide.All);
                    }
                    break;
            }

            if (HasIcon)
            {
                Rectangle iconBounds = IconBounds;
                // The editor paints the value preview, then a frame is drawn around it, gray when
                // the control is disabled.
                UITypeEditor.PaintValue(Value, e.Graphics, iconBounds);
                DrawBorder(e.Graphics, iconBounds, Enabled ? ForeColor : SystemColors.GrayText);
            }

            // Text is drawn only when there is no TextBox; it is single-line, vertically centered,
            // and gets a focus rectangle while the control has focus.
            if (this.TextBox == null)
            {
                StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                using (SolidBrush brush = new SolidBrush(ForeColor))
                {
                    e.Graphics.DrawString(this.Text, this.Font, brush, TextBounds, format);
                }

                if (this.Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, TextBounds);
                }
            }

            if ((this._flags & InstancePicker.TypeEditorFlags.DropDown) == InstancePicker.TypeEditorFlags.DropDown)
            {
                if (useVisualStyle)
                {
                    VisualStyleElement element = VisualStyleElement.ComboBox.DropDownButton.Normal;
                    // Pressed is shown only while the cursor is also hovering, and Disabled
                    // overrides both. Classic rendering has no hot state.
                    if (ButtonHovering)
                    {
                        element = VisualStyleElement.ComboBox.DropDownButton.Hot;
                        if (ButtonPushed)
                            element = VisualStyleElement.ComboBox.DropDownButton.Pressed;
                    }
                    if (!Enabled)
                        element = VisualStyleElement.ComboBox.DropDownButton.Disabled;

                    new VisualStyleRenderer(element).DrawBackground(e.Graphics, ButtonBounds);
                }
                else
                {
                    ButtonState state = ButtonState.Normal;
                    if (!Enabled)
                        state = ButtonState.Inactive;
                    else if (ButtonPushed)
                        state = ButtonState.Pushed;
                    ControlPaint.DrawComboButton(e.Graphics, ButtonBounds, state);
                }
            }
            else if ((this._flags & InstancePicker.TypeEditorFlags.Popup) == InstancePicker.TypeEditorFlags.Popup)
            {
                if (useVisualStyle)
                {
                    VisualStyleElement element = VisualStyleElement.Button.PushButton.Normal;
                    if (ButtonHovering)
                    {
                        element = VisualStyleElement.Button.PushButton.Hot;
                        if (ButtonPushed)
                            element = VisualStyleElement.Button.PushButton.Pressed;
                    }
                    if (!Enabled)
                        element = VisualStyleElement.Button.PushButton.Disabled;

                    new VisualStyleRenderer(element).DrawBackground(e.Graphics, ButtonBounds);
                }
                else
                {
                    ButtonState state = ButtonState.Normal;
                    if (!Enabled)
                        state = ButtonState.Inactive;
                    else if (ButtonPushed)
                        state = ButtonState.Pushed;
                    ControlPaint.DrawButton(e.Graphics, ButtonBounds, state);
                }

                // The modal button gets a centered ellipsis glyph, gray when disabled.
                StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                using (SolidBrush brush = new SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.GrayText))
                {
                    e.Graphics.DrawString("…", DefaultFont, brush, ButtonBounds, format);
                }
            }

        }
        /// <summary>
        /// Only the button rectangle is invalidated, so hover and press changes do not repaint the
        /// text or the icon.
        /// </summary>
        protected void RefreshButton()
        {
            if (HasButton)
            {
                this.Invalidate(ButtonBounds);
            }
        }
        /// <summary>
        /// Follows the designer's ShouldSerialize/Reset naming pattern; the defaults match the
        /// colors that the BackColor and ForeColor setters substitute for Color.Empty.
        /// </summary>
        internal virtual bool ShouldSerializeBackColor()
        {
            return this.BackColor != SystemColors.Window;
        }
        public override void ResetBackColor()
        {
            this.BackColor = SystemColors.Window;
        }
        internal virtual bool ShouldSerializeForeColor()
        {
            return this.ForeColor != SystemColors.WindowText;
        }
        public override void ResetForeColor()
        {
            this.ForeColor = SystemColors.WindowText;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes focus before handling the button, so the hosted TextBox gets focus through
            // OnGotFocus.
            this.Focus();
            if (HasButton && e.Button == MouseButtons.Left)
            {
                if (ButtonBounds.Contains(new Point(e.X, e.Y)))
                {
                    ButtonPushed = true;
                    if (ShowTypeEditorWhenMouseDown)
                    {
                        DoEdit();
                    }
                }
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (HasButton)
            {
                // Opens the editor only if the press began on the button and the cursor never left
                // it (leaving clears ButtonPushed). Mouse capture is released before the editor
                // runs.
                if (ButtonBounds.Contains(new Point(e.X, e.Y)) && ButtonPushed)
                {
                    ButtonHovering = false;
                    ButtonPushed = false;
                    this.Capture = false;
                    if (!ShowTypeEditorWhenMouseDown)
                    {
                        DoEdit();
                    }
                }
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Hover is recalculated from the cursor position on every move; without a button,
            // ButtonBounds is empty, so hover stays false.
            ButtonHovering = ButtonBounds.Contains(new Point(e.X, e.Y));
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            ButtonHovering = ButtonBounds.Contains(this.PointToClient(Control.MousePosition));
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            // Uses the real cursor position rather than assuming the cursor is outside, so the
            // hover state matches where the cursor actually is.
            ButtonHovering = ButtonBounds.Contains(this.PointToClient(Control.MousePosition));
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A negative delta (wheel turned toward the user) steps forward; a null result leaves
            // the value unchanged.
            object value = GetNextSelectValue(e.Delta < 0);
            if (value != null)
            {
                UpdateValue(value);
            }
            base.OnMouseWheel(e);
        }
        protected virtual void DoEdit()
        {
            // Uses a new editor service for each edit. The UITypeEditor path passes its result to
            // UpdateValue.
            InstancePicker.WindowsFormsEditorService editorService = new InstancePicker.WindowsFormsEditorService(this);
            if (this.UITypeEditor != null)
            {
                this.UpdateValue(this.UITypeEditor.EditValue(editorService, this._value));
                return;
            }
            if (this.TypeConverter != null && this.TypeConverter.GetStandardValuesSupported())
            {
                // Without an editor, the converter's standard values fill a list that is
                // preselected with the current value. DropDownControl blocks until the drop-down
                // closes, and then the selected item is applied.
                ICollection values = this.TypeConverter.GetStandardValues();
                InstancePicker.DropDownList list = new InstancePicker.DropDownList(editorService);
                foreach (object value in values)
                {
                    list.Items.Add(value);
                }
                list.SelectedItem = this._value;
                ((IWindowsFormsEditorService)editorService).DropDownControl(list);
                this.UpdateValue(list.SelectedItem);
            }
        }
        /// <summary>
        /// Common path for edits made through the editor, the keys and the wheel; it goes through
        /// the Value setter, which detects the change, raises the event and repaints.
        /// </summary>
        protected void UpdateValue(object value)
        {
            object oldValue = this.Value;
            this.Value = value;
        }
        /// <summary>
        /// Returns the next or previous value, or null when there is no step. The base version
        /// always returns null, so wheel and Up/Down do nothing unless a subclass overrides it.
        /// </summary>
        protected virtual object GetNextSelectValue(bool forward)
        {
            return null;
        }
        object System.IServiceProvider.GetService(Type serviceType)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        /// <summary>
        /// Borderless text box hosted by the picker; it keeps the owner so Shift+Tab can move focus
        /// relative to the picker instead of the box.
        /// </summary>
        private class InnerTextBox : System.Windows.Forms.TextBox
        {
            private InstancePicker _ownerPicker;

            public InnerTextBox(InstancePicker owner)
            {
                _ownerPicker = owner;
            }
            public override Size GetPreferredSize(Size proposedSize)
            {
                // Only an empty box needs special sizing: the height of "A" is measured so the
                // preferred height never collapses to zero.
                if (!string.IsNullOrEmpty(this.Text))
                    return base.GetPreferredSize(proposedSize);

                // Extra space for the frame is computed from the non-client area and padding, plus
                // 3 for any border and 2 more for FixedSingle. It is removed from the proposed
                // size before measuring and added back afterward.
                Size size = this.SizeFromClientSize(Size.Empty) + this.Padding.Size;
                if (this.BorderStyle != BorderStyle.None)
                {
                    size += new System.Drawing.Size(0, 3);
                }
                if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    size.Width += 2;
                    size.Height += 2;
                }
                proposedSize -= size;

                TextFormatFlags flags = 0;
                if (!this.Multiline)
                {
                    flags = TextFormatFlags.SingleLine;
                }
                else if (this.WordWrap)
                {
                    flags = TextFormatFlags.WordBreak;
                }
                Size defaultSize = TextRenderer.MeasureText("A", this.Font, proposedSize, flags);
                // The measured height is raised to at least FontHeight.
                defaultSize.Height = Math.Max(defaultSize.Height, this.FontHeight);
                return defaultSize + size;
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Only plain Tab and Shift+Tab are handled here; combinations with Ctrl or Alt go
                // to the base handling.
                Keys keys = keyData & (Keys.Control | Keys.Alt);
                if (keys == Keys.None)
                {
                    Keys key = keyData & Keys.KeyCode;
                    if (key == Keys.Tab && this.ProcessTabKey((keyData & Keys.Shift) == Keys.None))
                    {
                        return true;
                    }
                }
                return base.ProcessDialogKey(keyData);
            }
            [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
            protected virtual bool ProcessTabKey(bool forward)
            {
                if (forward)
                {
                    return this.SelectNextControl(this, forward, true, true, false);
                }
                Control parent = this.Parent;
                if (parent != null)
                {
                    while (!(parent is ContainerControl) && (parent != null))
                    {
                        parent = parent.GetContainerControl() as ContainerControl;
                    }
                    if (parent != null)
                    {
                        return parent.SelectNextControl(this._ownerPicker, forward, true, true, false);
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// List used for standard values; a mouse-up that leaves an item selected closes the
        /// drop-down, while keyboard selection alone does not.
        /// </summary>
        internal class DropDownList : ListBox
        {
            private IWindowsFormsEditorService _service;

            public DropDownList(IWindowsFormsEditorService service)
            {
                this._service = service;
                this.BorderStyle = BorderStyle.None;
            }
            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (this.SelectedItem != null)
                {
                    this._service.CloseDropDown();
                }
            }
        }
        /// <summary>
        /// Borderless, manually placed form that holds a single control under the owner. KeyPreview
        /// lets OnKeyDown see the keys before the hosted control does.
        /// </summary>
        internal class DropDownContainer : System.Windows.Forms.Form
        {
            private const int WS_BORDER = 0x00800000;

            /// <summary>
            /// Visual-style support recorded at the end of the last drop-down. When it differs at
            /// the next one, the hosted control's handles are recreated through the non-public
            /// Control.RecreateHandle, found by reflection.
            /// </summary>
            private static bool _lastVisualStyleSupported;
            private static bool _currentVisualStyleSupported;
            private static readonly MethodInfo _recreateHandle;

            [DllImport("User32.dll")]
            public static extern int MsgWaitForMultipleObjects(int nCount, IntPtr pHandles, int bWaitAll, int dwMilliseconds, int dwWakeMask);

            static DropDownContainer()
            {
                _recreateHandle = typeof(Control).GetMethod("RecreateHandle", BindingFlags.Instance | BindingFlags.NonPublic);
                _currentVisualStyleSupported = _lastVisualStyleSupported = VisualStyleRenderer.IsSupported;
            }

            /// <summary>
            /// Starts true. DropDown clears it before showing and Cancel sets it again, so only a
            /// close that does not go through Cancel reports OK.
            /// </summary>
            protected bool _isCanceled = true;

            public DropDownContainer()
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.ShowInTaskbar = false;
                this.KeyPreview = true;
                this.StartPosition = FormStartPosition.Manual;
            }
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams param = base.CreateParams;
                    // XOR flips the WS_BORDER bit relative to what the base form requests;
                    // DropDown makes the form two pixels larger than the control to match.
                    param.Style ^= WS_BORDER;
                    return param;
                }
            }
            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Escape and the same keys that open the drop-down close it as a cancel.
                if (e.KeyData == Keys.Escape || e.KeyData == Keys.F4
                    || e.KeyData == (Keys.Alt | Keys.Down)
                    || e.KeyData == (Keys.Alt | Keys.Up))
                {
                    e.Handled = true;
                    this.Cancel();
                }
                base.OnKeyDown(e);
            }
            protected override void OnDeactivate(EventArgs e)
            {
                // Clicking outside deactivates the form, which cancels and closes it.
                base.OnDeactivate(e);
                this.Cancel();
            }
            public void Cancel()
            {
                this._isCanceled = true;
                this.Close();
            }
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // The hosted control is detached first, so disposing the form does not dispose
                    // the list it was showing.
                    this.Controls.Clear();
                }
                base.Dispose(disposing);
            }
            /// <summary>
            /// Resets the cancel flag, sizes, positions and shows the form, then blocks in
            /// DoModaLoop until the form is hidden.
            /// </summary>
            public DialogResult DropDown(Control owner, Control control)
            {
                _currentVisualStyleSupported = VisualStyleRenderer.IsSupported;
                if (_lastVisualStyleSupported != _currentVisualStyleSupported)
                {
                    foreach (Control child in control.Controls)
                        _recreateHandle.Invoke(child, null);
                    _recreateHandle.Invoke(control, null);
                }
                this._isCanceled = false;
                // A narrower control is widened to the owner's width minus 2, so with the 2-pixel
                // frame the form matches the owner. Example: owner 120 and list 80 give a list of
                // 118 and a form of 120.
                if (control.Width < owner.Width)
                {
                    control.Width = owner.Width - 2;
                }
                this.Size = new Size(control.Width + 2, control.Height + 2);
                control.Location = Point.Empty;
                this.Controls.Add(control);
                // Placed under the owner. If the bottom would pass the working area, it moves up
                // by the owner's height plus its own height so it sits above the owner. It is then
                // clamped to the screen's top, right and left edges.
                Point location = owner.PointToScreen(Point.Empty);
                location.Offset(0, owner.Height);
                Rectangle screenBounds = Screen.FromControl(owner).WorkingArea;
                if (location.Y + this.Height > screenBounds.Bottom)
                {
                    location.Offset(0, -owner.Height - this.Height);
                }
                if (location.Y < screenBounds.Top)
                    location.Y = screenBounds.Top;
                if (location.X + this.Width > screenBounds.Right)
                    location.X = screenBounds.Right - this.Width;
                if (location.X < screenBounds.Left)
                    location.X = screenBounds.Left;
                this.Location = location;
                this.Show(owner);
                control.Focus();
                DoModaLoop();
                // The control is removed after the loop so later disposal leaves it intact; the
                // current visual-style support is recorded for the next comparison.
                this.Controls.Remove(control);
                _lastVisualStyleSupported = VisualStyleRenderer.IsSupported;
                if (!this._isCanceled)
                {
                    return DialogResult.OK;
                }
                return DialogResult.Cancel;
            }
            /// <summary>
            /// Polls Visible while pumping messages with DoEvents and sleeping 50 ms. Close or
            /// Dispose hides the form and ends the loop, which lets DropDown return.
            /// </summary>
            private void DoModaLoop()
            {
                while (this.Visible)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
            }
        }
        /// <summary>
        /// Editor service handed to the UITypeEditor; it shows at most one drop-down at a time
        /// through DropDownContainer.
        /// </summary>
        internal sealed class WindowsFormsEditorService : IWindowsFormsEditorService, IServiceProvider
        {
            private System.Windows.Forms.Control _owner;
            private InstancePicker.DropDownContainer _dropDownContainer;
            public WindowsFormsEditorService(Control owner)
            {
                this._owner = owner;
            }
            public System.Windows.Forms.Control Owner
            {
                get
                {
                    return this._owner;
                }
            }
            void IWindowsFormsEditorService.CloseDropDown()
            {
                // Disposing the open container hides it, which ends DoModaLoop inside
                // DropDownControl; the field is cleared so a later drop-down can open.
                if (this._dropDownContainer != null)
                {
                    this._dropDownContainer.Dispose();
                    this._dropDownContainer = null;
                }
            }
            void IWindowsFormsEditorService.DropDownControl(Control control)
            {
                try
                {
                    // A null control or an already open drop-down is ignored.
                    if (control == null || this._dropDownContainer != null)
                    {
                        return;
                    }
                    if (control.IsDisposed)
                    {
                        control.CreateControl();
                    }
                    this._dropDownContainer = new InstancePicker.DropDownContainer();
                    this._dropDownContainer.DropDown(this.Owner, control);
                }
                catch (System.Exception)
                {
                    return;
                }
                finally
                {
                    if (this._dropDownContainer != null)
                    {
                        this._dropDownContainer.Dispose();
                        this._dropDownContainer = null;
                    }
                }
            }
            DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
            {
                // Uses the site's IUIService when one is available; otherwise shows the dialog
                // owned by the picker.
                IUIService iUIService = (IUIService)((IServiceProvider)this).GetService(typeof(IUIService));
                if (iUIService != null)
                {
                    return iUIService.ShowDialog(dialog);
                }
                return dialog.ShowDialog(this.Owner);
            }
            object IServiceProvider.GetService(System.Type serviceType)
            {
                object service = null;
                if (this.Owner.Site != null)
                {
                    // The site's services come first; when none is found and
                    // IWindowsFormsEditorService is asked for, the service returns itself. Any
                    // other type on an unsited owner gives null.
                    service = ((IServiceProvider)this.Owner.Site).GetService(serviceType);
                }
                if (service == null && serviceType == typeof(IWindowsFormsEditorService))
                {
                    service = this;
                }
                return service;
            }
        }
        /// <summary>
        /// Capability bits sit in the low values and the mouse-state bits at 256 and 512, so both
        /// kinds share _flags without overlapping.
        /// </summary>
        [Flags]
        private enum TypeEditorFlags
        {
            None = 0,
            Icon = 1,
            DropDown = 2,
            Popup = 4,
            Editable = 16,
            ButtonHovering = 256,
            ButtonPushed = 512
        }
    }
}
