/*
 * Voxelizes rectangle and triangle meshes into an 8 by 8 by 3 unit-spaced Image with label 5 and
 * background 0. The tests count the labelled voxels and probe single cells. One test pre-sets a
 * voxel to 9 and checks that it keeps that value. The set-returning pass is checked against the
 * same triangle as the plain pass, and its set size must match the labelled count.
 */
using System.Collections.Generic;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class VoxelizerTests
    {
        /// <summary>
        /// Scans every voxel, so the result counts label matches anywhere in the volume, not only
        /// near the mesh.
        /// </summary>
        static int countLabelled(Image image, byte label)
        {
            int count = 0;
            for (int z = 0; z < image.NrOfVoxelsZ; z++)
                for (int y = 0; y < image.NrOfVoxelsY; y++)
                    for (int x = 0; x < image.NrOfVoxelsX; x++)
                        if (image[z, y, x] == label)
                            count++;
            return count;
        }

        // edges 2.7 and 2.2 long, so the loops' whole-number bounds lie beyond the triangle
        static TriangleMesh triangle(double[] p1)
        {
            // p0 and p2 are fixed on the x = 0.5 line, and the caller's p1 sets the third corner;
            // at (3.2, 0.5, 0.5) it spans x.
            double[][] points = { new double[] { 0.5, 0.5, 0.5 }, p1, new double[] { 0.5, 2.7, 0.5 } };
            return new TriangleMesh(points, new int[] { 0, 1, 2 }, new int[] { 1 });
        }

        // voxels x 0..3 in row 0, 0..2 in row 1 and 0..1 in row 2 of slice 0
        static void assertTriangleVoxels(Image image)
        {
            Assert.Equal(9, countLabelled(image, 5));
            Assert.Equal(5, image[0, 2, 1]);
            Assert.Equal(0, image[0, 1, 3]);
            Assert.Equal(0, image[0, 3, 0]);
        }

        [Fact]
        public void VoxelizeSurfaceMarksTheRectangle()
        {
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(3, 2, 1, 1);
            // The last column translates by 1.5 on each axis, and the rest is identity.
            mesh.transform(new Transform3D(new double[,] { { 1, 0, 0, 1.5 }, { 0, 1, 0, 1.5 }, { 0, 0, 1, 1.5 }, { 0, 0, 0, 1 } }));
            Image image = new Image(8, 8, 3);
            // This cell lies inside the rectangle's 4 by 3 = 12 voxels. Keeping 9 leaves 11
            // labelled.
            image[1, 3, 3] = 9;
            new TriangleMeshVoxelizer(mesh, image, 5, 0).voxelizeSurface();

            // x 1.5..4.5 and y 1.5..3.5 at z 1.5: voxels x 1..4, y 1..3 in slice 1, one kept at 9
            Assert.Equal(11, countLabelled(image, 5));
            Assert.Equal(9, image[1, 3, 3]);
            // Checking for non-zero accepts both 5 and the kept 9 across all 12 cells.
            for (int y = 1; y <= 3; y++)
                for (int x = 1; x <= 4; x++)
                    Assert.NotEqual(0, image[1, y, x]);

            image = new Image(8, 8, 3);
            new TriangleMeshVoxelizer(triangle(new double[] { 3.2, 0.5, 0.5 }), image, 5, 0).voxelizeSurface();
            assertTriangleVoxels(image);

            // a zero-length edge leaves the segment p0-p2, not voxel 0
            image = new Image(8, 8, 3);
            new TriangleMeshVoxelizer(triangle(new double[] { 0.5, 0.5, 0.5 }), image, 5, 0).voxelizeSurface();
            // p1 equals p0, so only the x = 0.5 edge from y 0.5 to 2.7 remains, which marks y 0, 1
            // and 2 at x 0.
            Assert.Equal(3, countLabelled(image, 5));
            Assert.Equal(5, image[0, 2, 0]);
        }

        [Fact]
        public void VoxelizeSurfaceWithSetVoxelInformationReturnsTheSet()
        {
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(3, 2, 1, 1);
            Image image = new Image(8, 8, 3);
            HashSet<IntPoint3D> voxels = new TriangleMeshVoxelizer(mesh, image, 5, 0).voxelizeSurfaceWithSetVoxelInformation();

            // Unmoved, the 3 by 2 rectangle covers x 0..3 and y 0..2 in slice 0, which is 12
            // voxels. The set and the labelled count agree.
            Assert.Equal(12, voxels.Count);
            Assert.Equal(12, countLabelled(image, 5));
            // The set's IntPoint3D(3, 2, 0) matches image[0, 2, 3], so the point is given as x, y,
            // z while the image is indexed z, y, x.
            Assert.Contains(new IntPoint3D(3, 2, 0), voxels);
            Assert.Equal(5, image[0, 2, 3]);

            image = new Image(8, 8, 3);
            voxels = new TriangleMeshVoxelizer(triangle(new double[] { 3.2, 0.5, 0.5 }), image, 5, 0).voxelizeSurfaceWithSetVoxelInformation();
            // The set size matches the 4 + 3 + 2 voxels marked by the plain pass.
            Assert.Equal(9, voxels.Count);
            assertTriangleVoxels(image);
        }
    }
}
