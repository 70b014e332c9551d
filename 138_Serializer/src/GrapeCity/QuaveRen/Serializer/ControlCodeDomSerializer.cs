/*
 * Serializes designer components into CodeDOM through the serializer the manager returns for
 * Component, while keeping some property values out of inline code. Serialize registers a provider
 * for the length of the base call; that provider wraps each property's member serializer, so byte
 * array values go to invariant resources and come back as a cast of resources.GetObject. Serialize
 * then scans the resulting assignments, moving Html, RTF and ImageBase64String literals into
 * resources read by resources.GetString. It also removes the image, Encoding, unused Html or RTF,
 * and empty option assignments. Deserialize runs the same base serializer and then restores
 * property values from the invariant resources.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Serializer
{
    /// <summary>
    /// Custom codeDomSerializer for Serialize/Deserialize properties
    /// </summary>
    public class ControlCodeDomSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Registered before the base call so the provider can substitute its wrapper whenever
            // the base asks the manager for member serializers. The finally block removes the
            // provider even when the base throws, so it never stays attached to the shared
            // manager.
            manager.AddSerializationProvider(BytesSerializerProvider.Instance);
            object serializedObject;
            try
            {
                serializedObject = GetBaseSerializer(manager).Serialize(manager, value);
            }
            finally
            {
                manager.RemoveSerializationProvider(BytesSerializerProvider.Instance);
            }

            // Only a statement collection is post-processed; any other result, including null, is
            // returned exactly as the base produced it.
            if (serializedObject is CodeStatementCollection)
            {
                var properties = serializedObject as CodeStatementCollection;
                var propertiesTable = new Dictionary<string, CodeAssignStatement>(properties.Count);
                var toRemove = new List<CodeAssignStatement>();

                foreach (var statement in properties)
                {
                    if (statement is CodeAssignStatement)
                    {
                        var propertyAssignStatemment = statement as CodeAssignStatement;
                        if (propertyAssignStatemment.Left is CodePropertyReferenceExpression)
                        {
                            var propertyReference = propertyAssignStatemment.Left as CodePropertyReferenceExpression;
                            // Keyed by property name alone. If two assignments share a property
                            // name, the later one replaces the earlier in the table, and only that
                            // later statement is examined or removed below.
                            propertiesTable[propertyReference.PropertyName] = propertyAssignStatemment;
                        }
                    }
                }

                // isDocument is true only when Html holds non-blank text, and it decides which of
                // Html and RTF survives. For example, Html = "<p>a</p>" makes it true, so RTF is
                // dropped and Html goes to resources. Html = " " leaves it false, so Html is
                // dropped and RTF is kept.
                var isDocument = false;
                if (propertiesTable.TryGetValue("Html", out CodeAssignStatement htmlProperty))
                {
                    object htmlValue = null;
                    if (htmlProperty.Right is CodePrimitiveExpression desItem)
                    {
                        htmlValue = desItem.Value;
                    }
                    else if (htmlProperty.Right is CodeMethodInvokeExpression desItem1)
                    {
                        // When the code already holds a call rather than a literal, the current
                        // value is read from the object through its property descriptor instead.
                        htmlValue = TypeDescriptor.GetProperties(value)["Html"]?.GetValue(value);
                    }

                    isDocument = htmlValue != null && !string.IsNullOrWhiteSpace(htmlValue.ToString());
                }

                foreach (var item in propertiesTable)
                {
                    var statement = item.Value;
                    var propRef = (CodePropertyReferenceExpression) statement.Left;
                    switch (propRef.PropertyName)
                    {
                        // ImageData and ImageBytes assignments are always removed, and this switch
                        // stores nothing for them.
                        case "ImageData":
                            toRemove.Add(statement);
                            break;
                        case "ImageBytes":
                            toRemove.Add(statement);
                            break;
                        case "ImageBase64String":
                        case "RTF":
                        case "Html":

                            // Here continue moves on to the next table entry, so the resource
                            // handling below is skipped for a removed statement.
                            if (propRef.PropertyName == "Html" && !isDocument)
                            {
                                toRemove.Add(statement);
                                continue;
                            }

                            if (propRef.PropertyName == "RTF" & isDocument)
                            {
                                toRemove.Add(statement);
                                continue;
                            }

                            // The resource key is the component's name, a dot and the property
                            // name; for a component named label1, the RTF key is "label1.RTF".
                            // Storing the value and the GetString call use this same key, so the
                            // two stay matched.
                            var name = manager.GetName(value) + "." + propRef.PropertyName;
                            if (statement.Right is CodePrimitiveExpression)
                            {
                                var val = ((CodePrimitiveExpression) statement.Right).Value;
                                SerializeResourceInvariant(manager, name ,val);
                                //Updating to GetString
                                var getStringInvoke = new CodeMethodInvokeExpression(
                                    new CodeVariableReferenceExpression("resources"), "GetString");
                                getStringInvoke.Parameters.Add(new CodePrimitiveExpression(name));

                                // The generated line reads the value back through
                                // resources.GetString(key). This relies on a local named resources
                                // existing in the generated method, which this code does not
                                // declare.
                                statement.Right = getStringInvoke;
                            }
                            else if (statement.Right is CodeMethodInvokeExpression)
                            {
                                // When the right side is a call, the live value is stored under
                                // the same key, but the statement is left as the base wrote it. A
                                // missing descriptor or a null value stores nothing.
                                var descriptor = TypeDescriptor.GetProperties(value)[propRef.PropertyName];
                                object descriptorValue = null;
                                if (descriptor != null)
                                {
                                    descriptorValue = descriptor.GetValue(value);
                                }

                                if (descriptorValue != null)
                                {
                                    SerializeResourceInvariant(manager, name, descriptorValue);
                                }
                            }

                            break;
                        case "Encoding":
                            toRemove.Add(statement);
                            break;
                        case "DataMatrixOptions":
                        case "OutputFormat":
                        case "AztecOptions":
                        case "MicroQRCodeOptions":
                        case "MicroPDF417Options":
                        case "QRCodeOptions":
                        case "Code49Options":
                        case "PDF417Options":
                        case "GS1CompositeOptions":
                        case "Code128Options":
                        case "MaxiCodeOptions":
                        case "RssExpandedStackedOptions":

                            // Removed only when the right side is a primitive whose value is null
                            // or prints as an empty string; any other expression, such as an
                            // object creation, is kept.
                            if (statement.Right is CodePrimitiveExpression desItem &&
                                string.IsNullOrEmpty(desItem.Value?.ToString()))
                            {
                                toRemove.Add(statement);
                            }

                            break;
                    }
                }

                // Removal is applied to the same collection that is returned, so these assignments
                // never reach the generated code.
                foreach (CodeStatement item in toRemove)
                {
                    properties.Remove(item);
                }
            }

            return serializedObject;
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object deserailizedObject = GetBaseSerializer(manager).Deserialize(manager, codeObject);
            if (deserailizedObject == null)
            {
                return null;
            }

            // Reached only when the base produced an object. It restores the values that
            // SerializeResourceInvariant placed in the invariant resources during Serialize.
            DeserializePropertiesFromResources(manager, deserailizedObject, null);

            return deserailizedObject;
        }

        private static CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
        {
            return (CodeDomSerializer) manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
        }

        /// <summary>
        /// A single shared instance with a private constructor, so AddSerializationProvider and
        /// RemoveSerializationProvider in Serialize receive the same object.
        /// </summary>
        private class BytesSerializerProvider : IDesignerSerializationProvider
        {
            public static readonly IDesignerSerializationProvider Instance = new BytesSerializerProvider();

            public object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
            {
                // Returning null tells the manager that this provider adds nothing, which leaves
                // the current serializer in use.
                if (currentSerializer == null)
                    return null;
                // Only member serializers for property descriptors are wrapped. An existing
                // wrapper is passed over, so a serializer is never wrapped twice when the manager
                // asks again.
                if (serializerType == typeof(MemberCodeDomSerializer)
                    && typeof(PropertyDescriptor).IsAssignableFrom(objectType)
                    && !(currentSerializer is SerializerWrapper))
                {
                    return new SerializerWrapper((MemberCodeDomSerializer)currentSerializer);
                }

                return null;
            }

            private BytesSerializerProvider() { }

            private sealed class SerializerWrapper : MemberCodeDomSerializer
            {
                private readonly MemberCodeDomSerializer _memberCodeDomSerializer;
                public SerializerWrapper(MemberCodeDomSerializer memberCodeDomSerializer)
                {
                    _memberCodeDomSerializer = memberCodeDomSerializer;
                }

                public override void Serialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor, CodeStatementCollection statements)
                {
                    var pd = (PropertyDescriptor)descriptor;
                    // Byte array properties bypass the wrapped serializer. A null value writes
                    // nothing; otherwise the bytes go to invariant resources under
                    // "component.Property", and the code assigns (byte[])resources.GetObject(key)
                    // back. Every other property type goes to the wrapped serializer unchanged.
                    if (pd.PropertyType == typeof(byte[]))
                    {
                        object val = pd.GetValue(value);
                        if (val == null)
                            return;

                        // If no expression for the target object can be produced, nothing is
                        // written, neither a resource nor a statement.
                        var targetExpression = SerializeToExpression(manager, value);
                        if (targetExpression == null)
                            return;

                        var name = manager.GetName(value) + "." + pd.Name;
                        SerializeResourceInvariant(manager, name, val);

                        var left = new CodePropertyReferenceExpression(targetExpression, pd.Name);
                        var right = new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("resources"), "GetObject");
                        right.Parameters.Add(new CodePrimitiveExpression(name));
                        statements.Add(new CodeAssignStatement(left, new CodeCastExpression(typeof(byte[]), right)));
                    }
                    else
                    {
                        _memberCodeDomSerializer.Serialize(manager, value, descriptor, statements);
                    }
                }

                /// <summary>
                /// Whether a property is serialized at all is still decided by the wrapped
                /// serializer.
                /// </summary>
                public override bool ShouldSerialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
                {
                    return _memberCodeDomSerializer.ShouldSerialize(manager, value, descriptor);
                }
            }
        }
    }
}
