using System;
using System.Collections.Generic;
using Geometry;

namespace Mesh
{
    /// <summary>
    /// Builds a tube by appending rings of equal vertex count. Consecutive rings are joined by
    /// quads, each split into two triangles. closeEnd fans the last ring to a center point.
    /// </summary>
    public class RegularTubeMesh
    {
        public TriangleMesh hostMesh;
        public TriangleMesh HostMesh
        {
            get { return hostMesh; }
            set { hostMesh = value; }
        }
        /// <summary>
        /// -1 means not yet known. It is fixed by the ring count seen first.
        /// </summary>
        private int nrPointsPerRing = -1;
        public int NrPointsPerRing
        {
            get { return nrPointsPerRing; }
            set { nrPointsPerRing = value; }
        }

        private int endCapCenterIndex = -1;
        List<List<int>> ringVertexIndicesLists;
        List<List<IndexedVertexTriangle>> ringTriangleLists;
        List<IndexedVertexTriangle> endCapTriangles;

        public RegularTubeMesh()
        {
            hostMesh = new TriangleMesh();
            ringVertexIndicesLists = new List<List<int>>();
            ringTriangleLists = new List<List<IndexedVertexTriangle>>();
        }

        /// <summary>
        /// triangulates the last ring as an endcap
        /// this can only be called once
        /// </summary>
        public void closeEnd()
        {
            // Infinity in all three coordinates marks "no end point given", so the centroid of the
            // last ring is used.
            closeEnd(new DoublePoint3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity));
        }

        /// <summary>
        /// Needs at least one ring. Each call adds a new center vertex and new fan triangles, and
        /// replaces endCapTriangles.
        /// </summary>
        public void closeEnd(DoublePoint3D endPoint)
        {
            int lastRingIndex = ringVertexIndicesLists.Count - 1;
            endCapTriangles = new List<IndexedVertexTriangle>();
            if (double.IsPositiveInfinity(endPoint.x) && double.IsPositiveInfinity(endPoint.y) && double.IsPositiveInfinity(endPoint.z))
            {
                endCapCenterIndex = hostMesh.addVertex(getRingCenter(lastRingIndex));
            }
            else
            {
                endCapCenterIndex = hostMesh.addVertex(new DoublePoint3D(endPoint));
            }
            List<int> ringList = ringVertexIndicesLists[lastRingIndex];
            for (int i = 0; i < getNrPointsPerRing(); i++)
            {
                // The modulo wraps the last vertex back to the first, closing the fan.
                IndexedVertexTriangle it = new IndexedVertexTriangle(endCapCenterIndex, ringList[i], ringList[(i + 1) % getNrPointsPerRing()]);
                endCapTriangles.Add(it);
                hostMesh.addTriangle(it);
            }
        }

        public DoublePoint3D getRingCenter(int nrRing)
        {
            DoublePoint3D center = new DoublePoint3D(0, 0, 0);
            foreach (int i in ringVertexIndicesLists[nrRing])
            {
                center.Add(hostMesh.getVertex(i));
            }
            // Divides by the shared ring size, not by this ring's own count. The scale factor is
            // rounded to float.
            center.Scale((float)(1.0 / getNrPointsPerRing()));
            return center;
        }

        public List<int> addRingVertices(List<DoublePoint3D> ringVertexList, bool generateTriangles)
        {
            List<int> ringIndexList = new List<int>();
            foreach (DoublePoint3D p in ringVertexList)
            {
                ringIndexList.Add(hostMesh.addVertex(p));
            }
            addRingIndices(ringIndexList, generateTriangles);

            return ringIndexList;
        }

       public int getNrPointsPerRing()
       {
           if (nrPointsPerRing >= 0)
           {
               return nrPointsPerRing;
           }
           return calcNrPointsPerRing();
       }

        /// <summary>
        /// Recomputes the count from all stored rings and throws if any two differ. With no rings
        /// it returns -1.
        /// </summary>
        protected int calcNrPointsPerRing()
        {
            nrPointsPerRing = -1;
            foreach (List<int> ring in ringVertexIndicesLists)
            {
                if (nrPointsPerRing < 0)
                {
                    nrPointsPerRing = ring.Count;
                }
                else if (nrPointsPerRing != ring.Count)
                {
                    throw new Exception("rings have different number of vertices");
                }
            }
            return nrPointsPerRing;
        }

        /// <summary>
        /// The stored rings and then the new ring are checked against nrPointsPerRing, so a
        /// mismatched new ring is rejected before it is stored.
        /// </summary>
        public void addRingIndices(List<int> ringIndexList, bool generateTriangles)
        {
            foreach (List<int> ring in ringVertexIndicesLists)
            {
                if (nrPointsPerRing < 0)
                {
                    nrPointsPerRing = ring.Count;
                }
                else if (nrPointsPerRing != ring.Count)
                {
                    throw new Exception("rings have different number of vertices");
                }
            }
            if (nrPointsPerRing >= 0 && nrPointsPerRing != ringIndexList.Count)
            {
                throw new Exception("rings have different number of vertices");
            }
            ringVertexIndicesLists.Add(ringIndexList);
            // The first ring has no predecessor, so no triangles are built. nrPointsPerRing then
            // stays -1 until a second ring is added.
            if (ringVertexIndicesLists.Count < 2)
            {
                return;
            }
            List<int> lastRingIndexList = ringVertexIndicesLists[ringVertexIndicesLists.Count - 2];

            if (generateTriangles)
            {
                List<IndexedVertexTriangle> currentTriangleList = new List<IndexedVertexTriangle>();
                // For a 4-point ring, i=3 uses next index 0, so the band closes around the tube.
                for (int i = 0; i < nrPointsPerRing; i++)
                {
                    int lastRingPoint1 = lastRingIndexList[i];
                    int lastRingPoint2 = lastRingIndexList[(i+1) % nrPointsPerRing];
                    int ringPoint = ringIndexList[i];
                    IndexedVertexTriangle it1 = new IndexedVertexTriangle(lastRingPoint1, lastRingPoint2, ringPoint);
                    currentTriangleList.Add(it1);
                    hostMesh.addTriangle(it1);
                    lastRingPoint1 = lastRingIndexList[(i+1) % nrPointsPerRing];
                    int ringPoint2 = ringIndexList[(i+1) % nrPointsPerRing];
                    IndexedVertexTriangle it2 = new IndexedVertexTriangle(lastRingPoint1, ringPoint2, ringPoint);
                    currentTriangleList.Add(it2);
                    hostMesh.addTriangle(it2);
                }
                ringTriangleLists.Add(currentTriangleList);
            }
        }

    }


}
