using System;
using MathUtil;
using Geometry;
using MathUtil.GeometryReference;


namespace Mesh
{
   /**
    * An IndexedEdge contains two indices into a IndexedVertexSet.
	* The edge is oriented positively, when the higher index is used first, i.e. vertices[0] has a higher index than vertices[1]
    */
	public class IndexedEdge
	{
		////////////
		//properties
		////////////

		protected int[] vertexIndices = new int[2];
		/// <value>A property indicating the indices of the edges vertices</value>
		public int[] VertexIndices
		{
			// Returns the stored array itself, so callers can change the indices and skip the
			// ordering that set() keeps.
			get 
			{
				return vertexIndices;
			}
			set
			{
				this.vertexIndices = value;
			}
		}
		
		protected int label;
		/// <value>The label/physical property of the edge</value>
		public int Label{
			get{
				return label;
			}
			set{
				this.label = value;
			}
		}

       // in cases where a limited accuracy is.required
       public double accuracy = 0.0000000001;

       ////////////////////////
       // constructors

	   public IndexedEdge()
	   {
	   }

       // copy constructor
       public IndexedEdge(IndexedEdge edge) {
	     // Copies the values into this edge's own array, so the copy never shares index storage
	     // with the source edge.
	     vertexIndices[0] = edge.vertexIndices[0];
		 vertexIndices[1] = edge.vertexIndices[1];
		 this.label = edge.label;
	   }
	   
       /**
        * Constructs a new indexed edge with the given vertices indices
        *
        * @param i0 the first vertex index
        * @param i1 the second vertex index
        */
	   public IndexedEdge(int i0, int i1)
	   {
	       set(i0, i1);
	   }

       /** 
        * Constructs a new indexed edge with the given vertices indices
        *
        * @param vertexIndices an array with the first and the second vertex index
        */
	   public IndexedEdge(int[] vertexIndices)
	   {
           set(vertexIndices[0], vertexIndices[1]);
	   }
	   
	   
	  /** 
	   * Returns the other vertex than the one with the given index
	   *
	   * @param index the vertex whch is not to be returned
	   * @return the other index
       */
       public int getOtherVertexIndex(int index) {
          // Throws if the index is not on the edge.
          if (vertexIndices[0] == index) {
             return vertexIndices[1];
          } else if (vertexIndices[1] == index) {
             return vertexIndices[0];
          }
          throw new Exception("edge " + this + " does not contain index " + index);
       }
       
       
       
       /**
        * Determine if this Edge has touching vertices with the other edge
        *
        * @param other IndexedEdge
        * @return true, iff the two edges are indexed wrt another vertex
        */
       public bool isConnectedTo (IndexedEdge edge) {
         if (vertexIndices[0] == edge.vertexIndices[0] || vertexIndices[0] == edge.vertexIndices[1] || vertexIndices[1] == edge.vertexIndices[0] || vertexIndices[1] == edge.vertexIndices[1]) {
             return true;
         }
         return false;
       }
       
       /**
        * Determines if this and other edge are connected to each other
        *
        * @param edge another IndexedEdge
        * @return the index of the connection vertex, if the two edges are connected double, -1 else
        */
       public int getConnectionVertexIndex(IndexedEdge edge) {
          // Returns the first shared index found; if both indices are shared, vertex 0 wins.
          if (vertexIndices[0] == edge.vertexIndices[0]) {
             return vertexIndices[0];
          } else if (vertexIndices[0] == edge.vertexIndices[1]) {
             return vertexIndices[0];
          } else if (vertexIndices[1] == edge.vertexIndices[0]) {
             return vertexIndices[1];
          } else if (vertexIndices[1] == edge.vertexIndices[1]) {
             return vertexIndices[1];
          } else {
             return -1; // this value indicates "not connection"
          }
       }
       
	   /** 
        * Sets the indices of two vertices of this edge
        *
        * @param i0 the first vertex index
        * @param i1 the second vertex index
	    */
		public void set(int i0, int i1)
		{
			// Equal indices only cause a warning and the edge is still stored, giving a degenerate
			// edge.
			if(i0==i1)
			{
				Console.WriteLine("edge vertices equal! ("+i0+"=="+i1+")");
			}
			// Stores the smaller index first, so (5,2) and (2,5) give the same edge.
			if(i0<i1)
			{
				vertexIndices[0] = i0;
				vertexIndices[1] = i1;
			}
			else
			{
				vertexIndices[0] = i1;
				vertexIndices[1] = i0;
			}
		}


       /**
        * Getter for the vertex with the given index
        *
        * @param nrVertex the index
        */
		public int getVertexIndex(int nrVertex) {
		  return vertexIndices [nrVertex];	
		}


       /**
        * Determines if the edge contains the given vertex index
        *
        * @param index a vertex index
        * @return true, if one of the edge's vertices has the given index
        */
       public bool containsVertexIndex(int index) {
          if (vertexIndices[0] == index || vertexIndices[1] == index) {
             return true;
          }
          return false;
       }

