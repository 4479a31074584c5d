using System;
using Geometry;

namespace MathUtil.GeometryReference
{
    /// <summary>
    /// The plane through a point with a given normal; the normal is stored with length 1.
    /// </summary>
    public class ReferencePlane
    {
        DoublePoint3D point;
        DoubleVector3D normal;

        public ReferencePlane(DoublePoint3D point, DoubleVector3D normal)
        {
            this.point = new DoublePoint3D(point);
            this.normal = normal.Normalized();
        }

        /// <summary>
        /// Positive on the side the normal points to.
        /// </summary>
        public double signedDistance(DoublePoint3D p)
        {
            return (p - point) * normal;
        }

        public double absoluteDistance(DoublePoint3D p)
        {
            return Math.Abs(signedDistance(p));
        }

        /// <summary>
        /// The point where the line meets the plane. A line parallel to the plane within accuracy
        /// gives positive infinity in all three coordinates.
        /// </summary>
        public DoublePoint3D cut(ReferenceLine line, double accuracy)
        {
            DoubleVector3D direction = line.p1 - line.p0;
            double along = direction.Normalized() * normal;
            if (Math.Abs(along) < accuracy)
            {
                return new DoublePoint3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            }
            double t = -signedDistance(line.p0) / (direction * normal);
            return line.p0 + t * direction;
        }
    }
}
