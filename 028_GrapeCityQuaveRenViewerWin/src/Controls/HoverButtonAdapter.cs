/*
 * Connects a HoverButton to the ControlAdapter base: when the button becomes active, the value
 * read by getValue is reported as changed content, and values pushed from outside go to setValue.
 * Turning the button off reports nothing.
 */
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal sealed class HoverButtonAdapter<T> : ControlAdapter<T>
    {
        private readonly HoverButton _button;
        private readonly Func<HoverButton, T> _getValue;
        private readonly Action<T> _setValue;

        public HoverButtonAdapter(HoverButton button, Func<HoverButton, T> getValue, Action<T> setValue)
        {
            if (button == null)
                throw new ArgumentNullException(nameof(button));
            _getValue = getValue;
            _setValue = setValue;
            _button = button;
            _button.ActiveChanged += OnActived;
        }

        private void OnActived(object sender, EventArgs e)
        {
            // Only the change to active is passed on.
            if (_button.Active)
                OnContentChanged(_getValue(_button));
        }

        protected override void SetValueImpl(T value)
        {
            _setValue(value);
        }

        public override void Dispose()
        {
            // Unsubscribes, so the button stops calling into this adapter once it is disposed.
            _button.ActiveChanged -= OnActived;
        }
    }
}
