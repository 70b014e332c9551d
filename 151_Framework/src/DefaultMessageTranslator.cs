using GrapeCity.Framework;
using GrapeCity.Framework.Views;

/// <summary>
/// Used when a message is registered without a translator; it does nothing with the message.
/// </summary>
internal class DefaultMessageTranslator : MessageTranslator 
{
    #region Methods

    /// <summary>
    /// Leaves the specified message untranslated.
    /// </summary>
    /// <param name="context">
    /// The context in which the message would be translated.
    /// </param>
    /// <param name="element">
    /// The element the message is meant for.
    /// </param>
    public void Translate(MessageEventArgs context, object element) 
    {
    }
    #endregion
}
