/*
 * Keeps malformed relationship targets in a package that is loaded and later saved. On load, the
 * bad target text is appended to a fixed marker prefix, which turns it into an absolute Uri. On
 * save, a Uri that starts with that prefix has the prefix stripped, which gives back the text that
 * was stored. The two handlers are exposed only through the explicit IMalformedUriRewriter
 * properties.
 */
using System;
using System.Collections.Generic;

using OnLoadInvalidUriT = GrapeCity.Documents.Word.OnLoadInvalidUriHandler;
using OnSaveInvalidUriT = GrapeCity.Documents.Word.OnSaveInvalidUriHandler;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides rewriters to parse malformed Uri.
    /// </summary>
    public class DefaultMalformedUriRewriter : IMalformedUriRewriter
    {
        private const string OriginalQuery = @"http://malformed-uri.example/original=";
        private const string ErrorQuery = OriginalQuery + "{0}";

        // handlers

        /// <summary>
        /// Something wrong has occurred in a reading packages. Tries to rewrite.
        /// </summary>
        /// <returns></returns>
        private static Uri OnLoadInvalidUri(Uri source, string id, string uri)
        {
            return new Uri(string.Format(ErrorQuery, uri));
        }

        /// <summary>
        /// Something wrong has occurred in a writing packages.
        /// </summary>
        private static Uri OnSaveInvalidUri(Uri source)
        {
            return Original(source);
        }

        // helper
        static bool IsErrorUri(Uri uri)
        {
            return uri.OriginalString.StartsWith(OriginalQuery);
        }

        static Uri Original(Uri uri)
        {
            return IsMalformed(uri, out var malformed) ? malformed : uri;
        }

        static bool IsMalformed(Uri uri, out Uri malformed)
        {
            malformed = null;
            if (!IsErrorUri(uri)) return false;

            // The prefix is cut off and the rest is parsed as relative or absolute; for example,
            // the marker followed by "a b" gives "a b". If parsing fails, false is returned and
            // Original keeps the wrapped Uri.
            return Uri.TryCreate(uri.OriginalString.Remove(0, OriginalQuery.Length), UriKind.RelativeOrAbsolute, out malformed);
        }

        public DefaultMalformedUriRewriter() { }

        #region IMalformedUriRewriter


        OnLoadInvalidUriT IMalformedUriRewriter.OnLoadInvalidUri => OnLoadInvalidUri;

        OnSaveInvalidUriT IMalformedUriRewriter.OnSaveUri => OnSaveInvalidUri;

        #endregion IMalformedUriRewriter
    }
}
