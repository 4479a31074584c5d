/*
 * Subclasses fill the protected points and polygons arrays. The properties and getters hand out
 * those same arrays and read their lengths, so both arrays must be set before any getter is
 * called.
 */
using Geometry;

namespace Mesh.IO
{
    /** 
     * Super class for mesh IO
     *
     */
    public abstract class MeshReader
    {
       protected double[][] points;
       public double[][] Points {
         get {
            return points;
         }
       }

       protected int [][] polygons;
       public int[][] Polygons {
         get {
            return polygons;
         }
       }
       
       public int getNumPoints() {
          return points.Length;
       }
       
       public int getNumPolygons() {
          return polygons.Length;
       }
       
       public int[] getPolygon(int i) {
          return polygons[i];
       }

    }
}
