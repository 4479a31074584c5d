using Geometry;
using Interfaces;

namespace Mesh
{
    public class MeshPrimitives
    {
        /// <summary>
        /// Flat grid of x by y in the z=0 plane, with (nbrXSegments+1)*(nbrYSegments+1) vertices
        /// and two triangles per cell. Zero segments gives an infinite step size.
        /// </summary>
        public static TriangleMesh triangleRectangleMesh(double x, double y, int nbrXSegments, int nbrYSegments)
        {
            TriangleMesh mesh = new TriangleMesh();
            DoublePoint3D[][] rectanglePoints = new DoublePoint3D[nbrYSegments+1][];
            for (int i = 0; i < rectanglePoints.Length; i++)
            {
                rectanglePoints[i] = new DoublePoint3D[nbrXSegments+1];
            }
            // The step sizes and coordinates are rounded to float, so the last row or column may
            // miss x or y by float rounding.
            float xSize = (float)(x/nbrXSegments);
            float ySize = (float)(y/nbrYSegments);
            for (int i = 0; i <= nbrYSegments; i++)
            {
                for (int j = 0; j <= nbrXSegments; j++)
                {
                    rectanglePoints[i][j] = new DoublePoint3D((float)(j*xSize), (float)(i*ySize), 0);
                }
            }

            for (int i = 0; i < (rectanglePoints.Length); i++)
            {
                for (int j = 0; j < rectanglePoints[i].Length; j++)
                {
                    // Vertex index is row-major: j + i*(nbrXSegments+1). For 2 x-segments, point
                    // (i=1, j=2) is index 5.
                    mesh.setVertex(new DoublePoint3D(rectanglePoints[i][j]), j+i*(nbrXSegments+1));

                    // Each cell is emitted from its upper-right corner, once both neighbouring
                    // rows and columns exist. It is split along the diagonal from (i-1, j) to (i,
                    // j-1).
                    if (i != 0 && j != 0)
                    {
                        mesh.addTriangle(new IndexedVertexTriangle(j-1 + (i - 1) * (nbrXSegments + 1), j-1 + (i) * (nbrXSegments + 1), (j) + (i-1) * (nbrXSegments + 1)));
                        mesh.addTriangle(new IndexedVertexTriangle(j + (i-1) * (nbrXSegments + 1), j -1 + (i) * (nbrXSegments + 1), j + (i) * (nbrXSegments + 1)));
                    }
                }
            }
            return mesh;
        }
    }
}
