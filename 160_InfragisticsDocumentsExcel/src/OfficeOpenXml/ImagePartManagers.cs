using System.IO;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel;

namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>
	/// A picture of a document (xl/media/imageN.ext): read as its bytes with the format of its
	/// kind (<see cref="ImageData"/>), and written from such data. Each kind differs in its
	/// content type and file extension.
	/// </summary>
	internal abstract class ImagePartManagerBase : PartManagerBase
	{
		private const string ImageRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
		private const string StrictImageRelationshipType = "http://purl.oclc.org/ooxml/officeDocument/relationships/image";

		private readonly string contentType;
		private readonly string extension;
		private readonly Infragistics.Imaging.ImageFormat format;

		protected ImagePartManagerBase(string contentType, string extension, Infragistics.Imaging.ImageFormat format)
		{
			this.contentType = contentType;
			this.extension = extension;
			this.format = format;
		}

		/// <summary>The relationship type of a picture in the conformance class.</summary>
		internal static string GetImageRelationshipType(ST_ConformanceClass conformance)
		{
			return conformance == ST_ConformanceClass.Strict ? StrictImageRelationshipType : ImageRelationshipType;
		}

		public override string ContentType { get { return this.contentType; } }

		public override string RelationshipType
		{
			get { return GetImageRelationshipType(this.DocumentManager != null ? this.DocumentManager.Conformance : ST_ConformanceClass.Transitional); }
		}

		/// <summary>The name of a workbook's picture part of this kind.</summary>
		public string BaseExcelPartName { get { return "/xl/media/image." + this.extension; } }

		public override string BasePartName { get { return this.BaseExcelPartName; } }

		public override bool IsSinglePart { get { return false; } }

		/// <summary>The format of the pictures of a part name of this kind.</summary>
		public Infragistics.Imaging.ImageFormat GetFormat(string partName)
		{
			return this.format;
		}

		public override WorkItem<object> Load()
		{
			using (MemoryStream data = new MemoryStream())
			{
				this.PartStream.CopyTo(data);
				return WorkItem.FromResult<object>(new ImageData(this.format, data.ToArray()));
			}
		}

		public override WorkItem Save(object context)
		{
			ImageData imageData = context as ImageData;
			if (imageData != null)
				this.PartStream.Write(imageData.Data, 0, imageData.Data.Length);
			return null;
		}
	}

	internal sealed class PngPartManager : ImagePartManagerBase
	{
		public static readonly PngPartManager Instance = new PngPartManager();

		private PngPartManager() : base("image/png", "png", Infragistics.Imaging.ImageFormat.Png) { }
	}

	internal sealed class JpegPartManager : ImagePartManagerBase
	{
		public static readonly JpegPartManager Instance = new JpegPartManager();

		private JpegPartManager() : base("image/jpeg", "jpeg", Infragistics.Imaging.ImageFormat.Jpeg) { }
	}

	internal sealed class GifPartManager : ImagePartManagerBase
	{
		public static readonly GifPartManager Instance = new GifPartManager();

		private GifPartManager() : base("image/gif", "gif", Infragistics.Imaging.ImageFormat.Gif) { }
	}

	internal sealed class TiffPartManager : ImagePartManagerBase
	{
		public static readonly TiffPartManager Instance = new TiffPartManager();

		private TiffPartManager() : base("image/tiff", "tiff", Infragistics.Imaging.ImageFormat.Tiff) { }
	}

	internal sealed class EmfPartManager : ImagePartManagerBase
	{
		public static readonly EmfPartManager Instance = new EmfPartManager();

		private EmfPartManager() : base("image/x-emf", "emf", Infragistics.Imaging.ImageFormat.Emf) { }
	}

	internal sealed class WmfPartManager : ImagePartManagerBase
	{
		public static readonly WmfPartManager Instance = new WmfPartManager();

		private WmfPartManager() : base("image/x-wmf", "wmf", Infragistics.Imaging.ImageFormat.Wmf) { }
	}

	/// <summary>Bitmaps: as .bmp files, or as device-independent bitmaps (.dib) without the file header.</summary>
	internal sealed class BmpPartManager : ImagePartManagerBase
	{
		public static readonly BmpPartManager BmpInstance = new BmpPartManager("bmp", Infragistics.Imaging.ImageFormat.Bmp);

		public static readonly BmpPartManager DibInstance = new BmpPartManager("dib", Infragistics.Imaging.ImageFormat.Dib);

		private BmpPartManager(string extension, Infragistics.Imaging.ImageFormat format) : base("image/bmp", extension, format) { }
	}

	/// <summary>
	/// The ribbon customization of a document (customUI): Office 2007's (customUI.xml) and
	/// Office 2010's (customUI14.xml). The part is kept as its bytes in the document's cache,
	/// which the workbook keeps between load and save.
	/// </summary>
	internal abstract class OfficeExtensibilityPartManagerBase : PartManagerBase
	{
		public override string ContentType { get { return "application/xml"; } }

		protected abstract OfficeExtensibilityCache GetCache(OfficeDocumentManager documentManager);

		public override WorkItem<object> Load()
		{
			using (MemoryStream data = new MemoryStream())
			{
				this.PartStream.CopyTo(data);
				OfficeExtensibilityCache cache = this.GetCache(this.DocumentManager);
				if (cache != null)
					cache.Data = data.ToArray();
				return WorkItem.FromResult<object>(cache);
			}
		}

		public override WorkItem Save(object context)
		{
			OfficeExtensibilityCache cache = this.GetCache(this.DocumentManager);
			if (cache != null && cache.Data != null)
				this.PartStream.Write(cache.Data, 0, cache.Data.Length);
			return null;
		}
	}

	internal sealed class Office2007ExtensibilityPartManager : OfficeExtensibilityPartManagerBase
	{
		public static readonly Office2007ExtensibilityPartManager Instance = new Office2007ExtensibilityPartManager();

		private Office2007ExtensibilityPartManager() { }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility"; } }

		public override string BasePartName { get { return "/customUI/customUI.xml"; } }

		protected override OfficeExtensibilityCache GetCache(OfficeDocumentManager documentManager)
		{
			return documentManager.Office2007Extensibility;
		}
	}

	internal sealed class Office2010ExtensibilityPartManager : OfficeExtensibilityPartManagerBase
	{
		public static readonly Office2010ExtensibilityPartManager Instance = new Office2010ExtensibilityPartManager();

		private Office2010ExtensibilityPartManager() { }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2007/relationships/ui/extensibility"; } }

		public override string BasePartName { get { return "/customUI/customUI14.xml"; } }

		protected override OfficeExtensibilityCache GetCache(OfficeDocumentManager documentManager)
		{
			return documentManager.Office2010Extensibility;
		}
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	/// <summary>The bytes of a document's ribbon customization part, kept from load to save.</summary>
	internal sealed class OfficeExtensibilityCache
	{
		internal byte[] Data { get; set; }
	}

	internal partial class OfficeDocumentManager
	{
		/// <summary>The Office 2007 ribbon customization of the document.</summary>
		internal OfficeExtensibilityCache Office2007Extensibility { get; set; }

		/// <summary>The Office 2010 ribbon customization of the document.</summary>
		internal OfficeExtensibilityCache Office2010Extensibility { get; set; }

		/// <summary>True once a part held content this library does not support.</summary>
		internal bool HasUnsupportedContent { get; private set; }

		internal void OnUnsupportedContentDetected()
		{
			this.HasUnsupportedContent = true;
		}
	}
}
