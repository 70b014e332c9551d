/*
 * Funnels all export output into one caller-supplied stream. Primary and secondary stream requests
 * both wrap that same stream under the relative URI "report", ignoring the requested names and
 * extensions.
 */
using System;
using System.IO;

using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class SingleStreamProvider : StreamProvider
    {
        private readonly Stream stream;
        private StreamInfo primary;

        public SingleStreamProvider(Stream stream)
        {
            this.stream = stream;
        }

        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
        {
            return primary = new SingleStreamInfo(stream, mimeType);
        }

        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
        {
            return new SingleStreamInfo(stream, mimeType);
        }

        /// <summary>
        /// Null until CreatePrimaryStream has been called.
        /// </summary>
        public override StreamInfo GetPrimaryStream()
        {
            return primary;
        }

        public override StreamInfo[] GetSecondaryStreams()
        {
            // Secondary streams are not recorded, so listing them always throws.
            throw new InvalidOperationException();
        }

        class SingleStreamInfo : StreamInfo
        {
            private readonly Stream stream;

            public SingleStreamInfo(Stream stream, string mimeType)
                : base(new Uri("report", UriKind.RelativeOrAbsolute), mimeType)
            {
                this.stream = stream;
            }

            public override Stream OpenStream()
            {
                // Returns the shared stream itself each time, so every writer continues at the
                // stream's current position.
                return stream;
            }
        }
    }
}
