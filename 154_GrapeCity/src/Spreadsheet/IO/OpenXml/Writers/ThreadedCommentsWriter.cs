/*
 * Writes every threaded comment of a worksheet's comment storage into a threaded-comments part.
 * Each top-level comment is followed by its replies in stored order; a reply carries its parent's
 * id and the same cell reference.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  internal sealed class ThreadedCommentsWriter : PackagePartWriter<CommentStorage>
  {
    public override void Save(CommentStorage commentStorage, PackagePart packagePart, ExportContext context)
    {
      using (XmlWriter writer = GetWriter(packagePart))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("ThreadedComments", "http://schemas.microsoft.com/office/spreadsheetml/2018/threadedcomments");
        writer.WriteAttributeString("xmlns", "x", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        var worksheet = context._worksheet;
        // Cell references shift past exported headers only when the export option is set and that
        // header is visible.
        int colOffset = (context.Options & ExportOptions.ColumnHeader) != 0 && worksheet.ColumnHeader.Visible ? worksheet.ColumnHeader.RowCount : 0;
        int rowOffset = (context.Options & ExportOptions.RowHeader) != 0 && worksheet.RowHeader.Visible ? worksheet.RowHeader.ColumnCount : 0;
        foreach (var item in commentStorage.EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
        {
          // Storage items that are not threaded comments are skipped here.
          if (item.Value is ThreadedComment threadedComment)
          {
            var cellRef = item.Key;
            cellRef.Offset(colOffset, rowOffset);
            WriteThreadedComment(writer, ref cellRef, threadedComment, null);
            var replies = threadedComment._replies;
            if (replies != null)
            {
              for (int j = 0, cnt = replies.Count; j < cnt; j++)
              {
                // A reply gets parentId and never done; resolved state is only written for
                // top-level comments.
                WriteThreadedComment(writer, ref cellRef, replies[j], threadedComment);
              }
            }
          }
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();

      }
    }

    private void WriteThreadedComment(XmlWriter writer, ref CellReference cellRef, ThreadedComment threadedComment, ThreadedComment parentComment)
    {
      writer.WriteStartElement("threadedComment");
      writer.WriteAttributeString("ref", FormulaEngine.UnparseA1Reference(cellRef.Row, cellRef.Column));
      if (threadedComment._dateTime.HasValue)
      {
        // Timestamps are converted to UTC before formatting.
        writer.WriteAttributeString("dT", OpenXmlHelper.ToString(threadedComment._dateTime.Value.ToUniversalTime()));
      }
      writer.WriteAttributeString("personId", OpenXmlHelper.ToString(threadedComment._author._id, true));
      writer.WriteAttributeString("id", OpenXmlHelper.ToString(threadedComment._id, true));
      if (parentComment != null)
      {
        writer.WriteAttributeString("parentId", OpenXmlHelper.ToString(parentComment._id, true));
      }
      else
      {
        if (threadedComment._resolved)
        {
          writer.WriteAttributeString("done", "1");
        }
      }
      writer.WriteStartElement("text");
      // xml:space="preserve" keeps leading, trailing and repeated whitespace in the comment text
      // when it is read back.
      writer.WriteAttributeString("xml", "space", null, "preserve");
      writer.WriteString(threadedComment.GetText());
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

  }
}
