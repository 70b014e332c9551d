/*
 * Stores an attribute array and picks out the serializer and type-converter attributes from it.
 * The named ObjectSerializer or TypeConverter is created on first request and then cached.
 * Subclasses override Initialize to extract more attributes from the same array.
 */
using System;
using System.ComponentModel;

internal class SerializationOptions
{
    private object[] attributes;
    private SerializerTypeAttribute serializerAttribute;
    private TypeConverterAttribute typeConverterAttribute;
    private ObjectSerializer serializer;
    private TypeConverter typeConverter;

    public SerializationOptions(object[] memberAttributes)
    {
        attributes = memberAttributes;
        // Initialize is virtual and is called here, so an override sees Attributes already set
        // while its own class's constructor body has not yet run.
        Initialize();
    }

    protected virtual void Initialize()
    {
        serializerAttribute = (SerializerTypeAttribute)TypeAnalysis.SelectFirst(attributes, typeof(SerializerTypeAttribute));
        typeConverterAttribute = (TypeConverterAttribute)TypeAnalysis.SelectFirst(attributes, typeof(TypeConverterAttribute));
    }

    public object[] Attributes => attributes;

    public TypeConverterAttribute TypeConverterAttribute => typeConverterAttribute;

    public SerializerTypeAttribute XmlSerializerAttribute => serializerAttribute;

    public TypeConverter TypeConverter
    {
        get
        {
            if (typeConverter == null && typeConverterAttribute != null)
                typeConverter = (TypeConverter)Activator.CreateInstance(Type.GetType(typeConverterAttribute.ConverterTypeName));
            return typeConverter;
        }
    }

    public ObjectSerializer XmlSerializer
    {
        get
        {
            // Same lazy pattern for the serializer. SerializerTypeAttribute reports
            // ObjectSerializer's own name when it was given none.
            if (serializer == null && serializerAttribute != null)
                serializer = (ObjectSerializer)Activator.CreateInstance(Type.GetType(serializerAttribute.XmlSerializerTypeName));
            return serializer;
        }
    }
}
