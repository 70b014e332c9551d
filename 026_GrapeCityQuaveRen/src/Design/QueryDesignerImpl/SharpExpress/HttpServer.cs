using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
	/// <summary>
	/// The query designer's small HTTP server (SharpExpress: its interfaces stand in this folder, its classes were
	/// written from their callers, QueryDesignerServer and QueryDesignerHttpHandlerImpl): it listens on this machine
	/// only, reads one request a connection, hands it to the handler and answers 404 when the handler doesn't take it.
	/// </summary>
	internal sealed class SocketServer : IDisposable
	{
		private readonly IHttpHandler _handler;
		private readonly TcpListener _listener;
		private readonly Thread _thread;

		public SocketServer(IHttpHandler handler, HttpServerSettings settings)
		{
			_handler = handler ?? throw new ArgumentNullException(nameof(handler));
			_listener = new TcpListener(IPAddress.Loopback, settings.Port);
			_listener.Start();
			_thread = new Thread(Listen) { IsBackground = true, Name = "Query designer server" };
			_thread.Start();
		}

		private void Listen()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = _listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return; // stopped
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(client));
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			using (var network = client.GetStream())
			{
				try
				{
					var channel = new SocketChannel(network);
					var context = new HttpContext(channel.Receive());
					bool handled;
					try
					{
						handled = _handler.ProcessRequest(context);
					}
					catch (Exception e)
					{
						context.Response.StatusCode = 500;
						context.Response.ContentType = "text/plain";
						context.Response.Write(e.Message);
						handled = true;
					}
					if (!handled)
					{
						context.Response.StatusCode = 404;
						context.Response.ContentType = "text/plain";
						context.Response.Write("Not found: " + context.Request.Url.AbsolutePath);
					}
					channel.Send(((HttpResponse)context.Response).ToPacket());
				}
				catch (IOException)
				{
				}
			}
		}

		public void Dispose()
		{
			_listener.Stop();
		}

		private sealed class SocketChannel : IHttpChannel
		{
			private readonly Stream _stream;

			public SocketChannel(Stream stream)
			{
				_stream = stream;
			}

			public HttpStream Receive() => new HttpStream(_stream.Read);

			public void Send(byte[] packet) => _stream.Write(packet, 0, packet.Length);
		}
	}

	/// <summary>Where the query designer's server listens.</summary>
	internal sealed class HttpServerSettings
	{
		public int Port { get; set; }
	}

	/// <summary>
	/// One HTTP message read from a connection: the header lines up to the empty line, then as many body bytes as
	/// Content-Length says.
	/// </summary>
	internal sealed class HttpStream : MemoryStream
	{
		public HttpStream(ReadFunc read)
		{
			var one = new byte[1];
			// the header: read byte by byte up to the empty line (CR LF CR LF)
			while (read(one, 0, 1) == 1)
			{
				WriteByte(one[0]);
				var b = GetBuffer();
				if (Length >= 4 && b[Length - 4] == '\r' && b[Length - 3] == '\n' && b[Length - 2] == '\r' && b[Length - 1] == '\n')
					break;
			}
			HeaderLength = (int)Length;
			var header = Encoding.ASCII.GetString(GetBuffer(), 0, HeaderLength);
			var length = 0;
			foreach (var line in header.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					int.TryParse(line.Substring(15).Trim(), out length);
			}
			var buffer = new byte[4096];
			while (length > 0)
			{
				var n = read(buffer, 0, Math.Min(buffer.Length, length));
				if (n <= 0)
					break;
				Write(buffer, 0, n);
				length -= n;
			}
			Position = 0;
		}

		public int HeaderLength { get; }
	}

	/// <summary>A request and its response.</summary>
	internal sealed class HttpContext : IHttpContext
	{
		public HttpContext(HttpStream message)
		{
			Request = new HttpRequest(message);
			Response = new HttpResponse();
		}

		public IHttpRequest Request { get; }

		public IHttpResponse Response { get; }
	}

	internal sealed class HttpRequest : IHttpRequest
	{
		public HttpRequest(HttpStream message)
		{
			var lines = Encoding.ASCII.GetString(message.GetBuffer(), 0, message.HeaderLength).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			var first = lines.Length > 0 ? lines[0].Split(' ') : new string[0];
			HttpMethod = first.Length > 0 ? first[0] : "GET";
			Headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
			for (var i = 1; i < lines.Length; i++)
			{
				var colon = lines[i].IndexOf(':');
				if (colon > 0)
					Headers.Add(lines[i].Substring(0, colon).Trim(), lines[i].Substring(colon + 1).Trim());
			}
			Url = new Uri(new Uri("http://" + (Headers["Host"] ?? "localhost")), first.Length > 1 ? first[1] : "/");
			QueryString = new NameValueCollection();
			foreach (var pair in Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var eq = pair.IndexOf('=');
				QueryString.Add(Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' ')),
					eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')));
			}
			ContentType = Headers["Content-Type"];
			Encoding = Encoding.UTF8;
			Body = new MemoryStream(message.GetBuffer(), message.HeaderLength, (int)message.Length - message.HeaderLength, false);
		}

		public string HttpMethod { get; }

		public Uri Url { get; }

		public NameValueCollection QueryString { get; }

		public string ContentType { get; }

		public Stream InputStream => Body;

		public Stream Body { get; }

		public Encoding Encoding { get; set; }

		public NameValueCollection Headers { get; }
	}

	internal sealed class HttpResponse : IHttpResponse
	{
		private readonly MemoryStream _body = new MemoryStream();
		private StreamWriter _output;

		public HttpResponse()
		{
			StatusCode = 200;
			StatusDescription = "OK";
			ContentType = "text/html";
			Encoding = new UTF8Encoding(false);
			Headers = new NameValueCollection();
		}

		public string Status
		{
			get { return StatusCode + " " + StatusDescription; }
			set
			{
				var space = value.IndexOf(' ');
				StatusCode = int.Parse(space < 0 ? value : value.Substring(0, space));
				StatusDescription = space < 0 ? string.Empty : value.Substring(space + 1);
			}
		}

		public int StatusCode { get; set; }

		public int SubStatusCode { get; set; }

		public string StatusDescription { get; set; }

		public string ContentType { get; set; }

		public TextWriter Output => _output ?? (_output = new StreamWriter(_body, Encoding) { AutoFlush = true });

		public Stream OutputStream => _body;

		public Stream Body => _body;

		public Encoding Encoding { get; set; }

		public NameValueCollection Headers { get; }

		public void Write(string data) => Output.Write(data);

		public void Flush() => _output?.Flush();

		public void End() => Flush();

		/// <summary>The status line, the headers and the body, ready to send; the connection closes after it.</summary>
		internal byte[] ToPacket()
		{
			Flush();
			if (StatusCode == 404 && StatusDescription == "OK")
				StatusDescription = "Not Found";
			else if (StatusCode == 500 && StatusDescription == "OK")
				StatusDescription = "Internal Server Error";
			var header = new StringBuilder();
			header.Append("HTTP/1.1 ").Append(StatusCode).Append(' ').Append(StatusDescription).Append("\r\n");
			header.Append("Content-Type: ").Append(ContentType);
			if (ContentType.StartsWith("text/") || ContentType.Contains("json") || ContentType.Contains("javascript"))
				header.Append("; charset=").Append(Encoding.WebName);
			header.Append("\r\n");
			foreach (string name in Headers)
				header.Append(name).Append(": ").Append(Headers[name]).Append("\r\n");
			header.Append("Content-Length: ").Append(_body.Length).Append("\r\nConnection: close\r\n\r\n");
			var head = Encoding.ASCII.GetBytes(header.ToString());
			var packet = new byte[head.Length + _body.Length];
			head.CopyTo(packet, 0);
			Array.Copy(_body.GetBuffer(), 0, packet, head.Length, _body.Length);
			return packet;
		}
	}
}
