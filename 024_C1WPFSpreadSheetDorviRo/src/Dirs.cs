/*
 * Unit vectors along the positive and negative X, Y and Z axes, shared as named directions.
 */
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal class Dirs
    {
        /// <summary>
        /// These fields are static but not readonly, so assigning to one changes it for every
        /// caller.
        /// </summary>
        public static Vector3D Left = new Vector3D(-1, 0, 0);
        public static Vector3D Right = new Vector3D(1, 0, 0);
        public static Vector3D Up = new Vector3D(0, 1, 0);
        public static Vector3D Down = new Vector3D(0, -1, 0);
        public static Vector3D Front = new Vector3D(0, 0, 1);
        public static Vector3D Back = new Vector3D(0, 0, -1);
    }
}
