using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a <see cref="GrapeCity.QuaveRen.Document.Section.CanvasItem"/> that draws an image in a *.png format
	/// that when the user clicks the item, the report will jump to a linked report when rendering in Web viewer.
	/// </summary>
	public class PngLink : LinkItem
	{
		/// <summary>
		/// Holds the service used for every resource add, get and clone of this link's image.
		/// </summary>
		readonly IImagePersistenceService _imageService;
		/// <summary>
		/// Default constructor of PngLink.
		/// </summary>
		internal PngLink(IImagePersistenceService imageService)
			: base(CanvasType.PINGLink)
		{
			_imageService = imageService;
		}

		/// <summary>
		/// Constructor using given values to set property values.
		/// </summary>
		/// <param name="imageService">Image service to save and restore image resource</param>
		/// <param name="key">Resource key</param>
		/// <param name="bounds">Position of this image</param>
		/// <param name="linkPath">Target report file path</param>
		internal PngLink(IImagePersistenceService imageService, ResourceKey key, RectangleF bounds, string linkPath)
			: this(imageService, key, bounds.X, bounds.Y, bounds.Width, bounds.Height, linkPath)
		{
			// The chained constructor has already set this field, so assigning it again changes
			// nothing.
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
        /// <param name="linkStr">Link String - report.</param>
        internal PngLink(IImagePersistenceService imageService, ResourceKey key, float left, float top, float width, float height, string linkStr)
            : base(CanvasType.PINGLink)
        {
            _imageService = imageService;
            Resource = key;
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            _strLink = linkStr;
            // The link path is the default title, and a stored title replaces it from version 6
            // on.
            Title = linkStr; 
        }

		/// <summary>
		/// Create a cloned <see cref="PngLink"/> of this object.
		/// </summary>
		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new PngLink(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height, _strLink);
		}

		/// <summary>
		/// String representation of this PngLink instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format(ResourceStrings.GetString(38675));
		}

		/// <summary>
		/// Create and read from binary reader
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PngLink CreateRead(IImagePersistenceService imageService, BinaryReader reader, short fileVersion, Page pageObj)
		{
			var pnglink = new PngLink(imageService) { Page = pageObj };
			pnglink.Read(reader, fileVersion);
			return pnglink;
		}

		/// <summary>
		/// read from binary reader
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			short len = 0;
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
			if (fileVersion < 4)
			{
				int imagesize = reader.ReadInt32();
				// In versions below 3 the link length is stored after the image size and before
				// the image bytes.
				if (fileVersion < 3)
					len = reader.ReadInt16();
				// Any decode failure is swallowed, which leaves Resource unset but keeps the
				// reader positioned after the image bytes.
				Stream imgStream = new MemoryStream(reader.ReadBytes(imagesize));
				try
				{
					Resource = ResourceMgr.Add(Image.FromStream(imgStream), ResourceStorageType.Managed, _imageService);
				}
				catch (System.Exception) { }
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}
			if (fileVersion < 3)
			{
				// The stored length counts the terminator, so len - 1 characters form the link and
				// one more is read and dropped.
				char[] strBuf = reader.ReadChars(len - 1);
				_strLink = new string(strBuf);
				reader.ReadChar();
			}
			else
				_strLink = reader.ReadString();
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
						// The link length must come right after the image length to match Read.
						if (fileVersion < 3)
							writer.Write((short)(_strLink.Length + 1));
						mem.Position = 0;
						writer.Write(mem.GetBuffer(), 0, length);
					}
				}
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}
			if (fileVersion < 3)
			{
				// The raw characters are followed by an Int16 zero as the terminator.
				writer.Write(_strLink.ToCharArray());
				writer.Write((short)0);
			}
			else
				writer.Write(_strLink);

            if (fileVersion > 5)
            {
                writer.Write(Title);
                writer.Write(Desc);
            }
        }
	}
}
