namespace Geometry
{
    /// <summary>
    /// A point in 3D space. It is a class, so a point handed on is shared; copy it with
    /// new DoublePoint3D(p) where it must stay apart.
    /// </summary>
    public class DoublePoint3D
    {
        public double x, y, z;

        public DoublePoint3D()
        {
        }

        public DoublePoint3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public DoublePoint3D(DoublePoint3D p) : this(p.x, p.y, p.z)
        {
        }

        public void Add(DoublePoint3D p)
        {
            x += p.x;
            y += p.y;
            z += p.z;
        }

        public void Scale(double factor)
        {
            x *= factor;
            y *= factor;
            z *= factor;
        }

        public double Distance(DoublePoint3D p)
        {
            return (p - this).Length();
        }

        public static DoubleVector3D operator -(DoublePoint3D a, DoublePoint3D b)
        {
            return new DoubleVector3D(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static DoublePoint3D operator +(DoublePoint3D p, DoubleVector3D v)
        {
            return new DoublePoint3D(p.x + v.x, p.y + v.y, p.z + v.z);
        }
    }
}
