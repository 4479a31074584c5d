using System;
using System.Collections.Generic;
using Geometry;
using MathUtil;
using MathUtil.Transformation;

namespace Mesh
{
   /**
    * The IndexedVertexSet contains the points which build up triangular meshes.
    * The points are stored in a dictionary with integer indices as keys.
    */
   public class IndexedVertexSet {

     ////////////////////
     ///    members   ///
     ////////////////////
     protected Dictionary<int, DoublePoint3D> vertexTable;
     /// <summary>
     /// -1 means not known yet; getMaxIndex then recalculates it from the keys.
     /// </summary>
     protected int maxIndex = -1;

      
     /* 
     ////////////////////////
     ///  public methods  ///
     ////////////////////////
     */

     ///////////////////////////
     // constructor methods   //
     ///////////////////////////


     /**
      * Standard constructor
      */
     public IndexedVertexSet() {
         vertexTable = new Dictionary<int, DoublePoint3D>();
     }
     
     public IndexedVertexSet(DoublePoint3D[] points):this() {
        for (int i=0; i<points.Length; i++) {
           put(i, new DoublePoint3D(points[i]));
        }
     }
     
     public IndexedVertexSet(double[][] points):this() {
        for (int i=0; i<points.Length; i++) {
           put(i, new DoublePoint3D(points[i][0], points[i][1], points[i][2]));
        }
     }
     
     ////////////////////////////
     // public methods

     /**
      * Resets the set
      */
     public void clear() {
         vertexTable.Clear();
         maxIndex = -1;
     }

     /**
      *  Add a vertex and get the index
      *  
      *  @param v the vertex
      *  @return the index with wich to retreive the vertex
      */
     public int add(DoublePoint3D v) {
         // New vertices always take the index above the current maximum, so gaps left by remove()
         // are never reused.
         maxIndex = getMaxIndex() + 1;
         put(maxIndex, v);

         return maxIndex;
     }
     
     
     /** find the maximum index
      * 
      * @return the value of the highest index in the vertex set
      */
     public int getMaxIndex() {
       if (maxIndex < 0) {
         calcMaxIndex();
      }
      
      return maxIndex;
     }

     /** 
      * calculate the maximum index
      */
     public void calcMaxIndex() {
        maxIndex = -1;
        foreach (int index in vertexTable.Keys) {
           checkMaxIndex(index);
        }
     }


    /** is the given index greater than the current maxIndex?
     * If so, set it as new value max index
     * @param index a vertex index
     */
    public void checkMaxIndex(int index) {
        if (index > maxIndex) {
            maxIndex = index;
        }
    }


    /**
     * Stores a vertex under the given index
     *
     * @param vertex that should be stored in the Indexed vertex set
     * @param index the index of the vertex
     *	
     * @return the replaced vertex, or a point at positive infinity if there was none
     */
      public DoublePoint3D set(DoublePoint3D vertex, int index)
      {
          return put(index, vertex);
      }

	  /**
	   * Setter for a vertex
	   *
	   * @param index the index of the vertex
	   * @param v the actual vector
	   */
       public DoublePoint3D put(int index, DoublePoint3D v)
       {
           // Negative indices are rejected because -1 is used as the unknown or empty marker.
           if (index < 0)
               throw new Exception("Vertex index >= 0 required!");

           checkMaxIndex(index);

           // Returns positive infinity when no vertex was stored at that index before, otherwise
           // the old vertex.
           DoublePoint3D replacedVertex = new DoublePoint3D(Double.PositiveInfinity, Double.PositiveInfinity, Double.PositiveInfinity);
           if (!vertexTable.ContainsKey(index))
               vertexTable.Add(index, v);
           else {
               replacedVertex = vertexTable[index];
               vertexTable.Remove(index);
               vertexTable.Add(index, v);
           }

           return replacedVertex;
       }

	  /**
	   * Getter for a vertex
	   * 
	   * @param index the index of the vertex
	   */
       public DoublePoint3D get(int index)
       {
           if (index < 0)
               throw new Exception("Vertex index >= 0 required!");

           // An unknown index makes the dictionary throw KeyNotFoundException.
           return vertexTable[index];
       }

	  /** 
	   * Removes the vertex with the given index
	   *
	   * @param index the vertices index
	   */
       public void remove(int index)
       {
           // maxIndex is not lowered here, so after removing the top index, add() still counts
           // from the old maximum.
           vertexTable.Remove(index);
       }
	   
	   /**
	    * Getter for all the indices in the vertex set
	    *
	    * @return a Vector containing all the vertex indices
	    */
       public List<int> getIndexSet() {
           List<int> v = new List<int>();
	       foreach (int index in vertexTable.Keys)
			   v.Add(index);
	       return v;
	   }
	   
	   
       /**
	    * Getter for all the indices in the vertex set
	    *
	    * @return a Vector containing all the vertex indices sorted in ascending order
	    */
	   public List<int> getSortedIndexSet() {
		   List<int> v = new List<int>();
		   foreach (int index in vertexTable.Keys)
			   v.Add(index);
		   v.Sort();
		   return v;
	    }
		
		
	    public int size() {
			return vertexTable.Count;
		}


	    /** 
	     * Applies a transformation matrix to all the Vertices.
	     *
	     * @param transform the applied transformation matrix
	     */
		public void transform(Transform3D transform){
			Dictionary<int, DoublePoint3D> transVertexTable = new Dictionary<int, DoublePoint3D>();
			DoublePoint3D temp;

			foreach (int index in vertexTable.Keys) {

					temp = vertexTable[index];
					temp = transform.transform(temp);
					transVertexTable.Add(index, temp);
			}
			// Builds a new table and swaps it in, because the dictionary cannot be changed while
			// it is being enumerated.
			vertexTable = transVertexTable;

		}
		
		/** 
	     * Applies a transformation field to all the Vertices.
	     *
	     * @param transField the applied transformation field
	     */
		public void transform(TransformationField transField){
			Dictionary<int, DoublePoint3D> transVertexTable = new Dictionary<int, DoublePoint3D>();
			DoublePoint3D temp;

			foreach (int index in vertexTable.Keys) {

					temp = vertexTable[index];
					temp = transField.transform(temp);
					transVertexTable.Add(index, temp);
			}
			vertexTable = transVertexTable;

		}
		
         /**
		 * Adds all the vertices from the given IndexedVertexSet.
		 * The new indices in this set are returned by a hashmap
		 * @param addVertexSet the vertices to be added
		 * @param accuracy matching by position is not available: for an accuracy >= 0 nothing is added and null is returned
		 * @return a mapping from addVertexSet indices to new indices in this set
		 */
       public Dictionary<int, int> addVertices(IndexedVertexSet addVertexSet, double accuracy) {
            Dictionary<int, int> newIndexMap = new Dictionary<int, int>();
            foreach (int index in addVertexSet.vertexTable.Keys) {
                 DoublePoint3D toAdd = addVertexSet.get(index);
                 int addIndex=-1;
                 // Any accuracy of zero or more returns null, so callers must pass a negative
                 // value to append all vertices.
                 if (accuracy >= 0.0) {
		             Console.WriteLine("To be implemented");
                    return null;
                 }
                 if (addIndex == -1) {
                    addIndex = add(toAdd);
                 }
              newIndexMap.Add(index, addIndex);
           }
           return newIndexMap;
       }

 
   }
}
