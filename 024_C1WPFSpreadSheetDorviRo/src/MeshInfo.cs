/*
 * Holds a mesh as plain arrays (positions, normals, texture coordinates, triangle indices, outline
 * points) and turns them into a WPF MeshGeometry3D on demand. Meshes are built up piece by piece
 * with MergeMesh, moved with Transform and finally converted with CreateMesh. MergeMesh
 * concatenates the arrays and shifts the second mesh's triangle indices so they still point at its
 * own vertices. Because the struct holds only array references, copies of a MeshInfo share the
 * same arrays, so Transform on one copy is seen through every copy.
 */
using System.Windows;
using System.Security;
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal struct MeshInfo
    {
        #region Static
        /// <summary>
        /// Every array is null here, so IsEmpty reports true for it.
        /// </summary>
        public static MeshInfo Empty = new MeshInfo();
        #endregion Static

        #region MELD Data types fields
        public Point3D[] Positions;
        public Vector3D[] Normals;
        public Int32[] TriangleIndices;
        public Point[] TextureCoordinates;
        public Point3D[] OutlinePoints;
        #endregion MELD Data types fields

        #region Utilities
        public bool IsEmpty
        {
            get
            {
                // Only Positions and OutlinePoints count; a mesh that holds just normals or
                // indices still reports empty.
                return Positions == null && OutlinePoints == null;
            }
            set
            {
                Positions = null;
                OutlinePoints = null;
            }
        }
        public MeshGeometry3D CreateMesh()
        {
            // Each non-null array is copied into a new WPF collection and a null array leaves that
            // property null; OutlinePoints are not carried into the result.
            return new MeshGeometry3D()
            {
                Positions = Positions == null ? null : new Point3DCollection(Positions),
                Normals = Normals == null ? null : new Vector3DCollection(Normals),
                TextureCoordinates = TextureCoordinates == null ? null : new PointCollection(TextureCoordinates),
                TriangleIndices = TriangleIndices == null ? null : new Int32Collection(TriangleIndices)
            };
        }
        public void Transform(Matrix3D m)
        {
            // Matrix3D.Transform rewrites the arrays in place; vectors are transformed without the
            // translation part, so normals are only rotated or scaled and are not renormalized
            // afterwards.
            if (Positions != null) m.Transform(Positions);
            if (Normals != null) m.Transform(Normals);
        }
        #endregion

        #region Private Utilities
        /// <summary>
        /// These counts treat a null array as length zero, which lets MergeMesh combine meshes
        /// where either side lacks some arrays.
        /// </summary>
        int NPositions { get { if (Positions != null) return Positions.Length; else return 0; } }
        int NNormals { get { if (Normals != null) return Normals.Length; else return 0; } }
        int NTriangleIndices { get { if (TriangleIndices != null) return TriangleIndices.Length; else return 0; } }
        int NTextureCoordinates { get { if (TextureCoordinates != null) return TextureCoordinates.Length; else return 0; } }
        #endregion Private Utilities

        #region Merging Utility
        /// <summary>
        /// Merges the specified meshes together.
        /// </summary>
        /// <param name="mesh1">The first mesh.</param>
        /// <param name="mesh2">The second mesh.</param>
        /// <returns>The merge mesh</returns>
        public static MeshInfo MergeMesh(MeshInfo mesh1, MeshInfo mesh2)
        {
            MeshInfo mesh = new MeshInfo();

            int
                position1N = mesh1.NPositions,
                position2N = mesh2.NPositions,
                normal1N = mesh1.NNormals,
                normal2N = mesh2.NNormals,
                texture1N = mesh1.NTextureCoordinates,
                texture2N = mesh2.NTextureCoordinates,
                indices1N = mesh1.NTriangleIndices,
                indices2N = mesh2.NTriangleIndices;

            Point3D[] positions = new Point3D[position1N + position2N];
            Vector3D[] normals = new Vector3D[normal1N + normal2N];
            Point[] textures = new Point[texture1N + texture2N];
            Int32[] triangles = new Int32[indices1N + indices2N];

            int i;
            // Add positions to the mesh.
            for (i = 0; i < position1N; i++) positions[i] = mesh1.Positions[i];
            for (i = 0; i < position2N; i++) positions[i + position1N] = mesh2.Positions[i];

            // Add normals to the mesh.
            for (i = 0; i < normal1N; i++) normals[i] = mesh1.Normals[i];
            for (i = 0; i < normal2N; i++) normals[i + normal1N] = mesh2.Normals[i];

            // Add texture coordinates to the mesh.
            for (i = 0; i < texture1N; i++) textures[i] = mesh1.TextureCoordinates[i];
            for (i = 0; i < texture2N; i++) textures[i + texture1N] = mesh2.TextureCoordinates[i];

            // Add triangle indices to the mesh.
            for (i = 0; i < indices1N; i++) triangles[i] = mesh1.TriangleIndices[i];
            // The second mesh's vertices now sit after the first mesh's, so its indices are
            // shifted by position1N; with 24 positions in mesh1, index 0 of mesh2 becomes 24.
            for (i = 0; i < indices2N; i++) triangles[i + indices1N] = mesh2.TriangleIndices[i] + position1N;

            // Copy to the new mesh
            mesh.Positions = positions;
            // Positions and TriangleIndices are always set, even to zero-length arrays, so a
            // merged result never reports IsEmpty; empty texture or normal arrays stay null and
            // OutlinePoints are dropped.
            mesh.TriangleIndices = triangles;
            if (textures.Length > 0) mesh.TextureCoordinates = textures;
            if (normals.Length > 0) mesh.Normals = normals;

            return mesh;
        }
        #endregion Merging Utility
    }
}
