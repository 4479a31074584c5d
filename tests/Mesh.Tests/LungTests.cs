/*
 * Splits labelled lung meshes into outer surfaces and fissures by triangle label, and checks which
 * labels each part gets and how many vertices it keeps.
 */
using System.Collections.Generic;
using Xunit;

namespace Mesh.Tests
{
    public class LungTests
    {
        /// <summary>
        /// Builds one triangle per label; all share vertex 0 and each adds two of its own, so n
        /// labels give 2n + 1 vertices.
        /// </summary>
        static TriangleMesh labelled(params int[] labels)
        {
            List<double[]> points = new List<double[]> { new double[] { 0, 0, 0 } };
            int[] indices = new int[3 * labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                points.Add(new double[] { i + 1, 0, 0 });
                points.Add(new double[] { i + 1, 1, 0 });
                indices[3 * i] = 0;
                indices[3 * i + 1] = 2 * i + 1;
                indices[3 * i + 2] = 2 * i + 2;
            }
            return new TriangleMesh(points.ToArray(), indices, labels);
        }

        static List<int> labels(TriangleMesh mesh)
        {
            // Sorted, so the checks do not rely on the order of getTriangles.
            List<int> result = mesh.getTriangles().ConvertAll(t => t.Label);
            result.Sort();
            return result;
        }

        [Fact]
        public void OuterSurfacesAndFissuresByLabel()
        {
            TriangleMesh left = labelled(70, 70090, 90);
            TriangleMesh right = labelled(40060, 40, 50, 40050, 60, 50060);
            LungModel model = new LungModel();

            TriangleMesh leftSurface = model.getLeftOuterSurfaceMeshesFromLeftLungMesh(left);
            Assert.Equal(new List<int> { 70, 90 }, labels(leftSurface));
            // The two surface triangles use the shared vertex and four of their own, 5 in all, so
            // vertices used only by the fissure triangle are dropped.
            Assert.Equal(5, leftSurface.getNrVertices());
            Assert.Equal(new List<int> { 70090 }, labels(LungModel.getLeftFissureMeshesFromLeftLungMesh(left)));
            Assert.Equal(new List<int> { 40, 50, 60 }, labels(model.getRightOuterSurfaceMeshesFromRightLungMesh(right)));
            TriangleMesh[] fissures = LungModel.getRightFissureMeshesFromRightLungMesh(right);
            // fissures[0] takes labels 40060 and 50060 and fissures[1] takes 40050; the single
            // triangle keeps only its 3 vertices.
            Assert.Equal(new List<int> { 40060, 50060 }, labels(fissures[0]));
            Assert.Equal(new List<int> { 40050 }, labels(fissures[1]));
            Assert.Equal(3, fissures[1].getNrVertices());
        }
    }
}
