/*
 * Maps an XML data provider connection string to and from the designer's source settings plus an
 * optional XSLT transformation document. OnParse fills the inherited properties and
 * TransformationDoc from XmlConnectionString. OnBuild writes the URI or data for the chosen source
 * type and always writes XsltUri.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.BI.Data.DataProviders.Xml;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class XmlConnectionBuilder : XmlAndJsonConnectionBuilder
	{
		public XmlConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
			: base(originalConnectionString, serviceProvider, SmartPanelProviderType.Xml)
		{
		}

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
					// This setter does not use OnPropertyChanging. It resets the connection string
					// only when the current one is not constant.
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(String.Empty);

					_transformationDoc = value;

					OnPropertyChanged();
				}
			}
		}

		protected override void OnParse(string str)
		{
			try
			{
				XmlConnectionString cs = XmlConnectionString.FromString(str);

				Type = cs.Uri == null && cs.Data != null ? SourceType.Embedded : SourceType.External;
				File = cs.Uri ?? String.Empty;
				Data = cs.Data ?? String.Empty;

				// XsltUri is copied without a null fallback, so TransformationDoc can become null.
				TransformationDoc = cs.XsltUri;
			}
			catch (XmlDataProviderException)
			{
			}
		}

		protected override string OnBuild()
		{
			XmlConnectionString cs = new XmlConnectionString();

			switch (Type)
			{
				case SourceType.External:
					cs.Uri = File ?? "";
					break;
				case SourceType.Embedded:
					cs.Data = Data ?? "";
					break;
				case SourceType.Expression:
					return String.Empty;
			}

			// Applied for both External and Embedded sources; an Expression source has already
			// returned.
			cs.XsltUri = TransformationDoc;

			return cs.ToString();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_transformationDoc = null;

			base.Dispose(disposing);
		}

		private string _transformationDoc;
	}
}
