using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    /// <summary>
    /// Provides stream for a paginated report export output.
    /// </summary>
    public class SingleStreamProvider : StreamProvider
    {
        private readonly Func<Stream> _getStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleStreamProvider"/> class.
        /// </summary>
        /// <param name="getStream">The function which returns a stream for the report output.</param>
        public SingleStreamProvider(Func<Stream> getStream)
        {
            _getStream = getStream ?? throw new ArgumentNullException(nameof(getStream));
        }

        /// <inheritdoc/>
        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension) =>
            new SingleStreamInfo(_getStream);

        /// <inheritdoc/>
        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension) =>
            throw new InvalidOperationException("Single stream provider does not support secondary streams.");

        /// <inheritdoc/>
        public override StreamInfo GetPrimaryStream() =>
            new SingleStreamInfo(_getStream);

        /// <inheritdoc/>
        public override StreamInfo[] GetSecondaryStreams() =>
            throw new InvalidOperationException("Single stream provider does not support secondary streams.");

        private class SingleStreamInfo : StreamInfo
        {
            private readonly Func<Stream> _getStream;

            public SingleStreamInfo(Func<Stream> getStream) : base(new Uri("", UriKind.RelativeOrAbsolute), "")
            {
                _getStream = getStream;
            }

            public override Stream OpenStream() => _getStream();
        }
    }
}
