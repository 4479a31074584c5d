/*
 * Builds small meshes from arrays and checks adding, removing, topology queries, smoothing, center
 * of mass, transforms, triangle geometry, the rectangle primitive, the portal constructor, file
 * order and deep copies.
 */
using System;
using System.Collections.Generic;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class MeshTests
    {
        /// <summary>
        /// Unit square in z = 0 as two triangles with labels 1 and 2 that share the diagonal 0-2.
        /// </summary>
        static TriangleMesh square()
        {
            double[][] points = { new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 1, 1, 0 }, new double[] { 0, 1, 0 } };
            return new TriangleMesh(points, new int[] { 0, 1, 2, 0, 2, 3 }, new int[] { 1, 2 });
        }

        /// <summary>
        /// Tetrahedron with corners at the origin and at 4 on each axis; no labels.
        /// </summary>
        static TriangleMesh tetrahedron()
        {
            double[][] points = { new double[] { 0, 0, 0 }, new double[] { 4, 0, 0 }, new double[] { 0, 4, 0 }, new double[] { 0, 0, 4 } };
            return new TriangleMesh(points, new int[] { 0, 2, 1, 0, 1, 3, 0, 3, 2, 1, 2, 3 }, null);
        }

        [Fact]
        public void BuildAndEditMesh()
        {
            TriangleMesh mesh = square();
            TriangleMesh other = new TriangleMesh(new double[][] { new double[] { 5, 0, 0 }, new double[] { 6, 0, 0 }, new double[] { 5, 1, 0 } }, new int[] { 0, 1, 2 }, new int[] { 3 });

            // other's three vertices go after the square's four, so the returned map sends 2 to 4
            // + 2 = 6.
            Dictionary<int, int> map = mesh.addMesh(other);
            Assert.Equal(7, mesh.getNrVertices());
            Assert.Equal(3, mesh.getNrTriangles());
            Assert.Equal(6, map[2]);
            TestHelpers.assertPoint(5, 1, 0, mesh.getVertex(6));

            // Removes by label: only the label-2 triangle goes, leaving the label-1 and label-3
            // triangles.
            mesh.removeTriangles(2);
            Assert.Equal(2, mesh.getNrTriangles());
            Assert.DoesNotContain(mesh.getTriangles(), t => t.Label == 2);
            // Only vertex 3 was used by nothing but the removed triangle; the others keep their
            // numbers, so indices are not packed.
            Assert.Equal(1, mesh.removeUnusedVertices());
            Assert.Equal(new int[] { 0, 1, 2, 4, 5, 6 }, mesh.VertexIndexSet.getSortedIndexSet());
        }

        [Fact]
        public void AddTriangleRefusesTheSameTriangleTwice()
        {
            TriangleMesh mesh = square();
            // Adding the same triangle object twice throws ArgumentException and leaves the count
            // at 3.
            IndexedVertexTriangle t = new IndexedVertexTriangle(1, 2, 3);
            mesh.addTriangle(t);
            Assert.Throws<ArgumentException>(() => mesh.addTriangle(t));
            Assert.Equal(3, mesh.getNrTriangles());
        }

        [Fact]
        public void TopologyQueries()
        {
            TriangleMesh mesh = square();

            // Vertex 0 is in both triangles and vertex 1 only in the first; the neighbour lists
            // come back ascending.
            Assert.Equal(2, mesh.getConnectedTriangles(0).Count);
            Assert.Single(mesh.getConnectedTriangles(1));
            Assert.Equal(new List<int> { 1, 2, 3 }, mesh.getNeighbourVerticesIndices(0));
            Assert.Equal(new List<int> { 0, 2 }, mesh.getNeighbourVerticesIndices(1));
            IndexedVertexTriangle first = mesh.getFileSortedTriangles()[0];
            // Edge 0 joins (0,0,0) and (1,0,0), and edge 2 joins (1,1,0) and (0,0,0), giving
            // sqrt(2).
            Assert.Equal(1.0, mesh.getEdgeLength(first, 0), 9);
            Assert.Equal(Math.Sqrt(2), mesh.getEdgeLength(first, 2), 9);
        }

        [Fact]
        public void SmoothMeshUsesOldPositionsAndInPlaceUsesUpdatedOnes()
        {
            TriangleMesh mesh = tetrahedron();
            // The numbers fit moving each vertex halfway to the mean of its neighbours: vertex 0
            // goes from 0 toward (4/3,4/3,4/3), which gives 2/3 in each coordinate.
            mesh.smoothMesh(1);
            TestHelpers.assertPoint(2.0 / 3, 2.0 / 3, 2.0 / 3, mesh.getVertex(0));
            TestHelpers.assertPoint(2, 2.0 / 3, 2.0 / 3, mesh.getVertex(1));

            mesh = tetrahedron();
            // In place, vertex 1 already sees vertex 0 at 2/3, so its neighbour mean is
            // (2/9,14/9,14/9) and halfway from (4,0,0) gives (19/9,7/9,7/9).
            mesh.smoothMeshInPlace(1);
            TestHelpers.assertPoint(2.0 / 3, 2.0 / 3, 2.0 / 3, mesh.getVertex(0));
            TestHelpers.assertPoint(19.0 / 9, 7.0 / 9, 7.0 / 9, mesh.getVertex(1));

            // a vertex that no triangle uses stays where it is
            mesh = tetrahedron();
            int lone = mesh.addVertex(new DoublePoint3D(7, 8, 9));
            mesh.smoothMesh(1);
            mesh.smoothMeshInPlace(1);
            TestHelpers.assertPoint(7, 8, 9, mesh.getVertex(lone));
        }

        [Fact]
        public void CenterOfMassIsAreaWeightedMeanOfTriangleCenters()
        {
            double[][] points = { new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 0, 2, 0 },
                                  new double[] { 10, 0, 0 }, new double[] { 13, 0, 0 }, new double[] { 10, 2, 0 } };
            TriangleMesh mesh = new TriangleMesh(points, new int[] { 0, 1, 2, 3, 4, 5 }, new int[] { 0, 0 });
            // areas 1 and 3, centers at x = 1/3 and x = 11
            TestHelpers.assertPoint((1.0 / 3 + 3 * 11) / 4, 2.0 / 3, 0, mesh.calculateCenterOfMass());
        }

        [Fact]
        public void TransformMovesEveryVertex()
        {
            TriangleMesh mesh = square();
            // The expected values are built from before after both transforms, which holds only if
            // the transforms leave these point objects unchanged.
            List<DoublePoint3D> before = mesh.getVertices();
            double[,] translation = { { 1, 0, 0, 1 }, { 0, 1, 0, 2 }, { 0, 0, 1, 3 }, { 0, 0, 0, 1 } };
            mesh.transform(new Transform3D(translation));
            // The expected values are twice the translated positions, so the field is applied
            // after the matrix.
            mesh.transform(new DoublingField());

            for (int i = 0; i < 4; i++)
            {
                TestHelpers.assertPoint(2 * (before[i].x + 1), 2 * (before[i].y + 2), 2 * (before[i].z + 3), mesh.getVertex(i));
            }
        }

        [Fact]
        public void TriangleAreaCenterNormalAndFlip()
        {
            TriangleMesh mesh = new TriangleMesh(new double[][] { new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 } }, new int[] { 0, 1, 2 }, null);
            IndexedVertexTriangle t = mesh.getTriangles()[0];

            // Right triangle with legs 1: area 0.5, center at the vertex mean, and a +z normal for
            // this counter-clockwise order.
            Assert.Equal(0.5, t.area(mesh.VertexIndexSet), 9);
            TestHelpers.assertPoint(1.0 / 3, 1.0 / 3, 0, t.center(mesh.VertexIndexSet));
            TestHelpers.assertPoint(0, 0, 1, t.getNormal(mesh.VertexIndexSet));
            // t is the same object as before, so flipping the mesh turns its normal to -z.
            mesh.flipTriangles();
            TestHelpers.assertPoint(0, 0, -1, t.getNormal(mesh.VertexIndexSet));
        }

        [Fact]
        public void RectangleMeshCountsAndPositions()
        {
            // The expected counts are a 3 by 2 grid of vertices with spacing 1, laid out row by
            // row along x, which makes two triangles per cell.
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(2, 1, 2, 1);

            Assert.Equal(6, mesh.getNrVertices());
            Assert.Equal(4, mesh.getNrTriangles());
            TestHelpers.assertPoint(1, 0, 0, mesh.getVertex(1));
            TestHelpers.assertPoint(2, 1, 0, mesh.getVertex(5));
            Assert.Equal(new int[] { 0, 3, 1 }, mesh.getFileSortedTriangles()[0].VertexIndices);
        }

        [Fact]
        public void PortalConstructorGivesLabelledTriangles()
        {
            Portal portal = new Portal();
            portal.Vertices = new double[][] { new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 } };
            // A triangle row holds three vertex indices and then the label, here 5.
            portal.Triangles = new int[][] { new int[] { 0, 1, 2, 5 } };
            TriangleMesh mesh = new TriangleMesh(portal);

            Assert.Equal(3, mesh.getNrVertices());
            Assert.Equal(5, mesh.getTriangles()[0].Label);
        }

        [Fact]
        public void FileSortedTrianglesAreInAscendingOrder()
        {
            // Keeps only triangles whose file number is a multiple of 7; from 0 to 196 that is 29.
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(10, 10, 10, 10);
            foreach (IndexedVertexTriangle t in mesh.getTriangles())
            {
                if (t.nrInFile % 7 != 0)
                {
                    mesh.removeTriangle(t);
                }
            }

            List<int> numbers = mesh.getFileSortedTriangles().ConvertAll(t => t.nrInFile);
            Assert.Equal(29, numbers.Count);
            for (int i = 0; i < numbers.Count; i++)
            {
                Assert.Equal(7 * i, numbers[i]);
            }
            mesh.addTriangle(new IndexedVertexTriangle(0, 1, 2, -1, 7));
            // After this addition the file order is no longer available, and the call gives null.
            Assert.Null(mesh.getFileSortedTriangles());
        }

        [Fact]
        public void DeepCopyHasItsOwnTrianglesAndPoints()
        {
            TriangleMesh mesh = square();
            // A deep copy: flipping and moving points in the copy must leave the source unchanged,
            // while labels carry over.
            TriangleMesh copy = new TriangleMesh(mesh, true);
            copy.flipTriangles();
            copy.getVertex(0).x = 9;

            Assert.Equal(new int[] { 0, 1, 2 }, mesh.getFileSortedTriangles()[0].VertexIndices);
            Assert.Equal(new int[] { 0, 2, 1 }, copy.getFileSortedTriangles()[0].VertexIndices);
            Assert.Equal(2, copy.getFileSortedTriangles()[1].Label);
            Assert.Equal(0, mesh.getVertex(0).x);
        }

        [Fact]
        public void RemoveVertexRemovesItsTriangles()
        {
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(1, 1, 1, 1);
            // The square gives 4 vertices and 2 triangles; removing vertex 0 leaves 3 vertices and
            // one triangle.
            mesh.removeVertex(0);

            Assert.Equal(3, mesh.getNrVertices());
            Assert.Single(mesh.getTriangles());
            // Saving after the gap in vertex indices is expected to finish without an exception.
            mesh.saveMeshVTK(TestHelpers.tempPath("r.vtk"));
        }
    }
}
