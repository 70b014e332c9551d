/*
 * Turns a JSON data source's connection string into editable properties and back again. OnParse
 * spreads a parsed JsonConnectionString over the inherited Type, File and Data and over this
 * class's request and schema settings. OnBuild rebuilds the string from the selected source kind
 * and schema kind. Every setter follows the base class pattern and raises OnPropertyChanged on a
 * real change.
 */
using System;
using System.ComponentModel;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class JsonConnectionBuilder : XmlAndJsonConnectionBuilder
	{
		/// <summary>
		/// Auto is the first member, so it is the default. A new builder, whose _schemaType is
		/// never assigned, starts in Auto, and OnBuild then writes no schema keys.
		/// </summary>
		public enum SchemaTypes
		{
			Auto,
			External,
			Embedded
		}

		private SchemaTypes _schemaType;
		private string _schemaData;
		private string _schemaFile;
		/// <summary>
		/// These request and schema settings start as null, unlike the base class's File and Data.
		/// OnParse stores null parsed values as empty strings.
		/// </summary>
		private string _method;
		private string _headers;
		private string _body;
		private string _schemaMethod;
		private string _schemaHeaders;
		private string _schemaBody;
		public JsonConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider) : base(originalConnectionString, serviceProvider, SmartPanelProviderType.Json)
		{
		}

		/// <summary>
		/// Every setter here works the same way. An unchanged value is ignored and raises no event.
		/// Otherwise a ConnectionString that is not constant is replaced by an empty constant one,
		/// which drops an expression-based connection as soon as a concrete setting is edited.
		/// </summary>
		public string SchemaData
		{
			get { return _schemaData; }
			set
			{
				if (_schemaData != value)
				{
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					_schemaData = value;
					OnPropertyChanged();
				}
			}
		}

		[Editor(typeof(FileUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SchemaFile
		{
			get
			{
				return _schemaFile;
			}
			set
			{
				if (_schemaFile != value)
				{
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					_schemaBody = value;
					OnPropertyChanged();
				}
			}
		}
		#region Overrides

		/// <summary>
		/// Type becomes External when the string has a URI or has no data at all, so only data
		/// without a URI gives Embedded.
		/// </summary>
		protected override void OnParse(string str)
		{
			// A JsonDataProviderException is swallowed. Properties assigned before it was thrown
			// keep their new values, and the rest keep their old ones.
			try
			{
				var properties = JsonConnectionString.FromString(str);
				Type = properties.Uri != null || properties.Data == null ? SourceType.External : SourceType.Embedded;
				File = properties.Uri ?? string.Empty;
				Data = properties.Data ?? string.Empty;
				Method = properties.Method ?? string.Empty;
				Headers = properties.Headers ?? string.Empty;
				Body = properties.Body ?? string.Empty;
				// No schema URI and no schema data gives Auto, schema data alone gives Embedded,
				// and any schema URI gives External, even when schema data is also present.
				SchemaType = properties.SchemaUri == null && properties.SchemaData == null ? SchemaTypes.Auto :
					properties.SchemaUri == null && properties.SchemaData != null ? SchemaTypes.Embedded : SchemaTypes.External;
				SchemaData = properties.SchemaData ?? string.Empty;
				SchemaFile = properties.SchemaUri ?? string.Empty;
				SchemaMethod = properties.SchemaMethod ?? string.Empty;
				SchemaHeaders = properties.SchemaHeaders ?? string.Empty;
				SchemaBody = properties.SchemaBody ?? string.Empty;
			}
			catch (JsonDataProviderException)
			{
				// ignored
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
		/// External writes the URI with Method, Headers and Body, while Embedded writes only Data.
		/// Expression returns an empty string before any schema key is set. Example: Type Embedded
		/// with SchemaType Auto yields a string carrying only the data.
		/// </summary>
		protected override string OnBuild()
		{
			var properties = new JsonConnectionString();
			switch (Type)
			{
				case SourceType.External:
					properties.Uri = File ?? ""; 
					properties.Method = Method;
					properties.Headers = Headers;
					properties.Body = Body;
					break;
				case SourceType.Embedded:
					properties.Data = Data ?? "";
					break;
				case SourceType.Expression:
					return string.Empty;
			}

            // Auto matches neither case, so every schema key stays unset.
            switch (SchemaType)
			{
				case SchemaTypes.External:
					properties.SchemaUri = SchemaFile;
					properties.SchemaMethod = SchemaMethod;
					properties.SchemaHeaders = SchemaHeaders;
					properties.SchemaBody = SchemaBody;
					break;
				case SchemaTypes.Embedded:
					properties.SchemaData = SchemaData;
					break;
			}

			return properties.ToString();
		}
		#endregion
	}
}
