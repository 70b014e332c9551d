/*
 * Supplies one delegate for invalid URIs on load and one for URIs on save.
 */
namespace GrapeCity.Documents.Word
{
    public interface IMalformedUriRewriter
    {
        OnLoadInvalidUriHandler OnLoadInvalidUri { get; }

        OnSaveInvalidUriHandler OnSaveUri { get; }
    }
}
