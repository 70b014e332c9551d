using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// One configured member of a model type; CreateDescriptor turns it into a PropertyDescriptor.
    /// </summary>
    internal abstract class ElementConfigurationBase
    {
        public abstract PropertyDescriptor CreateDescriptor();
    }

    /// <summary>
    /// Fluent configuration of one member: its JSON name, default, pattern, allowed values, value
    /// converter, serializer options and the token map of a member that takes several JSON shapes.
    /// </summary>
    internal class PropertyConfiguration<T> : ElementConfigurationBase
    {
        private readonly string memberName;
        private readonly bool isRequired;
        private readonly bool isList;
        private readonly ModelBuilder context;
        private string jsonName;
        private object defaultValue;
        private string pattern;
        private object[] enumValues;
        private bool isRaw;
        private bool isDictionary;
        private bool emptyArrayWhenMissing;
        private TypeMapping mapping;
        private IAutoIoSerializer options;
        private MemberGroup tokens;

        public PropertyConfiguration(string memberName, bool isRequired, bool isList, ModelBuilder context)
        {
            this.memberName = memberName;
            this.isRequired = isRequired;
            this.isList = isList;
            this.context = context;
        }

        /// <summary>
        /// The JSON name of the member; without one the member name is used.
        /// </summary>
        public PropertyConfiguration<T> Name(string name)
        {
            jsonName = name;
            return this;
        }

        public PropertyConfiguration<T> Default(object value)
        {
            defaultValue = value;
            return this;
        }

        /// <summary>
        /// A regular expression the value must match.
        /// </summary>
        public PropertyConfiguration<T> Pattern(string regex)
        {
            pattern = regex;
            return this;
        }

        public PropertyConfiguration<T> EnumType(params object[] values)
        {
            enumValues = values;
            return this;
        }

        /// <summary>
        /// The member is kept as raw JSON.
        /// </summary>
        public PropertyConfiguration<T> Raw()
        {
            isRaw = true;
            return this;
        }

        public PropertyConfiguration<T> AsDictionary()
        {
            isDictionary = true;
            return this;
        }

        public PropertyConfiguration<T> GetEmptyArrayWhenMissing()
        {
            emptyArrayWhenMissing = true;
            return this;
        }

        /// <summary>
        /// The value is stored as TJson and converted by TConverter.
        /// </summary>
        public PropertyConfiguration<T> WithConverter<TJson, TConverter>()
        {
            mapping = new TypeMapping(typeof(TConverter), typeof(TJson));
            return this;
        }

        public PropertyConfiguration<T> WithSerializer(IAutoIoSerializer serializer)
        {
            options = serializer;
            return this;
        }

        /// <summary>
        /// The member takes one of several JSON token kinds, each mapped to a member of T.
        /// </summary>
        public PropertyConfiguration<T> Configure(Action<TokenMapBuilder<T>> configure)
        {
            var map = new TokenMapBuilder<T>(context);
            configure(map);
            tokens = map.Build();
            return this;
        }

        public override PropertyDescriptor CreateDescriptor()
        {
            CacheableType target = CreateTarget();
            if (target != null)
            {
                target.Mapping = mapping;
                target.Options = options;
                if (isList) target = target.ToReadOnlyList();
            }
            var descriptor = new PropertyDescriptor(memberName, typeof(T), isList, target, context);
            descriptor.Name = jsonName ?? memberName;
            descriptor.IsRequired = isRequired;
            descriptor.DefaultValue = defaultValue;
            descriptor.Pattern = pattern;
            descriptor.EnumValues = enumValues;
            descriptor.IsRaw = isRaw;
            descriptor.IsDictionary = isDictionary;
            descriptor.EmptyArrayWhenMissing = emptyArrayWhenMissing;
            return descriptor;
        }

        /// <summary>
        /// A new description of the member's type, so that mappings set on it stay with this member;
        /// composite types are looked up in the registry when the descriptor is read (null here).
        /// </summary>
        private CacheableType CreateTarget()
        {
            if (tokens != null) return CacheableType.ForConverted<T>(tokens);
            Type type = typeof(T);
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (typeof(JToken).IsAssignableFrom(type)) return CacheableType.ForJToken<T>();
            if (underlying.IsEnum) return CacheableType.ForEnum<T>();
            if (underlying.IsPrimitive || underlying == typeof(string) || underlying == typeof(decimal) || underlying == typeof(DateTime))
                return CacheableType.ForScalar<T>();
            return null;
        }
    }

    /// <summary>
    /// A built member of a model type.
    /// </summary>
    internal class PropertyDescriptor
    {
        private readonly ModelBuilder context;
        private readonly Type memberType;
        private readonly bool isList;
        private CacheableType target;

        public PropertyDescriptor(string path, Type memberType, bool isList, CacheableType target, ModelBuilder context)
        {
            Path = path;
            this.memberType = memberType;
            this.isList = isList;
            this.target = target;
            this.context = context;
        }

        /// <summary>
        /// The member of the model type.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The JSON name.
        /// </summary>
        public string Name { get; set; }

        public bool IsRequired { get; set; }

        public object DefaultValue { get; set; }

        public string Pattern { get; set; }

        public object[] EnumValues { get; set; }

        public bool IsRaw { get; set; }

        public bool IsDictionary { get; set; }

        public bool EmptyArrayWhenMissing { get; set; }

        /// <summary>
        /// The member's type; a composite one is the entity registered for it (null until it is
        /// registered).
        /// </summary>
        public CacheableType Target
        {
            get
            {
                if (target == null && context != null)
                {
                    CacheableType entity = context.Registry.Find(memberType);
                    if (entity != null) target = isList ? entity.ToReadOnlyList() : entity;
                }
                return target;
            }
        }
    }

    /// <summary>
    /// A value conversion: the converter type and the type the value has in JSON.
    /// </summary>
    internal class TypeMapping
    {
        public TypeMapping(Type converterType, Type jsonType)
        {
            SourceType = converterType;
            TargetType = jsonType;
        }

        public Type SourceType { get; }

        public Type TargetType { get; }

        /// <summary>
        /// The converter's type name as the given formatter writes it.
        /// </summary>
        public string GetTypeName(Func<Type, string> formatter)
        {
            return formatter(SourceType);
        }
    }
}
