/*
 * Manages the server connection through the shared ArsConnection.Current: it reports its state,
 * shows the connect dialog through a UI service obtained on demand, and raises
 * ConnectionStateChanged when a dialog succeeds or the client disconnects. EnsureConnection
 * combines these, reusing a live connection to the same server, dropping a dead one, and falling
 * back to the dialog or an error message.
 */
using System;
using GrapeCity.QuaveRen.ArsClient.Resources;

namespace GrapeCity.QuaveRen.ArsClient.Services
{
    public class ArsService : IArsService
    {
        /// <summary>
        /// True while EnsureConnection has a dialog open, so a nested call cannot open a second
        /// one.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Called on each dialog request; a null service means no dialog can be shown.
        /// </summary>
        private readonly Func<System.Windows.Forms.Design.IUIService> _getUiService;
        public ArsService(Func<System.Windows.Forms.Design.IUIService> getUiService)
        {
            _getUiService = getUiService;
        }

        public bool IsConnected()
        {
            return ArsConnection.Current.IsValid;
        }

        public void ShowConnectDialog()
        {
            var conection = ArsConnection.Current;
            ShowConnectDialog(conection.ServerUri, conection.UserName);
        }

        public bool ShowConnectDialog(string url, string userName)
        {
            var uiService = _getUiService();
            if (uiService == null)
                return false;

            var connectionDialog = new GrapeCity.QuaveRen.ArsClient.WinForms.ConnectToServerDialog(url, userName);
            if (uiService.ShowDialog(connectionDialog) == System.Windows.Forms.DialogResult.OK)
            {
                // The event carries the URI chosen in the dialog, which may differ from the one
                // passed in.
                RaiseConnectionStateChanged(true, connectionDialog.ServerUri);
                return true;
            }
            return false;
        }

        private void RaiseConnectionStateChanged(bool connected, string url)
        {
            var ev = new ConnectionChangedEventArgs(connected, url);
            if (ConnectionStateChanged != null)
                ConnectionStateChanged(this, ev);
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionStateChanged;

        public bool EnsureConnection(string serverUri, bool showConnectionDialog)
        {
            var connection = ArsConnection.Current;
            // The URI comparison is ordinal and case-sensitive.
            if (connection.IsValid && string.Equals(connection.ServerUri, serverUri))
            {
                // A failed check disconnects, which raises ConnectionStateChanged with connected
                // false before any dialog appears.
                if (connection.CheckConnection())
                    return true;
                else
                    this.Disconnect();
            }

            if (showConnectionDialog && !_formShown)
            {
                _formShown = true;
                try
                {
                    return this.ShowConnectDialog(serverUri, connection.UserName);
                }
                finally
                {
                    _formShown = false;
                }
            }
            else
            {

                // Shown both when dialogs are not wanted and when one is already open.
                System.Windows.Forms.MessageBox.Show(ArsErrors.CannotConnectToServer);
            }
            return false;
        }

        public void Disconnect()
        {
            ArsConnection.Current.Disconnect();
            // Listeners receive an empty URL on disconnect.
            RaiseConnectionStateChanged(false, string.Empty);
        }
    }

    /// <summary>
    /// Immutable payload of ConnectionStateChanged.
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        private readonly bool _connected;
        private readonly string _serverUrl;

        public ConnectionChangedEventArgs(bool connected, string serverUrl)
        {
            _connected = connected;
            _serverUrl = serverUrl;
        }

        public bool Connected
        {
            get { return _connected; }
        }

        public string ServerUrl
        {
            get { return _serverUrl; }
        }
    }
}
