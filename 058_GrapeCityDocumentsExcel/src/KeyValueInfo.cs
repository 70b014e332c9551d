using System;
using System.Collections.Generic;
using System.Reflection;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Reflection info for one closed type read and written member by member (KeyValuePairConverter:
    /// KeyValuePair&lt;K,V&gt; with its Key and Value properties and its (key, value) constructor).
    /// Written from that caller.
    /// </summary>
    internal class KeyValueInfo
    {
        private readonly Dictionary<string, PropertyInfo> members = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
        private readonly Func<object[], object> creator;

        private KeyValueInfo(Func<object[], object> creator)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Builds the info for <paramref name="type"/>: each name must be a readable public instance
        /// property; <paramref name="constructor"/> (may be null) creates instances from arguments
        /// in the order the caller passes them.
        /// </summary>
        public static KeyValueInfo Create(Type type, ConstructorInfo constructor, params string[] memberNames)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            Func<object[], object> create = null;
            if (constructor != null)
            {
                create = args => constructor.Invoke(args);
            }

            var info = new KeyValueInfo(create);
            foreach (string name in memberNames)
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanRead)
                {
                    throw new ArgumentException("Type '" + type.FullName + "' has no readable property '" + name + "'.", nameof(memberNames));
                }
                info.members[name] = property;
            }
            return info;
        }

        /// <summary>The creator built from the constructor; throws when the type had none.</summary>
        public Func<object[], object> GetCreator()
        {
            if (creator == null)
            {
                throw new InvalidOperationException("No constructor to create the value with.");
            }
            return creator;
        }

        public object GetValue(object target, string member)
        {
            return GetMember(member).GetValue(target, null);
        }

        public Type GetMemberType(string member)
        {
            return GetMember(member).PropertyType;
        }

        private PropertyInfo GetMember(string member)
        {
            PropertyInfo property;
            if (!members.TryGetValue(member, out property))
            {
                throw new ArgumentException("Unknown member '" + member + "'.", nameof(member));
            }
            return property;
        }
    }
}
