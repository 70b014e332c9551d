/*
 * Downloads a URI asynchronously into an in-memory stream, raising DataAvailable as each chunk
 * arrives and once more at the end. StartDownload creates the request and begins fetching the
 * response. ResponseCallback then opens the response stream and starts the read loop. ReadCallback
 * appends each chunk and issues the next read until a read returns zero bytes. The fields are
 * shared between the caller and the callback threads, and the reset event lets Wait block until
 * the download completes, fails, or is aborted.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class WebDownloader
	{
    #region Fields (9) 

		private WebRequest _request;
		private WebResponse _response;
		private Stream _responseStream;
		/// <summary>
		/// Accumulates every chunk of the current response; it is created once the response stream
		/// opens and set to null after normal completion.
		/// </summary>
		private MemoryStream _data;
		private const int m_nBufferSize = 0x10000;
		/// <summary>
		/// Reused for every read; its length matches m_nBufferSize, which each BeginRead passes as
		/// the count.
		/// </summary>
		private byte[] _buffer = new byte[0x10000];
		/// <summary>
		/// Reset by StartDownload and set on completion, on a handled error, or by Abort; Wait
		/// blocks on it.
		/// </summary>
		private ManualResetEvent _done = new ManualResetEvent(false);
		private DataAvailableHandler _dataAvailable;
		private UrlErrorEventHandler _downloadError;

    #endregion Fields 

    #region Constructors (1) 

		public WebDownloader()
		{
		}

    #endregion Constructors 

    #region Events (2) 

		// Define the event.
		public event DataAvailableHandler DataAvailable
		{
			// Lock-free subscription: the swap is retried if another thread changed the delegate
			// between the read and CompareExchange.
			add
			{
				DataAvailableHandler handler;
				DataAvailableHandler newAsyncEvent;
				do
				{
					handler = _dataAvailable;
					DataAvailableHandler handler2 = (DataAvailableHandler)Delegate.Combine(handler, value);
					newAsyncEvent = Interlocked.CompareExchange(ref _dataAvailable, handler2, handler);
				}
				while (newAsyncEvent != handler);
			}
			remove
			{
				DataAvailableHandler handler;
				DataAvailableHandler newAsyncEvent;
				do
				{
					handler = _dataAvailable;
					DataAvailableHandler handler2 = (DataAvailableHandler)Delegate.Remove(handler, value);
					newAsyncEvent = Interlocked.CompareExchange(ref _dataAvailable, handler2, handler);
				}
				while (newAsyncEvent != handler);
			}
		}

		public event UrlErrorEventHandler DownloadError
		{
			add
			{
				UrlErrorEventHandler handler;
				UrlErrorEventHandler newAsyncEvent;
				do
				{
					handler = _downloadError;
					UrlErrorEventHandler handler2 = (UrlErrorEventHandler)Delegate.Combine(handler, value);
					newAsyncEvent = Interlocked.CompareExchange(ref _downloadError, handler2, handler);
				}
				while ((object)newAsyncEvent != (object)handler);
			}
			remove
			{
				UrlErrorEventHandler handler;
				UrlErrorEventHandler newAsyncEvent;
				do
				{
					handler = _downloadError;
					UrlErrorEventHandler handler2 = (UrlErrorEventHandler)Delegate.Remove(handler, value);
					newAsyncEvent = Interlocked.CompareExchange(ref _downloadError, handler2, handler);
				}
				while ((object)newAsyncEvent != (object)handler);
			}
		}

    #endregion Events 

    #region Methods (5) 

		public bool StartDownload(string uri)
		{
			try
			{
				if (uri == null)
				{
					return false;
				}

				Uri tmpUri = new System.Uri(uri);
				if (null == tmpUri)
				{
					return false;
				}

				// Reusing an instance drops the earlier request and closes its response first.
				if (_request != null)
				{
					if (_response != null)
					{
						_response.Close();
						_response = null;
					}
					_request = null;
				}
				// Resetting before the new request keeps Wait from returning on the previous run's
				// signal.
				_done.Reset();
				_request = WebRequest.Create(tmpUri);
				if (_request == null)
				{
					return false;
				}
				// Passing this as the state lets the static callbacks reach the instance's fields.
				IAsyncResult asyncResult = _request.BeginGetResponse(new AsyncCallback(ResponseCallback), this);
				if (asyncResult == null)
				{
					return false;
				}
			}
			catch (WebException e)
			{
				// A WebException thrown here is reported through DownloadError as well as by the
				// false result.
				if (_downloadError != null)
				{
					_downloadError(this, new UrlErrorEventArgs(e));
				}
				return false;
			}
			return true;
		}

    #region Others(4)

		public void Abort()
		{
			if (_request != null)
			{
				// Setting the event releases any Wait caller, since an aborted request may never
				// reach the code that sets it.
				_request.Abort();
				_done.Set();
			}
		}

		public bool Wait()
		{
			// Blocks with no timeout and returns true once the event is set.
			return _done.WaitOne();
		}

		private static void ResponseCallback(IAsyncResult a)
		{
			WebDownloader localThis = (WebDownloader)a.AsyncState;
			try
			{
				if (localThis != null)
				{
					localThis._response = localThis._request.EndGetResponse(a);
					if (localThis._response != null)
					{
						localThis._responseStream = localThis._response.GetResponseStream();
						if (localThis._responseStream != null)
						{
							localThis._data = new MemoryStream();
							localThis._responseStream.BeginRead(localThis._buffer, 0, m_nBufferSize, new AsyncCallback(ReadCallback), localThis);
						}
					}
				}
			}
			catch (WebException e)
			{
				if (localThis._downloadError != null)
				{
					localThis._downloadError(localThis, new UrlErrorEventArgs(e));
				}
				localThis._done.Set();
			}
		}

		private static void ReadCallback(IAsyncResult a)
		{
			WebDownloader localThis = (WebDownloader)a.AsyncState;
			try
			{
				int nRead = localThis._responseStream.EndRead(a);
				if (nRead > 0)
				{
					// Writing at the end and then restoring Position preserves a handler's read
					// position; for example, a handler that consumed 100 of 300 bytes resumes at
					// 100 after the next chunk is appended.
					long oldSeeking = localThis._data.Position;
					localThis._data.Position = localThis._data.Length;
					localThis._data.Write(localThis._buffer, 0, nRead);
					localThis._data.Position = oldSeeking;
					// Handlers receive the same growing stream each time, with the flag false;
					// only the final call passes true.
					if (localThis._dataAvailable != null)
					{
						localThis._dataAvailable(localThis, new StreamCompletedEventArgs(localThis._data, false));
					}
					// The next read starts only after the handlers return, so chunks are appended
					// in order.
					localThis._responseStream.BeginRead(localThis._buffer, 0, m_nBufferSize, new AsyncCallback(ReadCallback), localThis);
				}
				else
				{
					// A zero-byte read marks the end of the stream.
					if (localThis._dataAvailable != null)
					{
						localThis._dataAvailable(localThis, new StreamCompletedEventArgs(localThis._data, true));
					}
					localThis._responseStream.Close();
					// Wait returns here on normal completion; on an error Release sets the event.
					localThis._done.Set();
					localThis._response = null;
					localThis._responseStream = null;
					localThis._data = null;
				}
			}
			catch (WebException e)
			{
				if (localThis._downloadError != null)
				{
					localThis._downloadError(localThis, new UrlErrorEventArgs(e));
				}
				// Release closes the stream and response and sets the event; IO and disposal
				// errors take this path without raising DownloadError.
				localThis.Release();
			}
			catch (IOException)
			{
				localThis.Release();
			}
			catch (ObjectDisposedException)
			{
				localThis.Release();
			}
		}

		/// <summary>
		/// Unlike normal completion, this leaves the fields assigned.
		/// </summary>
		private void Release()
		{
			if (_responseStream != null)
				_responseStream.Close();
			if (_response != null)
				_response.Close();
			_done.Set();
		}

    #endregion Others 
    #endregion Methods 
	}
}
