/*
 * A flat button that flips between an active and an inactive state when clicked, and repaints
 * itself with separate back and font colors for active, inactive and mouse-over. Entering the
 * mouse sets the flat hover and pressed colors from the current state, leaving resets them, and a
 * click toggles Active unless blockClick is set. Each real change of Active repaints the button
 * and raises ActiveChanged. Text is cached so that IsTextShown can hide the caption and later
 * bring it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HoverButton : Button, IColorScheme
    {
        /// <summary>
        /// Last non-empty value given to Text; it survives IsTextShown = false, which blanks Text.
        /// </summary>
        private string _cachedText;
        private bool _isActive;
        private EventHandler _activeChanged;
        /// <summary>
        /// When true, clicks no longer toggle Active, though hover coloring still runs.
        /// </summary>
        public bool blockClick;

        public bool IsTextShown
        {
            get => !string.IsNullOrEmpty(Text);
            // Hiding writes an empty string, which the Text setter does not cache, so showing
            // again restores the last non-empty caption.
            set => Text = value ? _cachedText : string.Empty;
        }

        /// <summary>
        /// Subscribers are added and removed with a compare-and-swap loop: if another thread
        /// replaced the delegate between the read and the swap, the loop retries with the newer
        /// value, so no subscription is lost.
        /// </summary>
        public event EventHandler ActiveChanged
        {
            add
            {
                EventHandler eventHandler;
                EventHandler comparand = _activeChanged;
                do
                {
                    eventHandler = comparand;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Combine(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref _activeChanged, eventHandler2, eventHandler);
                }
                while ((object)comparand != eventHandler);
            }
            remove
            {
                EventHandler eventHandler;
                EventHandler comparand = _activeChanged;
                do
                {
                    eventHandler = comparand;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Remove(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref _activeChanged, eventHandler2, eventHandler);
                }
                while ((object)comparand != eventHandler);
            }
        }

        public virtual bool Active
        {
            get => _isActive;
            set {
                // Setting the same value again does nothing and raises no event.
                if (_isActive == value)
                    return;
                _isActive = value;
                BackColor = value ? ActiveColor : NonActiveColor;
                ForeColor = value ? ActiveFontColor : NonActiveFontColor;
                _activeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DisplayName("Active color")]
        [System.ComponentModel.Description("Back color when button is active.")]
        public Color ActiveColor { get; set; }

        [DisplayName("Non Active color")]
        [System.ComponentModel.Description("Back color when button is not active.")]
        public Color NonActiveColor { get; set; }

        [DisplayName("Active font color")]
        [System.ComponentModel.Description("Font color when button is active.")]
        public Color ActiveFontColor { get; set; }

        [DisplayName("Non Active font color")]
        [System.ComponentModel.Description("Font color when button is not active.")]
        public Color NonActiveFontColor { get; set; }

        [DisplayName("Hover color")]
        [System.ComponentModel.Description("Back color when button is hover.")]
        public Color HoverColor { get; set; }

        [DisplayName("Hover font color")]
        [System.ComponentModel.Description("Font color when button is hover.")]
        public Color HoverFontColor { get; set; }

        public HoverButton()
        {
            // Without the Selectable style the button cannot receive focus.
            SetStyle(ControlStyles.Selectable, false);
            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
            MouseEnter += MouseEnterBtn;
            MouseLeave += MouseLeaveBtn;
            MouseClick += MouseClickBtn;
            _isActive = false;
            blockClick = false;
            // HoverColor starts as the flat appearance's current mouse-over color until a caller
            // sets it.
            HoverColor = FlatAppearance.MouseOverBackColor;
        }

        private void MouseEnterBtn(object sender, EventArgs e)
        {
            // An active button keeps its active color under the mouse and while pressed, so
            // hovering does not hide the active state.
            if (_isActive)
            {
                FlatAppearance.MouseOverBackColor = ActiveColor;
                FlatAppearance.MouseDownBackColor = ActiveColor;
            }
            else
            {
                FlatAppearance.MouseOverBackColor = HoverColor;
                FlatAppearance.MouseDownBackColor = HoverColor;
            }
            // Color.Empty means no hover font color was set, and the current ForeColor is kept.
            if (HoverFontColor != Color.Empty)
                ForeColor = HoverFontColor;
        }

        private void MouseLeaveBtn(object sender, EventArgs e)
        {
            // Inactive: every color returns to the non-active set. Active: only ForeColor is
            // restored, since entering may have replaced it with HoverFontColor.
            if (!_isActive)
                Deactivate();
            else
                ForeColor = ActiveFontColor;
        }

        private void MouseClickBtn(object sender, EventArgs e)
        {
            if (blockClick)
                return;
            // The Active setter recolors and raises ActiveChanged; Activate then also sets the
            // flat hover and pressed colors to ActiveColor. When toggled off, those flat colors
            // stay until the mouse leaves and Deactivate runs.
            Active = !Active;
            if (_isActive)
                Activate();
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

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                if (!string.IsNullOrEmpty(value))
                    _cachedText = value;
            }
        }

        public void SetColor(Color color)
        {
            // One color fills two roles: the inactive background and the active font. For example,
            // SetColor(Red) on an inactive button paints its background red, and on an active one
            // paints its text red.
            NonActiveColor = color;
            ActiveFontColor = color;
            if (!_isActive)
            {
                BackColor = color;
                return;
            }
            ForeColor = color;
        }
    }
}
