/*
 * Display-only literal text placed among the date parts, wrapping Views.DateLiteralDisplayField.
 * The constructors create it with or without initial text, and the Text property maps onto its
 * LiteralText.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>日付中の文字列を表示する為のフィールドを表します。</summary>
    /// <remarks>
    /// <para>編集不可でリテラル文字列を表示する表示専用のフィールドです。</para>
    /// </remarks>
    public class DateLiteralDisplayField : DateDisplayField
    {
        #region コンストラクタ[DateLiteralDisplayField]
        /// <summary>
        /// <see cref="DateLiteralDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateLiteralDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateLiteralDisplayField();
        }

        /// <summary>
        /// 指定した表示内容のリテラルで、
        /// <see cref="DateLiteralDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="literalText">表示する文字列。</param>
        public DateLiteralDisplayField(string literalText)
        {
            // The text goes to the implementation unchanged. The designer treats a single space as
            // the default of Text, so any other text passed here is written to designer code.
            this.DisplayFieldImp = new Views.DateLiteralDisplayField(literalText);
        }
        #endregion

        #region プロパティ

        /// <summary>文字列を取得または設定します。</summary>
        /// <returns>表示されている文字列を <see cref="System.String"/> で表したもの。</returns>
        /// <exception cref="System.ArgumentNullException">設定する文字列が null です。</exception>
        /// <remarks>
        /// <para>リテラル文字列を設定します。</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(" ")]
        [System.ComponentModel.Browsable(true)]
        public string Text
        {
            get { return this.DisplayFieldImp.LiteralText; }
            // There is no null check here; the documented ArgumentNullException can only come from
            // the implementation's LiteralText setter.
            set { this.DisplayFieldImp.LiteralText = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateLiteralDisplayField DisplayFieldImp
        {
            // The as-cast returns null if the inherited slot holds another type; both constructors
            // store a Views.DateLiteralDisplayField.
            get { return base.DisplayFieldImp as Views.DateLiteralDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
