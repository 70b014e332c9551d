/*
 * Wraps the cursor combo box as a bindable designer editor for Cursor values. Edits reach
 * listeners through ValueChanged, which is raised from the base's Modified flag. Each time the
 * editor gains focus, its current cursor is saved in RestoredValue, which starts as the default
 * cursor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class CursorEditor : CursorComboBox, IPropertyBindable {
        bool _readOnly;
        Cursor _storedCursor = Cursors.Default;

        public CursorEditor()
        {
            ModifiedChanged += new EventHandler(OnValueChanged);
        }

        /// <summary>
        /// Fires only while Modified is true and then clears it, so each edit produces one
        /// ValueChanged.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            if (Modified) {
                if (ValueChanged != null) {
                    ValueChanged(this, EventArgs.Empty);
                }
                Modified = false;
            }
        }

        public event EventHandler ValueChanged;

        #region IPropertyBindable members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public bool ReadOnly {
            get {
                return _readOnly;
            }
            set {
                // Read-only disables the whole control rather than only blocking edits.
                if (value) {
                    Enabled = false;
                }
                else {
                    Enabled = true;
                }
                _readOnly = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public Type[] CanBindTypes {
            get {
                return new Type[] { typeof(Cursor) };
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public object RestoredValue {
            get {
                return _storedCursor;
            }
            set {
                // The cast needs a Cursor or null; any other type throws InvalidCastException.
                _storedCursor = (Cursor)value;
            }
        }
        #endregion

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            RestoredValue = Value;
        }
    }
}
