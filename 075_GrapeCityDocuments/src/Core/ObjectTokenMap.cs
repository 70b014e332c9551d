/*
 * Static lookup tables linking a content type, a single character and a short token for
 * paragraphs, line breaks, page breaks and section breaks. Each entry is one tuple stored in three
 * dictionaries, keyed by type, character and token, so any one of the three finds the other two.
 * The static constructor fills the tables once, and the other methods only read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal static class ObjectTokenMap
    {
        private static readonly Dictionary<Type, (Type, char, string)> byType = new Dictionary<Type, (Type, char, string)>();
        private static readonly Dictionary<char, (Type, char, string)> byChar = new Dictionary<char, (Type, char, string)>();
        private static readonly Dictionary<string, (Type, char, string)> byToken = new Dictionary<string, (Type, char, string)>();

        static ObjectTokenMap()
        {
            // Dictionary.Add throws on a repeated type, character or token, and a throw here would
            // make the type fail to initialize.
            Add(typeof(Paragraph), '\uE00D', "&p");
            Add(typeof(ObjectTokenMap.LineBreakMarker), '\n', "&l");
            Add(typeof(ObjectTokenMap.PageBreakMarker), '\u000C', "&m");
            Add(typeof(SectionBreak), '\uE00F', "&b");
        }

        public static string TokenOf(Type type)
        {
            // The lookup methods use the dictionary indexer, so an unknown key throws
            // KeyNotFoundException. ContainsType and ContainsToken allow a check first.
            return byType[type].Item3;
        }

        public static char CharOf(Type type)
        {
            return byType[type].Item2;
        }

        public static Type TypeOfToken(string token)
        {
            return byToken[token].Item1;
        }

        public static char CharOfToken(string token)
        {
            return byToken[token].Item2;
        }

        public static Type TypeOfChar(char ch)
        {
            return byChar[ch].Item1;
        }

        public static string TokenOfChar(char ch)
        {
            return byChar[ch].Item3;
        }

        public static bool ContainsType(Type type)
        {
            return byType.ContainsKey(type);
        }

        public static bool ContainsToken(string token)
        {
            return byToken.ContainsKey(token);
        }

        public static IEnumerable<string> GetTokens()
        {
            return byToken.Keys;
        }

        public static IEnumerable<char> GetChars()
        {
            return byChar.Keys;
        }

        public static IEnumerable<Type> GetTypes()
        {
            return byType.Keys;
        }

        private static void Add(Type type, char ch, string token)
        {
            var entry = (type, ch, token);
            byType.Add(type, entry);
            byChar.Add(ch, entry);
            byToken.Add(token, entry);
        }

        /// <summary>
        /// Empty marker types that serve only as type keys for line breaks and page breaks.
        /// </summary>
        internal class LineBreakMarker
        {
        }

        internal class PageBreakMarker
        {
        }
    }
}
