using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder.Imaging
{
   /// <summary>
   /// Drawing group header; spidMax holds the last shape id given out.
   /// </summary>
   [StructLayout(LayoutKind.Sequential)]
   internal struct FDGGcustom
   {
      public FPSPLcustom spidMax; /* The shape id that was last given out (1-origin). */
      public uint cidcl; /* The count of id clusters (i.e. the dimgDggLeft record in the Escher data).
         ** When writing to a file, set this number to be one greater than the maximum
         ** floating point drawing group number.
         */
      public uint cspSaved; /* The count of shapes located in files saved with this drawing group. */
      public uint cdgSaved; /* The number of drawings saved with the file.
         ** When writing to a file, set this number to be one greater than the
         ** number in fidcl that connotes the highest drawing number saved
         ** with the drawing group. */
   }
}
