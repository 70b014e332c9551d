/*
 * Non-editable literal text placed among editable date parts, held by a Views.DateLiteralField in
 * the inherited FieldImp slot. It derives from DateField rather than DateInputField, so it has no
 * Value, PromptChar or spin members.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>日付中の文字列を表示する為のフィールドを表します。</summary>
    /// <remarks>
    /// <para>編集不可でリテラル文字列を表示するフィールドです。</para>
    /// </remarks>
    public class DateLiteralField : DateField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateLiteralField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateLiteralField()
            : base()
        {
            this.FieldImp = new Views.DateLiteralField();
        }

        /// <summary>
        /// 指定したリテラル文字列で<see cref="DateLiteralField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="literalText">表示する文字列。</param>
        public DateLiteralField(string literalText)
        {
            // As in the display variant, the string is stored by the implementation with no check
            // in this wrapper.
            this.FieldImp = new Views.DateLiteralField(literalText);
        }
        #endregion

        #region プロパティ

        /// <summary>文字列を取得または設定します。</summary>
        /// <returns>表示されている文字列を <see cref="System.String"/> で表したもの。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 文字列に null が指定されている場合。
        /// </exception>
        /// <remarks>
        /// <para>編集不可の表示文字列を設定します。
        /// </para>
        /// </remarks>
        [Browsable(true)]
        [DefaultValue(" ")]
        public string Text
        {
            // With Browsable(true) and DefaultValue(" "), Text appears in the property grid and is
            // left out of designer code only when it is exactly one space.
            get { return this.FieldImp.LiteralText; }
            set { this.FieldImp.LiteralText = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateLiteralField FieldImp
        {
            // The as-cast returns null if another type was stored in the slot; both constructors
            // store a Views.DateLiteralField.
            get { return base.FieldImp as Views.DateLiteralField; }
            set { base.FieldImp = value; }
        }
        #endregion
    }
}
