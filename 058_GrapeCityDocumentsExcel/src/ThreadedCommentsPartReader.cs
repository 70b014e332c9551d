/*
 * Reads a sheet's threaded comments part into the Threads of the SheetThreadedCommentManager held
 * in sheet.Groups. Each threadedComment element becomes a DrawingObject. ref sets Address and dT
 * sets CreatedTime, while personId, id and parentId are stored without their first and last
 * characters. done sets IsEnabled, and the text child sets Text. A comment without a parent is a
 * thread start; a reply is appended to its parent's Format.Threads.
 */
using System;
using System.IO;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
	internal class ThreadedCommentsPartReader
	{
		public static void ReadThreadedComments(IPackageEntry entry, Worksheet3 sheet, IPackageArchive archive)
		{
			SheetThreadedCommentManager threadManager = sheet.Groups as SheetThreadedCommentManager;
			using (XmlReader xmlReader = XmlReader.Create(entry.OpenStream()))
			{
				xmlReader.MoveToContent();
				threadManager.Threads = ThreadedCommentsPartReader.ReadThreadedCommentList(xmlReader);
			}
		}

		private static ThreadedCommentCollection ReadThreadedCommentList(XmlReader reader)
		{
			ThreadedCommentCollection collection = new ThreadedCommentCollection();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return collection;
			}
			if (reader.IsEmptyElement)
			{
				return collection;
			}
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.Depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals("threadedComment"))
				{
					DrawingObject comment = ThreadedCommentsPartReader.ReadThreadedComment(reader);
					// Tag holds the parentId, so null means a top-level comment. A reply is
					// attached through FindById on the collection being built, which holds only
					// comments added earlier in this part.
					if (comment.Tag == null)
					{
						collection.Threads.Add(comment);
					}
					else
					{
						collection.FindById(comment.Tag).Format.Threads.Add(comment);
					}
				}
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			reader.MoveToElement();
			return collection;
		}

		private static DrawingObject ReadThreadedComment(XmlReader reader)
		{
			DrawingObject comment = new DrawingObject();
			if (!reader.IsEmptyElement || reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
					case "ref":
						comment.Address = CellRange4.Parse(reader.ReadContentAsString());
						continue;
					case "dT":
						// Convert.ToDateTime parses with the current culture and throws
						// FormatException on text it cannot read.
						comment.CreatedTime = Convert.ToDateTime(reader.ReadContentAsString());
						continue;
					}
					if (reader.LocalName != "personId")
					{
						if (reader.LocalName != "id")
						{
							if (reader.LocalName != "parentId")
							{
								if (reader.LocalName == "done")
								{
									// IsEnabled is true only for the exact text "1".
									comment.IsEnabled = reader.ReadContentAsString().Equals("1");
								}
							}
							else
							{
								string text = reader.ReadContentAsString();
								comment.Tag = text.Substring(1, text.Length - 2);
							}
						}
						else
						{
							string text2 = reader.ReadContentAsString();
							comment.Id = text2.Substring(1, text2.Length - 2);
						}
					}
					else
					{
						string text3 = reader.ReadContentAsString();
						comment.Name = text3.Substring(1, text3.Length - 2);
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
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "text")
						{
							comment.Text = reader.ReadElementContentAsString();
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
	}
}
