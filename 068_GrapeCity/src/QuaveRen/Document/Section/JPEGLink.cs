using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Core.Document.Support;
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a <see cref="GrapeCity.QuaveRen.Document.Section.CanvasItem"/> that draws an image in a JPEG format
    /// that when the user clicks the item, the report will jump to a linked report when rendering in Web viewer.
    /// </summary>
    public class JPEGLink : LinkItem
    {
		/// <summary>
		/// Holds the service used for every resource add, get and clone of this link's image.
		/// </summary>
		readonly IImagePersistenceService _imageService;
        /// <summary>
        /// Default constructor of <see cref="JPEGLink"/>.
        /// </summary>
        internal JPEGLink(IImagePersistenceService imageService)
            : base(CanvasType.JPEGLink)
        {
	        _imageService = imageService;
        }

        /// <summary>
        /// Constructor using given values to set property values.
        /// </summary>
        /// <param name="imageService">Image service to save and restore image resource</param>
        /// <param name="key">Resource key</param>
        /// <param name="left">Left effective position of this JPEGLink</param>
        /// <param name="top">Top effective position of this JPEGLink</param>
        /// <param name="width">Width effective position of this JPEGLink</param>
        /// <param name="height">Height effective position of this JPEGLink</param>
        /// <param name="linkStr">
        /// The file path to the target report.
        /// </param>
        internal JPEGLink(IImagePersistenceService imageService, ResourceKey key, float left, float top, float width, float height, string linkStr)
            : base(CanvasType.JPEGLink)
        {
            _imageService = imageService;
            Resource = key;
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            _strLink = linkStr;
            // The link path also becomes the title, until Read replaces it with a stored title in
            // version 6 and later.
            Title = _strLink;
        }

        /// <summary>
        /// Create a cloned <see cref="JPEGLink"/> of this object.
        /// </summary>
        internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
        {
            return new JPEGLink(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height, _strLink);
        }

        /// <summary>
        /// String representation of this JPEGLink instance.
        /// </summary>
        public override string ToString()
        {
            // The text comes from the resource string alone; position and link are not part of it.
            return string.Format(ResourceStrings.GetString(38635));
        }

        /// <summary>
        /// Create and read from binary reader
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static JPEGLink CreateRead(IImagePersistenceService imageService, BinaryReader reader, short fileVersion, Page pageObj)
        {
			var JPEGLink = new JPEGLink(imageService) { Page = pageObj };
            JPEGLink.Read(reader, fileVersion);
            return JPEGLink;
        }

        /// <summary>
        /// read from binary reader
        /// </summary>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
			// Set only for versions below 3, where the link length sits between the image size and
			// the image bytes.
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
                // In versions below 3 an Int16 link length, counting one terminator, comes before
                // the image bytes.
                if (fileVersion < 3)
                    len = reader.ReadInt16();
                Image img = Image.FromStream(new MemoryStream(reader.ReadBytes(imagesize)));
                Resource = ResourceMgr.Add(img, ResourceStorageType.Managed, _imageService);
            }
            else
            {
                Resource = ResourceMgr.ReadResourceKey(reader);
            }
            // Versions below 3 store the link as raw characters plus a terminator, while later
            // versions use a length-prefixed string.
            if (fileVersion < 3)
            {
                // The length includes the terminator, so len - 1 characters form the link text and
                // the next read consumes the terminator.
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
                        image?.Save(mem, ImageFormat.Jpeg);
						int length = (int)mem.Length;
                        writer.Write(length);
                        // This length must be written before the image bytes, because Read expects
                        // it at that position.
                        if (fileVersion < 3)
                        {
							// For example, "a.rpx" is 5 characters and gives a stored length of 6.
							short dummySize = (short)(_strLink.Length + 1); // include uint8 terminator
                            writer.Write(dummySize);
                        }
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
                // The raw characters match what Read takes with ReadChars, with no length prefix.
                writer.Write(_strLink.ToCharArray());
                short zero = 0;
                writer.Write(zero);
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
