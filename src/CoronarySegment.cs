/*
 * Holds one branch: its name, its parent's name, and point and diameter arrays that CoroTreeFile
 * reads together index by index.
 */
using Geometry;
using MathUtil;

namespace Mesh
{
   public class CoronarySegment {
   
   public  string segmentName;
   public string parentName;

   public DoublePoint3D[] pArray;
   public double[] diameter;
   
   public CoronarySegment(string segmentName, string parentName, DoublePoint3D[] pArray, double[] diameter) {
       this.segmentName = segmentName;
       this.parentName = parentName;
       this.pArray = pArray;
       this.diameter = diameter;
   }
   

}
}
