/*
 * Display-only hour field over Views.DateHourDisplayField. Constructors forward the leading-zero
 * and midnight flags to the implementation, and the two properties read and write those same
 * settings there.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 時情報を表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateHourDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateHourDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateHourDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateHourDisplayField(bool showLeadingZero)
        {
            // Only the leading-zero flag is set here; MidnightAs24 stays at whatever the
            // implementation's one-argument constructor gives it.
            this.DisplayFieldImp = new Views.DateHourDisplayField(showLeadingZero);
        }

        /// <summary>
        /// 指定した値で<see cref="DateHourDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse。</param>
        /// <param name="midnightAs24">0時を24時と表示する場合はtrue。0時と表示する場合はfalse。</param>
        public DateHourDisplayField(bool showLeadingZero, bool midnightAs24)
        {
            // Both flags are bool and positional, showLeadingZero first and midnightAs24 second,
            // so swapping them still compiles.
            this.DisplayFieldImp = new Views.DateHourDisplayField(showLeadingZero, midnightAs24);
        }
        #endregion

        #region プロパティ

        /// <summary>0時を24時表示にするかどうかの情報を取得または設定します。</summary>
        /// <returns>0時を24時と表示する場合はtrue。0時と表示する場合はfalse。</returns>
        [SRDescription("DateHourDisplayField.MidnightAs24")]
        [System.ComponentModel.DefaultValue(false)]
        public bool MidnightAs24
        {
            get { return this.DisplayFieldImp.MidnightAs24; }
            // MidnightAs24 and ShowLeadingZero both declare DefaultValue(false). For example, an
            // instance built with (true, true) has both properties non-default, so the designer
            // writes both.
            set { this.DisplayFieldImp.MidnightAs24 = value; }
        }

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateHourDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            // The setting lives only in the implementation; this wrapper keeps no copy.
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateHourDisplayField DisplayFieldImp
        {
            // The as-cast returns null if the inherited slot holds another type, and the
            // forwarding properties would then throw NullReferenceException.
            get { return base.DisplayFieldImp as Views.DateHourDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
