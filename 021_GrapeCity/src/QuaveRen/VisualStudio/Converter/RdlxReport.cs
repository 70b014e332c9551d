/*
 * Updates the embedded code of a page report file in place by renaming old namespace prefixes.
 * Modify loads the whole file as XML and rewrites the text of each element named Code found
 * directly under a top-level node. It then saves the document back over the same file, with
 * indentation, entitized newlines and the project encoding. The item has no child files and cannot
 * be skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using System.Xml;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	class RdlxReport : IConvertableProjectItem, IDisposable
	{
		#region Fields

		private readonly ProjectItem _projectItem;
		private readonly string _projectItemFileName;
		private readonly Encoding _encodingToWrite;

		#endregion
		#region Constructors

		public RdlxReport(ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
		{
			_projectItem = codeItem;
			// Only the first file name of the project item is read and written.
			_projectItemFileName = _projectItem.FileNames[0];
			_encodingToWrite = encodingToWrite;
		}

		#endregion
		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
		#region IConvertableProjectItem Members

		public string GetDisplayName()
		{
			return _projectItemFileName;
		}

		public bool CanBeSkipped
		{
			get { return false; }
		}

		public Project ContainingProject
		{
			get { return _projectItem.ContainingProject; }
		}

		public string MainFile
		{
			get { return _projectItemFileName; }
		}

		public IList<string> ChildFiles
		{
			get { return new string[0]; }
		}

		public bool Modify(IConvertationContext context)
		{
			var xmlDocument = new XmlDocument();
			using (var fileStream = new FileStream(_projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (var sr = ARReportConverter.CreateStreamReader(fileStream))
			{
				xmlDocument.Load(sr);
				// Only direct children of the document's top-level nodes are scanned, so Code
				// elements nested deeper are not touched.
				foreach (XmlNode report in xmlDocument.ChildNodes)
				{
					foreach (XmlNode node in report.ChildNodes)
					{
						if (node.Name == "Code")
						{
							node.InnerText = ProcessContent(node.InnerText);
						}
					}
				}
			}
			// The reading stream is already closed at this point, so FileMode.Create can truncate
			// and rewrite the same file.
			using (var fileStream = new FileStream(_projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			using (var w = XmlWriter.Create(fileStream, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, Encoding = _encodingToWrite }))
			{
				xmlDocument.Save(w);
			}
			
			return true;
		}

		private string ProcessContent(string content)
		{
			// These are plain string replacements, applied in order to every occurrence in the
			// code text.
			return content
				.Replace("DataDynamics.Reports.Expressions.Remote.GlobalDataTypes.",
						    "GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.")
				.Replace("DataDynamics.Reports.ReportObjectModel.", 
							"GrapeCity.QuaveRen.PageReportModel.");
		}

		#endregion
	}
}
