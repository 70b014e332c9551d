/*
 * A validation action that tells the validation context how to treat the entered value. On a
 * validation that is not real-time, it sets the context's ValueProcess to Keep when the value is
 * valid. When the value is invalid, it sets the option configured here.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 入力値を、入力可能な値に処理するValidateActionです。
    /// </summary>
    internal class ValueProcess : ValidateAction
    {
        private ValueProcessOption _valueProcessOption;

        public ValueProcess()
        {
        }

        public ValueProcess(ValueProcessOption clearValue)
        {
            _valueProcessOption = clearValue;
        }

        /// <summary>
        /// 入力値を調整するためのValueProcessOptionです。
        /// </summary>
        [SRDescription("ValueProcess.ValueProcessOption")]
        [DefaultValue(ValueProcessOption.Keep)]
        public ValueProcessOption ValueProcessOption
        {
            get
            {
                return _valueProcessOption;
            }
            set
            {
                _valueProcessOption = value;
            }
        }

        protected override void DoAction(ValidateContext context)
        {
            // Other context types are left unchanged, and real-time validation returns early, so
            // only validation that is not real-time changes the value handling.
            InternalValidateContext icontext = context as InternalValidateContext;
            if (icontext != null)
            {
                if (icontext.IsRealTimeValidating)
                {
                    return;
                }

                if (icontext.IsValid == true)
                {
                    icontext.ValueProcess = ValueProcessOption.Keep;
                }
                else
                {
                    // 値を処理する。
                    icontext.ValueProcess = _valueProcessOption;
                }
            }
        }
    }
}
