using System.IO;

namespace GrapeCity.QuaveRen.Export.Html
{
    /// <summary>
    /// Represents the output Type name and Stream.
    /// </summary>
    public class HtmlOutputInfoArgs
    {
        /// <summary>
        /// Both values are fixed at construction; a null stream is stored as given and not checked
        /// here.
        /// </summary>
        private readonly HtmlOutputKind outputKind;
        private readonly Stream outputStream;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="outputKind">Kind of the output.</param>
        /// <param name="outputStream">Stream of the output.</param>
        public HtmlOutputInfoArgs(HtmlOutputKind outputKind, Stream outputStream)
        {
            this.outputKind = outputKind;
            this.outputStream = outputStream;
        }

        /// <summary>
        /// Returns the HtmlOutputKind.
        /// </summary>
        public HtmlOutputKind OutputKind { get { return outputKind; } }

        /// <summary>
        /// Returns the OutputStream.
        /// </summary>
        public Stream OutputStream { get { return outputStream; } }
    }
}
