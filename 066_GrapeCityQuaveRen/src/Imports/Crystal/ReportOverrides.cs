/*
 * Declares message severity levels, a header or footer band kind, and an interface through which
 * import code reports a message together with its severity.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal
{
    internal enum MessageSeverity
    {
        Warning,
        Error
    }
}

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    internal enum BandType
    {
        HeaderBand,
        FooterBand
    }
}

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    using GrapeCity.QuaveRen.Imports.Crystal;

    internal interface IImportMessageLogger
    {
        void LogImportMessage(MessageSeverity severity, string messageText);
    }
}
