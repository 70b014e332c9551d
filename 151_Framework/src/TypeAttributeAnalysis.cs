/*
 * Runs SerializationOptions over a type's own and inherited custom attributes and also keeps the
 * first SerializationTypeAttribute, exposed as XmlTypeAttribute.
 */
using System;

internal class TypeAttributeAnalysis : SerializationOptions
{
    private SerializationTypeAttribute typeAttribute;

    public TypeAttributeAnalysis(Type type)
      : base(type.GetCustomAttributes(true))
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        typeAttribute = (SerializationTypeAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(SerializationTypeAttribute));
    }

    public SerializationTypeAttribute XmlTypeAttribute => typeAttribute;
}
