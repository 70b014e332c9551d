using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DrawingGroupRecord
    {
        /// <summary>
        /// Largest id in the drawing group.
        /// </summary>
        public ShapeId spidMax;

		public uint cidcl;

        /// <summary>
        /// Number of shapes saved (including one per drawing and one per group).
        /// </summary>
        public uint cspSaved;

        /// <summary>
        /// Number of drawings saved.
        /// </summary>
        public uint cdgSaved;
    }
}
