/*
 * Builds the workbook-level drawing group data and writes it under RecordId.MsoDrawingGroup. It
 * reads that data back from records with id 235 into a ShapeGroupHelper. Without a helper, Write
 * builds the container, the drawing information and the image store from scratch. With a helper,
 * it reuses the bytes captured before and after the images and regenerates only the image store
 * between them. Sizes are written as 0 and filled in through labels once each body is known.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing
{
	internal class MsoDrawingGroup
	{
		private static void WriteDrawingInformation(BinaryWriter bw, TemplateProcessingContext context, short shapesCount, short drawingsCount)
		{
			uint num = 1u;
			// The drawing count is shifted left by 10 above the 1 in the low bits, so one drawing
			// gives 1025.
			num |= (uint)((int)drawingsCount << 10);
			bw.Write(num);
			// drawingsCount + 1 is an int, so 4 bytes are written here, the same as the fields
			// after it.
			bw.Write(drawingsCount + 1);
			bw.Write((int)(shapesCount + drawingsCount));
			bw.Write((int)drawingsCount);
			for (int i = 0; i < (int)drawingsCount; i++)
			{
				bw.Write(i + 1);
				// Each drawing writes one pair: its number counting from 1, and its sheet's shape
				// count plus one.
				bw.Write(((Worksheet)context.Sheets[i]).Shapes.Count + 1);
			}
		}

		public static ShapeGroupHelper Read(BinaryReader mainbr)
		{
			ByteSplitter byteSplitter = new ByteSplitter();
			byte[] array = byteSplitter.Read(mainbr, 235);
			// MemoryStream.ToArray returns a new array, so the helper holds a copy of the bytes
			// read.
			return new ShapeGroupHelper(new MemoryStream(array).ToArray());
		}

		public static void Write(TemplateProcessingContext context)
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryWriter output = context.Output;
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			if (context.ShapeGroupHelper == null)
			{
				WriteCommonHeader(binaryWriter, 15, 61440, 0);
				Label label = new Label(binaryWriter.BaseStream.Position - 4);
				WriteCommonHeader(binaryWriter, 0, 61446, 0);
				Label label2 = new Label(binaryWriter.BaseStream.Position - 4);
				WriteDrawingInformation(binaryWriter, context, 1, 1);
				label2.WriteInt32(binaryWriter);
				WriteImages(binaryWriter, context);
				label.WriteInt32(binaryWriter);
			}
			else
			{
				// The size field's offset comes from the helper, so the captured data's own size
				// field is the one filled in after the new images are written.
				Label label3 = new Label(context.ShapeGroupHelper.DggSizePosition);
				binaryWriter.Write(context.ShapeGroupHelper.PreBlipData);
				WriteImages(binaryWriter, context);
				binaryWriter.Write(context.ShapeGroupHelper.PostBlipData);
				label3.WriteInt32(binaryWriter);
			}
			new ByteSplitter(memoryStream.ToArray()).Write(output, RecordId.MsoDrawingGroup);
		}

		private static void WriteImages(BinaryWriter bw, TemplateProcessingContext context)
		{
			if (context.UniqueImages.Count > 0)
			{
				// The instance field of the image store header holds the image count, shifted above
				// the version bits, ORed with version 15.
				WriteCommonHeader(bw, 15 | (context.UniqueImages.Count << 4), 61441, 0);
				Label label = new Label(bw.BaseStream.Position - 4);
				for (int i = 0; i < context.UniqueImages.Count; i++)
				{
					WriteImage(context.UniqueImages[i], bw);
				}
				label.WriteInt32(bw);
			}
		}

		private static void WriteCrc(BinaryWriter bw, ImageCrc crc)
		{
			for (int i = 0; i < 4; i++)
			{
				bw.Write((uint)crc.Value[i].Value);
			}
		}

		private static void WriteImage(UniqueImage image, BinaryWriter bw)
		{
			WriteCommonHeader(bw, 82, 61447, 0);
			Label label = new Label(bw.BaseStream.Position - 4);
			bw.Write((ushort)1285);
			WriteCrc(bw, image.Crc);
			bw.Write((ushort)255);
			// ModifyedLabel gets the offset of the uint written as 0 just below, and CountPosition
			// marks where the inner record begins. It is filled in last, after both size labels.
			ModifyedLabel modifyedLabel = new ModifyedLabel(bw.BaseStream.Position);
			bw.Write(0u);
			bw.Write(1u);
			bw.Write(0L);
			modifyedLabel.CountPosition = bw.BaseStream.Position;
			WriteCommonHeader(bw, 18080, 61469, 0);
			Label label2 = new Label(bw.BaseStream.Position - 4);
			WriteCrc(bw, image.Crc);
			bw.Write((byte)255);
			bw.Write(image.Data);
			label.WriteInt32(bw);
			label2.WriteInt32(bw);
			modifyedLabel.WriteInt32(bw);
		}

		private static void WriteCommonHeader(BinaryWriter bw, int instAndVer, int type, int size)
		{
			bw.Write((ushort)instAndVer);
			bw.Write((ushort)type);
			bw.Write((uint)size);
		}
	}
}
