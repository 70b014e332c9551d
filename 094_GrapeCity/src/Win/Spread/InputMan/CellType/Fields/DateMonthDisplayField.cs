/*
 * Display-only month field over Views.DateMonthDisplayField. The three constructors pass nothing,
 * the leading-zero flag, or the flag plus a MonthPattern to the implementation. Pattern and
 * ShowLeadingZero forward to the settings stored there.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 月情報を取得/表示する表示専用の入力フィールドです。表示のみで入力はできません。
    /// </summary>
    public class DateMonthDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateMonthDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateMonthDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateMonthDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateMonthDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateMonthDisplayField(bool showLeadingZero)
        {
            // Only the flag is passed; the month pattern is whatever the implementation's
            // one-argument constructor uses.
            this.DisplayFieldImp = new Views.DateMonthDisplayField(showLeadingZero);
        }

        /// <summary>
        /// 指定した値で<see cref="DateMonthDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        /// <param name="pattern">月の取得方法を設定する、
        /// <see cref="MonthPattern"/>の値。</param>
        public DateMonthDisplayField(bool showLeadingZero, MonthPattern pattern)
        {
            // The designer defaults are MonthPattern.Number and false. For example, (false,
            // MonthPattern.Number) adds nothing to designer code, while any other combination
            // causes the changed property to be written.
            this.DisplayFieldImp = new Views.DateMonthDisplayField(showLeadingZero, pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>月の取得方法を取得または設定します。</summary>
        /// <returns><see cref="MonthPattern"/>の値。</returns>
        [SRDescription("DateMonthDisplayField.Pattern")]
        [DefaultValue(MonthPattern.Number)]
        public MonthPattern Pattern
        {
            get { return this.DisplayFieldImp.Pattern; }
            // Any MonthPattern value, including an undefined numeric one, is passed on with no
            // check in this wrapper.
            set { this.DisplayFieldImp.Pattern = value; }
        }

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateMonthDisplayField.ShowLeadingZero")]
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
        internal new Views.DateMonthDisplayField DisplayFieldImp
        {
            // The as-cast returns null if the inherited slot holds another type, and both
            // properties would then throw NullReferenceException.
            get { return base.DisplayFieldImp as Views.DateMonthDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
