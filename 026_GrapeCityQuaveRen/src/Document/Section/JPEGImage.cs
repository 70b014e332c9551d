/*
 * Reads and writes a page item that places a bitmap image at given bounds. Before version 3 the
 * bounds are integer twips, and from version 3 they are floats in inches. Before version 4 the
 * image is embedded as a size followed by encoded bytes; from version 4 only a resource key is
 * stored, and the image lives in the page's resource manager. After version 5, Title and Desc
 * follow. When the image is embedded, Write re-encodes it as JPEG whatever format it came in.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a compressed bit map file that can represent an image.
	/// </summary>
	public class JPEGImage : ResourcedCanvasItem
	{
		internal JPEGImage() : base(CanvasType.JPEG)
		{
		}
		internal JPEGImage(ResourceKey resource, float left, float top, float width, float height) : base(CanvasType.JPEG)
		{
			Resource = resource;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// The new item gets the key that CloneResource returns for the target manager, plus the
		/// same bounds.
		/// </summary>
		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new JPEGImage(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height);
		}

		/// <exclude />
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"JPEGImage Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
				_left, _top, _width, _height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static JPEGImage CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			// Page is set first because Read calls ResourceMgr, which throws when the item has no
			// page.
			JPEGImage canvasItem = new JPEGImage {Page = pageObj};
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

			if (fileVersion < 4)
			{
				// The size prefix tells how many bytes of encoded image follow.
				int size = reader.ReadInt32();

				Stream stream = new MemoryStream(reader.ReadBytes(size));
				try
				{
					// The decoded image goes to the page's resource manager, and the item keeps
					// only the key.
					Image img = Image.FromStream(stream);
					Resource = ResourceMgr.Add(img, ResourceStorageType.Managed);
				}
				finally
				{
					stream = null;
				}
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}
			if(fileVersion > 5)
			{
				Title = reader.ReadString();
				Desc = reader.ReadString();
			}
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The base part is written before the bounds; this Read begins directly with the
			// bounds.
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
							// A missing image leaves the stream empty, so a length of 0 is written
							// and no image bytes follow.
							bitmap.Save(stream, ImageFormat.Jpeg);
						}
						int length = (int) stream.Length;

						writer.Write(length);
						stream.Position = 0;
						// GetBuffer can be longer than the data written, so only length bytes are
						// copied.
						writer.Write(stream.GetBuffer(), 0, length);
					}
				}
			}
			else
			{
				// From version 4 only the key is written, and Read restores it through
				// ReadResourceKey.
				ResourceMgr.WriteResourceKey(writer, Resource);
			}

			if(fileVersion > 5)
			{
				writer.Write(Title);
				writer.Write(Desc);
			}
		}
	}
}
