/*
 * Reads a threaded-comments part into a CommentStorage, creating one if none is given. Top-level
 * comments are placed at their cell and indexed by id, so later replies can attach to them.
 * Reading stops at the first end tag met.
 */
using GrapeCity.IO.Packaging;
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	class ThreadedCommentsReader : PackagePartReader<CommentStorage>
	{
		public override CommentStorage Load(GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, CommentStorage commentStorage = null)
		{
			if (commentStorage == null)
				commentStorage = new CommentStorage(null);
			var threadedComments = new Dictionary<Guid, ThreadedComment>();
			using (var reader = GetReader(packagePart, false)) {
				while (reader.Read()) {
					switch (reader.NodeType) {
						case XmlNodeType.Element:
							if (reader.LocalName == "threadedComment") {
								ThreadedComment threadedComment = new ThreadedComment();
								Guid parentID = threadedComment.Import(reader, context, out int rowIndex, out int columnIndex);
								// An empty parent id marks a top-level comment, which is stored at
								// its cell and indexed by its own id.
								if (parentID.Equals(Guid.Empty)) {
									threadedComments.Add(threadedComment._id, threadedComment);
									commentStorage[rowIndex, columnIndex] = threadedComment;
								} else {
									// A reply attaches only when its parent appeared earlier in
									// the part. Otherwise the reply is dropped.
									if (threadedComments.TryGetValue(parentID, out ThreadedComment parentComment))
										threadedComment.Reply(parentComment, true);
								}
							} else {
								OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;
						case XmlNodeType.EndElement:
							// Child elements are consumed whole by Import or IgnoreReadingElement,
							// so the first end tag met here closes the root.
							return commentStorage;
					}
				}
			}
			return commentStorage;
		}
	}
}
