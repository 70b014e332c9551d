/*
 * Editable Western-calendar year field over Views.DateYearField. The constructors create it with
 * or without a YearDigitType, and YearDigit and TwoDigitYearMax forward to it. A name-matched
 * ShouldSerialize/Reset pair compares TwoDigitYearMax with the Gregorian calendar value exposed by
 * the calendar helper. Value, PromptChar and spinning come from DateInputField.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
    /// <summary>西暦による年を入力する入力フィールドを表します。</summary>
    /// <remarks>
    /// <para>年に関する情報を表す入力フィールドです。
    /// </para>
    /// </remarks>
    public class DateYearField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateYearField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateYearField()
            : base()
        {
            this.FieldImp = new Views.DateYearField();
        }

        /// <summary>
        /// <see cref="DateYearField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="yearDigit">年を何桁で表示するかを設定する、
        /// <see cref="YearDigitType"/>の値。</param>
        public DateYearField(YearDigitType yearDigit)
        {
            // The parameterless DateInputField constructor runs implicitly before this assignment.
            this.FieldImp = new Views.DateYearField(yearDigit);
        }
        #endregion

        #region プロパティ

        /// <summary>年を何桁で表示するかを取得または設定します。</summary>
        /// <returns>年を表示する桁数。</returns>
        [SRDescription("DateYearField.YearDigit")]
        [DefaultValue(YearDigitType.FourDigitYear)]
        public YearDigitType YearDigit
        {
            get { return this.FieldImp.YearDigit; }
            // The designer writes YearDigit only when it differs from FourDigitYear; no range
            // check is done here.
            set { this.FieldImp.YearDigit = value; }
        }

        /// <summary>
        /// 2桁の場合の上限年数を取得または設定します。
        /// </summary>
        /// <returns>
        /// 2桁の場合の上限年数。
        /// </returns>
        [SRDescription("DateYearField.TwoDigitYearMax")]
        public int TwoDigitYearMax
        {
            get { return this.FieldImp.TwoDigitYearMax; }
            // This property has no DefaultValue attribute; its designer behaviour comes from
            // ShouldSerializeTwoDigitYearMax and ResetTwoDigitYearMax below.
            set { this.FieldImp.TwoDigitYearMax = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateYearField FieldImp
        {
            // The as-cast returns null if the slot holds another type; both constructors store a
            // Views.DateYearField.
            get { return base.FieldImp as Views.DateYearField; }
            set { base.FieldImp = value; }
        }
        #endregion
        #region メソッド（内部）
        internal bool ShouldSerializeTwoDigitYearMax()
        {
            // The comparison goes through the public property, so it reads the implementation's
            // value. For example, if the calendar reports 2049 and the field holds 2049, nothing
            // is written, while 2099 makes this return true.
            return (this.TwoDigitYearMax != Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax);
        }

        internal void ResetTwoDigitYearMax()
        {
            // The assignment goes through the public property, so the reset passes through the
            // implementation's own setter and any checks it makes.
            this.TwoDigitYearMax = Views.CalendarHelper.GregorianCalendar.TwoDigitYearMax;
        }
        #endregion
    }
}
