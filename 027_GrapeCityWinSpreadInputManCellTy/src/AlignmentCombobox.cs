/*
 * Provides two designer editors for ContentAlignment values: a combo box that starts on
 * MiddleCenter, and a bindable editor built on it. The editor turns the base's Modified flag into
 * its own ValueChanged event. Each time it gains focus, it saves the current value into
 * RestoredValue. It reports ContentAlignment as its only bindable type.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ContentAlignmentComboBox : TypeEditor, IInnerError
    {
        public ContentAlignmentComboBox()
            : base(typeof(ContentAlignment))
        {
            Value = ContentAlignment.MiddleCenter;
        }
    }

    internal class ContentAlignmentEditor : ContentAlignmentComboBox, IPropertyBindable {
        /// <summary>
        /// Holds the read-only state; the control itself shows that state by being disabled.
        /// </summary>
        bool _readOnly;

        ContentAlignment _restoredContentAlignment = ContentAlignment.MiddleCenter;

        public ContentAlignmentEditor()
        {
            ModifiedChanged += new EventHandler(OnValueChanged);
        }

        /// <summary>
        /// Raises ValueChanged once per edit and then clears Modified so the next edit can set it
        /// again; a reentrant call after the reset sees Modified as false and does nothing.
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

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            RestoredValue = Value;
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
                // Read-only is shown by disabling the control, so a read-only editor also takes no
                // focus or input.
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
                return new Type[] { typeof(ContentAlignment) };
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public object RestoredValue {
            get {
                return _restoredContentAlignment;
            }
            set {
                _restoredContentAlignment = (ContentAlignment)Value;
            }
        }
        #endregion
    }
}
