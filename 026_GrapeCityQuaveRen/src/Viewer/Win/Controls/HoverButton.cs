using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Button being active or not active and calling an event after click.
    /// </summary>
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HoverButton : Button, IColorScheme
    {
        private string _cachedText;
        private bool _isActive;
        public bool blockClick = false; //allow to block button click if needed

        /// <summary>
        /// Allow to set null text for img buttons in normal/large ribbon mode.
        /// </summary>
        public bool IsTextShown
        {
            get => !string.IsNullOrEmpty(Text);
            // Showing text restores the last non-empty text, which hiding does not overwrite.
            set
            {
                if (value)
                {
                    //set default value
                    Text = _cachedText;
                }
                else
                {
                    Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Event occurs after Active property is changed.
        /// </summary>
        public event EventHandler ActiveChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the button is active or not.
        /// </summary>
        public virtual bool Active
        {
            get => _isActive;
            set
            {
                // ActiveChanged fires and colours change only when the value really changes.
                if (_isActive == value)
                {
                    return;
                }

                _isActive = value;
                // Colours are applied before the event, so handlers see the new look.
                BackColor = value ? ActiveColor : NonActiveColor;
                ForeColor = value ? ActiveFontColor : NonActiveFontColor;

                ActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value for the back color when button is active.
        /// </summary>
        [Description("Back color when button is active.")]
        [DisplayName("Active color")]
        public Color ActiveColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the back color when button is not active.
        /// </summary>
        [Description("Back color when button is not active.")]
        [DisplayName("Non Active color")]
        public Color NonActiveColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the font color when button is active.
        /// </summary>
        [Description("Font color when button is active.")]
        [DisplayName("Active font color")]
        public Color ActiveFontColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the font color when button is not active.
        /// </summary>
        [Description("Font color when button is not active.")]
        [DisplayName("Non Active font color")]
        public Color NonActiveFontColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the back color when button is hover.
        /// </summary>
        [Description("Back color when button is hover.")]
        [DisplayName("Hover color")]
        public Color HoverColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the font color when button is hover.
        /// </summary>
        [Description("Font color when button is hover.")]
        [DisplayName("Hover font color")]
        public Color HoverFontColor { get; set; }

        public HoverButton()
        {
            // Not selectable, so a click does not move focus to the button.
            SetStyle(ControlStyles.Selectable, false);
            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
            MouseEnter += MouseEnterBtn;
            MouseLeave += MouseLeaveBtn;
            MouseClick += MouseClickBtn;

            _isActive = false;
            blockClick = false;
            // Defaults to the flat hover colour the button had before any customisation.
            HoverColor = FlatAppearance.MouseOverBackColor;
        }

        /// <summary>
        /// Hover colours are set on every entry because Active or the colours may have changed
        /// since the last hover. An active button keeps ActiveColor while hovered.
        /// </summary>
        private void MouseEnterBtn(object sender, EventArgs e)
        {
            if (!_isActive)
            {
                FlatAppearance.MouseOverBackColor = HoverColor;
                FlatAppearance.MouseDownBackColor = HoverColor;
            }
            else
            {
                FlatAppearance.MouseOverBackColor = ActiveColor;
                FlatAppearance.MouseDownBackColor = ActiveColor;
            }

            // Color.Empty means no hover font colour, so the current one is kept.
            if (HoverFontColor != Color.Empty)
            {
                ForeColor = HoverFontColor;
            }
        }

        /// <summary>
        /// An inactive button goes back to all non-active colours. An active one only gets back its
        /// active font colour, which hovering may have replaced.
        /// </summary>
        private void MouseLeaveBtn(object sender, EventArgs e)
        {
            if (!_isActive)
            {
                Deactivate();
            }
            else
            {
                ForeColor = ActiveFontColor;
            }
        }

        private void MouseClickBtn(object sender, EventArgs e)
        {
            // Skips only the toggle. Click handlers attached elsewhere still run.
            if (blockClick)
            {
                return;
            }

            // Toggling through the property raises ActiveChanged. Activate then also sets the
            // hover colours so a hovered button shows as active at once.
            Active = !Active;
            if (_isActive)
            {
                Activate();
            }
        }

        private void Activate()
        {
            BackColor = ActiveColor;
            ForeColor = ActiveFontColor;
            FlatAppearance.MouseOverBackColor = ActiveColor;
            FlatAppearance.MouseDownBackColor = ActiveColor;
        }

        private void Deactivate()
        {
            BackColor = NonActiveColor;
            ForeColor = NonActiveFontColor;
            FlatAppearance.MouseOverBackColor = NonActiveColor;
            FlatAppearance.MouseDownBackColor = NonActiveColor;
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public override string Text
        {
            get => base.Text;

            set
            {
                base.Text = value;
                // Null or empty text is not cached, so IsTextShown can bring back the last real
                // text.
                if (!string.IsNullOrEmpty(value))
                {
                    _cachedText = value;
                }
            }
        }

        /// <summary>
        /// Method to set the same color for all colors (for toolbar buttons).
        /// </summary>
        /// <param name="color">Color to set.</param>
        public void SetColor(Color color)
        {
            // An inactive button takes the colour as its background, an active one as its text.
            // ActiveColor and NonActiveFontColor keep their values.
            NonActiveColor = color;
            ActiveFontColor = color;
            if (_isActive == false)
            {
                BackColor = color;
            }
            else
            {
                ForeColor = color;
            }
        }
    }

    /// <summary>
    /// Passes the value on only when the button becomes active. Deactivation reports nothing.
    /// </summary>
    internal sealed class HoverButtonAdapter<T> : ControlAdapter<T>
    {
        private readonly HoverButton _button;
        private readonly Func<HoverButton, T> _getValue;
        private readonly Action<T> _setValue;

        public HoverButtonAdapter(HoverButton button, Func<HoverButton, T> getValue, Action<T> setValue)
        {
            // Only the button is checked for null. getValue and setValue are used as given.
            if (button == null)
            {
                throw new ArgumentNullException(nameof(button));
            }

            _getValue = getValue;
            _setValue = setValue;
            _button = button;
            _button.ActiveChanged += OnActived;
        }

        private void OnActived(object sender, EventArgs e)
        {
            if (_button.Active)
            {
                OnContentChanged(_getValue(_button));
            }
        }

        protected override void SetValueImpl(T value)
        {
            _setValue(value);
        }

        public override void Dispose()
        {
            // The button's event holds a reference to this adapter until it is removed here.
            _button.ActiveChanged -= OnActived;
        }
    }
}
