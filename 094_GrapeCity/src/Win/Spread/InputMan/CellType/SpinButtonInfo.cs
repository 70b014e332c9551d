/*
 * Holds the spin-button settings a cell type keeps between edits and pushes them onto a live
 * SpinButton when editing starts. Delay, Interval and IsDefaultBehavior are stored in private
 * fields behind setters that check lower bounds. CreateEditingControlObject supplies a new
 * SpinButton, and InitializeEditingControl applies the base class settings first and then these
 * three values to it. UseVisualStyleBackColor is pinned to true and hidden from designers, the
 * property grid and designer serialization.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region 拡張機能

    /// <summary>
    /// SpinButtonInfo クラスでは、指定できる情報を定義します。
    /// </summary>
    [Serializable]
    public class SpinButtonInfo : SideButtonBaseInfo
    {
        /// <summary>Delayのデフォルトを定義します。</summary>
        const int DELAY = 250;
        /// <summary>Intervalのデフォルトを定義します。</summary>
        const int INTERVAL = 60;
        // Members
        private int _delay = DELAY;
        /// <summary>
        /// Defaults match the DefaultValue attributes, so an untouched instance is not written out
        /// by the designer.
        /// </summary>
        private int _interval = INTERVAL;
        private bool _isDefaultBehavior = true;

        // Methods

        /// <summary>SpinButtonInfo クラスの新しいインスタンスを初期化します。</summary>
        public SpinButtonInfo()
        {
        }       

        /// <summary>
        /// SpinButtonInfo クラスのカスタム属性では、デフォルト値と属性の説明を提供します。
        /// </summary>
        [SRDescription("SpinButton.Delay")]
        [DefaultValue(DELAY)]
        public int Delay
        {
            get
            {
                return this._delay;
            }
            set
            {
                // Zero is accepted; -1 throws ArgumentOutOfRangeException whose message gets the
                // name, the rejected value and the bound 0.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        "Delay",
                        SR.GetString(
                            "ArgumentOutOfRangeException.InvalidLowBoundArgument",
                            "Delay", value.ToString(), 0));
                }
                this._delay = value;
            }
        }

        /// <summary>
        /// SpinButtonInfo クラスのカスタム属性では、デフォルト値と属性の説明を提供します。
        /// </summary>
        [DefaultValue(INTERVAL)]
        [SRDescription("SpinButton.Interval")]
        public int Interval
        {
            get
            {
                return this._interval;
            }
            set
            {
                // The bound here is 1, not 0: Interval = 0 throws, and 1 is the smallest value
                // stored.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(
                        "Interval",
                        SR.GetString(
                            "ArgumentOutOfRangeException.InvalidLowBoundArgument",
                            "Interval", value.ToString(), 1));
                }
                this._interval = value;
            }
        }

        /// <summary>
        /// SpinButtonInfo クラスのカスタム属性では、デフォルト値と属性の説明を提供します。
        /// </summary>
        [DefaultValue(true)]
        [SRDescription("SpinButton.IsDefaultBehavior")]
        public bool IsDefaultBehavior
        {
            get
            {
                return this._isDefaultBehavior;
            }
            set
            {
                this._isDefaultBehavior = value;
            }
        }

        /// <summary>
        /// スピン ボタンにこのインスタンスの設定を反映します。
        /// </summary>
        /// <param name="spinButtonValue">初期化するスピン ボタン。</param> 
        /// <remarks>
        /// 編集モードに入る前にスピン ボタンの値が必要で、初期化されます。
        /// </remarks>
        internal override void InitializeEditingControl(object spinButtonValue)
        {
            // Base settings go first so these spin-specific values are applied on top of them.
            base.InitializeEditingControl(spinButtonValue);
            // The argument is expected to be a SpinButton, such as the one
            // CreateEditingControlObject returns.
            SpinButton spinButton = spinButtonValue as SpinButton;
            spinButton.Delay = this._delay;
            spinButton.Interval = this._interval;
            // All three values are copied on every call, so a reused SpinButton does not keep
            // settings from another cell.
            spinButton.IsDefaultBehavior = this._isDefaultBehavior;
        }

        /// <summary>
        /// スピン ボタンのオブジェクトを作成します。
        /// </summary>
        internal override SideButtonBase CreateEditingControlObject()
        {
            return new SpinButton();
        }


        /// <summary>
        /// スピン ボタン (UseVisualStyleBackColor への影響) の視覚効果を決定する値を取得または設定を示す値を取得または設定します。
        /// </summary>
        /// <value>
        /// 常に true。
        /// </value>
        [DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool UseVisualStyleBackColor
        {
            get
            {
                return true;
            }
            // Assignments are ignored, so the getter keeps returning true whatever a designer or
            // caller sets.
            set{}
        }
        #endregion
    }
}//end of InputMan Namespace
