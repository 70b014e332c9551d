/*
 * Binds a PropertyDescriptor to a fixed owner object so that the property can be read and written
 * through one typed Value.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class PropertyHolder<T>
    {
        private readonly object _owner;
        private readonly PropertyDescriptor _property;

        public PropertyHolder(object owner, PropertyDescriptor property)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            _owner = owner;
            _property = property;
        }

        public T Value
        {
            // The boxed result is cast to T, so a property whose runtime value is not a T throws
            // InvalidCastException here.
            get => (T) _property.GetValue(_owner);
            set => _property.SetValue(_owner, value);
        }
    }
}
