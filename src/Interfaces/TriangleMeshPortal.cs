namespace Interfaces
{
    /// <summary>
    /// A mesh as plain arrays, for serialization. The library's caller implements it.
    /// </summary>
    public interface TriangleMeshPortal
    {
        /// <summary>
        /// A row {x, y, z} for each vertex.
        /// </summary>
        double[][] Vertices { get; }

        /// <summary>
        /// A row of three vertex indices and a label for each triangle.
        /// </summary>
        int[][] Triangles { get; }
    }
}
