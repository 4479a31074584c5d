using Geometry;

namespace Mesh
{
    /// <summary>
    /// Immutable result of a nearest-point query. It holds the query point, the closest point
    /// found, the triangle it lies on, and their distance.
    /// </summary>
    public class TriangleMatchedPoint
    {
        DoublePoint3D inPoint;
        DoublePoint3D matchedPoint;
        IndexedVertexTriangle matchedTriangle;
        double distance;
        
        public DoublePoint3D InPoint
        {
           get { return inPoint; } 
        }
        public DoublePoint3D MatchedPoint
        {
           get { return matchedPoint; }
        }
        public IndexedVertexTriangle MatchedTriangle
        {
            get { return matchedTriangle; }
        }
        public double Distance
        {
            get { return distance; }
        }

        public TriangleMatchedPoint(DoublePoint3D inPoint, DoublePoint3D matchedPoint, IndexedVertexTriangle matchedTriangle, double distance)
        {
            this.inPoint = inPoint;
            this.matchedPoint = matchedPoint;
            this.matchedTriangle = matchedTriangle;
            this.distance = distance;
        }
    }
}
