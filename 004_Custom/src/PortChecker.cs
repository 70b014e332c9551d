/*
 * Two installer custom actions check a port: one checks that the machine can bind it, the other
 * that a local listener on it can be reached through the host's own addresses. Each worker splits
 * semicolon-separated data and writes the given success or failure text into a named session
 * property. A bad port number or a socket error becomes the failure text.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
	public sealed class PortChecker : Custom
	{
		[CustomAction]
		public static ActionResult VerifyPortAvailability(Session session)
		{
			return Execute(session, 
				"VerifyPortAvailability", 
				DoVerifyPortAvailability);
		}

		[CustomAction]
		public static ActionResult VerifyPortAccessibility(Session session)
		{
			return Execute(session, 
				"VerifyPortAccessibility", 
				DoVerifyPortAccessibility);
		}

		/// <summary>
		/// Data is port;property;protocol;successText;failureText. For example,
		/// "8080;PORT_OK;tcp;1;0" sets PORT_OK to 1 when port 8080 binds on all IPv4 interfaces.
		/// The protocol is compared upper-cased, and anything other than TCP or UDP gives the
		/// failure text. Fewer than five parts throws before the property is set.
		/// </summary>
		private static void DoVerifyPortAvailability(Session session, string data)
		{
			// Get data for calculations
			var split = data.Split(';');
			var strPort = split[0];
			var sessionPropName = split[1];
			var type = split[2];
			var successValue = split[3];
			var failureValue = split[4];

			string logResult;
			int port;
			if (!int.TryParse(strPort, out port))
			{
				logResult = failureValue;
			}
			else
			{
				try
				{
					switch (type.ToUpper())
					{
						case "TCP":
							var tcp = new TcpListener(IPAddress.Any, port);
							tcp.Start();
							tcp.Stop();
							logResult = successValue;
							break;

						case "UDP":
							var udp = new UdpClient(AddressFamily.InterNetwork);
							udp.EnableBroadcast = true;
							udp.ExclusiveAddressUse = true;
							udp.Client.Bind(new IPEndPoint(IPAddress.Any, port));
							udp.Close();
							logResult = successValue;
							break;

						default:
							logResult = failureValue;
							break;
					}
				}
				catch (Exception ex)
				{
					session.Log("Exception occured: " + ex);
					logResult = failureValue;
				}
			}

			session[sessionPropName] = logResult;
		}

		/// <summary>
		/// Data is port;property;successText;failureText. The background accept loop sets threadOne
		/// once per client; each Connect is followed by a wait for that signal, so success means at
		/// least one address really reached the listener. IPv6 link-local, site-local and loopback
		/// addresses are skipped, and all IPv4 addresses, loopback included, are tried.
		/// </summary>
		private static void DoVerifyPortAccessibility(Session session, string data)
		{
			// Get data for calculations
			var split = data.Split(';');
			var strPort = split[0];
			var sessionPropName = split[1];
			var successValue = split[2];
			var failureValue = split[3];

			string logResult;
			int port;
			if (!int.TryParse(strPort, out port))
			{
				logResult = failureValue;
			}
			else
			{
				try
				{
					var threadOne = new AutoResetEvent(false);
					var tcp = new TcpListener(IPAddress.Any, port);
					tcp.Start();

					Action waiter = null;
					waiter = () => {
						// Re-arms the accept after each client. ObjectDisposedException, or
						// InvalidOperationException on a re-arm after Stop, ends the loop.
						tcp.BeginAcceptTcpClient(ar => {
							try{
								tcp.EndAcceptTcpClient(ar);
								threadOne.Set();
								waiter();
							}catch (ObjectDisposedException){}catch (InvalidOperationException){}
						}, null);
					};
					waiter();

					var hostname = Dns.GetHostName();
					var ipAddresses = Dns.GetHostAddresses(hostname);
					var connected = false;
					foreach (var ip in ipAddresses)
					{
						if (ip.AddressFamily == AddressFamily.InterNetworkV6 
							&& (ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || IPAddress.IsLoopback(ip)))
						{
							continue;
						}
						try
						{
							new TcpClient().Connect(new IPEndPoint(ip, port));
							threadOne.WaitOne();
							connected = true;
						}
						catch (SocketException ex)
						{
							session.Log(string.Format(
								"Unexpected socket exception occurred: error code {0} {2}exception {1}", ex.ErrorCode, ex, Environment.NewLine));
						}
					}

					tcp.Stop();
					logResult = connected ? successValue : failureValue;
				}
				catch (Exception ex)
				{
					session.Log("Exception occured: " + ex);
					logResult = failureValue;
				}
			}

			session[sessionPropName] = logResult;
		}
	}
}
