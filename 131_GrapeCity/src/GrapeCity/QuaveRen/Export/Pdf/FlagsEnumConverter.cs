/*
 * Lets a property grid edit a flags enum as a set of boolean sub-properties, one per nonzero
 * member. GetProperties builds an EnumFieldDescriptor for each such member. A descriptor reads its
 * bit with a bitwise AND. It writes by changing the boxed enum's underlying field, then assigns
 * that box back to the owning property through the descriptor context. The int casts unbox the
 * enum, so this works only for enums whose underlying type is int.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal sealed class FlagsEnumConverter : EnumConverter
    {
        public FlagsEnumConverter(Type type)
            : base(type)
        { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var valueType = value.GetType();

            var values = Enum.GetValues(valueType);
            var names = Enum.GetNames(valueType);

            if (names != null && values != null)
            {
                var collection = new PropertyDescriptorCollection(null);
                for (var i = 0; i < names.Length; i++)
                {
                    // A zero member is skipped because its AND with any value is zero, so it could
                    // never read as set.
                    if (((int)values.GetValue(i)) != 0)
                        collection.Add(new EnumFieldDescriptor(valueType, names[i], context));
                }
                return collection;
            }
            return base.GetProperties(context, value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        private sealed class EnumFieldDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            private readonly ITypeDescriptorContext _context;

            public EnumFieldDescriptor(Type componentType, string name, ITypeDescriptorContext context)
                : base(componentType, name, typeof(bool))
            {
                _context = context;
            }

            public override string DisplayName
            {
                get
                {
                    // Looks up the resource key TypeName_MemberName and falls back to the member
                    // name when no text exists.
                    return Resources.ResourceManager.GetString(ComponentType.Name + "_" + Name) ?? base.DisplayName;
                }
            }

            public override object GetValue(object component)
            {
                // For a component value of 5, the member 4 reads true and the member 2 reads
                // false.
                return ((int)component & (int)Enum.Parse(ComponentType, Name)) != 0;
            }

            public override void SetValue(object component, object value)
            {
                int toSetValue;
                if ((bool)value)
                    toSetValue = (int)component | (int)Enum.Parse(ComponentType, Name);
                else
                    toSetValue = (int)component & (~(int)Enum.Parse(ComponentType, Name));
                // Setting member 2 to true on 5 stores 7, and clearing member 4 on 5 stores 1. The
                // write goes into the boxed object itself through its value__ field.
                component.GetType().GetField("value__", BindingFlags.Instance | BindingFlags.Public).SetValue(component, toSetValue);
                // Pushing the changed box to the owning property is what makes the edit stick, so
                // the descriptor needs a context with a property descriptor and an instance.
                _context.PropertyDescriptor.SetValue(_context.Instance, component);
            }
        }
    }
}
