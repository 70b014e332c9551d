using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Dynamic
{
    /// <summary>
    /// A kind of object that declares dynamic properties (layout engines declare the properties
    /// their children carry). Types may derive from others.
    /// </summary>
    internal sealed class DynamicType
    {
        private static readonly Dictionary<Type, DynamicType> _types = new Dictionary<Type, DynamicType>();

        private DynamicType(Type systemType, DynamicType[] baseTypes)
        {
            SystemType = systemType;
            BaseTypes = baseTypes ?? new DynamicType[0];
        }

        public Type SystemType { get; }

        public DynamicType[] BaseTypes { get; }

        public string Name => SystemType.Name;

        public static DynamicType Declare(Type systemType)
        {
            return Declare(systemType, new DynamicType[0]);
        }

        /// <summary>Declares the dynamic type of a class once; declaring it again gives the same instance.</summary>
        public static DynamicType Declare(Type systemType, DynamicType[] baseTypes)
        {
            lock (_types)
            {
                DynamicType type;
                if (!_types.TryGetValue(systemType, out type))
                {
                    type = new DynamicType(systemType, baseTypes);
                    _types.Add(systemType, type);
                }
                return type;
            }
        }

        public bool IsSubclassOf(DynamicType type)
        {
            foreach (DynamicType baseType in BaseTypes)
            {
                if (baseType == type || baseType.IsSubclassOf(type))
                    return true;
            }
            return false;
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// A property that one type declares and any element can carry (a layout's row or column of a
    /// child). An element that never set it reads the default value.
    /// </summary>
    internal sealed class DynamicProperty
    {
        private static readonly IdGenerator<uint> _idGenerator = new IdGenerator<uint>();

        private DynamicProperty(string name, DynamicType ownerType, Type propertyType, object defaultValue)
        {
            Id = _idGenerator.Generate();
            Name = name;
            OwnerType = ownerType;
            PropertyType = propertyType;
            DefaultValue = defaultValue;
        }

        public uint Id { get; }

        public string Name { get; }

        public DynamicType OwnerType { get; }

        public Type PropertyType { get; }

        /// <summary>The value an element reads before it sets one: default of the property type unless declared.</summary>
        public object DefaultValue { get; }

        public static DynamicProperty Declare(string name, DynamicType ownerType, Type propertyType)
        {
            return Declare(name, ownerType, propertyType, propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null);
        }

        public static DynamicProperty Declare(string name, DynamicType ownerType, Type propertyType, object defaultValue)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (propertyType == null)
                throw new ArgumentNullException(nameof(propertyType));
            return new DynamicProperty(name, ownerType, propertyType, defaultValue);
        }

        /// <summary>The property's metadata as a type sees it: no type overrides the declared default, so it is the property.</summary>
        public DynamicProperty GetPropertyMetadata(DynamicType type) => this;

        /// <summary>Checks that a value can be stored in the property.</summary>
        public bool IsValidValue(object value)
        {
            return value == null ? !PropertyType.IsValueType || Nullable.GetUnderlyingType(PropertyType) != null : PropertyType.IsInstanceOfType(value);
        }

        public override string ToString() => Name;
    }

    /// <summary>An object with a dynamic type, such as a layout engine.</summary>
    internal abstract class DynamicObject
    {
        public abstract DynamicType GetDynamicType();
    }

    /// <summary>What a type declares for a dynamic method. No metadata is recorded: DynamicMethod.GetMethodMetadata gives null.</summary>
    internal class DynamicMethodMetadata
    {
    }
}
