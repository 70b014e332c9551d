using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Calendar;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DayOfWeekFlags = GrapeCity.Win.Spread.InputMan.CellType.DayOfWeekFlags;

namespace GrapeCity.Win.Calendar.Design
{
    /// <summary>
    /// Provides methods to support the calendar weekday flag property editing.
    /// </summary>
    internal class DayOfWeekFlagsEditor : UITypeEditor
    {
        /// <summary>
        /// Reused across edits; Start overwrites the ticks only when the value is a DayOfWeekFlags.
        /// </summary>
        private DayOfWeekCheckedListBoxUI _UIEditor = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="DayOfWeekFlagsEditor"/> class.
        /// </summary>
        public DayOfWeekFlagsEditor() : base()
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
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider? provider, object? value)
        {
            // No provider or service means the value comes back as given.
            if (provider != null)
            {
                // get editor service
                IWindowsFormsEditorService? editorService =
                    provider.GetService(typeof(IWindowsFormsEditorService)) as
                        IWindowsFormsEditorService;

                // editor service available?
                if (editorService != null)
                {
                    // create control if required
                    this._UIEditor ??=
                        (DayOfWeekCheckedListBoxUI)Activator.CreateInstance(this.Editor, new object[] { this });
                    // The list type must have a constructor taking a DayOfWeekFlagsEditor.
                    var editor = this._UIEditor;
                    // editor control available?
                    if (editor != null)
                    {
                        // notify editor
                        editor.Start(editorService, value);
                        // show control
                        editorService.DropDownControl(editor);
                        // Safe to read only after DropDownControl returns, and it must precede
                        // End.
                        value = editor.Value;
                        editor.End();
                    }
                }
            }
            // Unlike the other two editors, a null value is accepted here and may be returned when
            // no drop-down is shown.
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used 
        /// to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> value that indicates the style of 
        /// editor used by EditValue.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Gets the editor UI.
        /// </summary>
        public virtual Type Editor
        {
            // A derived editor may supply a subclass of the list control here.
            get { return typeof(DayOfWeekCheckedListBoxUI); }
        }

        /// <summary>
        /// Represents the weekday order checkedlist user interface control.
        /// </summary>
        [ToolboxItem(false)]
        internal class DayOfWeekCheckedListBoxUI : CheckedListBox
        {
            // data
            private IWindowsFormsEditorService? _editorService = null;
            protected object _value = null!;
            /// <summary>
            /// Names are ordered by value, so the list matches the enum's declared order.
            /// </summary>
            private string[] _items = Enum.GetNames(typeof(DayOfWeekFlags));

            /// <summary>
            /// Initializes a new instance of the <see cref="DayOfWeekCheckedListBoxUI"/> 
            /// for the specified editor.
            /// </summary>
            public DayOfWeekCheckedListBoxUI(DayOfWeekFlagsEditor editor) : base()
            {

                // settings
                this.BorderStyle = BorderStyle.None;
                this.CheckOnClick = true;
                // items
                var items = new string[_items.Length - 2];
                // Drops the first and last names, leaving seven that must be Sunday through
                // Saturday in that order for indexes 0 to 6.
                Array.Copy(_items, 1, items, 0, items.Length);
                this.Items.AddRange(items);
            }

            /// <summary>
            /// Gets the edited value.
            /// </summary>
            public object Value
            {
                // Recomputed from the ticks on every read.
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
                // Errors are reported in a message box rather than thrown to the designer.
                try
                {
                    // record service
                    _editorService = editorService;
                    // required control height
                    this.Height = (this.ItemHeight + 1) * this.Items.Count;
                    // update control
                    _value = value;
                    // Only a DayOfWeekFlags value resets the ticks; null or another type keeps
                    // earlier ticks.
                    if (value is DayOfWeekFlags)
                    {
                        var items = (DayOfWeekFlags)value;
                        // Index 0 is Sunday through index 6 Saturday, matching the constructor's
                        // seven items.
                        this.SetItemChecked(0,
                            (items & DayOfWeekFlags.Sunday) != 0);
                        this.SetItemChecked(1,
                            (items & DayOfWeekFlags.Monday) != 0);
                        this.SetItemChecked(2,
                            (items & DayOfWeekFlags.Tuesday) != 0);
                        this.SetItemChecked(3,
                            (items & DayOfWeekFlags.Wednesday) != 0);
                        this.SetItemChecked(4,
                            (items & DayOfWeekFlags.Thursday) != 0);
                        this.SetItemChecked(5,
                            (items & DayOfWeekFlags.Friday) != 0);
                        this.SetItemChecked(6,
                            (items & DayOfWeekFlags.Saturday) != 0);
                    }
                }
                catch (Exception ex)
                {
                    // Shows only the stack trace.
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
                _value = null!;
            }

            /// <summary>
            /// Gets the weekdays from this controls values.
            /// </summary>
            /// <returns>The weekdays.</returns>
            private DayOfWeekFlags GetValue()
            {
                // An empty selection yields NotSet.
                DayOfWeekFlags res = DayOfWeekFlags.NotSet;
                // check values
                if (this.GetItemChecked(0))
                {
                    res |= DayOfWeekFlags.Sunday;
                }
                if (this.GetItemChecked(1))
                {
                    res |= DayOfWeekFlags.Monday;
                }
                if (this.GetItemChecked(2))
                {
                    res |= DayOfWeekFlags.Tuesday;
                }
                if (this.GetItemChecked(3))
                {
                    res |= DayOfWeekFlags.Wednesday;
                }
                if (this.GetItemChecked(4))
                {
                    res |= DayOfWeekFlags.Thursday;
                }
                if (this.GetItemChecked(5))
                {
                    res |= DayOfWeekFlags.Friday;
                }
                if (this.GetItemChecked(6))
                {
                    res |= DayOfWeekFlags.Saturday;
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
                    // Relies on Start having stored the service before any key can be pressed.
                    _editorService!.CloseDropDown();
                }
            }

        }
    }
}
