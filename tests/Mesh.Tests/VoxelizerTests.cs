using System.Collections.Generic;
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class VoxelizerTests
    {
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

        [Fact]
        public void VoxelizeSurfaceMarksTheRectangle()
        {
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(3, 2, 1, 1);
            mesh.transform(new Transform3D(new double[,] { { 1, 0, 0, 1.5 }, { 0, 1, 0, 1.5 }, { 0, 0, 1, 1.5 }, { 0, 0, 0, 1 } }));
            Image image = new Image(8, 8, 3);
            image[1, 3, 3] = 9;
            new TriangleMeshVoxelizer(mesh, image, 5, 0).voxelizeSurface();

            // x 1.5..4.5 and y 1.5..3.5 at z 1.5: voxels x 1..4, y 1..3 in slice 1, one kept at 9
            Assert.Equal(11, countLabelled(image, 5));
            Assert.Equal(9, image[1, 3, 3]);
            for (int y = 1; y <= 3; y++)
                for (int x = 1; x <= 4; x++)
                    Assert.NotEqual(0, image[1, y, x]);
        }

        [Fact]
        public void VoxelizeSurfaceWithSetVoxelInformationReturnsTheSet()
        {
            TriangleMesh mesh = MeshPrimitives.triangleRectangleMesh(3, 2, 1, 1);
            Image image = new Image(8, 8, 3);
            HashSet<IntPoint3D> voxels = new TriangleMeshVoxelizer(mesh, image, 5, 0).voxelizeSurfaceWithSetVoxelInformation();

            Assert.Equal(12, voxels.Count);
            Assert.Equal(12, countLabelled(image, 5));
            Assert.Contains(new IntPoint3D(3, 2, 0), voxels);
            Assert.Equal(5, image[0, 2, 3]);
        }
    }
}
