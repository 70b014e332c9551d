/*
 * Abstract base for editable date-part fields. It adds PromptChar, a nullable Value and the
 * ISpinable members to DateField, all forwarded to the Views.DateInputField object held in the
 * inherited FieldImp slot. Subclasses create that object in their constructors, and these members
 * depend on it being there. Value writes are allowed only while the implementation's Container is
 * a FieldsEditorControl, and negative numbers are refused before the implementation sees them.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>日付に関する入力フィールドのベースクラスです。</summary>
    public abstract class DateInputField : DateField, ISpinable
    {
        #region プロパティ

        /// <summary>
        /// 未入力文字として表示する<see cref="System.Char"/>を取得または設定します。
        /// </summary>
        /// <returns>未入力文字として表示する<see cref="System.Char"/>を表します。</returns>
        [SRDescription("DateInputField.PromptChar")]
        public char PromptChar
        {
            get { return this.FieldImp.PromptChar; }  
            // PromptChar has no DefaultValue attribute; the name-matched ShouldSerializePromptChar
            // and ResetPromptChar handle its designer behaviour.
            set { this.FieldImp.PromptChar = value; }
        }

        /// <summary>
        /// 選択されている日付フィールドの数値を取得または設定します。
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
        public Nullable<int> Value
        {
            get { return this.FieldImp.Value; }

            set
            {
                // This check comes before the range test, so any write outside a
                // FieldsEditorControl fails with InvalidOperationException, even for null or
                // negative values. It reuses the message resource used by the Text setters.
                if (!(this.FieldImp.Container is FieldsEditorControl))
                {
                    throw new InvalidOperationException(SR.GetString("Field_CannotSetText"));
                }

                // The comparison is lifted. For null, value < 0 is false, so null skips this
                // branch and goes on to the implementation. For example, -1 throws here, while 0
                // and 31 are passed on, and any upper limit is applied there.
                if((value < 0) && (value != null))
                {
                    throw new ArgumentException(
                        SR.GetString("InvalidArgument", "Value", value.ToString()),
                        "value");
                }
                else
                {
                    try
                    {
                        // An ArgumentException from the implementation, or any subclass of it, is
                        // replaced by a new one with the localized InvalidArgument message naming
                        // Value and the rejected number, with ParamName "value". The original
                        // exception is not attached.
                        this.FieldImp.Value = value;
                    }
                    catch (ArgumentException)
                    {
                        throw new ArgumentException(
                            SR.GetString("InvalidArgument", "Value", value.ToString()),
                            "value");
                    }
                }
            }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateInputField FieldImp
        {
            // The as-cast returns null if the slot holds a type not derived from
            // Views.DateInputField, and every member of this class would then throw
            // NullReferenceException.
            get { return base.FieldImp as Views.DateInputField; }
            set { base.FieldImp = value; }
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// <see cref="DateInputField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected DateInputField()
            : base()
        {
        }
        #endregion

        #region メソッド（内部）
        /// <summary>
        /// Delegated to the implementation, which holds the value being compared.
        /// </summary>
        internal bool ShouldSerializePromptChar()
        {
            return this.FieldImp.ShouldSerializePromptChar();
        }

        internal void ResetPromptChar()
        {
            this.FieldImp.ResetPromptChar();
        }
        #endregion

        #region ISpinable メンバー

        /// <summary>
        /// 値が UP、DOWN キーで増減する幅を示す整数を取得または設定します。
        /// </summary>
        /// <returns>値が UP、DOWN キーで増減する幅を示す整数。</returns>
        /// <remarks>この値は、UP、DOWN キーを押すなどのユーザー操作では使用されます。</remarks>
        [SRDescription("ISpinable.SpinIncrement")]
        public int SpinIncrement
        {
            // SpinIncrement has no DefaultValue attribute. ShouldSerializeSpinIncrement and
            // ResetSpinIncrement below decide its designer behaviour, and they are virtual so
            // subclasses may replace them.
            get { return this.FieldImp.SpinIncrement; }
            set { this.FieldImp.SpinIncrement = value; }
        }

        /// <summary>1ステップ分値を下げます。</summary>
        /// <remarks>
        /// このメソッドはスクリプトで使用されることを意図しています。
        /// </remarks>
        public void SpinDown()
        {
            // Each SpinUp and SpinDown overload calls straight into the implementation; step size,
            // bounds and any wrapping are not handled in this wrapper.
            this.FieldImp.SpinDown();
        }

        /// <summary>
        /// 指定された増分値だけ値を下げます。
        /// </summary>
        /// <param name="increment">値を下げる増分値。</param>
        /// <remarks>
        /// このメソッドはスクリプトで使用されることを意図しています。
        /// </remarks>
        public void SpinDown(int increment)
        {
            this.FieldImp.SpinDown(increment);
        }

        /// <summary>1ステップ分値を上げます。</summary>
        /// <remarks>
        /// このメソッドはスクリプトで使用されることを意図しています。
        /// </remarks>
        public void SpinUp()
        {
            this.FieldImp.SpinUp();
        }

        /// <summary>
        /// 指定された増分値だけ値を上げます。
        /// </summary>
        /// <param name="increment">値を上げる増分値。</param>
        /// <remarks>
        /// このメソッドはスクリプトで使用されることを意図しています。
        /// </remarks>
        public void SpinUp(int increment)
        {
            this.FieldImp.SpinUp(increment);
        }

        /// <summary>
        /// Explicit interface implementation: calling Spin through an ISpinable reference always
        /// throws NotSupportedException. Callers must use SpinUp or SpinDown on the class instead.
        /// </summary>
        void ISpinable.Spin(int increment, bool wrap)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region プロパティ（内部）
        /// <summary>
        /// Virtual so that a derived field can change how SpinIncrement is compared with its
        /// default; here the implementation decides.
        /// </summary>
        internal virtual bool ShouldSerializeSpinIncrement()
        {
            return this.FieldImp.ShouldSerializeSpinIncrement();
        }

        internal virtual void ResetSpinIncrement()
        {
            this.FieldImp.ResetSpinIncrement();
        }
        #endregion
    }
}
