using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using T = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>
	/// The comments of a worksheet (xl/commentsN.xml): the text of each cell comment by its cell.
	/// Read, it gives the comments (<see cref="WorksheetCellCommentData"/>), which the worksheet
	/// joins with their shapes of the legacy drawing; written, it holds the worksheet's comments
	/// under one author, their text with its runs.
	/// </summary>
	internal sealed class ObjectModelCommentsPartManager : XmlPartManagerBase
	{
		private const string MainNamespace = "http://purl.oclc.org/ooxml/spreadsheetml/main/";

		public static readonly ObjectModelCommentsPartManager Instance = new ObjectModelCommentsPartManager();

		// The cell of the comment being read.
		private string currentReference;

		private ObjectModelCommentsPartManager()
		{
			this.RegisterOnElementLoadedCallback(MainNamespace + "comments", p => p.LoadedData = new List<WorksheetCellCommentData>(), true);
			this.RegisterOnElementLoadedCallback(MainNamespace + "comment", LoadCommentElement, true);
			this.RegisterOnChildrenLoadedCallback(MainNamespace + "comment", LoadCommentEndElement, true);
			ObjectModelCommonPartHelpers.RegisterFormattedStringElementCallbacks(this);
		}

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments"; } }

		public override string BasePartName { get { return "/xl/comments.xml"; } }

		public override bool IsSinglePart { get { return false; } }

		/// <summary>The relationship type of the conformance class: strict documents use the purl.oclc.org name.</summary>
		public string GetRelationshipType(ST_ConformanceClass conformance)
		{
			return conformance == ST_ConformanceClass.Strict ? "http://purl.oclc.org/ooxml/officeDocument/relationships/comments" : this.RelationshipType;
		}

		private ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return (ObjectModelExcelDocumentManager)this.DocumentManager; }
		}

		private static void LoadCommentElement(XmlPartManagerBase partManager)
		{
			uint authorId;
			T.ReadCommentElement(partManager, out ((ObjectModelCommentsPartManager)partManager).currentReference, out authorId);
			partManager.ContextStack.Push(new FormattedStringElement { UnformattedString = string.Empty });
		}

		/// <summary>A comment whose cell reference does not read is left out.</summary>
		private static void LoadCommentEndElement(XmlPartManagerBase partManager)
		{
			ObjectModelCommentsPartManager manager = (ObjectModelCommentsPartManager)partManager;
			FormattedStringElement element = partManager.ContextStack.Get<FormattedStringElement>();
			List<WorksheetCellCommentData> comments = partManager.LoadedData as List<WorksheetCellCommentData>;
			short columnIndex;
			int rowIndex;
			if (element == null || comments == null || manager.currentReference == null
				|| Utilities.ParseA1CellAddress(manager.currentReference, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out columnIndex, out rowIndex) == false)
				return;

			WorksheetCellComment comment = new WorksheetCellComment();
			comment.Text = new FormattedString(manager.ExcelDocumentManager.Workbook, element);
			comments.Add(new WorksheetCellCommentData(rowIndex, columnIndex, comment));
		}

		/// <summary>Writes the comments of the worksheet (the context), row by row.</summary>
		protected override WorkItem SaveCore(object context)
		{
			WorkbookSaveManagerExcel2007 saveManager = this.ExcelDocumentManager.SaveManager;
			Worksheet worksheet = (Worksheet)context;

			T.WriteCommentsElement(this);
			T.WriteAuthorsElement(this);
			T.WriteAuthorElement(this, string.Empty);
			this.XmlWriteManager.WriteEndElement();
			this.XmlWriteManager.WriteEndElement(); // authors

			T.WriteCommentListElement(this);
			foreach (WorksheetCellComment comment in saveManager.GetSerializationCache(worksheet).CommentShapes)
			{
				if (comment.Cell == null)
					continue;

				T.WriteCommentElement(this, comment.Cell.ToString(CellReferenceMode.A1, false, true, true), 0);
				string key;
				StringElement text = comment.Text != null ? WorkbookSaveManagerExcel2007.GetStringElement(comment.Text, out key) : new StringElement(string.Empty);
				this.SaveFormattedStringElement(saveManager, text, T.WriteTextElement);
				this.XmlWriteManager.WriteEndElement(); // comment
			}
			this.XmlWriteManager.WriteEndElement(); // commentList

			this.XmlWriteManager.WriteEndElement(); // comments
			return null;
		}
	}
}
