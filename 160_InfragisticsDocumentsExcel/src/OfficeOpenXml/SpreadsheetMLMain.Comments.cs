using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	// The elements of a comments part: the authors and the comments, each with the cell it is on
	// and its text (a string with runs, as a shared string is).
	internal sealed partial class SpreadsheetMLMain
	{
		internal static void WriteCommentsElement(XmlPartManagerBase partManager) { Start(partManager, "comments"); }

		internal static void WriteAuthorsElement(XmlPartManagerBase partManager) { Start(partManager, "authors"); }

		internal static void WriteAuthorElement(XmlPartManagerBase partManager, string author)
		{
			Start(partManager, "author");
			partManager.XmlWriteManager.WriteString(author ?? string.Empty);
		}

		internal static void WriteCommentListElement(XmlPartManagerBase partManager) { Start(partManager, "commentList"); }

		internal static void ReadCommentElement(XmlPartManagerBase partManager, out string @ref, out uint authorId)
		{
			@ref = Attribute(partManager, "ref");
			authorId = UInt(partManager, "authorId") ?? 0;
		}

		internal static void WriteCommentElement(XmlPartManagerBase partManager, string @ref, uint authorId)
		{
			Start(partManager, "comment");
			Write(partManager, "ref", @ref);
			Write(partManager, "authorId", (uint?)authorId);
		}

		internal static void WriteTextElement(XmlPartManagerBase partManager) { Start(partManager, "text"); }
	}
}
