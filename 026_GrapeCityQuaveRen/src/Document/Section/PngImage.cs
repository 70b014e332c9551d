using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents an image in PNG format.
	/// </summary>
	/// <remarks>
	/// <para>A PNG file (Portable Network Graphics (PNG) format)
	/// stores images in a bit-mapped image.  These are well
	/// compressed files.  Bit mapped images consist of rows
	/// of colored pixels and, usually, take up a lot of room on
	/// the disk.  Anything placed in the <see cref="PictureBox"/> control takes the
	/// complete image, which means the picture will be larger
	/// than the graphic (and possibly the window), depending on
	/// the image size.</para>
	/// </remarks>
	public class PngImage : ResourcedCanvasItem
	{
		private PngImage() : base(CanvasType.PING)
		{
		}
		internal PngImage(ResourceKey resource, float left, float top, float width, float height) : base(CanvasType.PING)
		{
			Resource = resource;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}
		internal PngImage(ResourceKey resource, RectangleF rc) : this(resource, rc.X, rc.Y, rc.Width, rc.Height)
		{
		}

		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new PngImage(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height);
		}

		/// <exclude />
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"PngImage Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
				_left, _top, _width, _height);
		}

		/// <exclude />
		public static PngImage CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			PngImage canvasItem = new PngImage {Page = pageObj};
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
				int size = reader.ReadInt32();
				Image img = Image.FromStream(new MemoryStream(reader.ReadBytes(size)));
				Resource = ResourceMgr.Add(img, ResourceStorageType.Managed);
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
							bitmap.Save(stream, ImageFormat.Png);
						}
						int length = (int) stream.Length;

						writer.Write(length);
						stream.Position = 0;
						writer.Write(stream.GetBuffer(), 0, length);
					}
				}
			}
			else
			{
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
