using Geometry;

namespace MathUtil.GeometryReference
{
    /// <summary>
    /// The infinite line through p0 and p1.
    /// </summary>
    public class ReferenceLine
    {
        public DoublePoint3D p0, p1;

        public ReferenceLine(DoublePoint3D p0, DoublePoint3D p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }
    }
}
