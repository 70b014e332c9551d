using System;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.ArsClient.Resources;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents a connection to an QuaveRen Server.
	/// </summary>
	public class ArsConnection
	{
		private static readonly ArsConnection _instance;
		private ArsUser _user;

		/// <summary>
		/// Runs once. It loads the saved server and user into the single shared instance. The
		/// connect methods change that instance in place rather than replacing it.
		/// </summary>
		static ArsConnection()
		{
			var info = ArsSettingStore.LoadAuthInfo();
			// No token is loaded here, so IsValid stays false until a connect method succeeds.
			_instance = new ArsConnection(info.ServerUri, info.UserName);
		}


		/// <summary>
		/// The current QuaveRen Server connection.
		/// </summary>
		public static ArsConnection Current { get { return _instance; } }

		/// <summary>
		/// Connects to the specified QuaveRen Server instance. Credentials request is required for an access.
		/// </summary>
		/// <param name="serverUri">The QuaveRen Server URI.</param>
		/// <param name="userName">The user name.</param>
		/// <param name="password">The user password.</param>
		/// <returns>true if connection success; otherwise, false.</returns>
		public bool ConnectWithCredentials(string serverUri, string userName, string password)
		{
			var client = new ArsRestClient();
			if (!client.ConnectToServer(serverUri, userName, password))
				return false;
			
			// Stored state changes only after sign-in and GetUser both succeed. If either fails,
			// the previous server, user and token are kept.
			_user = client.GetUser();

			SetServerUri(serverUri);
			UserName = userName;
			AuthToken = client.AuthToken;
			ArsSettingStore.SaveAuthInfo(serverUri, userName);
			return true;
		}

		void SetServerUri(string serverUri)
		{
			ServerUri = serverUri == null ? null : new Uri(serverUri.Trim()).AbsoluteUri.TrimEnd('/');
		}

		/// <summary>
		/// Connects to the QuaveRen Server using the client-side token issued by QuaveRen Server.
		/// If the token expires, authorization procedure needs to be restarted with the credentials request.
		/// <see cref="ConnectWithCredentials"/>
		/// </summary>
		/// <param name="serverUri">The QuaveRen Server URI.</param>
		/// <param name="authToken">The authorization token.</param>
		/// <returns>true if connection success; otherwise, false.</returns>
		public bool PreauthenticatedConnection(string serverUri, string authToken)
		{
			// Server and token are stored before the check; when it fails, the server stays stored and
			// the connection is left disconnected, with no token and no user.
			SetServerUri(serverUri);
			AuthToken = authToken;
			if (!CheckConnection())
			{
				Disconnect();
				return false;
			}

			_user = CreateClient().GetUser();
			// This method never changes UserName, so the name saved is whichever name was already
			// held.
			ArsSettingStore.SaveAuthInfo(serverUri, UserName);
			return true;
		}

		/// <summary>
		/// Disconnects the current connection.
		/// </summary>
        public void Disconnect()
        {
            // ServerUri and UserName are kept, so a later sign-in can reuse them.
            AuthToken = null;
			_user = null;
        }

		ArsConnection(string serverUri, string userName)
		{
			SetServerUri(serverUri);
			UserName = userName;
		}

		/// <summary>
		/// The QuaveRen Server URI.
		/// </summary>
		public string ServerUri { get; private set; }

		/// <summary>
		/// The user name.
		/// </summary>
		public string UserName { get; private set; }

		/// <summary>
		/// The authorization token.
		/// </summary>
		public string AuthToken { get; private set; }

		/// <summary>
		/// Determines whether this instance is valid.
		/// This means that the <see cref="ServerUri"/> property is not null or empty, and the <see cref="AuthToken"/> property is not null or empty.
		/// </summary>
		public bool IsValid 
		{
			get { return !string.IsNullOrEmpty(ServerUri) && !string.IsNullOrEmpty(AuthToken); }
		}

		/// <summary>
		/// True if user connected with <see cref="ConnectWithCredentials"/> method and has admin privileges
		/// </summary>
		public bool? IsAdmin => _user == null ? (bool?)null : _user.IsAdmin();

		/// <summary>
		/// Creates an authorized rest client instance.
		/// </summary>
		/// <returns>New QuaveRen Server REST client.</returns>
		public ArsRestClient CreateClient()
		{
		    if (!IsValid)
		    {
		        throw new NotConnectedException();
		    }

		    var client = new ArsRestClient();
            try
            {
                // Any failure here, whatever its cause, is reported as NotConnectedException.
                client.ConnectToServer(ServerUri, AuthToken);
                return client;
            }
            catch (Exception)
            {
                throw new NotConnectedException();
            }
		}

		/// <summary>
		/// Checks if token is valid.
		/// </summary>
		public bool CheckConnection()
        {
            // Same condition as IsValid, but this returns false instead of throwing.
            if (string.IsNullOrEmpty(ServerUri) || string.IsNullOrEmpty(AuthToken))
                return false;

            try
            {
                var client = new ArsRestClient();
                // The token counts as valid whenever ConnectToServer does not throw. Its return
                // value is not checked.
                client.ConnectToServer(ServerUri, AuthToken);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
	}
}
