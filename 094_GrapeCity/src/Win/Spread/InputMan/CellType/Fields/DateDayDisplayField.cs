/*
 * Display-only day field. The constructors build a Views.DateDayDisplayField, optionally passing
 * the leading-zero choice, and ShowLeadingZero reads and writes the setting held by that object.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 日情報を取得/表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateDayDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateDayDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateDayDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateDayDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateDayDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateDayDisplayField(bool showLeadingZero)
        {
            // The flag goes to the implementation's constructor rather than through the property.
            // Because ShowLeadingZero declares DefaultValue(false), an instance created with true
            // is seen by the designer as non-default, and the property is written out.
            this.DisplayFieldImp = new Views.DateDayDisplayField(showLeadingZero);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateDayDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            // The wrapper stores nothing; every read returns the implementation's current setting.
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateDayDisplayField DisplayFieldImp
        {
            // This gives a narrower-typed view of the inherited slot; the as-cast returns null if
            // an object of another type was stored there.
            get { return base.DisplayFieldImp as Views.DateDayDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
