/*
 * Builds a group of radio buttons, one for each entry of a key-to-label dictionary, and lets
 * callers read or set the checked button by its key. TypeChanged reports a button's key when that
 * button becomes checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider
{
    using RadioButtonEx = ReportViewerWinForms.UI.Controls.RadioButtonEx;
    internal class RadioButtonsGroup<TKey> : DesignerActionUI.ItemBasePage
    {
        private readonly IDictionary<TKey, string> _labels;
        private IDictionary<TKey, RadioButtonEx> _buttons;

        public RadioButtonsGroup(IServiceProvider serviceProvider, IDictionary<TKey, string> labels) : base(serviceProvider)
        {
            _labels = labels;
            InitializeComponents();
        }

        public TKey SelectedRadioButton
        {
            // If no button is checked, FirstOrDefault gives a default pair, so the getter returns
            // default(TKey).
            get { return _buttons.FirstOrDefault(x => x.Value.Checked).Key; }
            set
            {
                // A key that is not in the group unchecks every button.
                foreach (var pair in _buttons)
                    pair.Value.Checked = Equals(pair.Key, value);
            }
        }

        public event Action<TKey> TypeChanged;

        private void InitializeComponents()
        {
            _buttons = new Dictionary<TKey, RadioButtonEx>();
            using (new Controls.SuspendLayoutTransaction(this))
            {
                var radios = new List<Control>();
                foreach (var label in _labels)
                {
                    var control = new RadioButtonEx(ServiceProvider)
                        {Text = label.Value, Dock = DockStyle.Top};
                    control.CheckedChanged += (sender, args) =>
                    {
                        // Unchecking also fires CheckedChanged. This test makes sure TypeChanged
                        // is raised only for the button that has just become checked.
                        if (((RadioButtonEx) sender).Checked)
                            TypeChanged?.Invoke(label.Key);
                    };
                    _buttons.Add(label.Key, control);
                    radios.Add(control);
                }
                Controls.Add(Stack(1, true, radios.ToArray()));
                AutoSize = true;
            }
        }
    }
}
