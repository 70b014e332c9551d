namespace GrapeCity.SpreadBuilder.Imaging
{
   /// <summary>
   /// Header before picture data: a 16-byte identifier and a one-byte tag.
   /// </summary>
   internal struct MSOPNGHeader
   {
      /// <summary>
      /// w16
      /// </summary>
      public byte[] m_rgbUid;
      /// <summary>
      /// b
      /// </summary>
      public byte m_bTag;

      
      /// <summary>
      /// 16 bytes of identifier plus the one-byte tag.
      /// </summary>
      public const int SizeOf = 17; // 16 + 1
   }
}
