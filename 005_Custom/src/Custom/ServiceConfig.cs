/*
 * Custom actions that install or remove a Windows service, reserve an HTTP URL for its account,
 * and change its display name. Each public action first calls SetLogger, then builds an argument
 * line and runs an external tool through ExecuteCommand. ExecuteCommand logs the tool's output and
 * maps its exit code to 0 or non-zero using an ErrorProcessingLevel, prompting with
 * Abort/Retry/Ignore under Show. The exit codes and caught exceptions decide which ActionResult
 * the installer sees.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Custom
{
	public static class ServiceConfig
    {
        /// <summary>
        /// Show prompts the user on failure. IgnoreWithLogging logs the failure and reports 0.
        /// Ignore reports 0 without the failure message, though the output is still logged.
        /// </summary>
        private enum ErrorProcessingLevel
        {
            Show,
            IgnoreWithLogging,
            Ignore
        }

        private const string ScUtilCommandName = "sc.exe";

        /// <summary>
        /// This static logger is replaced on every SetLogger call. ExecuteCommand and the error
        /// paths call it, so SetLogger must run before them.
        /// </summary>
        private static Action<string> _logger;

        // we need to call installutil here instead of simply running the service executable with /i because the path may contain
        // whitespaces and it's not obvious how to avoid this case w/o turning to installutil.
        [CustomAction]
        public static ActionResult InstallService(Session session)
        {
            SetLogger(session);
            var svcPath = session.CustomActionData["Service"];
            try
            {
                // ServiceAccount is a format string. {0} becomes the domain name on a domain
                // controller and "." otherwise, so "{0}\svc" becomes ".\svc" on a member machine.
                var account = string.Format(session.CustomActionData["ServiceAccount"],
                                            DomainHelper.IsDomainController() ? DomainHelper.GetDomainName() : ".");
                // Embedded quotes are backslash-escaped so the password stays one quoted argument,
                // for example ab"c becomes ab\"c.
                var svcPassword = session.CustomActionData["ServicePassword"].Replace("\"", "\\\"");
                // The empty /LogFile= is followed by the quoted service path, which is passed as a
                // separate argument.
                var argline = string.Format("/username=\"{0}\" /password=\"{1}\" /LogFile= \"{2}\"",
                                            account, svcPassword, svcPath);
                var code = ExecuteCommand(FrameworkInfo.InstallUtilPath, argline, "install",
                                          ErrorProcessingLevel.Show);

                // ExecuteCommand also returns 0 when the user picks Ignore, so that case counts as
                // Success.
                return code == 0 ? ActionResult.Success : ActionResult.Failure;
            }
            catch (Exception ex)
            {
                _logger(string.Format(Resources.ServiceConfig_InstallService_InstallError_Logger, ex));
                // Answering Yes fails the installation. No lets it continue as Success despite the
                // exception.
                var result = MessageBox.Show(Resources.ServiceConfig_InstallService_InstallServiceError,
                     Resources.ServiceConfig_InstallService_Caption,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                return result == DialogResult.Yes ? ActionResult.Failure : ActionResult.Success;
            }
        }

        [CustomAction]
        public static ActionResult AddUrlReservation(Session session)
        {
            SetLogger(session);
            var serviceName = session.CustomActionData["ServiceName"];
            string serviceAccount;
            var account = session.CustomActionData["ServiceAccount"];
            if (!string.IsNullOrEmpty(account))
            {
                serviceAccount = string.Format(account, DomainHelper.IsDomainController() ? DomainHelper.GetDomainName() : ".");
            }
            else
            {
                // With no configured account, the account is taken from the ObjectName value of
                // the service's key under the Services registry key.
                var serviceInSys = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + serviceName);
                if (serviceInSys == null)
                {
                    _logger("Failed to read service key from registry for service '" + serviceName + "'");
                    return ActionResult.Failure;
                }
                serviceAccount = serviceInSys.GetValue("ObjectName") as string;
                if (serviceAccount == null)
                {
                    _logger("Failed to get service account from registry for service '" + serviceName + "'");
                    return ActionResult.Failure;
                }
            }
            _logger("Start add url reservation for account '" + serviceAccount + "'");
            // The helper's outcome is not checked; under Ignore a failing netsh exit does not stop
            // this action from returning Success.
            AddUrlReservation(serviceAccount);
            return ActionResult.Success;
        }

        private static void AddUrlReservation(string account)
        {
            //   netsh http delete urlacl url=http://+:42011/
            //   netsh http add urlacl url=http://+:42011/ user=<user_name> 
            var command = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "netsh.exe");
            var port = 42011;
            // A local-account prefix is dropped, so ".\svc" becomes "svc", while "DOMAIN\svc" is
            // kept unchanged.
            var user = account.StartsWith(@".\") ? account.Substring(2) : account;
            try
            {
                // Any earlier reservation for port 42011 is removed first. The empty catch keeps a
                // failed delete from blocking the add.
                var argline1 = $"http delete urlacl url=http://+:{port}/ ";
                ExecuteCommand(command, argline1, "DeleteUrlReservation", ErrorProcessingLevel.Ignore);
            }
            catch
            {

            }
            finally
            {
                // Being in finally, the add runs whether or not the delete succeeded.
                var argline = $"http add urlacl url=http://+:{port}/ user=\"{user}\"";
                ExecuteCommand(command, argline, "AddUrlReservation", ErrorProcessingLevel.Ignore);
            }
        }

        [CustomAction]
        public static ActionResult UninstallService(Session session)
        {
            SetLogger(session);
	        var svcPath = session.CustomActionData["Service"];
	        // When the service executable still exists, InstallUtil uninstalls it. Otherwise the
	        // program named by ServiceCommandline is run with Delete and the quoted service name.
	        if (File.Exists(svcPath))
	        {
	            var argline2 = string.Format("/u /LogFile= \"{0}\"", svcPath);
	            ExecuteCommand(FrameworkInfo.InstallUtilPath, argline2, "uninstall",
	                           ErrorProcessingLevel.IgnoreWithLogging);
	        }
	        else
	        {
                var name = string.Format("Delete \"{0}\"", session.CustomActionData["ServiceName"]);
                ExecuteCommand(session.CustomActionData["ServiceCommandline"], name, "uninstall", ErrorProcessingLevel.IgnoreWithLogging);
	        }

            // Failures above are only logged, so a completed uninstall always reports Success.
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult UpdateServiceName(Session session)
        {
            SetLogger(session);
            var serviceName = session.CustomActionData["ServiceName"];
            if (string.IsNullOrEmpty(serviceName))
            {
                _logger("ServiceName is not provided");
                return ActionResult.Failure;
            }
            var displayName = session.CustomActionData["ServiceDisplayName"];
            if (string.IsNullOrEmpty(displayName))
            {
                _logger("ServiceDisplayName is not provided");
                return ActionResult.Failure;
            }
            try
            {
                // sc.exe expects a space after "DisplayName=", which is why the format has
                // "DisplayName= " before the quoted name.
                var args = string.Format("config \"{0}\" DisplayName= \"{1}\"", serviceName, displayName);
                var code = ExecuteCommand(ScUtilCommandName, args, "config DisplayName", ErrorProcessingLevel.Show);
                return code == 0 ? ActionResult.Success : ActionResult.Failure;
            }
            catch (Exception appException)
            {
                _logger(string.Format(Resources.ServiceConfig_Sc_ConfigDisplayName_Logger, appException));
                // An exception is logged but yields Success, unlike a non-zero exit code, which
                // yields Failure.
                return ActionResult.Success;
            }
        }

        private static int ExecuteCommand(string commandName, string argline, string currentAction, ErrorProcessingLevel errorLevel = ErrorProcessingLevel.Show)
        {
            _logger(string.Format("action:{0}, ServiceConfig.ExecuteCommand: {1} {2}", currentAction, commandName, HidePassword(argline)));
            // Redirecting standard output requires UseShellExecute to be false. The output is
            // decoded with the system default code page.
            var procInfo = new ProcessStartInfo(commandName, argline)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.Default
            };
            // The same Process object is started again on each Retry.
            var exec = new Process {StartInfo = procInfo};

            // Starting at 1 makes the loop run at least once.
            int code = 1;
            while (code != 0)
            {
                exec.Start();
                // Output is read to the end before WaitForExit, so a full output pipe cannot block
                // the child while this process waits for it.
                var output = exec.StandardOutput.ReadToEnd();
                exec.WaitForExit();
                _logger(string.Format(Resources.ServiceConfig_ExecuteCommand_LoggerMessage, currentAction, commandName, output));

                code = exec.ExitCode;
                if (code == 0) return code;
                if (errorLevel == ErrorProcessingLevel.Ignore) return 0;

                _logger(string.Format(
                            Resources.ServiceConfig_ExecuteCommand_ExternalFailed_Logger,
                            commandName, exec.ExitCode, output));

                if (errorLevel == ErrorProcessingLevel.IgnoreWithLogging) return 0;

                var userMessage = string.Format(Resources.ServiceConfig_ExecuteCommand_ExternalFailed_UserMessage, currentAction);
                var result = TopmostMessageBox.Show(userMessage, Resources.ServiceConfig_InstallService_Caption,
                     MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);

                // Abort returns the tool's non-zero code, Ignore returns 0 and Retry runs the
                // command again. Any other result throws, though only these three buttons are
                // offered.
                switch (result)
                {
                    case DialogResult.Abort:
                        return code;
                    case DialogResult.Ignore:
                        return 0;
                    case DialogResult.Retry:
                        continue;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return code;
        }

        private static string HidePassword(string argline)
        {
            if (argline == null)
                return null;
            // Backslash-escaped characters are allowed inside the quotes, so an escaped quote does
            // not end the match early. For example /password="a\"b" becomes /password="***".
            return Regex.Replace(argline, "/password=\"(?:\\\\.|[^\"\\\\])*\"", "/password=\"***\"");
        }

        private static void SetLogger(Session session)
        {
            // The lambda captures the current session, and exceptions from session.Log are
            // swallowed so logging can never fail an action.
            _logger = (msg) =>
            {
                try
                {
                    session.Log(msg);
                }
                catch (Exception)
                {
                    // there is no simple way to get into debugger
                    // since the msi installation is started in service process
                }
            };
        }
    }
}
