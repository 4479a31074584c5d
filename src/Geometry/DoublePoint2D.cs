/*
 * A mutable 2D point; the constructor only stores both coordinates.
 */
namespace Geometry
{
    public class DoublePoint2D
    {
        public double x, y;

        public DoublePoint2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
