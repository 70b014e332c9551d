using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents cylindric tube shape
    /// </summary>
    public class CylindricShape3D : Shape3D
    {
        /// <summary>
        /// Without NPlanes the mesh uses CylMesh's default tessellation. Otherwise NPlanes + 1 is
        /// passed over the full 0 to 360 degrees, so 6 becomes 7.
        /// </summary>
        internal override MeshInfo CreateMeshInfo()
        {
            if (!this.NPlanes.HasValue)
                return CylMesh.CreateMeshInfo(_loc, _sz);
            else
                return CylMesh.CreateMeshInfo(_loc, _sz, this.NPlanes.Value + 1, 0, 360, true);
        }

        #region dependency properties

        /// <summary>
        /// Identifies the <see cref="NPlanes"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NPlanesProperty =
            DependencyProperty.Register("NPlanes", typeof(int?), typeof(CylindricShape3D), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets number of planes for mesh generation.
        /// </summary>
        public int? NPlanes
        {
            get { return (int?)GetValue(NPlanesProperty); }
            set { SetValue(NPlanesProperty, value); }
        }

        #endregion
    }
}
