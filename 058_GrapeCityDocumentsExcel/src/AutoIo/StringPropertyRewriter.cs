/*
 * Gives string members found under each registered entity an XmlEntityEscaper mapping, unless the
 * entity type was excluded. Members are searched recursively through read-only list elements and
 * converter entry element types. ExcludeTypeOf finds the single registered rewriter and adds a
 * type to its exclusions, so it must run before Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class StringPropertyRewriter : ActionRule
    {
        readonly HashSet<Type> _excludedTypes = new HashSet<Type>();

        /// <summary>
        /// 该类型的string属性不使用转义转换器
        /// </summary>
        public void ExcludeType<T>()
        {
            _excludedTypes.Add(typeof(T));
        }

        public override void Apply(ModelBuilder modelBuilder)
        {
            foreach (var entity in modelBuilder.Registry.Entities)
            {
                // A type added through ExcludeType keeps its string members unmapped.
                if (_excludedTypes.Contains(entity.ValueType)) continue;

                // Members that already have a Mapping or Options are left unchanged. Because the
                // search is lazy, a member reached twice fails the check after its first
                // assignment.
                foreach (CacheableType member in GetMatchingMembers(entity, p => p.IsScalar &&
                    p.ValueType == typeof(string) && p.Mapping == null && p.Options == null))
                {
                    member.Mapping = new TypeMapping(typeof(XmlEntityEscaper), typeof(string));
                }
            }
        }

        /// <summary>
        /// 类型各属性中符合条件的类型
        /// </summary>
        private static IEnumerable<CacheableType> GetMatchingMembers(CacheableType type, Predicate<CacheableType> predicate)
        {
            foreach (var property in type.Properties)
            {
                // Only property targets are searched, not the entity type itself.
                var target = property.Target;
                foreach (var a in GetMembers(target))
                {
                    if (predicate(a))
                    {
                        yield return a;
                    }
                }
            }
        }
        /// <summary>
        /// 取到类型中所有可用的属性
        /// </summary>
        private static IEnumerable<CacheableType> GetMembers(CacheableType type)
        {
            //遍历元素类型
            if (type.IsReadOnlyList)
            {
                // Nested lists recurse, so list-of-list element types are reached too.
                foreach (var a in GetMembers(type.Element))
                {
                    yield return a;
                }
            }
            //遍历转换器的元素类型
            if (type.IsConverted)
            {
                foreach (var item in type.Converter.Entries)
                {
                    foreach (var prop in GetMembers(item.ElementConverter))
                        yield return prop;
                }
            }
            //本身
            yield return type;
        }
    }

    internal static class TypeExclusionExtensions
    {
        public static void ExcludeTypeOf<T>(this MemberListBuilder<T> builder)
        {
            // Single throws unless exactly one StringPropertyRewriter is among the definitions.
            var rewriter = builder.Context.Metadata.Definitions.OfType<StringPropertyRewriter>().Single();
            rewriter.ExcludeType<T>();
        }
    }
}
