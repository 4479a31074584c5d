using System;
using MathUtil;
using Geometry;
using MathUtil.GeometryReference;

namespace Mesh
{
   /**
    *
    * Encapsulates data on how an edge is cut by a cutting plane
    */
   public class IndexedEdgeCut:IndexedEdge {
      /// <summary>
      /// Stays -1 because none of the constructors here assigns it.
      /// </summary>
      public int cutPointIndex = -1;

      /// <summary>
      /// Flags for endpoints lying on the plane. The constructors without a cut point set both to
      /// true.
      /// </summary>
      private bool vertex0Cut, vertex1Cut;
      
      private DoublePoint3D cutPoint;
      private DoublePoint3D edgePoint0, edgePoint1;
      
      public IndexedEdgeCut(IndexedEdge edge, DoublePoint3D cutPoint) {
         init(edge);
         this.cutPoint = new DoublePoint3D(cutPoint);
      }
      
      public IndexedEdgeCut(IndexedEdge edge, DoublePoint3D cutPoint, IndexedVertexSet vSet) {
         init(edge);
         this.cutPoint = new DoublePoint3D(cutPoint);
         edgePoint0 = vSet.get(vertexIndices[0]);
         edgePoint1 = vSet.get(vertexIndices[1]);
      }
      
      public IndexedEdgeCut(IndexedEdge edge) {
         init(edge);
         vertex0Cut = true;
         vertex1Cut = true;
      }
      
      public IndexedEdgeCut(IndexedEdge edge, IndexedVertexSet vSet) {
         init(edge);
         edgePoint0 = vSet.get(vertexIndices[0]);
         edgePoint1 = vSet.get(vertexIndices[1]);

         vertex0Cut = true;
         vertex1Cut = true;
      }
      
      /// <summary>
      /// Copies index values into the inherited array instead of taking the source edge's array.
      /// Later changes to either edge's indices therefore leave the other unchanged.
      /// </summary>
      private void init(IndexedEdge edge) {
         vertexIndices[0] = edge.VertexIndices[0];
         vertexIndices[1] = edge.VertexIndices[1];
         this.label = edge.Label;
      }
      
      /// <summary>
      /// Records a cut through one or both endpoints: cutPoint becomes the endpoint on the plane.
      /// When both endpoints lie on the plane there is no single crossing, so cutPoint gets the
      /// same all-positive-infinity marker that IndexedVertexSet.put returns. If both flags are
      /// false, the constructor throws.
      /// </summary>
      public IndexedEdgeCut(IndexedEdge edge, IndexedVertexSet vSet, bool vertex0Cut, bool vertex1Cut) {
         init(edge);
         edgePoint0 = vSet.get(vertexIndices[0]);
         edgePoint1 = vSet.get(vertexIndices[1]);
         this.vertex0Cut = vertex0Cut;
         this.vertex1Cut = vertex1Cut;
         if (vertex0Cut) {
            if (vertex1Cut) {
               cutPoint = new DoublePoint3D (Double.PositiveInfinity, Double.PositiveInfinity, Double.PositiveInfinity);
               return;
            } else {
               cutPoint = edgePoint0;
               return;
            }
         } else {
            if (vertex1Cut) {
               cutPoint = edgePoint1;
               return;
            } else {
               throw new Exception ("constructor only valid with at least on vertexCut being true");
            }
         }
      }
      
      
   }
}
