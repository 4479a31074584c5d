using System;
using Geometry;

namespace Mesh
{
    public class TriangleIntersection
    {
        /// <summary>
        /// Two triangles intersect if any edge of either one crosses the other. Coplanar overlap is
        /// only caught through the edge cases below.
        /// </summary>
        public static bool triangleIntersectsTriangle(DoublePoint3D[] t1, DoublePoint3D[] t2)
        {
            if (edgeIntersectsTriangle(t1[0], t1[1], t2))
            {
                return true;
            }
            if (edgeIntersectsTriangle(t1[1], t1[2], t2))
            {
                return true;
            }
            if (edgeIntersectsTriangle(t1[2], t1[0], t2))
            {
                return true;
            }
            if (edgeIntersectsTriangle(t2[0], t2[1], t1))
            {
                return true;
            }
            if (edgeIntersectsTriangle(t2[1], t2[2], t1))
            {
                return true;
            }
            if (edgeIntersectsTriangle(t2[2], t2[0], t1))
            {
                return true;
            }
            return false;
        }

        public static bool edgeIntersectsTriangle(DoublePoint3D p0, DoublePoint3D p1, DoublePoint3D[] triangle)
        {
            DoubleVector3D e1 = triangle[1] - triangle[0];
            DoubleVector3D e2 = triangle[2] - triangle[0];

            // A degenerate (zero-area) triangle gives a zero or NaN normal. Both comparisons fail
            // on NaN only if Length() returns NaN, and the zero case returns false.
            DoubleVector3D n = e1.Cross(e2).Normalized();
            if (n.Length() <= 0)
            {
                return false;
            }
            DoubleVector3D a0 = p0 - triangle[0];
            DoubleVector3D a1 = p1 - triangle[0];
            // Both endpoints strictly on the same side means the plane is not reached. A zero sign
            // (endpoint on the plane) continues.
            if (Math.Sign(a0 * n) * Math.Sign(a1 * n) > 0)
            {
                return false;
            }
            DoubleVector3D da = p1 - p0;

            double t = -(n * a0);
            double tb = n * da;
            // An edge parallel to the plane counts as intersecting only if it lies exactly in the
            // plane. Inside-triangle is not checked in that case.
            if (tb == 0)
            {
                if (t == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // t is the plane crossing as a fraction along p0→p1. Only 0..1 lies on the segment.
            t = t / tb;
            if (t < 0)
            {
                return false;
            }
            if (t > 1)
            {
                return false;
            }

            DoublePoint3D p = p0 + t * da;

            double e1e1 = e1 * e1;
            double e1e2 = e1 * e2;
            double e2e2 = e2 * e2;
            DoubleVector3D ap = p - triangle[0];
            double ape1 = ap * e1;
            double ape2 = ap * e2;
            // Solves ap = ta*e1 + tb2*e2 by the normal equations; e is minus the Gram determinant.
            // The point is inside when ta, tb2 ≥ 0 and ta+tb2 ≤ 1, with edges included.
            double e = e1e2 * e1e2 - e1e1 * e2e2;
            double ta = (e1e2 * ape2 - e2e2 * ape1) / e;
            if (ta < 0 || ta > 1)
            {
                return false;
            }

            double tb2 = (e1e2 * ape1 - e1e1 * ape2) / e;
            if (tb2 < 0 || ta + tb2 > 1)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Rotates the triangle into its own plane with vertex 0 at the origin, then tests in 2D.
        /// p's out-of-plane offset is dropped.
        /// </summary>
        public static bool isInsideTriangle3Dprojected(DoublePoint3D p, DoublePoint3D[] triangle)
        {
            DoubleVector3D e1 = triangle[1] - triangle[0];
            DoubleVector3D e2 = triangle[2] - triangle[0];
            DoubleVector3D ap = p - triangle[0];

            DoubleVector3D n = e1.Cross(e2).Normalized();
            if (n.Length() <= 0)
            {
                return false;
            }
            DoubleVector3D xAxis = e1.Normalized();
            DoubleVector3D yAxis = e1.Cross(n).Normalized();

            DoublePoint2D aProjected = new DoublePoint2D(0, 0);
            DoublePoint2D bProjected = new DoublePoint2D(e1 * xAxis, e1 * yAxis);
            DoublePoint2D cProjected = new DoublePoint2D(e2 * xAxis, e2 * yAxis);
            DoublePoint2D pProjected = new DoublePoint2D(ap * xAxis, ap * yAxis);
            return isInsideTriangle2D(pProjected, aProjected, bProjected, cProjected);
        }

        static double triangleSideSign(DoublePoint2D p1, DoublePoint2D p2, DoublePoint2D p3)
        {
            return (p1.x - p3.x) * (p2.y - p3.y) - (p2.x - p3.x) * (p1.y - p3.y);
        }

        /// <summary>
        /// Strictly inside only: a point on an edge or vertex gives a zero sign and returns false.
        /// Either winding order is accepted.
        /// </summary>
        public static bool isInsideTriangle2D(DoublePoint2D p, DoublePoint2D p1, DoublePoint2D p2, DoublePoint2D p3)
        {
            int d1 = Math.Sign(triangleSideSign(p, p1, p2));
            int d2 = Math.Sign(triangleSideSign(p, p2, p3));
            int d3 = Math.Sign(triangleSideSign(p, p3, p1));
            if (d1 < 0 && d2 < 0 && d3 < 0)
            {
                return true;
            }
            if (d1 > 0 && d2 > 0 && d3 > 0)
            {
                return true;
            }
            return false;
        }

    }
}
