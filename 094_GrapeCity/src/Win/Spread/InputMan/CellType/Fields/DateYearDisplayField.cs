/*
 * Display-only year field over Views.DateYearDisplayField. The three constructors pass nothing,
 * the leading-zero flag, or the flag plus a YearDigitType to the implementation. YearDigit and
 * ShowLeadingZero forward to the settings held there.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// <para>年を取得/表示する表示専用の入力フィールドです。表示専用なので入力はできません。</para>
    /// </summary>
    public class DateYearDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateYearDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateYearDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateYearDisplayField(bool showLeadingZero)
        {
            // Only the flag is passed; the digit count is whatever the implementation's
            // one-argument constructor uses.
            this.DisplayFieldImp = new Views.DateYearDisplayField(showLeadingZero);
        }

        /// <summary>
        /// 指定した値で<see cref="DateYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        /// <param name="yearDigit">年を何桁で表示するかを設定する、
        /// <see cref="YearDigitType"/>の値。</param>
        public DateYearDisplayField(bool showLeadingZero, YearDigitType yearDigit)
        {
            // The designer defaults are false and FourDigitYear. For example, (false,
            // YearDigitType.FourDigitYear) leaves both properties unserialized, while any other
            // combination causes the changed one to be written.
            this.DisplayFieldImp = new Views.DateYearDisplayField(showLeadingZero, yearDigit);
        }

        #endregion

        #region プロパティ

        /// <summary>年を何桁で表示するかを取得または設定します。</summary>
        /// <returns>年を表示する桁数。</returns>
        [SRDescription("DateYearDisplayField.YearDigit")]
        [DefaultValue(YearDigitType.FourDigitYear)]
        public YearDigitType YearDigit
        {
            get { return this.DisplayFieldImp.YearDigit; }
            // The value is forwarded without a range check in this wrapper.
            set { this.DisplayFieldImp.YearDigit = value; }
        }

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateYearDisplayField.ShowLeadingZero")]
        [DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateYearDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds another type, and both
            // properties would then throw NullReferenceException.
            get { return base.DisplayFieldImp as Views.DateYearDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
