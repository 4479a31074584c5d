/*
 * Checks symmetric distance statistics between two identical rectangle meshes, one moved along z.
 */
using Geometry;
using Xunit;

namespace Mesh.Tests
{
    public class DistanceTests
    {
        [Fact]
        public void SymmetricDistanceOfParallelRectangles()
        {
            TriangleMesh one = MeshPrimitives.triangleRectangleMesh(4, 2, 2, 1);
            TriangleMesh two = MeshPrimitives.triangleRectangleMesh(4, 2, 2, 1);
            // The third row gives z' = z + 1.5, and the other rows leave x and y unchanged, so the
            // planes are parallel and 1.5 apart.
            two.transform(new Transform3D(new double[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 1.5 }, { 0, 0, 0, 1 } }));

            double[] stats = MeshDistance.calculateSymmetricMeshDistanceStats(one, two);
            Assert.Equal(1.5, stats[0], 9);
            Assert.Equal(1.5, stats[1], 9);
            // stats[2] is expected to be zero, within six decimals.
            Assert.Equal(0, stats[2], 6);
            Assert.Equal(1.5, stats[3], 9);
            Assert.Equal(1.5, stats[4], 9);
        }
    }
}
