/*
 * Keeps ordered point lists: a Contour hands out its one list for reading and in-place editing,
 * and a ContourSet gathers contours in a public list read by position.
 */
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// A closed ring of points, in order.
    /// </summary>
    public class Contour
    {
        private List<DoublePoint3D> pointList = new List<DoublePoint3D>();
        /// <summary>
        /// Returns the stored list itself, so points a caller adds or removes change this contour.
        /// </summary>
        public List<DoublePoint3D> PointList
        {
            get { return pointList; }
        }

        public int getNrOfPoints()
        {
            return pointList.Count;
        }
    }

    public class ContourSet
    {
        public List<Contour> contourList = new List<Contour>();

        public int getNrOfContours()
        {
            return contourList.Count;
        }

        /// <summary>
        /// An i outside 0 to count minus one throws ArgumentOutOfRangeException from the list
        /// indexer.
        /// </summary>
        public Contour getContour(int i)
        {
            return contourList[i];
        }
    }
}
