/*
 * Contract for a connection to an ARS server: ensure a connection, optionally through a dialog,
 * query it, drop it, show the connect dialog, and hear of state changes.
 */
using GrapeCity.QuaveRen.ArsClient.Services;
using System;

namespace GrapeCity.QuaveRen.ArsClient.Services
{
    public interface IArsService
    { 
        bool EnsureConnection(string serverUri, bool showConnectionDialog);
        event EventHandler<ConnectionChangedEventArgs> ConnectionStateChanged;
        bool IsConnected();
        void Disconnect();
        void ShowConnectDialog();
    }
}
