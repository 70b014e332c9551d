/*
 * Writes one legacy comments part per worksheet that has notes or threaded comments, so that
 * readers without threaded-comment support still see them. WriteComments walks the sheets and
 * gives each part it writes the next number. WriteCommentPart opens the part and writes the root
 * element, then the authors, then the comment list. Plain notes come first in both lists, followed
 * by one placeholder for each top-level thread. The placeholder authors and placeholder comments
 * come from the same thread list in the same order, which keeps each placeholder's authorId
 * pointing at its own "tc={id}" author.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  internal static class CommentsPartWriter
  {
    public static void WriteComments(IPackageArchive a, WorkbookDocument b)
    {
      // The part counter advances only when a part is written, so if only the first and third
      // sheets have comments their parts are comments1 and comments2.
      int num = 1;
      foreach (Worksheet3 worksheet in b.EnumerateSheets(false))
      {
        // The sheet's Pictures and Groups objects are cast to the note and thread managers. Both
        // counts are checked, so a sheet with only threaded comments still gets a fallback part.
        SheetCommentManager commentManager = (SheetCommentManager) (object) worksheet.Pictures;
        SheetThreadedCommentManager threadManager = (SheetThreadedCommentManager) (object) worksheet.Groups;
        if (commentManager.Comments.Comments.Count > 0 || threadManager.Threads.Threads.Count > 0)
          CommentsPartWriter.WriteCommentPart(a, commentManager, threadManager, num++);
      }
    }

    private static void WriteCommentPart(IPackageArchive a, ICommentCollection b, INoteCollection c, int d)
    {
      // For example, d = 3 gives "xl/comments3.xml".
      string name = "xl/comments" + d.ToString() + ".xml";
      IPackageEntry entry = a.GetEntry(name);
      XmlWriterSettings settings = new XmlWriterSettings();
      // new UTF8Encoding() writes no byte-order mark, and WriteStartDocument(true) adds
      // standalone="yes".
      settings.Encoding = (Encoding) new UTF8Encoding();
      using (Stream str = entry.OpenStream())
      {
        using (XmlWriter writer = XmlWriter.Create(str, settings))
        {
          writer.WriteStartDocument(true);
          writer.WriteStartElement("comments", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
          writer.WriteAttributeString("xmlns", "xr", (string) null, "http://schemas.microsoft.com/office/spreadsheetml/2014/revision");
          writer.WriteAttributeString("xmlns", "mc", (string) null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
          // mc:Ignorable lets consumers that do not know the xr namespace skip the xr:uid
          // attributes on the thread placeholders instead of rejecting the part.
          writer.WriteAttributeString("mc", "Ignorable", (string) null, "xr");
          // Authors must come before commentList, because every authorId in the list is an index
          // into this author order.
          CommentsPartWriter.WriteAuthors(writer, b, c);
          CommentsPartWriter.WriteCommentList(writer, b, c);
          writer.WriteEndElement();
          writer.WriteEndDocument();
        }
      }
    }

    private static void WriteAuthors(XmlWriter a, ICommentCollection b, INoteCollection c)
    {
      a.WriteStartElement("authors");
      foreach (string author in b.Comments.Authors)
      {
        a.WriteStartElement("author");
        // When the helper flags the author, xml:space="preserve" asks readers to keep its
        // whitespace as written.
        if (StringHelper.HasEdgeWhitespace(author))
          a.WriteAttributeString("xml", "space", (string) null, "preserve");
        a.WriteString(author);
        a.WriteEndElement();
      }
      // Thread authors are appended after the plain ones, so their indexes start at Authors.Count.
      CommentsPartWriter.WriteThreadedAuthors(a, c);
      a.WriteEndElement();
    }

    private static void WriteCommentList(XmlWriter a, ICommentCollection b, INoteCollection c)
    {
      a.WriteStartElement("commentList");
      foreach (Comment2 comment in b.Comments.Comments)
      {
        a.WriteStartElement("comment");
        // The row is stored zero-based, hence the +1: row 0 is written as "1" after the column
        // letters.
        string str = CellAddressing.ToColumnName(comment.Range.Column) + (comment.Range.Row + 1).ToString();
        a.WriteAttributeString("ref", str);
        a.WriteAttributeString("authorId", comment.AuthorIndex.ToString(InvariantFormats.e));
        // The shapeId attribute is left out when the note has none.
        if (comment.ShapeId.HasValue)
          a.WriteAttributeString("shapeId", comment.ShapeId.Value.ToString(InvariantFormats.e));
        a.WriteStartElement("text");
        SharedStringsWriter.WriteFormattedRuns(a, comment.TextRuns);
        a.WriteEndElement();
        a.WriteEndElement();
      }
      // Passing the plain author count makes the first placeholder's authorId equal to the index
      // of the first "tc={id}" author. For example, 2 plain authors and 3 threads give authorIds
      // 2, 3 and 4.
      CommentsPartWriter.WriteThreadedCommentList(a, c, b.Comments.Authors.Count);
      a.WriteEndElement();
    }

    private static void WriteThreadedAuthors(XmlWriter a, INoteCollection b)
    {
      foreach (DrawingObject comment in b.Threads.Threads)
      {
        a.WriteStartElement("author");
        // There is one author entry per top-level thread, with the thread Id embedded in braces.
        // Replies get no entry.
        a.WriteString("tc={" + comment.Id + "}");
        a.WriteEndElement();
      }
    }

    private static void WriteThreadedCommentList(XmlWriter a, INoteCollection b, int c)
    {
      foreach (DrawingObject comment in b.Threads.Threads)
      {
        a.WriteStartElement("comment");
        string str = CellAddressing.ToColumnName(comment.Location.Column) + (comment.Location.Row + 1).ToString();
        a.WriteAttributeString("ref", str);
        a.WriteAttributeString("authorId", c.ToString(InvariantFormats.e));
        ++c;
        // Every placeholder carries shapeId "0".
        a.WriteAttributeString("shapeId", "0");
        // xr:uid repeats the thread Id in braces, which ties the placeholder to its threaded
        // comment.
        a.WriteAttributeString("xr", "uid", (string) null, "{" + comment.Id + "}");
        a.WriteStartElement("text");
        a.WriteStartElement("t");
        CommentsPartWriter.WriteThreadedCommentText(a, comment);
        a.WriteEndElement();
        a.WriteEndElement();
        a.WriteEndElement();
      }
    }

    private static void WriteThreadedCommentText(XmlWriter a, DrawingObject b)
    {
      // The fallback text is a fixed notice followed by the comment text. Each reply is appended
      // on its own indented line, with CRLF line breaks.
      string str1 = "[Threaded comment]\r\n\r\nYour version of Excel allows you to read this threaded comment; however, any edits to it will get removed if the file is opened in a newer version of Excel. Learn more: https://go.microsoft.com/fwlink/?linkid=870924 \r\n\r\nComment:\r\n    " + b.Text;
      // Replies are taken from the thread's Format collection, one level deep only.
      foreach (DrawingObject reply in b.Format.Threads)
      {
        str1 = str1 + "\r\nReply:\r\n    " + reply.Text;
      }
      a.WriteString(str1);
    }
  }
}
