/*
 * Display-only weekday field over Views.DateWeekdayDisplayField. The constructors create it with
 * or without a WeekdayPattern, and Pattern reads and writes the setting stored there.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// <para>曜日情報を取得/表示する表示専用の入力フィールドです。表示専用で入力はできません。</para>
    /// </summary>
    public class DateWeekdayDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateWeekdayDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateWeekdayDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateWeekdayDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateWeekdayDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">曜日の取得方法を設定する、<see cref="WeekdayPattern"/>の値。</param>
        public DateWeekdayDisplayField(WeekdayPattern pattern)
        {
            // Pattern's designer default is WeekdayName, so any other value given here is written
            // out by the designer.
            this.DisplayFieldImp = new Views.DateWeekdayDisplayField(pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>曜日の取得方法を取得または設定します。</summary>
        /// <returns><see cref="WeekdayPattern"/>の値。</returns>
        [SRDescription("DateWeekdayDisplayField.Pattern")]
        [DefaultValue(WeekdayPattern.WeekdayName)]
        public WeekdayPattern Pattern
        {
            get { return this.DisplayFieldImp.Pattern; }
            // The value is forwarded with no range check in this wrapper.
            set { this.DisplayFieldImp.Pattern = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateWeekdayDisplayField DisplayFieldImp
        {
            // The as-cast returns null if another type was stored in the inherited slot; both
            // constructors store a Views.DateWeekdayDisplayField.
            get { return base.DisplayFieldImp as Views.DateWeekdayDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
