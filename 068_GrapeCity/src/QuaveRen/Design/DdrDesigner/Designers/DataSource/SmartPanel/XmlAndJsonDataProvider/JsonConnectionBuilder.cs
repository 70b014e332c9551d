/*
 * Maps a JSON data provider connection string to and from editable designer properties. OnParse
 * reads the string through JsonConnectionString and fills the source type, the file or data, the
 * request method, headers and body, and the schema settings. OnBuild writes only the settings that
 * apply to the chosen source and schema types back into a new JsonConnectionString. Every setter
 * acts only on a real change: it calls OnPropertyChanging before storing the value, so the base
 * can drop a stale connection string, and OnPropertyChanged after storing it, so listeners are
 * notified.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.BI.Data.DataProviders.Json;
using System.ComponentModel;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class JsonConnectionBuilder : XmlAndJsonConnectionBuilder
	{
		public JsonConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
			: base(originalConnectionString, serviceProvider, SmartPanelProviderType.Json)
		{}

		/// <summary>
		/// The inequality guard means that assigning the same value neither clears the connection
		/// string nor raises a notification. The other setters in this class follow the same
		/// pattern.
		/// </summary>
		public string SchemaData
		{
			get { return _schemaData; }
			set
			{
				if (_schemaData != value)
				{
					OnPropertyChanging();

					_schemaData = value;

					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Path or URL of the schema; it is written to SchemaUri only when SchemaType is External.
		/// </summary>
		[Editor(typeof(FileUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SchemaFile
		{
			get { return _schemaFile; }
			set
			{
				if (_schemaFile != value)
				{
					OnPropertyChanging();

					_schemaFile = value;

					OnPropertyChanged();
				}
			}
		}

		public SchemaTypes SchemaType
		{
			get { return _schemaType; }
			set
			{
				if (_schemaType != value)
				{
					OnPropertyChanging();

					_schemaType = value;

					OnPropertyChanged();
				}
			}
		}

		public string Method
		{
			get { return _method; }
			set
			{
				if (_method != value)
				{
					OnPropertyChanging();

					_method = value;

					OnPropertyChanged();
				}
			}
		}

		public string Headers
		{
			get { return _headers; }
			set
			{
				if (_headers != value)
				{
					OnPropertyChanging();

					_headers = value;

					OnPropertyChanged();
				}
			}
		}

		public string Body
		{
			get { return _body; }
			set
			{
				if (_body != value)
				{
					OnPropertyChanging();

					_body = value;

					OnPropertyChanged();
				}
			}
		}

		public string SchemaMethod
		{
			get { return _schemaMethod; }
			set
			{
				if (_schemaMethod != value)
				{
					OnPropertyChanging();

					_schemaMethod = value;

					OnPropertyChanged();
				}
			}
		}

		public string SchemaHeaders
		{
			get { return _schemaHeaders; }
			set
			{
				if (_schemaHeaders != value)
				{
					OnPropertyChanging();

					_schemaHeaders = value;

					OnPropertyChanged();
				}
			}
		}

		public string SchemaBody
		{
			get { return _schemaBody; }
			set
			{
				if (_schemaBody != value)
				{
					OnPropertyChanging();

					_schemaBody = value;

					OnPropertyChanged();
				}
			}
		}

		protected override void OnParse(string str)
		{
			try
			{
				var cs = JsonConnectionString.FromString(str);

				// Data is embedded only when there is no URI and there is data. When both are null
				// the source falls back to External. Type is set before File so that ValidateFile,
				// which runs from the File setter, sees the new type.
				Type = cs.Uri == null && cs.Data != null ? SourceType.Embedded : SourceType.External;
				File = cs.Uri ?? string.Empty;
				Data = cs.Data ?? string.Empty;

				Method = cs.Method ?? string.Empty;
				Headers = cs.Headers ?? string.Empty;
				Body = cs.Body ?? string.Empty;

				// No schema URI and no schema data gives Auto. Schema data alone gives Embedded.
				// Any schema URI gives External, even when schema data is also present.
				SchemaType = cs.SchemaUri == null && cs.SchemaData == null
					? SchemaTypes.Auto
					: cs.SchemaUri == null && cs.SchemaData != null
						? SchemaTypes.Embedded
						: SchemaTypes.External;

				SchemaData = cs.SchemaData ?? string.Empty;
				SchemaFile = cs.SchemaUri ?? string.Empty;
				SchemaMethod = cs.SchemaMethod ?? string.Empty;
				SchemaHeaders = cs.SchemaHeaders ?? string.Empty;
				SchemaBody = cs.SchemaBody ?? string.Empty;
			}
			catch
			{
				// Failures here include ValidateFile rejecting an existing local file that is not
				// valid JSON, which is raised through the File setter. The backing fields are
				// written directly, so no notification is raised. Properties assigned before the
				// failure keep their new values.
				_file = string.Empty;
				_data = string.Empty;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_schemaData = null;
				_schemaFile = null;
				_method = null;
				_headers = null;
				_body = null;
				_schemaMethod = null;
				_schemaHeaders = null;
				_schemaBody = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Only an External source that names an existing local path is checked, so URLs and
		/// missing paths pass. The file is parsed only to confirm that it is well-formed JSON. Any
		/// failure is rethrown with the InvalidJson message, and the original error is kept as the
		/// inner exception.
		/// </summary>
		protected override void ValidateFile(string file)
		{
			if (Type != SourceType.External)
				return;
			if (!System.IO.File.Exists(file))
				return;
			try
			{
				using (var sr = System.IO.File.OpenText(file))
				{
					JsonDocument.Parse(sr.ReadToEnd());
				}
			}
			catch(Exception e)
			{
				throw new Exception(Resources.DataSourceSmartPanel.InvalidJson, e);
			}
		}

		/// <summary>
		/// Expression sources return an empty string, so their schema settings are dropped. Request
		/// method, headers and body are written only for External sources.
		/// </summary>
		protected override string OnBuild()
		{
			var cs = new JsonConnectionString();
			switch (Type)
			{
				case SourceType.External:
					cs.Uri = File ?? "";
					cs.Method = Method;
					cs.Headers = Headers;
					cs.Body = Body;

					break;
				case SourceType.Embedded:
					cs.Data = Data ?? "";

					break;
				case SourceType.Expression:
					return string.Empty;
			}

			// With Auto, no schema keys are written at all.
			switch (SchemaType)
			{
				case SchemaTypes.External:
					cs.SchemaUri = SchemaFile;
					cs.SchemaMethod = SchemaMethod;
					cs.SchemaHeaders = SchemaHeaders;
					cs.SchemaBody = SchemaBody;
					break;

				case SchemaTypes.Embedded:
					cs.SchemaData = SchemaData;
					break;
			}

			return cs.ToString();
		}

		public enum SchemaTypes
		{
			Auto,
			External,
			Embedded
		}

		private SchemaTypes _schemaType;

		private string _schemaData;
		private string _schemaFile;

		private string _method;
		private string _headers;
		private string _body;

		private string _schemaMethod;
		private string _schemaHeaders;
		private string _schemaBody;
	}
}
