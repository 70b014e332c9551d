using DocumentFormat.OpenXml.Packaging;
using System;


namespace GrapeCity.Documents.Core
{
    internal class RelationshipErrorHandlerAdapter : RelationshipErrorHandler
    {
        GrapeCity.Documents.Word.IMalformedUriRewriter _rewriter;

        /// <summary>
        /// Rewrites a malformed relationship target URI.
        /// </summary>
        /// <param name="source">The part containing the URI to rewrite.</param>
        /// <param name="id">The relationship id.</param>
        /// <param name="uri">The malformed target URI.</param>
        /// <returns>The rewritten URI.</returns>
        public override string Rewrite(Uri source, string id, string uri)
        {
            // Without a load handler the malformed URI is passed back unchanged; otherwise the
            // handler's Uri is returned as its original string form.
            return _rewriter.OnLoadInvalidUri is null ? uri : _rewriter.OnLoadInvalidUri(source, id, uri).OriginalString;
        }

        /// <summary>
        /// Called when the package is loaded.
        /// </summary>
        public override void OnPackageLoaded()
        {
        }

        public RelationshipErrorHandlerAdapter(Word.IMalformedUriRewriter rewriter)
        {
            _rewriter = rewriter;
        }
    }
}
