using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Core.Document.Support;
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a <see cref="CanvasItem"/> that draw an image in a *.png format.
	/// </summary>
	public class PngImage : ResourcedCanvasItem
	{
		/// <summary>
		/// Holds the service used for every resource add, get and clone of this PNG.
		/// </summary>
		readonly IImagePersistenceService _imageService;

		/// <summary>
		/// Default constructor of <see cref="PngImage"/>.
		/// </summary>
		private PngImage(IImagePersistenceService imageService)
			: base(CanvasType.PING)
		{
			// The only instance built with no bounds or resource, and Read fills it in.
			_imageService = imageService;
		}

		/// <summary>
		/// Constructor using given values to set property values.
		/// </summary>
		/// <param name="imageService">Image service to save and restore image resource</param>
		/// <param name="key">Resource key</param>
		/// <param name="left">Left effective position of this image</param>
		/// <param name="top">Top effective position of this image</param>
		/// <param name="width">Width effective position of this image</param>
		/// <param name="height">Height effective position of this image</param>
		internal PngImage(IImagePersistenceService imageService, ResourceKey key, float left, float top, float width, float height)
			: base(CanvasType.PING)
		{
			_imageService = imageService;
			Resource = key;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// Unpacks the rectangle into left, top, width and height.
		/// </summary>
		internal PngImage(IImagePersistenceService imageService, ResourceKey key, RectangleF bounds)
			: this(imageService, key, bounds.X, bounds.Y, bounds.Width, bounds.Height)
		{
		}

		/// <summary>
		/// Create a cloned <see cref="PngImage"/> of this object.
		/// </summary>
		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new PngImage(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height);
		}

		/// <summary>
		/// String representation of this PngImage instance.
		/// </summary>
		public override string ToString()
		{
			// Invariant culture keeps the decimal separator the same on every machine.
			return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(38626), _left, _top, _width, _height);
		}

		/// <summary>
		/// Create and read from binary reader
		/// </summary>
		public static PngImage CreateRead(IImagePersistenceService imageService, BinaryReader reader, short fileVersion, Page pageObj)
		{
			var pngimage = new PngImage(imageService) { Page = pageObj };
			pngimage.Read(reader, fileVersion);
			return pngimage;
		}

		/// <summary>
		/// read from binary reader
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Versions below 3 store twips as Int32 values, while later versions store inches as
			// Single values.
			if (fileVersion < 3)
			{
				_left = Globals.TwipsToInches(reader.ReadInt32());
				_top = Globals.RoundedTwipsToInches(reader.ReadInt32());
				_width = Globals.TwipsToInches(reader.ReadInt32());
				_height = Globals.RoundedTwipsToInches(reader.ReadInt32());
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
			}
			// Versions below 4 embed PNG bytes after an Int32 length, while later versions store a
			// resource key.
			if (fileVersion < 4)
			{
				int imageSize = reader.ReadInt32();
				Image img = Image.FromStream(new MemoryStream(reader.ReadBytes(imageSize)));
				Resource = ResourceMgr.Add(img, ResourceStorageType.Managed, _imageService);
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}
			if (fileVersion > 5)
			{
                Title = reader.ReadString();
			    Desc = reader.ReadString();
			}
		}

		/// <summary>
		/// write to binary writer
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwips(_left));
				writer.Write(Globals.RoundedInchesToTwips(_top));
				writer.Write(Globals.InchesToTwips(_width));
				writer.Write(Globals.RoundedInchesToTwips(_height));
			}
			else
			{
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
			}
			// The format written must match the version, because Read picks its branch by the same
			// number.
			if (fileVersion < 4)
			{
				using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
				{
					using (var syncImage = ResourceMgr.Get(Resource, _imageService))
					{
						var image = syncImage.Image;
						image?.Save(mem, ImageFormat.Png);
						int length = (int)mem.Length;
						writer.Write(length);
						mem.Position = 0;
						// Only length bytes are written, because the buffer can be larger than the
						// data.
						writer.Write(mem.GetBuffer(), 0, length);
					}
				}
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}
			if (fileVersion > 5)
			{
			    writer.Write(Title);
			    writer.Write(Desc);
            }
        }
    }
}
