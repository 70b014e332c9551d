/*
 * Turns an XML data source's connection string into the shared source properties plus an optional
 * XSLT transformation URI, and back again. OnParse reads them from an XmlConnectionString, and
 * OnBuild writes them back, including the transformation for both External and Embedded sources.
 */
using System;
using System.ComponentModel;
using GrapeCity.BI.Data.DataProviders.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class XmlConnectionBuilder : XmlAndJsonConnectionBuilder
	{
		private string _transformationDoc ;

		public XmlConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider) : base(originalConnectionString, serviceProvider, SmartPanelProviderType.Xml)
		{
		}
	
		/// <summary>
		/// OptionalUiTypeEditor looks these keys up in CommonResources and offers xslt as the
		/// drop-down extension.
		/// </summary>
		[Editor(typeof(OptionalUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[OptionalUiTypeEditorOptions("XsltFileTypeEditor_OpenFileTitle", "XsltFileTypeEditor_Filter", "xslt")]
		public string TransformationDoc
		{
			get
			{
				return _transformationDoc;
			}
			set
			{
				if (_transformationDoc != value)
				{
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					_transformationDoc = value;
					OnPropertyChanged();
				}
			}
		}

		#region Overrides

		protected override void OnParse(string str)
		{
			// An XmlDataProviderException is swallowed, so properties assigned before it keep
			// their new values.
			try
			{
				XmlConnectionString properties = XmlConnectionString.FromString(str);
				// This uses the same source rule as the JSON builder: a URI, or no data at all,
				// means External. Unlike File and Data, TransformationDoc takes XsltUri without
				// replacing null by an empty string.
				Type = properties.Uri != null || properties.Data == null ? XmlAndJsonConnectionBuilder.SourceType.External : XmlAndJsonConnectionBuilder.SourceType.Embedded;
				File = properties.Uri ?? string.Empty;
				Data = properties.Data ?? string.Empty;
				TransformationDoc = properties.XsltUri;
			}
			catch (XmlDataProviderException)
			{
				// ignored
			}
		}


		protected override string OnBuild()
		{
			XmlConnectionString properties = new XmlConnectionString();
			switch (Type)
			{
				case XmlAndJsonConnectionBuilder.SourceType.External:
					properties.Uri = File ?? "";
					break;
				case XmlAndJsonConnectionBuilder.SourceType.Embedded:
					properties.Data = Data ?? "";
					break;
				// An expression source builds an empty string and skips the XSLT setting.
				case XmlAndJsonConnectionBuilder.SourceType.Expression:
					return string.Empty;
			}
			properties.XsltUri = TransformationDoc;

			return properties.ToString();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_transformationDoc = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
