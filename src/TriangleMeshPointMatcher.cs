/*
 * Finds the point of a mesh triangle nearest to a given point, and the nearest over a whole mesh
 * by trying every triangle. For each triangle a frame is built at each vertex. The query point is
 * expressed in all three frames, and its local coordinates decide whether the nearest point is a
 * vertex, a spot on an edge, or the projection into the triangle's plane.
 */
using System;
using Geometry;
using MathUtil;

namespace Mesh
{
    public class TriangleMeshPointMatcher
    {
        TriangleMesh mesh;
        public TriangleMeshPointMatcher(TriangleMesh mesh)
        {
            this.mesh = mesh;
        }

        /// <summary>
        /// Returns null when the mesh has no triangles. On equal distances the first triangle met
        /// keeps the match, and that order follows the mesh's hash table.
        /// </summary>
        public TriangleMatchedPoint getBestTriangleMatchExhaustive(Geometry.DoublePoint3D inPoint)
        {
            double bestDist = double.MaxValue;
            TriangleMatchedPoint bestMatch = null;

            foreach (IndexedVertexTriangle t in this.mesh.getTriangles())
            {
                TriangleMatchedPoint curMatch = this.getMatchedPoint(t, inPoint);
                if (curMatch.Distance < bestDist)
                {
                    bestDist = curMatch.Distance;
                    bestMatch = curMatch;
                }
            }

            return bestMatch;
        }

        public TriangleMatchedPoint getMatchedPoint(IndexedVertexTriangle triang, DoublePoint3D inPointWorldSystem)
        {
            CoordinateSystem[] coordSys = new CoordinateSystem[3];
            double[] edgeLengths = new double[3];

            DoublePoint3D[] pointInCoordSys = new DoublePoint3D[3];
            DoublePoint3D[] refVertsInWorld = new DoublePoint3D[3];

            // Frame i has its origin at vertex i and its x axis along the edge from vertex i to
            // i+1, whose length is edgeLengths[i]; the third vertex lies at positive local y.
            for (int i = 0; i < 3; i++)
            {
                coordSys[i] = TriangleMeshPointMatcher.getTriangleCoordinateSystem(this.mesh, triang, i, (i + 1) % 3, (i + 2) % 3);
                edgeLengths[i] = this.mesh.getEdgeLength(triang, i);
                pointInCoordSys[i] = coordSys[i].getTransformFromWorld().transform(inPointWorldSystem);
                refVertsInWorld[i] = this.mesh.getVertex(triang.VertexIndices[i]);
            }

            // Infinity in all three coordinates marks that no vertex or edge has been chosen yet.
            DoublePoint3D matchedPoint = new DoublePoint3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            // Visits frames 1, 2, 0. A negative local y puts the point outside that edge. Before
            // the edge start, the start vertex wins if the point is also past the end of the
            // previous edge. Past the edge end, the end vertex wins if the point also precedes the
            // next edge's start. Otherwise a neighbouring edge decides. Between the ends, only
            // local x is kept, giving the foot on the edge, which is mapped back to world.
            for (int i = 1; i < 4; i++)
            {
                if (pointInCoordSys[i % 3].y < 0)
                {
                    if (pointInCoordSys[i % 3].x < 0)
                    {
                        if (pointInCoordSys[i - 1].x > edgeLengths[i - 1])
                        {
                            matchedPoint = new DoublePoint3D(refVertsInWorld[i % 3]);
                            break;
                        }
                        continue;
                    }
                    if (pointInCoordSys[i % 3].x > edgeLengths[i % 3])
                    {
                        if (pointInCoordSys[(i + 1) % 3].x < 0)
                        {
                            matchedPoint = new DoublePoint3D(refVertsInWorld[(i + 1) % 3]);
                            break;
                        }
                        continue;
                    }
                    matchedPoint = new DoublePoint3D();
                    matchedPoint.x = pointInCoordSys[i % 3].x;
                    matchedPoint = coordSys[i % 3].getTransformToWorld().transform(matchedPoint);
                    break;
                }
            }
            // No edge or vertex was chosen, so the point lies over the triangle; dropping its
            // local z in frame 0 projects it onto the triangle's plane.
            if (double.IsPositiveInfinity(matchedPoint.x) && double.IsPositiveInfinity(matchedPoint.y) && double.IsPositiveInfinity(matchedPoint.z))
            {
                matchedPoint = new DoublePoint3D(pointInCoordSys[0]);
                matchedPoint.z = 0;
                matchedPoint = coordSys[0].getTransformToWorld().transform(matchedPoint);
            }
            return new TriangleMatchedPoint(inPointWorldSystem, matchedPoint, triang, matchedPoint.Distance(inPointWorldSystem));
        }
        /// <summary>
        /// Builds an orthonormal frame at vertex vi0 by Gram-Schmidt: x along vi1 minus vi0, y the
        /// part of vi2 minus vi0 at right angles to x, z their cross product. Example: v0 (0,0,0),
        /// v1 (2,0,0), v2 (1,3,0) give x (1,0,0), y (3 minus 0 after removing 1 along x, so
        /// (0,1,0)) and z (0,0,1).
        /// </summary>
        public static MathUtil.CoordinateSystem getTriangleCoordinateSystem(TriangleMesh refMesh, IndexedVertexTriangle triang, int vi0, int vi1, int vi2)
        {
            DoublePoint3D v0 = refMesh.getVertex(triang.VertexIndices[vi0]);
            DoublePoint3D v1 = refMesh.getVertex(triang.VertexIndices[vi1]);
            DoublePoint3D v2 = refMesh.getVertex(triang.VertexIndices[vi2]);

            DoubleVector3D vec1 = new DoubleVector3D(v1);
            vec1.Sub(v0);

            DoubleVector3D vec2 = new DoubleVector3D(v2);
            vec2.Sub(v0);

            DoubleVector3D xVec = new DoubleVector3D(vec1);
            xVec.Normalize();

            DoubleVector3D yVec = new DoubleVector3D(xVec);
            yVec.Scale(-1.0 * vec2.Dot(xVec));
            yVec.Add(vec2);
            yVec.Normalize();

            DoubleVector3D zVec = new DoubleVector3D();
            zVec.Cross(xVec, yVec);

            MathUtil.CoordinateSystem returnSystem = new MathUtil.CoordinateSystem(v0,
                new DoubleVector3D[3] { xVec, yVec, zVec });



            return returnSystem;
        }
    }
}
