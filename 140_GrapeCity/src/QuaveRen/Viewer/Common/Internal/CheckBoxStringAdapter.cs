/*
 * Adapts a CheckBox to a string value written as the text of a bool ("True" or "False"). A
 * checkbox change is turned into that text and reported through OnContentChanged. An incoming
 * string is parsed back to a bool before the checkbox is touched. The handler attached in the
 * constructor is detached in Dispose.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    public sealed class CheckBoxStringAdapter : ControlAdapter<string>
    {
        private readonly CheckBox _box;
        /// <summary>
        /// When true, unchecking the box reports nothing, so only changes to the checked state
        /// reach OnContentChanged.
        /// </summary>
        private readonly bool _ignoreUncheckedState;

        public CheckBoxStringAdapter(CheckBox box) : this(box, false) { }

        public CheckBoxStringAdapter(CheckBox box, bool ignoreUncheckedState)
        {
            if (box == null)
            {
                throw new ArgumentNullException(nameof(box));
            }

            _ignoreUncheckedState = ignoreUncheckedState;

            _box = box;
            _box.CheckedChanged += OnCheckedChanged;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ignoreUncheckedState && !_box.Checked)
                return;

            OnContentChanged(_box.Checked.ToString());
        }

        protected override void SetValueImpl(string value)
        {
            // Text that bool.TryParse rejects, null included, leaves the checkbox unchanged.
            if (!bool.TryParse(value, out var val))
                return;

            if (_box.Checked != val)
                _box.Checked = val;
        }

        public override void Dispose()
        {
            _box.CheckedChanged -= OnCheckedChanged;
        }
    }
}
