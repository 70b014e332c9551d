/*
 * Marks methods as shortcut actions and reads that marking back through reflection. The
 * constructors chain into one that stores a display name, empty by default, and a shortcut flag,
 * true by default. The static helpers inspect a MethodInfo to decide whether the method counts as
 * a shortcut and what name to show for it.
 */
using System;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ShortcutActionAttribute : Attribute
    {
        private string _displayName;
        private bool _isShortcut;

        public ShortcutActionAttribute() : this(true)
        {
        }

        public ShortcutActionAttribute(bool isShortcut) : this(string.Empty, isShortcut)
        {
        }

        public ShortcutActionAttribute(string displayName) : this(displayName, true)
        {
        }

        public ShortcutActionAttribute(string displayName, bool isShortcut)
        {
            _displayName = displayName;
            _isShortcut = isShortcut;
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public bool IsShortcut
        {
            get { return _isShortcut; }
            set { _isShortcut = value; }
        }

        internal static bool IsShortcutAction(MethodInfo method)
        {
            // Passing true also finds attributes inherited from overridden base methods; a method
            // qualifies if any attribute found has IsShortcut set, so no attribute yields false.
            var attributes = method.GetCustomAttributes(typeof(ShortcutActionAttribute), true);
            foreach(ShortcutActionAttribute attribute in attributes)
            {
                if (attribute.IsShortcut)
                {
                    return true;
                }
            }
            return false;
        }

        internal static string GetDisplayName(MethodInfo method)
        {
            var attributes = method.GetCustomAttributes(typeof(ShortcutActionAttribute), true);
            // Without the attribute the name is empty, but with the attribute and no non-empty
            // DisplayName it falls back to the method's own name.
            if (attributes.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                for (int i = 0; i < attributes.Length; i++)
                {
                    var attribute = attributes[i] as ShortcutActionAttribute;
                    if (attribute != null && !string.IsNullOrEmpty(attribute.DisplayName))
                    {
                        return attribute.DisplayName;
                    }
                }
                return method.Name;
            }
        }
    }
}
