/*
 * Windows Installer custom actions that find controller servers on the network, let the user check
 * one, derive agent, diagnostic, REST and controller endpoint properties, and register or
 * unregister the local agent with the controller. Each public action passes its session, its own
 * name and a Do method to Execute; the Do methods split their data string on semicolons into
 * session property names. Discovery sends empty UDP broadcasts and, during a five-second wait,
 * ReceiveCallback stores each reply in the temporary AR_Servers table that DoPopulateServers then
 * copies into the ComboBox table. Verification, registration and unregistration all call
 * PrepareConfigurationServiceClient or PrepareLocalServiceClient before creating a
 * ControllerServiceClient, because the client reads the configuration those methods rewrite. Later
 * actions read the AR_Servers rows and the session properties that earlier actions write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Microsoft.Deployment.WindowsInstaller;

using DataSet = System.Data.DataSet;

using EndpointAddress = System.ServiceModel.EndpointAddress;
using EndpointAddress10 = System.ServiceModel.EndpointAddress10;
using AddressingVersion = System.ServiceModel.Channels.AddressingVersion;
using ControllerService = QuaveRen.Server.Remoting.ControllerClient.ControllerService;

using ControllerClient = QuaveRen.Server.Remoting.ControllerClient;

using Configuration = System.Configuration.Configuration;
using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;
using ConfigurationSaveMode = System.Configuration.ConfigurationSaveMode;
using ConfigurationManager = System.Configuration.ConfigurationManager;

using Binding = System.ServiceModel.Channels.Binding;
using ServiceEndpoint = System.ServiceModel.Description.ServiceEndpoint;
using MetadataSection = System.ServiceModel.Description.MetadataSection;
using MetadataExchangeClient = System.ServiceModel.Description.MetadataExchangeClient;

using SecurityMode = System.ServiceModel.SecurityMode;
using NetNamedPipeSecurityMode = System.ServiceModel.NetNamedPipeSecurityMode;

namespace Custom
{
	/// <summary>
	/// All members are static, so nothing is kept between actions except what is written into
	/// session properties and installer tables.
	/// </summary>
	public class AgentConfig : Custom
	{
		#region Constants

		/// <summary>
		/// {0} takes the text the user typed when it does not parse as a full endpoint address, so
		/// a bare host name becomes a controller address.
		/// </summary>
		private const string DefaultControllerEndpoint = "net.tcp://{0}/ControllerService";
		private const string MexFragment = "mex";
		/// <summary>
		/// Milliseconds that DoPopulateServers blocks while ReceiveCallback collects replies.
		/// </summary>
		private const int PopulateTimeout = 5000;
		/// <summary>
		/// Broadcast destinations; one empty datagram is sent to each.
		/// </summary>
		private static readonly int[] ControllerPorts = new[] { 7923, 26637, 57323 };
		/// <summary>
		/// Local ports tried in this order for the receiving socket; trying stops at the first one
		/// that binds.
		/// </summary>
		private static readonly int[] Ports = new[] { 7979, 37637, 15377 };
		private const string PolicyElementName = "Policy";
		/// <summary>
		/// AsPolicy accepts a Policy element in either of these two namespaces; any other element
		/// is passed on as plain metadata.
		/// </summary>
		private const string PolicyNamespace2006 = "http://schemas.xmlsoap.org/ws/2004/09/policy";
		private const string PolicyNamespace15 = "http://www.w3.org/ns/ws-policy";
		/// <summary>
		/// This group is removed before generation so that the generator writes the group fresh.
		/// </summary>
		private const string ServiceModelSectionGroup = "system.serviceModel";
		private const string BindingsSection = "system.serviceModel/bindings";
		private const string ClientSection = "system.serviceModel/client";
		/// <summary>
		/// Agent-side endpoints use fixed port 5050; {0} is the agent host name.
		/// </summary>
		private const string DefaultAgentEndpoint = "net.tcp://{0}:5050/RunnerService";
		private const string DefaultAgentMexEndpoint = "net.tcp://{0}:5050/RunnerService/mex";
		private const string DefaultDiagnosticEndpoint = "net.tcp://{0}:5050/DiagnosticService";
		private const string DefaultDiagnosticMexEndpoint = "net.tcp://{0}:5050/DiagnosticService/mex";
		/// <summary>
		/// {0} is a host name; the result is stored in the controller master path property.
		/// </summary>
		private const string DefaultArsMasterPath = "akka.tcp://ARSSystem@{0}:2551/user/master";

		#endregion

		#region Types

		/// <summary>
		/// Carries what ReceiveCallback needs from one BeginReceive to the next; ServerList is one
		/// shared list, so each callback sees the names added by earlier ones.
		/// </summary>
		private struct AsyncState
		{
			public readonly UdpClient Client;
			public readonly Session Session;
			public readonly List<string> ServerList;

			public AsyncState(UdpClient client, Session session, List<string> serverList)
			{
				Client = client;
				Session = session;
				ServerList = serverList;
			}
		}

		/// <summary>
		/// Replaces the binding of the metadata channel with one that has no security and larger
		/// message limits, for the net.tcp, net.pipe and http schemes only.
		/// </summary>
		private class ConfigurableMetadataExchangeClient : MetadataExchangeClient
		{
			/// <summary>
			/// Both limits default to 1,000,000 bytes, and ResolveMetadata does not change them.
			/// </summary>
			private long _maxReceivedMessageSize = 1000000L;
			private int _maxBufferSize = 1000000;

			public long MaxReceivedMessageSize
			{
				get { return _maxReceivedMessageSize; }
				set { _maxReceivedMessageSize = value;  }
			}

			public int MaxBufferSize
			{
				get { return _maxBufferSize; }
				set { _maxBufferSize = value; }
			}

			public ConfigurableMetadataExchangeClient(EndpointAddress endpointAddress) : base(endpointAddress)
			{
			}

			protected override System.ServiceModel.ChannelFactory<System.ServiceModel.Description.IMetadataExchange> GetChannelFactory(EndpointAddress metadataAddress, string dialect, string identifier)
			{
				var channelFactory = base.GetChannelFactory(metadataAddress, dialect, identifier);

				// A binding that is not a CustomBinding gives null here, so neither it nor an
				// unlisted scheme matches any case, and the base factory is returned unchanged.
				switch ((channelFactory.Endpoint.Binding as System.ServiceModel.Channels.CustomBinding)?.Scheme)
				{
					case "net.tcp":
						channelFactory.Endpoint.Binding = new System.ServiceModel.NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = _maxReceivedMessageSize, MaxBufferSize = _maxBufferSize};
						break;
					case "net.pipe":
						channelFactory.Endpoint.Binding = new System.ServiceModel.NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { MaxReceivedMessageSize = _maxReceivedMessageSize, MaxBufferSize = _maxBufferSize};
						break;
					case "http":
						channelFactory.Endpoint.Binding = new System.ServiceModel.WSHttpBinding(SecurityMode.None) { MaxReceivedMessageSize = _maxReceivedMessageSize };
						break;
				}

				return channelFactory;
			}
		}
		#endregion

		#region C. A.
		[CustomAction]
		public static ActionResult PopulateServers(Session session)
		{
			return Execute(session, "PopulateServers", DoPopulateServers);
		}

		[CustomAction]
		public static ActionResult VerifyServer(Session session)
		{
			return Execute(session, "VerifyServer", DoVerifyServer);
		}

		[CustomAction]
		public static ActionResult InitializeAgentEndpoints(Session session)
		{
			return Execute(session, "InitializeAgentEndpoints", DoInitializeAgentEndpoints);
		}

		[CustomAction]
		public static ActionResult InitializeArsMasterPathOnLocalAgent(Session session)
		{
			return Execute(session, "InitializeArsMasterPathOnLocalAgent", DoInitializeArsMasterPath);
		}

		[CustomAction]
		public static ActionResult RegisterAgent(Session session)
		{
			return Execute(session, "RegisterAgent", DoRegisterAgent);
		}

		[CustomAction]
		public static ActionResult UnregisterAgent(Session session)
		{
			return Execute(session, "UnregisterAgent", DoUnregisterAgent);
		}
		#endregion

		#region Private callback methods
		/// <summary>
		/// The data string is the name of the combo-box property to fill. AR_Servers is rebuilt on
		/// every run; the drop is wrapped in Try so that a first run, with no table yet, goes on.
		/// </summary>
		private static void DoPopulateServers(Session session, string data)
		{
			Try(() => session.Database.Execute("DROP TABLE AR_Servers"));
			// Calculate drop-down servers list.
			session.Database.Execute("CREATE TABLE AR_Servers (Name CHAR(255), Endpoint CHAR(0), Ip CHAR(15) PRIMARY KEY Name)");

			var serverList = new List<string>();
			using (var client = new UdpClient(AddressFamily.InterNetwork))
			{
				// If every port fails to bind, the loop ends without a bound port and the code
				// still goes on to receive.
				for (int i = 0; i < Ports.Length; i++)
				{
					var port = Ports[i];
					if (Try(() => client.Client.Bind(new IPEndPoint(IPAddress.Any, port))))
						break;
				}

				// Receiving starts before any probe is sent, so early replies are not missed;
				// ReceiveCallback restarts the receive after each datagram.
				client.BeginReceive(ReceiveCallback, new AsyncState(client, session, serverList));
				foreach (var port in ControllerPorts)
				{
					client.Send(new byte[0], 0, new IPEndPoint(IPAddress.Broadcast, port));
				}
				// Replies are collected only during this wait; disposing the client at the end of
				// the using block stops further receives.
				Thread.Sleep(PopulateTimeout);
			}

			var property = data;
			Try(() =>
			{
				using (var args = new Record(1))
				{
					args[1] = property;
					// Removes rows left for this property by an earlier run, so repeated runs do
					// not add duplicates.
					session.Database.Execute("DELETE FROM ComboBox WHERE Property = ?", args);
				}
			});
			// The placeholder value is cleared so that the combo box starts with no selection.
			if (session[property] == "Unspecified")
				session[property] = null;

			using (var view = session.Database.OpenView("SELECT * FROM ComboBox"))
			{
				// Entries keep the order in which the replies arrived, numbered from 1; the host
				// key serves as both value and display text.
				var order = 1;
				foreach (var entry in serverList)
				{
					using (var rec = new Record(4))
					{
						rec[1] = property;
						rec[2] = order;
						rec[3] = entry;
						rec[4] = entry;
						view.InsertTemporary(rec);

						order++;
					}
				}
			}
		}

		private static void DoVerifyServer(Session session, string data)
		{
			var split = data.Split(';');
			var verificationOption = split[0];
			var server = session[split[1]];
			var endpointProperty = split[2];
			var controllerMasterPathProperty = split[3];

			if (String.IsNullOrEmpty(server))
			{
				TopmostMessageBox.Show(Resources.AgentConfig_EmptyEndpoint, Resources.QuaveRen9ServerInstaller);
				session[verificationOption] = "Invalid";
				return;
			}
			
			// SelectServer throws when the name has no AR_Servers row, so Try fails and the typed
			// text is parsed instead.
			if (!Try(() => SelectServer(session, server, verificationOption, endpointProperty, controllerMasterPathProperty)))
			{
				EndpointAddress endpoint = null;
				if (Try(() =>
					{
						endpoint = new EndpointAddress(server);
						// Text can parse as an address without a recognised host; throwing here
						// sends it to the formatted fallback.
						if (endpoint.Uri.HostNameType == UriHostNameType.Unknown)
							throw new InvalidOperationException();
					}) ||
					Try(() => endpoint = new EndpointAddress(String.Format(DefaultControllerEndpoint, server))))
				{
					var uriBuilder = new UriBuilder(endpoint.Uri);
					uriBuilder.Path = Path.Combine(uriBuilder.Path, MexFragment);
					endpoint = new EndpointAddress(uriBuilder.Uri);

					// Fetching metadata only tests whether the server can be reached; the sections
					// that come back are not used.
					if (Try(() => ResolveMetadata(endpoint)))
					{
						SelectServer(session, verificationOption, endpointProperty, endpoint);
					}
					else
					{
						TopmostMessageBox.Show(Resources.AgentConfig_UnavailableEndpoint, Resources.QuaveRen9ServerInstaller);
						session[verificationOption] = "Invalid";
						return;
					}
				}
				else
				{
					TopmostMessageBox.Show(Resources.AgentConfig_IncorrectEndpoint, Resources.QuaveRen9ServerInstaller);
					session[verificationOption] = "Invalid";
					return;
				}
			}

			// Whichever way the endpoint was chosen, this step builds the client configuration
			// from it and opens a channel; any failure marks the option Invalid.
			var serviceEndpoint = session[endpointProperty];
			try
			{
				PrepareConfigurationServiceClient(serviceEndpoint);
				using (var client = new ControllerClient.ControllerServiceClient())
				{
					client.Open();
				}
			}
			catch
			{
				TopmostMessageBox.Show(Resources.AgentConfig_UnavailableEndpoint, Resources.QuaveRen9ServerInstaller);
				session[verificationOption] = "Invalid";
				return;
			}
		}

		/// <summary>
		/// The data string is the property name. A failed lookup is caught by Try and leaves the
		/// property as it was.
		/// </summary>
		private static void DoInitializeArsMasterPath(Session session, string controllerMasterPathProperty)
		{
			Try(() =>
			{
				// get machine name from system settings FQDN
				var hostName = Dns.GetHostEntry("localhost").HostName;
				hostName = DomainHelper.CutDomainName(hostName);
				session[controllerMasterPathProperty] = String.Format(DefaultArsMasterPath, hostName);
			});
		}

		private static void DoInitializeAgentEndpoints(Session session, string data)
		{
			var split = data.Split(';');
			var serverEndpoint = session[split[0]];
			var restEndpoint = split[1];
			var agentEndpointProperty = split[2];
			var diagnosticEndpointProperty = split[3];
			var controllerEndpointProperty = split[4];
			var controllerMasterPathProperty = split[5];

			Try(() =>
			{
				EndpointAddress endpoint;
				using (var reader = XmlReader.Create(new StringReader(serverEndpoint)))
				{
					endpoint = EndpointAddress.ReadFrom(AddressingVersion.WSAddressing10, reader);
				}

				var uriBuilder = new UriBuilder(endpoint.Uri)
				{
					Scheme = "http",
					Path = "api",
					Port = 42011
				};

				session[restEndpoint] = uriBuilder.Uri.AbsoluteUri;

				uriBuilder = new UriBuilder(endpoint.Uri)
				{
					Path = "ControllerService"
				};
				session[controllerEndpointProperty] = uriBuilder.Uri.AbsoluteUri;

				// Both names are resolved through DNS, so a short or literal host becomes the name
				// DNS returns before the domain is cut.
				var HostNameAgent = Dns.GetHostEntry(Dns.GetHostName()).HostName;
				var HostNameController = Dns.GetHostEntry(endpoint.Uri.Host).HostName;

				HostNameController = DomainHelper.CutDomainName(HostNameController);
				HostNameController = DomainHelper.CutDomainName(HostNameController);
				HostNameAgent = DomainHelper.CutDomainName(HostNameAgent);

				session[agentEndpointProperty] = String.Format(DefaultAgentEndpoint, HostNameAgent);
				session[diagnosticEndpointProperty] = String.Format(DefaultDiagnosticEndpoint, HostNameAgent);
				session[controllerMasterPathProperty] = String.Format(DefaultArsMasterPath, HostNameController);
			});
		}

		/// <summary>
		/// The data string is "controllerEndpointProperty;agentIdProperty", and nothing happens
		/// when the endpoint is empty. The mex addresses here use the full DNS host name, whose
		/// domain is not cut. Errors are logged and rethrown, so Execute sees the failure.
		/// </summary>
		private static void DoRegisterAgent(Session session, string data)
		{
			var split = data.Split(';');
			var controllerEndpoint = session[split[0]];
			var agentIdProperty = split[1];

			if (String.IsNullOrEmpty(controllerEndpoint))
				return;
			
			PrepareConfigurationServiceClient(controllerEndpoint);
			using (var client = new ControllerClient.ControllerServiceClient())
			{
				try
				{
					var hostName = Dns.GetHostEntry(Dns.GetHostName()).HostName;
					var runnerMexEndpoint = new EndpointAddress(String.Format(DefaultAgentMexEndpoint, hostName));
					var diagnosticMexEndpoint = new EndpointAddress(String.Format(DefaultDiagnosticMexEndpoint, hostName));

					var properties = new Dictionary<string, string>
					{
						{ "AgentVersion", String.Empty }
						, { "AgentHost", hostName }
						, { "RunnerMexEndpoint", SerializeToString(runnerMexEndpoint) }
						, { "DiagnosticMexEndpointProperty", SerializeToString(diagnosticMexEndpoint) }
					};
					var agentRegistration = client.Register(new ControllerClient.AgentState
					{
						Id = Guid.Empty,
						Status = ControllerClient.AgentStatus.Installed,
						Properties = properties
					});

					if (string.IsNullOrEmpty(agentRegistration.Id) || agentRegistration.Id == Guid.Empty.ToString())
						throw new Exception("Server rejected client registration.");

					session[agentIdProperty] = agentRegistration.Id;
				}
				catch (Exception e)
				{
					session.Log("Error during registering agent. {0}", e);
					throw;
				}
			}
		}

		/// <summary>
		/// The data string is "controllerEndpointProperty;agentIdProperty;installFolder". An empty
		/// id is read from the agent's config file in the install folder. An empty controller
		/// endpoint means the local controller is reached through the named-pipe mex address.
		/// Errors inside the try are logged and not rethrown.
		/// </summary>
		private static void DoUnregisterAgent(Session session, string data)
		{
			var split = data.Split(';');
			var controllerEndpoint = session[split[0]];
			var agentId = session[split[1]];

			if (string.IsNullOrEmpty(agentId))
			{
				var agentConfig = new XmlDocument();
				// With no resolver, external DTD or entity references are not fetched while the
				// file loads.
				agentConfig.XmlResolver = null;
				agentConfig.Load(Path.Combine(split[2], "QuaveRen.Server.Agent.exe.config"));

				agentId = agentConfig.SelectSingleNode("/configuration/appSettings/add[@key='RunnerService.AgentId']/@value").Value;
			}

			try
			{
				if (string.IsNullOrEmpty(controllerEndpoint))
					PrepareLocalServiceClient();
				else
					PrepareConfigurationServiceClient(controllerEndpoint);
				using (var client = new ControllerClient.ControllerServiceClient())
				{
					var properties = new Dictionary<string, string>();
					var registration = new ControllerClient.AgentRegistration { Id = agentId };
					var state = new ControllerClient.AgentState
					{
						Id = Guid.Parse(agentId),
						Status = ControllerClient.AgentStatus.Uninstalled,
						Properties = properties
					};
					client.Unregister(registration, state);
				}
			}
			catch (Exception e)
			{
				session.Log("Error during unregistering agent. {0}", e);
				session.Log("Unable to unregister agent by id: {0}.", agentId);
				return;
			}
		}
		#endregion

		#region Udp service callback
		private static void ReceiveCallback(IAsyncResult asyncResult)
		{
			var state = (AsyncState)asyncResult.AsyncState;
			var client = state.Client;
			var session = state.Session;
			var serverList = state.ServerList;

			Try(() =>
			{
				var listener = new IPEndPoint(IPAddress.Any, 0);
				EndpointAddress endpoint;
				DataContractSerializer deserializer;
				EndpointAddress10 endpoint10;
				using (var buffer = new MemoryStream(client.EndReceive(asyncResult, ref listener)))
				{
					deserializer = new DataContractSerializer(typeof(EndpointAddress10));
					endpoint10 = (EndpointAddress10)deserializer.ReadObject(buffer);
					endpoint = endpoint10.ToEndpointAddress();
				}

				// check if endpoint exists
				var hostName = endpoint.Uri.Authority;

				if (serverList.Contains(hostName) || endpoint.Uri.Host == "localhost")
				{
					// resolve new machine name
					var resolvedHost = ResolveHost(listener.Address);
					
					// if Authority contains "localhost" - replace it with new machine name
					hostName = hostName.Replace(endpoint.Uri.Host, resolvedHost);
					// A renamed host already in the list is dropped, so only one row is kept per
					// authority.
					if (serverList.Contains(hostName))
						return;
					
					// replace endpoint with new machine name
					var uriBuilder = new UriBuilder(endpoint.Uri) { Host = resolvedHost };
					endpoint = new EndpointAddress(uriBuilder.Uri, endpoint.Identity, endpoint.Headers);
				}
				
				StringBuilder buf = new StringBuilder();
				using (XmlWriter writer = XmlWriter.Create(buf))
				{
					endpoint.WriteTo(AddressingVersion.WSAddressing10, writer);
				}

				using (var view = session.Database.OpenView("SELECT * FROM AR_Servers"))
				using (var rec = new Record(3))
				{
					rec[1] = hostName;
					rec[2] = buf.ToString();
					// The Ip column gets the sender address; SelectServer later copies this column
					// into the master path property.
					rec[3] = listener.Address.ToString();

					view.InsertTemporary(rec);
				}

				serverList.Add(hostName);
			});

			// The receive is restarted even after a bad datagram; once the client is disposed this
			// call fails inside Try, and the loop ends.
			Try(() => client.BeginReceive(ReceiveCallback, state));
		}
		#endregion Udp service callback

		#region Private helper methods
		/// <summary>
		/// Reverse DNS lookup; on any failure the address text is used instead.
		/// </summary>
		private static string ResolveHost(IPAddress address)
		{
			try
			{
				return Dns.GetHostEntry(address).HostName;
			}
			catch
			{
				return address.ToString();
			}
		}

		/// <summary>
		/// Matches the Name column without regard to case, and copies the endpoint XML and the Ip
		/// column into the properties. When no row matches it throws, which the caller takes as
		/// failure.
		/// </summary>
		private static void SelectServer(Session session, string server, string verificationOption, string endpointProperty, string controllerMasterPathProperty)
		{
			using (var view = session.Database.OpenView("SELECT * FROM AR_Servers"))
			{
				view.Execute();
				
				foreach (var rec in view)
				{
					using(rec)
					{
						if (String.Compare(Convert.ToString(rec[1]), server, true) != 0)
							continue;

						session[endpointProperty] = Convert.ToString(rec[2]);
						session[controllerMasterPathProperty] = Convert.ToString(rec[3]);
						session[verificationOption] = "Valid";

						return;
					}
				}
			}

			throw new ArgumentOutOfRangeException("server");
		}

		/// <summary>
		/// Writes the WS-Addressing 1.0 form used in AR_Servers, so
		/// PrepareConfigurationServiceClient can read either source with EndpointAddress.ReadFrom.
		/// </summary>
		private static void SelectServer(Session session, string verificationOption, string endpointProperty, EndpointAddress endpoint)
		{
			StringBuilder buf = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(buf))
			{
				endpoint.WriteTo(AddressingVersion.WSAddressing10, writer);
			}
			
			session[endpointProperty] = buf.ToString();
			session[verificationOption] = "Valid";
		}

		/// <summary>
		/// Addresses other than https are fetched through the MEX client with a one-minute
		/// operation timeout; https addresses go through web-service discovery.
		/// </summary>
		private static IEnumerable<MetadataSection> ResolveMetadata(EndpointAddress endpoint)
		{
			if (endpoint.Uri.Scheme != Uri.UriSchemeHttps)
			{
				var exchangeClient = new ConfigurableMetadataExchangeClient(endpoint) { OperationTimeout = TimeSpan.FromMinutes(1) };
				return exchangeClient.GetMetadata(endpoint).MetadataSections;
			}

			return ResolveHttpsMetadata(endpoint);
		}

		/// <summary>
		/// An iterator: discovery runs only when the result is enumerated. Each document becomes a
		/// section according to its type, in this order: WSDL, XML schema, policy, and otherwise
		/// raw metadata.
		/// </summary>
		private static IEnumerable<MetadataSection> ResolveHttpsMetadata(EndpointAddress endpoint)
		{
			var discoveryClient = new DiscoveryClientProtocol {UseDefaultCredentials = true, AllowAutoRedirect = true};
			discoveryClient.DiscoverAny(endpoint.Uri.AbsoluteUri);
			discoveryClient.ResolveAll();
			foreach (var doc in discoveryClient.Documents.Values)
			{
				var serviceDescription = doc as ServiceDescription;
				var xmlSchema = doc as XmlSchema;
				var xmlElement = AsPolicy(doc);
				if (serviceDescription != null)
					yield return MetadataSection.CreateFromServiceDescription(serviceDescription);
				else if (xmlSchema != null)
					yield return MetadataSection.CreateFromSchema(xmlSchema);
				else if (xmlElement != null)
					yield return MetadataSection.CreateFromPolicy(xmlElement, null);
				else
					yield return new MetadataSection { Metadata = doc };

			}
		}

		/// <summary>
		/// Returns the element only when both its local name and its namespace match; otherwise it
		/// returns null.
		/// </summary>
		private static XmlElement AsPolicy(object value)
		{
			var element = value as XmlElement;
			if (element != null && element.LocalName == PolicyElementName)
				if (element.NamespaceURI == PolicyNamespace2006 || element.NamespaceURI == PolicyNamespace15)
					return element;
		
			return null;
		}

		private static void PrepareLocalServiceClient()
		{
			var metadataSet = new System.ServiceModel.Description.MetadataSet();
			
			foreach (var section in ResolveMetadata(new EndpointAddress("net.pipe://localhost/ControllerService/mex")))
				metadataSet.MetadataSections.Add(section);
			SaveConfiguration(metadataSet);
		}

		/// <summary>
		/// serverEndpoint must be WS-Addressing 1.0 XML, as written by SelectServer or
		/// ReceiveCallback; text that is not valid XML throws here.
		/// </summary>
		private static void PrepareConfigurationServiceClient(string serverEndpoint)
		{
			EndpointAddress endpoint;
			using (var reader = XmlReader.Create(new StringReader(serverEndpoint)))
			{
				endpoint = EndpointAddress.ReadFrom(AddressingVersion.WSAddressing10, reader);
			}

			var metadataSet = new System.ServiceModel.Description.MetadataSet();
			foreach (var section in ResolveMetadata(endpoint))
				metadataSet.MetadataSections.Add(section);
			SaveConfiguration(metadataSet);
		}

		/// <summary>
		/// Rewrites the running executable's config file from the metadata: contracts, bindings and
		/// client endpoints are generated, then saved, and the two sections are refreshed so that a
		/// client created afterwards reads the new values.
		/// </summary>
		private static void SaveConfiguration(System.ServiceModel.Description.MetadataSet metadataSet)
		{
			var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

			// Drop empty system.serviceModel node. 
			// service model generator is unable to update the node.
			configuration.SectionGroups.Remove(ServiceModelSectionGroup);

			var generator = new System.ServiceModel.Description.ServiceContractGenerator(configuration);

			var importer = new System.ServiceModel.Description.WsdlImporter(metadataSet);
			var contracts = importer.ImportAllContracts();
			var bindings = importer.ImportAllBindings();
			var endpoints = importer.ImportAllEndpoints();

			foreach (var contract in contracts)
			{
				generator.GenerateServiceContractType(contract);
			}

			foreach (var binding in bindings)
			{
				string part;
				string binding1;
				generator.GenerateBinding(binding, out part, out binding1);
			}

			// Named-pipe endpoints are left out of the generated client configuration.
			foreach (var endpoint in endpoints.Where(endpoint => endpoint.Address.Uri.Scheme != "net.pipe"))
			{
				System.ServiceModel.Configuration.ChannelEndpointElement element;
				generator.GenerateServiceEndpoint(endpoint, out element);

				// The generator writes the short contract name; replacing it with the full type
				// name keeps it in line with the ControllerService type.
				if (element.Contract == typeof(ControllerService).Name)
					element.Contract = typeof(ControllerService).FullName;
			}

			configuration.Save(ConfigurationSaveMode.Minimal);
			ConfigurationManager.RefreshSection(BindingsSection);
			ConfigurationManager.RefreshSection(ClientSection);
		}

		/// <summary>
		/// Returns the address as UTF-8 WS-Addressing 1.0 XML; DoRegisterAgent sends this text as
		/// registration property values.
		/// </summary>
		public static string SerializeToString(EndpointAddress endpoint)
		{
			MemoryStream memory = new MemoryStream();
			
			using (XmlWriter writer = XmlWriter.Create(memory))
			{
				if (writer != null)
					endpoint.WriteTo(AddressingVersion.WSAddressing10, writer);
			}

			return Encoding.UTF8.GetString(memory.ToArray());
		}
		#endregion Private helper methods
	}
}
