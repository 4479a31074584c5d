/*
 * Checks closest-point matching on a mesh, triangle overlap and point-in-triangle tests, and how
 * an indexed edge is cut by the plane z = 0.
 */
using Geometry;
using MathUtil.GeometryReference;
using Xunit;

namespace Mesh.Tests
{
    public class GeometryTests
    {
        static DoublePoint3D p(double x, double y, double z)
        {
            return new DoublePoint3D(x, y, z);
        }

        [Fact]
        public void PointMatcherFindsClosestPointOnFaceEdgeAndCorner()
        {
            // One right triangle in the plane z = 0 with legs of length 2; null passes no labels.
            TriangleMesh mesh = new TriangleMesh(new double[][] { new double[] { 0, 0, 0 }, new double[] { 2, 0, 0 }, new double[] { 0, 2, 0 } }, new int[] { 0, 1, 2 }, null);
            TriangleMeshPointMatcher matcher = new TriangleMeshPointMatcher(mesh);

            // A point above the interior drops straight down to (0.5,0.5,0), at distance 3.
            TriangleMatchedPoint face = matcher.getBestTriangleMatchExhaustive(p(0.5, 0.5, 3));
            TestHelpers.assertPoint(0.5, 0.5, 0, face.MatchedPoint);
            Assert.Equal(3, face.Distance, 9);
            // (2,2,0) lies beyond the hypotenuse from (2,0,0) to (0,2,0), so the nearest point is
            // that edge's midpoint.
            TriangleMatchedPoint edge = matcher.getBestTriangleMatchExhaustive(p(2, 2, 0));
            TestHelpers.assertPoint(1, 1, 0, edge.MatchedPoint);
            // This point is nearest the corner at the origin, at distance sqrt(1+1+1).
            TriangleMatchedPoint corner = matcher.getBestTriangleMatchExhaustive(p(-1, -1, 1));
            TestHelpers.assertPoint(0, 0, 0, corner.MatchedPoint);
            Assert.Equal(System.Math.Sqrt(3), corner.Distance, 9);
        }

        [Fact]
        public void TriangleIntersectionTests()
        {
            DoublePoint3D[] t1 = { p(0, 0, 0), p(2, 0, 0), p(0, 2, 0) };
            // crossing spans z from -1 to 1 above an interior point of t1, so it pierces t1; apart
            // has the same shape moved to z 4 to 6.
            DoublePoint3D[] crossing = { p(0.5, 0.5, -1), p(0.5, 0.5, 1), p(1.5, 0.5, 1) };
            DoublePoint3D[] apart = { p(0.5, 0.5, 4), p(0.5, 0.5, 6), p(1.5, 0.5, 6) };

            Assert.True(TriangleIntersection.triangleIntersectsTriangle(t1, crossing));
            Assert.False(TriangleIntersection.triangleIntersectsTriangle(t1, apart));
            // The projected test ignores height: (0.5,0.5,7) counts as inside because its xy lies
            // inside.
            Assert.True(TriangleIntersection.isInsideTriangle3Dprojected(p(0.5, 0.5, 7), t1));
            Assert.False(TriangleIntersection.isInsideTriangle3Dprojected(p(2, 2, 0), t1));
            DoublePoint2D a = new DoublePoint2D(0, 0), b = new DoublePoint2D(2, 0), c = new DoublePoint2D(0, 2);
            Assert.True(TriangleIntersection.isInsideTriangle2D(new DoublePoint2D(0.5, 0.5), a, b, c));
            // (1,0) lies on edge ab and counts as outside, so points on an edge are not inside.
            Assert.False(TriangleIntersection.isInsideTriangle2D(new DoublePoint2D(1, 0), a, b, c));
        }

        static IndexedVertexSet edgePoints()
        {
            return new IndexedVertexSet(new DoublePoint3D[] { p(0, 0, -1), p(2, 0, 3), p(0, 0, 5), p(1, 0, 0), p(4, 0, 0) });
        }

        /// <summary>
        /// The plane z = 0; ReferencePlane stores the normal (0,0,2) with length 1.
        /// </summary>
        static readonly ReferencePlane plane = new ReferencePlane(p(7, 7, 0), new DoubleVector3D(0, 0, 2));

        [Fact]
        public void EdgeCutByPlane()
        {
            // The edge runs from (2,0,3) to (0,0,-1) and z reaches 0 three quarters of the way
            // along, so x = 2 - 0.75*2 = 0.5; the indices come back ascending.
            IndexedEdgeCut cut = new IndexedEdge(1, 0).cut(plane, edgePoints(), 10);
            TestHelpers.assertPoint(0.5, 0, 0, (DoublePoint3D)TestHelpers.field(cut, "cutPoint"));
            Assert.Equal(new int[] { 0, 1 }, cut.VertexIndices);
            // Both ends lie above the plane (z 3 and 5), so there is no cut and the result is
            // null.
            Assert.Null(new IndexedEdge(1, 2).cut(plane, edgePoints(), 10));
        }

        [Fact]
        public void EdgeInPlaneOrTouchingWithAnEnd()
        {
            IndexedEdgeCut inPlane = new IndexedEdge(3, 4).cut(plane, edgePoints(), 10);
            // Both ends of edge 3-4 have z = 0, so both end flags are set.
            Assert.True((bool)TestHelpers.field(inPlane, "vertex0Cut") && (bool)TestHelpers.field(inPlane, "vertex1Cut"));
            // Only the end (1,0,0) of edge 2-3 lies in the plane: vertex0Cut is false and the cut
            // point is that end.
            IndexedEdgeCut touching = new IndexedEdge(2, 3).cut(plane, edgePoints(), 10);
            Assert.False((bool)TestHelpers.field(touching, "vertex0Cut"));
            TestHelpers.assertPoint(1, 0, 0, (DoublePoint3D)TestHelpers.field(touching, "cutPoint"));
        }
    }
}
