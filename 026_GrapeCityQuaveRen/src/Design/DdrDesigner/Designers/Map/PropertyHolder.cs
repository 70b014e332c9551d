/*
 * Presents one property of a fixed owner as a typed Value; reads and writes go through the
 * descriptor, with reads cast to T.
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
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}
			_owner = owner;
			_property = property;
		}
		public T Value
		{
			get => (T)_property.GetValue(_owner);
			set => _property.SetValue(_owner, value);
		}
	}
}
