/*
 * Downloads a URL asynchronously into memory and reports progress through events. StartDownload
 * sends the request. RespCallback opens the response stream and starts reading. ReadCallback
 * appends each chunk of at most 64 KB to one shared MemoryStream, raises ChunkReceived, and reads
 * again until zero bytes come back. The reset event is set when the download ends, fails or is
 * cancelled, which releases a caller blocked in Wait.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	using GrapeCity.QuaveRen.Document.Section;

	internal class UrlDownloader
	{
		private WebRequest request;
		private WebResponse response;
		private Stream stream;
		private MemoryStream memory;
        private const int StreamerBufferSize = 64 * 1024;
        private byte[] readBuffer = new byte[StreamerBufferSize];
		private ManualResetEvent mre = new ManualResetEvent( false );

		public event DataDownloadedHandler ChunkReceived;
		public event UrlErrorEventHandler ErrorOccurred;

		public bool StartDownload( string url )
		{
			try
			{
				if ( url == null )
					return false;
				Uri u = new Uri( url );
				if ( null == u )
					return false;
				if ( this.request != null )
				{
					if ( this.response != null )
					{
						this.response.Close();
						this.response = null;
					}
					this.request = null;
				}

				// Reset before the request starts so that Wait blocks until this download
				// finishes.
				this.mre.Reset();
				this.request = WebRequest.Create( u );
				if ( null == this.request )
					return false;
				// The instance is passed as state because the static callbacks get it back from
				// AsyncState.
				IAsyncResult result = this.request.BeginGetResponse( new AsyncCallback( RespCallback ), this );
				if ( null == result )
					return false;
			}
			catch ( WebException e )
			{
				if ( this.ErrorOccurred != null )
					this.ErrorOccurred( this, new UrlErrorEventArgs( e ) );

				return false;
			}
			return true;
		}

		public void Cancel()
		{
			if ( this.request != null )
			{
				this.request.Abort();
				this.mre.Set();
			}
		}

		public bool Wait()
		{
			// Blocks until the download ends or Cancel is called; StartDownload resets the event
			// for each new download.
			return this.mre.WaitOne();
		}

		private static void RespCallback( IAsyncResult asynchronousResult )
		{
			UrlDownloader streamer = (UrlDownloader)asynchronousResult.AsyncState;
			try
			{
				if ( streamer != null )
				{
					streamer.response = streamer.request.EndGetResponse( asynchronousResult );
					if ( streamer.response != null )
					{
						streamer.stream = streamer.response.GetResponseStream();

						if ( streamer.stream != null )
						{
							// A new buffer is made for each response. Every chunk is appended to
							// it, and it is the stream that handlers receive.
							streamer.memory = new MemoryStream();
							streamer.stream.BeginRead( streamer.readBuffer, 0, StreamerBufferSize, new AsyncCallback( ReadCallback ), streamer );
						}
					}
				}
			}
			catch ( WebException ew )
			{
				if ( streamer.ErrorOccurred != null )
					streamer.ErrorOccurred( streamer, new UrlErrorEventArgs( ew ) );
				streamer.mre.Set();
			}
		}
		private static void ReadCallback( IAsyncResult asynchronousResult )
		{
			UrlDownloader streamer = (UrlDownloader)asynchronousResult.AsyncState;
			try
			{
				int read = streamer.stream.EndRead( asynchronousResult );
				if ( read > 0 )
				{
					// Appending at the end and then restoring Position leaves a reader's place
					// unchanged. For example, if a handler has read 100 of 200 bytes and 50 more
					// arrive, Length becomes 250 and Position goes back to 100.
					long pos = streamer.memory.Position;
					streamer.memory.Position = streamer.memory.Length;
					streamer.memory.Write( streamer.readBuffer, 0, read );
					streamer.memory.Position = pos;

					if ( streamer.ChunkReceived != null )
						streamer.ChunkReceived( streamer, new StreamChunkEventArgs( streamer.memory, false ) );

					streamer.stream.BeginRead( streamer.readBuffer, 0, StreamerBufferSize, new AsyncCallback( ReadCallback ), streamer );
				}
				else
				{
					// Zero bytes read means end of stream. Handlers get the whole buffer with
					// IsLast set before the fields are cleared.
					if ( streamer.ChunkReceived != null )
						streamer.ChunkReceived( streamer, new StreamChunkEventArgs( streamer.memory, true ) );

					streamer.stream.Close();
					streamer.mre.Set();
					streamer.response = null;
					streamer.stream = null;
					streamer.memory = null;
				}
			}
			catch ( WebException ew )
			{
				if ( streamer.ErrorOccurred != null )
					streamer.ErrorOccurred( streamer, new UrlErrorEventArgs( ew ) );
				// Read failures close the stream and response and set the event so that Wait
				// returns.
				streamer.Release();
			}
			catch ( IOException )
			{
				streamer.Release();
			}
			catch ( ObjectDisposedException )
			{
				streamer.Release();
			}
		}

		private void Release()
		{
			if ( this.stream != null )
				this.stream.Close();
			if ( this.response != null )
				this.response.Close();
			this.mre.Set();
		}
	}
}
