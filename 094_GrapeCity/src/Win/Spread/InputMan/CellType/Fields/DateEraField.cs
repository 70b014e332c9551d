/*
 * Editable era field built on Views.DateEraField that also implements IDropDown. Constructors
 * place the implementation in the inherited FieldImp slot, and Pattern and the three drop-down
 * properties forward to it. Text and Value are re-declared to keep them out of the property grid
 * and designer output. The Text setter accepts writes only while the implementation is hosted in a
 * FieldsEditorControl, rejects null, and rewraps the implementation's argument errors. Value is
 * reduced to a getter. Apart from the drop-down members, the code has the same shape as
 * DateAmPmField.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>年号を表示する入力フィールドを表します。</summary>
    /// <remarks>
    /// <para>
    /// <para>年号に関する単初期化列を表す入力フィールドです。
    /// </para>
    /// </para>
    /// </remarks>
    public class DateEraField : DateInputField, IDropDown
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateEraField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateEraField()
            : base()
        {
            this.FieldImp= new Views.DateEraField();
        }

        /// <summary>
        /// <see cref="DateEraField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">入力日付フィールドの年号の取得方法を設定する、
        /// <see cref="EraPattern"/>の値。</param>
        public DateEraField(EraPattern pattern)
        {
            // The parameterless DateInputField constructor still runs implicitly before this
            // assignment.
            this.FieldImp = new Views.DateEraField(pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 入力日付フィールドの年号の取得方法を取得または設定します。
        /// </summary>
        /// <returns>入力日付フィールドの年号の取得方法を設定する、
        /// <see cref="EraPattern"/>の値。</returns>
        [SRDescription("DateEraField.Pattern")]
        [DefaultValue(EraPattern.EraName)]
        public EraPattern Pattern
        {
            get { return this.FieldImp.Pattern; }
            // No validation here; any EraPattern value goes to the implementation.
            set { this.FieldImp.Pattern = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateEraField FieldImp
        {
            // The as-cast returns null if the slot holds another type, and every forwarding member
            // would then throw NullReferenceException.
            get { return base.FieldImp as Views.DateEraField; }
            set { base.FieldImp = value; }
        }
        #endregion

        #region メソッド（隠蔽用）
        // コードエディタで見やすくする為に
        // 不要関数を隠蔽するために定義しています。

        /// <summary>
        /// 選択されているフィールド内の文字列を取得または設定します。
        /// </summary>
        /// <returns>
        /// 選択されているフィールド内の文字列(フィールド全体を文字列で表したもの)。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// 変更しようとしたフィールドは編集可能な状態ではないです。
        /// </exception>
        /// <exception cref="System.ArgumentNullException">文字列にnullが指定されています。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para>指定した文字列が正しい文字列で無い場合</para>
        /// <para>選択されたフィールドで設定できる文字列が存在しない場合</para>
        /// </exception>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new String Text
        {
            // The getter returns the inherited Text unchanged.
            get { return base.Text; }
            set
            {
                // This check runs before the null check, so writing null outside a
                // FieldsEditorControl yields InvalidOperationException, not ArgumentNullException.
                if (!(this.FieldImp.Container is FieldsEditorControl))
                {
                    throw new InvalidOperationException(
                        SR.GetString("Field_CannotSetText"));
                }

                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    try
                    {
                        // An ArgumentException, or any subclass of it, thrown by the
                        // implementation is replaced with a new ArgumentException carrying the
                        // localized InvalidArgument message, "Text", the rejected string and
                        // ParamName "value". The original exception is not kept as InnerException.
                        this.FieldImp.Text = value;
                    }
                    catch (ArgumentException)
                    {
                        throw new ArgumentException(
                            SR.GetString("InvalidArgument", "Text", value.ToString()),
                            "value");
                    }
                }
            }
        }

        /// <summary>
        /// 選択されているフィールドの数値を取得または設定します。
        /// </summary>
        /// <returns>
        /// 選択されているフィールドの数値。何も入力されていない場合はNULL(NETのNullable対応)。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">フィールドが編集中ではない場合。</exception>
        /// <exception cref="System.ArgumentNullException">nullが指定されている場合。</exception>
        /// <exception cref="System.ArgumentException">
        /// <para>数値が文字列に変換できない場合。</para>
        /// <para>数値の入力可能範囲外の値の場合。</para>
        /// </exception>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Nullable<int> Value
        {
            // Only a getter is declared, so through a DateEraField reference Value cannot be
            // assigned. The hidden DateInputField setter is still reachable through a base-typed
            // reference.
            get { return base.Value; }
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
            // The wrapper holds no copy of the drop-down flags; each read goes to the
            // implementation, so a change made there is visible here immediately.
            get { return this.FieldImp.AutoDropDown; }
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
            // Browsable(false) keeps DroppedDown off the property grid. With no
            // DesignerSerializationVisibility attribute, the designer still compares it with
            // DefaultValue(false) when deciding whether to write it.
            get { return this.FieldImp.DroppedDown; }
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
            // DefaultValue(false) means the designer writes DropDownEnabled only when it is true.
            set { this.FieldImp.DropDownEnabled = value; }
        }
        #endregion
    }
}
