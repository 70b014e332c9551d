using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Implements the link item with a PNG picture inside a rectangular region.
	/// </summary>
	public class PngLink : LinkItem
	{
		/// <summary>
		/// Used only by CreateRead; every field is filled by Read afterwards.
		/// </summary>
		internal PngLink() : base(CanvasType.PINGLink) { }

		internal PngLink(ResourceStorage.ResourceKey resource, RectangleF rc, string strLink) :
			this(resource, rc.X, rc.Y, rc.Width, rc.Height, strLink) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PngLink"/> class.
		/// </summary>
		/// <param name="resource">The picture resource.</param>
		/// <param name="left">The distance from the left edge of the image to the left edge of the drawing area, in inches.</param>
		/// <param name="top">The distance from the top edge of the image to the top edge of the drawing area, in inches.</param>
		/// <param name="width">The width of the drawing area, in inches.</param>
		/// <param name="height">The height of the drawing area, in inches.</param>
		/// <param name="strLink">The URI or bookmark for the link.</param>
		internal PngLink(ResourceStorage.ResourceKey resource, float left, float top, float width, float height, string strLink) : base(CanvasType.PINGLink)
		{
			Resource = resource;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			_strLink = strLink;
			Title = strLink;
		}

		internal override ResourcedCanvasItem Clone(ResourceStorage.ResourceManager resourceMgr)
		{
			// The picture is copied into the target manager so the clone does not share a resource
			// key with the source page.
			return new PngLink(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height, _strLink);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return "PngLink";
		}

		/// <summary>
		/// Creates a PngLink from an existing stream.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="fileVersion">The file version.</param>
		/// <param name="pageObj">The page that owns the link.</param>
		/// <returns>The PngLink created.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PngLink CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			var ret = new PngLink() { Page = pageObj };
			ret.Read(reader, fileVersion);
			return ret;
		}

		/// <summary>
		/// Reads a drawing object from a file at the current position.
		/// </summary>
		/// <param name="reader">The object from which to read the drawing object.</param>
		/// <param name="fileVersion">Version number of the file containing the report data.</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Files before version 3 store geometry as 32-bit twips; later versions store inches
			// as floats.
			if (fileVersion < 3)
			{
				_left = Globals.TwipsToInchesX((int)reader.ReadInt32());
				_top = Globals.TwipsToInchesY((int)reader.ReadInt32());
				_width = Globals.TwipsToInchesX((int)reader.ReadInt32());
				_height = Globals.TwipsToInchesY((int)reader.ReadInt32());
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
			}

			short onCursorLen = 0;
			// Before version 4 the picture bytes are embedded inline; from version 4 only a key
			// into the resource store is written.
			if (fileVersion < 4)
			{
				Int32 nDataLen = (Int32)reader.ReadInt32();
				if (fileVersion < 3)
				{
					// Only version 1 and 2 files carry the link length here, between the data
					// length and the picture bytes, and it counts the terminating character.
					onCursorLen = reader.ReadInt16();
				}
				// All nDataLen bytes are consumed even if decoding fails, so the stream stays
				// aligned for the link that follows.
				Stream imageData = new MemoryStream(reader.ReadBytes(nDataLen));
				try
				{
					// A picture that cannot be decoded is skipped and Resource keeps its previous
					// value; reading continues.
					Resource = ResourceMgr.Add(Image.FromStream(imageData), ResourceStorage.ResourceStorageType.Managed);
					imageData = null;
				}
				catch (Exception)
				{
				}
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}

			if (fileVersion < 3)
			{
				// The stored length includes a terminator, so one character less is text and the
				// terminator is read and dropped next.
				char[] onCursor = reader.ReadChars(onCursorLen - 1);
				_strLink = new string(onCursor);
				reader.ReadChar();
			}
			else
			{
				_strLink = reader.ReadString();
			}

			// Title and description exist only from version 6 on.
			if (fileVersion > 5)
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
				using (var imageData = new MemoryStream())
				using (var image = ResourceMgr.Get(Resource))
				{
					// A missing image writes a zero length and no bytes, which Read handles as an
					// empty picture.
					image.Image?.Save(imageData, System.Drawing.Imaging.ImageFormat.Png);
					int nDataLen = (int)imageData.Length;
					writer.Write(nDataLen);
					if (fileVersion < 3)
					{
						// The order here must match Read: data length, then this link length, then
						// the picture bytes.
						short szText = (short)(_strLink.Length + 1);
						writer.Write(szText);
					}
					imageData.Position = 0L;
					// GetBuffer can be longer than the data, so only nDataLen bytes are written.
					writer.Write(imageData.GetBuffer(), 0, nDataLen);
				}
			}
			else
				ResourceMgr.WriteResourceKey(writer, Resource);

			if (fileVersion < 3)
			{
				writer.Write(_strLink.ToCharArray());
				// Writes the terminator counted in the length above as a two-byte zero.
				writer.Write((short)0);
			}
			else
			{
				writer.Write(_strLink);
			}

			if (fileVersion > 5)
			{
				writer.Write(Title);
				writer.Write(Desc);
			}
		}
	}
}
