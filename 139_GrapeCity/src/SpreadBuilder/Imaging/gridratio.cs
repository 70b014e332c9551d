/*
 * Sequential layout of left, top, right and bottom grid edges, each an int index with a short
 * offset.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder.Imaging
{
   [StructLayout(LayoutKind.Sequential)]
   internal struct gridratio
   {
      public int colL;
      public short dxL;
      public int rwT;
      public short dyT;
      public int colR;
      public short dxR;
      public int rwB;
      public short dyB;
   }
}
