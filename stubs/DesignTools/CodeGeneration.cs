// Stand-in for the design server's code generation, which Visual Studio's designer loader asks for when it saves a
// form: each component of the design container is written by the CodeDom serializer its type names. A
// [DesignerSerializer] name is routed to the server-side type as the SDK's type routing does (or, where no
// provider routes it, found by its full name in the server's assemblies, as the server's type resolution does);
// other types get System.Design's own CodeDom serializers, but for a plain object (no component, no converter to an
// expression), which Mono's System.Design serializes again and again without end: it is made in a local variable of
// its own, with its properties set, before the components' statements (as the designer writes locals). The components'
// creations come first, as the designer orders them. The statements come back as C#, the body of InitializeComponent.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using Microsoft.DotNet.DesignTools.TypeRouting;

namespace Microsoft.DotNet.DesignTools.Runtime.Infrastructure
{
    public sealed partial class DesignToolsServer
    {
        /// <summary>The designer code of the container's components, in the container's order.</summary>
        /// <param name="errors">What couldn't be written (as the designer's error list shows it); the rest is written.</param>
        public string WriteDesignerCode(IContainer container, out IList<object> errors)
        {
            var manager = new DesignerSerializationManager(new ContainerServices(container));
            var locals = new Locals();
            var statements = new CodeStatementCollection();
            var creations = new CodeStatementCollection();
            using (manager.CreateSession())
            {
                IDesignerSerializationManager m = new SdkSerializationManager(manager, container);
                m.Context.Append(locals);
                m.AddSerializationProvider(new RoutingSerializationProvider(_assemblies));
                foreach (IComponent component in container.Components)
                {
                    var serializer = (System.ComponentModel.Design.Serialization.CodeDomSerializer)m.GetSerializer(component.GetType(), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))
                        ?? throw new InvalidOperationException($"No CodeDom serializer for {component.GetType()}.");
                    if (serializer.Serialize(m, component) is CodeStatementCollection result)
                    {
                        // The component's creation (this.name = new T()) goes before every component's settings, as the
                        // designer writes it; a serializer that inserts settings at the top of the component's own
                        // statements then still sets them on the created component.
                        foreach (CodeStatement statement in result)
                            if (statement is CodeAssignStatement assign && assign.Right is CodeObjectCreateExpression
                                && assign.Left is CodeFieldReferenceExpression field && field.FieldName == m.GetName(component))
                                creations.Add(statement);
                            else
                                statements.Add(statement);
                    }
                }
                errors = manager.Errors.Cast<object>().ToList();
            }
            var code = new StringWriter();
            var generator = new CSharpCodeProvider();
            foreach (CodeStatement statement in creations)
                generator.GenerateCodeFromStatement(statement, code, new CodeGeneratorOptions());
            foreach (CodeStatement statement in locals.Statements)
                generator.GenerateCodeFromStatement(statement, code, new CodeGeneratorOptions());
            foreach (CodeStatement statement in statements)
                generator.GenerateCodeFromStatement(statement, code, new CodeGeneratorOptions());
            return code.ToString();
        }

        /// <summary>The local variables of the plain objects written so far, and their statements.</summary>
        private sealed class Locals
        {
            public readonly CodeStatementCollection Statements = new CodeStatementCollection();
            public readonly HashSet<string> Names = new HashSet<string>();
        }

