using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
    internal sealed class TiffExportUtil
    {
        /// <summary>
        /// These are the standard TIFF T4Options and T6Options tag ids. The temporary ids only need
        /// to differ from them and be above every real tag, so the rewritten entry has to be moved
        /// back into sorted order.
        /// </summary>
        private static readonly int T4OPTION = 292;
        private static readonly int T6OPTION = 293;

        private static readonly int TEMP_T4OPTION = 6292;
        private static readonly int TEMP_T6OPTION = 6293;

        //We 'remove' additional mystery tags by saving them with an alternate id. 
        //We then manually update the id of the tag in the saved image files to be the correct value.
        public static void WriteAdditionalTags(Bitmap image, CompressionScheme compressionScheme)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // One template item is borrowed from a bundled image and reused for every tag, because
            // PropertyItem has no public constructor. With no template, no tags are written.
            PropertyItem item = CreatePropertyItem();

            if (item == null)
            {
                return;
            }

            Boolean shouldUpdateManually = ShouldUpdateAdditionalTagsManually(compressionScheme);

            // Add T4 Option tag if not exist and compression is CCITT3 or none
            if (compressionScheme == CompressionScheme.Ccitt3 || (CompressionScheme.None == compressionScheme))
            {
                if (!IsTagPresent(image, T4OPTION))
                {
                    if (shouldUpdateManually)
                    {
                        item.Id = TiffExportUtil.TEMP_T4OPTION;
                    }
                    else
                    {
                        item.Id = T4OPTION;
                    }

                    item.Type = 4; // 4 byte unsigned integer

                    item.Len = 4; // 4 bytes
                    // A value of 0 marks Ccitt3 as plain 1D coding. For None, the value is 1.
                    byte bData =
                        (byte)(compressionScheme == CompressionScheme.Ccitt3 ? 0 : 1);
                    item.Value = new byte[] { bData, 0, 0, 0 };
                    image.SetPropertyItem(item);
                }
            }

            // Add T6 Option tag if not exist and compression is CCITT4
            if (compressionScheme == CompressionScheme.Ccitt4 && !IsTagPresent(image, T6OPTION))
            {

                if (shouldUpdateManually)
                {
                    item.Id = TiffExportUtil.TEMP_T6OPTION;
                }
                else
                {
                    item.Id = T6OPTION;
                }
                item.Type = 4; // 4 byte unsigned integer
                item.Len = 4; // 4 bytes
                item.Value = new byte[4] { 0, 0, 0, 0 }; // No-compression mode, default
                image.SetPropertyItem(item);
            }


            // Add PlanarConfiguration tag if not exist
            if (!IsTagPresent(image, 284))
            {
                item.Id = 284;
                item.Type = 4; // 4 byte unsigned integer
                item.Len = 4; // 4 bytes
                item.Value = new byte[4] { 1, 0, 0, 0 }; // Chunky format
                image.SetPropertyItem(item);
            }

            // Add FillOrder tag if not exist
            if (!IsTagPresent(image, 266))
            {
                item.Id = 266;
                item.Type = 3;// 2 byte unsigned short
                item.Len = 2; // 2 bytes       
                item.Value = new byte[2] { 1, 0 }; // Most significant bit first
                image.SetPropertyItem(item);
            }
        }

        public static void UpdateAddtionalTagsManually(Stream stream, CompressionScheme compression)
        {

           
            if (ShouldUpdateAdditionalTagsManually(compression))
            {
                // The patch needs to read and write in place. A forward-only stream is left
                // unpatched without error.
                if (stream.CanSeek && stream.CanRead && stream.CanWrite)
                {

                    if (compression == CompressionScheme.Ccitt3 || compression == CompressionScheme.None) {

                        //We need the temporary values (TEMP_T4OPTION and TEMP_T6OPTION) to be different 
                        //from the actual tag (T4OPTION or T6OPTION) we save in the tiff files
                        UpdateAddtionalTagsManually(stream, TEMP_T4OPTION, T4OPTION);
                    }
                    else if (compression == CompressionScheme.Ccitt4)
                    {
                        UpdateAddtionalTagsManually(stream, TEMP_T6OPTION, T6OPTION);      
                    }
                  
                    
                }
                
            }
        }

        private static void UpdateAddtionalTagsManually(Stream stream, int tempTag, int realTag)
        {
            // Flush the stream to ensure there is nothing in it's internal buffer before we use it.
            // This ensures the file is written before we reset the position to the beginning.
            stream.Flush(); 

            BinaryReader reader = new BinaryReader(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            // The caller's position is restored at the end, but not when the early return for a
            // wrong version is taken.
            long lKeepCursorPosition = stream.Position;
            stream.Position = 0;

            // Values are read as little-endian whatever the byte order mark says, so a big-endian
            // file would fail the 42 check and be skipped.
            Int16 magic = reader.ReadInt16(); // byte order
            Int16 ver = reader.ReadInt16();
            if (ver != 42)
            {
                return;
            }

            Int64 lFileOffsetNextIFD;
            Int32 iFileOffsetIFD = (Int32)reader.ReadInt32();
            Int64 lOffset;
            lFileOffsetNextIFD = iFileOffsetIFD;
            // Every directory is handled, following the next-directory offsets.
            while (lFileOffsetNextIFD != 0 && lFileOffsetNextIFD < stream.Length)
            {
                stream.Position = lFileOffsetNextIFD;

                Int16 numberTags = reader.ReadInt16(); // the number of directories in the tiff file indicating the number of
                // 12-byte bocks to follow
                Int64 lFileOffsetTagsStart = lFileOffsetNextIFD + 2;

                //Remove the temporary tag values which were saved to prevent the TIFF from getting corrupted.  We
                //manually replace the tag value with the correct value here after the tiff file has been written.

                Int64 lOffsetInsertHere = lFileOffsetTagsStart;
                Int64 lOffsetToMove = 0;
                for (int i = 0; i < numberTags; i++)
                {

                    lOffset = lFileOffsetTagsStart + (long)i * 12;
                    stream.Position = lOffset;
                    Int16 tag = reader.ReadInt16();
                    // Directory entries must be sorted by tag, so this tracks the slot right after
                    // the last tag below the real id. The relabelled entry moves there.
                    if (tag < realTag)
                    {
                        lOffsetInsertHere = lOffset + 12;
                    }

                    if (tag == tempTag)
                    {
                        lOffsetToMove = lOffset;
                        stream.Position = lOffset;
                        System.UInt16 temp = (UInt16)realTag;
                        writer.Write(temp);
                        break;
                    }
                }

                if (lOffsetToMove != 0 && lOffsetToMove != lOffsetInsertHere)
                {
                    // The entries between the slot and the found entry shift down by 12 bytes, and
                    // the found entry takes the slot. The entry count stays the same.
                    int nBytesToInsertBefore = (int)(lOffsetToMove - lOffsetInsertHere);
                    stream.Position = lOffsetInsertHere;
                    byte[] bytesToMove = reader.ReadBytes(nBytesToInsertBefore);
                    byte[] updatedTag = reader.ReadBytes(12);
                    stream.Position = lOffsetInsertHere;
                    writer.Write(updatedTag);
                    writer.Write(bytesToMove);
                }

                // position the stream at the location that will hold the offset (in the file) to the next directory
                stream.Position = lFileOffsetTagsStart + (numberTags * 12);
                lFileOffsetNextIFD = reader.ReadInt32();
            }

            stream.Position = lKeepCursorPosition;
         
        }


        static bool ShouldUpdateAdditionalTagsManually(CompressionScheme compression)
        {
            // This checks the OS version, 6.1 and up, as the code states. On earlier systems the
            // real tag ids are written directly.
            Version v = Environment.OSVersion.Version;

            //Only update on Windows 7 and later
            return (
                        ((v.Major > 6) || ((v.Major == 6) && (v.Minor >= 1))) 
                        && (     (compression == CompressionScheme.Ccitt3)
                            ||  (compression == CompressionScheme.Ccitt4)
                            ||  (compression == CompressionScheme.None)
                           )
                   );


        }

        private static bool IsTagPresent(System.Drawing.Image image, int idTag)
        {
            for (int i = 0; i < image.PropertyIdList.Length; i++)
            {
                if (idTag == image.PropertyIdList[i])
                {
                    return true;
                }
            }
            return false;
        }

        private static PropertyItem CreatePropertyItem()
        {
            // The template comes only from the resource image's first property item. Its id, type
            // and value are all overwritten before use.
            System.Drawing.Image img = Resources.sample;
            if (img.PropertyItems.Length > 0)
            {
                return img.PropertyItems[0];
            }
            return null;
        }
    }
}
