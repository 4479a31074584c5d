/*
 * Loads meshes from OFF and VTK text written on the fly, checks vertices, triangles and labels,
 * checks which inputs are refused, and checks that a saved VTK file loads back the same.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class IOTests
    {
        /// <summary>
        /// A shared ASCII polydata header and four points, reused by the VTK tests below.
        /// </summary>
        const string vtkHead = "# vtk DataFile Version 1.0\ntest\nASCII\nDATASET POLYDATA\n";
        const string vtkPoints = "POINTS 4 double\n0 0 0\n1 0 0\n0 1 0\n0 0 1\n";

        [Fact]
        public void LoadOffGivesVerticesAndTriangles()
        {
            // After a comment line, OFF gives counts of vertices, faces and edges, then the vertex
            // lines, then faces written as a vertex count followed by indices.
            string path = TestHelpers.write("tetra.off", "# a tetrahedron\nOFF\n4 4 0\n0 0 0\n1 0 0\n0 1 0\n0 0 1.5\n3 0 1 2\n3 0 1 3\n3 0 2 3\n3 1 2 3\n");
            TriangleMesh mesh = new TriangleMesh(path);

            Assert.Equal(4, mesh.getNrVertices());
            Assert.Equal(4, mesh.getNrTriangles());
            TestHelpers.assertPoint(0, 0, 1.5, mesh.getVertex(3));
            // Triangles keep their file order, so index 1 is the second face line.
            Assert.Equal(new int[] { 0, 1, 3 }, mesh.getFileSortedTriangles()[1].VertexIndices);
        }

        [Fact]
        public void OffOneTagFlipsYAndZ()
        {
            // With the OFF1 tag the count line is followed by one vertex, and its y and z come
            // back negated.
            string path = TestHelpers.write("p.off", "OFF1\n1 0\n1 2 3\n");
            TestHelpers.assertPoint(1, -2, -3, new TriangleMesh(path).getVertex(0));
        }

        [Fact]
        public void LoadVtkPutsCellDataLabelsOnTriangles()
        {
            // POLYGONS 2 8 means two polygons and eight integers in all; each CELL_DATA scalar
            // becomes the label of the polygon in the same position.
            string path = TestHelpers.write("l.vtk", vtkHead + vtkPoints + "POLYGONS 2 8\n3 0 1 2\n3 0 1 3\nCELL_DATA 2\nSCALARS labels int 1\nLOOKUP_TABLE default\n7\n9\n");
            List<IndexedVertexTriangle> triangles = new TriangleMesh(path).getFileSortedTriangles();

            Assert.Equal(2, triangles.Count);
            Assert.Equal(7, triangles[0].Label);
            Assert.Equal(new int[] { 0, 1, 3 }, triangles[1].VertexIndices);
            Assert.Equal(9, triangles[1].Label);
        }

        [Fact]
        public void ColourCodedVtkLabelsTrianglesWithPolygonNumber()
        {
            // Each polygon line carries three colour values after its indices; the labels then
            // come out as the polygon numbers 0 and 1.
            string path = TestHelpers.write("c.vtk", vtkHead + vtkPoints + "POLYGONS 2 8\n3 0 1 2 255 0 0\n3 0 1 3 0 255 0\n");
            List<IndexedVertexTriangle> triangles = new TriangleMesh(path).getFileSortedTriangles();

            Assert.Equal(0, triangles[0].Label);
            Assert.Equal(1, triangles[1].Label);
        }

        [Fact]
        public void VtkWithoutAsciiTagOrWithBadCountIsRefused()
        {
            // Each case must throw exactly Exception: no ASCII line, a negative point count, and a
            // count larger than the points given.
            Assert.Throws<Exception>(() => new TriangleMesh(TestHelpers.write("a.vtk", "# vtk\nBINARY\nDATASET POLYDATA\n" + vtkPoints)));
            Assert.Throws<Exception>(() => new TriangleMesh(TestHelpers.write("n.vtk", vtkHead + "POINTS -1 double\n")));
            Assert.Throws<Exception>(() => new TriangleMesh(TestHelpers.write("o.vtk", vtkHead + "POINTS 100000 double\n0 0 0\n")));
        }

        [Fact]
        public void LoadMeshWithUnknownExtensionThrows()
        {
            // The content is valid OFF, so the refusal comes from the unknown extension alone.
            Assert.Throws<Exception>(() => new TriangleMesh(TestHelpers.write("mesh.xyz", "OFF\n0 0\n")));
        }

        [Fact]
        public void SaveMeshVtkAndLoadBackKeepsPositionsTrianglesAndLabels()
        {
            double[][] points = { new double[] { 0, 0, 0 }, new double[] { 1.5, 0, 0 }, new double[] { 0, 2, 0 }, new double[] { 0, 0, -3 } };
            TriangleMesh mesh = new TriangleMesh(points, new int[] { 0, 1, 2, 0, 1, 3, 1, 2, 3 }, new int[] { 4, 5, 6 });
            string path = TestHelpers.tempPath("out.vtk");
            mesh.saveMeshVTK(path);
            TriangleMesh loaded = new TriangleMesh(path);

            Assert.Equal(4, loaded.getNrVertices());
            List<IndexedVertexTriangle> saved = mesh.getFileSortedTriangles();
            List<IndexedVertexTriangle> read = loaded.getFileSortedTriangles();
            Assert.Equal(3, read.Count);
            // Vertices are compared by position through each mesh's own indices, so the check does
            // not depend on the vertex numbers being kept.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(saved[i].Label, read[i].Label);
                for (int k = 0; k < 3; k++)
                {
                    DoublePoint3D p = mesh.getVertex(saved[i].VertexIndices[k]);
                    TestHelpers.assertPoint(p.x, p.y, p.z, loaded.getVertex(read[i].VertexIndices[k]));
                }
            }
        }
    }
}
