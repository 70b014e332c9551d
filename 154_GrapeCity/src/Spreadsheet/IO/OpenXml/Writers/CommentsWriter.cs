/*
 * Writes a worksheet's comments part: an authors list, then a commentList whose authorId
 * attributes are positions in that list. Stored comments are gathered with their author labels
 * before anything is written. After them, comments from the context's separate collection are
 * written only for cells the storage leaves empty, all under one shared fallback author. Cell
 * references are shifted past the headers that are exported.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    sealed class CommentsWriter : PackagePartWriter<CommentStorage>
    {
        public override void Save(CommentStorage commentStorage, PackagePart packagePart, ExportContext context)
        {
            using (XmlWriter writer = GetWriter(packagePart))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("comments", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
                // Marking xr as ignorable lets readers that don't know the revision namespace skip
                // the xr:uid attribute written on threaded comments.
                writer.WriteAttributeString("mc", "Ignorable", null, "xr");
                writer.WriteAttributeString("xmlns", "xr", null, "http://schemas.microsoft.com/office/spreadsheetml/2014/revision");
                var invariantCulture = SpreadsheetHelper.InvariantCultureInfo;
                // Dictionariesは全体の要素数が不明なのでキャパシティを指定したDictinaryは使わない
                var indexByAuthor = new Dictionary<string, string>(StringComparer.Ordinal);
                List<string> outAuthors = new List<string>();
                // Each entry holds the cell, the authorId label, the threaded comment's id text
                // (null for plain comments) and the comment itself.
                var commentRefList = new List<(CellReference, string, string, CommentBase)>(commentStorage.Count);
                
                var worksheet = context._worksheet;
                //ヘッダの行の数
                var columnHeaderRow = (context.Options & ExportOptions.ColumnHeader) ==0 || !worksheet.ColumnHeader.Visible? 0:worksheet.ColumnHeader.RowCount;
                //ヘッダの列の数
                var rowHeaderCol = (context.Options & ExportOptions.RowHeader) == 0 || !worksheet.RowHeader.Visible ? 0 : worksheet.RowHeader.ColumnCount;


                // The range spans the whole sheet, so every stored comment is collected, and the
                // author list is completed before any authorId is written.
                foreach (var kvp in commentStorage.EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
                {
                    CommentBase commentOrder = kvp.Value;
                    string authorLabel;
                    string textId;

                    if (commentOrder is ThreadedComment tcomment)
                    {
                        // Threaded comments are never merged: each appends its own "tc=" + id
                        // entry, and its authorId is the list length before that append, so two
                        // threads in a row get consecutive ids.
                        int threadId = outAuthors.Count;
                        textId = OpenXmlHelper.ToString(tcomment._id, true);
                        
                        outAuthors.Add("tc=" + textId);
                        authorLabel = threadId.ToString(invariantCulture);
                    }
                    else
                    {
                        textId = null;
                        var author = ((Comment)commentOrder)._author._displayName;
                        // Plain comments share one entry per display name, compared ordinally, so
                        // names differing only in case get separate entries; a new name takes the
                        // next index.
                        if (!indexByAuthor.TryGetValue(author, out authorLabel))
                        {
                            authorLabel = outAuthors.Count.ToString(invariantCulture);
                            indexByAuthor.Add(author, authorLabel);
                            outAuthors.Add(author);
                        }
                    }

                    commentRefList.Add((kvp.Key, authorLabel, textId, commentOrder));
                }

                // These comments are written after the stored ones, and when there are any, they
                // need a fallback author entry.
                var count = context.Comments._size;
                bool hasVisibleComments = count > 0;
                int author_index = 0;
                writer.WriteStartElement("authors");
                for (int i = 0, n = outAuthors.Count; i < n; i++)
                {
                    writer.WriteStartElement("author");
                    writer.WriteString(outAuthors[i]);
                    writer.WriteEndElement();
                }
                if (hasVisibleComments)
                {
                    // An existing entry with the fallback name is reused; otherwise the name is
                    // appended after the collected authors and takes index outAuthors.Count, e.g.
                    // 3 when three authors were collected.
                    author_index = outAuthors.IndexOf("GRAPECITY");
                    if (author_index < 0)
                    {
                        author_index = outAuthors.Count;
                        writer.WriteStartElement("author");
                        writer.WriteString("GRAPECITY");
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();

                // The buffer is allocated lazily at 128 chars and passed by reference, so each
                // rich-text write can reuse or replace the same buffer.
                char[] buffer = null;

                writer.WriteStartElement("commentList");
                for (int i = 0, n = commentRefList.Count; i < n; i++)
                {
                    var arg = commentRefList[i];
                    var cell = arg.Item1;
                    writer.WriteStartElement("comment");
                    // Coordinates are shifted past the exported headers: with one column-header
                    // row, a comment at row 0 is written as row 1.
                    writer.WriteAttributeString("ref", FormulaEngine.UnparseA1Reference(cell.Row + columnHeaderRow, cell.Column + rowHeaderCol));
                    writer.WriteAttributeString("authorId", arg.Item2);

                    // Every comment, including those written in the second loop, gets shapeId 0.
                    writer.WriteAttributeString("shapeId", "0");

                    if (arg.Item4 is ThreadedComment tcomment)
                    {
                        writer.WriteAttributeString("xr", "uid", null, arg.Item3);
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString("xml", "space", null, "preserve");
                        // Threaded text goes out as a single plain run whose whitespace is kept by
                        // xml:space="preserve".
                        writer.WriteElementString("t", null, tcomment.GetText());
                        writer.WriteEndElement();
                    }
                    else
                    {
                        if (buffer == null)
                            buffer = new char[128];

                        var comment = (Comment)arg.Item4;
                        writer.WriteStartElement("text");
                        // A plain comment without rich text still gets an empty text element.
                        comment._richText?.WriteRichText(writer,context,ref buffer);
                        writer.WriteEndElement();

                    }
                    writer.WriteEndElement();

                }

                if (hasVisibleComments)
                {
                    if (buffer == null)
                        buffer = new char[128];

                    string author_index_string = author_index.ToString(SpreadsheetHelper.InvariantCultureInfo);

                    Comment[] array = context.Comments._innerArray;
                    for (int i = 0; i < count; i++)
                    {
                        Comment comment = array[i];
                        // A stored comment at the same cell takes precedence: it was already
                        // written above, so this entry is skipped and its _cellNote is cleared.
                        var item = commentStorage[comment.Row, comment.Column];
                        if (item == null)
                        {
                            writer.WriteStartElement("comment");
                            writer.WriteAttributeString("ref", FormulaEngine.UnparseA1Reference(comment.Row + columnHeaderRow, comment.Column + rowHeaderCol));
                            writer.WriteAttributeString("authorId", author_index_string);

                            writer.WriteAttributeString("shapeId", "0");
                            writer.WriteStartElement("text");
                            comment._richText?.WriteRichText(writer,context, ref buffer);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        else
                        {
                            comment._cellNote = null;
                        }
                    }
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
