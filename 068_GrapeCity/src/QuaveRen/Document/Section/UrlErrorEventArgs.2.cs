/*
 * Handler signature for URL error events, which takes the sender and a UrlErrorEventArgs.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public delegate void UrlErrorEventHandler(object sender, UrlErrorEventArgs e);
}
