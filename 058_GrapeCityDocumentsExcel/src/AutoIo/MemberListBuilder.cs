/*
 * Collects a fluent description of the members of T and turns it into a composite CacheableType.
 * Required, Optional, Many and RequiredMany each read a property name from a lambda and append a
 * PropertyConfiguration, which they return so the caller can configure it further. Ignore, Named,
 * WithJObject and OfType record settings on the builder itself and return it for chaining. Build
 * then asks each stored configuration for its descriptor, in the order added, and copies the
 * ignored names, alias and JObject accessor onto the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class MemberListBuilder<T>
    {
        private Type baseType;
        private string alias;
        private PropertyDescriptor accessor;
        private readonly ModelBuilder context;
        /// <summary>
        /// Holds the configurations in the order the member methods were called; Build keeps that
        /// order in Properties.
        /// </summary>
        private readonly List<ElementConfigurationBase> members = new List<ElementConfigurationBase>();
        private readonly HashSet<string> ignoredNames = new HashSet<string>();

        public MemberListBuilder(ModelBuilder context)
        {
            this.context = context;
        }

        public ModelBuilder Context
        {
            get => context;
        }

        public CacheableType Build()
        {
            CacheableType parent = null;
            // Only OfType sets baseType; without it the composite's Item stays null.
            if (baseType != null)
            {
                parent = CacheableType.ForEnumType(baseType);
            }

            // CreateDescriptor runs again on every Build call, and ToArray gives each built type
            // its own descriptor array.
            var result = CacheableType.ForComposite<T>(members.Select(x => x.CreateDescriptor()).ToArray(), parent);
            // The set itself is handed over, not copied, so Ignore calls made after Build still
            // change Names on a type already built.
            result.Names = ignoredNames;
            result.Alias = alias;
            result.Accessor = accessor;
            return result;
        }

        public PropertyConfiguration<TProperty> Required<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return AddMember<TProperty>(property, true, false);
        }

        public PropertyConfiguration<TProperty> Optional<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return AddMember<TProperty>(property, false, false);
        }

        public MemberListBuilder<T> WithJObject<TProperty>(Expression<Func<T, TProperty>> property) where TProperty : JObject
        {
            // The JObject property is not added to members, so it never appears in Properties. It
            // becomes the single Accessor instead, and a second WithJObject call replaces the
            // first.
            var configuration = new PropertyConfiguration<TProperty>(GetMemberName(property), false, false, Context);
            configuration.AsDictionary();
            accessor = configuration.CreateDescriptor();
            return this;
        }

        public MemberListBuilder<T> Ignore<TProperty>(Expression<Func<T, TProperty>> property)
        {
            var name = GetMemberName(property);
            // Duplicate names collapse in the HashSet, so ignoring the same property twice has no
            // further effect.
            ignoredNames.Add(name);
            return this;
        }

        public MemberListBuilder<T> Named(string name)
        {
            // Only the last Named call counts, because each call overwrites the alias.
            alias = name;
            return this;
        }

        public PropertyConfiguration<TItem> Many<TItem>(Expression<Func<T, IReadOnlyList<TItem>>> property)
        {
            // Many and RequiredMany pass the list's item type TItem, not the list type, with
            // isList true. Only RequiredMany marks the member as required.
            return AddMember<TItem>(property, false, true);
        }

        public PropertyConfiguration<TItem> RequiredMany<TItem>(Expression<Func<T, IReadOnlyList<TItem>>> property)
        {
            return AddMember<TItem>(property, true, true);
        }

        private PropertyConfiguration<TProperty> AddMember<TProperty>(LambdaExpression property, bool isRequired, bool isList)
        {
            var configuration = new PropertyConfiguration<TProperty>(GetMemberName(property), isRequired, isList, Context);
            members.Add(configuration);
            return configuration;
        }

        private string GetMemberName(LambdaExpression expression)
        {
            // Takes the outermost member of the lambda body: x => x.Name gives Name, and x =>
            // x.Font.Size gives Size.
            if (expression.Body is MemberExpression member)
            {
                return member.Member.Name;
            }
            // Bodies that are not a member access, such as a method call or x => x itself, end
            // here with an ArgumentException.
            throw new ArgumentException("The input expression is not property access expression.");
        }

        public MemberListBuilder<T> OfType<TBase>()
        {
            baseType = typeof(TBase);
            return this;
        }
    }

}
