namespace Geometry
{
    /// <summary>
    /// An affine transform given as a 4x4 homogeneous matrix; the last row is taken as 0 0 0 1.
    /// </summary>
    public class Transform3D
    {
        double[,] matrix;

        public Transform3D(double[,] matrix)
        {
            this.matrix = matrix;
        }

        /// <summary>
        /// Returns the transformed point as a new point; p is left as it is.
        /// </summary>
        public DoublePoint3D transform(DoublePoint3D p)
        {
            double[] c = new double[3];
            for (int i = 0; i < 3; i++)
            {
                c[i] = matrix[i, 0] * p.x + matrix[i, 1] * p.y + matrix[i, 2] * p.z + matrix[i, 3];
            }
            return new DoublePoint3D(c[0], c[1], c[2]);
        }
    }
}
