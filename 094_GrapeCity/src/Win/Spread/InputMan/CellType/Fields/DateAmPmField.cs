/*
 * Public, editable AM/PM field that wraps Views.DateAmPmField. The constructors create the
 * implementation and place it in the inherited FieldImp slot, and the public properties read and
 * write through it. Text and Value are re-declared to hide them from the property grid and from
 * generated designer code. The Text setter works only while the implementation sits inside a
 * FieldsEditorControl and rewraps the implementation's argument errors in its own
 * ArgumentException. Value is narrowed to read-only. Spin members and PromptChar come unchanged
 * from DateInputField, which forwards to the same object.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>AM/PM情報のみを取得/表示するフィールドです。表示専用フィールドではありません。</summary>
    /// <remarks>
    /// <para>AM/PM情報に関する入力専用のフィールドです。</para>
    /// </remarks>
    public class DateAmPmField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateAmPmField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateAmPmField()
            : base()
        {
            this.FieldImp = new Views.DateAmPmField();
        }

        /// <summary>指定した値で<see cref="DateAmPmField"/>クラスの新しいインスタンスを初期化します。</summary>
        /// <param name="pattern">
        /// AM/PM情報の取得を制御する<see cref="AmPmPattern"/>の値。
        /// </param>
        public DateAmPmField(AmPmPattern pattern)
        {
            // As in the display variant, the parameterless DateInputField constructor runs
            // implicitly before this assignment.
            this.FieldImp = new Views.DateAmPmField(pattern);
        }

        /// <summary>指定した値で<see cref="DateAmPmField"/>クラスの新しいインスタンスを初期化します。</summary>
        /// <param name="pattern">
        /// AM/PM情報の取得を制御する<see cref="AmPmPattern"/>の値。
        /// </param>
        /// <param name="amDesignator">AM情報を表示する文字情報。</param>
        /// <param name="pmDesignator">PM情報を表示する文字情報。</param>
        public DateAmPmField(AmPmPattern pattern, String amDesignator, String pmDesignator)
        {
            // The pattern and both strings are handed to the implementation's constructor without
            // any check in this wrapper.
            this.FieldImp = new Views.DateAmPmField(pattern, amDesignator, pmDesignator);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// AM/PMの取得方法を取得または設定します。
        /// </summary>
        /// <returns><see cref="AmPmPattern"/>の値。</returns>
        [SRDescription("DateAmPmField.Pattern")]
        [DefaultValue(AmPmPattern.AmPmDesignator)]
        public AmPmPattern Pattern
        {
            get { return this.FieldImp.Pattern; }
            // No range check here; an AmPmPattern value outside the named members is forwarded
            // just like a valid one.
            set { this.FieldImp.Pattern = value; }
        }

        /// <summary>
        /// AM情報を表示する文字情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// AM情報を表示する文字情報を表す<see cref="System.String"/>。
        /// </returns>
        /// <exception cref="System.ArgumentNullException">短縮情報にnullが設定されています。</exception>
        [SRDescription("DateAmPmField.AMDesignator")]
        public String AMDesignator
        {
            get { return this.FieldImp.AMDesignator; }
            // The documented ArgumentNullException is not raised by this wrapper; the value
            // reaches the implementation unchanged, and any exception comes from there.
            set { this.FieldImp.AMDesignator = value; }
        }

        /// <summary>
        /// PM情報を表示する文字情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// PM情報を表示する文字情報を表す<see cref="System.String"/>。
        /// </returns>
        /// <exception cref="System.ArgumentNullException">短縮情報にnullが設定されています。</exception>
        [SRDescription("DateAmPmField.PMDesignator")]
        public String PMDesignator
        {
            get { return this.FieldImp.PMDesignator; }
            set { this.FieldImp.PMDesignator = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateAmPmField FieldImp
        {
            // The as-cast returns null if the inherited slot holds another type; each constructor
            // here stores a Views.DateAmPmField, so the forwarding members rely on that.
            get { return base.FieldImp as Views.DateAmPmField; }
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
            // The getter adds nothing to the inherited Text; only the setter is given its own
            // checks here.
            get { return base.Text; }
            set
            {
                // This check runs first. A null value set outside a FieldsEditorControl therefore
                // reports InvalidOperationException rather than ArgumentNullException. The test
                // looks at the implementation's Container, not at this wrapper.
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
                        // Any ArgumentException from the implementation, including subclasses such
                        // as ArgumentNullException or ArgumentOutOfRangeException, is caught and
                        // replaced. The replacement is a new ArgumentException with the localized
                        // InvalidArgument message naming Text and the rejected string, with
                        // ParamName "value". The original exception is not attached as
                        // InnerException.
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
            // Declaring only a getter with new hides the settable DateInputField.Value, so code
            // typed as DateAmPmField cannot assign Value. Code that holds the same object as
            // DateInputField still reaches the base setter and its checks.
            get { return base.Value; }
        }
        #endregion

        #region メソッド（内部）
        /// <summary>
        /// AMDesignator and PMDesignator have no DefaultValue attribute, so the designer relies on
        /// these name-matched methods, delegated to the implementation, to decide what to write and
        /// how to reset.
        /// </summary>
        internal bool ShouldSerializeAMDesignator()
        {
            return this.FieldImp.ShouldSerializeAMDesignator();
        }

        /// <summary>
        /// The restored value is chosen by the implementation; this wrapper only forwards the call.
        /// </summary>
        internal void ResetAMDesignator()
        {
            this.FieldImp.ResetAMDesignator();
        }

        /// <summary>
        /// Mirrors the AMDesignator pair for PMDesignator.
        /// </summary>
        internal bool ShouldSerializePMDesignator()
        {
            return this.FieldImp.ShouldSerializePMDesignator();
        }

        internal void ResetPMDesignator()
        {
            this.FieldImp.ResetPMDesignator();
        }
        #endregion
    }
}
