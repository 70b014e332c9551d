/*
 * Display-only 12-hour field over Views.DateShortHourDisplayField. The constructors forward the
 * leading-zero flag and, optionally, an Hour12Mode to the implementation. Hour12Mode and
 * ShowLeadingZero read and write the settings held there.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 時情報を表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateShortHourDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateShortHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateShortHourDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateShortHourDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateShortHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateShortHourDisplayField(bool showLeadingZero)
        {
            // Only the flag is passed; the 12-hour mode is whatever the implementation's
            // one-argument constructor uses.
            this.DisplayFieldImp = new Views.DateShortHourDisplayField(showLeadingZero);
        }

        /// <summary>
        /// 指定した値で<see cref="DateShortHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse。</param>
        /// <param name="hour12Mode">12時間表示で0時を12時と表示する場合はHour0As12。
        /// 0時と表示する場合はHour0Asm0。</param>
        public DateShortHourDisplayField(bool showLeadingZero, Hour12Mode hour12Mode)
        {
            // The designer defaults are false and Hour12Mode.Hour0As12. For example, (false,
            // Hour12Mode.Hour0As12) leaves both properties at their declared defaults, so neither
            // is written.
            this.DisplayFieldImp = new Views.DateShortHourDisplayField(showLeadingZero, hour12Mode);
        }
        #endregion

        #region プロパティ

        /// <summary>12時間表示時の0時の表示方法を取得または設定します。</summary>
        /// <returns>12時間表示で0時を12時と表示する場合はHour0As12。
        /// 0時と表示する場合はHour0Asm0。</returns>
        [SRDescription("DateShortHourDisplayField.Hour12Mode")]
        [DefaultValue(Hour12Mode.Hour0As12)]
        public Hour12Mode Hour12Mode
        {
            get { return this.DisplayFieldImp.Hour12Mode; }
            // The property has the same name as its enum type, which C# allows; the value is
            // forwarded without a range check.
            set { this.DisplayFieldImp.Hour12Mode = value; }
        }

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateShortHourDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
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
        internal new Views.DateShortHourDisplayField DisplayFieldImp
        {
            // The as-cast returns null if another type was stored in the inherited slot; all three
            // constructors store a Views.DateShortHourDisplayField.
            get { return base.DisplayFieldImp as Views.DateShortHourDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
