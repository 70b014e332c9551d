/*
 * Adapts one existing stream to the StreamProvider model so a rendering extension writes straight
 * into it. It accepts primary or secondary streams but not both, and every StreamInfo it creates
 * opens the same stream, which the caller owns.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    sealed class SingleStreamStreamProvider : StreamProvider
	{
		private readonly Stream _stream;
		private StreamInfo _primaryStream;
		private StreamInfo _secondaryStream;

		public SingleStreamStreamProvider(Stream stream)
		{
			_stream = stream;
		}

		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// Throws if a secondary stream exists, and CreateSecondaryStream rejects the reverse;
			// repeated calls of one kind replace the stored record.
			if (_secondaryStream != null)
			{
				throw new NotSupportedException();
			}
			return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			if (_primaryStream != null)
			{
				throw new NotSupportedException();
			}
			return _secondaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			// The array always has one element, null when no secondary stream was created.
			return new [] {_secondaryStream};
		}

        private Uri GetStreamUri(string suggestedFileExtension)
        {
            // Builds a relative URI from the hash code and the extension, adding a dot if missing,
            // e.g. hash 42 and json give 42_.json.
            string uriString = this.GetHashCode().ToString() + "_";
            if (!suggestedFileExtension.StartsWith("."))
                suggestedFileExtension = "." + suggestedFileExtension;
            uriString += suggestedFileExtension;
            return new Uri(uriString, UriKind.Relative);
        }

        sealed class SingleStreamInfo : StreamInfo
        {
            public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner) : base(uri, mimeType)
            {
                Owner = owner;
            }

            SingleStreamStreamProvider Owner
            {
                get;
                set;
            }

            public override Stream OpenStream()
            {
                return Owner._stream;
            }
        }
	}
}
