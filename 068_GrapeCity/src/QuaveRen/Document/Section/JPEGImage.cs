/*
 * Places a JPEG picture on a canvas at a given position and size in inches, and keeps a resource
 * key instead of the picture bytes. CreateRead builds an empty item tied to a page, then Read
 * fills it from a binary stream. Write emits fields in the same order, so the two must change
 * together. The layout depends on the file version: below 3 the bounds are integer twips, below 4
 * the JPEG bytes are inlined, and above 5 a title and description follow.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a <see cref="CanvasItem"/> that draw an image in a JPEG format.
    /// </summary>
    public class JPEGImage : ResourcedCanvasItem
    {
		/// <summary>
		/// Passed to the resource manager whenever the image resource is added, fetched or cloned.
		/// </summary>
		readonly IImagePersistenceService _imageService;
        /// <summary>
        /// Default constructor of JPEGImage.
        /// </summary>
        internal JPEGImage(IImagePersistenceService imageService)
            : base(CanvasType.JPEG)
        {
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
        internal JPEGImage(IImagePersistenceService imageService, ResourceKey key, float left, float top, float width, float height)
            : base(CanvasType.JPEG)
        {
            _imageService = imageService;
            // The key refers to an image already held by the resource manager; no image bytes pass
            // through this constructor.
            Resource = key;
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
        {
            // Clones the resource into the given manager and builds the copy around the returned
            // key with the same bounds; Title and Desc are not passed on.
            return new JPEGImage(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height);
        }

        /// <summary>
        /// String representation of this JPEGImage instance.
        /// </summary>
        public override string ToString()
        {
            // The invariant culture keeps the number format the same whatever the current locale
            // is.
            return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(38587), _left, _top, _width, _height);
        }

        /// <summary>
        /// Create and read from binary reader
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static JPEGImage CreateRead(IImagePersistenceService imageService, BinaryReader reader, short fileVersion, Page pageObj)
        {
			// Page is assigned before Read runs, so the item is attached to its page while its
			// data is read.
			var jpegimage = new JPEGImage(imageService) { Page = pageObj };
            jpegimage.Read(reader, fileVersion);
            return jpegimage;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Versions below 3 store bounds as 32-bit twips, converted here to inches; top and
            // height use the rounded conversion.
            if (fileVersion < 3)
            {
				_left = Globals.TwipsToInches(reader.ReadInt32());
				_top = Globals.RoundedTwipsToInches(reader.ReadInt32());
				_width = Globals.TwipsToInches(reader.ReadInt32());
				_height = Globals.RoundedTwipsToInches(reader.ReadInt32());
            }
            else
            {
                // From version 3 the bounds are stored directly as single-precision inches.
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
            // Before version 4 the JPEG bytes follow a 32-bit length and are decoded into a new
            // managed resource.
            if (fileVersion < 4)
            {
                int imageSize = reader.ReadInt32();
                Stream imageStream = new MemoryStream(reader.ReadBytes(imageSize));
                try
                {
                    Image img = Image.FromStream(imageStream);
                    Resource = ResourceMgr.Add(img, ResourceStorageType.Managed, _imageService);
                }
                finally
                {
                    // The stream is not disposed, because an Image created by Image.FromStream
                    // needs its stream open for the image's lifetime.
                    imageStream = null;
                }
            }
            else
            {
                // From version 4 only the resource key is stored.
                Resource = ResourceMgr.ReadResourceKey(reader);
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
            // Base item data goes first, ahead of the fields that Read parses.
            base.Write(writer, fileVersion);
            if (fileVersion < 3)
            {
                // Reverses the conversion in Read, again using the rounded variant for top and
                // height.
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
                // Re-encodes the stored image as JPEG in memory, so its byte length is known
                // before the length prefix is written.
                using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
                {
                    using (var syncImage = ResourceMgr.Get(Resource, _imageService))
                    {
                        var image = syncImage.Image;
                        // If the resource yields no image, nothing is saved and the written length
                        // is zero.
                        image?.Save(mem, ImageFormat.Jpeg);
						int length = (int)mem.Length;
                        writer.Write(length);
                        mem.Position = 0;
                        // GetBuffer returns the internal array, which can be longer than the data,
                        // so only the first length bytes are written.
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
