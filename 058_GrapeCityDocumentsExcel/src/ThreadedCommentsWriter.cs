/*
 * Writes one threadedComment part per worksheet that has threaded comments, numbering the parts by
 * counting only those sheets. Each part lists the threads as one flat sequence: a top-level
 * comment followed directly by its replies, and each reply points back to its parent through
 * parentId. Person and comment ids are written wrapped in braces.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  internal class ThreadedCommentsWriter
  {
    public static void WriteThreadedComments(IPackageArchive a, WorkbookDocument b)
    {
      // The counter advances only for parts actually written, so sheets without threads leave no
      // gap in the numbering.
      int num = 1;
      foreach (Worksheet3 worksheet in b.EnumerateSheets(false))
      {
        SheetThreadedCommentManager threadManager = (SheetThreadedCommentManager) (object) worksheet.Groups;
        if (threadManager.Threads.Threads.Count > 0)
          ThreadedCommentsWriter.WriteThreadedCommentPart(a, threadManager, num++);
      }
    }

    private static void WriteThreadedCommentPart(IPackageArchive a, INoteCollection b, int c)
    {
      string name = "xl/threadedComments/threadedComment" + c.ToString() + ".xml";
      IPackageEntry entry = a.GetEntry(name);
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = (Encoding) new UTF8Encoding();
      using (Stream str = entry.OpenStream())
      {
        using (XmlWriter writer = XmlWriter.Create(str, settings))
        {
          writer.WriteStartDocument(true);
          writer.WriteStartElement("ThreadedComments", "http://schemas.microsoft.com/office/spreadsheetml/2018/threadedcomments");
          writer.WriteAttributeString("xmlns", "x", (string) null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
          ThreadedCommentsWriter.WriteThreadedCommentElements(writer, b.Threads);
          writer.WriteEndElement();
          writer.WriteEndDocument();
        }
      }
    }

    private static void WriteThreadedCommentElements(XmlWriter a, ThreadedCommentCollection b)
    {
      foreach (DrawingObject comment in b.Threads)
      {
        a.WriteStartElement("threadedComment");
        string str = CellAddressing.ToColumnName(comment.Location.Column) + (comment.Location.Row + 1).ToString();
        a.WriteAttributeString("ref", str);
        // The invariant culture keeps the output independent of the current culture, and the
        // seconds carry two fractional digits.
        a.WriteAttributeString("dT", comment.CreatedTime.ToString("yyyy-MM-dd'T'HH:mm:ss.ff", (IFormatProvider) CultureInfo.InvariantCulture));
        a.WriteAttributeString("personId", ThreadedCommentsWriter.FormatId(comment.Name));
        a.WriteAttributeString("id", ThreadedCommentsWriter.FormatId(comment.Id));
        // Tag holds the parent's id for replies. Top-level comments have a null Tag and get no
        // parentId.
        if (comment.Tag != null)
          a.WriteAttributeString("parentId", ThreadedCommentsWriter.FormatId(comment.Tag));
        // done="1" is written only when IsEnabled is true; otherwise the attribute is left out.
        if (comment.IsEnabled)
          a.WriteAttributeString("done", "1");
        a.WriteStartElement("text");
        a.WriteString(comment.Text);
        a.WriteEndElement();
        a.WriteEndElement();
        // Replies are written recursively after the parent element has been closed, as its
        // siblings, so nested replies follow in depth-first order.
        if (comment.Format != null && comment.Format.Threads.Count > 0)
          ThreadedCommentsWriter.WriteThreadedCommentElements(a, comment.Format);
      }
    }

    private static string FormatId(string a)
    {
      // For example, "abc" becomes "{abc}", and a null id becomes "{}".
      return "{" + a + "}";
    }
  }
}
