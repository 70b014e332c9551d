/*
 * Holds event data for a dynamic property change: the constructor captures the property and its
 * old and new values, which are never reassigned and are exposed through read-only getters.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Dynamic
{
    internal class DynamicPropertyChangedEventArgs : EventArgs
    {

        private object _oldValue = null;
        private object _newValue = null;
        private DynamicProperty _property;


        public DynamicPropertyChangedEventArgs(DynamicProperty property, object oldValue, object newValue)
        {
            _property = property;
            _oldValue = oldValue;
            _newValue = newValue;
        }
        

        public DynamicProperty Property { get { return _property; } }
        public object OldValue { get { return _oldValue; } }
        public object NewValue { get { return _newValue; } }
    }
}
