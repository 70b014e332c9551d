using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Calendar;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Win.Calendar.Design
{
    /// <summary>
    /// Provides methods to support the calendar weekFlag property editing.
    /// </summary>
    internal class WeekdayFlagsEditor : UITypeEditor
    {
        /// <summary>
        /// One list control is created lazily and reused for every drop-down this editor instance
        /// opens, so its check state carries over until Start overwrites it.
        /// </summary>
        private CheckedListBoxUI _UIEditor = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeekdayFlagsEditor"/> class.
        /// </summary>
        public WeekdayFlagsEditor() : base()
        {
        }

        /// <summary>
        /// Edits the specified value with the specified context and using the 
        /// editor service provided by context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be 
        /// used to gain additional context information.</param>
        /// <param name="provider">A service provider object through which editing 
        /// services can be obtained. </param>
        /// <param name="value">The value to edit</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider? provider, object value)
        {
            // Without a provider or editor service nothing is shown and the incoming value is
            // returned unchanged.
            if (provider != null)
            {
                // get editor service
                IWindowsFormsEditorService? editorService =
                    provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                // editor service available?
                if (editorService != null)
                {
                    // create control if required
                    this._UIEditor ??= (CheckedListBoxUI)Activator.CreateInstance(this.Editor, new object[] { this });
                    // Activator.CreateInstance passes this editor to the list's constructor, so a
                    // type returned by an override of Editor must derive from CheckedListBoxUI and
                    // take a WeekdayFlagsEditor argument.
                    var editor = this._UIEditor;
                    // editor control available?
                    if (editor != null)
                    {
                        // notify editor
                        editor.Start(editorService, value);
                        // show control
                        editorService.DropDownControl(editor);
                        // DropDownControl blocks until the drop-down closes, so the ticks are read
                        // here, after the user is done, and before End clears the state.
                        value = editor.Value;
                        editor.End();
                    }
                }
            }
            // When the list is used, the result is always a freshly built WeekFlags, even if the
            // incoming value was not a WeekFlags at all.
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used 
        /// to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> value that indicates the style of 
        /// editor used by EditValue.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Gets the editor UI.
        /// </summary>
        public virtual Type Editor
        {
            // Derived editors can return another list type here, and EditValue creates an instance
            // of it.
            get { return typeof(CheckedListBoxUI); }
        }

        /// <summary>
        /// Represents the checkListBox user interface control.
        /// </summary>
        [ToolboxItem(false)]
        internal class CheckedListBoxUI : CheckedListBox
        {
            // data
            private IWindowsFormsEditorService? _editorService = null;
            protected object? _value = null;
            /// <summary>
            /// Enum.GetNames orders names by underlying value, so the list order depends on how
            /// WeekFlags is declared.
            /// </summary>
            private string[] _items = Enum.GetNames(typeof(WeekFlags));

            /// <summary>
            /// Initializes a new instance of the <see cref="CheckedListBoxUI"/> 
            /// for the specified editor.
            /// </summary>
            public CheckedListBoxUI(WeekdayFlagsEditor editor) : base()
            {

                // settings
                this.BorderStyle = BorderStyle.None;
                this.CheckOnClick = true;
                // items
                var items = new string[_items.Length - 2];
                // Skips the first and last enum names; this assumes the six names in between are,
                // in order, the weeks that Start and GetValue map to indexes 0 to 5.
                Array.Copy(_items, 1, items, 0, items.Length);
                this.Items.AddRange(items);
            }

            /// <summary>
            /// Gets the edited value.
            /// </summary>
            public object? Value
            {
                // Each read rebuilds the value from the current ticks rather than returning the
                // value passed to Start.
                get { return _value = this.GetValue(); }
            }

            /// <summary>
            /// Notifies the user interface to start editing.
            /// </summary>
            /// <param name="editorService">The editor service.</param>
            /// <param name="value">The edited value.</param>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public void Start(IWindowsFormsEditorService editorService, object value)
            {
                // Any failure while filling the list is shown in a message box instead of reaching
                // the designer, and editing goes on with whatever ticks were set.
                try
                {
                    // record service
                    _editorService = editorService;
                    // required control height
                    this.Height = (this.ItemHeight + 1) * this.Items.Count;
                    // update control
                    _value = value;
                    // A value of another type leaves the previous session's ticks in place.
                    if (value is WeekFlags)
                    {
                        var items = (WeekFlags)value;
                        // Index i must match item i added in the constructor; reordering the enum
                        // without updating these indexes ticks the wrong week.
                        this.SetItemChecked(0,
                            (items & WeekFlags.FirstWeek) != 0);
                        this.SetItemChecked(1,
                            (items & WeekFlags.SecondWeek) != 0);
                        this.SetItemChecked(2,
                            (items & WeekFlags.ThirdWeek) != 0);
                        this.SetItemChecked(3,
                            (items & WeekFlags.FourthWeek) != 0);
                        this.SetItemChecked(4,
                            (items & WeekFlags.FifthWeek) != 0);
                        this.SetItemChecked(5,
                            (items & WeekFlags.LastWeek) != 0);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.StackTrace);
                }
            }

            /// <summary>
            /// Notifies the user interface to end editing.
            /// </summary>
            public void End()
            {
                // clear data
                _editorService = null;
                _value = null;
            }

            /// <summary>
            /// Gets the weekdays from this controls values.
            /// </summary>
            /// <returns>The weekdays.</returns>
            private WeekFlags GetValue()
            {
                // With nothing ticked the result is None.
                var res = WeekFlags.None;

                if (this.GetItemChecked(0))
                    res |= WeekFlags.FirstWeek;
                if (this.GetItemChecked(1))
                    res |= WeekFlags.SecondWeek;
                if (this.GetItemChecked(2))
                    res |= WeekFlags.ThirdWeek;
                if (this.GetItemChecked(3))
                    res |= WeekFlags.FourthWeek;
                if (this.GetItemChecked(4))
                    res |= WeekFlags.FifthWeek;
                if (this.GetItemChecked(5))
                    res |= WeekFlags.LastWeek;

                return res;
            }

            /// <summary>
            /// Processes a key press event.
            /// </summary>
            /// <param name="e">The event data.</param>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                // base
                base.OnKeyPress(e);

                // close on Enter key
                if (e.KeyChar == 13)
                {
                    // Assumes Start has run, since the service is only set there.
                    _editorService!.CloseDropDown();
                }
            }
        }

    }
}
