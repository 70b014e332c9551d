namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents simple sphere shape
    /// </summary>
    public class SphericalShape3D : Shape3D
    {
        /// <summary>
        /// Built from the location and size set in Render; Point style makes these a cube.
        /// </summary>
        internal override MeshInfo CreateMeshInfo()
        {
            return SphereMesh.CreateMeshInfo(_loc, _sz);
        }
    }
}
