/*
 * Converts single web project files during the report upgrade. Each WebFile subclass overrides
 * ProcessContent to transform the file text, except the asmx one, which does its work in Modify
 * instead. Application and handler files get DataDynamics names renamed in FullUpdate mode, and
 * handler files first lose known handler class names in any mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using EnvDTE;
using EnvDTE80;
using GrapeCity.QuaveRen.General;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Web File converter primitive class.
	/// </summary>
	internal class AsaxFile : WebFile
	{

		public AsaxFile(ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite)
			: base(processingMode, item, uiService, encodingToWrite)
		{
		}

		protected override string ProcessContent(string content, string assemblyAlias)
		{
			if (ProcessingMode != ProcessingMode.FullUpdate) return content;
			return ScriptUpdater.ReplaceDataDynamicsNames(content, string.Empty, assemblyAlias);
		}
	}

	internal class AshxFile : WebFile
	{
		public AshxFile(ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite)
			: base(processingMode, item, uiService, encodingToWrite)
		{
			// Kept so that ProcessContent can read the file name and delete the item.
			_item = item;
		}
		private const string StrykerHandler = "DataDynamics.Reports.Web.CoreHandler";
		private const string ArHandler = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";
		readonly ProjectItem _item;

		protected override string ProcessContent(string content, string assemblyAlias)
		{
			// Captures the lowercase class attribute of a WebHandler directive: <%@ WebHandler
			// Language="C#" class="A.B" %> yields A.B.
			var pattern = @"(?:WebHandler)[^>]+(?:class=\"")(?<class>.*?)(?:\"")[^>]+(?:\%>)";
			var regex = new Regex(pattern);
			var matches = regex.Matches(content);
			foreach (Match m in matches)
			{
				if (m.Success)
				{
					var handler = m.Result("${class}");
					if (handler.Contains(StrykerHandler) || handler.Contains(ArHandler))
					{
						// Every occurrence of the handler name is removed from the text. A file
						// named CoreHandler.ashx is also deleted from the project.
						content = content.Replace(handler, string.Empty);
						if (Path.GetFileName(_item.FileNames[0]) == "CoreHandler.ashx")
							_item.Delete();
					}
				}
			}
			if (ProcessingMode != ProcessingMode.FullUpdate) return content;
			return ScriptUpdater.ReplaceDataDynamicsNames(content, string.Empty, assemblyAlias);
		}
	}
	internal class AsmxFile : WebFile
	{
		public AsmxFile(ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite)
			: base(processingMode, item, uiService, encodingToWrite)
		{
		}
		protected override string ProcessContent(string content, string assemblyAlias)
		{
			// asmx files are handled in Modify
			return content;
		}

		/// <summary>
		/// Takes the service name from the first WebService element in web.config whose parent's
		/// name contains QuaveRen, keeping the last path segment of accessPoint: ~/svc/My.asmx
		/// gives My.asmx. Without web.config or that attribute, the default name is kept. This item
		/// is deleted when its string form contains the name, and the method always returns true.
		/// </summary>
		public override bool Modify(IConvertationContext context)
		{
			var defaultWebService = "QuaveRen.ReportService.asmx";
			var webConfigItem = DTEHelper.GetProjectItem(ContainingProject.ProjectItems, "web.config");
			if (webConfigItem != null)
			{
				var webConfigDoc = XDocument.Load(webConfigItem.FileNames[0]);
				var accessPoint =
					webConfigDoc
						.Descendants("WebService")
						.Where(
							(x) => x.Parent.Name.LocalName.Contains("QuaveRen"))
						.Select(x => x.Attribute("accessPoint"))
						.FirstOrDefault();
				if (accessPoint != null)
				{
					defaultWebService = accessPoint.Value.Split('/').Last();
				}
			}
			if (ToString().Contains(defaultWebService))
				this.Delete();
			return true;
		}
	}
}