       /**
        * Determines if the edge contains both given vertex indices
        *
        * @param index1 the first vertex index
        * @param index2 the second vertex index
        * @return true, if both indices are contained in the edge
        */
       public bool containsVertexIndices(int index1, int index2) {
          return containsVertexIndex(index1) && containsVertexIndex(index2);
       }


       /**
        * Standard getter for the length of an edge set
        *
        * @param vSet an IndexedVertexSet storing the positions of the vertices
        * @return the length of the edge
        */
       public double length(IndexedVertexSet vSet) {
          DoublePoint3D v0 = vSet.get(vertexIndices[0]);
          DoublePoint3D v1 = vSet.get(vertexIndices[1]);

          // An all positive infinity point is treated as the marker for a vertex that was not
          // found.
          if (Double.IsPositiveInfinity(v0.x) && Double.IsPositiveInfinity(v0.y) && Double.IsPositiveInfinity(v0.z)) {
             Console.WriteLine("vertex " + vertexIndices[0] + " not found");
          }
          if (Double.IsPositiveInfinity(v1.x) && Double.IsPositiveInfinity(v1.y) && Double.IsPositiveInfinity(v1.z)) {
             Console.WriteLine("vertex " + vertexIndices[1] + " not found");
          }
          return v0.Distance(v1);
       }


       /**
        * Getter for the first vertex
        *
        * @param vSet an IndexedVertexSet storing the positions of the vertices
        * @return the first vertex of the edge
        */
		public DoublePoint3D getVertex0(IndexedVertexSet vSet)
		{
			return vSet.get(vertexIndices[0]);
		}


       /**
        * Getter for the second vertex
        *
        * @param vSet an IndexedVertexSet storing the positions of the vertices
        * @return the second vertex of the edge
        */
		public DoublePoint3D getVertex1(IndexedVertexSet vSet)
		{
			return vSet.get(vertexIndices[1]);
		}
		

       /**
        * Determines if an Edge is cut by a refrencePlane
        *
        * @param plane the cutting plane
        * @param vSet an IndexedVertexSet storing the positions of the vertices
        * @return the description of a cut
        */
       public IndexedEdgeCut cut(ReferencePlane plane, IndexedVertexSet vSet, double maxEdgeLength) {
          // If vertex 0 is farther from the plane than any edge can be long, the edge cannot reach
          // the plane.
          double distToPlane0 = plane.absoluteDistance(getVertex0(vSet));
          if (distToPlane0 > maxEdgeLength)
             // in that case a cut can be excluded immediately!
             return null;
          bool onPlane0 = false;
          bool onPlane1 = false;
          double signed0 = plane.signedDistance (getVertex0(vSet));
          // Distances within accuracy count as lying on the plane, so near-touching end points are
          // treated as exact hits.
          if (Math.Abs(signed0) < accuracy) {
             onPlane0 = true;
          }
          double signed1 = plane.signedDistance (getVertex1(vSet));
          if (Math.Abs(signed1) < accuracy) {
             onPlane1 = true;
          }

          // both charged with same sign - so no cut
          if (signed0 * signed1 > 0 && !onPlane0 && !onPlane1) {
             return null;
          }

          if (onPlane0) {
             if (onPlane1) {
                // edge completely on plane
                return new IndexedEdgeCut (this, vSet);
             } else {
                // vertex 0 on cut
                return new IndexedEdgeCut (this, vSet, true, false);
             }
          } else {
             // and vertex on cut
             if (onPlane1) {
                // vertex 1 on cut
                return new IndexedEdgeCut (this, vSet, false, true);
             }
          }


          // see http://en.wikipedia.org/wiki/Line-plane_intersection
          ReferenceLine line = new ReferenceLine (getVertex0(vSet), getVertex1(vSet));
          // An all positive infinity result means the line and plane gave no intersection, for
          // example a line parallel to the plane.
          DoublePoint3D cutPoint = plane.cut (line, accuracy);
          if (Double.IsPositiveInfinity (cutPoint.x) && Double.IsPositiveInfinity(cutPoint.y) && Double.IsPositiveInfinity(cutPoint.z)) {
              throw new Exception("cut point could not be determined!");
          }

          // test if cut point lies within edge
          DoubleVector3D edgeP0P1 = new DoubleVector3D ((getVertex1(vSet)));
          edgeP0P1.Sub (getVertex0(vSet));
          double edgeLength = edgeP0P1.Length();
          DoubleVector3D edgeP0P = new DoubleVector3D(cutPoint);
          edgeP0P.Sub (getVertex0(vSet));
          // The intersection is on the infinite line, so points past vertex 1 are rejected by
          // length.
          if (edgeP0P.Length() > edgeLength) {
             return null;
          }
          // Points behind vertex 0 are rejected by direction, with an accuracy tolerance at vertex
          // 0 itself.
          if (edgeP0P1.Dot (edgeP0P) < 0 && edgeP0P.Length() > accuracy) {
             return null;
          }
          
          return new IndexedEdgeCut(this, cutPoint, vSet);
       }


   }
}
