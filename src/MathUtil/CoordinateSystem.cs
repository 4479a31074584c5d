using Geometry;

namespace MathUtil
{
    /// <summary>
    /// A local frame: an origin and three axes given in world coordinates.
    /// </summary>
    public class CoordinateSystem
    {
        DoublePoint3D origin;
        DoubleVector3D[] axes;

        public CoordinateSystem(DoublePoint3D origin, DoubleVector3D[] axes)
        {
            this.origin = origin;
            this.axes = axes;
        }

        /// <summary>
        /// Maps local (x, y, z) to origin + x*axes[0] + y*axes[1] + z*axes[2].
        /// </summary>
        public Transform3D getTransformToWorld()
        {
            double[,] m = new double[4, 4];
            for (int i = 0; i < 3; i++)
            {
                m[0, i] = axes[i].x;
                m[1, i] = axes[i].y;
                m[2, i] = axes[i].z;
            }
            m[0, 3] = origin.x;
            m[1, 3] = origin.y;
            m[2, 3] = origin.z;
            m[3, 3] = 1;
            return new Transform3D(m);
        }

        /// <summary>
        /// The inverse of getTransformToWorld, valid for orthonormal axes: the local coordinates
        /// are the projections of (p - origin) onto the axes.
        /// </summary>
        public Transform3D getTransformFromWorld()
        {
            double[,] m = new double[4, 4];
            for (int i = 0; i < 3; i++)
            {
                m[i, 0] = axes[i].x;
                m[i, 1] = axes[i].y;
                m[i, 2] = axes[i].z;
                m[i, 3] = -(axes[i].x * origin.x + axes[i].y * origin.y + axes[i].z * origin.z);
            }
            m[3, 3] = 1;
            return new Transform3D(m);
        }
    }
}
