using System;
using Geometry;
using MathUtil;

namespace Mesh
{
   /**
    * Triangulate the space between a set of ContourSet contours. The triangulation result is a RegularTubeMesh.
    */
   public class ContourSetTriangulator {

   ////////////////////
   ///    members  ////
   ////////////////////
   
   private int nrResamplePoints = -1;
   
   public ContourSet contourSet;
   
   private bool doResampling;
   
   private bool leaveFirstContourAsIs;
   
   ////////////////////////////
   // public methods
   public void setDoResampling(bool val) {
      doResampling = val;
   }

   public void setNrResamplingPoints(int nrPoints) {
      nrResamplePoints = nrPoints;
   }

   public void setLeaveFirstContourAsIs (bool val) {
      leaveFirstContourAsIs = val;
   }


   public void setContourSet(ContourSet contourSet) {
      this.contourSet = contourSet;
   }
    /**
     * Standard constructor
     *
     */
   public ContourSetTriangulator() {
   }

   public ContourSetTriangulator(ContourSet contourSet):this() {
         setContourSet(contourSet);
     }

   ///////////////////////////
   // static helper methods //
   ///////////////////////////

   /**
    * Check for correct normal orientation.
    *
    * @param p0
    * @param p1
    * @param p2
    * @return a boolean value indicating if the normal has to be flipped.
    */
   public static bool flipIt(DoublePoint3D p0, DoublePoint3D p1, DoublePoint3D p2, DoublePoint3D center) {
      // Cross product of the two consecutive edges gives the triangle normal from the winding p0,
      // p1, p2.
      DoubleVector3D p0p1 = new DoubleVector3D(p1);
      p0p1.Sub(p0);
      DoubleVector3D p1p2 = new DoubleVector3D(p2);
      p1p2.Sub(p1);

      DoubleVector3D cross = p0p1.Cross(p1p2);

      // The vector runs from center to p1; a negative dot product means the normal
      // points toward the center, so the winding must be flipped.
      DoubleVector3D centerP1 = new DoubleVector3D(p1);
      centerP1.Sub(center);

      if (centerP1.Dot(cross) < 0)
         return true;

      return false;
   }


    /// <summary>
    /// transforms a ContourSet into a Mesh consisting of triangles.
    /// </summary>
    /// <returns> a RegularTubeMesh </returns>
    public RegularTubeMesh triangulateRegularContours(bool closeEnd) {
        // Throws with fewer than two contours, since a tube needs at least one pair of rings to
        // connect.
        if (contourSet.getNrOfContours() < 2) {
            throw new Exception("at least two contours needed for triangulation");
        }
        RegularTubeMesh mesh = new RegularTubeMesh();
        int nrOfPoints = contourSet.getContour(0).getNrOfPoints();
        // All rings must have the same point count as the first contour because rings are joined
        // point by point.
        foreach (Contour c in contourSet.contourList) {
            if (c.getNrOfPoints() != nrOfPoints) {
                throw new Exception("all contours need the same number of points");
            }
            mesh.addRingVertices(c.PointList, true);
        }
        if (closeEnd) {
            mesh.closeEnd();
        }
        return mesh;    
    }
}
}
