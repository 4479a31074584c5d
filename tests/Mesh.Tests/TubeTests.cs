/*
 * Builds tubes from rings of four points and checks the vertex and triangle counts, the position
 * of the extra end vertex and its neighbour lists. The rings come either from adding them directly
 * and calling closeEnd, or from a contour set passed to the triangulator. The triangulator must
 * throw for contours of unequal size and for a single contour.
 */
using System;
using System.Collections.Generic;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class TubeTests
    {
        static List<DoublePoint3D> ring(double z)
        {
            // The four points sit around (2, 2), so their mean is (2, 2, z), which is the position
            // the tests assert for the added end vertex.
            return new List<DoublePoint3D> { new DoublePoint3D(3, 2, z), new DoublePoint3D(2, 3, z), new DoublePoint3D(1, 2, z), new DoublePoint3D(2, 1, z) };
        }

        static ContourSet contours(params int[] sizes)
        {
            ContourSet set = new ContourSet();
            for (int i = 0; i < sizes.Length; i++)
            {
                Contour c = new Contour();
                // Contour i lies at height i. GetRange keeps the first sizes[i] points, so a size
                // of 3 drops the last point, and a size above 4 throws.
                c.PointList.AddRange(ring(i).GetRange(0, sizes[i]));
                set.contourList.Add(c);
            }
            return set;
        }

        [Fact]
        public void RegularTubeMeshRingsWithCloseEnd()
        {
            RegularTubeMesh tube = new RegularTubeMesh();
            for (int z = 0; z < 3; z++)
            {
                tube.addRingVertices(ring(z), true);
            }
            tube.closeEnd();

            // Three rings of 4 give 12 vertices plus the end vertex. Two bands of 4 quads give 16
            // triangles, and the end adds 4 more, for 20.
            Assert.Equal(13, tube.HostMesh.getNrVertices());
            Assert.Equal(20, tube.HostMesh.getNrTriangles());
            TestHelpers.assertPoint(2, 2, 2, tube.HostMesh.getVertex(12));
            Assert.Equal(new List<int> { 1, 3, 4, 7 }, tube.HostMesh.getNeighbourVerticesIndices(0));
            // The end vertex joins exactly the last ring, which holds vertices 8 to 11.
            Assert.Equal(new List<int> { 8, 9, 10, 11 }, tube.HostMesh.getNeighbourVerticesIndices(12));
        }

        [Fact]
        public void TriangulateRegularContours()
        {
            RegularTubeMesh tube = new ContourSetTriangulator(contours(4, 4)).triangulateRegularContours(true);

            // Two rings give 8 vertices plus 1. One band gives 8 triangles plus 4 at the end, for
            // 12, with the end vertex at the second contour's height, z = 1.
            Assert.Equal(9, tube.HostMesh.getNrVertices());
            Assert.Equal(12, tube.HostMesh.getNrTriangles());
            TestHelpers.assertPoint(2, 2, 1, tube.HostMesh.getVertex(8));
        }

        [Fact]
        public void TriangulatorRefusesUnequalContoursAndTooFew()
        {
            // Assert.Throws<Exception> passes only for exactly Exception, not for a subclass.
            Assert.Throws<Exception>(() => new ContourSetTriangulator(contours(4, 3)).triangulateRegularContours(false));
            Assert.Throws<Exception>(() => new ContourSetTriangulator(contours(4)).triangulateRegularContours(false));
        }
    }
}
