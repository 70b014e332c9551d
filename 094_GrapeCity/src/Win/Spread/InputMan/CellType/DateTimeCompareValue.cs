/*
 * Validates a control's text as a date and time compared with a configured value. The comparison
 * itself is delegated to a GcDateTimeValidator.CompareValue instance that this item owns. The
 * public properties read and write straight through to that instance. Validate parses the text,
 * then copies its own Enable and InvalidMessage onto the instance before calling its Validate.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 日付,時刻を比較するバリデータです。
    /// </summary>
    internal class DateTimeCompareValue : Validator<Control>.ValidateItem
    {
        /// <summary>
        /// Holds ComparedValue, ComparedOperator and DifferenceValue; this class keeps no copies of
        /// them.
        /// </summary>
        private GcDateTimeValidator.CompareValue proxy =
            new GcDateTimeValidator.CompareValue();

        /// <summary>
        /// 比較する日付を表す System.DateTime です。 既定値は NULL になります。
        /// </summary>
        [SRDescription("DateTimeCompareValue.ComparedValue")]
		[TypeConverter(typeof(NullableDateTimeConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[DefaultValue(null)]
		public DateTime? ComparedValue
        {
            get { return this.proxy.ComparedValue; }
            set { this.proxy.ComparedValue = value; }
        }

        /// <summary>
        /// 値の比較に使用する演算子です。
        /// </summary>
        [SRDescription("DateTimeCompareValue.ComparedOperator")]
        [DefaultValue(ComparedOperator.GreaterThan)]
        public ComparedOperator ComparedOperator
        {
            get { return this.proxy.ComparedOperator; }
            set { this.proxy.ComparedOperator = value; }
        }

        /// <summary>
        /// Getting or setting difference value
        /// </summary>
        [DefaultValue(null)]
        [SRDescription("DateTimeCompareValue.DifferenceValue")]
        public TimeSpan? DifferenceValue
        {
            get { return this.proxy.DifferenceValue; }
            set { this.proxy.DifferenceValue = value; }
        }


        protected override bool Validate()
        {
            this.CheckTarget();

            DateTime dtn;
            // Parsing uses DateTime.TryParse with the current culture. Because this check comes
            // first, empty or unparsable text fails even when no ComparedValue is set.
            if (!DateTime.TryParse(Target.Text, out dtn))
                return false;

            //比較する値がない場合、バリデートの必要がないのでtrueを返す。 
            if (!this.ComparedValue.HasValue)
                return true;

            //バリデートのオブジェクトを作成
            proxy.Enable = Enable;
            // The settings are copied on every call, so the inner validator gets the current
            // values even after they change.
            proxy.InvalidMessage = InvalidMessage;

            return proxy.Validate(dtn);
        }

		internal override String GetDefaultInvalidMessage()
		{
			return SR.GetString("DateTimeCompareValue.DefaultInvalidMessage");
		}
    }
}
