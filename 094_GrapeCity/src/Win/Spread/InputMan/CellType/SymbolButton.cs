/*
 * A side button for an InputMan cell type that draws a symbol and can keep firing while it is held
 * down. Symbol, SymbolDirection and Behavior live on the SymbolButtonView made by
 * CreateInnerButton, so their getters return None, Left and None while that view is null. Delay
 * and Interval are kept in fields here and passed to the view together by
 * UpdateInnerButtonViewSpinSetting. Setting Behavior to SpinUp, SpinDown or None overwrites
 * Symbol, SymbolDirection and Interval with a matching preset.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a symbol button used by <see cref="InputManCellType"/>.
    /// </summary>
    public sealed class SymbolButton : SideButtonBase
    {
        /// <summary>
        /// Starts at 0, which keeps repeating turned off until an interval is set.
        /// </summary>
        private int _interval;

        #region property

        /// <summary>
        /// The as-cast gives null when the base's inner button is not a SymbolButtonView, and every
        /// property below checks for that.
        /// </summary>
        internal new SymbolButtonView InnerButton => base.InnerButton as SymbolButtonView;

        /// <summary>
        /// Gets or sets the symbol to display in the button.
        /// </summary>
        [
        SRDescription("SymbolButton.Symbol"),
        Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.SymbolEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))
        ]
        public Symbols Symbol
        {
            get
            {
                if (InnerButton != null)
                    return ConvertFrameworkType.FromFrameworkType(InnerButton.Symbol);
                return Symbols.None;
            }

            set
            {
                if (!Enum.IsDefined(typeof(Symbols), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(Symbols));
                // The comparison goes through the getter, so it compares converted values; setting
                // the current value raises no event, and with no inner view the value is dropped
                // without error.
                if ((InnerButton != null) && (Symbol != value))
                {
                    InnerButton.Symbol = ConvertFrameworkType.ToFrameworkType(value);
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Symbol)));
                }
            }
        }

        /// <summary>
        /// While Behavior is not None, Symbol is serialized even when it is None, so a preset
        /// written by Behavior is always saved explicitly.
        /// </summary>
        internal bool ShouldSerializeSymbol() => Behavior != SideButtonBehavior.None || Symbol != Symbols.None;

        internal void ResetSymbol() => this.Symbol = Symbols.None;

        /// <summary>
        /// Gets or sets the direction of a symbol button.
        /// </summary>
        [
        SRDescription("SymbolButton.SymbolDirection")
        ]
        public SymbolDirection SymbolDirection
        {
            get
            {
                if (InnerButton != null)
                    return ConvertFrameworkType.FromFrameworkType(InnerButton.SymbolDirection);
                return SymbolDirection.Left;
            }

            set
            {
                if (!Enum.IsDefined(typeof(SymbolDirection), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SymbolDirection));
                // Same pattern as Symbol: an unchanged value or a missing view leaves the view
                // untouched and raises no event.
                if ((InnerButton != null) && (this.SymbolDirection != value))
                {
                    InnerButton.SymbolDirection = ConvertFrameworkType.ToFrameworkType(value);
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(SymbolDirection)));
                }
            }
        }

        /// <summary>
        /// Mirrors ShouldSerializeSymbol, with Left as the value treated as default.
        /// </summary>
        internal bool ShouldSerializeSymbolDirection() => Behavior != SideButtonBehavior.None || this.SymbolDirection != SymbolDirection.Left;

        internal void ResetSymbolDirection() => this.SymbolDirection = SymbolDirection.Left;

        public SymbolButton()
        {

        }

        /// <summary>
        /// Default of 250 matches the DefaultValue attribute on Delay, so no ShouldSerialize method
        /// is needed for it.
        /// </summary>
        private int _delay = 250;

        #endregion

        #region Configure inner button
        internal override ISideButton CreateInnerButton()
        {
            return new SymbolButtonView(this.ShouldSideButtonViewUseVisualStyleBackColorDelegate);
        }

        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, that a user must hold down the mouse button before repeating events are started.
        /// </summary>
        [
        SRDescription("SideButton.Delay"),
        DefaultValue(250)
        ]
        public int Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                // Zero is allowed, and a negative value throws before any state changes.
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException(nameof(Delay), SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", nameof(Delay), value.ToString(), 0));
                if (_delay == value)
                    return;
                _delay = value;
                // While _interval is 0 the view still receives a delay of 0, so a new Delay only
                // reaches the view once Interval is non-zero.
                UpdateInnerButtonViewSpinSetting();
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Delay)));
            }
        }

        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, that specifies the interval between repeating events.
        /// </summary>
        [
        SRDescription("SideButton.Interval"),
        ]
        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException(nameof(Interval), SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", nameof(Interval), value.ToString(), 0));
                if (_interval == value)
                    return;
                _interval = value;
                this.UpdateInnerButtonViewSpinSetting();
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Interval)));
            }
        }

        /// <summary>
        /// Like Symbol, Interval is always serialized while a spin behavior is set, even when it is
        /// 0.
        /// </summary>
        internal bool ShouldSerializeInterval() => Behavior != SideButtonBehavior.None || Interval != 0;

        internal void ResetInterval() => this.Interval = 0;

        /// <summary>
        /// interval、delayの設定を反映する
        /// </summary>
        private void UpdateInnerButtonViewSpinSetting()
        {
            //intervalに0をセットすると、イベントが無くなってしまうので、どうにもできない
            if (_interval == 0)
            {
                // A zero interval sends zero for both values. For example, with Delay 500 and
                // Interval 0 the view gets 0 and 0, and setting Interval to 60 afterwards sends 60
                // and 500.
                InnerButton.Interval = 0;
                InnerButton.Delay = 0;
            }
            else
            {
                InnerButton.Interval = _interval;
                InnerButton.Delay = _delay;
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Gets or sets the behavior of the symbol button.
        /// </summary>
        [
        SRDescription("SideButton.Behavior"),
        DefaultValue(SideButtonBehavior.None)
        ]
        public SideButtonBehavior Behavior
        {
            get
            {
                if (InnerButton != null)
                    return InnerButton.Behavior;
                return SideButtonBehavior.None;
            }

            set
            {
                if (!Enum.IsDefined(typeof(SideButtonBehavior), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SideButtonBehavior));
                if (InnerButton == null)
                    return;
                // The view's behavior is set before the presets, so ShouldSerialize checks run
                // during the preset assignments already see the new Behavior.
                InnerButton.Behavior = value;
                switch (value)
                {
                    case SideButtonBehavior.SpinUp:
                        // The SpinUp preset is an up arrow repeating every 60 ms. Delay is not
                        // changed, so with the default it fires after 250 ms and then every 60 ms.
                        this.Symbol = Symbols.Arrow;
                        this.SymbolDirection = SymbolDirection.Up;
                        this.Interval = 60;
                        break;
                    // Same as SpinUp, but the arrow points down.
                    case SideButtonBehavior.SpinDown:
                        this.Symbol = Symbols.Arrow;
                        this.SymbolDirection = SymbolDirection.Down;
                        this.Interval = 60;
                        break;
                    // Resets all three properties to the values their Reset methods use. Any
                    // behavior not listed in the switch keeps the current symbol settings.
                    case SideButtonBehavior.None:
                        this.Symbol = Symbols.None;
                        this.SymbolDirection = SymbolDirection.Left;
                        this.Interval = 0;
                        break;
                }
            }
        }

        #endregion
    }
}
