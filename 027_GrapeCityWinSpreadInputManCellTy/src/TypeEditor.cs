/*
 * Provides a combo-box editor for a value of an arbitrary Type, driven by the type's UITypeEditor
 * and TypeConverter as found through TypeDescriptor. The constructor stores the type and runs
 * Initialize, which turns the editor and converter capabilities into flags, and for enums fills
 * the list with the names. Typed text is parsed back into Value, which sets Modified or raises
 * ErrorRaised. Setting Value writes the converted text without being treated as user input.
 * Opening the drop-down is replaced by DoEdit, which runs the UITypeEditor or a list of standard
 * values inside a borderless DropDownContainer that blocks in a polling loop until it closes.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using System;
    using System.CodeDom;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Microsoft.CSharp;
    using System.Reflection.Emit;

    [ToolboxItem(false)]
    internal class TypeEditor : GcComboBox, IServiceProvider
    {
        private const int ICON_WIDTH = 24;
        private const int ICON_TEXT_SPACE = 8;

        [Flags]
        private enum TypeEditorFlags
        {
            None = 0,

            /// <summary>
            /// アイコンを持っている。
            /// </summary>
            Icon = 0x0001,

            /// <summary>
            /// ドロップダウンボタンを持っている。
            /// </summary>
            DropDown = 0x0002,

            /// <summary>
            /// ポップアップボタンを持っている。
            /// </summary>
            Popup = 0x0004,

            /// <summary>
            /// 編集可能なテキストボックスを持っている。
            /// </summary>
            Editable = 0x0010,


            /// <summary>
            /// ボタンの上にマウスカーソルがある。
            /// </summary>
            ButtonHovering = 0x0100,

            /// <summary>
            /// ボタンが押されている。
            /// </summary>
            ButtonPushed = 0x0200,
        }

        /// <summary>
        /// Holds the capability flags set by Initialize; HasIcon reads the Icon bit from it to
        /// decide whether OnPaint draws a value preview.
        /// </summary>
        private TypeEditorFlags _flags;
        private Type _type;
        private object _value;
        private bool _modified;

        /// <summary>
        /// Stays true except while the Value setter writes Text, so that ProcessTextChanged ignores
        /// text produced by the program and does not parse it back.
        /// </summary>
        private bool ValueIsChangedByUser = true;

        public TypeEditor(System.Type type) : base(null, null)
        {
            this._type = type;
            // Initialize has to run after _type is assigned, because the UITypeEditor and
            // TypeConverter properties look up their objects from Type.
            Initialize();
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        [Browsable(false)]
        public Type Type
        {
            get { return this._type; }
        }

        [
            Browsable(false),
            DefaultValue(null)
        ]
        public object Value
        {
            get { return this._value; }
            set
            {
                // The value is stored before Text is changed; the finally block restores the
                // user-input flag even when ConvertToString throws.
                this._value = value;

                try
                {
                    this.ValueIsChangedByUser = false;
                    this.Text = this.ConvertValueToText(value);
                }
                finally
                {
                    this.ValueIsChangedByUser = true;
                }
            }
        }

        protected bool HasIcon
        {
            get { return (this._flags & TypeEditorFlags.Icon) == TypeEditorFlags.Icon; }
        }

        /// <summary>
        /// Looked up again through TypeDescriptor on each read rather than cached, and null when
        /// the type has no UITypeEditor registered.
        /// </summary>
        protected virtual UITypeEditor UITypeEditor
        {
            get { return TypeDescriptor.GetEditor(this.Type, typeof(UITypeEditor)) as UITypeEditor; }
        }

        protected virtual TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(this.Type); }
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool Modified
        {
            get { return this._modified; }
            set
            {
                // ModifiedChanged is raised only when the flag actually flips, so assigning the
                // same value again fires nothing.
                if (this._modified != value)
                {
                    this._modified = value;
                    OnModifiedChanged(EventArgs.Empty);
                }
            }
        }

        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new ListItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Places a 24-pixel-wide box inside the border and padding. For example, a Fixed3D border,
        /// zero padding and a client height of 20 give a box at (2,2) of size 24x16. Any other
        /// border style keeps the origin at (0,0) and uses the full client height.
        /// </summary>
        private Rectangle GetIconBounds()
        {
            Point pos = new Point();
            int height = this.ClientRectangle.Height;

            switch (this.BorderStyle)
            {
                case BorderStyle.Fixed3D:
                    pos = new Point(2 + this.Padding.Left, 2 + this.Padding.Top);
                    height -= (4 + this.Padding.Top + this.Padding.Bottom);
                    break;
                case BorderStyle.FixedSingle:
                    pos = new Point(1 + this.Padding.Left, 1 + this.Padding.Top);
                    height -= (2 + this.Padding.Top + this.Padding.Bottom);
                    break;
            }

            return new Rectangle(pos, new Size(ICON_WIDTH, height));
        }

        /// <summary>
        /// A paintable editor turns on the icon and a flat text box; a Modal edit style sets Popup
        /// and DropDown sets DropDown. Standard values from the converter count only when there is
        /// no UITypeEditor. Editable depends only on parsing from string.
        /// </summary>
        protected void Initialize()
        {
            UITypeEditor editor = UITypeEditor;
            TypeConverter converter = TypeConverter;

            if (editor != null)
            {
                if (editor.GetPaintValueSupported())
                {
                    this._flags |= TypeEditorFlags.Icon;
                    this.TextBoxStyle = CellType.TextBoxStyle.Flat;
                    this.ImageWidth = 32;
                }

                switch (editor.GetEditStyle())
                {
                    case UITypeEditorEditStyle.Modal:
                        this._flags |= TypeEditorFlags.Popup;
                        break;
                    case UITypeEditorEditStyle.DropDown:
                        this._flags |= TypeEditorFlags.DropDown;
                        break;
                }
            }
            else if (converter != null && converter.GetStandardValuesSupported())
            {
                this._flags |= TypeEditorFlags.DropDown;
            }

            if ((converter != null) && converter.CanConvertFrom(typeof(string))) 
            {
                this._flags |= TypeEditorFlags.Editable;
            }

            // Enumハードコード
            if (this.Type.IsEnum)
            {
                // Enum names are added as plain strings, and DropDownList stops the user from
                // typing free text.
                this.Items.AddRange(Enum.GetNames(this.Type));
                this.DropDownStyle = ComboBoxStyle.DropDownList;
            };
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Typing and choosing from the list both go through ProcessTextChanged, so each edit
            // is parsed at once.
            this.ProcessTextChanged();
        }

        protected override void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            base.OnSelectedIndexChanged(sender, e);
            this.ProcessTextChanged();
        }

        private void ProcessTextChanged()
        {
            if (this.ValueIsChangedByUser)
            {
                try
                {
                    // _value is assigned only after conversion succeeds; when it fails, the
                    // previous value stays and ErrorRaised fires instead of ErrorDisappered.
                    object value = this.ConvertTextToValue(this.Text);
                    object old = this._value;
                    this._value = value;
                    // Non-short-circuit OR of two tests: the objects differ by Equals, or their
                    // ToString forms differ. For example, old 5 and new 5 give false for both
                    // tests, so Modified is cleared.
                    this.Modified = !object.Equals(old, value) | !string.Equals(old == null ? null : old.ToString(), value == null ? null : value.ToString());
                }
                catch (Exception error)
                {
                    this.OnErrorRaised(new System.IO.ErrorEventArgs(error));
                    return;
                }

                OnErrorDisappered(EventArgs.Empty);
            }
        }

        private object ConvertTextToValue(string text)
        {
            if (this.TypeConverter != null && this.TypeConverter.CanConvertFrom(typeof(string)))
            {
                return this.TypeConverter.ConvertFrom(text);
            }
            // Returns null when the converter cannot read strings, so typed text then sets the
            // value to null.
            return null;
        }

        private string ConvertValueToText(object value)
        {
            if (this.TypeConverter != null)
            {
                return this.TypeConverter.ConvertToString(value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Forwards to the control's Site and returns null when it is unsited. Calls made through
        /// an IServiceProvider reference reach the explicit implementation further down instead of
        /// this method.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (this.Site != null)
            {
                return this.Site.GetService(serviceType);
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The preview is drawn after the base painting so it sits on top of the combo box.
            base.OnPaint(e);
            if (this.HasIcon)
            {
                Rectangle bounds = this.GetIconBounds();
                this.UITypeEditor.PaintValue(this.Value, e.Graphics, bounds);
                // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the
                // frame inside the painted area.
                bounds.Width--;
                bounds.Height--;
                using (Pen pen = new Pen(this.Enabled ? this.ForeColor : SystemColors.GrayText))
                {
                    e.Graphics.DrawRectangle(pen, bounds);
                }
            }
        }

        protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // Cancelling stops the built-in list from opening; DoEdit runs in its place.
            e.Cancel = true;
            this.DoEdit();
        }

        protected virtual void DoEdit()
        {
            // The service's owner is this control, so drop-downs appear below it and dialogs are
            // owned by it.
            WindowsFormsEditorService svc = new WindowsFormsEditorService(this);

            if (this.UITypeEditor != null)
            {
                // A UITypeEditor takes precedence over standard values; whatever EditValue returns
                // is written back through UpdateValue.
                this.UpdateValue(this.UITypeEditor.EditValue(svc, this._value));
            }
            else if (this.TypeConverter != null && this.TypeConverter.GetStandardValuesSupported())
            {
                ICollection values = this.TypeConverter.GetStandardValues();
                DropDownList list = new DropDownList(svc);

                foreach (object o in values)
                {
                    list.Items.Add(o);
                }

                // Preselecting the current value means that closing the list without a choice
                // passes that same value to UpdateValue.
                list.SelectedItem = this._value;

                ((IWindowsFormsEditorService)svc).DropDownControl(list);

                this.UpdateValue(list.SelectedItem);
            }
        }

        /// <summary>
        /// Lets UITypeEditor implementations show controls under the owner or open modal dialogs,
        /// and hands itself out as the editor service.
        /// </summary>
        internal sealed class WindowsFormsEditorService : IWindowsFormsEditorService, IServiceProvider
        {
            private Control _owner;
            private DropDownContainer _dropDownContainer;

            public WindowsFormsEditorService(Control owner)
            {
                this._owner = owner;
            }

            public Control Owner
            {
                get { return this._owner; }
            }

            void IWindowsFormsEditorService.CloseDropDown()
            {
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
                    // Only one drop-down can be open per service; a nested request returns without
                    // showing anything.
                    if (control == null || this._dropDownContainer != null)
                        return;

                    if (control.IsDisposed)
                    {
                        control.CreateControl();
                    }

                    this._dropDownContainer = new DropDownContainer();
                    this._dropDownContainer.DropDown(this.Owner, control);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The container is disposed however DropDown ended, so a later call can open a
                    // new one.
                    if (this._dropDownContainer != null)
                    {
                        this._dropDownContainer.Dispose();
                        this._dropDownContainer = null;
                    }
                }
            }

            DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
            {
                // A dialog service from the owner's site is preferred; otherwise the dialog is
                // shown modally, owned by the owner control.
                IUIService uiSvc = (IUIService)((IServiceProvider)this).GetService(typeof(IUIService));
                if (uiSvc != null)
                {
                    return uiSvc.ShowDialog(dialog);
                }
                else
                {
                    return dialog.ShowDialog((IWin32Window)this.Owner);
                }
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                object service = null;
                if (this.Owner.Site != null)
                {
                    service = this.Owner.Site.GetService(serviceType);
                }
                // Falling back to this instance is what lets a UITypeEditor get an
                // IWindowsFormsEditorService from the provider passed to EditValue.
                if (service == null && serviceType == typeof(IWindowsFormsEditorService))
                {
                    service = this;
                }
                return service;
            }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            throw new NotSupportedException();
        }

        protected void UpdateValue(object value)
        {
            // The old value and text are taken before the Value setter rewrites Text, so that both
            // comparisons below can be made.
            object val = this.Value;
            string text = this.Text;
            this.Value = value;
            // Modified is true when the value differs by Equals or by ToString, or when the
            // displayed text changed. For example, an unchanged value whose converter now produces
            // different text still marks the editor as modified.
            this.Modified = !object.Equals(val, this.Value) | !string.Equals(val == null ? null : val.ToString(), this.Value == null ? null : this.Value.ToString()) | !this.Text.Equals(text);
        }

        protected void OnModifiedChanged(EventArgs e)
        {
            if (this.ModifiedChanged != null)
            {
                this.ModifiedChanged(this, e);
            }
        }

        public event EventHandler ModifiedChanged;

        protected virtual void OnErrorRaised(System.IO.ErrorEventArgs e)
        {
            if (this.ErrorRaised != null)
                this.ErrorRaised(this, e);
        }

        protected virtual void OnErrorDisappered(EventArgs e)
        {
            if (this.ErrorDisappered != null)
            {
                this.ErrorDisappered(this, e);
            }
        }

        public event EventHandler<System.IO.ErrorEventArgs> ErrorRaised;

        public event EventHandler ErrorDisappered;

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
                // A click closes the drop-down only when an item is selected, so a click on empty
                // space leaves it open.
                if (this.SelectedItem != null)
                {
                    this._service.CloseDropDown();
                }
            }
        }

        internal class DropDownContainer : Form
        {
            [System.Runtime.InteropServices.DllImport("User32.dll")]
            public static extern int MsgWaitForMultipleObjects(
                int nCount, IntPtr pHandles, int bWaitAll, int dwMilliseconds, int dwWakeMask);

            /// <summary>
            /// DropDown resets this to false; Cancel sets it back to true, so DropDown reports OK
            /// only when the window was closed without Cancel, for example by CloseDropDown.
            /// </summary>
            protected bool _isCanceled = true;

            public DropDownContainer()
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.ShowInTaskbar = false;
                // KeyPreview lets OnKeyDown see cancel keys even while the hosted control has
                // focus; Manual start position keeps the Location computed in DropDown.
                this.KeyPreview = true;
                this.StartPosition = FormStartPosition.Manual;
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // XOR toggles this style bit from the base parameters, so the result depends
                    // on the value the base sets.
                    cp.Style ^= 0x00800000;

                    return cp;
                }
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (e.KeyData == Keys.Escape || e.KeyData == Keys.F4 || /*Alt+Up*/ (int)e.KeyData == (int)Keys.Up + 262144 || /*Alt+Down*/ (int)e.KeyData == (int)Keys.Down + 262144)
                {
                    e.Handled = true;
                    this.Cancel();
                }

                base.OnKeyDown(e);
            }

            protected override void OnDeactivate(EventArgs e)
            {
                base.OnDeactivate(e);
                // Clicking or switching anywhere outside the drop-down cancels it.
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
                    // Clearing the children first keeps the hosted control alive when the
                    // container is disposed, so the caller can still read its selection
                    // afterwards.
                    this.Controls.Clear();
                }
                base.Dispose(disposing);
            }

            public DialogResult DropDown(Control owner, Control control)
            {
                this._isCanceled = false;
                // A control narrower than the owner is widened to owner width minus 2; the 2
                // pixels added to the form size then make the form as wide as the owner.
                if (control.Width < owner.Width)
                {
                    control.Width = owner.Width - 2;
                }

                this.Size = new Size(control.Width + 2, control.Height + 2);
                control.Location = Point.Empty;
                this.Controls.Add(control);

                Point location = owner.PointToScreen(Point.Empty);
                location.Offset(0, owner.Height);
                Rectangle workingArea = Screen.FromControl(owner).WorkingArea;

                //  下方向のチェック
                if (location.Y + this.Height > workingArea.Bottom)
                {
                    // If there is no room below, the window moves above the owner. For example, an
                    // owner bottom at 720 with a form height of 200 and a working-area bottom of
                    // 800 gives 720 - 20 - 200 = 500 when the owner is 20 high.
                    location.Offset(0, -owner.Height - this.Height);
                }
                if (location.Y < workingArea.Top)
                {
                    location.Y = workingArea.Top;
                }

                //  右方向のチェック
                if (location.X + this.Width > workingArea.Right)
                {
                    location.X = workingArea.Right - this.Width;
                }
                if (location.X < workingArea.Left)
                {
                    location.X = workingArea.Left;
                }

                this.Location = location;

                this.Show(owner);
                control.Focus();
                // The control is removed only after the loop ends, so it is detached before
                // Dispose and outlives the container.
                this.DoModaLoop();

                this.Controls.Remove(control);

                return (this._isCanceled ? DialogResult.Cancel : DialogResult.OK);
            }

            /// <summary>
            /// Blocks the caller while keeping messages flowing: the window is polled every 50 ms
            /// until Cancel or Dispose hides it.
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
    }
}
