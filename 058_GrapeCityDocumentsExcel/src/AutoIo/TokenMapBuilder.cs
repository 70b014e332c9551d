using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Maps the JSON token kinds a member may take to members of T: each AddToken gives the member
    /// list that one kind fills.
    /// </summary>
    internal class TokenMapBuilder<T>
    {
        private readonly ModelBuilder context;
        private readonly List<KeyValuePair<JTokenType, MemberListBuilder<T>>> tokens = new List<KeyValuePair<JTokenType, MemberListBuilder<T>>>();

        public TokenMapBuilder(ModelBuilder context)
        {
            this.context = context;
        }

        public MemberListBuilder<T> AddToken(JTokenType tokenType)
        {
            var members = new MemberListBuilder<T>(context);
            tokens.Add(new KeyValuePair<JTokenType, MemberListBuilder<T>>(tokenType, members));
            return members;
        }

        public MemberGroup Build()
        {
            var entries = new List<TokenEntry>();
            var all = new List<PropertyDescriptor>();
            foreach (var token in tokens)
            {
                foreach (var member in token.Value.Build().Properties)
                {
                    entries.Add(new TokenEntry(token.Key, member));
                    all.Add(member);
                }
            }
            return new MemberGroup(entries, CacheableType.ForComposite<T>(all.ToArray(), null));
        }
    }

    /// <summary>
    /// The token map of a converted type: one entry per JSON token kind, and the composite type
    /// that holds all their members.
    /// </summary>
    internal class MemberGroup
    {
        public MemberGroup(IReadOnlyList<TokenEntry> entries, CacheableType composite)
        {
            Entries = entries;
            Composite = composite;
        }

        public IReadOnlyList<TokenEntry> Entries { get; }

        public CacheableType Composite { get; }
    }

    internal class TokenEntry
    {
        public TokenEntry(JTokenType tokenType, PropertyDescriptor member)
        {
            TokenType = tokenType;
            Member = member;
        }

        public JTokenType TokenType { get; }

        public PropertyDescriptor Member { get; }

        /// <summary>
        /// The type of the member that this token kind fills.
        /// </summary>
        public CacheableType ElementConverter => Member.Target;
    }
}
