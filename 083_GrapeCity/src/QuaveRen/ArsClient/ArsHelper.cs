using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.ArsClient.Services;
using GrapeCity.QuaveRen.ArsClient.WinForms;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Use this class to serialize complex entities 
    /// to be passed into ARS service HTTP query.
    /// </summary>
    public class ArsHelper
    {
        /// <summary>
        /// Serializes given JSON entry into JSON quotes-free string
        /// </summary>
        /// <param name="entry">JSON entry</param>
        /// <returns>Serialized JSON entry</returns>
        public static string Serialize(object entry)
        {
            // QuoteName = false writes property names without quotes, e.g. {a:1} instead of
            // {"a":1}.
            var serializer = new JsonSerializer();
            var sw = new StringWriter();
            using (JsonTextWriter writer = new JsonTextWriter(sw))
            {
                writer.QuoteName = false;
                serializer.Serialize(writer, entry);
            }
            // The writer is disposed before the text is read, so everything has been flushed.
            return sw.ToString();
        }

        /// <summary>
        /// Returns existing or request new authentication token for ARS.
        /// Will use default dialog parent.
        /// </summary>
        /// <param name="reportServerUri">ARS root URI to request auth from</param>
        /// <returns>authorization token</returns>
        public static string RequestServerAuthInfo(string reportServerUri)
        {
            return RequestServerAuthInfo(reportServerUri, f => (f.ShowDialog()));
        }

        /// <summary>
        /// Returns existing or request new authentication token for ARS.
        /// </summary>
        /// <param name="reportServerUri">ARS root URI to request auth from</param>
        /// <param name="uiService">User interface service to get dialog parent from</param>
        /// <returns>authorization token</returns>
        public static string RequestServerAuthInfo(string reportServerUri, IUIService uiService)
        {
            return RequestServerAuthInfo(reportServerUri, uiService.ShowDialog);
        }

        /// <summary>
        /// Returns existing or request new authentication token for ARS.
        /// </summary>
        /// <param name="reportServerUri">ARS root URI to request auth from</param>
        /// <param name="uiService">User interface service to get dialog parent from</param>
        /// <param name="arsService">ars service instance to use</param>
        /// <returns>authorization token</returns>
        public static string RequestServerAuthInfo(string reportServerUri, IUIService uiService, IArsService arsService)
        {
            return RequestServerAuthInfo(reportServerUri, uiService.ShowDialog, arsService);
        }

        /// <summary>
        /// Returns existing or request new authentication token for ARS.
        /// </summary>
        /// <param name="reportServerUri">ARS root URI to request auth from</param>
        /// <param name="parentForm">Parent to pass to authentication dialog</param>
        /// <returns>authorization token</returns>
        public static string RequestServerAuthInfo(string reportServerUri, Form parentForm)
        {
            return RequestServerAuthInfo(reportServerUri, f => (f.ShowDialog(parentForm)));
        }

        /// <summary>
        /// Reuses the current token when it points at the same server and is still valid; otherwise
        /// asks the user and throws if they cancel.
        /// </summary>
        private static string RequestServerAuthInfo(string reportServerUri, Func<Form, DialogResult> showDialog, IArsService arsService = null)
        {
            var connection = ArsConnection.Current;

            try
            {
                // Both URIs are lowercased before comparing, so hosts and paths differing only in
                // case count as equal.
                if (!String.IsNullOrEmpty(connection.ServerUri) && new Uri(connection.ServerUri.ToLower()).Equals(new Uri(reportServerUri.ToLower()))
                    && connection.IsValid)
                {
                    return connection.AuthToken;
                }
            }
            catch (NotConnectedException) { }
            if (arsService != null)
            {
                // The cast means any IArsService other than ArsService throws InvalidCastException
                // here. This path uses the requested reportServerUri.
                if (!((ArsService)arsService).ShowConnectDialog(reportServerUri, ArsConnection.Current.UserName))
                    throw new Exception(Resources.ArsReportExplorer.ArsCredentialRequestCancelled);
            }
            else
            {
                var f = new ConnectToServerDialog(reportServerUri, connection.UserName, true);

                if (showDialog(f) != DialogResult.OK)
                    throw new Exception(Resources.ArsReportExplorer.ArsCredentialRequestCancelled);
            }

            // Read after the dialog, which is expected to update the shared connection.
            return connection.AuthToken;
        }
    }
}
