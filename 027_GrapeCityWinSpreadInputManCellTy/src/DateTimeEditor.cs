/*
 * Adapts the date-time input control into a bindable designer editor for DateTime and nullable
 * DateTime. Values set from code go through a setter that clamps them to the allowed range and
 * suppresses ValueChanged, so only user edits reach listeners. ReloadValue uses the same path. The
 * value in place when focus arrives is kept as RestoredValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PE = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class DateTimeEditor : PE.GcDateTime, IPropertyBindable, IReloadValue {
        DateTime? _storedValue = null;
        /// <summary>
        /// Cleared only while the Value setter runs; OnValueChanged checks it to drop events caused
        /// by code.
        /// </summary>
        bool ValueIsChangedByUser = true;
        public DateTimeEditor() : base(null, null) {
            // Raises the upper bound to the largest DateTime, so dates are clamped only by MinDate
            // unless MaxDate is changed later.
            MaxDate = DateTime.MaxValue;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public new object Value {
            get {
                return base.Value;
            }
            set {
                try {
                    ValueIsChangedByUser = false;
                    if (value == null) {
                        base.Value = null;
                        return;
                    }
                    // Accepts anything Convert.ToDateTime can read, such as a DateTime or a
                    // parseable string; if the conversion throws, the finally block still restores
                    // the flag. Out-of-range dates are pinned to the nearest bound, so a date
                    // before MinDate becomes MinDate.
                    DateTime dt = Convert.ToDateTime(value);
                    if (dt > MaxDate) dt = MaxDate;
                    if (dt < MinDate) dt = MinDate;
                    base.Value = dt;
                }
                finally {
                    ValueIsChangedByUser = true;
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public Type[] CanBindTypes {
            get {
                return new Type[] { typeof(DateTime), typeof(DateTime?) };
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public object RestoredValue {
            get {
                return _storedValue;
            }
            set {
                // Convert.ToDateTime turns a null argument into DateTime.MinValue, so null is
                // stored as null without conversion.
                _storedValue = value == null ? (DateTime?)null : Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Maps straight to the control's own ReadOnly property instead of toggling Enabled as the
        /// other editors do.
        /// </summary>
        bool IPropertyBindable.ReadOnly {
            get {
                return base.ReadOnly;
            }
            set {
                base.ReadOnly = value;
            }
        }

        event EventHandler IPropertyBindable.ValueChanged {
            add {
                base.ValueChanged += value;
            }
            remove {
                base.ValueChanged -= value;
            }
        }

        protected override void OnValueChanged(EventArgs e) {
            if (ValueIsChangedByUser) {
                base.OnValueChanged(e);
            }
        }

        protected override void OnEnter(EventArgs e) {
            RestoredValue = Value;
            base.OnEnter(e);
        }

        #region IReloadValue メンバ
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public object ReloadValue {
            set {
                Value = value;
            }
        }

        #endregion
    }
}
