// Stand-in for Visual Studio's XAML designer metadata API (Microsoft.Windows.Design.Metadata and the
// ToolboxBrowsableAttribute of Microsoft.Windows.Design), which comes with Visual Studio: the designer
// reads a design assembly's IProvideAttributeTable and asks the table for the attributes of a type
// or of one of its members. Only what the viewers' metadata builders call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design
{
    /// <summary>Whether a control is offered in the designer's toolbox.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxBrowsableAttribute : Attribute
    {
        public static readonly ToolboxBrowsableAttribute Yes = new ToolboxBrowsableAttribute(true);
        public static readonly ToolboxBrowsableAttribute No = new ToolboxBrowsableAttribute(false);

        public ToolboxBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; }
    }
}

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>Implemented by a design assembly: the designer reads its attribute table.</summary>
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    public delegate void AttributeCallback(AttributeCallbackBuilder builder);

    /// <summary>Collects the attributes that a callback gives a type and its members.</summary>
    public sealed class AttributeCallbackBuilder
    {
        internal AttributeCallbackBuilder(Type callbackType)
        {
            CallbackType = callbackType;
        }

        public Type CallbackType { get; }

        internal List<Attribute> TypeAttributes { get; } = new List<Attribute>();
        internal Dictionary<string, List<Attribute>> MemberAttributes { get; } = new Dictionary<string, List<Attribute>>();

        public void AddCustomAttributes(params Attribute[] attributes)
        {
            TypeAttributes.AddRange(attributes);
        }

        public void AddCustomAttributes(string memberName, params Attribute[] attributes)
        {
            if (!MemberAttributes.TryGetValue(memberName, out List<Attribute> list))
                MemberAttributes[memberName] = list = new List<Attribute>();
            list.AddRange(attributes);
        }
    }

    /// <summary>
    /// The attributes of types and members that a design assembly adds; a type's callbacks run the
    /// first time its attributes are asked for.
    /// </summary>
    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, List<AttributeCallback>> callbacks;
        private readonly Dictionary<Type, AttributeCallbackBuilder> built = new Dictionary<Type, AttributeCallbackBuilder>();

        internal AttributeTable(Dictionary<Type, List<AttributeCallback>> callbacks)
        {
            this.callbacks = callbacks;
        }

        public IEnumerable<Type> AttributedTypes => callbacks.Keys;

        public IEnumerable<object> GetCustomAttributes(Type type)
        {
            return Build(type)?.TypeAttributes ?? Enumerable.Empty<Attribute>();
        }

        public IEnumerable<object> GetCustomAttributes(Type ownerType, string memberName)
        {
            AttributeCallbackBuilder builder = Build(ownerType);
            return builder != null && builder.MemberAttributes.TryGetValue(memberName, out List<Attribute> list) ? list : Enumerable.Empty<Attribute>();
        }

        private AttributeCallbackBuilder Build(Type type)
        {
            if (!callbacks.TryGetValue(type, out List<AttributeCallback> list))
                return null;
            if (!built.TryGetValue(type, out AttributeCallbackBuilder builder))
            {
                built[type] = builder = new AttributeCallbackBuilder(type);
                foreach (AttributeCallback callback in list)
                    callback(builder);
            }
            return builder;
        }
    }

    /// <summary>Gathers callbacks by type and makes the table.</summary>
    public class AttributeTableBuilder
    {
        private readonly Dictionary<Type, List<AttributeCallback>> callbacks = new Dictionary<Type, List<AttributeCallback>>();

        public void AddCallback(Type type, AttributeCallback callback)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (!callbacks.TryGetValue(type, out List<AttributeCallback> list))
                callbacks[type] = list = new List<AttributeCallback>();
            list.Add(callback ?? throw new ArgumentNullException(nameof(callback)));
        }

        public AttributeTable CreateTable()
        {
            return new AttributeTable(callbacks.ToDictionary(p => p.Key, p => p.Value.ToList()));
        }
    }
}
