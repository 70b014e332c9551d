/*
 * Defines canvas items for a document page and how each is written to and read from a binary
 * stream: control and section markers, image items whose pictures live in a page's resource
 * manager, and a self-describing image blob. Each item is rebuilt by a static CreateRead that
 * builds an empty instance and calls Read. Write emits the base CanvasItem part first, then the
 * item's own fields in the order Read consumes them. The image items change layout by file
 * version: below 3, bounds are twips integers after a ZIndex; from 3 they are inch floats; below 4
 * the metafile bytes are stored inline; from 4 only a resource key is stored; from 6 Title and
 * Desc follow. Image items need Page set before Read or Write, because every resource lookup goes
 * through Page.Resources.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Contains base info about control
	/// </summary>
	public class ControlInfo : CanvasItem
	{
	#region Fields

		ControlType _controlType;
		RectangleF	_bounds = RectangleF.Empty;
		string		_name = string.Empty;

	#endregion

	#region Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ControlType ControlType
		{
			get { return _controlType; }
		}
        
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name
		{
			get { return _name; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			get { return _bounds; }
		}

	#endregion

	#region Constructors

		public ControlInfo()
			: base(CanvasType.ControlInfo)
		{
			// Placeholder for instances built by CreateRead; Read replaces it with the stored
			// Int16.
			_controlType	= ControlType.Label;
		}

		public ControlInfo(ControlType type, string name, RectangleF bounds)
            : base(CanvasType.ControlInfo)
		{
            _controlType = type;
            _bounds = bounds;
            _name = name;
		}
        
        #endregion

	#region Methods

		/// <summary>
		/// RectangleF is a struct, so the clone gets its own copy of the bounds alongside the same
		/// type and name.
		/// </summary>
		public override CanvasItem Clone()
		{
			return new ControlInfo(_controlType, _name, _bounds);
		}

		public override string ToString()
		{
			return string.Format(Strings.Document_ControlInfo_ToStr, base.ToString(), _controlType.ToString(), _name);
		}

		/// <summary>
		/// Builds a default instance and fills it from the stream; Read starts directly at the
		/// control type Int16.
		/// </summary>
		internal static ControlInfo CreateRead(BinaryReader reader, short fileVersion)
		{
            var item = new ControlInfo();
			item.Read(reader, fileVersion);

			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Order here (type as Int16, name, then X, Y, Width, Height as floats) must match
			// Write exactly, because the format has no tags or lengths to resynchronize on.
			_controlType = (ControlType)reader.ReadInt16();

			_name = reader.ReadString();
			// _bounds is a field, so assigning its members updates the stored struct in place.
			_bounds.X = reader.ReadSingle();
			_bounds.Y = reader.ReadSingle();
			_bounds.Width = reader.ReadSingle();
			_bounds.Height = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The base part goes first, then the same sequence Read consumes.
			base.Write(writer, fileVersion);

			// Narrowed to Int16, matching the ReadInt16 in Read.
			writer.Write((Int16)_controlType);
			
			writer.Write(_name);
			writer.Write(_bounds.X);
			writer.Write(_bounds.Y);
			writer.Write(_bounds.Width);
			writer.Write(_bounds.Height);
		}

		#endregion
	}

	/// <summary>
	/// End marker that pairs with ControlInfo; it has no fields of its own, so Write adds nothing
	/// after the base part and CreateRead consumes nothing from the reader.
	/// </summary>
	public class ControlInfoEnd : CanvasItem
	{

	#region Constructors

		public ControlInfoEnd() : base(CanvasType.ControlInfoEnd)
		{}

		#endregion

	#region Methods

		public override CanvasItem Clone()
		{
			return new ControlInfoEnd();
		}

		public override string ToString()
		{
			return string.Format(Strings.Document_ControlInfoEnd_ToStr, base.ToString());
		}

        internal static ControlInfoEnd CreateRead(BinaryReader reader, short fileVersion)
        {
            return new ControlInfoEnd();
        }

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
				
		#endregion
	}

	/// <summary>
	/// End marker for a section, with no payload beyond the base part; CreateRead likewise reads
	/// nothing.
	/// </summary>
	public class SectionInfoEnd : CanvasItem
	{

	#region Constructors

		public SectionInfoEnd() : base(CanvasType.SectionInfoEnd)
		{}

		#endregion
		
	#region Methods

		public override CanvasItem Clone()
		{
			return new SectionInfoEnd();
		}

		public override string ToString()
		{
			return string.Format(Strings.Document_SectionInfoEnd_ToStr, base.ToString());
		}

        internal static SectionInfoEnd CreateRead(BinaryReader reader, short fileVersion)
        {
            return new SectionInfoEnd();
        }

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
				
		#endregion
	}

	/// <summary>
	/// Section info canvas item
	/// </summary>
	public class SectionInfo : CanvasItem
	{
	#region Fields
		
		string            _name = string.Empty;
		SectionType			  _sectionType = SectionType.Detail;

		#endregion

	#region Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		public SectionType SectionType
		{
			get {return _sectionType;}
		}
    
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name
		{
			get {return  _name;}
		}

		#endregion

	#region Constructors
        
        /// <summary>
        /// Used by CreateRead; the name stays empty and the type stays Detail until Read sets the
        /// type.
        /// </summary>
        internal SectionInfo() : base(CanvasType.SectionInfo)
		{}
        
		public SectionInfo(SectionType type, string name)
			: base(CanvasType.SectionInfo)
		{
			_name = string.Empty;
			_sectionType = SectionType.Detail;

			_sectionType = type;
			_name = name;
		}
        
		#endregion

		#region Methods

		public override CanvasItem Clone()
		{
			return new SectionInfo(_sectionType, _name);
		}

		public override string ToString()
		{
			// Formats the base text and the section type; the name is not part of the string.
			return string.Format(Strings.Document_SectionInfo_ToStr, base.ToString(), _sectionType.ToString());
		}
        
		internal static SectionInfo CreateRead(BinaryReader reader, short fileVersion)
         {
             var item = new SectionInfo();
			item.Read(reader, fileVersion);

			return item;
		}

		/// <summary>
		/// Only the section type is persisted, as an Int16; on a read item, Name keeps its default
		/// empty value.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_sectionType = (SectionType)reader.ReadInt16();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			writer.Write((Int16)_sectionType);
		}

		#endregion
	}

	/// <summary>
	/// Represents raw image resource info
	/// Data is data of the real object. It is byte[] in case on Bitmap and Metafile images. Type of the object is specified by TypeName.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class RawImageResourceData
	{
		/// <summary>
		/// Assembly full name, used by CreateImage to load TypeName when it is neither Metafile nor
		/// Bitmap.
		/// </summary>
		public readonly string AssemblyName;
		public readonly string TypeName;
		/// <summary>
		/// Either a byte array or a string, as produced by FromImage or FromStream; WriteNullCheck
		/// accepts no other type.
		/// </summary>
		public readonly object Data;
		/// <summary>
		/// Written only for Bitmap type names; other types keep Guid.Empty and store no GUID.
		/// </summary>
		private readonly Guid _imageFormatGUID;

		public RawImageResourceData(string assemblyName, string typeName, Guid imageFormatGUID, object data)
		{
			this.AssemblyName = assemblyName;
			this.TypeName = typeName;
			this.Data = data;
			this._imageFormatGUID = imageFormatGUID;
		}

		/// <summary>
		/// Compares against the same literal as cMetafileTypeName; string.Equals is ordinal and
		/// case-sensitive.
		/// </summary>
		public bool IsMetafile
		{
			get { return TypeName.Equals("System.Drawing.Imaging.Metafile"); }
		}
		
		#region Conversions

		private const string cMetafileTypeName = "System.Drawing.Imaging.Metafile";
		private const string cBitmapTypeName = "System.Drawing.Bitmap";

		/// <summary>
		/// Serializes through Write into memory. Strings are length-prefixed UTF-16, so a
		/// BinaryReader over these bytes needs Encoding.Unicode for FromStream to read them back.
		/// </summary>
		public byte[] ToBytes()
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.Unicode))
			{
				this.Write(writer);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Tries, in order: the image service (only when Data is a byte array), a Metafile decoded
		/// from the bytes, the Bitmap type converter, and finally the converter of the type loaded
		/// by name from AssemblyName. String Data with a service falls through to the type-based
		/// paths.
		/// </summary>
		public System.Drawing.Image CreateImage(IImagePersistenceService imageService = null)
		{
			if (imageService != null)
			{
				if (this.Data is byte[])
					return imageService.ImageFromStream(new MemoryStream((byte[])this.Data));
			}

			if (TypeName.Equals(cMetafileTypeName))
			{
				return Image.FromStream(new MemoryStream((byte[])this.Data));
			}

			if (TypeName.Equals(cBitmapTypeName))
			{
                // The Bitmap converter builds the image from the encoded bytes that FromImage
                // stored.
                return (Image)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Bitmap)).ConvertFrom(this.Data);
			}

            // Loads the named assembly and resolves the type; anything that does not derive from
            // Image is rejected before conversion.
            var imageType = System.Reflection.Assembly.Load(AssemblyName).GetType(TypeName);
            if (imageType == null || !typeof(Image).IsAssignableFrom(imageType))
                throw new Exception(string.Format("Unsuported image format '{0}'", TypeName));

            return (Image)System.ComponentModel.TypeDescriptor.GetConverter(imageType).ConvertFrom(this.Data);
		}

		/// <summary>
		/// Layout: assembly name, then type name. For Bitmap, a GUID via GuidPersistence.rsd and a
		/// length-prefixed byte array follow; for any other type, a tagged payload from
		/// WriteNullCheck. FromStream reads the same layout.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			writer.Write(AssemblyName);
			writer.Write(TypeName);
			
			if (TypeName.CompareTo(cBitmapTypeName) == 0)
			{
			    GuidPersistence.rsd(writer, _imageFormatGUID);

			    // write byte[] with length
			    Write(writer, (byte[])this.Data);
			}
			else
			    WriteNullCheck(writer, this.Data);
		}

        /// <summary>
        /// Reads ImageResourceData from stream
        /// </summary>
        /// <param name="reader">Stream reader</param>
		public static RawImageResourceData FromStream(BinaryReader reader)
		{
			// Empty names are rejected with an exception before any payload is read.
			var assemblyName = reader.ReadString();

			if (string.IsNullOrEmpty(assemblyName))
				throw new Exception("AssemblyName can not be empty");

			var typeName = reader.ReadString();

			if (string.IsNullOrEmpty(typeName))
				throw new Exception("TypeName can not be empty");

			object data;
			Guid imageFormatGUID = Guid.Empty;

            // Branches on the same type name as Write, so the GUID and length-prefixed bytes are
            // consumed only for Bitmap records.
            if (typeName.Equals(cBitmapTypeName))
            {
                imageFormatGUID = GuidPersistence.rsc(reader);
                data = Read(reader);
            }
            else
                data = ReadNullCheck(reader);

			return new RawImageResourceData(assemblyName, typeName, imageFormatGUID, data);
		}

        /// <summary>
        /// Records the image's runtime type so CreateImage can rebuild it. The content is encoded
        /// through the image service in the image's raw format or, without a service, through the
        /// type's converter, which prefers byte[] over string. A Bitmap decoded from PNG, for
        /// example, records the PNG format GUID plus the bytes.
        /// </summary>
        public static RawImageResourceData FromImage(Image image, IImagePersistenceService imageService = null)
		{
			var type = image.GetType();
			string assemblyName = type.Assembly.FullName;
			string typeName = type.FullName;
			object skeletonBlob = null;
			Guid imageFormatGUID = Guid.Empty;

			// Only Bitmap records carry the format GUID, matching Write and FromStream.
			if (typeName.CompareTo("System.Drawing.Bitmap") == 0)
				imageFormatGUID = image.RawFormat.Guid;

            if (imageService != null)
            {
                MemoryStream ms = new MemoryStream();
                imageService.ImageToStream(image, image.RawFormat, ms);
                skeletonBlob = ms.ToArray();
            }
            else
            {
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
                if (converter == null)
                    throw new Exception("Unable to get a converter for image of type " + typeName);
                else if (converter.CanConvertTo(typeof(byte[])))
                    skeletonBlob = converter.ConvertTo(image, typeof(byte[]));
                else if (converter.CanConvertTo(typeof(string)))
                    skeletonBlob = (string)converter.ConvertToString(image);
            }

			// Reached when the converter can produce neither a byte array nor a string.
			if (skeletonBlob == null)
				throw new Exception(string.Format("Unsuported image format '{0}'", type.FullName));

			return new RawImageResourceData(assemblyName, typeName, imageFormatGUID, skeletonBlob);
		}

		#region Helpers

		/// <summary>
		/// Writes an Int32 length and then the bytes, which Read mirrors; a 3-byte array becomes 4
		/// length bytes plus 3 data bytes.
		/// </summary>
		private static void Write(BinaryWriter writer, byte[] data)
		{
			writer.Write(data.Length);
			writer.Write(data);
		}

		/// <summary>
		/// BinaryReader.ReadBytes returns fewer bytes than requested, rather than throwing, when
		/// the stream ends early.
		/// </summary>
		private static byte[] Read(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			return reader.ReadBytes(length);
		}

        /// <summary>
        /// Tags mirror WriteNullCheck: 1 for a length-prefixed byte array, 0 for a string, -1 for
        /// null; any other tag raises ArgumentException.
        /// </summary>
        private static object ReadNullCheck(BinaryReader reader)
		{
			int type = reader.ReadInt32();
			switch (type)
			{
				case -1:
					return null;
				case 0:
					return reader.ReadString();
				case 1:
					return Read(reader);
				default:
					throw new ArgumentException("Unknown type of image data: " + type.ToString());
			}
		}

        /// <summary>
        /// Serializes a byte array or a string.
        /// </summary>
        private static void WriteNullCheck(BinaryWriter writer, object data)
		{
			// The tag goes before the payload so ReadNullCheck can pick the matching reader.
			if (data is byte[])
			{
				writer.Write(1);
				Write(writer, (byte[])data);
			}
			else if (data is string)
			{
				writer.Write(0);
				writer.Write((string)data);
			}
			else
			{
				writer.Write(-1);
				throw new ApplicationException("Unsupported BLOB type");
			}
		}

		#endregion

		#endregion
	}

    /// <summary>
    /// Base for image items whose picture lives in the page's resource manager, referenced by
    /// Resource, with bounds kept as four floats in inches.
    /// </summary>
    public abstract class ResourcedCanvasItem : CanvasItem, IBordered
    {
        #region Fields

        protected float _left;
        protected float _top;
        protected float _width;
        protected float _height;

        #endregion

        #region Properties

        /// <summary>
        /// Byte length of the inline metafile, set only when reading files below version 4; items
        /// read from later formats leave it 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Size { get; protected set; }

        /// <summary>
        /// Gets key in reports collection of embedded images
        /// </summary>
        /// <remarks>Note: It's not resource key!!!</remarks>
        public int InnerKey => ResourceMgr.LocateInnerKey(Resource).Id;

        #endregion

        protected ResourcedCanvasItem(CanvasType canvasType)
            : base(canvasType)
        {
            // Items written without Title or Desc being set still have strings to write.
            Resource = GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey.Empty;
            Title = string.Empty;
            Desc = string.Empty;
        }

        #region Properties

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey Resource { get; set; }

        /// <summary>
        /// Every resource operation goes through here, so Page must be assigned before Read, Write,
        /// GetImage, InnerKey or Clone; otherwise InvalidOperationException is thrown.
        /// </summary>
        internal GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager ResourceMgr
        {
            get
            {
                if (this.Page == null)
                    throw new InvalidOperationException($"{nameof(ResourcedCanvasItem)} should be attached to {nameof(Page)}");
                return this.Page.Resources;
            }
        }

        #endregion

        /// <summary>
        /// Fetches the image for Resource from the page's resource manager, decoded with the given
        /// service.
        /// </summary>
        public SyncImage GetImage(IImagePersistenceService imageService) => ResourceMgr.Get(Resource, imageService);

        #region Properties

        #region ---- IReportItem ----

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Title { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Desc { get; set; }

        #endregion

        #region ---- IBordered ----

        /// <summary>
        /// Built fresh from the four fields on each call, so changes to them show up immediately.
        /// </summary>
        public RectangleF Bounds
        {
            get { return new RectangleF(_left, _top, _width, _height); }
        }

        #endregion

        #endregion

        #region Methods

        #region ---- CanvasItem ----

        /// <summary>
        /// Sealed and throwing, so every copy must go through the overload that takes a target
        /// resource manager.
        /// </summary>
        public sealed override CanvasItem Clone() =>
            throw new Exception("Descendants should implement method with ResourceManager parameter");

        #endregion

        /// <summary>
        /// Implementations copy the resource from this item's manager into targetResourceMgr and
        /// point the clone at the returned key.
        /// </summary>
        internal abstract ResourcedCanvasItem Clone(GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager targetResourceMgr);

        #endregion
    }

    public abstract class LinkItem : ResourcedCanvasItem, ILinkItem, IBordered
    {
        #region Fields

        protected string _strLink = string.Empty;

        #endregion

        #region Constructor

        protected LinkItem(CanvasType ctType)
            : base(ctType)
        { }

        #endregion

        #region Properties

        #region ---- ILinkItem ----

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Link
        {
            // Passes _strLink through StringHelper.TrimOrNull; ToString and Write use the
            // untrimmed value.
            get => StringHelper.TrimOrNull(_strLink);
        }

        #endregion

        #endregion

        #region Methods

        #region ---- CanvasItem ----

        /// <summary>
        /// InvariantCulture keeps the number format fixed regardless of the current culture.
        /// </summary>
        public override string ToString() =>
            string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                Strings.Document_LinkItem_ToStr,
                _left, _top, _width, _height, _strLink);

        #endregion

        #endregion
    }

    #region EnhMeta item classes

    /// <summary>
    /// Summary description for EnhMeta.
    /// </summary>
    public class EnhMeta : ResourcedCanvasItem
    {
        /// <summary>
        /// Only present in files below version 3, where it is read after Size and written back
        /// unchanged.
        /// </summary>
        private uint emfSymbolicHandle;
        private readonly IImagePersistenceService _imageService;

        #region Constructors

        /// <summary>
        /// The service is required because Read may decode inline metafiles and register them with
        /// the resource manager.
        /// </summary>
        private EnhMeta(IImagePersistenceService imageService)
            : base(CanvasType.EnhMeta)
        {
            _imageService = imageService ?? throw new ArgumentNullException(nameof(imageService));
        }

        internal EnhMeta(IImagePersistenceService imageService, GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey res, float l, float t, float w, float h)
            : base(CanvasType.EnhMeta)
        {
            _imageService = imageService ?? throw new ArgumentNullException(nameof(imageService));

            Resource = res;
            _left = l;
            _top = t;
            _width = w;
            _height = h;
        }

        #endregion

        #region CanvasItem methods

        /// <summary>
        /// Copies the resource from this item's manager into the target one, so this item's Page
        /// must still be set.
        /// </summary>
        internal override ResourcedCanvasItem Clone(GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager resourceMgr) =>
            new EnhMeta(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height);

        public override string ToString() =>
            string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                Strings.Document_EnhMeta_ToStr,
                _left, _top, _width, _height, Size, Resource);

        /// <summary>
        /// Creates and returns canvas item
        /// </summary>
        /// <param name="reader">The binary reader</param>
        /// <param name="fileVersion">The integer file version</param>
        /// <param name="pageObj">The page object</param>
        /// <param name="imageService">Image persistence service</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static EnhMeta CreateRead(BinaryReader reader, short fileVersion, Page pageObj, IImagePersistenceService imageService)
        {
            // Page is assigned before Read because Read registers or looks up resources through
            // Page.Resources.
            var item = new EnhMeta(imageService) { Page = pageObj };
            item.Read(reader, fileVersion);
            return item;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Versions 3 and up store bounds as inch floats; older versions store a ZIndex and
            // four twips integers, converted here.
            if (fileVersion >= 3)
            {
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();

                // Version 3 keeps the inline metafile byte count after the bounds; version 4 and
                // later replace the blob with a resource key.
                if (fileVersion < 4)
                {
                    Size = (int)reader.ReadUInt32();
                }
            }
            else
            {
                // Read only to advance the stream; Write emits 0 in its place.
                reader.ReadUInt16(); // ZIndex
                _left = Globals.TwipsToInches(reader.ReadInt32());
                // Top and height use the rounded conversion, left and width the plain one; Write
                // uses the matching rounded inverse for the same two values.
                _top = Globals.RoundedTwipsToInches(reader.ReadInt32());
                _width = Globals.TwipsToInches(reader.ReadInt32());
                _height = Globals.RoundedTwipsToInches(reader.ReadInt32());

                Size = (int)reader.ReadUInt32();
                emfSymbolicHandle = reader.ReadUInt32();
            }

            // Below version 4 the metafile bytes follow inline; they are decoded into a Metafile
            // and added to the resource manager as managed storage, and the returned key becomes
            // Resource.
            if (fileVersion < 4)
            {
                try
                {
                    byte[] bytes = new byte[Size];
                    try
                    {
                        bytes = reader.ReadBytes(Size);
                        Image img = CreateMetafile(new MemoryStream(bytes));
                        Resource = ResourceMgr.Add(img, GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceStorageType.Managed, _imageService);
                        bytes = null;
                    }
                    catch (OverflowException)
                    {
                        byte[] buffer = new byte[1024];
                        int numRead = 0;
                        while (numRead < Size)
                        {
                            int num = reader.BaseStream.Read(buffer, 0, 1024);
                            buffer.CopyTo(bytes, numRead);
                            numRead += num;
                        }
                        var strm = new MemoryStream(bytes);
                        Image img = CreateMetafile(strm);
                        Resource = ResourceMgr.Add(img, GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceStorageType.Managed, _imageService);
                        strm.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Version 4 and later store only the key; the image data lives in the resource
                // manager's own storage.
                Resource = ResourceMgr.ReadResourceKey(reader);
            }

            // Title and Desc exist only from version 6; a version 5 item, for example, ends after
            // the resource key.
            if (fileVersion <= 5)
                return;

            //*** Title, Desc ***/
            Title = reader.ReadString();
            Desc = reader.ReadString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Image CreateMetafile(MemoryStream theMetaStream) => new Metafile(theMetaStream);

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);

            // Mirrors Read's version branches, so a file written at a given version reads back
            // through the same path.
            if (fileVersion >= 3)
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
            else
            {
                // A 16-bit placeholder keeps Read's ReadUInt16 aligned.
                writer.Write((short)0); // ZIndex
                writer.Write(Globals.InchesToTwips(_left));
                writer.Write(Globals.RoundedInchesToTwips(_top));
                writer.Write(Globals.InchesToTwips(_width));
                writer.Write(Globals.RoundedInchesToTwips(_height));
            }

            //*** Native stream ***
            if (fileVersion < 4)
            {
                // Below version 4 the image is re-encoded into the stream in its raw format; the
                // SyncImage is disposed once the bytes are copied.
                using (var res = ResourceMgr.Get(Resource, _imageService))
                {
                    var nativeImage = res.Image;
                    if (nativeImage == null)
                    {
                        // A zero length tells Read to take zero bytes. Returning here skips
                        // nothing else, because any version below 4 is also at most 5 and so has
                        // no Title or Desc.
                        writer.Write(0);
                        if (fileVersion < 3)
                        {
                            writer.Write(emfSymbolicHandle);
                        }
                        return;
                    }

                    using (var theMetaStream = new MemoryStream())
                    {
                        _imageService.ImageToStream(nativeImage, nativeImage.RawFormat, theMetaStream);

                        // The length precedes the handle and the bytes, matching Read, which reads
                        // Size before emfSymbolicHandle.
                        writer.Write((int)theMetaStream.Length);
                        if (fileVersion < 3)
                        {
                            writer.Write(emfSymbolicHandle);
                        }
                        // GetBuffer avoids a copy; writing exactly Length bytes leaves out the
                        // unused capacity of the internal buffer.
                        writer.Write(theMetaStream.GetBuffer(), 0 /*offset*/, (int)theMetaStream.Length);
                    }
                }
            }
            else
            {
                ResourceMgr.WriteResourceKey(writer, Resource);
            }

            if (fileVersion <= 5)
                return;

            //*** Title, Desc ***
            writer.Write(Title);
            writer.Write(Desc);
        }

        #endregion
    }

    /// <summary>
    /// Summary description for EnhMetaLink.
    /// </summary>
    public class EnhMetaLink : LinkItem
    {
        /// <summary>
        /// Bytes per character for the link length stored by files below version 3; Read divides by
        /// the same factor.
        /// </summary>
        private const int WIDE_CHAR_BUF_SIZE = 2;
        private uint emfSymbolicHandle;
        private readonly IImagePersistenceService _imageService;

        #region Constructors
        /// <summary>
        /// Used by CreateRead, which sets Page before calling Read.
        /// </summary>
        private EnhMetaLink() : base(CanvasType.EnhMetaLink) { }

        internal EnhMetaLink(IImagePersistenceService imageService, GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey res, float left, float top, float width, float height, string strLink)
            : base(CanvasType.EnhMetaLink)
        {
            _imageService = imageService ?? throw new ArgumentNullException(nameof(imageService));
            Resource = res;
            _strLink = strLink;
            _left = left;
            _top = top;
            _width = width;
            _height = height;

            // The link doubles as the default Title.
            Title = _strLink;
        }

        #endregion

        #region CanvasItem methods

        internal override ResourcedCanvasItem Clone(GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager resourceMgr) =>
            new EnhMetaLink(_imageService, ResourceMgr.CloneResource(Resource, resourceMgr, _imageService), _left, _top, _width, _height, _strLink);

        public override string ToString() =>
            string.Format(
                Strings.Document_EnhMetaLink_ToStr,
                base.ToString(), Size);

        /// <summary>
        /// Creates and returns canvas item
        /// </summary>
        /// <param name="reader">The binary reader</param>
        /// <param name="fileVersion">The integer file version</param>
        /// <param name="pageObj">The page object</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static EnhMetaLink CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
        {
            var item = new EnhMetaLink() { Page = pageObj };
            item.Read(reader, fileVersion);
            return item;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion >= 3)
            {
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();

                if (fileVersion < 4)
                {
                    Size = (int)reader.ReadUInt32();
                }
            }
            else
            {
                reader.ReadUInt16(); // ZIndex
                _left = Globals.TwipsToInches(reader.ReadInt32());
                _top = Globals.RoundedTwipsToInches(reader.ReadInt32());
                _width = Globals.TwipsToInches(reader.ReadInt32());
                _height = Globals.RoundedTwipsToInches(reader.ReadInt32());

                Size = (int)reader.ReadUInt32();
                // Older files store the link length in bytes at two per character, so halving
                // gives the count for ReadChars below; for a 3-character link, 6 is stored and 3
                // characters are read.
                emfSymbolicHandle = reader.ReadUInt32() / 2;
            }

            if (fileVersion < 4)
            {
                // The bytes are read before decoding, so the stream stays aligned even when the
                // metafile cannot be decoded.
                var theMetaStream = new MemoryStream(reader.ReadBytes(Size));
                try
                {
                    Image img = CreateMetafile(theMetaStream);
                    Resource = ResourceMgr.Add(img, GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceStorageType.Managed, _imageService);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Resource = ResourceMgr.ReadResourceKey(reader);
            }

            // Before version 3 the link is a raw run of characters whose count came from
            // emfSymbolicHandle; from 3 on it is a length-prefixed string.
            if (fileVersion < 3)
            {
                char[] ca = reader.ReadChars((int)emfSymbolicHandle);
                _strLink = new string(ca);
            }
            else
            {
                _strLink = reader.ReadString();
            }

            if (fileVersion <= 5)
                return;

            //*** Title, Desc ***
            Title = reader.ReadString();
            Desc = reader.ReadString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Image CreateMetafile(MemoryStream theMetaStream) => new Metafile(theMetaStream);

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);

            if (fileVersion >= 3)
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
            else
            {
                writer.Write((short)0); // ZIndex
                writer.Write(Globals.InchesToTwips(_left));
                writer.Write(Globals.RoundedInchesToTwips(_top));
                writer.Write(Globals.InchesToTwips(_width));
                writer.Write(Globals.RoundedInchesToTwips(_height));
            }

            if (fileVersion < 4)
            {
                using (var res = ResourceMgr.Get(Resource, _imageService))
                {
                    var nativeImage = res.Image;
                    if (nativeImage != null)
                    {
                        using (var theMetaStream = new MemoryStream())
                        {
                            _imageService.ImageToStream(nativeImage, nativeImage.RawFormat, theMetaStream);

                            writer.Write((int)theMetaStream.Length);

                            if (fileVersion < 3)
                            {
                                // Stored where EnhMeta stores its handle: the link length in
                                // bytes, which Read halves back to a character count.
                                writer.Write(_strLink.Length * WIDE_CHAR_BUF_SIZE);
                            }

                            writer.Write(theMetaStream.GetBuffer(), 0 /*offset*/, (int)theMetaStream.Length);
                        }
                    }
                    else
                    {
                        // Zero length, so Read consumes no image bytes; the link length still
                        // follows for old versions.
                        writer.Write(0);

                        if (fileVersion < 3)
                        {
                            writer.Write(_strLink.Length * WIDE_CHAR_BUF_SIZE);
                        }
                    }
                }
            }
            else
            {
                ResourceMgr.WriteResourceKey(writer, Resource);
            }

            // Must match Read: raw characters with no prefix before version 3, whose count was
            // written earlier, otherwise a length-prefixed string.
            if (fileVersion < 3)
            {
                writer.Write(_strLink.ToCharArray());
            }
            else
            {
                writer.Write(_strLink);
            }

            // Title and Desc are written only from version 6, as in Read.
            if (fileVersion <= 5)
                return;

            //*** Title, Desc ***
            writer.Write(Title);
            writer.Write(Desc);
        }

        #endregion
    }

    #endregion
}
