/*
 * Supplies a drop-down side button by overriding the base factory so that the lazily created inner
 * view is a `Views.DropDownButtonView`. The internal Vista-style members each cast `InnerButton`
 * to that view type and forward the read, write or call to it. `IsDefaultBehavior` is only stored
 * here and announced through the base `PropertyChanged` event. `UseVisualStyleBackColor` is pinned
 * to true.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using CellTypeViews = GrapeCity.Framework.Spread.InputMan.CellType;
    using Views = GrapeCity.Win.Views;

    /// <summary>
    /// ドロップダウン ボタンを表現します。
    /// </summary>
    public sealed class DropDownButton : SideButtonBase
    {
        /// <summary>
        /// Starts true to match the `DefaultValue(true)` attribute, so the designer serializes it
        /// only once it has been set to false.
        /// </summary>
        private bool _isDefaultBehavior = true;

        /// <summary>
        /// DropDownButton クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DropDownButton()
            : base()
        {
        }

        /// <summary>
        /// The base `InnerButton` getter calls this once, on first access, and then hooks the
        /// view's Paint, Click, MouseDown and MouseUp events to its own relays.
        /// </summary>
        internal override Views.ISideButton CreateInnerButton()
        {
            return new Views.DropDownButtonView();
        }

        /// <summary>
        /// ボタンの既定の処理動作を使用するかどうかを設定します。
        /// </summary>
        [DefaultValue(true)]
        [SRDescription("DropDownButton.IsDefaultBehavior")]
        public bool IsDefaultBehavior
        {
            get
            {
                return this._isDefaultBehavior;
            }

            set
            {
                // Compares against the current value, so assigning the same value raises no
                // `PropertyChanged`.
                if (this.IsDefaultBehavior != value)
                {
                    this._isDefaultBehavior = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("IsDefaultBehavior"));
                }
            }
        }

        /// <summary>
        /// The `as` cast succeeds because `CreateInnerButton` above always returns a
        /// `DropDownButtonView`.
        /// </summary>
        internal bool AsVistaComboDropDownStyleEffect
        {
            get
            {
                return (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownStyleEffect;
            }

            set
            {
                (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownStyleEffect = value;
            }
        }

        internal bool AsVistaComboDropDownStyleEffectWithBorder
        {
            get
            {
                return (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownStyleEffectWithBorder;
            }

            set
            {
                (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownStyleEffectWithBorder = value;
            }
        }

        internal bool AsVistaComboDropDownListStyleEffect
        {
            get
            {
                return (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownListStyleEffect;
            }

            set
            {
                (this.InnerButton as Views.DropDownButtonView).AsVistaComboDropDownListStyleEffect = value;
            }
        }

        internal bool UseVistaVisualStyle
        {
            get
            {
                return (this.InnerButton as Views.DropDownButtonView).UseVistaVisualStyle;
            }

            set
            {
                (this.InnerButton as Views.DropDownButtonView).UseVistaVisualStyle = value;
            }
        }

        internal bool KeepPressedState
        {
            get
            {
                return (this.InnerButton as Views.DropDownButtonView).KeepPressedState;
            }

            set
            {
                (this.InnerButton as Views.DropDownButtonView).KeepPressedState = value;
            }
        }

        /// <summary>
        /// Passes the requested button state straight to the view, which draws its effect as if the
        /// button were in that state.
        /// </summary>
        internal void DrawEffectAsState(CellTypeViews.Views.Controls.ButtonState state)
        {
            (this.InnerButton as Views.DropDownButtonView).DrawEffectAsState(state);
        }

        /// <summary>
        /// このサイドボタンが視覚効果スタイルの背景色を使用するかどうかを示す値を取得または設定します。
        /// </summary>
        [DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool UseVisualStyleBackColor
        {
            // The getter always returns true and the setter discards its value. As a result, the
            // base `BackColor` setter cannot turn this override off, whether it writes through the
            // property descriptor in design mode or changes the base field at run time. The base
            // visual-style delegate also falls back to this override, so it gets true.
            get
            {
                return true;
            }

            set
            {
            }
        }
    }
}
