using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Calendar;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Win.Calendar.Design
{
    /// <summary>
    /// Provides methods to support the editing weekday occurrences collections.
    /// </summary>
    internal class DayOfWeekInMonthFlagsEditor : UITypeEditor
    {
        /// <summary>
        /// Created on first use and reused, so ticks remain from the last session unless Start
        /// resets them.
        /// </summary>
        private WeekdayOrderCheckedListBoxUI _UIEditor = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DayOfWeekInMonthFlagsEditor"/>
        /// class.
        /// </summary>
        public DayOfWeekInMonthFlagsEditor()
            : base()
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
            // Lacking a provider or editor service, the original value is passed back untouched.
            if (provider != null)
            {
                // obtain editor service
                IWindowsFormsEditorService? editorService =
                    provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                // editor service available?
                if (editorService != null)
                {
                    // create editor if required
                    this._UIEditor ??=
                        (WeekdayOrderCheckedListBoxUI)Activator.CreateInstance(this.Editor, new object[] { this });
                    // The type from Editor must take a DayOfWeekInMonthFlagsEditor in its
                    // constructor and cast to WeekdayOrderCheckedListBoxUI.
                    var editor = this._UIEditor;
                    // editor available?
                    if (editor != null)
                    {
                        // pass control and selected value to editor
                        editor.Start(editorService, value);
                        // show control
                        editorService.DropDownControl(editor);
                        // Read after DropDownControl returns, which happens only once the
                        // drop-down closes, and before End resets the fields.
                        value = editor.Value;
                        editor.End();
                    }
                }
            }
            // Whenever the list was shown, the returned value is whatever GetValue built from the
            // ticks.
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used 
        /// to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> value that indicates the style 
        /// of editor used by EditValue.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Gets the editor UI.
        /// </summary>
        public virtual Type Editor
        {
            // Overriding this lets a derived editor supply a different list control.
            get { return typeof(WeekdayOrderCheckedListBoxUI); }
        }

        /// <summary>
        /// Represents the checkedlist box used for editing the weekday order 
        /// collection.
        /// </summary>
        [ToolboxItem(false)]
        internal class WeekdayOrderCheckedListBoxUI : CheckedListBox
        {
            // data
            private IWindowsFormsEditorService? _editorService = null;
            protected object? _value = null;
            /// <summary>
            /// Names come back in order of underlying value, which sets which name lands at each
            /// list index.
            /// </summary>
            private string[] _items =
                Enum.GetNames(typeof(DayOfWeekInMonthFlags));

            /// <summary>
            /// Initializes a new instance of the 
            /// <see cref="WeekdayOrderCheckedListBoxUI"/> for the specified editor.
            /// </summary>
            /// <param name="editor">The owning editor.</param>
            public WeekdayOrderCheckedListBoxUI(DayOfWeekInMonthFlagsEditor editor)
                : base()
            {
                // settings
                this.BorderStyle = BorderStyle.None;
                this.CheckOnClick = true;
                // items
                string[] items = new string[_items.Length - 2];
                // Unlike the other editors, this copies one fewer name from index 1 and then puts
                // the final enum name last, so the second-to-last name is the one dropped along
                // with the first.
                Array.Copy(_items, 1, items, 0, items.Length - 1);
                // Example: with eight names, items gets six slots; names 1 to 5 fill slots 0 to 4
                // and name 7 fills slot 5.
                items[items.Length - 1] = _items[_items.Length - 1];
                this.Items.AddRange(items);
            }

            /// <summary>
            /// Gets the edited value.
            /// </summary>
            public object? Value { get { return _value = this.GetValue(); } }

            /// <summary>
            /// Notifies the user interface to start editing.
            /// </summary>
            /// <param name="editorService">The editor service.</param>
            /// <param name="value">The edited value.</param>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public void Start(IWindowsFormsEditorService editorService, object value)
            {
                // Exceptions here are shown as a stack trace in a message box and do not abort the
                // edit.
                try
                {
                    // record service
                    _editorService = editorService;
                    // required control height
                    this.Height = (this.ItemHeight + 1) * this.Items.Count;
                    // update control
                    _value = value;
                    // Non-matching values keep the ticks from the prior session.
                    if (value is DayOfWeekInMonthFlags)
                    {
                        var items = (DayOfWeekInMonthFlags)value;
                        // Indexes 0 to 5 must follow the item order built in the constructor,
                        // ending with Last at 5.
                        this.SetItemChecked(0,
                            (items & DayOfWeekInMonthFlags.First) != 0);
                        this.SetItemChecked(1,
                            (items & DayOfWeekInMonthFlags.Second) != 0);
                        this.SetItemChecked(2,
                            (items & DayOfWeekInMonthFlags.Third) != 0);
                        this.SetItemChecked(3,
                            (items & DayOfWeekInMonthFlags.Fourth) != 0);
                        this.SetItemChecked(4,
                            (items & DayOfWeekInMonthFlags.Fifth) != 0);
                        this.SetItemChecked(5,
                            (items & DayOfWeekInMonthFlags.Last) != 0);
                    }
                }
                catch (Exception ex)
                {
                    // The user sees only the stack trace text, not the exception message.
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
            /// Gets the weekday occurrences from this controls values.
            /// </summary>
            /// <returns>The weekday occurrences.</returns>
            private DayOfWeekInMonthFlags GetValue()
            {
                // Leaving every box unticked returns NotSet.
                DayOfWeekInMonthFlags res = DayOfWeekInMonthFlags.NotSet;
                // check values
                if (this.GetItemChecked(0))
                {
                    res |= DayOfWeekInMonthFlags.First;
                }
                if (this.GetItemChecked(1))
                {
                    res |= DayOfWeekInMonthFlags.Second;
                }
                if (this.GetItemChecked(2))
                {
                    res |= DayOfWeekInMonthFlags.Third;
                }
                if (this.GetItemChecked(3))
                {
                    res |= DayOfWeekInMonthFlags.Fourth;
                }
                if (this.GetItemChecked(4))
                {
                    res |= DayOfWeekInMonthFlags.Fifth;
                }
                if (this.GetItemChecked(5))
                {
                    res |= DayOfWeekInMonthFlags.Last;
                }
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
                    // Enter closes the drop-down, which lets EditValue read the ticks; the service
                    // must have been set by Start.
                    _editorService!.CloseDropDown();
                }
            }

        }
    }
}
