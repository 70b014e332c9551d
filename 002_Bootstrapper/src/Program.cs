/*
 * Extracts an MSI package embedded in the executable into a fresh temp folder, compares its
 * ProductVersion with the version of an installed product that shares the upgrade code, and then
 * runs msiexec elevated to install it. A newer installed version stops the run. A version below
 * MinVersion is first removed after the user confirms. For an upgrade, the locally installed
 * features are passed on so the same set is kept. After msiexec exits, the verbose log written
 * next to the executable is copied into the product's install location, and the temp folder is
 * deleted on each return path of Main.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Bootstrapper.Properties;
using Microsoft.Win32;

namespace Bootstrapper
{
	internal static class Program
	{
		/// <summary>
		/// Values match the Windows Installer INSTALLSTATE constants: feature queries compare
		/// against Local, and Default is passed when removing a product.
		/// </summary>
		private enum InstallState
		{
			Absent = 2,
			Local = 3,
			Default = 5
		}

		/// <summary>
		/// Upgrade code shared by the product's releases; MSI lookups enumerate installed products
		/// by it, and only the first one found (index 0) is used.
		/// </summary>
		private static readonly Guid UpgradeCode = new Guid("{74C19AFC-4A8A-42A6-BA8A-F6CE5E6CD581}");
		/// <summary>
		/// Installed versions below this one are removed by a separate uninstall before the new
		/// package runs, rather than being upgraded in place; for example, 8.2.100 compares lower
		/// and triggers the removal prompt.
		/// </summary>
		private static readonly Version MinVersion = new Version(9, 0, 0, 0);
		/// <summary>
		/// Writes the product code at the given index into productCode, which must hold a braced
		/// GUID of 38 characters plus terminator; a nonzero result means no product at that index
		/// or an error.
		/// </summary>
		[DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern uint MsiEnumRelatedProducts(
			string upgradeCode,
			int reserved,
			int index,
			[Out]StringBuilder productCode);
		/// <summary>
		/// Context 4 selects the per-machine installation; on entry the length is the buffer size
		/// in characters, and on return it is the value's length.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern int MsiGetProductInfoEx(
			string product,
			string userSid,
			int context,
			string property,
			[Out]StringBuilder valueBuffer,
			ref int valueBufferLength);
		[DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern uint MsiOpenPackageExW(string packagePath, uint options, out IntPtr hProduct);
		[DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int MsiGetProductProperty(
			IntPtr hProduct,
			string property,
			[Out]StringBuilder valueBuffer,
			ref uint valueBufferLength);
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiCloseHandle(IntPtr hAny);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern int MsiGetProductInfo(
			string product,
			string property,
			[Out]StringBuilder valueBuffer,
			ref int valueBufferLength);

		/// <summary>
		/// An installLevel of 0 keeps the default level; the command line carries property settings
		/// such as REMOVE=ALL.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiConfigureProductEx(
			string product,
			int installLevel,
			int installState,
			string commandLine);

		[DllImport("msi.dll", EntryPoint = "MsiEnumFeatures", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int MsiEnumFeatures(
			string product,
			int index,
			[Out]StringBuilder featureBuffer,
			[Out]StringBuilder parentBuffer);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern int MsiQueryFeatureState(string product, string feature);

		[STAThread]
		private static void Main(string[] args)
		{
			// Location of the running executable; its folder receives the log, and its full path
			// is passed to the package as SETUPEXEPATH.
			var setupExePath = Assembly.GetEntryAssembly().Location;
			// Keeps drawing random names until one does not exist yet, so the extracted package
			// never lands in an existing folder.
			string tempPath; do { tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()); } while (Directory.Exists(tempPath));
			Directory.CreateDirectory(tempPath);
			var setupMsiPath = Path.Combine(tempPath, @"setup.msi");
			// GetDirectoryName returns null for a root path, in which case the current directory
			// is used.
			var tempLogPath = Path.Combine(Path.GetDirectoryName(setupExePath) ?? ".\\", @"install.log");
			var prevFeatures = new List<string>();
			string productCode;
			Version prevVersion, newVersion;

			//Save MSI package into temp dir
			using (var stream = typeof (Program).Assembly.GetManifestResourceStream("Bootstrapper.MSI.setup.msi"))
			{
				// ReSharper disable once PossibleNullReferenceException, AssignNullToNotNullAttribute
				var fileData = new byte[stream.Length];
				stream.Read(fileData, 0, (int)stream.Length);
				File.WriteAllBytes(setupMsiPath, fileData);
			}
			
			// False when no related product is installed or any MSI query fails; the run is then
			// treated as a fresh install and none of the version checks apply.
			if (GetProductVersions(setupMsiPath, out productCode, out prevVersion, out newVersion))
			{
				// Equal versions fall through every check below and run the plain install with no
				// feature list.
				if (prevVersion > newVersion)
				{
					Trace.TraceInformation("Downgrade to version: {0}", newVersion);
					MessageBox.Show(Resources.MessageResentVersionInstalled, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					Directory.Delete(tempPath, true);
					return;
				}

				//if we installed ClickOnce ver. before 10.0 - we need to uninstall it first
				if (prevVersion < MinVersion) 
				{
					string prevInstallDir;
					// Only a cancelled prompt aborts; a failed MSI removal still lets the
					// installation continue.
					if (!UninstallLegacyVersion(productCode, out prevInstallDir))
					{
						Trace.TraceInformation("Installation aborted");
						Directory.Delete(tempPath, true);
						return;
					}
					if (!string.IsNullOrEmpty(prevInstallDir))
					{
						// Records the removed version's folder under HKLM so it stays on record
						// for the new install; writing here needs administrative rights.
						var regInstall = Registry.LocalMachine.CreateSubKey("SOFTWARE\\GrapeCity\\QuaveRen Server\\Install");
						if(regInstall != null)
							regInstall.SetValue("InstallDir", prevInstallDir);
					}
					
				}

				//Get features of an old installed msi pkg to add as a property to msiexec.exe for upgrade installation
				if (prevVersion < newVersion)
				{
					Trace.TraceInformation("Upgrade of version: {0} to version {1}", prevVersion, newVersion);
					// AddRange enumerates the lazy iterator right away, while the old product is
					// still registered; msiexec later receives these names as AddLocal.
					prevFeatures.AddRange(GetInstalledFeatures(productCode));
				}
			}

			// The check is case-sensitive: an executable named, for example, SetupAgent.exe
			// installs in Agent mode, and any other name in Unspecified.
			var installMode = (Path.GetFileName(setupExePath) ?? string.Empty).Contains("Agent") ? "Agent" : "Unspecified";

			//using MsiExec.exe install MSI package
			var cmdLine = new StringBuilder();
			// A first argument replaces the default options entirely, so it must carry the msiexec
			// action itself, such as /i; the default logs verbosely to tempLogPath.
			cmdLine.Append(args.Length > 0 ? args[0] : string.Format("/l*vx \"{0}\" /i", tempLogPath));
			cmdLine.AppendFormat(" \"{0}\"", setupMsiPath);
			cmdLine.Append(" ");
			//copy other command line params
			for (var i = 1; i < args.Length; i++)
			{
				var arg = args[i];
				var eq = arg.IndexOf('=');
				// Quotes values containing spaces: INSTALLDIR=C:\Program Files\App becomes
				// INSTALLDIR="C:\Program Files\App", while already quoted values, arguments
				// starting with '=' and arguments without '=' pass through unchanged.
				if (eq > 0 && arg.IndexOf(' ') >= 0 && !arg.Substring(eq + 1).StartsWith("\""))
					arg = arg.Substring(0, eq + 1) + "\"" + arg.Substring(eq + 1) + "\"";
				cmdLine.Append(arg);
				cmdLine.Append(" ");
			}
			//append SETUPEXEPATH property for silent setup
			cmdLine.Append(string.Format("SETUPEXEPATH=\"{0}\" ", setupExePath));
			// This property ends without a trailing space, which is why the AddLocal part below
			// starts with one.
			cmdLine.Append(string.Format("FORCEINSTALLMODE=\"{0}\"", installMode));
			//append prev features
			if (prevFeatures.Count > 0)
				cmdLine.Append(" AddLocal=" + string.Join(",", prevFeatures.ToArray()));

			var msiexec = RunMsiExec(cmdLine.ToString());

			if (msiexec == null)
			{
				Trace.TraceWarning("Cannot run msiexec.exe");
				Directory.Delete(tempPath, true);
				return;
			}

			// Waiting ensures the log is complete before it is copied and that the extracted
			// package is not deleted while msiexec may still read it.
			msiexec.WaitForExit();
			// The log exists only if msiexec wrote it, which a custom first argument may prevent.
			if (File.Exists(tempLogPath))
				CopyLogToInstallDir(tempLogPath);

			Directory.Delete(tempPath, true);
		}

		private static Process RunMsiExec(string commandLine)
		{
			Trace.TraceInformation("Commnad line: {0}", commandLine);

			// The runas verb asks for elevation; a refused prompt or a missing msiexec surfaces as
			// Win32Exception and yields null.
			var psi = new ProcessStartInfo { FileName = "msiexec.exe", Arguments = commandLine, Verb = "runas" };
			try
			{
				return Process.Start(psi);
			}
			catch (Win32Exception ex)
			{
				Trace.TraceWarning("Cannot run msiexec.exe: {0}", ex);
			}
			return null;
		}

		/// <summary>
		/// Runs after msiexec has finished, so the first related product found is normally the one
		/// just installed. A failed lookup returns silently, while an empty location or a failed
		/// copy is reported to the user.
		/// </summary>
		private static void CopyLogToInstallDir(string logFile)
		{
			var productCode = new StringBuilder(256);
			Trace.TraceInformation("MsiEnumRelatedProducts: {0}", UpgradeCode);
			var result = (int)MsiEnumRelatedProducts(UpgradeCode.ToString("B"), 0, 0, productCode);
			if (result != 0)
			{
				Trace.TraceWarning("MsiEnumRelatedProducts returns code: {0}", result);
				return;
			}

			var installLocation = new StringBuilder(256);
			var installLocationSize = installLocation.Capacity;
			Trace.TraceInformation("MsiGetProductInfo: {0}", productCode);
			result = MsiGetProductInfo(productCode.ToString(), "InstallLocation", installLocation, ref installLocationSize);
			if (result != 0)
			{
				Trace.TraceWarning("MsiGetProductInfo returns code: {0}", result);
				return;
			}

			var installDir = installLocation.ToString();
			if (string.IsNullOrEmpty(installDir))
			{
				Trace.TraceWarning("Empty installation location");
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// if installed feature is "AgentAlone" - place the log into 'Agent' sub-folder
			if (GetInstalledFeatures(productCode.ToString()).Contains("AgentAlone"))
				installDir = Path.Combine(installDir, @"Agent/install.log");
			else
				installDir = Path.Combine(installDir, @"install.log");

			Trace.TraceInformation("Diagnostic log path: {0}", installDir);
			try
			{
				// Skips the copy when the source path equals the target, since both would then be
				// the same file.
				if (logFile != installDir)
					File.Copy(logFile, installDir, true);
			}
			catch (IOException err)
			{
				Trace.TraceWarning("File.Copy throws error: {0}", err);
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (SecurityException err)
			{
				Trace.TraceWarning("File.Copy throws error: {0}", err);
				MessageBox.Show(Resources.ErrorCannotCopyLog, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Reads InstallLocation before removing, because the location cannot be queried once the
		/// product is gone; prevInstallDir is set only when both the query and the removal succeed.
		/// </summary>
		private static bool UninstallLegacyVersion(string productCode, out string prevInstallDir)
		{
			prevInstallDir = null;

			if (MessageBox.Show(Resources.MessageRemoveOldVersion, Resources.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
			{
				//if cancel - abort installation
				return false;
			}

			var installLocation = new StringBuilder(256);
			var installLocationSize = installLocation.Capacity;
			Trace.TraceInformation("MsiGetProductInfo: {0}", productCode);
			var result = MsiGetProductInfo(productCode, "InstallLocation", installLocation, ref installLocationSize);
			if (result == 0)
			{
				Trace.TraceInformation("MsiConfigureProductEx: {0}", productCode);
				// REMOVE=ALL uninstalls the product's features, and the call returns only when the
				// removal ends.
				result = (int)MsiConfigureProductEx(productCode, 0, (int)InstallState.Default, @"REMOVE=ALL SHOWSURVEY=no");
				if (result == 0)
				{
					Trace.TraceInformation("InstallDir: {0}", installLocation);
					prevInstallDir = installLocation.ToString();
				}
				else
					Trace.TraceWarning("MsiConfigureProductEx returns code: {0}", result);
			}
			else
				Trace.TraceWarning("MsiGetProductInfo returns code: {0}", result);
			return true;
		}

		/// <summary>
		/// Returns true only if the related-product lookup, the installed-version query, the
		/// package open and the property read all succeed; on failure the versions stay null,
		/// though productCode may already be set.
		/// </summary>
		private static bool GetProductVersions(string msiFile, out string productCode, out Version oldVersion, out Version newVersion)
		{
			productCode = null;
			oldVersion = null;
			newVersion = null;
			var productCodeBuffer = new StringBuilder(256);
			//Get prev product code
			Trace.TraceInformation("MsiEnumRelatedProducts: {0}", UpgradeCode);
			var result = (int)MsiEnumRelatedProducts(UpgradeCode.ToString("B"), 0, 0, productCodeBuffer);
			if (result != 0)
			{
				Trace.TraceWarning("MsiEnumRelatedProducts returns code: {0}", result);
				return false;
			}
			productCode = productCodeBuffer.ToString();

			//Get prev version string
			var versionStringBuffer = new StringBuilder(256);
			var versionStringBufferSize = versionStringBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductInfoEx: {0}", productCode);
			// VersionString is the installed product's dotted version, for example 8.2.100, parsed
			// into a Version below.
			result = MsiGetProductInfoEx(productCode, null, 4, "VersionString", versionStringBuffer, ref versionStringBufferSize);
			if (result != 0)
			{
				Trace.TraceWarning("MsiGetProductInfoEx returns code: {0}", result);
				return false;
			}

			//Get new version
			IntPtr hPackage;
			Trace.TraceInformation("MsiOpenPackageExW: {0}", msiFile);
			// Option 1 opens the package without applying the machine's installed state, so its
			// properties can be read while an older version is installed.
			result = (int)MsiOpenPackageExW(msiFile, 1, out hPackage);
			if (result != 0)
			{
				Trace.TraceWarning("MsiOpenPackageExW returns code: {0}", result);
				return false;
			}

			var productVersionBuffer = new StringBuilder(256);
			// ReSharper disable once RedundantCast
			var productVersionBufferSize = (uint)productVersionBuffer.Capacity;
			Trace.TraceInformation("MsiGetProductProperty: {0}", hPackage);
			result = MsiGetProductProperty(hPackage, "ProductVersion", productVersionBuffer, ref productVersionBufferSize);
			if (result != 0)
			{
				Trace.TraceWarning("MsiGetProductProperty returns code: {0}", result);
				return false;
			}

			Trace.TraceInformation("MsiCloseHandle: {0}", hPackage);
			// A failure to close is only logged; the versions already read remain valid.
			result = (int)MsiCloseHandle(hPackage);
			if (result != 0)
				Trace.TraceWarning("MsiCloseHandle returns code: {0}", result);

			oldVersion = new Version(versionStringBuffer.ToString());
			newVersion = new Version(productVersionBuffer.ToString());

			Trace.TraceInformation("Installer old version: {0}", oldVersion);
			Trace.TraceInformation("Installer new version: {0}", newVersion);
			return true;
		}

		/// <summary>
		/// Lazily walks the product's features by index until MsiEnumFeatures returns nonzero,
		/// yielding only those whose state is Local. Each yielded name is taken from the reused
		/// buffer at the moment of yielding, so later calls do not change it.
		/// </summary>
		private static IEnumerable<string> GetInstalledFeatures(string productCode)
		{
			var featureName = new StringBuilder(256);
			var parentFeatureName = new StringBuilder(256);
			var featuresIndex = 0;
			while (MsiEnumFeatures(productCode, featuresIndex, featureName, parentFeatureName) == 0)
			{
				// ReSharper disable once InvertIf
				if (MsiQueryFeatureState(productCode, featureName.ToString()) == (int)InstallState.Local)
					yield return featureName.ToString();

				featuresIndex++;
			}
		}
	}
}
