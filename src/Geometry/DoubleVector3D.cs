using System;

namespace Geometry
{
    /// <summary>
    /// A direction in 3D space. It derives from DoublePoint3D, so a vector can be handed where a
    /// point is taken.
    /// </summary>
    public class DoubleVector3D : DoublePoint3D
    {
        public DoubleVector3D()
        {
        }

        public DoubleVector3D(double x, double y, double z) : base(x, y, z)
        {
        }

        public DoubleVector3D(DoublePoint3D p) : base(p)
        {
        }

        public void Sub(DoublePoint3D p)
        {
            x -= p.x;
            y -= p.y;
            z -= p.z;
        }

        public double Length()
        {
            return Math.Sqrt(this * this);
        }

        public double Dot(DoubleVector3D v)
        {
            return this * v;
        }

        /// <summary>
        /// Sets this vector to a x b.
        /// </summary>
        public void Cross(DoubleVector3D a, DoubleVector3D b)
        {
            double cx = a.y * b.z - a.z * b.y;
            double cy = a.z * b.x - a.x * b.z;
            double cz = a.x * b.y - a.y * b.x;
            x = cx;
            y = cy;
            z = cz;
        }

        /// <summary>
        /// Returns this x b as a new vector.
        /// </summary>
        public DoubleVector3D Cross(DoubleVector3D b)
        {
            DoubleVector3D c = new DoubleVector3D();
            c.Cross(this, b);
            return c;
        }

        /// <summary>
        /// Scales this vector to length 1; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            if (length > 0)
            {
                Scale(1.0 / length);
            }
        }

        public DoubleVector3D Normalized()
        {
            DoubleVector3D v = new DoubleVector3D(this);
            v.Normalize();
            return v;
        }

        public static double operator *(DoubleVector3D a, DoubleVector3D b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static DoubleVector3D operator *(double factor, DoubleVector3D v)
        {
            return new DoubleVector3D(factor * v.x, factor * v.y, factor * v.z);
        }
    }
}
