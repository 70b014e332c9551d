using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The input map editor: maps a key (typed as its name, e.g. "Control+K") to one of the grid's actions
    /// (SpreadActions) in the map of the chosen mode and operation mode; the action the map holds for the key is
    /// shown when the key is typed. OK with a key that is no key name keeps the dialog open.
    /// </summary>
    public class InputMapEditorForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly ComboBox mode, operationMode, action;
        private readonly TextBox key;

        public InputMapEditorForm(RalraNo spread) : base("InputMapEditor")
        {
            this.spread = spread;
            mode = AddField("When", List(Enum.GetValues(typeof(InputMapMode)).Cast<object>(), InputMapMode.WhenAncestorOfFocused));
            operationMode = AddField("OperationMode", List(Enum.GetValues(typeof(OperationMode)).Cast<object>(), OperationMode.Normal));
            key = AddField("Key", new TextBox());
            action = AddField("Action", List(typeof(SpreadActions).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.GetValue(null)), SpreadActions.None));
            key.TextChanged += (s, e) =>
            {
                Keystroke keystroke = Keystroke();
                object mapped = keystroke == null ? null : Map()?.Get(keystroke);
                if (mapped != null && action.Items.Contains(mapped))
                    action.SelectedItem = mapped;
            };
        }

        private static ComboBox List(System.Collections.Generic.IEnumerable<object> items, object selected)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            box.Items.AddRange(items.ToArray());
            box.SelectedItem = selected;
            return box;
        }

        private InputMap Map() => spread.GetInputMap((InputMapMode)mode.SelectedItem, (OperationMode)operationMode.SelectedItem);

        /// <summary>The key typed, or null when the text names no key.</summary>
        private Keystroke Keystroke()
        {
            try
            {
                object value = key.Text.Trim().Length == 0 ? null : new KeysConverter().ConvertFromInvariantString(key.Text);
                return value is Keys keys && keys != Keys.None ? new Keystroke(keys & Keys.KeyCode, keys & Keys.Modifiers) : null;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                return null;
            }
        }

        protected override bool Apply()
        {
            Keystroke keystroke = Keystroke();
            if (keystroke == null)
                return false;
            InputMap map = Map();
            if (map == null)
                spread.SetInputMap((InputMapMode)mode.SelectedItem, (OperationMode)operationMode.SelectedItem, map = new InputMap());
            map.Put(keystroke, action.SelectedItem);
            return true;
        }
    }
}
