/*
 * Display-only field for the year within an era, wrapping Views.DateEraYearDisplayField. The three
 * constructors pass zero, one or two flags to the implementation's matching constructor. The two
 * boolean properties read and write the implementation without keeping their own copies.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>年号を利用した和暦の年を示す入力表示フィールドを表します。</summary>
    public class DateEraYearDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateEraYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateEraYearDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateEraYearDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateEraYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">先行ゼロを表示する場合はtrue。それ以外はfalse</param>
        public DateEraYearDisplayField(bool showLeadingZero)
        {
            // Only the leading-zero flag is passed here; the traditional-first-year setting is
            // whatever the implementation's one-argument constructor uses.
            this.DisplayFieldImp = new Views.DateEraYearDisplayField(showLeadingZero);
        }

        /// <summary>
        /// 指定した値で<see cref="DateEraYearDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">先行ゼロを表示する場合はtrue。それ以外はfalse</param>
        /// <param name="showTraditionalFirstYear">「元」の文字で元年を表示する場合はtrue。それ以外はfalse</param>
        public DateEraYearDisplayField(bool showLeadingZero, bool showTraditionalFirstYear)
        {
            // The arguments are positional: leading-zero first, traditional-first-year second.
            // Both are bool, so swapping them still compiles.
            this.DisplayFieldImp = new Views.DateEraYearDisplayField(showLeadingZero, showTraditionalFirstYear);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 「元」の文字で元年を表示するかどうかを取得または設定します。
        /// </summary>
        /// <returns>
        /// 「元」の文字で元年を表示する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateEraYearDisplayField.ShowTraditionalFirstYear")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowTraditionalFirstYear
        {
            get { return this.DisplayFieldImp.ShowTraditionalFirstYear; }
            // Both boolean properties declare DefaultValue(false), so the designer writes each one
            // only when it is true.
            set { this.DisplayFieldImp.ShowTraditionalFirstYear = value; }
        }

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateEraYearDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            // The value is forwarded as-is to the implementation.
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateEraYearDisplayField DisplayFieldImp
        {
            // The as-cast yields null if another type was stored in the inherited slot; all three
            // constructors store a Views.DateEraYearDisplayField.
            get { return base.DisplayFieldImp as Views.DateEraYearDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
