using System;
using Geometry;
using MathUtil;


namespace Mesh
{
	/**
	 * An IndexedVertexTriangle contains the Indices of its three vertices, which are found in the associated VertexSet.
	 */
	public class IndexedVertexTriangle: IndexedTriangle
	{
		////////////
		// properties
		////////////
		private int[] vertexIndices = new int[3];
		/// <value>Retrieves and sets the triangle's vertex indices as an array</value>
		public int[] VertexIndices
		{
			get 
			{
				return vertexIndices;
			}
			set
			{
				this.vertexIndices = value;
			}
		}
		
		/// <summary>
		/// -1 is the default label when none is given.
		/// </summary>
		private int label = -1;
		/// <value>A value indicating the triangle's label/physical property</value>
		public int Label{
			get{
				return label;
			}
			set{
				this.label = value;
			}
		}

       // Helpful when writing triangles into a file
       public int nrInFile = -1;
			
		////////////
		// constructors
		////////////
        /**
         * Standard constructor
         * @param i0 the first vertex index
         * @param i1 the second vertex index
         * @param i2 the third vertex index
         */
		public IndexedVertexTriangle(int i0, int i1, int i2)
		{
		    this.vertexIndices[0] = i0;
		    this.vertexIndices[1] = i1;
		    this.vertexIndices[2] = i2;
		}

        /**
         * Constructor
         *
         * @param i0	the first triangle vertex' index
         * @param i1	the 2nd triangle vertex' index
         * @param i2	the 3rd triangle vertex' index
         * @param label the physical property of the triangle
         */
		public IndexedVertexTriangle(int i0, int i1, int i2, int label)
		{
		    this.vertexIndices[0] = i0;
		    this.vertexIndices[1] = i1;
		    this.vertexIndices[2] = i2;
		    this.label = label;
		}
		
       /**
        * Constructor
        *
        * @param i0    the first triangle vertex' index
        * @param i1    the 2nd triangle vertex' index
        * @param i2    the 3rd triangle vertex' index
        * @param label the physical property of the triangle
        * @param nrInFile the number under which the triangle is found in the associated file - if only part of the mesh is written,
        *  the triangle's position in the file might differ from the indexof a triangle in the associated IndexedVertexTriangleSet
        */
       public IndexedVertexTriangle(int i0, int i1, int i2, int label, int index)
       {
           this.vertexIndices[0] = i0;
           this.vertexIndices[1] = i1;
           this.vertexIndices[2] = i2;
           this.label = label;
           nrInFile = index;
       }

       public void setNrInFile(int nr) {
          nrInFile = nr;
       }

       /**
        * Calculates the area of the triangle
        * @param vSet a IndexedVertexSet containing the vertices which are addressed by this triangle
        */
       public double area(IndexedVertexSet vSet) {
          DoubleVector3D edge1 = new DoubleVector3D(vSet.get(vertexIndices[1]));
          edge1.Sub(vSet.get(vertexIndices[0]));
          DoubleVector3D edge2 = new DoubleVector3D(vSet.get(vertexIndices[2]));
          edge2.Sub(vSet.get(vertexIndices[0]));

          DoubleVector3D cross = new DoubleVector3D();
          cross.Cross(edge1, edge2);
          // The length of the cross product is the parallelogram area; half of it is the triangle
          // area.
          return cross.Length() / 2.0;
       }

       /**
        * Calculates the center of gravity
        * @param a IndexedVertexSet containing the vertices which are addressed by this triangle
        * @return a DoublePoint3D that represents the triangle center
        */
       public DoublePoint3D center(IndexedVertexSet vSet) {
          DoublePoint3D center = new DoublePoint3D(vSet.get(vertexIndices[0]));
          center.Add(vSet.get(vertexIndices[1]));
          center.Add(vSet.get(vertexIndices[2]));
          center.Scale(1.0/3.0);
          return center;
       }



       /**
        * Gets the direction of the edge between two vertices
        *
        * @param i0	the first edge index
        * @param i1	the 2nd edge index
        * @param vertexSet a IndexedVertexSet containing the vertices which are addressed by this triangle
        * @return the direction
        */
       public DoubleVector3D getEdgeDirection(int i0, int i1, IndexedVertexSet vertexSet) {
		   DoubleVector3D edge = new DoubleVector3D(vertexSet.get(this.getVertexIndex(i1)));
		   edge.Sub(vertexSet.get(this.getVertexIndex(i0)));
		   return edge;
       }

       /**
        * Standard getter for the normal vector of a triangle
        * @param vertexSet a IndexedVertexSet containing the vertices which are addressed by this triangle
        * @return the DoubleVector3D normal
        */
       public DoubleVector3D getNormal(IndexedVertexSet vertexSet) {
          DoubleVector3D normal = new DoubleVector3D();
		  // The normal follows the winding 0,1,2; flipOrientation reverses it.
		  normal.Cross(getEdgeDirection(0, 1, vertexSet), getEdgeDirection(1, 2, vertexSet));
		  normal.Normalize();
		  return normal;
       }
		
		
		/**
		 * Gets the vertex index for a specified vertex of the triangle.
		 * @param nrVertex number of the requested vertex. (0<=nrVertex<=2)
		 * @return Returns the vertex index for the specifed vertex of the triangle.
		 */
		public override int getVertexIndex(int nrVertex)
		{
			return vertexIndices[nrVertex];
		}

       /// <summary>
       /// Returns the stored array itself; changes made by callers alter the triangle.
       /// </summary>
       public override int[] getVertexIndices()
       {
           return vertexIndices;
       }

		/**
		 * Gets the label of the triangle.
		 * @return Returns the label of the triangle.
		 */
		public override int getLabel()
		{
			return label;
		}

		/**
		 * Sets the label of a triangle.
		 * @param label The label of the triangle.
		 */
		public override void setLabel(int label)
		{
			this.label = label;
		}

        /**
         * flips the orientation by switching the 2nd and 3rd vertex
         */
        public void flipOrientation() {
           // Swapping corners 1 and 2 reverses the winding, and with it the normal direction.
           int oldThird = vertexIndices[2];
           vertexIndices[2] = vertexIndices[1];
           vertexIndices[1] = oldThird;
        }

	}
}
