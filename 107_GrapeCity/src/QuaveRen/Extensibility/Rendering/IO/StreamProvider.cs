using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
    /// <summary>
    /// This abstract class provides concrete implementations of streams to be used by renderers.
    /// </summary>
    public abstract class StreamProvider
    {
        /// <summary>
        /// Called once at the beginning of export to specify the files extension for the main report stream to be rendered.
        /// </summary>
        /// <param name="mimeType">
        /// <para>MIME type of the stream.</para>
        /// <para>Can be null or empty string if the file type is controlled by the URI.</para>
        /// </param>
        /// <param name="suggestedFileExtension">File extension for the main report stream.</param>
        /// <returns>Information about the main report stream.</returns>
        public abstract StreamInfo CreatePrimaryStream([MaybeNull] string mimeType, [MaybeNull] string? suggestedFileExtension);

        /// <summary>
        /// Allows to add an image, css file or other additional information to the output stream.
        /// </summary>
        /// <param name="mimeType">
        /// <para>MIME type of the stream.</para>
        /// <para>Can be null or empty string if the file type is controlled by the URI.</para>
        /// </param>
        /// <param name="suggestedFileExtension">File extension for the main report stream.</param>
        public abstract StreamInfo CreateSecondaryStream(string relativeName, [MaybeNull] string mimeType, [MaybeNull] string? suggestedFileExtension);

        /// <summary>
        /// Called once at the end of export to get an information about the main file to be saved.
        /// </summary>
        /// <returns>An information about the main file to be saved.</returns>
        public abstract StreamInfo GetPrimaryStream();

        /// <summary>
        /// Called after export to get information about the secondary files to be saved.
        /// </summary>
        /// <returns>Information about the secondary files to be saved.</returns>
        public abstract StreamInfo[] GetSecondaryStreams();

        /// <summary>
        /// This method is called when report failed to write all files.
        /// The information about all streams was previously created with CreatePrimaryStream,
        /// CreateSecondaryStream and GetSecondaryStreams methods.
        /// CleanUpOnError can ask the underlying provider to delete all files.
        /// </summary>
        public virtual void CleanUpOnError() {}
    }
}
