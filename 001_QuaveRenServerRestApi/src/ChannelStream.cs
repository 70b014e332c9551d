using System;
using System.IO;
using System.ServiceModel;

namespace QuaveRen.Server.RestApi
{
    /// <summary>
    /// A runner's reply stream; closing it closes the channel and the factory it came from.
    /// </summary>
    internal sealed class ChannelStream : Stream
    {
        private readonly Stream _inner;
        private readonly ICommunicationObject[] _owners;

        public ChannelStream(Stream inner, params ICommunicationObject[] owners)
        {
            _inner = inner;
            _owners = owners;
        }

        public override bool CanRead => _inner.CanRead;
        public override bool CanSeek => _inner.CanSeek;
        public override bool CanWrite => false;
        public override long Length => _inner.Length;
        public override long Position { get => _inner.Position; set => _inner.Position = value; }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        internal static void CloseAll(params ICommunicationObject[] owners)
        {
            foreach (var owner in owners)
            {
                if (owner.State == CommunicationState.Faulted) owner.Abort(); else owner.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
                CloseAll(_owners);
            }
            base.Dispose(disposing);
        }
    }
}
