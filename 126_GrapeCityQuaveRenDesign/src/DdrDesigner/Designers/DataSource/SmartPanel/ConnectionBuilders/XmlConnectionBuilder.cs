/*
 * Parses and builds XML data-source connection strings for the designer, on top of the shared
 * XML/JSON builder. OnParse fills Type, File, Data and TransformationDoc from an
 * XmlConnectionString, and OnBuild writes them back according to the source type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.BI.Data.DataProviders.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal class XmlConnectionBuilder : XmlAndJsonConnectionBuilder
	{
		private string _transformationDoc;

		public XmlConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval)
			: base(originalConnectionString, eval, SmartPanelProviderType.Xml)
		{
		}

		[Editor(typeof(OptionalUiTypeEditor), typeof(UITypeEditor))]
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
					// Editing the transformation while the connection string is an expression
					// resets that string to an empty constant.
					if (!ConnectionString.IsConstant)
					{
						SetConnectionString(ExpressionInfo.FromString(string.Empty));
					}

					_transformationDoc = value;
					OnPropertyChanged("TransformationDoc");
				}
			}
		}

		protected override void OnParse(string str)
		{
			// A string that fails with XmlDataProviderException leaves the properties as they
			// were.
			try
			{
				var cs = XmlConnectionString.FromString(str);

				// A URI, or no embedded data at all, means an external file; only embedded data
				// without a URI counts as Embedded.
				Type = cs.Uri != null || cs.Data == null ? SourceType.External : SourceType.Embedded;
				File = cs.Uri ?? string.Empty;
				Data = cs.Data ?? string.Empty;
				TransformationDoc = cs.XsltUri;
			}
			catch (XmlDataProviderException)
			{
			}
		}

		protected override string OnBuild()
		{
			var cs = new XmlConnectionString();

			switch (Type)
			{
				case SourceType.External:
					cs.Uri = File ?? "";
					break;
				case SourceType.Embedded:
					cs.Data = Data ?? "";
					break;
				// Expression sources build an empty string, which also leaves out the
				// transformation.
				case SourceType.Expression:
					return string.Empty;
			}

			cs.XsltUri = TransformationDoc;

			return cs.ToString();
		}

		protected void Dispose()
		{
			_transformationDoc = null;
			base.Dispose();
		}

		protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(nameof(AdvancedConnectionPropertyValueChanged));
		}
	}
}
