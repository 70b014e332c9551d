/*
 * A GcNumber-based editor for decimal, double, float, int and short properties, with the value
 * held internally as a nullable decimal. The Value setter records the incoming type and stores the
 * value as a decimal, and the getter converts it back to the recorded type. If that conversion
 * throws, the getter returns the raw value instead. ValueChanged is raised only for changes that
 * do not come through the Value setter, including those made through ReloadValue. OnEnter saves
 * the current value, and RestoredValue reads it back in the recorded type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 数値入力を扱うエディタです。
    /// </summary>
    internal class NumberEditor : GcNumber, IPropertyBindable, IReloadValue
    {
        /// <summary>
        /// 編集前の値を抑えておくための、メンバ変数
        /// </summary>
        private decimal? _storedValue;

        /// <summary>
        /// This starts false, so OnValueChanged raises nothing until the Value setter has run once.
        /// </summary>
        private bool ValueIsChangedByUser;
        /// <summary>
        /// This holds the total scale already applied, which lets ScaleControl pass only the change
        /// to the base control.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1, 1);
        private Type _currentType = typeof(object);

        /// <summary>
        /// NumberEditorクラスのデフォルトコンストラクタです。
        /// </summary>
        public NumberEditor()
            : base(null, null)
        {
            // By default the editor is integer-only with 1 to 9 digits, and the drop-down and
            // pop-up calculator are turned off.
            base.DropDown.AllowDrop = false;
            base.PopUpCalculator.AllowPopUp = false;
            base.Fields.IntegerPart.MinDigits = 1;
            base.Fields.IntegerPart.MaxDigits = 9;
            base.Fields.DecimalPart.MinDigits = 0;
            base.Fields.DecimalPart.MaxDigits = 0;
        }

        /// <summary>
        /// Controlをスケーリングします。
        /// </summary>
        /// <param name="factor">新しい幅と古い幅の比率、および新しい高さと古い高さの比率。</param>
        /// <param name="specified">指定された境界。</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Each factor is treated as absolute. For example, a first factor of 1.5 scales the
            // control by 1.5. A second factor of 1.5 passes 1.0 to the base, and a later factor of
            // 2.0 passes about 1.333.
            base.ScaleControl(new SizeF(factor.Width / scaleFactor.Width, factor.Height / scaleFactor.Height), specified);
            scaleFactor = factor;
        }

        /// <summary>
        /// ValueChangedイベントの定義
        /// </summary>
        public event System.EventHandler ValueChanged;

        /// <summary>
        /// GcNumberに入力されている値を取得、設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                try
                {
                    switch (_currentType.FullName)
                    {
                        case "System.Decimal":
                            return Convert.ToDecimal(base.Value);
                        case "System.Double":
                            return Convert.ToDouble(base.Value);
                        case "System.Single":
                            return Convert.ToSingle(base.Value);
                        case "System.Int32":
                            return Convert.ToInt32(base.Value);
                        case "System.Int16":
                            return Convert.ToInt16(base.Value);
                        // With the type still object, the nullable decimal is returned unchanged.
                        default:
                            return base.Value;
                    }
                }
                catch
                {
                    // For example, if the type is Int16 and the value is 40000, Convert.ToInt16
                    // throws OverflowException, and the decimal 40000 is returned instead.
                    return base.Value;
                }
            }
            set
            {
                // The type is recorded before the conversion, so it remains recorded even if the
                // conversion below throws.
                _currentType = value == null ? typeof (object) : value.GetType();

                try
                {
                    this.ValueIsChangedByUser = false;
                    // Convert.ToDecimal turns null into 0. A string is parsed with the current
                    // culture, and a value it cannot convert throws to the caller after the
                    // finally block restores the flag.
                    base.Value = (decimal?) Convert.ToDecimal(value);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    this.ValueIsChangedByUser = true;
                }
            }
        }

        /// <summary>
        /// このエディタが割り当て可能な型の配列を取得します。
        /// </summary>
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get
            {
                return new Type[]
                {
                    typeof(decimal),
                    typeof(double),
                    typeof(float),
                    typeof(int),
                    typeof(short),
                    
                };
            }
        }

        /// <summary>
        /// ValueChangedイベント
        /// </summary>
        protected override void OnValueChanged(System.EventArgs e)
        {
            // This check skips changes made by the Value setter, so programmatic loads do not
            // reach ValueChanged subscribers.
            if (!this.ValueIsChangedByUser)
                return;

            if (this.ValueChanged != null && this.Value != System.DBNull.Value)
            {
                this.ValueChanged(this, e);
            }
        }

        /// <summary>
        /// コントロールの取得フォーカス前の値を取得、設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                try
                {
                    switch (_currentType.FullName)
                    {
                        case "System.Decimal":
                            // Convert.ToDecimal turns a null stored value into 0, and the other
                            // numeric cases below do the same.
                            return Convert.ToDecimal(_storedValue);
                        case "System.Double":
                            return Convert.ToDouble(_storedValue);
                        case "System.Single":
                            return Convert.ToSingle(_storedValue);
                        case "System.Int32":
                            return Convert.ToInt32(_storedValue);
                        case "System.Int16":
                            return Convert.ToInt16(_storedValue);
                        default:
                            return _storedValue;
                    }
                }
                catch
                {
                    return _storedValue;
                }
            }
            set
            {
                // This is an unboxing cast, so only a boxed decimal or null can be assigned here.
                this._storedValue = (decimal?) value;
            }
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);

            // The raw nullable decimal is saved, and conversion to the recorded type happens only
            // when RestoredValue is read.
            this._storedValue = base.Value;
        }

        /// <summary>
        /// コントロールの再表示のトリガをかける
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ReloadValue
        {
            // Routing through Value means a reload updates the display without raising
            // ValueChanged.
            set { Value = value; }
        }

        #region IPropertyBindable

        /// <summary>
        /// The interface's ReadOnly reads and writes GcNumber's ReadOnly.
        /// </summary>
        bool IPropertyBindable.ReadOnly
        {
            get { return base.ReadOnly; }
            set { base.ReadOnly = value; }
        }

        #endregion
    }
}
