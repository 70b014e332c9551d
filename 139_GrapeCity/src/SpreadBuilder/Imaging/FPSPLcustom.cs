/*
 * Sequential-layout pair of a 16-bit ichild and a 32-bit igroup.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder.Imaging
{
   [StructLayout(LayoutKind.Sequential)]
   internal struct FPSPLcustom
   {
      internal ushort ichild;
      internal uint igroup;
   }
}