        /// <summary>Writes a plain object into a local variable of its own and stands for it by that variable.</summary>
        private sealed class LocalVariableCodeDomSerializer : System.ComponentModel.Design.Serialization.CodeDomSerializer
        {
            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                var locals = (Locals)manager.Context[typeof(Locals)];
                Type type = value.GetType();
                string stem = char.ToLowerInvariant(type.Name[0]) + type.Name.Substring(1), name;
                for (int i = 1; !locals.Names.Add(name = stem + i); i++) { }
                var variable = new CodeVariableReferenceExpression(name);
                locals.Statements.Add(new CodeVariableDeclarationStatement(type, name, new CodeObjectCreateExpression(type)));
                SetExpression(manager, value, variable);
                // Each property that differs from its default and has an expression is set on the variable; one with
                // none (no constructor or converter) is left out.
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value, new Attribute[] { DesignOnlyAttribute.No }))
                {
                    if (property.IsReadOnly || property.SerializationVisibility != DesignerSerializationVisibility.Visible || !property.ShouldSerializeValue(value))
                        continue;
                    CodeExpression expression = SerializeToExpression(manager, property.GetValue(value));
                    if (expression != null)
                        locals.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, property.Name), expression));
                }
                return variable;
            }
        }

        private sealed class ContainerServices : IServiceProvider
        {
            private readonly IContainer _container;
            public ContainerServices(IContainer container) => _container = container;
            public object GetService(Type serviceType) => serviceType == typeof(IContainer) ? _container : null;
        }

        private sealed class SystemCodeDomSerializer : Serialization.CodeDomSerializer
        {
            private readonly System.ComponentModel.Design.Serialization.CodeDomSerializer _system;
            public SystemCodeDomSerializer(System.ComponentModel.Design.Serialization.CodeDomSerializer system) => _system = system;
            public override object Serialize(IDesignerSerializationManager manager, object value) => _system.Serialize(manager, value);
            public override object Deserialize(IDesignerSerializationManager manager, object codeObject) => _system.Deserialize(manager, codeObject);
        }

        /// <summary>
        /// The serialization manager as the SDK's serializers see it: an SDK serializer that System.Design's ask for
        /// (found by its [DesignerSerializer] name) comes wrapped so that it finds its expression context.
        /// </summary>
        private sealed class SdkSerializationManager : IDesignerSerializationManager
        {
            private readonly IDesignerSerializationManager _manager;
            private readonly IContainer _container;
            private readonly Dictionary<string, object> _named = new Dictionary<string, object>();

            public SdkSerializationManager(IDesignerSerializationManager manager, IContainer container)
            {
                _manager = manager;
                _container = container;
            }

            public object GetSerializer(Type objectType, Type serializerType)
            {
                object serializer = _manager.GetSerializer(objectType, serializerType);
                return serializer is Serialization.CodeDomSerializer sdk && serializerType == typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)
                    ? new SdkCodeDomSerializer(sdk) : serializer;
            }

            public ContextStack Context => _manager.Context;
            public PropertyDescriptorCollection Properties => _manager.Properties;
            public event ResolveNameEventHandler ResolveName { add => _manager.ResolveName += value; remove => _manager.ResolveName -= value; }
            public event EventHandler SerializationComplete { add => _manager.SerializationComplete += value; remove => _manager.SerializationComplete -= value; }
            public void AddSerializationProvider(IDesignerSerializationProvider provider) => _manager.AddSerializationProvider(provider);
            public object CreateInstance(Type type, System.Collections.ICollection arguments, string name, bool addToContainer) => _manager.CreateInstance(type, arguments, name, addToContainer);
            // Mono's manager looks names up in a designer host's container only: here the container is the form's.
            public object GetInstance(string name) => _named.TryGetValue(name, out object value) ? value : _container.Components[name];
            public string GetName(object value) => _manager.GetName(value);
            public Type GetType(string typeName) => _manager.GetType(typeName);
            public void RemoveSerializationProvider(IDesignerSerializationProvider provider) => _manager.RemoveSerializationProvider(provider);
            public void ReportError(object errorInformation) => _manager.ReportError(errorInformation);
            public void SetName(object instance, string name)
            {
                _manager.SetName(instance, name);
                _named[name] = instance;
            }
            public object GetService(Type serviceType) => _manager.GetService(serviceType);
        }

        /// <summary>An SDK serializer asked for by System.Design's: it finds the expression it writes against under the SDK's context.</summary>
        private sealed class SdkCodeDomSerializer : System.ComponentModel.Design.Serialization.CodeDomSerializer
        {
            private readonly Serialization.CodeDomSerializer _sdk;
            public SdkCodeDomSerializer(Serialization.CodeDomSerializer sdk) => _sdk = sdk;

            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                var context = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
                if (context == null)
                    return _sdk.Serialize(manager, value);
                manager.Context.Push(new Serialization.ExpressionContext(context.Expression, context.ExpressionType, context.Owner ?? value, context.PresetValue));
                try { return _sdk.Serialize(manager, value); }
                finally { manager.Context.Pop(); }
            }

            public override object Deserialize(IDesignerSerializationManager manager, object codeObject) => _sdk.Deserialize(manager, codeObject);
        }

        private sealed class RoutingSerializationProvider : IDesignerSerializationProvider
        {
            private readonly IEnumerable<Assembly> _assemblies;
            private readonly TypeRouter _router;
            // System.Design's provider of its CodeDom serializers (properties, collections, components, primitives),
            // which a designer loader adds; it isn't public.
            private readonly IDesignerSerializationProvider _codeDom = (IDesignerSerializationProvider)Activator.CreateInstance(
                typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer).Assembly.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider"), true);

            public RoutingSerializationProvider(IEnumerable<Assembly> assemblies)
            {
                _assemblies = assemblies;
                _router = new TypeRouter(assemblies);
            }

            public object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
            {
                foreach (DesignerSerializerAttribute attribute in objectType?.GetCustomAttributes(typeof(DesignerSerializerAttribute), true) ?? new object[0])
                {
                    string name = attribute.SerializerTypeName.Split(',')[0].Trim();
                    Type type = _router.Resolve(TypeRoutingKind.DesignerSerializer, name)
                        ?? _assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                    if (type != null && serializerType.IsAssignableFrom(type))
                        return Activator.CreateInstance(type, true);
                }
                // The SDK's serializer asked for a type that only System.Design serializes (a control): that one stands for it.
                if (currentSerializer == null && serializerType == typeof(Serialization.CodeDomSerializer))
                    return manager.GetSerializer(objectType, typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer)) is System.ComponentModel.Design.Serialization.CodeDomSerializer system
                        ? new SystemCodeDomSerializer(system) : null;
                object serializer = currentSerializer ?? _codeDom.GetSerializer(manager, currentSerializer, objectType, serializerType);
                return serializer?.GetType() == typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer) && !typeof(IComponent).IsAssignableFrom(objectType)
                    && objectType.GetConstructor(Type.EmptyTypes) != null ? new LocalVariableCodeDomSerializer() : serializer;
            }
        }
    }
}
