/*
 * Reads and writes a page item that places an enhanced metafile at given bounds and carries a link
 * string, in a binary layout that depends on the file version. Before version 3 the coordinates
 * are integer twips and the link is raw characters whose count is stored in bytes; from version 3
 * the coordinates are floats in inches and the link is a length-prefixed string. Before version 4
 * the metafile bytes are embedded after a size field; from version 4 only a resource key is
 * stored. After version 5, Title and Desc follow. Write must emit the fields in exactly the order
 * Read consumes them.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using DataDynamics.QuaveRen;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class EnhMetaLink : LinkItem
	{
		/// <summary>
		/// Converts between the byte count stored for the old link field and a character count.
		/// </summary>
		private const int bytesPerCharacter = 2;

		/// <summary>
		/// Character count of the link taken from a pre-3 file; only Read sets it.
		/// </summary>
		private uint linkLen;

		private EnhMetaLink() : base(CanvasType.EnhMetaLink)
		{
		}
		internal EnhMetaLink(ResourceKey resource, float left, float top, float width, float height, string link) : base(CanvasType.EnhMetaLink)
		{
			Resource = resource;
			_strLink = link;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			// The link text doubles as the initial title.
			Title = _strLink;
		}

		/// <summary>
		/// The key goes through this page's manager's CloneResource with the target manager, and
		/// the new item carries the returned key along with the same bounds and link.
		/// </summary>
		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new EnhMetaLink(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height, _strLink);
		}
		public override string ToString()
		{
			// Adds Size to the bounds and link text that LinkItem.ToString already reports.
			return string.Format("{0} Size: {1}", base.ToString(), Size);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static EnhMetaLink CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			// Page is set before Read because Read reaches ResourceMgr, which throws
			// InvalidOperationException when no page is attached.
			EnhMetaLink canvasItem = new EnhMetaLink {Page = pageObj};
		    canvasItem.Read(reader, fileVersion);
			return canvasItem;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				reader.ReadUInt16(); // reserved;
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				Size = (int)reader.ReadUInt32();
				// The file stores the link length in bytes, so a 3-character link stores 6, which
				// becomes 3 here.
				linkLen = (uint)(reader.ReadUInt32()/bytesPerCharacter);
			}
			else
			{
				//4-7: EMF Location Left
				_left = reader.ReadSingle();
				//8-11: EMF Location Top
				_top = reader.ReadSingle();
				//12-16: EMF Location Width
				_width = reader.ReadSingle();
				//17-21: EMF Location Height
				_height = reader.ReadSingle();

				if(fileVersion < 4)
				{
					Size = (int)reader.ReadUInt32();
				}
			}

			// The embedded metafile is added to the page's resource manager, and the item keeps
			// only the key it returns.
			if (fileVersion < 4)
			{
				// 18-X: EMF Format
				Image metafile = CreateMetafile(new MemoryStream(reader.ReadBytes(Size)));
				Resource = ResourceMgr.Add(metafile, ResourceStorageType.Managed);
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}

			if (fileVersion < 3)
			{
				// The link comes after the image bytes, matching Write, which puts the link last.
				char[] linkChars = reader.ReadChars((int)linkLen);
				_strLink = new string(linkChars);
			}
			else
			{
				_strLink = reader.ReadString();
			}
			if(fileVersion > 5)
			{
				Title = reader.ReadString();
				Desc = reader.ReadString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining),Obfuscation(Feature = "renaming", Exclude = true)]
		private static Image CreateMetafile(MemoryStream theMetaStream)
		{
			return new Metafile(theMetaStream);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// Reserved field for pre-3 files, written as zero; Read skips it with ReadUInt16.
			short res=0;
			// The base class writes its part before this item's own fields; this Read does not
			// consume that part.
			base.Write(writer, fileVersion);

			//4-7: EMF Location Left
			//8-11: EMF Location Top
			//12-16: EMF Location Width
			//17-21: EMF Location Height

			if (fileVersion < 3)
			{
				writer.Write(res);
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
				using (SyncImage img = ResourceMgr.Get(Resource))
				{
					Image metafile = img.Image;
					if (metafile != null)
					{
						MemoryStream stream = ImageToStream(metafile);
						if (stream != null)
						{
							// The order here (image size, then the link byte count for pre-3
							// files, then the image bytes) is the order Read expects.
							writer.Write((int) stream.Length);

							if (fileVersion < 3)
							{
								writer.Write((int) (_strLink.Length*bytesPerCharacter));
							}

							// GetBuffer can be longer than the data, so only stream.Length bytes
							// are written.
							writer.Write(stream.GetBuffer(), 0, (int) stream.Length);

							stream.Close();
						}
					}
					else
					{
						// With no image, a zero size is written and no image bytes follow.
						writer.Write(0);

						if (fileVersion < 3)
						{
							writer.Write((int) (_strLink.Length*bytesPerCharacter));
						}
					}
				}
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}
			if (fileVersion < 3)
			{
				// No length prefix is written here; the byte count written earlier tells Read how
				// many characters to take.
				writer.Write(_strLink.ToCharArray());
			}
			else
			{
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
