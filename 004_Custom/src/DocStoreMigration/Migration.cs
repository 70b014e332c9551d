/*
 * Runs as a Windows Installer custom action that moves data from three SQLite files into a
 * document store. It reads DATA and SERVER from the session's custom action data and checks that
 * all three source files exist, returning quietly if any is missing. It then exports the databases
 * to an intermediate JSON file, imports that into a new storage file, writes an ID mapping file
 * for two collections, and renames the old storage file to a backup. Logging goes to the installer
 * session when there is one, otherwise to the console.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;

namespace Custom.DocStoreMigration {
	using ActionResult = Microsoft.Deployment.WindowsInstaller.ActionResult;

	public sealed class Migration : Custom {
		#region Constants
		// For readability define v8 and v9 prefix, instead of in and out.
		private const string V8StorageFile = "storage.db";
		private const string V8SecurityDbFile = "security.db";
		private const string V8ScheduleDbFile = "schedule.db";

		private const string ExportTargetFile = "v8_export.json";
		private const string V9StorageFile = "storage.edb";
		#endregion

		#region Properties
		private Session Session { get; set; }
		/// <summary>
		/// With no session this yields an empty dictionary, and reading any key from it throws
		/// KeyNotFoundException.
		/// </summary>
		private System.Collections.Generic.IDictionary<string, string> CustomActionData =>
			Session == null
				? new System.Collections.Generic.Dictionary<string, string>()
				: (System.Collections.Generic.IDictionary<string, string>)Session.CustomActionData;
		#endregion

		public Migration(Session session) {
			Session = session;
		}

		[CustomAction]
		public static ActionResult MigrateToDocStore(Session session) {
			// The lambda ignores its second argument and builds a new Migration around the session
			// it is given.
			return Execute(session,
				nameof(MigrateToDocStore),
				(s, data) => new Migration(s).DoMigrate());
		}

		private void DoMigrate() {
			Log("Start data migration from v8 to v9");

			var data = CustomActionData["DATA"];
			// Both values must be non-empty; otherwise ArgumentException is thrown before any file
			// is read or written.
			if (string.IsNullOrEmpty(data)) {
				throw new ArgumentException("Data path is required");
			}

			var server = CustomActionData["SERVER"];
			if (string.IsNullOrEmpty(server)) {
				throw new ArgumentException("Server path is required");
			}

			Log("Data path: {0}, ServerPath: {1}", data, server);
			DoMigrate(data, server);
		}

		/// <summary>
		/// Internal method for now. I want to check created file directly instead of reload db.
		/// </summary>
		internal void DoMigrate(string dataPath, string serverPath) {
			var sourcePath = System.IO.Path.Combine(dataPath, V8StorageFile);
			var securityPath = System.IO.Path.Combine(dataPath, V8SecurityDbFile);
			var schedulePath = System.IO.Path.Combine(dataPath, V8ScheduleDbFile);

			// If prev version is v8.0, db file was not found.
			if (!System.IO.File.Exists(sourcePath)) {
				Log("{0} was not found, skipping migration.", V8StorageFile);
				return;
			}

			if (!System.IO.File.Exists(securityPath)) {
				Log("{0} was not found, skipping migration.", V8SecurityDbFile);
				return;
			}

			if (!System.IO.File.Exists(schedulePath)) {
				Log("{0} was not found, skipping migration.", V8ScheduleDbFile);
				return;
			}

			var exportedFile = System.IO.Path.Combine(dataPath, ExportTargetFile);

			// Export step
			using (var output = new System.IO.FileStream(exportedFile, System.IO.FileMode.OpenOrCreate))
			using (var export = new SqLiteExporter(CreateConnectionString(sourcePath), CreateConnectionString(securityPath), CreateConnectionString(schedulePath), message => Log(message))) {
				export.Export(output);
			}

			Log("Export from storage.db to json was completed.");

			// The try begins after the export, so the JSON file is deleted whether import, mapping
			// or rename succeeds or throws; if the export itself throws, the file is left in
			// place.
			try {
				// Import step
				dynamic store = new DocStoreImporter(serverPath)
					.Import(exportedFile, System.IO.Path.Combine(dataPath, V9StorageFile));

				Log("Import json to document store was completed.");

				SaveMappings(System.IO.Path.Combine(dataPath, "upgrade_mapping.json"),
					(id, collection) => store.MapId(id, collection),
					collection => store.MappedIds(collection));

				// The rename runs only after import and mapping succeed; File.Move throws if
				// storage.db.backup already exists.
				System.IO.File.Move(sourcePath, System.IO.Path.Combine(dataPath, "storage.db.backup"));
			} finally {
				System.IO.File.Delete(exportedFile);
			}
		}

		/// <summary>
		/// for reports -> sharedpolicytemplates with $. It's used consistently before.
		/// </summary>
		private static void SaveMappings(string path, Func<string, string, string> mapping, Func<string, string[]> keys) {
			using var stream = new System.IO.StreamWriter(new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate));
			using var json = new Newtonsoft.Json.JsonTextWriter(stream);

			// for reports and policy templates. did not check others due to less of the need.
			json.WriteStartObject();

			// For id "42" in reports, mapping receives "$42", and the output holds
			// "reports":{"42":<mapped value>}.
			foreach (var collection in new[] { "reports", "sharedpolicytemplates" }) {
				json.WritePropertyName(collection);
				json.WriteStartObject();
				foreach (var id in keys(collection)) {
					var retVal = mapping("$" + id, collection);
					json.WritePropertyName(id, true);
					json.WriteValue(retVal);
				}
				json.WriteEndObject();
			}
		}

		private void Log(string format, params object[] args) {
			if (Session != null) {
				Session.Log(format, args);
			} else {
				System.Console.WriteLine(format, args);
			}
		}

		/// <summary>
		/// For example, "C:\data\storage.db" becomes "DataSource=C:\data\storage.db".
		/// </summary>
		private static string CreateConnectionString(string path) => $"DataSource={path}";
	}
}
