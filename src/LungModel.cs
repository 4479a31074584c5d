using Geometry;
using System.Collections.Generic;

namespace Mesh
{
	/// <summary>
	/// Class containing accessors to multi-part meshes representing lung regions in the
	/// mediastinum CT data set we are working with now.
	/// </summary>
	public class LungModel
	{
		public TriangleMesh getLeftOuterSurfaceMeshesFromLeftLungMesh(TriangleMesh leftLung)
		{
			TriangleMesh leftLungSurfaceMesh = new TriangleMesh();
			// A mesh with no matching labels yields an empty mesh, not null.
			foreach (IndexedVertexTriangle triangle in leftLung.getTriangles())
			{
				// Only the single-lobe labels 70 and 90 count as outer surface; combined fissure
				// labels such as 70090 are excluded.
				if (triangle.Label == 70 || triangle.Label == 90)
				{
					// Each point is copied, so edits to the returned mesh do not move the source
					// vertices.
					DoublePoint3D vertex0 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[0]));
					DoublePoint3D vertex1 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[1]));
					DoublePoint3D vertex2 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[2]));
					// Vertices keep their source index so the copied triangle's VertexIndices
					// still resolve without remapping; a vertex shared by several triangles is put
					// once per triangle.
					leftLungSurfaceMesh.putVertex(triangle.VertexIndices[0], vertex0);
					leftLungSurfaceMesh.putVertex(triangle.VertexIndices[1], vertex1);
					leftLungSurfaceMesh.putVertex(triangle.VertexIndices[2], vertex2);
					leftLungSurfaceMesh.addTriangle(triangle);
				}
			}
			return leftLungSurfaceMesh;
		}

		public TriangleMesh getRightOuterSurfaceMeshesFromRightLungMesh(TriangleMesh rightLung)
		{
			TriangleMesh rightLungSurfaceMesh = new TriangleMesh();
			foreach (IndexedVertexTriangle triangle in rightLung.getTriangles())
			{
				// Only the single-lobe labels 40, 50 and 60 count as outer surface; combined
				// fissure labels are excluded.
				if (triangle.Label == 40 || triangle.Label == 50 || triangle.Label == 60)
				{
					DoublePoint3D vertex0 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[0]));
					DoublePoint3D vertex1 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[1]));
					DoublePoint3D vertex2 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[2]));
					rightLungSurfaceMesh.putVertex(triangle.VertexIndices[0], vertex0);
					rightLungSurfaceMesh.putVertex(triangle.VertexIndices[1], vertex1);
					rightLungSurfaceMesh.putVertex(triangle.VertexIndices[2], vertex2);
					rightLungSurfaceMesh.addTriangle(triangle);
				}
			}
			return rightLungSurfaceMesh;
		}

		/// <summary>
		/// Returns the mesh of the fissure FROM the left lung, NOT including the fissure faces from the
		/// right lung.
		/// </summary>
		/// <param name="leftLung"></param>
		/// <returns></returns>
		public static TriangleMesh getLeftFissureMeshesFromLeftLungMesh(TriangleMesh leftLung)
		{
			TriangleMesh leftFissure = new TriangleMesh();
			// The file-sorted order is used here, so fissure triangles keep the order they had in
			// the source file.
			List<IndexedVertexTriangle> fissureTriangles = leftLung.getFileSortedTriangles();
			foreach (IndexedVertexTriangle triangle in fissureTriangles)
			{
				// A fissure label joins the two outer-surface label values of the lobes it
				// separates (70 and 90 give 70090), so a face shared by two lobes carries a
				// combined label that is kept out of the outer-surface filters.
				if (triangle.Label == 70090)
				{
					DoublePoint3D vertex0 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[0]));
					DoublePoint3D vertex1 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[1]));
					DoublePoint3D vertex2 = new DoublePoint3D(leftLung.getVertex(triangle.VertexIndices[2]));
					leftFissure.putVertex(triangle.VertexIndices[0], vertex0);
					leftFissure.putVertex(triangle.VertexIndices[1], vertex1);
					leftFissure.putVertex(triangle.VertexIndices[2], vertex2);
					leftFissure.addTriangle(triangle);
				}
			}
			return leftFissure;
		}

		/// <summary>
		/// Returns the mesh of the major and minor fissures FROM the right lung,
		/// NOT including the fissure faces from the left lung. Those are accessible
		/// via the getLeftFissureMeshesFromLeftLungMesh() get method.
		/// 
		/// There are two meshes: one for the major and one for the minor lung fissure. 
		/// The major fissure one is always [0]. The minor fissure is [1].
		/// </summary>
		/// <param name="rightLung"></param>
		/// <returns></returns>
		public static TriangleMesh[] getRightFissureMeshesFromRightLungMesh(TriangleMesh rightLung)
		{
			TriangleMesh rightFissureMajor = new TriangleMesh();
			TriangleMesh rightFissureMinor = new TriangleMesh();
			List<IndexedVertexTriangle> fissureTriangles = rightLung.getFileSortedTriangles();
			foreach (IndexedVertexTriangle triangle in fissureTriangles)
			{
				// Label 40060 pairs lobe 40 with lobe 60 and 50060 pairs lobe 50 with 60; both go
				// into the major fissure mesh at index [0].
				if (triangle.Label == 40060 || triangle.Label == 50060)
				{
					DoublePoint3D vertex0 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[0]));
					DoublePoint3D vertex1 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[1]));
					DoublePoint3D vertex2 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[2]));
					rightFissureMajor.putVertex(triangle.VertexIndices[0], vertex0);
					rightFissureMajor.putVertex(triangle.VertexIndices[1], vertex1);
					rightFissureMajor.putVertex(triangle.VertexIndices[2], vertex2);
					rightFissureMajor.addTriangle(triangle);
				}
				else if (triangle.Label == 40050)
				{
					DoublePoint3D vertex0 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[0]));
					DoublePoint3D vertex1 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[1]));
					DoublePoint3D vertex2 = new DoublePoint3D(rightLung.getVertex(triangle.VertexIndices[2]));
					rightFissureMinor.putVertex(triangle.VertexIndices[0], vertex0);
					rightFissureMinor.putVertex(triangle.VertexIndices[1], vertex1);
					rightFissureMinor.putVertex(triangle.VertexIndices[2], vertex2);
					rightFissureMinor.addTriangle(triangle);
				}
			}
			return new TriangleMesh[] { rightFissureMajor, rightFissureMinor };
		}
	}
}
