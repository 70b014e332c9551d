/*
 * Display-only field that shows a date and time through a format pattern string held by
 * Views.DateSystemFormatDisplayField. The constructors pass either no pattern or a caller-supplied
 * one, and Pattern reads and writes it.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// システム標準の日時書式を表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateSystemFormatDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateSystemFormatDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateSystemFormatDisplayField() : base()
        {
            this.DisplayFieldImp = new Views.DateSystemFormatDisplayField();
        } 

        /// <summary>
        /// ユーザー書式を指定して、<see cref="DateSystemFormatDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">ユーザーが指定したシステム形式の日付書式。</param>
        public DateSystemFormatDisplayField(String pattern)
        {
            // The pattern is passed through untouched; this wrapper does not check that it is a
            // valid format.
            this.DisplayFieldImp = new Views.DateSystemFormatDisplayField(pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>日付書式を取得または設定します。</summary>
        /// <returns>日付書式。</returns>
        [SRDescription("DateSystemFormatDisplayField.Pattern")]
        [DefaultValue("G")]
        [TypeConverter(typeof(DateSystemFormatDisplayFieldTypeConverter))]
        public String Pattern
        {
            // In the property grid the string is converted and edited through
            // DateSystemFormatDisplayFieldTypeConverter. A value of "G" counts as the default and
            // is not written to designer code.
            get { return this.DisplayFieldImp.Pattern; }
            set { this.DisplayFieldImp.Pattern = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateSystemFormatDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds another type; both constructors
            // store a Views.DateSystemFormatDisplayField.
            get { return base.DisplayFieldImp as Views.DateSystemFormatDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
