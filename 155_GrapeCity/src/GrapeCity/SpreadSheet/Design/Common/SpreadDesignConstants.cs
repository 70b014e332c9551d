/*
 * Holds shared names, file extensions, version strings and a port number for the designer code,
 * and a static client that forwards command arguments to a server over IPC remoting. The client is
 * created eagerly in the static constructor only when the AppDomain's application name equals
 * VS11_Designer_Process, and lazily on any read of XDesProcCommandClient. Its channel and object
 * names come from the Ipc constants with the id of the process returned by
 * ParentProcessUtilities.GetParentProcess appended, so they vary with that id.
 */
using System;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public class SpreadDesignConstants
    {
        /// <summary>
        /// The Ipc names here are prefixes, and InitClient appends a process id to each of them to
        /// form the client, server and object names.
        /// </summary>
        public const string Ipc_VSDesign_ServerPortName = "ipcvsdesignpackage";
        public const string Tcp_VSDesign_ServerPortName = "tcpvsdesignpackage";
        public const string Ipc_VSDesign_ObjectURI = "ipc.designer.remoteobject";
        public const string Tcp_VSDesign_ObjectURI = "tcp.designer.remoteobject";
        public const string Ipc_VSDesign_ClientName = "ipcvsdesignpackageclient";
        public const string Tcp_VSDesign_ClientName = "tcpvsdesignpackageclient";

        public const string VS11_Designer_Process = "XDesProc.exe";
        public const string NewDocument_Command = "NewDocument";
        public const string DesignerHostCreated_Command = "DesignerHostCreated";
        public const string EditDocument_Command = "EditDocument";

        public const string CurrentProjectPathNeede_Command = "CurrentProjectPathNeeded";
        public const string DocumentChanged_Command = "DocumentChanged";
        public const string SPDFileNeeded_Command = "SPDFileNeeded";
        public const string DteVersionNeeded_Command = "DteVersionNeeded";
        public const string DesignInfoNeeded_Command = "DesignInfoNeeded";


        public const string SpreadInitialized_Command = "SpreadInitialized";
        public const string DesignerCreated_Command = "DesignerCreated";
        public const string DesignerClosed_Command = "DesignerClosed";

        public const string SPREAD_WPF_TAB_CATEGORY = "GrapeCity WPF";
        public const string SPREAD_SILVERLIGHT_TAB_CATEGORY = "Common Silverlight Controls";

        public const string SPREAD_TOOLBOXITEM_STRING = "GcSpreadSheet";
        public const string SX_FILE_EXTENSION = ".ssxml";
        public const string XML_FILE_EXTENSION = ".xml";
        public const string EXCEL_BILL_FILE_EXTENSION = ".xls";
        public const string EXCEL_OOX_FILE_EXTENSION = ".xlsx";
        public const string SX_FILE_BUILDACTION = "Resource";


        public const string VS10_Version = "10.0";

        public const string VS11_Version = "11.0";
        public const string VS11SHELL_ASSEMBLY = "Microsoft.VisualStudio.Shell.11.0";
        public const string VS11_THREADHELPER = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.11.0, Version=11.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

        public const string VS12_Version = "12.0";
        public const string VS12SHELL_ASSEMBLY = "Microsoft.VisualStudio.Shell.12.0";
        public const string VS12_THREADHELPER = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.12.0, Version=12.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
    
        public const string VS14_Version = "14.0";
        public const string VS14SHELL_ASSEMBLY = "Microsoft.VisualStudio.Shell.14.0";
        public const string VS14_THREADHELPER = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.14.0, Version=14.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

        public const string VS15_Version = "15.0";
        public const string VS15SHELL_ASSEMBLY = "Microsoft.VisualStudio.Shell.15.0";
        public const string VS15_THREADHELPER = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.15.0, Version=15.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

        public const string VS16_Version = "16.0";
        public const string VS16SHELL_ASSEMBLY = "Microsoft.VisualStudio.Shell.16.0";
        public const string VS16_THREADHELPER = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.16.0, Version=16.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

        public const int VSDesigner_Remoting_TCPPort = 9090;
        
    }

    public static class GlobalXDesProcCommandClient
    {
        /// <summary>
        /// This creates the client when the class is first touched, but only inside the matching
        /// process. Elsewhere the field stays null until XDesProcCommandClient is read.
        /// </summary>
        static GlobalXDesProcCommandClient()
        {
            if (AppDomain.CurrentDomain.SetupInformation.ApplicationName == SpreadDesignConstants.VS11_Designer_Process)
                InitClient();
        }

        /// <summary>
        /// This stays null until InitClient succeeds, and it is left null when InitClient throws.
        /// </summary>
        static RemotingCommandClient _xdesProcCommandClient;
        public static RemotingCommandClient XDesProcCommandClient
        {
            // This retries InitClient on every read while the field is null, so a failed creation
            // is tried again next time. This getter does not check the process name.
            get
            {
                if (_xdesProcCommandClient == null)
                    InitClient();
                return _xdesProcCommandClient;
            }
        }

        /// <summary>
        /// Any exception is swallowed and leaves _xdesProcCommandClient unchanged, so callers must
        /// treat a null client as unavailable.
        /// </summary>
        private static void InitClient()
        {
            try
            {

                var processId = string.Empty;
                var parentProcess = ParentProcessUtilities.GetParentProcess();
                processId = parentProcess.Id.ToString();

                // For process id 1234 the names are ipcvsdesignpackageclient1234,
                // ipcvsdesignpackage1234 and ipc.designer.remoteobject1234.
                var clientName = SpreadDesignConstants.Ipc_VSDesign_ClientName + processId;
                var serverName = SpreadDesignConstants.Ipc_VSDesign_ServerPortName + processId;
                var objectUri = SpreadDesignConstants.Ipc_VSDesign_ObjectURI + processId;
                _xdesProcCommandClient = new IpcRemotingCommandClient(clientName, serverName, objectUri);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This does nothing outside the process named by VS11_Designer_Process or when no client
        /// could be created. A RemotingException from the call is swallowed, while other exceptions
        /// reach the caller.
        /// </summary>
        public static void InvokeServerCommand(GlobalCommandExecutedEventArgs args)
        {
            if (AppDomain.CurrentDomain.SetupInformation.ApplicationName == SpreadDesignConstants.VS11_Designer_Process)
            {
                try
                {
                    if (XDesProcCommandClient != null)
                    {
                        XDesProcCommandClient.InvokeServerCommand(args);
                    }
                }
                catch (System.Runtime.Remoting.RemotingException)
                { 
                }
            }
        }

        /// <summary>
        /// This uses the same null check and RemotingException handling as InvokeServerCommand, but
        /// its process check reads the AppDomain's FriendlyName instead of
        /// SetupInformation.ApplicationName.
        /// </summary>
        public static async System.Threading.Tasks.Task InvokeServerCommandAsync(GlobalCommandExecutedEventArgs args)
        {
            if (AppDomain.CurrentDomain.FriendlyName == SpreadDesignConstants.VS11_Designer_Process)
            {
                try
                {
                    if (XDesProcCommandClient != null)
                        await XDesProcCommandClient.InvokeServerCommandAsync(args);

                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                }
            }
        }
    }
}
