using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>Which key map applies: keys the grid gets itself, or keys of a child (the cell editor) it holds.</summary>
    public enum InputMapMode { WhenFocused, WhenAncestorOfFocused }

    /// <summary>A key with its modifiers, pressed or (onKeyRelease) released.</summary>
    public sealed class Keystroke : IEquatable<Keystroke>
    {
        public Keystroke(Keys keyCode, Keys modifiers) : this(keyCode, modifiers, false)
        {
        }

        public Keystroke(Keys keyCode, Keys modifiers, bool onKeyRelease)
        {
            KeyCode = keyCode & Keys.KeyCode;
            Modifiers = modifiers & Keys.Modifiers;
            OnKeyRelease = onKeyRelease;
        }

        /// <summary>A typed character (designer code writes a key map's character keys so).</summary>
        public Keystroke(char keyChar)
        {
            KeyChar = keyChar;
        }

        public Keys KeyCode { get; }
        public Keys Modifiers { get; }
        public bool OnKeyRelease { get; }
        public char KeyChar { get; }

        public bool Equals(Keystroke other) =>
            other != null && other.KeyCode == KeyCode && other.Modifiers == Modifiers && other.OnKeyRelease == OnKeyRelease && other.KeyChar == KeyChar;

        public override bool Equals(object obj) => Equals(obj as Keystroke);

        public override int GetHashCode() => (int)(KeyCode | Modifiers) ^ (OnKeyRelease ? 1 << 30 : 0) ^ (KeyChar << 16);
    }

    /// <summary>Keys to the names of grid actions (SpreadActions); SpreadActions.None makes a key do nothing in the grid.</summary>
    public class InputMap
    {
        private readonly Dictionary<Keystroke, object> keys = new Dictionary<Keystroke, object>();

        /// <summary>The map asked for the keys this one doesn't hold.</summary>
        public InputMap Parent { get; set; }

        /// <summary>The number of keys this map holds (its parent's left out).</summary>
        public int Size => keys.Count;

        /// <summary>The keys this map holds (its parent's left out).</summary>
        public Keystroke[] Keys() => new List<Keystroke>(keys.Keys).ToArray();

        public void Put(Keystroke keystroke, object actionKey)
        {
            keys[keystroke] = actionKey;
        }

        /// <summary>The action name the key is mapped to, here or in the parent maps; null when none holds the key.</summary>
        public object Get(Keystroke keystroke)
        {
            object actionKey;
            return keystroke != null && keys.TryGetValue(keystroke, out actionKey) ? actionKey : Parent?.Get(keystroke);
        }
    }

    public partial class RalraNo
    {
        private readonly Dictionary<KeyValuePair<InputMapMode, OperationMode>, InputMap> inputMaps =
            new Dictionary<KeyValuePair<InputMapMode, OperationMode>, InputMap>();

        /// <summary>The map for the active sheet's operation mode.</summary>
        public InputMap GetInputMap(InputMapMode mode)
        {
            return GetInputMap(mode, ActiveSheet != null ? ActiveSheet.OperationMode : OperationMode.Normal);
        }

        /// <summary>The map of a mode; an empty one is made the first time. A map set to null gives null.</summary>
        public InputMap GetInputMap(InputMapMode mode, OperationMode operationMode)
        {
            var key = new KeyValuePair<InputMapMode, OperationMode>(mode, operationMode);
            InputMap map;
            if (!inputMaps.TryGetValue(key, out map))
                inputMaps[key] = map = new InputMap();
            return map;
        }

        public void SetInputMap(InputMapMode mode, OperationMode operationMode, InputMap value)
        {
            inputMaps[new KeyValuePair<InputMapMode, OperationMode>(mode, operationMode)] = value;
        }

        private InputMap inputMapWhenChildHasFocus = new InputMap();
        private InputMap inputMapWhenShapeHasFocus = new InputMap();

        /// <summary>The keys of a child control (a cell editor) the grid holds; the designer code keeps it.</summary>
        public InputMap GetInputMapWhenChildHasFocus() => inputMapWhenChildHasFocus;

        public void SetInputMapWhenChildHasFocus(InputMap value) => inputMapWhenChildHasFocus = value;

        /// <summary>The keys of a selected shape; the designer code keeps it.</summary>
        public InputMap GetInputMapWhenShapeHasFocus() => inputMapWhenShapeHasFocus;

        public void SetInputMapWhenShapeHasFocus(InputMap value) => inputMapWhenShapeHasFocus = value;

        /// <summary>
        /// The map a new grid starts with, which designer code leaves out: the grid's own keys are handled by
        /// the grid itself, so its maps start empty.
        /// </summary>
        public InputMap GetInputMapBuildIn(SpreadView.SetInputMapOption option, InputMapMode mode, OperationMode operationMode) => new InputMap();

        public InputMap GetInputMapBuildInWhenChildHasFocus() => new InputMap();

        public InputMap GetInputMapBuildInWhenShapeHasFocus() => new InputMap();

        /// <summary>The action name the current map gives the key, or null when it has none.</summary>
        private object MappedAction(InputMapMode mode, Keys keyData)
        {
            return GetInputMap(mode)?.Get(new Keystroke(keyData & Keys.KeyCode, keyData & Keys.Modifiers));
        }

        /// <summary>
        /// Runs the grid action the map names for the key. True when the map holds the key: SpreadActions.None then
        /// does nothing, so the grid's own handling of the key is skipped.
        /// </summary>
        internal bool PerformMappedAction(InputMapMode mode, Keys keyData)
        {
            object actionKey = MappedAction(mode, keyData);
            if (actionKey == null)
                return false;
            SpreadView view = GetRootWorkbook();
            view.GetActionMap().Get(actionKey)?.PerformAction(view);
            return true;
        }
    }
}
