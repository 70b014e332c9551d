using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
  /// <summary>
  /// Allows to update existing Tiff image with api not provided with System.Drawing namespace.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Although System.Drawing namespace provides <see cref="PropertyItem"/> class to work with 
  /// image meta data, the actual data mapped to this class can not be saved when encoding to Tiff.
  /// That is why, this util uses some black magic to workaround this issue.
  /// </para>
  /// <para>
  /// How does it work? First of all, when updating image with <see cref="System.Drawing.Image.SetPropertyItem"/> method 
  /// by adding new property to Tiff image, it overrides TIFFCompression and TIFFGroup4Options properties too and the resulting 
  /// meta data is garbage. So, this util adds property info with different id, which is not used by Tiff image, but preserved 
  /// during save and adds valid information after the image has been saved. See <see cref="UpdateAddtionalTagsManually(Stream, CompressionScheme)"/>.
  /// </para>
  /// </remarks>
  internal sealed class TiffExportUtil
  {
    static readonly int T4OPTION = 0x124;
    static readonly int T6OPTION = 0x125;
    /// <summary>
    /// Placeholder ids that survive saving; UpdateAddtionalTagsManually later renames them to the
    /// real option tags.
    /// </summary>
    private static readonly int TEMP_T4OPTION = 6292;
    private static readonly int TEMP_T6OPTION = 6293;

    public static void WriteAdditionalTags(Bitmap image, CompressionScheme compressionScheme)
    {
      if (image == null)
        throw new ArgumentNullException("image");

      // Property items cannot be constructed directly, so one is copied from an embedded sample
      // image; without it no tags are written.
      PropertyItem prop = CreatePropertyItem();
      if (prop == null)
        return;

      // When true, the option tag is stored under a placeholder id so the encoder does not garble
      // the compression tags.
      bool bResult = ShouldUpdateAdditionalTagsManually(compressionScheme);

      if (compressionScheme == CompressionScheme.Ccitt3 ||
        (compressionScheme == CompressionScheme.Ccitt31D))
      {
        if (!IsTagPresent(image, T4OPTION))
        {
          if (bResult)
            prop.Id = TEMP_T4OPTION;
          else
            prop.Id = T4OPTION;

          prop.Type = (short)PropertyTagType.Long;
          prop.Len = 4;
          // Ccitt3 stores option value 0 and Ccitt31D stores 1, written little-endian into four
          // bytes.
          int filteroption = (compressionScheme == CompressionScheme.Ccitt3 ? 0 : 1);
          byte[] bytes = { (byte)filteroption, 0, 0, 0 };
          prop.Value = bytes;

          image.SetPropertyItem(prop);
        }
      }

      if (compressionScheme == CompressionScheme.Ccitt4)
      {
        if (!IsTagPresent(image, T6OPTION))
        {
          if (bResult)
            prop.Id = TEMP_T6OPTION;
          else
            prop.Id = T6OPTION;
          prop.Type = (short)PropertyTagType.Long;
          prop.Len = 4;
          byte[] bytes = { 0x00, 0x00, 0x00, 0x00 };
          prop.Value = bytes;

          image.SetPropertyItem(prop);
        }
      }

      // Tag 0x011C is set to 1 and tag 0x010A is set to 1, each only when absent; one PropertyItem
      // is reused for every tag.
      if (!IsTagPresent(image, 0x011C))
      {
        prop.Id = 0x011C;
        prop.Type = (short)PropertyTagType.Long;
        prop.Len = 4;
        byte[] bytes = { 0x01, 0x00, 0x00, 0x00 };
        prop.Value = bytes;

        image.SetPropertyItem(prop);
      }

      if (!IsTagPresent(image, 0x010a))
      {
        prop.Id = 0x010a;
        prop.Type = (short)PropertyTagType.Short;
        prop.Len = 2;
        byte[] bytes = { 0x01, 0x00 };
        prop.Value = bytes;

        image.SetPropertyItem(prop);
      }
    }

    public static void UpdateAddtionalTagsManually(Stream stream, CompressionScheme compression)
    {
      bool shouldProcess = ShouldUpdateAdditionalTagsManually(compression);

      // The file is patched in place, so the stream must allow seeking, reading and writing.
      if (shouldProcess && stream.CanSeek && stream.CanRead && stream.CanWrite)
      {
        if (compression == CompressionScheme.Ccitt3 || compression == CompressionScheme.Ccitt31D)
          UpdateAddtionalTagsManually(stream, TEMP_T4OPTION, T4OPTION);
        else if (compression == CompressionScheme.Ccitt4)
          UpdateAddtionalTagsManually(stream, TEMP_T6OPTION, T6OPTION);
      }
    }

    static void UpdateAddtionalTagsManually(Stream stream, int tempTag, int realTag)
    {
      // Flush first so the reads below see everything the encoder wrote.
      stream.Flush();
      BinaryReader reader = new BinaryReader(stream);
      BinaryWriter writer = new BinaryWriter(stream);
      long initialOffset = stream.Position;
      long currentOffset = initialOffset;
      stream.Position = 0;

      reader.ReadInt16(); //skip, not interested
      // Bytes 2 to 3 must read 42 for a TIFF header; anything else leaves the stream untouched.
      if (reader.ReadInt16() != 42)
        return;

      long dirOffset = reader.ReadInt32();
      while (dirOffset != 0 && dirOffset < stream.Length)
      {
        stream.Position = dirOffset;

        short numTags = reader.ReadInt16();
        long startReplace = dirOffset + 2;
        long startMove = startReplace;
        long foundTag = 0;

        // Directory entries are 12 bytes each; startMove tracks the slot just after the last entry
        // with an id below realTag.
        for (int i = 0; i < numTags; i++)
        {
          stream.Position = startReplace;
          short currentTag = reader.ReadInt16();
          if (currentTag < realTag)
            startMove = startReplace + 12; //2bytes tag id + 2 bytes data type + 4 byte len + 4 byte value

          if (currentTag == tempTag)
          {
            foundTag = startReplace;
            stream.Position = startReplace;// go back to overwrite
            // Renaming the placeholder to realTag may put the entry out of id order, so it is
            // moved below.
            writer.Write((short)realTag);
            break;
          }

          startReplace = startReplace + 12; //2bytes tag id + 2 bytes data type + 4 byte len + 4 byte value
        }

        // Example: entries 0x100, 0x103, 0x111, placeholder, so realTag 0x124 sorts after 0x111
        // and stays; if 0x140 preceded the placeholder, the entry shifts ahead of 0x140 to keep
        // ids ascending.
        if (!(foundTag == 0 || foundTag == startMove))
        {
          // read all data between startMove and startReplace
          int num = (int)(foundTag - startMove);
          stream.Position = startMove;
          byte[] inBetween = reader.ReadBytes(num);

          // read our tag data
          byte[] tagData = reader.ReadBytes(12);

          // go back to start of the data
          stream.Position = startMove;

          // write the found tag data first
          writer.Write(tagData);

          // then write what we read in between
          writer.Write(inBetween);
        }

        // The next-directory offset leads to the next frame's directory.
        stream.Position = dirOffset + 2 + numTags * 12;
        dirOffset = reader.ReadInt32();
      }
      // The caller's stream position is restored on every path that reaches here.
      stream.Position = initialOffset;
    }

    #region compatibility checks
    private static bool ShouldUpdateAdditionalTagsManually(CompressionScheme compression)
    {
      Version osVersion = Environment.OSVersion.Version;

      // Only Windows 7 and later, and only Ccitt3, Ccitt4 or None, take the placeholder route;
      // Ccitt31D never does.
      if (osVersion.Major > 6 || (osVersion.Major == 6 && osVersion.Minor >= 1)) // Win7 and later
      {
        if (compression == CompressionScheme.Ccitt3 || compression == CompressionScheme.Ccitt4)
          return true;

        return compression == CompressionScheme.None;
      }
      return false;
    }

    private static bool IsTagPresent(System.Drawing.Image image, int idTag)
    {
      for (int i = 0; i < image.PropertyIdList.Length; ++i)
        if (idTag == image.PropertyIdList[i])
          return true;
      return false;
    }
    #endregion

    #region static create
    private static PropertyItem CreatePropertyItem()
    {
      using (System.Drawing.Image image = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Export.Image.Resources.sample.tif")))
        if (image.PropertyItems.Length != 0)
          return image.PropertyItems[0];
      return null;
    }
    #endregion
  }
}
