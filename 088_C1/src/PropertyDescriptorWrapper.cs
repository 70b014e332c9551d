/*
 * A property descriptor that forwards its metadata, value access and change subscriptions to
 * another descriptor. Subclasses override only the members that should behave differently. The
 * base constructor copies the inner descriptor's name and attributes, and Inner is set once,
 * there.
 */
using System;
using System.ComponentModel;

internal class PropertyDescriptorWrapper : PropertyDescriptor
{
    private PropertyDescriptor inner;

    /// <summary>
    /// Every forwarding member dereferences Inner, so the wrapped descriptor has to be non-null.
    /// </summary>
    internal PropertyDescriptorWrapper(PropertyDescriptor inner) : base(inner)
    {
        this.Inner = inner;
    }

    /// <summary>
    /// The setter is private, so the wrapped descriptor is fixed at construction; subclasses read
    /// it to reach the underlying value.
    /// </summary>
    protected PropertyDescriptor Inner
    {
        get
        {
            return this.inner;
        }
        private set
        {
            this.inner = value;
        }
    }

    public override AttributeCollection Attributes
    {
        get { return this.Inner.Attributes; }
    }

    public override string Category
    {
        get { return this.Inner.Category; }
    }

    public override Type ComponentType
    {
        get { return this.Inner.ComponentType; }
    }

    public override TypeConverter Converter
    {
        get { return this.Inner.Converter; }
    }

    public override string Description
    {
        get { return this.Inner.Description; }
    }

    public override bool DesignTimeOnly
    {
        get { return this.Inner.DesignTimeOnly; }
    }

    public override string DisplayName
    {
        get { return this.Inner.DisplayName; }
    }

    public override bool IsBrowsable
    {
        get { return this.Inner.IsBrowsable; }
    }

    public override bool IsLocalizable
    {
        get { return this.Inner.IsLocalizable; }
    }

    public override bool IsReadOnly
    {
        get { return this.Inner.IsReadOnly; }
    }

    public override string Name
    {
        get { return this.Inner.Name; }
    }

    public override Type PropertyType
    {
        get { return this.Inner.PropertyType; }
    }

    /// <summary>
    /// This is declared with new, not override. Only callers holding the wrapper type see the inner
    /// value; through a PropertyDescriptor reference, the base implementation answers.
    /// </summary>
    public new DesignerSerializationVisibility SerializationVisibility
    {
        get { return this.Inner.SerializationVisibility; }
    }

    /// <summary>
    /// Handlers are registered on the inner descriptor, so the wrapper keeps no subscription list
    /// of its own.
    /// </summary>
    public override void AddValueChanged(object component, EventHandler handler)
    {
        this.Inner.AddValueChanged(component, handler);
    }

    public override bool CanResetValue(object component)
    {
        return this.Inner.CanResetValue(component);
    }

    public override object GetEditor(Type editorBaseType)
    {
        return this.Inner.GetEditor(editorBaseType);
    }

    public override object GetValue(object component)
    {
        return this.Inner.GetValue(component);
    }

    public override void RemoveValueChanged(object component, EventHandler handler)
    {
        this.Inner.RemoveValueChanged(component, handler);
    }

    public override void ResetValue(object component)
    {
        this.Inner.ResetValue(component);
    }

    public override void SetValue(object component, object value)
    {
        this.Inner.SetValue(component, value);
    }

    public override bool ShouldSerializeValue(object component)
    {
        return this.Inner.ShouldSerializeValue(component);
    }

    /// <summary>
    /// Reported as true regardless of the inner descriptor, while AddValueChanged and
    /// RemoveValueChanged still delegate to it.
    /// </summary>
    public override bool SupportsChangeEvents
    {
        get { return true; }
    }
}
