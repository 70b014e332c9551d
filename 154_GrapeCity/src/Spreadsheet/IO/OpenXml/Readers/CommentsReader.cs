using System.Collections.Generic;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    /// <summary>
    /// The comments part of a worksheet (classic notes), as the binary CommentsReader reads its
    /// records: the authors, then each comment (Comment.Import) linked to its note shape of the
    /// legacy drawing; notes of threaded comments are left to the threaded comments.
    /// </summary>
    internal sealed class CommentsReader : PackagePartReader<CommentStorage>, WorksheetReader.ICommentsReader
    {
        public override CommentStorage Load(PackagePart packagePart, ImportContext context, CommentStorage commentStorage = null)
        {
            return Load(packagePart, context, null, commentStorage);
        }

        public CommentStorage Load(PackagePart packagePart, ImportContext context, Shape[] legacyDrawingShapes, CommentStorage commentStorage)
        {
            var authors = new List<Author>();
            var comments = new DynamicArray<Comment>(0);
            using (XmlReader reader = GetReader(packagePart))
            {
                int depth = reader.Depth;
                // Taken before the loop: once a child is read, IsEmptyElement tells of that child.
                bool emptyRoot = reader.IsEmptyElement;
                while (!emptyRoot && reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
                        continue;
                    switch (reader.LocalName)
                    {
                        case "authors":
                            ReadList(reader, "author", () => ImportAuthor(commentStorage, authors, reader.IsEmptyElement ? string.Empty : OpenXmlHelper.UnescapeXml(reader.ReadString())));
                            break;
                        case "commentList":
                            ReadList(reader, "comment", () =>
                            {
                                var comment = new Comment();
                                comment.Import(reader, context, legacyDrawingShapes, authors, comments.Length);
                                if (comment._author == null || !comment._author.IsThreadedCommentAuthor())
                                    comments.Add(comment);
                            });
                            break;
                        default:
                            reader.IgnoreReadingElement();
                            break;
                    }
                }
            }
            commentStorage.LoadLegacyCommentsAfterImport(comments);
            return commentStorage;
        }

        // Each child of the given name goes to read (which leaves the reader inside the child or on
        // its end tag); the reader ends on the list's end tag.
        private static void ReadList(XmlReader reader, string name, System.Action read)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
                    continue;
                if (reader.LocalName == name)
                    read();
                else
                    reader.IgnoreReadingElement();
            }
        }

        /// <summary>
        /// The author of a classic note by its name: the workbook's author of that name, made and
        /// added when there is none, in the order of the part's list (the comments' authorId).
        /// </summary>
        internal static void ImportAuthor(CommentStorage commentStorage, List<Author> authors, string name)
        {
            var workbookAuthors = commentStorage.Authors;
            if (!workbookAuthors._legacyAuthorsLookup.TryGetValue(name ?? string.Empty, out var author))
            {
                author = new Author(name ?? string.Empty);
                workbookAuthors.Add(author);
            }
            authors.Add(author);
        }
    }
}
