/*
 * Two installer custom actions that test a port and write the outcome into a session property
 * named by the caller. Each runs through Execute from the Custom base class, with a worker that
 * takes the session and a ';'-separated data string. Availability only tries to bind the port
 * locally, while accessibility also connects to it through the machine's own non-local addresses
 * and waits for the listener to accept.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom {
	public sealed class PortChecker : Custom {
		[CustomAction]
		public static ActionResult VerifyPortAvailability(Session session) {
			return Execute(session, "VerifyPortAvailability", DoVerifyPortAvailability);
		}

		[CustomAction]
		public static ActionResult VerifyPortAccessibility(Session session) {
			return Execute(session, "VerifyPortAccessibility", DoVerifyPortAccessibility);
		}

		/// <summary>
		/// Data is port;property;protocol;successValue;failureValue. For example,
		/// 8080;PORT_FREE;tcp;1;0 binds TCP 8080 on all IPv4 addresses and sets PORT_FREE to 1, or
		/// to 0 if the bind throws. A non-numeric port or a protocol other than TCP or UDP gives
		/// the failure value, and fewer than five fields throw before any check.
		/// </summary>
		private static void DoVerifyPortAvailability(Session session, string data) {
			var split = data.Split(';');
			var portString = split[0];
			var propertyName = split[1];
			var protocol = split[2];
			var valueOnSuccess = split[3];
			var valueOnFailure = split[4];

			string result;
			int port;
			if (!int.TryParse(portString, out port)) {
				result = valueOnFailure;
			} else {
				try {
					switch (protocol.ToUpper()) {
						case "TCP":
							TcpListener tcp = new TcpListener(IPAddress.Any, port);
							tcp.Start();
							tcp.Stop();
							result = valueOnSuccess;
							break;
						case "UDP":
							UdpClient udp = new UdpClient(AddressFamily.InterNetwork);
							udp.EnableBroadcast = true;
							udp.ExclusiveAddressUse = true;
							udp.Client.Bind(new IPEndPoint(IPAddress.Any, port));
							udp.Close();
							result = valueOnSuccess;
							break;
						default:
							result = valueOnFailure;
							break;
					}
				} catch (Exception ex) {
					session.Log("Exception occured: " + ex);
					result = valueOnFailure;
				}
			}
			session[propertyName] = result;
		}

		/// <summary>
		/// Data is port;property;successValue;failureValue. The accept callback signals mre and
		/// re-arms itself, so each successful Connect below is matched by one accept before it
		/// counts.
		/// </summary>
		private static void DoVerifyPortAccessibility(Session session, string data) {
			var split = data.Split(';');
			var portString = split[0];
			var propertyName = split[1];
			var valueOnSuccess = split[2];
			var valueOnFailure = split[3];

			string result;
			int port;
			if (!int.TryParse(portString, out port)) {
				result = valueOnFailure;
			} else {
				try {
					var mre = new AutoResetEvent(false);
					var tcp = new TcpListener(IPAddress.Any, port);
					tcp.Start();
					Action waiter = null;
					waiter = () => {
						tcp.BeginAcceptTcpClient(ar => {
							try {
								tcp.EndAcceptTcpClient(ar);
								mre.Set();
								// Stop ends the accept chain through ObjectDisposedException, or
								// InvalidOperationException on a re-arm after it, which is expected.
								waiter();
							} catch (ObjectDisposedException) {
							} catch (InvalidOperationException) {
							}
						}, null);
					};
					waiter();
					var accessible = false;
					foreach (var ip in Dns.GetHostAddresses(Dns.GetHostName())) {
						// IPv6 link-local, site-local and loopback addresses are skipped; the port
						// counts as accessible if any remaining address connects.
						if (ip.AddressFamily == AddressFamily.InterNetworkV6 && (ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || IPAddress.IsLoopback(ip))) {
							continue;
						}
						try {
							new TcpClient().Connect(new IPEndPoint(ip, port));
							// WaitOne has no timeout and returns once the callback has accepted
							// this connection.
							mre.WaitOne();
							accessible = true;
						} catch (SocketException ex) {
							session.Log(string.Format("Unexpected socket exception occurred: error code {0} {1}exception {2}", ex.ErrorCode, Environment.NewLine, ex));
						}
					}
					tcp.Stop();
					result = accessible ? valueOnSuccess : valueOnFailure;
				} catch (Exception ex) {
					session.Log("Exception occured: " + ex);
					result = valueOnFailure;
				}
			}
			session[propertyName] = result;
		}
	}
}
