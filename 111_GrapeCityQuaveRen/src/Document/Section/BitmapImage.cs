/*
 * Serializes a bitmap canvas item as its bounds, then the image, then its title and description.
 * Files older than version 4 hold the image bytes inline, and reading them registers the image
 * with ResourceMgr to get a resource key. Newer files store only that key.
 */
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Section
{
	public abstract class BitmapImage : ResourcedCanvasItem
	{
		protected BitmapImage(IImageConverterService imageConverterService, CanvasType canvasType) : base(imageConverterService, canvasType)
		{
		}

		protected BitmapImage(IImageConverterService imageConverterService, CanvasType canvasType, 
			float left, float top, float width, float height) 
			: base(imageConverterService, canvasType, left, top, width, height)
		{
		}

		protected override string ImageTypeName()
		{
			return "System.Drawing.Bitmap";
		}

		/// <summary>
		/// Reading begins directly at the bounds, so whatever base.Write emits must already have
		/// been consumed before this runs, or every following field is misaligned.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			ReadBounds(reader, fileVersion);
			if (fileVersion < 4)
			{
				var bitmap = GrapeCity.QuaveRen.Document.Drawing.Image.RdfRead(reader, false);
				Resource = ResourceMgr.Add(bitmap);
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}
			ReadTitleAndDescription(reader, fileVersion);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			WriteBounds(writer, fileVersion);

			if (fileVersion < 4)
			{
				var bytes = ResourceMgr.GetImageBytes(Resource);
				BinaryExtensions.WriteArray(writer, bytes);
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}
			WriteTitleAndDescription(writer, fileVersion);
		}
	}
}
