using System;
using System.Collections.Generic;

namespace Mesh
{

    public class MeshDistance
    {

       /// <summary>
       /// Returns {rmsd, mean, standard deviation, min, max} over per-triangle distances measured
       /// in both directions, so the result is symmetric in the two meshes.
       /// </summary>
       public static double[] calculateSymmetricMeshDistanceStats(TriangleMesh meshOne, TriangleMesh meshTwo)
        {
            List<double>[] distances = calculateSymmetricMeshDistance(meshOne, meshTwo);
            return calculateStatsFromTriangleDistances(distances);
        }      

        static List<double>[] calculateSymmetricMeshDistance(TriangleMesh meshOne, TriangleMesh meshTwo)
        {
            List<double>[] distances = new List<double>[2];
            distances[0] = calculateMeshDistance(meshOne, meshTwo);
            distances[1] = calculateMeshDistance(meshTwo, meshOne);
            return distances;
        }

        /// <summary>
        /// One distance per triangle of meshOne: from its center to the nearest point on meshTwo.
        /// Center-only sampling means a triangle's far corners are not measured.
        /// </summary>
        static List<double> calculateMeshDistance(TriangleMesh meshOne, TriangleMesh meshTwo)
        {
            TriangleMeshPointMatcher matcher = new TriangleMeshPointMatcher(meshTwo); 
            List<double> distanceList = new List<double>();
            foreach (IndexedVertexTriangle t in meshOne.getTriangles())
            {
                TriangleMatchedPoint mpoint = matcher.getBestTriangleMatchExhaustive(t.center(meshOne.VertexIndexSet));
                distanceList.Add(mpoint.Distance);
            }
            return distanceList;
        }

        /// <summary>
        /// All lists are pooled into one sample. If every list is empty, nrValues is zero, the
        /// divisions give NaN, and min and max stay at +/- infinity.
        /// </summary>
        public static double[] calculateStatsFromTriangleDistances(List<double>[] distances)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;
            double sum = 0;
            double quadraticSum = 0;
            int nrValues = 0;
            foreach (List<double> dlist in distances)
            {
                foreach (double dist in dlist)
                {
                    sum += dist;
                    quadraticSum += (dist * dist);
                    if (dist < min)
                    {
                        min = dist;
                    }
                    if (dist > max)
                    {
                        max = dist;
                    }
                }
                nrValues += dlist.Count;
            }
            double rmsd = Math.Sqrt(quadraticSum / nrValues);
            double mean = sum / nrValues;
            // Population standard deviation from sums: sqrt((Σd² - (Σd)²/n)/n). For distances 1
            // and 3: (10 - 16/2)/2 = 1, giving 1. Rounding can make the inner value slightly
            // negative, and Sqrt then returns NaN.
            double stdDev = Math.Sqrt((quadraticSum - (sum * sum) / nrValues) / nrValues);

            double[] value = new double[5] { rmsd, mean, stdDev, min, max };
            return value;
        }
    }
}
