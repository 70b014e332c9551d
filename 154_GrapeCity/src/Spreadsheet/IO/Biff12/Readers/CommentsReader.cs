/*
 * Reads the comments part of a binary workbook package from a record stream into a CommentStorage.
 * A shared base class opens the part's stream, pins a read buffer, hands a Biff12RecordVisitor to
 * a subclass's LoadCore, and closes the stream afterwards. The comments reader uses its own Load
 * overload instead, which walks the records in one forward pass. The author list is collected
 * first, so each later comment can pick its author by index. Each completed comment is matched
 * against the legacy drawing shapes before the rest are handed to the storage.
 */
using System;
using System.Collections.Generic;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    /// <summary>
    /// Base for binary part readers: a subclass implements LoadCore and gets a visitor on which no
    /// record has been read yet.
    /// </summary>
    internal abstract class PackagePartReaderBase<T> : PackagePartReader<T>
    {
        /// <summary>
        /// The visitor is valid only during this call, because its pointers refer to a buffer that
        /// is pinned just for the call.
        /// </summary>
        private protected abstract T? LoadCore(
            PackagePart packagePart,
            ImportContext context,
            Biff12RecordVisitor record, T defaultInstance);


        [SecuritySafeCritical]
        public sealed override T? Load(PackagePart packagePart,
            ImportContext context, T defaultInstance = default!)
        {
            var stream = packagePart.GetStream();
            // The buffer must be BUFFER_SIZE long, because the visitor refills it in chunks of
            // exactly that size.
            var buffer = new byte[RecordVisitor.BUFFER_SIZE];
            unsafe
            {
                // Pinning keeps the buffer at a fixed address for the raw pointers the visitor
                // holds during the whole LoadCore call.
                fixed (byte* p = buffer)
                {
                    var record = new Biff12RecordVisitor(stream, buffer, p);
                    defaultInstance = this.LoadCore(packagePart, context, record, defaultInstance);
                }
            }
            // Closed once LoadCore has returned; whatever LoadCore produced, possibly null, is the
            // result.
            stream.Close();
            return defaultInstance;
        }
    }

    internal sealed class CommentsReader
        : PackagePartReaderBase<CommentStorage>, OpenXml.Readers.WorksheetReader.ICommentsReader
    {

        /// <summary>
        /// Ignores the records and returns null; comments are read through the Load overload that
        /// also takes the legacy drawing shapes.
        /// </summary>
        private protected override CommentStorage? LoadCore(
            PackagePart packagePart,
            ImportContext context,
            Biff12RecordVisitor record,
            CommentStorage? commentStorage)
        {
            return null;
        }


        /// <summary>
        /// Authors must come before comments, because each comment looks up its author by position
        /// in the list built so far, and an index outside it throws. commentStorage must not be
        /// null, since it receives the comments at the end.
        /// </summary>
        [SecuritySafeCritical]
        public CommentStorage Load(
            PackagePart packagePart,
            ImportContext context,
            Shape[] legacyDrawingShapes,
            CommentStorage? commentStorage)
        {
            // Passed to ImportAuthor for each author record, then indexed by the comment records.
            List<Author> authors = new List<Author>();
            DynamicArray<Comment> comments = new DynamicArray<Comment>(0);
            var stream = packagePart.GetStream();
            var buffer = new byte[RecordVisitor.BUFFER_SIZE];
            unsafe
            {
                fixed (byte* p = buffer)
                {
                    var record = new Biff12RecordVisitor(stream, buffer, p);
                    // Outer loop over top-level records; unknown records fall through to
                    // FINISH_SCAN and are skipped.
                    while (record.MoveNextRecord())
                    {
                        switch (record.Type)
                        {
                            // The end record stops the scan; running out of records reaches the
                            // same exit.
                            case RecordType.BrtEndComments:
                                goto EXIT;
                            case RecordType.BrtBeginCommentAuthors:
                                while (record.MoveNextRecord())
                                {
                                    switch (record.Type)
                                    {
                                        case RecordType.BrtEndCommentAuthors:
                                            goto FINISH_SCAN;
                                        case RecordType.BrtCommentAuthor:
                                            var authorString = record.ReadXLWideString();
                                            OpenXml.Readers.CommentsReader.ImportAuthor(
                                                commentStorage, authors, authorString);
                                            continue;
                                    }
                                }
                                break;
                            case RecordType.BrtBeginCommentList:
                                while (record.MoveNextRecord())
                                {
                                    switch (record.Type)
                                    {
                                        case RecordType.BrtEndCommentList:
                                            goto FINISH_SCAN;
                                        case RecordType.BrtBeginComment:
                                            var comment = new Comment();
                                            // A comment record starts with the author index,
                                            // followed by the cell reference that gives the row
                                            // and column.
                                            comment._author = authors[record.ReadInt32()];
                                            Reference reference = default;
                                            reference.ImportBiff12(record);
                                            comment.Row = reference.Row;
                                            comment.Column = reference.Column;
                                            // Reads the comment's own records up to its end
                                            // record; only text records are used.
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndComment:
                                                        // A true result keeps the comment out of the list
                                                        // handed to the storage; otherwise it is added.
                                                        if (comment.SynchronizeShape4Import(context, legacyDrawingShapes))
                                                            goto NEXT_COMMENT;
                                                        comments.Add(comment);
                                                        goto NEXT_COMMENT;
                                                    case RecordType.BrtCommentText:
                                                        // When no rich text comes back, the plain string is
                                                        // wrapped, so each text record yields a RichText.
                                                        var richText = record.ReadRichStr(context, out var plainStr);
                                                        if (richText == null)
                                                        {
                                                            richText = new RichText(plainStr);
                                                        }
                                                        comment._richText = richText;
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                NEXT_COMMENT:
                                    continue;
                                }
                                break;
                        }
                    // Reached after an author or comment list ends; continue resumes the outer
                    // loop.
                    FINISH_SCAN:
                        continue;
                    }
                }
            }

        EXIT:
            stream.Close();
            // The collected comments reach the storage even when the records ran out before the
            // end record.
            commentStorage!.LoadLegacyCommentsAfterImport(comments);
            return commentStorage;
        }
    }
}
