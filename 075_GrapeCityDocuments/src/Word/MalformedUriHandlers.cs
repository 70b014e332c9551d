using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Rewrites a relationship target that could not be read as a URI while a package is loaded.
    /// </summary>
    /// <param name="source">The part holding the relationship.</param>
    /// <param name="id">The relationship id.</param>
    /// <param name="uri">The target text as found in the package.</param>
    /// <returns>The URI to use instead.</returns>
    public delegate Uri OnLoadInvalidUriHandler(Uri source, string id, string uri);

    /// <summary>
    /// Gives the URI to write for a hyperlink address when a package is saved (for example the
    /// original text of an address that was rewritten on load).
    /// </summary>
    /// <param name="source">The address held by the model.</param>
    /// <returns>The URI to write, or null to write the address unchanged.</returns>
    public delegate Uri OnSaveInvalidUriHandler(Uri source);
}
