using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a base class for images and metafiles.
	/// </summary>
	public abstract class ResourcedCanvasItem : CanvasItem, IBordered
	{
		/// <exclude />
		protected float _left;
		/// <exclude />
		protected float _top;
		/// <exclude />
		protected float _width;
		/// <exclude />
		protected float _height;
		#region Properties
		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Size { get; protected set; }
		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal ResourceKey Resource{ get;  set; }
		internal ResourceManager ResourceMgr
		{
			get
			{
				if(Page==null)
				{
					throw new InvalidOperationException("Resource is not attached to any page");
				}
				return Page.Resources;
			}
		}
		#endregion
		
		/// <exclude />
		protected ResourcedCanvasItem(CanvasType canvasType) : base(canvasType)
		{
			// Null image might be because an existing layout was missing an image
			// that has since gone away.
			this.Resource = ResourceKey.Empty;
			Title = String.Empty;
			Desc = String.Empty;
		}
		/// <summary>
		/// Gets an image for this canvas item
		/// </summary>
		/// <returns>An <see cref="T:GrapeCity.QuaveRen.Document.Section.SyncImage"/> instance</returns>
		public SyncImage GetImage()
		{
			return ResourceMgr.Get(Resource);
		}
		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <summary>
		/// The picture's data as a stream (JPEG, a metafile or PNG, as <see cref="CanvasItem.ImageToStream"/> saves it);
		/// null when the resource holds none.
		/// </summary>
		internal MemoryStream GetImageStream()
		{
			using (var image = GetImage())
			{
				if (image?.Image == null)
					return null;
				var stream = ImageToStream(image.Image);
				stream.Position = 0;
				return stream;
			}
		}
		public int InnerKey
		{
			get
			{
				return ResourceMgr.LocateInnerKey(Resource).Id;
			}
		}
		[Obsolete("Use the GetImage method")]
		public bool GetBinaryData(out RawImageResourceData data, out int innerKey)
		{
			// A mutex object is used to synchronize reading and saving metafiles.
            //
            // Without synchronizing them, while a report is being saved in the preview
            // ( by using the report viewer control ), the control can lose
            // some images or they are drawn as a simple rectangle ( depending on a timing ).
            lock (SectionDocument.MetafileLockObject)
            {
                ResourceManager.MemorizedResource bin = ResourceMgr.GetBinary(this.Resource);
                if (bin == null)
                {
                    data = null;
                    innerKey = -1;
                    return false;
                }
                using (Stream stm = new MemoryStream(bin.ToByteArray()))
                {
                    using (BinaryReader reader = new BinaryReader(stm, System.Text.Encoding.Unicode))
                    {
                        innerKey = ResourceMgr.LocateInnerKey(Resource).Id;
                        data = RawImageResourceData.FromStream(reader);
                        return true;
                    }
                }
            }
		}
		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		/// <summary>
		/// The item's image in one of <paramref name="allowedFormats"/>: its own format when allowed, else converted to the
		/// first (112's section renderer reads images so).
		/// </summary>
		public GrapeCity.QuaveRen.Core.Document.ImageData ConvertImageData(GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat[] allowedFormats, bool fixRotation)
		{
			RawImageResourceData data;
			int innerKey;
			if (!GetBinaryData(out data, out innerKey))
				throw new InvalidOperationException("The item holds no image.");
			var stream = new MemoryStream();
			var bytes = data.Data as byte[];
			if (bytes != null)
				stream.Write(bytes, 0, bytes.Length);
			else
				using (var image = data.CreateImage())
					image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			stream.Position = 0;
			return new GrapeCity.QuaveRen.Core.Document.Drawing.Gc.GcImageConverterService(null).Convert(stream, allowedFormats, fixRotation);
		}

		public string Title { get; set; }
		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Desc { get; set; }

		/// <exclude />
		public RectangleF Bounds
		{
			get
			{
				return new RectangleF(_left, _top, _width, _height);
			}
		}
		internal abstract ResourcedCanvasItem Clone(ResourceManager targetResourceMgr);
		/// <exclude />
		public sealed override CanvasItem Clone()
		{
			throw new Exception("The method or operation is not available for resource canvas items.");
		}
	}

	/// <summary>
	/// Defines an abstract class for link objects.
	/// </summary>
	/// <remarks>
	/// Inherit from this class to create link objects
	/// not provided by QuaveRen.
	/// </remarks>
	public abstract class LinkItem : ResourcedCanvasItem, ILinkItem
	{
		/// <exclude />
		protected string _strLink = string.Empty;

		/// <exclude />
		protected LinkItem(CanvasType ctType) : base(ctType) {  }
		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Link
		{
			get { return ActionUtils.ProcessLink(_strLink); }
		}
		/// <exclude />
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"LinkItem Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Link: {4}",
				_left, _top, _width, _height, _strLink);
		}
	}
}
