/*
 * Wraps the GcTimeSpan input control for property binding. Assignments through Value are clamped
 * into the MinValue..MaxValue range and raise no ValueChanged, so only changes made outside that
 * setter notify listeners. ReloadValue goes through the same path. RestoredValue keeps the value
 * seen when focus entered. The explicit IPropertyBindable members forward ReadOnly and
 * ValueChanged to the base control.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    #region TimeSpanEditor
    /// <summary>
    /// TimeSpanEditor
    /// </summary>
    internal class TimeSpanEditor : GrapeCity.Win.Spread.InputMan.CellType.GcTimeSpan, IPropertyBindable, IReloadValue
    {
        /// <summary>
        /// Null許可
        /// </summary>
        private TimeSpan? _storedValue = null;
        /// <summary>
        /// PropertyGridでの編集かどうか
        /// </summary>
        private bool ValueIsChangedByUser = true;

        public TimeSpanEditor()
            : base(null, null)
        {
            base.MaxValue = GrapeCity.Win.Views.TimeSpanEditor.MAXIMUMVALUE;
        }
        /// <summary>
        /// Null clears the value, and a non-null object that is not a TimeSpan also becomes null
        /// after the as-cast. A value above MaxValue becomes MaxValue, and one below MinValue
        /// becomes MinValue. The finally block restores the flag even on the early return for null
        /// or on an exception.
        /// </summary>
        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return base.Value; }
            set
            {
                try
                {
                    ValueIsChangedByUser = false;
                    if (value == null)
                    {
                        base.Value = null;
                        return;
                    }
                    var ts = value as TimeSpan?;
                    if (ts != null)
                    {
                        if (ts > base.MaxValue)
                            ts = base.MaxValue;
                        if (ts < base.MinValue)
                            ts = base.MinValue;
                    }
                    base.Value = ts;
                }
                finally
                {
                    ValueIsChangedByUser = true;
                }
            }
        }
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get
            {
                return new Type[]
                {
                    typeof(System.TimeSpan),
                    typeof(System.TimeSpan?),
                };
            }
        }

        /// <summary>
        /// 処理開始時の値
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                return _storedValue;
            }
            // Anything that is not a TimeSpan is stored as null.
            set
            {
                _storedValue = value as TimeSpan?;
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            //PropertyGridでの編集の場合
            if (ValueIsChangedByUser == true)
                base.OnValueChanged(e);
        }
        /// <summary>
        /// 処理開始時の値を保存しておく
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // The snapshot is taken before base.OnEnter, so Enter handlers already see it.
            RestoredValue = Value;
            base.OnEnter(e);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ReloadValue
        {
            // Write-only; it routes through Value, so reloads are clamped and raise no
            // ValueChanged.
            set
            {
                this.Value = value;
            }
        }
        #region IPropertyBindable メンバ

        bool IPropertyBindable.ReadOnly
        {
            get { return base.ReadOnly; }
            set { base.ReadOnly = value; }
        }

        event EventHandler IPropertyBindable.ValueChanged
        {
            add { base.ValueChanged += value; }
            remove { base.ValueChanged -= value; }
        }

        #endregion
    }
    #endregion
}
