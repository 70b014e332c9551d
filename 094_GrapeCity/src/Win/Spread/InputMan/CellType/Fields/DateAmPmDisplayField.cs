/*
 * Public, display-only wrapper over Views.DateAmPmDisplayField. Each constructor creates the
 * implementation object and stores it in the inherited DisplayFieldImp slot, and every property or
 * method afterwards forwards to that object without keeping its own copy. The hiding
 * DisplayFieldImp property re-exposes that slot with the narrower type, so the forwarding code can
 * reach Pattern and the designator strings without casts. AMDesignator and PMDesignator carry no
 * DefaultValue attribute, so the internal ShouldSerialize/Reset pairs decide for the designer
 * whether each string is written to designer code.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// AM/PM情報のみを取得/表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateAmPmDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateAmPmDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateAmPmDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateAmPmDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateAmPmDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">AM/PM情報の取得を制御する<see cref="AmPmPattern"/>の値。</param>
        public DateAmPmDisplayField(AmPmPattern pattern)
        {
            // No base-constructor call is written here, but C# still runs the parameterless
            // DateInputDisplayField constructor before this assignment.
            this.DisplayFieldImp = new Views.DateAmPmDisplayField(pattern);
        }

        /// <summary>
        /// 指定した値で<see cref="DateAmPmDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">AM/PM情報の取得を制御する<see cref="AmPmPattern"/>の値。</param>
        /// <param name="amDesignator">AM情報を表示する文字情報。</param>
        /// <param name="pmDesignator">PM情報を表示する文字情報。</param>
        public DateAmPmDisplayField(AmPmPattern pattern, String amDesignator, String pmDesignator)
        {
            // This wrapper does not validate the two designator strings; they go straight to the
            // implementation's constructor.
            this.DisplayFieldImp = new Views.DateAmPmDisplayField(pattern, amDesignator, pmDesignator);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// AM/PMの取得方法を取得または設定します。
        /// </summary>
        /// <returns><see cref="AmPmPattern"/>の値。</returns>
        [SRDescription("DateAmPmDisplayField.Pattern")]
        [DefaultValue(AmPmPattern.AmPmDesignator)]
        public AmPmPattern Pattern
        {
            get { return this.DisplayFieldImp.Pattern; }
            // Any AmPmPattern value is passed on as-is, including a numeric value outside the
            // named members, since this setter does no range check.
            set { this.DisplayFieldImp.Pattern = value; }
        }

        /// <summary>
        /// AM情報を表示する文字情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// AM情報を表示する文字情報を表す<see cref="System.String"/>。
        /// </returns>
        /// <exception cref="System.ArgumentNullException">短縮情報にnullが設定されています。</exception>
        [SRDescription("DateAmPmDisplayField.AMDesignator")]
        public String AMDesignator
        {
            get { return this.DisplayFieldImp.AMDesignator; }
            // The setter does no null check itself, so the documented ArgumentNullException can
            // only come from the implementation's setter.
            set { this.DisplayFieldImp.AMDesignator = value; }
        }

        /// <summary>
        /// PM情報を表示する文字情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// PM情報を表示する文字情報を表す<see cref="System.String"/>。
        /// </returns>
        /// <exception cref="System.ArgumentNullException">短縮情報にnullが設定されています。</exception>
        [SRDescription("DateAmPmDisplayField.PMDesignator")]
        public String PMDesignator
        {
            get { return this.DisplayFieldImp.PMDesignator; }
            set { this.DisplayFieldImp.PMDesignator = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateAmPmDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds an object of another type, after
            // which every forwarding member here would throw NullReferenceException. All three
            // constructors of this class store a Views.DateAmPmDisplayField, so the cast matches
            // unless the slot is replaced later.
            get { return base.DisplayFieldImp as Views.DateAmPmDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
        #region メソッド（内部）
        /// <summary>
        /// The component-model designer finds this method by name and writes AMDesignator to
        /// designer code only when it returns true; the comparison itself is done by the
        /// implementation.
        /// </summary>
        internal bool ShouldSerializeAMDesignator()
        {
            return this.DisplayFieldImp.ShouldSerializeAMDesignator();
        }

        /// <summary>
        /// Used by the designer's Reset command for AMDesignator; the implementation decides what
        /// value to restore.
        /// </summary>
        internal void ResetAMDesignator()
        {
            this.DisplayFieldImp.ResetAMDesignator();
        }

        /// <summary>
        /// Same name-matched pair as for AMDesignator, applied to PMDesignator and delegated the
        /// same way.
        /// </summary>
        internal bool ShouldSerializePMDesignator()
        {
            return this.DisplayFieldImp.ShouldSerializePMDesignator();
        }

        internal void ResetPMDesignator()
        {
            this.DisplayFieldImp.ResetPMDesignator();
        }
        #endregion
    }
}
