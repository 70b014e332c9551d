/*
 * Switches which designer editor and which Visual Studio extension handle report files, by reading
 * and writing the Windows registry and by running external setup tools. For Visual Studio versions
 * 11, 12 and 14, editor choice is kept per extension under the current user's Default Editors
 * keys, with machine-wide editor priorities as the fallback. The state checkers and
 * SetEditorActive use that same lookup chain. For newer versions, an Active or Inoperative state
 * per Visual Studio version is recorded in each AR product key, and VSIXBootstrapper.exe is run to
 * uninstall or install packages. Registry paths are relative and are resolved by OpenKey. External
 * processes are awaited by polling with Application.DoEvents, so the message loop keeps running
 * while they work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using ReportDesigner.Switcher.Properties;

namespace ReportDesigner.Switcher {
	internal static class Logic {
		#region constants

		/// <summary>
		/// Relative key templates: {0} is the Visual Studio major version, so 14 gives
		/// Microsoft\VisualStudio\14.0, and {1} is an editor GUID or a file extension. OpenKey adds
		/// the SOFTWARE prefix when the key is opened.
		/// </summary>
		private const string VS_REG_KEY_TEMPLATE = @"Microsoft\VisualStudio\{0}.0";
		private const string VS_EDITOR_EXTENSION_REG_KEY_TEMPLATE = @"Microsoft\VisualStudio\{0}.0\Editors\{1}\Extensions";
		private const string VS_CURRENT_USERS_DEFAULT_REG_KEY_TEMPLATE = @"Microsoft\VisualStudio\{0}.0\Default Editors\{1}";
		private const int VS_2012 = 11;
		private const int VS_2013 = 12;
		private const int VS_2015 = 14;

		/// <summary>
		/// Computed once at type initialization, keeping only versions 11, 12 and 14 whose
		/// registered InstallDir holds devenv.exe. Every editor check and SetEditorActive iterates
		/// this list, so a version installed after startup is not seen.
		/// </summary>
		private static readonly int[] InstalledVisualStudioVersions = new[] { VS_2012, VS_2013, VS_2015 }
			.Where(version => GetVSExecutablePath(version) != null).ToArray();

		/// <summary>
		/// The checks compare these GUIDs case-insensitively with registry names, but
		/// EditorGuidToArVersion matches them exactly in its switch.
		/// </summary>
		internal const string ARN13_EDITOR_GUID = @"{8F5F9A74-9337-4EBF-AB07-D7D59005EE20}";
		internal const string ARN12_EDITOR_GUID = @"{88340409-C605-4ea5-AFC0-F40A60D9A574}";
		internal const string ARN11_EDITOR_GUID = "{a0baab4b-3d7c-4595-808f-675408ae8a14}";
		internal const string ARN10_EDITOR_GUID = "{56E74812-13A2-455B-A91B-50FD98F99889}";
		internal const string ARN9_EDITOR_GUID = "{E59E97CE-032A-4FB8-BA9A-181B05DD5754}";
		internal const string ARN7_EDITOR_GUID = "{b77a460f-a170-4dd2-865b-ca4f9a84876c}";

		internal const string RpxExt = "rpx";
		internal const string RdlxExt = "rdlx";
		internal const string RdlxMasterExt = "rdlx-master";

		/// <summary>
		/// These templates already contain SOFTWARE\Classes and are opened directly on a hive,
		/// bypassing OpenKey; with rpx they give .rpx\DefaultIcon and rpxfile\DefaultIcon.
		/// </summary>
		private const string EXT_REG_KEY_TEMPLATE1 = @"SOFTWARE\Classes\.{0}\DefaultIcon";
		private const string EXT_REG_KEY_TEMPLATE2 = @"SOFTWARE\Classes\{0}file\DefaultIcon";

		public enum ArVersions {
			AR7 = 7, AR9 = 9, AR10 = 10, AR11 = 11, AR12 = 12, AR13 = 13, AR14 = 14,
		}

		/// <summary>
		/// The AR7 key has no placeholder; the other template takes the numeric AR version, so AR12
		/// maps to ...\v12. These keys hold InstallDir or AssemblyDir and the per-Visual-Studio
		/// VsStates values.
		/// </summary>
		private const string AR7_PRODUCT_KEY = @"GrapeCity\QuaveRen Developer\v7";
		private const string AR_PRODUCT_KEY = @"GrapeCity\QuaveRen\v{0}";
		private const string AR11_VSIX_ID = @"6F23491C-6577-4B6B-9192-5B49B159834F";
		private const string AR12_VSIX_ID = @"293B0622-69B3-4682-A093-3555E9BA647B";
		private const string AR13_VSIX_ID = @"1FFEC0FF-D9D1-4A9F-80CF-D3C10D4BF219";
		private const string AR14_VSIX_ID = @"ADFD35B1-F129-4B12-855A-90CDE00ED36B";
		private const string AR_VSIX_PATH = @"VisualStudio";

		/// <summary>
		/// Numeric values are Visual Studio major versions, from which SearchForVS builds its
		/// vswhere range. Their names, such as VS2017, are the value names read and written in AR
		/// product keys.
		/// </summary>
		private enum VsVersions {
			VS2012 = 11, VS2013 = 12, VS2015 = 14, VS2017 = 15, VS2019 = 16,
		}

		/// <summary>
		/// Stored in the registry as their names in string form; GetVsState reads any missing or
		/// unparsable value as None.
		/// </summary>
		private enum VsStates {
			None = 0, Active = 1, Inoperative = 2,
		}

		/// <summary>
		/// Lowest AR version whose extension UpdateVSIX manages for each Visual Studio version. AR
		/// versions below that minimum are neither removed nor installed there.
		/// </summary>
		private static readonly IDictionary<VsVersions, ArVersions> MinArIntegratedWithVs = new ReadOnlyDictionary<VsVersions, ArVersions>(new Dictionary<VsVersions, ArVersions>() {
			[VsVersions.VS2012] = ArVersions.AR13,
			[VsVersions.VS2013] = ArVersions.AR13,
			[VsVersions.VS2015] = ArVersions.AR13,
			[VsVersions.VS2017] = ArVersions.AR11,
			[VsVersions.VS2019] = ArVersions.AR12
		});

		/// <summary>
		/// Cache filled by SearchForVS, true when vswhere found the version. InstallVsix only reads
		/// it, so for versions above VS2015 a search must already have run.
		/// </summary>
		private static readonly IDictionary<VsVersions, bool> InstalledVS = new Dictionary<VsVersions, bool>();
		#endregion

		#region state checkers

		public static bool IsAr7EditorSelectable => IsEditorSelectable(ARN7_EDITOR_GUID);

		public static bool IsAr9EditorSelectable => IsEditorSelectable(ARN9_EDITOR_GUID);

		public static bool IsAr10EditorSelectable => IsEditorSelectable(ARN10_EDITOR_GUID);

		public static bool IsAr11EditorSelectable => IsEditorSelectable(ARN11_EDITOR_GUID);

		public static bool IsAr12EditorSelectable => IsEditorSelectable(ARN12_EDITOR_GUID);

		/// <summary>
		/// True when at least one registry-detected Visual Studio has any recorded AR13 state,
		/// Active or Inoperative.
		/// </summary>
		public static bool IsAr13Selectable {
			get {
				return InstalledVisualStudioVersions.Length > 0
					&& InstalledVisualStudioVersions.Any(vsVersion
					=> GetVsState((VsVersions)vsVersion, ArVersions.AR13) != VsStates.None);
			}
		}

		public static bool IsAr7EditorActive => IsEditorActive(ARN7_EDITOR_GUID);

		public static bool IsAr9EditorActive => IsEditorActive(ARN9_EDITOR_GUID);

		public static bool IsAr10EditorActive => IsEditorActive(ARN10_EDITOR_GUID);

		public static bool IsAr11EditorActive => IsEditorActive(ARN11_EDITOR_GUID);

		/// <summary>
		/// Unlike the other editor checks, AR12 counts as active if it wins in any installed
		/// version, not only in the lowest one.
		/// </summary>
		public static bool IsAr12EditorActive => IsEditorActive(ARN12_EDITOR_GUID, true);

		public static bool IsAr13Active {
			get {
				return InstalledVisualStudioVersions.Length > 0
					&& InstalledVisualStudioVersions.Any(vsVersion
					=> GetVsState((VsVersions)vsVersion, ArVersions.AR13) == VsStates.Active);
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// An AR version without its own editor GUID, such as AR13 or AR14, falls back to the AR13
		/// GUID. Each extension call also runs SetFileIcon, which acts only for rpx.
		/// </summary>
		public static void SetEditorActive(ArVersions arVersion) {
			var editorGuid = ArVersionToEditorGuid(arVersion);
			SetEditorActive(editorGuid, RdlxExt);
			SetEditorActive(editorGuid, RdlxMasterExt);
			SetEditorActive(editorGuid, RpxExt);
		}
		#endregion

		#region private methods

		/// <summary>
		/// An editor is selectable when some installed version lists it with a priority for rdlx or
		/// rpx; rdlx-master is not consulted.
		/// </summary>
		private static bool IsEditorSelectable(string editorGuid) {
			return InstalledVisualStudioVersions.Length > 0
				&& InstalledVisualStudioVersions.Any(vsVersion
				=> IsEditorLocallyRegistered(vsVersion, editorGuid, RdlxExt)
				|| IsEditorLocallyRegistered(vsVersion, editorGuid, RpxExt));
		}

		/// <summary>
		/// By default only the lowest installed version is checked, so with 12 and 14 installed the
		/// answer comes from 12 alone. checkAllVisualStudioVersions lets any version suffice.
		/// </summary>
		private static bool IsEditorActive(string editorGuid, bool checkAllVisualStudioVersions = false) {
			if (InstalledVisualStudioVersions.Length == 0) return false;
			Func<int, bool> checkActive
				= v => IsEditorLocallyActive(v, RdlxExt, editorGuid)
				|| IsEditorLocallyActive(v, RpxExt, editorGuid);
			if (checkAllVisualStudioVersions)
				return InstalledVisualStudioVersions.Any(checkActive);
			else
				return checkActive(InstalledVisualStudioVersions.Min());
		}

		private static bool IsEditorLocallyRegistered(int visualStudioVersion, string editorGuid, string extension) {
			var editorPriority = GetExtensionEditorPriority(visualStudioVersion, editorGuid, extension);
			return editorPriority != null;
		}

		/// <summary>
		/// An explicit Custom GUID for this editor wins, and a Custom GUID naming another
		/// registered editor means this one lost; otherwise machine priorities decide. For version
		/// 11 the Custom value is ignored unless Type is 1.
		/// </summary>
		private static bool IsEditorLocallyActive(int visualStuidoVersion, string extension, string editorGuid) {
			if (!IsEditorLocallyRegistered(visualStuidoVersion, editorGuid, extension)) return false;
			var keyPath = string.Format(VS_CURRENT_USERS_DEFAULT_REG_KEY_TEMPLATE, visualStuidoVersion, extension);
			var currentEditorGuid = GetRegistryKeyValue<string>(Registry.CurrentUser, keyPath, "Custom", null);
			var type = GetRegistryKeyValue<int>(Registry.CurrentUser, keyPath, "Type", -1);
			// type == -1 covers a missing Type value; both conditions reduce to Type not being 1.
			var set2d12Editor = (visualStuidoVersion == VS_2012 && (type == -1 || type != 1));
			if (currentEditorGuid != null && !set2d12Editor) {
				if (string.Equals(currentEditorGuid, editorGuid, StringComparison.InvariantCultureIgnoreCase)) return true;
				// An override naming an editor that is not registered for this extension is
				// treated as absent, and the check falls through to priorities.
				if (IsEditorLocallyRegistered(visualStuidoVersion, currentEditorGuid, extension)) return false;
			}
			return IsEditorActiveByPriority(visualStuidoVersion, extension, editorGuid);
		}

		private static bool IsEditorActiveByPriority(int visualStuidoVersion, string extension, string editorGuid) {
			int? editorPriority = GetExtensionEditorPriority(visualStuidoVersion, editorGuid, extension);
			return editorPriority != null && IsEditorHasHighestPriority(visualStuidoVersion, extension, editorGuid, (int)editorPriority);
		}

		/// <summary>
		/// The editor must strictly exceed every other editor's priority: with others at 50 and 60,
		/// priority 70 wins but 60 ties and loses. Max throws InvalidOperationException when no
		/// other editor lists the extension, and that case counts as winning.
		/// </summary>
		private static bool IsEditorHasHighestPriority(int visualStuidoVersion, string extension, string editorGuid, int editorPriority) {
			try {
				return GetAllLocalEditorsFor(visualStuidoVersion, extension)
					.Where(epp => !string.Equals(epp.Guid, editorGuid, StringComparison.InvariantCultureIgnoreCase)).Max(epp => epp.Priority) < editorPriority;
			} catch (InvalidOperationException) {
				return true;
			}
		}

		/// <summary>
		/// Lists each editor subkey under the machine's Editors key that has a non-negative
		/// priority for the extension. Returns an empty sequence when the Editors key cannot be
		/// opened.
		/// </summary>
		private static IEnumerable<EditorPriorityPair> GetAllLocalEditorsFor(int visualStudioVersion, string extension) {
			var portablePath = string.Format(CultureInfo.InvariantCulture, @"Microsoft\VisualStudio\{0}.0\Editors", visualStudioVersion);
			var editorsKey = OpenKey(portablePath, false);
			if (editorsKey == null) return new EditorPriorityPair[] { };
			var editors = new List<EditorPriorityPair>();
			using (editorsKey)
				foreach (var editorGuid in editorsKey.GetSubKeyNames()) {
					var keyPath = portablePath + @"\" + editorGuid + @"\Extensions";
					// The path lacks SOFTWARE; GetRegistryKeyValue goes through OpenKey, which
					// adds it and tries the Wow6432Node view first.
					var priority = GetRegistryKeyValue(Registry.LocalMachine, keyPath, extension, -1);
					if (priority >= 0)
						editors.Add(new EditorPriorityPair(editorGuid, priority));
				}
			return editors;
		}

		/// <summary>
		/// Writes a per-user override only where the editor is registered and not already
		/// effective, so versions that already resolve to it are left untouched.
		/// </summary>
		private static void SetEditorActive(string editorGuid, string extension) {
			foreach (var visualStudioVersion in InstalledVisualStudioVersions
				.Where(vsVersion => IsEditorLocallyRegistered(vsVersion, editorGuid, extension) && !IsEditorLocallyActive(vsVersion, extension, editorGuid))) {
				var visualStudioKeyPath = string.Format(VS_REG_KEY_TEMPLATE, visualStudioVersion);
				var defaultEditorsKeyPath = visualStudioKeyPath + @"\Default Editors";
				// Opens Default Editors for writing, or creates it under the user's Visual Studio
				// key. If that key itself is missing, the chain yields null and an
				// ApplicationException stops the loop, with earlier versions already changed.
				var currentUsersDefaultEditorsKey = OpenKey(Registry.CurrentUser, defaultEditorsKeyPath, true) ??
					(OpenKey(Registry.CurrentUser, visualStudioKeyPath, true)?.CreateSubKey(@"Default Editors"));
				if (currentUsersDefaultEditorsKey == null) throw new ApplicationException(string.Format(Resources.FailedToCreateOrOpenDefaultEditorsRegistryKey, visualStudioVersion));
				using (currentUsersDefaultEditorsKey) {
					var currentUsersDefaultEditorsForExtensionKey = (currentUsersDefaultEditorsKey?.OpenSubKey(extension, true))
						?? currentUsersDefaultEditorsKey?.CreateSubKey(extension);
					if (currentUsersDefaultEditorsForExtensionKey == null) throw new ApplicationException(string.Format(Resources.FailedToCreateOrOpenDefaultEditorsRegistryKey, visualStudioVersion));
					// IsEditorLocallyActive reads Custom together with Type 1 as an explicit
					// choice; for version 11 a Custom value without Type 1 would be ignored.
					currentUsersDefaultEditorsForExtensionKey.SetValue("Custom", editorGuid, RegistryValueKind.String);
					currentUsersDefaultEditorsForExtensionKey.SetValue("Type", 1, RegistryValueKind.DWord);
				}
			}
			// Runs even when no version needed a change.
			SetFileIcon(editorGuid, extension);
		}

		/// <summary>
		/// Only rpx gets an icon, Icons\FileRpx.ico under the install directory of the AR version
		/// mapped from the GUID. Only DefaultIcon keys that already exist in either hive get their
		/// default value set, and ShellUpdater.RefreshIconsCache is called afterward.
		/// </summary>
		private static void SetFileIcon(string editorGuid, string extension) {
			if (extension != RpxExt) return;
			var arPath = GetArInstallDir(EditorGuidToArVersion(editorGuid));
			if (string.IsNullOrEmpty(arPath)) return;
			var iconFileName = @"Icons\FileRpx.ico";
			var arIconPath = Path.Combine(arPath, iconFileName);
			foreach (var root in new[] { Registry.LocalMachine, Registry.CurrentUser }) {
				foreach (var template in new[] { EXT_REG_KEY_TEMPLATE1, EXT_REG_KEY_TEMPLATE2 }) {
					var iconKeyPath = string.Format(template, extension);
					using (var iconKey = root.OpenSubKey(iconKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
						if (iconKey != null) iconKey.SetValue(null, arIconPath);
				}
			}
			ShellUpdater.RefreshIconsCache();
		}

		/// <summary>
		/// Exact, case-sensitive match against the constants. Any other string, including the AR13
		/// GUID or a differently cased GUID, yields AR13.
		/// </summary>
		private static ArVersions EditorGuidToArVersion(string editorGuid) {
			switch (editorGuid) {
				case ARN7_EDITOR_GUID: return ArVersions.AR7;
				case ARN9_EDITOR_GUID: return ArVersions.AR9;
				case ARN10_EDITOR_GUID: return ArVersions.AR10;
				case ARN11_EDITOR_GUID: return ArVersions.AR11;
				case ARN12_EDITOR_GUID: return ArVersions.AR12;
				default: return ArVersions.AR13;
			}
		}

		private static string ArVersionToEditorGuid(ArVersions arVersion) {
			switch (arVersion) {
				case ArVersions.AR7: return ARN7_EDITOR_GUID;
				case ArVersions.AR9: return ARN9_EDITOR_GUID;
				case ArVersions.AR10: return ARN10_EDITOR_GUID;
				case ArVersions.AR11: return ARN11_EDITOR_GUID;
				case ArVersions.AR12: return ARN12_EDITOR_GUID;
				default: return ARN13_EDITOR_GUID;
			}
		}

		/// <summary>
		/// A stored 40 returns 40; a missing key or value falls back to -1 and returns null, as
		/// does any negative number. Zero counts as a valid priority.
		/// </summary>
		private static int? GetExtensionEditorPriority(int vsVersion, string editorGuid, string extension) {
			var editorExtensionsKeyPath = string.Format(CultureInfo.InvariantCulture,
				VS_EDITOR_EXTENSION_REG_KEY_TEMPLATE, vsVersion, editorGuid);
			var priority = GetRegistryKeyValue(Registry.LocalMachine, editorExtensionsKeyPath, extension, -1);
			return priority >= 0 ? priority : (int?)null;
		}
		#endregion

		#region Visual Studio integration

		/// <summary>
		/// Runs devenv /setup for each registry-detected version in turn and returns only the
		/// processes that exited with a nonzero code, so an empty list means all succeeded.
		/// </summary>
		public static IList<Process> UpdateVisualStudios() =>
			InstalledVisualStudioVersions.Select(UpdateVisualStudio).Where(mp => mp != null).ToList();

		private static Process UpdateVisualStudio(int vsVersion) {
			var vsFilePath = GetVSExecutablePath(vsVersion);
			if (vsFilePath == null) return null;
			var process = new Process { StartInfo = { FileName = vsFilePath, Arguments = "/setup" } };
			process.Start();
			// Polls every 100 ms and pumps window messages while the child runs.
			while (!process.HasExited) {
				System.Threading.Thread.Sleep(100);
				Application.DoEvents();
			}
			return process.ExitCode != 0 ? process : null;
		}

		/// <summary>
		/// Returns null when the InstallDir value is missing or devenv.exe is not in that
		/// directory.
		/// </summary>
		private static string GetVSExecutablePath(int vsVersion) {
			var installDir = GetRegistryKeyValue<string>(Registry.LocalMachine,
				string.Format(CultureInfo.InvariantCulture, VS_REG_KEY_TEMPLATE, vsVersion), "InstallDir", null);
			if (installDir == null) return null;
			var filePath = Path.Combine(installDir, "devenv.exe");
			return File.Exists(filePath) ? filePath : null;
		}

		/// <summary>
		/// The stored value must already be of type T (a DWORD read as int, a string value as
		/// string) or the cast throws. The default is returned when the key or value is missing.
		/// </summary>
		private static T GetRegistryKeyValue<T>(RegistryKey root, string keyPath, string keyName, T defaultValue) {
			using (var key = OpenKey(root, keyPath, false))
				return key == null ? defaultValue : (T)key.GetValue(keyName, defaultValue);
		}

		/// <summary>
		/// Prefers InstallDir; otherwise it uses the parent of AssemblyDir through a trailing "..".
		/// Returns an empty string, not null, when nothing is found, and callers test with
		/// IsNullOrEmpty.
		/// </summary>
		private static string GetArInstallDir(ArVersions arVersion) {
			var regPath = string.Format(arVersion == ArVersions.AR7 ? AR7_PRODUCT_KEY : AR_PRODUCT_KEY, (int)arVersion);
			using (var regKey = OpenKey(Registry.LocalMachine, regPath, false)) {
				if (regKey == null) return string.Empty;
				var result = regKey.GetValue("InstallDir") as string;
				if (string.IsNullOrEmpty(result)) {
					result = regKey.GetValue("AssemblyDir") as string;
					if (!string.IsNullOrEmpty(result))
						return Path.Combine(result, "..");
				}
				if (!string.IsNullOrEmpty(result))
					return result;
			}
			return string.Empty;
		}

		private static RegistryKey OpenArKey(ArVersions arVersion, bool write) {
			var keyPath = string.Format(arVersion == ArVersions.AR7 ? AR7_PRODUCT_KEY : AR_PRODUCT_KEY, (int)arVersion);
			return OpenKey(Registry.LocalMachine, keyPath, write);
		}

		private static RegistryKey OpenKey(string keyPath, bool write) => OpenKey(Registry.LocalMachine, keyPath, write);

		/// <summary>
		/// Tries SOFTWARE\Wow6432Node\ first and then SOFTWARE\, returning the first key that
		/// opens. The caller owns the returned key and must dispose it.
		/// </summary>
		private static RegistryKey OpenKey(RegistryKey root, string keyPath, bool write) {
			var permission = write ? RegistryKeyPermissionCheck.ReadWriteSubTree : RegistryKeyPermissionCheck.ReadSubTree;
			foreach (var relationPath in new[] { @"SOFTWARE\Wow6432Node\", @"SOFTWARE\" }) {
				var checkedKeyPath = relationPath + keyPath;
				var key = root.OpenSubKey(checkedKeyPath, permission);
				if (key != null) return key;
			}
			return null;
		}
		#endregion

		#region GrapeCity.QuaveRen.VisualStudio.vsix integration

		/// <summary>
		/// AR11 needs only VS2017 and an AR11 install; no recorded state is consulted.
		/// </summary>
		public static bool IsAr11VsixSelectable => SearchForVS(VsVersions.VS2017) && !string.IsNullOrEmpty(GetArInstallDir(ArVersions.AR11));

		public static bool IsAr12VsixSelectable => (SearchForVS(VsVersions.VS2017) && GetVsState(VsVersions.VS2017, ArVersions.AR12) != VsStates.None) || (SearchForVS(VsVersions.VS2019) && GetVsState(VsVersions.VS2019, ArVersions.AR12) != VsStates.None);

		public static bool IsAr13VsixSelectable => (SearchForVS(VsVersions.VS2017) && GetVsState(VsVersions.VS2017, ArVersions.AR13) != VsStates.None) || (SearchForVS(VsVersions.VS2019) && GetVsState(VsVersions.VS2019, ArVersions.AR13) != VsStates.None);

		/// <summary>
		/// Checks every VsVersions member, older ones included, through SearchForVS, which runs
		/// vswhere at most once per version.
		/// </summary>
		public static bool IsAr14VsixSelectable => Enum.GetValues(typeof(VsVersions)).Cast<VsVersions>().Any(v => SearchForVS(v) && GetVsState(v, ArVersions.AR14) != VsStates.None);

		public static bool IsAr11VsixActive => SearchForVS(VsVersions.VS2017) && !string.IsNullOrEmpty(GetArInstallDir(ArVersions.AR11)) && !Enum.GetValues(typeof(ArVersions)).Cast<ArVersions>().Where(v => ((int)v) > VS_2012).Any(v => GetVsState(VsVersions.VS2017, v) == VsStates.Active);
		public static bool IsAr12VsixActive => (SearchForVS(VsVersions.VS2017) && GetVsState(VsVersions.VS2017, ArVersions.AR12) == VsStates.Active) || (SearchForVS(VsVersions.VS2019) && GetVsState(VsVersions.VS2019, ArVersions.AR12) == VsStates.Active);

		public static bool IsAr13VsixActive => (SearchForVS(VsVersions.VS2017) && GetVsState(VsVersions.VS2017, ArVersions.AR13) == VsStates.Active) || (SearchForVS(VsVersions.VS2019) && GetVsState(VsVersions.VS2019, ArVersions.AR13) == VsStates.Active);

		public static bool IsAr14VsixActive => Enum.GetValues(typeof(VsVersions)).Cast<VsVersions>().Any(v => SearchForVS(v) && GetVsState(v, ArVersions.AR14) == VsStates.Active);

		/// <summary>
		/// For each Visual Studio version with a minimum, this first uninstalls every other AR
		/// version at or above the minimum that is recorded Active, then installs the requested one
		/// if it meets the minimum and is recorded Inoperative. Example: VS2019 has minimum AR12,
		/// so requesting AR13 removes an Active AR12 or AR14. The returned list of error messages
		/// is empty when every step succeeded or was skipped.
		/// </summary>
		public static IList<string> UpdateVSIX(ArVersions arVersion) {
			string result;
			var processResults = new List<string>();
			foreach (VsVersions vsVersion in Enum.GetValues(typeof(VsVersions))) {
				if (!MinArIntegratedWithVs.ContainsKey(vsVersion)) continue;
				var minAr = MinArIntegratedWithVs[vsVersion];
				foreach (ArVersions ar in Enum.GetValues(typeof(ArVersions)).Cast<ArVersions>().Where(v => v >= minAr && v != arVersion))
					if (GetVsState(vsVersion, ar) == VsStates.Active) {
						result = RemoveVsix(vsVersion, ar);
						if (!string.IsNullOrEmpty(result)) processResults.Add(result);
					}
				// A version whose state is None is never installed here; only one already recorded
				// Inoperative is.
				if (minAr <= arVersion
					&& GetVsState(vsVersion, arVersion) == VsStates.Inoperative) {
					result = InstallVsix(vsVersion, arVersion);
					if (!string.IsNullOrEmpty(result)) processResults.Add(result);
				}
			}
			return processResults;
		}

		/// <summary>
		/// Reads the value named after the Visual Studio version, such as VS2017, and parses it
		/// case-insensitively. A missing value returns the enum default, which the string cast
		/// rejects, so like any unparsable text it ends in the catch as None.
		/// </summary>
		private static VsStates GetVsState(VsVersions vsVersion, ArVersions arVersion) {
			var arKey = OpenArKey(arVersion, false);
			if (arKey == null) {
				return VsStates.None;
			}
			using (arKey) {
				try {
					var rawValue = (string)arKey.GetValue(vsVersion.ToString(), VsStates.None);
					return (VsStates)Enum.Parse(typeof(VsStates), rawValue, true);
				} catch (Exception) {
					return VsStates.None;
				}
			}
		}

		/// <summary>
		/// Marks the version Inoperative before the uninstall runs, so the state changes even when
		/// a later step returns early or fails. A missing key, install directory or bootstrapper is
		/// traced and reported as null, which UpdateVSIX drops.
		/// </summary>
		private static string RemoveVsix(VsVersions vsVersion, ArVersions arVersion) {
			var arKey = OpenArKey(arVersion, true);
			if (arKey == null) {
				Trace.TraceError("Error: AR {0} was not found!", arVersion);
				return null;
			}
			using (arKey) {
				arKey.SetValue(vsVersion.ToString(), VsStates.Inoperative.ToString());
			}
			var arInstallDir = GetArInstallDir(arVersion);
			if (string.IsNullOrEmpty(arInstallDir)) {
				Trace.TraceError("Error: AR {0} install dir was not found!", arVersion);
				return null;
			}
			var vsixBootstrapperPath = Path.Combine(arInstallDir, @"VisualStudio\VSIXBootstrapper.exe");
			if (!File.Exists(vsixBootstrapperPath)) {
				Trace.TraceError("Error: AR {0} VSIXBootstrapper was not found!", arVersion);
				return null;
			}

			try {
				var processInfo = new Process {
					StartInfo = {
						FileName = vsixBootstrapperPath,
						Arguments = string.Format(@"/quiet /admin /uninstall:{0}", ArVersionToVsixId(arVersion)),
						UseShellExecute = false,
						WorkingDirectory = Path.Combine(arInstallDir, AR_VSIX_PATH)
					}
				};
				processInfo.Start();
				while (!processInfo.HasExited) {
					System.Threading.Thread.Sleep(100);
					Application.DoEvents();
				}
				// Exit codes 0, 2003 and 1002 count as success and return null; any other code
				// produces the formatted ProcessFailedWithErrorCode message.
				return processInfo.ExitCode == 0 || processInfo.ExitCode == 2003 || processInfo.ExitCode == 1002 ? null : string.Format(Resources.ProcessFailedWithErrorCode, processInfo.StartInfo.FileName, processInfo.ExitCode);
			} catch (Exception e) {
				Trace.TraceError("Error: " + e);
				return e.Message;
			}
		}

		/// <summary>
		/// VS2015 and earlier are checked against the registry-detected list; later versions only
		/// against the SearchForVS cache, so nothing is installed for a version that was never
		/// searched.
		/// </summary>
		private static string InstallVsix(VsVersions vsVersion, ArVersions arVersion) {
			if (vsVersion <= VsVersions.VS2015) {
				if (!InstalledVisualStudioVersions.Contains((int)vsVersion))
					return null;
			} else if (!InstalledVS.ContainsKey(vsVersion) || !InstalledVS[vsVersion])
				return null;
			var arKey = OpenArKey(arVersion, true);
			if (arKey == null) {
				Trace.TraceError("Error: AR {0} was not found!", arVersion);
				return null;
			}
			using (arKey) {
				// As in RemoveVsix, the Active state is written before the install runs.
				arKey.SetValue(vsVersion.ToString(), VsStates.Active.ToString());
			}
			var arInstallDir = GetArInstallDir(arVersion);
			if (string.IsNullOrEmpty(arInstallDir)) {
				Trace.TraceError("Error: AR {0} install dir was not found!", arVersion);
				return null;
			}
			var vsixBootstrapperPath = Path.Combine(arInstallDir, @"VisualStudio\VSIXBootstrapper.exe");
			if (!File.Exists(vsixBootstrapperPath)) {
				Trace.TraceError("Error: AR {0} VSIXBootstrapper was not found!", arVersion);
				return null;
			}

			// AR versions below 13 have one versioned package each, so AR12 gives the v12 file.
			// AR13 and later pick by Visual Studio: "2012" below VS2015, "2015" for VS2015, and
			// "2017" for anything newer, so VS2019 also uses the 2017 package.
			var vsixPath = arVersion < ArVersions.AR13
				? Path.Combine(arInstallDir, AR_VSIX_PATH + string.Format(@"\GrapeCity.QuaveRen.VisualStudio.v{0}.vsix", (int)arVersion))
				: Path.Combine(arInstallDir, AR_VSIX_PATH + string.Format(@"\GrapeCity.QuaveRen.VisualStudio{0}.vsix", vsVersion < VsVersions.VS2015 ? "2012" : (vsVersion == VsVersions.VS2015 ? "2015" : "2017")));
			if (!File.Exists(vsixPath)) {
				Trace.TraceError("Error: AR {0} VSIX file was not found!", arVersion);
				return null;
			}
			try {
				var processInfo = new Process {
					StartInfo = {
						FileName = vsixBootstrapperPath,
						Arguments = string.Format(@"/quiet /admin ""{0}""", vsixPath),
						UseShellExecute = false,
						WorkingDirectory = Path.Combine(arInstallDir, AR_VSIX_PATH)
					}
				};
				processInfo.Start();
				while (!processInfo.HasExited) {
					System.Threading.Thread.Sleep(100);
					Application.DoEvents();
				}
				return processInfo.ExitCode == 0 || processInfo.ExitCode == 2003 || processInfo.ExitCode == 1002 ? null : string.Format(Resources.ProcessFailedWithErrorCode, processInfo.StartInfo.FileName, processInfo.ExitCode);
			} catch (Exception e) {
				Trace.TraceError("Error: " + e);
				return e.Message;
			}
		}

		/// <summary>
		/// AR11 to AR13 have their own IDs; every other version, AR7 included, maps to the AR14 ID.
		/// </summary>
		private static string ArVersionToVsixId(ArVersions arVersion) {
			switch (arVersion) {
				case (ArVersions.AR11):
					return AR11_VSIX_ID;
				case (ArVersions.AR12):
					return AR12_VSIX_ID;
				case (ArVersions.AR13):
					return AR13_VSIX_ID;
				default:
					return AR14_VSIX_ID;
			}
		}

		/// <summary>
		/// Results are cached in InstalledVS under its lock, so vswhere runs at most once per
		/// version, and failures are cached as false too. For VS2017 (15) the range is "[15.0,
		/// 16.0)", the installation must include MSBuild, and any output text counts as found.
		/// </summary>
		private static bool SearchForVS(VsVersions vsVersion) {
			lock (InstalledVS) {
				if (InstalledVS.ContainsKey(vsVersion)) return InstalledVS[vsVersion];
				var vsWherePath = Path.Combine(ProgramFiles, @"Microsoft Visual Studio\Installer\vswhere.exe");
				if (!File.Exists(vsWherePath)) {
					Trace.TraceError("Error: vswhere was not found!");
					return InstalledVS[vsVersion] = false;
				}

				try {
					var processInfo = new Process {
						StartInfo = {
						FileName = vsWherePath,
						Arguments = string.Format(@"-latest -version ""[{0}.0, {1}.0)"" -requires Microsoft.Component.MSBuild -property installationPath", (int)vsVersion, (int)vsVersion + 1),
						UseShellExecute = false,
						RedirectStandardOutput = true,
						WorkingDirectory = Path.Combine(ProgramFiles, @"Microsoft Visual Studio\Installer\")
					}
					};
					processInfo.Start();
					while (!processInfo.HasExited) {
						System.Threading.Thread.Sleep(100);
						Application.DoEvents();
					}
					var result = processInfo.StandardOutput.ReadToEnd();
					processInfo.WaitForExit();
					return InstalledVS[vsVersion] = !string.IsNullOrEmpty(result);
				} catch (Exception e) {
					Trace.TraceError("Error: " + e);
				}
				return InstalledVS[vsVersion] = false;
			}
		}

		/// <summary>
		/// Prefers the ProgramFiles(x86) variable and falls back to ProgramFiles; returns null if
		/// neither is set.
		/// </summary>
		private static string ProgramFiles {
			get {
				var path = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
				if (!String.IsNullOrEmpty(path)) return path;
				path = Environment.GetEnvironmentVariable("ProgramFiles");
				return path;
			}
		}
		#endregion
	}
}
