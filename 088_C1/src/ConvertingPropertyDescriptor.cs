/*
 * Wraps a property descriptor so that values pass through mapping delegates: fromInner on reads
 * and toInner on writes. The reported property type is widened to object.
 */
using System;
using System.ComponentModel;

internal class ConvertingPropertyDescriptor : PropertyDescriptorWrapper
{
    private ValueMapper toInner;
    private ValueMapper fromInner;

    internal ConvertingPropertyDescriptor(PropertyDescriptor inner, ValueMapper toInner, ValueMapper fromInner) : base(inner)
    {
        this.toInner = toInner;
        this.fromInner = fromInner;
    }

    public override Type PropertyType
    {
        get { return typeof(object); }
    }

    public override object GetValue(object component)
    {
        return this.fromInner.Invoke(this.Inner.GetValue(component));
    }

    public override void SetValue(object component, object value)
    {
        object current = this.Inner.GetValue(component);
        // When the stored value and the new value are both null or DBNull, the write is skipped,
        // so neither toInner nor the inner setter runs.
        if (current == null || current is DBNull)
        {
            if (value == null || value is DBNull)
            {
                return;
            }
        }
        object converted = this.toInner.Invoke(value);
        this.Inner.SetValue(component, converted);
    }
}
