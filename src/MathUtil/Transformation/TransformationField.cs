using Geometry;

namespace MathUtil.Transformation
{
    /// <summary>
    /// A transformation that may move every point differently. The library's caller implements it.
    /// </summary>
    public abstract class TransformationField
    {
        public abstract DoublePoint3D transform(DoublePoint3D p);
    }
}
