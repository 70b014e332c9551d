using System;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff.Biff8.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	/// <summary>
	/// EXTSST: the lookup buckets of the shared strings; none are written, so a reader looks the
	/// strings up in the SST itself.
	/// </summary>
	internal class ExtSstRecordSerializer : RecordSerializer
	{
		private const short StringsPerBucket = 8;

		public ExtSstRecordSerializer() : base(RecordId.ExtSst)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)2);
			bw.Write(StringsPerBucket);
		}
	}

	/// <summary>
	/// EXTERNSHEET: the sheets (of this or other workbooks) that references name by index.
	/// </summary>
	internal class ExternSheetRecordSerializer : RecordSerializer
	{
		public ExternSheetRecordSerializer() : base(RecordId.ExternSheet)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			((Biff8ExternalData)((WorkbookContext)context).BiffExternalData).ExternSheet.ToStream(manager.BinaryWriter);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			((Biff8ExternalData)((WorkbookContext)context).BiffExternalData).ExternSheet = Biff8ExternalData.ExternSheetType.FromStream(manager.BinaryReader);
		}
	}

	/// <summary>
	/// EXTERNNAME: a name of the supporting workbook that the last SUPBOOK record gave.
	/// </summary>
	internal class ExternNameRecordSerializer : RecordSerializer
	{
		public ExternNameRecordSerializer() : base(RecordId.ExternName)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookIndexedItemContext nameContext = (WorkbookIndexedItemContext)context;
			Biff8ExternalData.SupBook book = (Biff8ExternalData.SupBook)((Biff8ExternalData)nameContext.BiffExternalData).SupBooks[nameContext.Index];
			((Biff8ExternalData.ExternName)book.ExternNames[nameContext.Index2]).ToStream(manager.BinaryWriter);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			Biff8ExternalData data = (Biff8ExternalData)((WorkbookContext)context).BiffExternalData;
			Biff8ExternalData.ExternName name = Biff8ExternalData.ExternName.FromStream(manager.BinaryReader);
			((Biff8ExternalData.SupBook)data.SupBooks[data.SupBooks.Count - 1]).ExternNames.Add(name);
		}
	}

	/// <summary>
	/// HIDEOBJ: how drawing objects are shown.
	/// </summary>
	internal class HideObjRecordSerializer : RecordSerializer
	{
		public HideObjRecordSerializer() : base(RecordId.HideObj)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)2);
			bw.Write((short)((WorkbookContext)context).Workbook.DisplayDrawingObjects);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader br = manager.BinaryReader;
			br.ReadInt16();
			((WorkbookContext)context).Workbook.DisplayDrawingObjects = (DisplayDrawingObjects)br.ReadInt16();
		}
	}

	/// <summary>
	/// FILESHARING: whether opening read-only is recommended and the hash of the password that
	/// opening for writing asks for; written only when either is set.
	/// </summary>
	internal class FileSharingRecordSerializer : RecordSerializer
	{
		public FileSharingRecordSerializer() : base(RecordId.FileSharing)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookData workbook = ((WorkbookContext)context).Workbook;
			if (!workbook.ReadOnlyRecommended && workbook.WriteProtectPasswordHash == 0)
				return;
			string user = workbook.WriteAccess ?? string.Empty;
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)(4 + 3 + user.Length * 2));
			bw.Write((ushort)(workbook.ReadOnlyRecommended ? 1 : 0));
			bw.Write(workbook.WriteProtectPasswordHash);
			Utility.WriteN2UnicodeString(bw, user);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorkbookData workbook = ((WorkbookContext)context).Workbook;
			BinaryReader br = manager.BinaryReader;
			int size = br.ReadUInt16();
			long end = br.BaseStream.Position + size;
			workbook.ReadOnlyRecommended = br.ReadUInt16() != 0;
			workbook.WriteProtectPasswordHash = br.ReadUInt16();
			br.BaseStream.Position = end;
		}
	}

	/// <summary>
	/// MSODRAWINGGROUP: the drawing group of the workbook: its drawing and shape counts and the
	/// store of its pictures. Reading keeps the group as the file had it and takes its pictures.
	/// </summary>
	internal sealed class MsoDrawingGroupRecordSerializer : RecordSerializer
	{
		public MsoDrawingGroupRecordSerializer() : base(RecordId.MsoDrawingGroup)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookData workbook = ((WorkbookContext)context).Workbook;
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			WriteHeader(bw, 0x0F, 0xF000, 0);
			Label group = new Label(bw.BaseStream.Position - 4);

			// The drawing of each worksheet holds its shapes and one group shape.
			int drawings = workbook.Worksheets.Count;
			int shapes = 0;
			foreach (WorksheetData worksheet in workbook.Worksheets)
				shapes += worksheet.Shapes.Count + 1;
			WriteHeader(bw, 0x00, 0xF006, 16 + 8 * drawings);
			bw.Write((uint)((drawings + 1) << 10));
			bw.Write(drawings + 1);
			bw.Write(shapes);
			bw.Write(drawings);
			for (int i = 0; i < drawings; i++)
			{
				bw.Write(i + 1);
				bw.Write(workbook.Worksheets[i].Shapes.Count + 1);
			}

			ImageTable images = workbook.UniqueImages;
			if (images.Count > 0)
			{
				WriteHeader(bw, 0x0F | (images.Count << 4), 0xF001, 0);
				Label store = new Label(bw.BaseStream.Position - 4);
				for (int i = 0; i < images.Count; i++)
					WriteImage(bw, images[i]);
				store.WriteInt32(bw);
			}
			group.WriteInt32(bw);
			new ByteSplitter(stream.ToArray()).Write(manager.BinaryWriter, RecordId.MsoDrawingGroup);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorkbookData workbook = ((WorkbookContext)context).Workbook;
			byte[] data = new ByteSplitter().Read(manager.BinaryReader, (ushort)Id);
			ShapeGroupHelper helper = new ShapeGroupHelper(data);
			workbook.ShapeGroupHelper = helper;
			workbook.MsoDrawingGroup = helper;
			for (int i = 0; i < helper.UniqueImages.Count; i++)
				workbook.UniqueImages.Add(helper.UniqueImages[i]);
		}

		/// <summary>
		/// A store entry (BSE) and its picture record, with the picture's checksum as its id.
		/// </summary>
		private static void WriteImage(BinaryWriter bw, UniqueImage image)
		{
			ushort blipType = BlipRecordType(image.Type);
			ushort instance = BlipInstance(image.Type);
			int blipLength = 8 + 16 + 1 + image.Data.Length;
			WriteHeader(bw, 0x02 | ((int)image.Type << 4), 0xF007, 36 + blipLength);
			bw.Write((byte)image.Type);
			bw.Write((byte)image.Type);
			WriteId(bw, image);
			bw.Write((ushort)0xFF);
			bw.Write(blipLength);
			bw.Write(image.RefCount);
			bw.Write(0);
			bw.Write((byte)0);
			bw.Write((byte)0);
			bw.Write((byte)0);
			bw.Write((byte)0);
			WriteHeader(bw, instance << 4, blipType, 16 + 1 + image.Data.Length);
			WriteId(bw, image);
			bw.Write((byte)0xFF);
			bw.Write(image.Data);
		}

		private static void WriteId(BinaryWriter bw, UniqueImage image)
		{
			for (int i = 0; i < 4; i++)
				bw.Write(image.Crc.Value[i].Value);
		}

		private static ushort BlipRecordType(UniqueImage.PictureType type)
		{
			switch (type)
			{
				case UniqueImage.PictureType.Jpg: return 0xF01D;
				case UniqueImage.PictureType.Bmp: return 0xF01F;
				case UniqueImage.PictureType.Emf: return 0xF01A;
				default: return 0xF01E;
			}
		}

		private static ushort BlipInstance(UniqueImage.PictureType type)
		{
			switch (type)
			{
				case UniqueImage.PictureType.Jpg: return 0x46A;
				case UniqueImage.PictureType.Bmp: return 0x7A8;
				case UniqueImage.PictureType.Emf: return 0x3D4;
				default: return 0x6E0;
			}
		}

		private static void WriteHeader(BinaryWriter bw, int instanceAndVersion, int type, int size)
		{
			bw.Write((ushort)instanceAndVersion);
			bw.Write((ushort)type);
			bw.Write((uint)size);
		}
	}
}
