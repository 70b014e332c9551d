/*
 * Downloads a URI asynchronously into an in-memory stream and reports progress through events.
 * StartDownload resets the finished event, creates a WebRequest and begins getting the response.
 * ResponseCallback opens the response stream, creates the MemoryStream and starts the first read.
 * ReadCallback appends each chunk, raises DataAvailable with Finished false and chains the next
 * read, until a zero-byte read raises DataAvailable with Finished true and sets the finished
 * event. Wait blocks on that event, which completion, Abort and the error paths set.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Obsolete.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void UrlErrorEventHandler(System.Object sender, UrlErrorEventArgs e);

	/// <summary>
	/// Obsolete.
	/// </summary>
	public class UrlErrorEventArgs : System.EventArgs
	{
		/// <summary>
		/// Obsolete.
		/// </summary>
		public UrlErrorEventArgs()
		{
            m_e = null;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		/// <param name="e"></param>
		public UrlErrorEventArgs(Exception e)
		{
			// The exception passed to DownloadError handlers; the code here raises that event only
			// with a WebException.
			m_e = e;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		public Exception Exception
		{
			get
			{
				return m_e;
			}
		}

		private System.Exception m_e;
	}

	/// <summary>
	/// Obsolete.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	internal delegate void DataAvailableEventHandler(System.Object sender, DataAvailableEventArgs e);

	/// <summary>
	///	Obsolete.
	/// </summary>
	internal class DataAvailableEventArgs : System.EventArgs
	{
		/// <summary>
		/// Obsolete.
		/// </summary>
		public DataAvailableEventArgs()
		{
		}

		/// <summary>
		///	Obsolete.
		/// </summary>
		public DataAvailableEventArgs(System.IO.Stream stream, bool finished)
		{
			// The stream is the instance's own MemoryStream, which is still being filled while
			// Finished is false.
			m_theStream = stream;
			// True only on the final event, raised after the zero-byte read; after it the download
			// clears its reference to the stream.
			m_bFinished = finished;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		public System.IO.Stream Stream
		{
			get
			{
				return m_theStream;
			}
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		public bool Finished
		{
			get
			{
				return m_bFinished;
			}
		}

		private System.IO.Stream m_theStream;
		private bool m_bFinished;
	}

	/// <summary>
	/// Obsolete.
	/// </summary>
	internal class DownLoadRequest
	{
		/// <summary>
		/// Obsolete.
		/// </summary>
		public event DataAvailableEventHandler DataAvailable;

		/// <summary>
		/// Obsolete.
		/// </summary>
		public event UrlErrorEventHandler DownloadError;

		/// <summary>
		/// Obsolete.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public bool StartDownload(string uri)
		{
			try
			{
				// A null URI returns false without raising DownloadError.
				if (uri == null)
				{
					return false;
				}

				Uri theUri = new Uri(uri);

				if (null == theUri)
				{
					return false;
				}

				// When a request already exists, its response is closed before the new request
				// replaces it.
				if (m_theRequest != null)
				{
					if (m_theResponse != null)
					{
						m_theResponse.Close();
						m_theResponse = null;
					}
					m_theRequest = null;
				}

				// Reset before the request starts, so a later Wait blocks until this download ends
				// rather than returning from an earlier Set.
				m_theFinishedEvent.Reset();
				m_theRequest = WebRequest.Create(theUri);

				if (m_theRequest == null)
				{
					return false;
				}

				// Passing this as the async state lets the static callbacks reach this instance's
				// fields.
				IAsyncResult r = m_theRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), this);

				if (r == null)
				{
					return false;
				}
			}
			catch (System.Net.WebException e)
			{
				// Here DownloadError is raised on the caller's thread before false is returned.
				if (DownloadError != null)
				{
					DownloadError(this, new UrlErrorEventArgs(e));
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		public void Abort()
		{
			if (m_theRequest == null)
			{
				return;
			}

			m_theRequest.Abort();
			// Setting the event lets Wait return without waiting for a callback.
			m_theFinishedEvent.Set();
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		/// <returns></returns>
		public bool Wait()
		{
			// No timeout: blocks until completion, an error path or Abort sets the event.
			return m_theFinishedEvent.WaitOne();
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		/// <param name="result"></param>
		private static void ResponseCallback(IAsyncResult result)
		{
			DownLoadRequest theState = (DownLoadRequest)result.AsyncState;
			try
			{
				if (theState != null)
				{
					theState.m_theResponse = theState.m_theRequest.EndGetResponse(result);
					if (theState.m_theResponse != null)
					{
						theState.m_theResponseStream = theState.m_theResponse.GetResponseStream();
						if (theState.m_theResponseStream != null)
						{
							// A new MemoryStream for each download collects every chunk read.
							theState.m_theStream = new MemoryStream();
							theState.m_theResponseStream.BeginRead(theState.m_abBuffer, 0, m_nBufferSize, new AsyncCallback(ReadCallback), theState);
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				if (theState.DownloadError != null)
				{
					theState.DownloadError(theState, new UrlErrorEventArgs(e));
				}
				theState.m_theFinishedEvent.Set();
			}
		}

		private static void ReadCallback(IAsyncResult result)
		{
			DownLoadRequest theState = (DownLoadRequest)result.AsyncState;
			try
			{
				// EndRead returns 0 at the end of the response, ending the chain of reads.
				int nCount = theState.m_theResponseStream.EndRead(result);
				if (nCount > 0)
				{
					// Appends at the end but restores Position: with Position 100 and Length 300,
					// a 50-byte chunk makes Length 350 while Position stays 100.
					long pos = theState.m_theStream.Position;
					theState.m_theStream.Position = theState.m_theStream.Length;
					theState.m_theStream.Write(theState.m_abBuffer, 0, nCount);
					theState.m_theStream.Position = pos;
					if (theState.DataAvailable != null)
					{
						theState.DataAvailable(theState, new DataAvailableEventArgs(theState.m_theStream, false));
					}
					// The next read starts only after DataAvailable handlers return, so slow
					// handlers delay the download.
					theState.m_theResponseStream.BeginRead(theState.m_abBuffer, 0, m_nBufferSize, new AsyncCallback(ReadCallback), theState);
				}
				else
				{
					if (theState.DataAvailable != null)
					{
						theState.DataAvailable(theState, new DataAvailableEventArgs(theState.m_theStream, true));
					}
					theState.m_theResponseStream.Close();
					theState.m_theFinishedEvent.Set();
					theState.m_theResponse = null;
					theState.m_theResponseStream = null;
					theState.m_theStream = null;
				}
			}
			catch (System.Net.WebException e)
			{
				if (theState.DownloadError != null)
				{
					theState.DownloadError(theState, new UrlErrorEventArgs(e));
				}
				// Release closes the open stream and response and sets the event so Wait returns.
				theState.Release();
			}
			catch (IOException)
			{
				// These exceptions end the download without raising DownloadError.
				theState.Release();
			}
			catch (ObjectDisposedException)
			{
				theState.Release();
			}
		}

		/// <summary>
		/// Closes whichever of the response stream and response are open and sets the finished
		/// event; the fields keep their references.
		/// </summary>
		private void Release()
		{
			if (m_theResponseStream != null)
				m_theResponseStream.Close();
			if (m_theResponse != null)
				m_theResponse.Close();
			m_theFinishedEvent.Set();
		}

		private WebRequest m_theRequest;
		private WebResponse m_theResponse;
		private Stream m_theResponseStream;
		private MemoryStream m_theStream;
		/// <summary>
		/// One buffer is reused by every read, since each BeginRead is issued only after the
		/// previous chunk was copied into the MemoryStream.
		/// </summary>
		private byte[] m_abBuffer = new byte[m_nBufferSize];
		private const int m_nBufferSize = 65536;
		/// <summary>
		/// Manual reset: set by completion or Abort and reset when a new download starts, so Wait
		/// waits for the current download.
		/// </summary>
		private System.Threading.ManualResetEvent m_theFinishedEvent = new ManualResetEvent(false);
	}
}
