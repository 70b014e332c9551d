/*
 * Reads and writes a page item that places a bitmap image at given bounds and carries a link
 * string. The version rules match the other image items: twips before version 3 and floats in
 * inches after; an embedded size and bytes before version 4 and a resource key from version 4;
 * Title and Desc after version 5. In pre-3 files the link is raw characters plus one terminator,
 * and their count comes before the image bytes. Embedded images are always written as JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a bit map image with a link to another report or label on this report.
	/// </summary>
	public class JPEGLink : LinkItem
	{
		internal JPEGLink() : base(CanvasType.JPEGLink)
		{
		}
		internal JPEGLink(ResourceKey resource, float left, float top, float width, float height, string strLink) : base(CanvasType.JPEGLink)
		{
			Resource = resource;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			_strLink = strLink;
			// The link text doubles as the initial title.
			Title = _strLink;
		}

		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new JPEGLink(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height, _strLink);
		}

		/// <exclude />
		public override string ToString()
		{
			// Returns only the fixed type name, without bounds or link.
			return string.Format("JPEGLink");
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static JPEGLink CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			// Page is set before Read because ResourceMgr throws when the item has no page.
			JPEGLink canvasItem = new JPEGLink {Page = pageObj};
		    canvasItem.Read(reader, fileVersion);
			return canvasItem;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
			}
			// Stays 0 unless a pre-3 file supplies it.
			short linkLen = 0;
			if (fileVersion < 4)
			{
				int size = reader.ReadInt32();

				if (fileVersion < 3)
				{
					// The stored count includes one terminating character, and it sits between the
					// image size and the image bytes.
					linkLen = reader.ReadInt16();
				}

				Image image = Image.FromStream(new MemoryStream(reader.ReadBytes(size)));
				Resource = ResourceMgr.Add(image, ResourceStorageType.Managed);
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}

			if (fileVersion < 3)
			{
				// Takes linkLen - 1 characters, then reads and drops the terminator; a stored 4
				// gives a 3-character link.
				char[] linkChars = reader.ReadChars(linkLen - 1);
				_strLink = new String(linkChars);
				reader.ReadChar();
			}
			else
			{
				// From version 3 the link is a length-prefixed string with no terminator.
				_strLink = reader.ReadString();
			}
			if(fileVersion > 5)
			{
				Title = reader.ReadString();
				Desc = reader.ReadString();
			}
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
			}
			else
			{
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
			}

			if (fileVersion < 4)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (SyncImage img = ResourceMgr.Get(Resource))
					{
						Image bitmap = img.Image;
						if (bitmap != null)
						{
							bitmap.Save(stream, ImageFormat.Jpeg);
						}
						int length = (int) stream.Length;

						// The order (image size, then the link count for pre-3 files, then the
						// image bytes) matches Read.
						writer.Write(length);
						if (fileVersion < 3)
						{
							// Counts the terminator that follows the characters, so "abc" gives 4.
							short linkLen = (short) (_strLink.Length + 1);
							writer.Write(linkLen);
						}
						stream.Position = 0;
						// GetBuffer can exceed the data, so only length bytes are written.
						writer.Write(stream.GetBuffer(), 0, length);
					}
				}
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}

			if (fileVersion < 3)
			{
				writer.Write(_strLink.ToCharArray());
				// A zero short is written as the terminator that linkLen counts.
				short padding = 0;
				writer.Write(padding);
			}
			else
			{
				// From version 3 the link is a length-prefixed string, read back with ReadString.
				writer.Write(_strLink);
			}
			if(fileVersion > 5)
			{
				writer.Write(Title);
				writer.Write(Desc);
			}
		}
	}
}
