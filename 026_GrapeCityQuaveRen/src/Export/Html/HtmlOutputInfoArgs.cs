using System.IO;

namespace GrapeCity.QuaveRen.Export.Html
{
    /// <summary>
    /// Provides data for <see cref="HtmlRenderExtension.OutputInformation"/> event.
    /// </summary>
    public class HtmlOutputInfoArgs
    {
        /// <summary>
        /// Both fields are set only by the constructor, so the arguments are fixed for the whole
        /// event.
        /// </summary>
        private readonly HtmlOutputKind outputKind;
        private readonly Stream outputStream;

        /// <summary>
        /// Initializes an instance of <see cref="HtmlOutputInfoArgs"/> class.
        /// </summary>
        /// <param name="outputKind">Specifies type of the output: HTML or SVG.</param>
        /// <param name="outputStream">Specifies an output stream. Null if no output stream was set.</param>
        public HtmlOutputInfoArgs(HtmlOutputKind outputKind, Stream outputStream)
        {
            // The stream is only stored and never checked. A null stream means no output stream
            // was set.
            this.outputKind = outputKind;
            this.outputStream = outputStream;
        }

        /// <summary>
        /// Specifies type of the output: HTML or SVG.
        /// </summary>
        public HtmlOutputKind OutputKind
        {
            get { return outputKind; }
        }

        /// <summary>
        /// Specifies an output stream. Null if no output stream was set.
        /// </summary>
        public Stream OutputStream
        {
            // The caller owns the stream. This class neither opens nor disposes it.
            get { return outputStream; }
        }
    }
}
