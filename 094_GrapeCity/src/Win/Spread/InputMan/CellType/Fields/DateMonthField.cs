/*
 * Editable month field that also implements IDropDown, wrapping Views.DateMonthField. Constructors
 * create the implementation with or without a MonthPattern and store it in the inherited FieldImp
 * slot. Pattern and the three drop-down flags read and write that object. Value, PromptChar and
 * spinning are inherited from DateInputField, which forwards to the same object.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>月を入力する入力フィールドを表します。</summary>
    /// <remarks>
    /// <para>月に関する情報を表す入力フィールドです。
    /// </para>
    /// </remarks>
    public class DateMonthField : DateInputField, IDropDown
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateMonthField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateMonthField()
            : base()
        {
            this.FieldImp = new Views.DateMonthField();
        }

        /// <summary>
        /// <see cref="DateMonthField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">月の取得方法を設定する、<see cref="MonthPattern"/>の値。</param>
        public DateMonthField(MonthPattern pattern)
        {
            // The parameterless DateInputField constructor runs implicitly before this assignment.
            this.FieldImp = new Views.DateMonthField(pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 月の取得方法を取得または設定します。
        /// </summary>
        /// <returns><see cref="MonthPattern"/>の値。</returns>
        [SRDescription("DateMonthField.Pattern")]
        [DefaultValue(MonthPattern.Number)]
        public MonthPattern Pattern
        {
            get { return this.FieldImp.Pattern; }
            // No range check; the value is forwarded as-is, and the designer writes it only when
            // it differs from MonthPattern.Number.
            set { this.FieldImp.Pattern = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateMonthField FieldImp
        {
            // The as-cast returns null if the slot holds another type; both constructors store a
            // Views.DateMonthField.
            get { return base.FieldImp as Views.DateMonthField; }
            set { base.FieldImp = value; }
        }
        #endregion

        #region IDropDown メンバー
        /// <summary>
        /// ドロップダウンボタンを自動的に表示するかどうかを示す値を取得または設定します。
        /// </summary>
        /// <returns>
        /// ドロップダウンボタンを自動的に表示する場合は true。それ以外は false。
        /// </returns>
        [SRDescription("IDropDown.AutoDropDown")]
        [DefaultValue(false)]
        public bool AutoDropDown
        {
            get { return this.FieldImp.AutoDropDown; }
            // The drop-down flags are held only by the implementation; this wrapper reads and
            // writes them there each time.
            set { this.FieldImp.AutoDropDown = value; }
        }

        /// <summary>
        /// ドロップダウンボタンが押された状態かどうかを示す値を取得または設定します。
        /// </summary>
        /// <returns>
        /// ドロップダウンボタンが押された状態の場合は true。それ以外は false。
        /// </returns>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool DroppedDown
        {
            get { return this.FieldImp.DroppedDown; }
            // Browsable(false) hides DroppedDown from the property grid. With no
            // DesignerSerializationVisibility attribute, the designer still compares it with
            // DefaultValue(false) when deciding whether to write it.
            set { this.FieldImp.DroppedDown = value; }
        }

        /// <summary>
        /// セルのドロップダウンボタンを表示するかどうかを示す値を取得または設定します。
        /// </summary>
        /// <returns>
        /// ドロップダウンボタンが表示する場合は true。それ以外は false。
        /// </returns>
        /// <remarks>
        /// <para>
        /// ユーザーが入力セルのボタンを押したかどうかをアプリケーションが判断するのに使用されます。
        /// </para>
        /// </remarks>
        [SRDescription("IDropDown.DropDownEnabled")]
        [DefaultValue(false)]
        public bool DropDownEnabled
        {
            get { return this.FieldImp.DropDownEnabled; }
            set { this.FieldImp.DropDownEnabled = value; }
        }
        #endregion
    }
}
