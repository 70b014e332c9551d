/*
 * Binds a radio button to a bool, reporting both checking and unchecking and writing back only
 * when the state differs, so setting the current state raises no CheckedChanged.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Represents an adapter of the <see cref="RadioButton"/> control.
    /// </summary>
    internal sealed class RadioButtonAdapter : ControlAdapter<bool>
    {
        private readonly RadioButton _button;
        
        public RadioButtonAdapter(RadioButton button)
        {
            if (button == null) throw new ArgumentNullException(nameof(button));
            _button = button;
            _button.CheckedChanged += OnCheckedChanged;
        }

        protected override void SetValueImpl(bool value)
        {
            if (_button.Checked != value)
                _button.Checked = value;
        }

        public override void Dispose() => _button.CheckedChanged -= OnCheckedChanged;
        
        private void OnCheckedChanged(object sender, EventArgs e) => OnContentChanged(_button.Checked);
    }
}
