/*
 * Extracts the MSI package embedded in the executable into a new random temp folder, compares it
 * with the first installed product related by the upgrade code, and then runs msiexec elevated on
 * it. Main drives the flow. GetProductVersions supplies the installed and packaged versions, which
 * decide whether to abort a downgrade, remove a pre-9.0 install through UninstallLegacyVersion, or
 * carry locally installed features from GetInstalledFeatures into the upgrade. After msiexec
 * exits, CopyLogToInstallDir looks the product up again to place the install log. Main deletes the
 * temp folder before each of its returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using Bootstrapper.Properties;

namespace Bootstrapper
{
	static class Program
	{
		#region Constants

		/// <summary>
		/// Passed in braced "B" form to MsiEnumRelatedProducts. Only index 0 is ever enumerated, so
		/// the first related product found is the one used.
		/// </summary>
		private static readonly Guid UpgradeCode = new Guid("{74C19AFC-4A8A-42A6-BA8A-F6CE5E6CD581}");
		private static readonly Version MinVersion = new Version(9, 0, 0, 0);

		#endregion

		#region DllImport

		[DllImport("msi.dll", EntryPoint = "MsiEnumRelatedProducts", PreserveSig = true, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode)]
		private static extern uint MsiEnumRelatedProducts(string upgradeCode, int reserved, int index, [Out] StringBuilder productCode);

		/// <summary>
		/// Like MsiGetProductInfo, this takes the buffer length by ref: callers pass the buffer
		/// capacity in and get the written length back.
		/// </summary>
		[DllImport("msi.dll", EntryPoint = "MsiGetProductInfoEx", ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
		static extern int MsiGetProductInfoEx(string product, string userSid, int context, string property, [Out] StringBuilder valueBuffer, ref int valueBufferLength);

		[DllImport("msi.dll", EntryPoint = "MsiOpenPackageExW", PreserveSig = true, SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern uint MsiOpenPackageExW(string packagePath, uint options, [Out] out IntPtr hProduct);

		[DllImport("msi.dll", EntryPoint = "MsiGetProductProperty", PreserveSig = true, SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern int MsiGetProductProperty(IntPtr hProduct, string property, [Out] StringBuilder valueBuffer, ref uint valueBufferLength);

		[DllImport("msi.dll", EntryPoint = "MsiCloseHandle", ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
		static extern uint MsiCloseHandle(IntPtr hAny);

		[DllImport("msi.dll", EntryPoint = "MsiGetProductInfo", ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
		static extern int MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuffer, ref int valueBufferLength);

		[DllImport("msi.dll", EntryPoint = "MsiConfigureProductEx", ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
		static extern uint MsiConfigureProductEx(string product, int installLevel, int installState, string commandLine);

		[DllImport("msi.dll", EntryPoint = "MsiEnumFeatures", PreserveSig = true, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode)]
		private static extern int MsiEnumFeatures(string product, int index, [Out] StringBuilder featureBuffer, [Out] StringBuilder parentBuffer);

        [DllImport("msi.dll", EntryPoint = "MsiQueryFeatureState", ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
		static extern int MsiQueryFeatureState(string product, string feature);

		#endregion

		#region Methods

		[STAThread]
		static void Main(string[] args)
		{
			var setupExePath = Assembly.GetEntryAssembly().Location;

			// The loop keeps drawing random names until one does not exist yet, so the folder
			// created below is new and owned by this run.
			string workFolder;
			//Temporary random directory
			do
			{
				workFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			} while (Directory.Exists(workFolder));
			Directory.CreateDirectory(workFolder);

			//Extracting installer package from assembly
			var msiFile = Path.Combine(workFolder, "setup.msi");
			// The log sits beside the setup executable. If GetDirectoryName yields null, the
			// current directory is used instead.
			var logFile = Path.Combine(Path.GetDirectoryName(setupExePath) ?? ".\\", "install.log");
			using (var stream = typeof(Program).Assembly.GetManifestResourceStream("Bootstrapper.MSI.setup.msi"))
			{
				var data = new byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				File.WriteAllBytes(msiFile, data);
			}

			// This stays empty when no related product is found or a lookup fails, and then no
			// AddLocal property is appended.
			var featuresToInstall = new List<string>();
			//Check current version
			string productCode;
			Version oldVersion, newVersion;
			// False means nothing related is installed or some lookup failed, and the package is
			// then run as a fresh install.
			if (GetProductVersions(msiFile, out productCode, out oldVersion, out newVersion))
			{
				//Check if downgrade
				if (oldVersion > newVersion)
				{
					Trace.TraceInformation("Downgrade to version: {0}", newVersion);
					MessageBox.Show(Resources.MessageResentVersionInstalled, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Directory.Delete(workFolder, true);
					return;
				}

				//Check for version < 9.0 
				if (oldVersion < MinVersion)
				{
					string prevInstallDir;
					// This returns false only when the user cancels the removal prompt. MSI errors
					// during removal still let the install continue.
					if (!UninstallLegacyVersion(productCode, out prevInstallDir))
					{
						Trace.TraceInformation("Installation aborted");
                        Directory.Delete(workFolder, true);
						return;
					}

                    // The old location is stored in an HKLM value, which needs write access there.
                    // It is only written when removal succeeded and the location was known.
                    if (!string.IsNullOrEmpty(prevInstallDir))
					{
                        var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GrapeCity\QuaveRen Server\Install");
						if (key != null)
						{
							key.SetValue("InstallDir", prevInstallDir);
						}
					}
				}

				// On an upgrade, every feature reported at state 3 is requested again through
				// AddLocal, so the new version installs the same set.
				if (newVersion > oldVersion)
				{
					Trace.TraceInformation("Upgrade of version: {0} to version {1}", oldVersion, newVersion);

					//Update
					featuresToInstall.AddRange(GetInstalledFeatures(productCode));
				}
			}

			// The check is case-sensitive and looks at the file name only. For example,
			// "SetupAgent.exe" gives "Agent".
			var forceModeInstall = (Path.GetFileName(setupExePath) ?? string.Empty).Contains("Agent") ? "Agent" : "Unspecified";

			var sb = new StringBuilder();
			// A first argument replaces the default log and /i switches entirely. Such a caller
			// must then supply the install action, and install.log is only copied later if it
			// exists.
			sb.Append(args.Length > 0 ? args[0] : string.Format("/l*vx \"{0}\" /i", logFile));
			sb.AppendFormat(" \"{0}\"", msiFile);
			sb.Append(" ");
			// Arguments from index 1 onward are passed through. A NAME=value argument containing a
			// space whose value is not already quoted gets quoted: INSTALLDIR=C:\My Dir becomes
			// INSTALLDIR="C:\My Dir".
			for (int i = 1; i < args.Length; i++)
			{
				var arg = args[i];
				var eq = arg.IndexOf('=');
				if (eq > 0 && arg.IndexOf(' ') >= 0 && !arg.Substring(eq + 1).StartsWith("\""))
					arg = arg.Substring(0, eq + 1) + "\"" + arg.Substring(eq + 1) + "\"";
				sb.Append(arg);
				sb.Append(" ");
			}
			// These properties come after the caller's arguments on every run.
			sb.Append(string.Format("SETUPEXEPATH=\"{0}\" ", setupExePath));
			sb.Append(string.Format("FORCEINSTALLMODE=\"{0}\"", forceModeInstall));
			if (featuresToInstall.Count > 0)
			{
				// For example, features A and B give " AddLocal=A,B".
				sb.Append(" AddLocal=" + string.Join(",", featuresToInstall.ToArray()));
			}

			var msiexecProcess = RunMsiExec(sb.ToString());
			if (msiexecProcess == null)
			{
				Trace.TraceWarning("Cannot run msiexec.exe");
				Directory.Delete(workFolder, true);
				return;
			}

			// Waiting ensures the log is complete and that the temp MSI is not deleted while
			// msiexec still uses it.
			msiexecProcess.WaitForExit();

			//Copy log file to install dir
			if (File.Exists(logFile))
			{
				CopyLogToInstallDir(logFile);
			}

			Directory.Delete(workFolder, true);
		}

		/// <summary>
		/// The "runas" verb asks for elevation through the shell. A refused prompt or a failed
		/// launch surfaces as Win32Exception, which is logged, and null is then returned so Main
		/// can clean up.
		/// </summary>
		private static Process RunMsiExec(string commandLine)
		{
			Trace.TraceInformation("Commnad line: {0}", commandLine);

			var startInfo = new ProcessStartInfo
			{
				FileName = "msiexec.exe",
				Arguments = commandLine,
				Verb = "runas"
			};

			try
			{
				return Process.Start(startInfo);
			}
			catch (Win32Exception ex)
			{
				Trace.TraceWarning("Cannot run msiexec.exe: {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// Runs after installation, so the product found by the upgrade code is the newly installed
		/// one. Its InstallLocation chooses the destination, with an Agent subfolder when the
		/// AgentAlone feature is local. MSI lookup failures only trace and return, while an empty
		/// location or a copy error also shows a message.
		/// </summary>
		private static void CopyLogToInstallDir(string logFile)
		{
			var productCode = new StringBuilder(256);
			Trace.TraceInformation("MsiEnumRelatedProducts: {0}", UpgradeCode);

			var ret = (int)MsiEnumRelatedProducts(UpgradeCode.ToString("B"), 0, 0, productCode);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiEnumRelatedProducts returns code: {0}", ret);
				return;
			}

			var valueBuffer = new StringBuilder(256);
			var valueBufferLength = valueBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductInfo: {0}", productCode);
			ret = MsiGetProductInfo(productCode.ToString(), "InstallLocation", valueBuffer, ref valueBufferLength);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiGetProductInfo returns code: {0}", ret);
				return;
			}

			var logFolder = valueBuffer.ToString();
			if (string.IsNullOrEmpty(logFolder))
			{
				Trace.TraceWarning("Empty installation location");
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			var isAgentInstall = GetInstalledFeatures(productCode.ToString()).Contains("AgentAlone");
			// For example, an InstallLocation of C:\App gives C:\App\Agent/install.log for an
			// agent install and C:\App\install.log otherwise.
			logFolder = isAgentInstall ? Path.Combine(logFolder, "Agent/install.log") : Path.Combine(logFolder, "install.log");
			Trace.TraceInformation("Diagnostic log path: {0}", logFolder);
			try
			{
				// The copy is skipped when the setup executable already runs from the destination
				// folder, because the source and target paths are then the same string.
				if (logFile != logFolder)
				{
					File.Copy(logFile, logFolder, true);
				}
			}
			catch (IOException ex)
			{
				Trace.TraceWarning("File.Copy throws error: {0}", ex);
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (System.Security.SecurityException ex)
			{
				Trace.TraceWarning("File.Copy throws error: {0}", ex);
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns false only when the user declines. Failures to read the location or to remove
		/// the product are traced, and the method returns true with prevInstallDir left null.
		/// </summary>
		private static bool UninstallLegacyVersion(string productCode, out string prevInstallDir)
		{
			prevInstallDir = null;

			if (MessageBox.Show(Resources.MessageRemoveOldVersion, Resources.ProductName, MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question) != DialogResult.OK)
			{
				return false;
			}

			var valueBuffer = new StringBuilder(256);
			var valueBufferLength = valueBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductInfo: {0}", productCode);
			// The location is read before removal, while the product is still registered.
			var ret = MsiGetProductInfo(productCode, "InstallLocation", valueBuffer, ref valueBufferLength);
			if (ret == 0)
			{
				Trace.TraceInformation("MsiConfigureProductEx: {0}", productCode);
				// The whole product is removed, with the extra properties given as its command
				// line.
				ret = (int)MsiConfigureProductEx(productCode, 0, 5, "REMOVE=ALL SHOWSURVEY=no");
				if (ret == 0)
				{
					Trace.TraceInformation("InstallDir: {0}", valueBuffer);
					prevInstallDir = valueBuffer.ToString();
				}
				else
				{
					Trace.TraceWarning("MsiConfigureProductEx returns code: {0}", ret);
				}
			}
			else
			{
				Trace.TraceWarning("MsiGetProductInfo returns code: {0}", ret);
			}

			return true;
		}

		/// <summary>
		/// Reads the installed VersionString of the first related product, then opens the extracted
		/// package to read its ProductVersion. Any failed step returns false. In that case
		/// productCode may already be set, but both versions stay null, and Main uses the outputs
		/// only when the result is true.
		/// </summary>
		private static bool GetProductVersions(string msiFile, out string productCode, out Version oldVersion, out Version newVersion)
		{
			productCode = null;
			oldVersion = null;
			newVersion = null;

			var productName = new StringBuilder(256);
			Trace.TraceInformation("MsiEnumRelatedProducts: {0}", UpgradeCode);
			var ret = (int)MsiEnumRelatedProducts(UpgradeCode.ToString("B"), 0, 0, productName);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiEnumRelatedProducts returns code: {0}", ret);
				return false;
			}

			productCode = productName.ToString();

			var valueBuffer = new StringBuilder(256);
			var valueBufferLength = valueBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductInfoEx: {0}", productCode);
			ret = MsiGetProductInfoEx(productCode, null, 4, "VersionString", valueBuffer, ref valueBufferLength);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiGetProductInfoEx returns code: {0}", ret);
				return false;
			}

			//Get info from current installer file
			Trace.TraceInformation("MsiOpenPackageExW: {0}", msiFile);
			IntPtr hProduct;
			ret = (int)MsiOpenPackageExW(msiFile, 1, out hProduct);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiOpenPackageExW returns code: {0}", ret);
				return false;
			}

			var newVersionBuffer = new StringBuilder(256);
			var length = (uint)newVersionBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductProperty: {0}", hProduct);
			ret = MsiGetProductProperty(hProduct, "ProductVersion", newVersionBuffer, ref length);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiGetProductProperty returns code: {0}", ret);
				return false;
			}

			Trace.TraceInformation("MsiCloseHandle: {0}", hProduct);
			ret = (int)MsiCloseHandle(hProduct);
			if (ret != 0)
			{
				Trace.TraceWarning("MsiCloseHandle returns code: {0}", ret);
			}

			oldVersion = new Version(valueBuffer.ToString());
			newVersion = new Version(newVersionBuffer.ToString());

			Trace.TraceInformation("Installer old version: {0}", oldVersion);
			Trace.TraceInformation("Installer new version: {0}", newVersion);

			return true;
		}

		/// <summary>
		/// This is a lazy iterator, so the MSI calls run when the caller enumerates it, whether
		/// through AddRange or Contains, which can stop early. Indexes are walked from 0 until
		/// MsiEnumFeatures returns nonzero, and only features whose queried state is 3 are yielded.
		/// The same buffers are reused on each step, so each name is copied out with ToString
		/// before it is yielded.
		/// </summary>
		private static IEnumerable<string> GetInstalledFeatures(string productCode)
		{
			var feature = new StringBuilder(256);
			var parentFeature = new StringBuilder(256);
			for (var i = 0; MsiEnumFeatures(productCode, i, feature, parentFeature) == 0; i++)
			{
				if (MsiQueryFeatureState(productCode, feature.ToString()) == 3)
				{
					yield return feature.ToString();
				}
			}
		}

		#endregion
	}
}
