/*
 * Parses a sheet's legacy comments part and stores the result on the sheet's comment manager.
 * ReadComments opens the entry and hands the root element to ReadCommentsRoot. ReadCommentsRoot
 * gathers the author list and the comment list in any order, and only afterwards joins them in
 * ApplyCommentAuthors. Each reader below starts on its own element and walks children until the
 * depth falls back to where it started. Text runs that arrive without a font then get a default
 * font.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
	internal class CommentsPartReader
	{
		public static void ReadComments(IPackageEntry entry, Worksheet3 sheet, IPackageArchive archive)
		{
			SheetCommentManager commentManager = sheet.Pictures as SheetCommentManager;
			using (XmlReader xmlReader = XmlReader.Create(entry.OpenStream()))
			{
				xmlReader.MoveToContent();
				commentManager.Comments = CommentsPartReader.ReadCommentsRoot(xmlReader);
				// The default is the first entry of the layout's CellStyles, or null when that
				// array is empty; in that case font-less runs stay null.
				FontStyle2 defaultFont = null;
				if (sheet.Workbook2.RenderContext.Layout.CellStyles.Length != 0)
				{
					defaultFont = sheet.Workbook2.RenderContext.Layout.CellStyles[0];
				}
				foreach (object obj in commentManager.Comments)
				{
					foreach (DefaultRichTextFormat run in ((Comment2)obj).TextRuns)
					{
						if (run.Font == null)
						{
							run.Font = defaultFont;
						}
					}
				}
			}
		}

		private static CommentCollection2 ReadCommentsRoot(XmlReader reader)
		{
			CommentCollection2 collection = new CommentCollection2();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return collection;
			}
			if (reader.IsEmptyElement)
			{
				return collection;
			}
			List<string> list = new List<string>();
			List<Comment2> list2 = new List<Comment2>();
			// Children sit deeper than the start element, so a node at or above this depth means
			// its end tag has been reached.
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.Depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					if (localName == "authors")
					{
						list = CommentsPartReader.ReadAuthors(reader);
					}
					else if (localName == "commentList")
					{
						list2 = CommentsPartReader.ReadCommentList(reader);
					}
				}
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			reader.MoveToElement();
			// Authors are applied after the loop, so a commentList that comes before authors still
			// gets its names resolved.
			CommentsPartReader.ApplyCommentAuthors(collection, list, list2);
			return collection;
		}

		private static List<string> ReadAuthors(XmlReader reader)
		{
			List<string> list = new List<string>();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return list;
			}
			if (reader.IsEmptyElement)
			{
				return list;
			}
			int depth = reader.Depth;
			bool flag = false;
			// ReadElementContentAsString already moves past the author's end tag onto the next
			// node, so flag skips one Read. Without it, an author that follows another with no
			// whitespace between them would be skipped.
			while (flag || reader.Read())
			{
				flag = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "author")
				{
					list.Add(reader.ReadElementContentAsString());
					flag = true;
				}
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			reader.MoveToElement();
			return list;
		}

		private static List<Comment2> ReadCommentList(XmlReader reader)
		{
			List<Comment2> list = new List<Comment2>();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return list;
			}
			if (reader.IsEmptyElement)
			{
				return list;
			}
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.Depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "comment")
				{
					Comment2 item = CommentsPartReader.ReadComment(reader);
					list.Add(item);
				}
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			reader.MoveToElement();
			return list;
		}

		private static Comment2 ReadComment(XmlReader reader)
		{
			Comment2 comment = new Comment2();
			if (!reader.IsEmptyElement || reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// ref is parsed by CellRange4.Parse; authorId is an index into the authors
					// list and is rewritten later by ApplyCommentAuthors.
					string localName = reader.LocalName;
					if (localName != null)
					{
						if (!(localName == "ref"))
						{
							if (!(localName == "authorId"))
							{
								if (!(localName == "shapeId"))
								{
									if (localName == "uid")
									{
										comment.Name = reader.ReadContentAsString();
									}
								}
								else
								{
									comment.ShapeId = new int?(reader.ReadContentAsInt());
								}
							}
							else
							{
								comment.AuthorIndex = reader.ReadContentAsInt();
							}
						}
						else
						{
							comment.Range = CellRange4.Parse(reader.ReadContentAsString());
						}
					}
				}
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
				{
					int depth = reader.Depth;
					while (reader.Read())
					{
						if (reader.Depth <= depth)
						{
							break;
						}
						if (reader.NodeType == XmlNodeType.Element)
						{
							string localName2 = reader.LocalName;
							if (localName2 != null)
							{
								if (!(localName2 == "r"))
								{
									// A bare t element becomes one run with a null Font, which
									// ReadComments later fills in; formatted r runs go through
									// SharedStringsReader.ReadTextRun.
									if (localName2 == "t")
									{
										comment.TextRuns.Add(new DefaultRichTextFormat
										{
											Font = null,
											Text = reader.ReadElementContentAsString()
										});
									}
								}
								else
								{
									comment.TextRuns.Add(SharedStringsReader.ReadTextRun(reader));
								}
							}
						}
						if (reader.Depth <= depth)
						{
							break;
						}
					}
					reader.MoveToElement();
				}
			}
			return comment;
		}

		/// <summary>
		/// Keeps only comments whose author index is in range and whose author is not a
		/// threaded-comment marker. It builds a duplicate-free author list in first-use order and
		/// rewrites each kept index into it. Example: authors [A, tc={…}, A, B] with comment
		/// indexes 2, 1, 3, 7 gives Authors [A, B] and two comments with indexes 0 and 1; indexes 1
		/// and 7 are dropped.
		/// </summary>
		public static void ApplyCommentAuthors(CommentCollection2 collection, List<string> authors, List<Comment2> comments)
		{
			List<string> list = new List<string>();
			foreach (Comment2 comment in comments)
			{
				if (comment.AuthorIndex >= 0 && comment.AuthorIndex < authors.Count && !CommentsPartReader.IsThreadedCommentId(authors[comment.AuthorIndex]))
				{
					string item = authors[comment.AuthorIndex];
					if (!list.Contains(item))
					{
						list.Add(item);
					}
					comment.AuthorIndex = list.IndexOf(item);
					collection.Comments.Add(comment);
				}
			}
			collection.Authors = list;
		}

		public static bool IsThreadedCommentId(string author)
		{
			// Matches tc={, a hexadecimal group in 8-4-4-4-12 form and }, anywhere in the name,
			// because the pattern is not anchored.
			return Regex.IsMatch(author, "((tc=\\{)[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}?)(})");
		}
	}
}
