using System;
using System.IO;
using System.Globalization;
namespace Mesh.IO
{
    public class OFFFile : MeshReader
    {
        public OFFFile(string fileName)
        {
            readOFF(fileName);
        }

        /// <summary>
        /// Reads the vertex and polygon counts, then that many lines of each. Fields must be
        /// separated by single spaces; repeated spaces give empty tokens and parsing fails. The
        /// reader is closed when the method ends.
        /// </summary>
        public void readOFF(string fileName)
        {
            FileInfo file = new FileInfo(fileName);

            using TextReader tr = file.OpenText();
            int numberOfPoints = 0;
            int numberOfPolygons = 0;
            string t;
            string[] st;

            // Leading lines starting with '#' are skipped. The first other line is kept as the
            // format tag.
            do t = tr.ReadLine(); while (t != null && t.StartsWith("#"));

            string format = t;

            t = tr.ReadLine();
            st = t.Split(' ');
            numberOfPoints = System.Convert.ToInt32(st[0]);
            numberOfPolygons = System.Convert.ToInt32(st[1]);
            points = new double[numberOfPoints][];
            for (int i = 0; i < numberOfPoints; i++)
            {
                t = tr.ReadLine();
                st = t.Split(' ');
                double[] dp = new double[3];
                dp[0] = Double.Parse(st[0], CultureInfo.InvariantCulture);
                dp[1] = Double.Parse(st[1], CultureInfo.InvariantCulture);
                dp[2] = Double.Parse(st[2], CultureInfo.InvariantCulture);

                // For the "OFF1" tag, y and z are negated, which is a 180° rotation about the x
                // axis.
                if (format.CompareTo("OFF1") == 0)
                {
                    dp[1] = -dp[1];
                    dp[2] = -dp[2];
                }
                points[i] = dp;
            }

            polygons = new int[numberOfPolygons][];
            for (int i = 0; i < numberOfPolygons; i++)
            {
                t = tr.ReadLine();
                st = t.Split(' ');
                // The vertex count is parsed as Int16, so counts above 32767 throw.
                int length = System.Convert.ToInt16(st[0]);
                int[] dp = new int[length];
                for (int j = 0; j < length; j++)
                {
                    dp[j] = System.Convert.ToInt32(st[j + 1]);
                }
                polygons[i] = dp;
            }
        }
    }
}
