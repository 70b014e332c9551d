/*
 * Describes one type in the AutoIo model graph. Static factories create an entry for a scalar,
 * JToken, converted, enum or composite CLR type, and ToReadOnlyList wraps any entry as a read-only
 * list whose Element points back to the item type. Each factory records a category flag, the CLR
 * ValueType and a flat TypeName built by TypeNameFormatter. Composites also carry their
 * PropertyDescriptor array and an Item reference. Alias, Names, Accessor, Mapping and Options stay
 * writable and are filled in after creation, as MemberListBuilder.Build does. The nested comparer
 * treats two enum entries as equal when they wrap the same CLR type.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class CacheableType
    {
        private bool isReadOnlyList;
        private bool isScalar;
        private bool isConverted;
        private bool isJToken;
        private string typeName;
        private CacheableType element;
        private MemberGroup converter;
        private Type valueType;
        private bool isEnum;
        private bool isComposite;
        private string alias;
        private PropertyDescriptor[] properties;
        private CacheableType item;
        private TypeMapping mapping;
        private IAutoIoSerializer options;
        private HashSet<string> names;
        private PropertyDescriptor accessor;

        /// <summary>
        /// Kept protected so that, outside subclasses, instances come only from the factories
        /// below. Each factory sets exactly one of the Is* flags, so at most one category is true
        /// on a factory-made instance.
        /// </summary>
        protected CacheableType() { }

        public bool IsReadOnlyList
        {
            get => isReadOnlyList;
            private set => isReadOnlyList = value;
        }

        public bool IsScalar
        {
            get => isScalar;
            private set => isScalar = value;
        }

        public bool IsConverted
        {
            get => isConverted;
            private set => isConverted = value;
        }

        public bool IsJToken
        {
            get => isJToken;
            private set => isJToken = value;
        }

        /// <summary>
        /// True only once Accessor is set. MemberListBuilder.Build copies the descriptor made by
        /// WithJObject here and leaves it null when WithJObject was never called.
        /// </summary>
        public bool HasAccessor
        {
            get => Accessor != null;
        }

        public string TypeName
        {
            get => typeName;
            private set => typeName = value;
        }

        /// <summary>
        /// If current type is one of the Readonly array types, then refer to its original
        /// </summary>
        public CacheableType Element
        {
            get => element;
            private set => element = value;
        }

        public MemberGroup Converter
        {
            get => converter;
            private set => converter = value;
        }

        /// <summary>
        /// If valid, a runtime type tightly bound to current AutoIo term
        /// </summary>
        public Type ValueType
        {
            get => valueType;
            private set => valueType = value;
        }

        public bool IsEnum
        {
            get => isEnum;
            private set => isEnum = value;
        }

        public bool IsComposite
        {
            get => isComposite;
            private set => isComposite = value;
        }

        /// <summary>
        /// Alias, Mapping, Options, Names and Accessor have public setters, unlike the flags above,
        /// because they are assigned after a factory has built the instance.
        /// </summary>
        public string Alias
        {
            get => alias;
            set => alias = value;
        }

        /// <summary>
        /// If this is an aggregate type, then this lists all members
        /// </summary>
        public PropertyDescriptor[] Properties
        {
            get => properties;
            private set => properties = value;
        }

        public CacheableType Item
        {
            get => item;
            private set => item = value;
        }

        public TypeMapping Mapping
        {
            get => mapping;
            set => mapping = value;
        }

        public IAutoIoSerializer Options
        {
            get => options;
            set => options = value;
        }

        public HashSet<string> Names
        {
            get => names;
            set => names = value;
        }

        public PropertyDescriptor Accessor
        {
            get => accessor;
            set => accessor = value;
        }

        /// <summary>
        /// Make a readonly array of current type.
        /// </summary>
        /// <returns></returns>
        public CacheableType ToReadOnlyList()
        {
            // Closes the open IReadOnlyList<> over ValueType, so a ValueType of int yields
            // IReadOnlyList<int>. MakeGenericType throws if ValueType is null, so this entry must
            // come from a factory that sets it.
            var rocType = typeof(IReadOnlyList<object>).GetGenericTypeDefinition().MakeGenericType(new Type[] { ValueType });
            // Each call returns a fresh instance. Its Element points back to this entry so
            // consumers can reach the item type, and its name is the item's TypeName prefixed with
            // IReadOnlyListOf.
            return new CacheableType { IsReadOnlyList = true, TypeName = "IReadOnlyListOf" + TypeName, ValueType = rocType, Element = this };
        }

        public static CacheableType ForScalar<T>()
        {
            return new CacheableType { IsScalar = true, TypeName = TypeNameFormatter.ToFlatName(typeof(T)), ValueType = typeof(T) };
        }

        public static CacheableType ForJToken<T>()
        {
            // T must be JToken or derive from it (JObject, JArray and so on); otherwise the
            // factory throws instead of returning an entry.
            if (typeof(Newtonsoft.Json.Linq.JToken).IsAssignableFrom(typeof(T)) == false)
            {
                throw new InvalidOperationException($"Type of the property is not JToken.");
            }
            return new CacheableType { IsJToken = true, TypeName = TypeNameFormatter.ToFlatName(typeof(T)), ValueType = typeof(T) };
        }

        public static CacheableType ForConverted<T>(MemberGroup group)
        {
            // The MemberGroup is stored as Converter so that readers of a converted entry find the
            // conversion members next to the CLR type T.
            return new CacheableType { IsConverted = true, Converter = group, TypeName = TypeNameFormatter.ToFlatName(typeof(T)), ValueType = typeof(T) };
        }

        /// <summary>
        /// Create a new enum type
        /// </summary>
        public static CacheableType ForEnum<T>()
        {
            return ForEnumType(typeof(T));
        }

        /// <summary>
        /// Create a new enum type from a CLR type of an enum type
        /// </summary>
        public static CacheableType ForEnumType(Type type)
        {
            return new CacheableType { IsEnum = true, ValueType = type, TypeName = TypeNameFormatter.ToFlatName(type) };
        }

        /// <summary>
        /// Create a new class type
        /// </summary>
        public static CacheableType ForComposite<T>(PropertyDescriptor[] members, CacheableType parent)
        {
            // Properties keep the order of the members array, and the parent argument is stored as
            // Item. MemberListBuilder passes null here unless OfType was called.
            return new CacheableType { IsComposite = true, ValueType = typeof(T), TypeName = TypeNameFormatter.ToFlatName(typeof(T)), Properties = members, Item = parent };
        }

        public static IEqualityComparer<CacheableType> Comparer => comparer;

        private static readonly IEqualityComparer<CacheableType> comparer = new TypeComparer();

        private class TypeComparer : IEqualityComparer<CacheableType>
        {
            public bool Equals(CacheableType x, CacheableType y)
            {
                if (x == y) return true;
                if (x == null || y == null) return false;
                // Distinct instances compare equal only when both are enums wrapping the same CLR
                // type. Two separate non-enum entries are never equal, even with identical names.
                return x.IsEnum && y.IsEnum && x.ValueType == y.ValueType;
            }

            /// <summary>
            /// Hashing by TypeName keeps equal enum entries in one bucket as long as the same CLR
            /// type always produces the same flat name. A null TypeName hashes to 0.
            /// </summary>
            public int GetHashCode(CacheableType obj) => obj.TypeName?.GetHashCode() ?? 0;
        }
    }

}
