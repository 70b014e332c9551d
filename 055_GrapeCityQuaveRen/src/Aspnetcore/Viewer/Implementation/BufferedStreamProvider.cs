/*
 * Adapts a caller-supplied stream factory to the renderer's StreamProvider: each stream requested
 * becomes a StreamSettings of MIME type and file name passed to that factory. The primary stream
 * calls the factory anew on every OpenStream, while a secondary stream is opened once when created
 * and that same Stream is returned by every OpenStream. The primary stream is remembered for
 * GetPrimaryStream, which returns null until CreatePrimaryStream has run.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class BufferedStreamProvider: StreamProvider
    {
        private readonly Func<StreamSettings, Stream> _openStreamFn;
        private StreamInfo _primaryStream;

        private class BufferedStreamInfo : StreamInfo
        {
            private readonly Func<Stream> _openStreamFn;

            public BufferedStreamInfo(Func<Stream> openStreamFn, Uri uri, string mimeType )
                : base(uri, mimeType)
            {
                _openStreamFn = openStreamFn;
            }

            public override Stream OpenStream() => _openStreamFn();
        }

        public BufferedStreamProvider(Func<StreamSettings, Stream> openStreamFn)
        {
            _openStreamFn = openStreamFn;
        }

        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
        {
            // The primary output is named _page1 plus the extension exactly as given, e.g. "html"
            // gives _page1.html; unlike secondary names, no leading dot is trimmed.
            var filename = $"_page1.{suggestedFileExtension}";
            var uri = new Uri(filename, UriKind.RelativeOrAbsolute);
            return _primaryStream = new BufferedStreamInfo(() => _openStreamFn(new StreamSettings(mimeType, filename)), uri, mimeType);
        }

        private int _resCounter;
        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
        {
            // HTML and JSON keep their own name; every other type gets the running counter as a
            // prefix so repeated names stay distinct, e.g. the first "img" with ".png" becomes
            // 0img.png and the next 1img.png.
            var prefix = (mimeType == "text/html" || mimeType == "application/json") ? 
                            "" : (_resCounter++).ToString();
            var fileName = Path.ChangeExtension(prefix + relativeName, suggestedFileExtension.TrimStart('.'));
            var settings = new StreamSettings(mimeType, fileName);
            var stream = _openStreamFn(settings);
            var uri = new Uri(fileName, UriKind.RelativeOrAbsolute);
            return new BufferedStreamInfo(() => stream, uri, mimeType);
        }

        public override StreamInfo GetPrimaryStream() => _primaryStream;

        public override StreamInfo[] GetSecondaryStreams() => throw new InvalidOperationException();
    }
}
