using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder.Imaging
{
   /// <summary>
   /// Blip store entry describing one picture; SizeOf gives its written size in bytes.
   /// </summary>
   [StructLayout(LayoutKind.Sequential)]
   internal struct FBSE
   {
      public MSOBLIPTYPE btWin32; // BLIP type on Windows
      public MSOBLIPTYPE btMacOS; // BLIP type on Macintosh
      /// <summary>
      /// Identifier of the picture, 16 bytes when written.
      /// </summary>
      public byte[] rgbUid; // Identifier of the BLIP: An MD4 message digest
      public short tag; // An optional resource tag for the BLIP.
      public uint size; // The size in bytes of the associated BLIP.
      public uint cRef; // Reference count on this BLIP.
      public int foDelay; // File offset in the Delay stream where the BLIP is stored, if applicable, otherwise msofoNil.
      public MSOBLIPUSAGE usage; // How this BLIP is used
      public byte cbName; // the length of the BLIP name, in bytes (including NULL terminator).
      public byte unused2;
      public byte unused3;

      
      /// <summary>
      /// Field sizes add to 36 when rgbUid is written as 16 bytes.
      /// </summary>
      public const int SizeOf = 36;
   }
}
