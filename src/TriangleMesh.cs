using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MathUtil;
using Geometry;

using Mesh.IO;
using Interfaces;





namespace Mesh
{
    /// <summary>
    /// Triangle mesh is a class that describes a mesh consisting of 3 sided planar polygons.
    /// This class assumes that there are no holes in the vertex indexing. This means that removing
    /// vertices can be interpreted as removing all traingles that have a connection to the removed
    /// vertex. Removing a triangle does not remove the corresponding vertices.
    /// </summary>
	public class TriangleMesh
	{
        /// <summary>
        /// Per-vertex normals, set only by addNormalsForallVertices; nothing in this class keeps
        /// them in step with later vertex edits.
        /// </summary>
        public Geometry.DoubleVector3D[] normals;

        /// <summary>
        /// stores indices of vertices
        /// </summary>
        IndexedVertexSet vertexSet; 

        /// <summary>
        /// Triangle table maps <see cref="IndexedVertexTriangle"/> to itself. The sole purpose of this table is to quickly
        /// find if triangle already exists. 
        /// </summary>
        Hashtable triangleTable;                

        /// <summary>
        /// Maps a vertex index to every triangle that uses it. Built lazily by
        /// createTopologyInfoFromTriangles and valid only while topologyInfoUpToDate is true.
        /// </summary>
        Dictionary<int, List<IndexedVertexTriangle>> vindexToTriangleTable;

        /// <summary>
        /// Starts false so the first topology query builds the table. Every method that changes
        /// triangles must call invalidateTopologyInfo, or neighbour queries return stale lists.
        /// </summary>
        bool topologyInfoUpToDate = false;    

        public IndexedVertexSet VertexIndexSet
        {
            get
            {
                return this.vertexSet;
            }
        }
        public Hashtable TriangleTable
        {
            get
            {
                return this.triangleTable;
            }
        }

        /// <summary>
        /// When a file is loaded, this variable holds which is the largest triangle number 
        /// in the file. This is needed because the triangles are stored in a triangleTable,
        /// and otherwise the triangle information would be inaccessible.
        /// </summary>
        int triangMaxNrInFile = -1;    
        
        protected string source;

        protected string elementName;        

        /// <summary>
        /// Positive infinity in all three coordinates marks the center of mass as not computed.
        /// </summary>
        DoublePoint3D centerOfMass = new DoublePoint3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);

        public TriangleMesh( TriangleMesh mesh, bool deepCopy)
        {
            if (deepCopy)
            {
                // resetAll creates the empty vertex set and table that the copy loops below fill.
                resetAll();
                foreach (int i in mesh.VertexIndexSet.getIndexSet())
                {
                    vertexSet.put(i, new DoublePoint3D(mesh.getVertex(i)));
                }

                // The copy gets its own triangle objects, so flipping or relabelling one leaves the
                // source mesh as it is.
                foreach (DictionaryEntry entry in mesh.triangleTable)
                {
                    IndexedVertexTriangle t = (IndexedVertexTriangle)entry.Key;
                    IndexedVertexTriangle copy = new IndexedVertexTriangle(t.VertexIndices[0], t.VertexIndices[1], t.VertexIndices[2], t.Label, t.nrInFile);
                    triangleTable.Add(copy, copy);
                }
                triangMaxNrInFile = mesh.triangMaxNrInFile;
            }
            else
                throw new NotImplementedException("Shallow copying is not implemented");
        }

        public TriangleMesh()
        {
            resetAll();
        }

        public TriangleMesh(string fileName) : this()
        {
            loadMesh(fileName);
        }

        /// <summary>
        /// Constructor that creates TriangleMesh from object implementing TriangleMeshPortal. The reason why this is implemented
        /// is to enable serialization of the triangle mesh data.
        /// </summary>
        /// <param name="portalMesh">mesh serialized as <see cref="TriangleMeshPortal"/></param>
        public TriangleMesh(Interfaces.TriangleMeshPortal portalMesh)
            : this()
        {
            // Each portal row holds four ints: three vertex indices followed by a label. A row
            // shorter than four throws IndexOutOfRangeException.
            int[][] trianglesWithLabels = portalMesh.Triangles;
            int[] triangles = new int[3 * trianglesWithLabels.Length];
            int[] labels = new int[trianglesWithLabels.Length];

            for (int i = 0; i < trianglesWithLabels.Length; i++)
            {
                triangles[3 * i] = trianglesWithLabels[i][0];
                triangles[3 * i + 1] = trianglesWithLabels[i][1];
                triangles[3 * i + 2] = trianglesWithLabels[i][2];
                labels[i] = trianglesWithLabels[i][3];
            }

            // The portal's vertices replace the empty vertex set that resetAll made.
            this.vertexSet = new IndexedVertexSet(portalMesh.Vertices);

            addTriangles(triangles, labels);
        }

        public TriangleMesh(double[][] points, int[] indices, int[] labels)
            : this()
        {
            vertexSet = new IndexedVertexSet(points);
            // With labels present, a labels array shorter than the triangle count leaves the
            // remaining triangles unlabelled rather than failing.
            if (labels != null)
            {
                addTriangles(indices, labels);
            }
            else
            {
                addTriangles(indices);
            }

        }     

        void resetAll()
        {
            vertexSet = new IndexedVertexSet();
            triangleTable = new Hashtable();            

            // Called while topologyInfoUpToDate is still true from earlier use, so the cached
            // center of mass is also reset.
            invalidateTopologyInfo();
        }

        public void clear()
        {
            vertexSet.clear();            
            triangleTable.Clear();
            invalidateTopologyInfo();
        }


        public DoublePoint3D putVertex(int idx, DoublePoint3D vertex)
        {            
            return vertexSet.put(idx, vertex);
        }

        public int addVertex(DoublePoint3D vertex)
        {
            return vertexSet.add(vertex);
        }    

        public DoublePoint3D setVertex(DoublePoint3D vertex, int index)
        {           
            return vertexSet.set(vertex, index);
        }

        public DoublePoint3D getVertex(int i)
        {
            return vertexSet.get(i);
        }

        public List<DoublePoint3D> getVertices()
        {
            List<DoublePoint3D> vertices = new List<DoublePoint3D>();
            foreach (int idx in this.vertexSet.getIndexSet())
            {
                vertices.Add(vertexSet.get(idx));
            }
            return vertices;
        }
        /// <summary>
        /// Method for adding triangles with the translation of indecies. Idea is that in order ot add triangles from external (serialized) source, we need
        /// vertices as well. This method insures that vertices and triangles are valid in addition to providing valid indecies.
        /// </summary>
        /// <param name="triang">triangle from serialized source</param>
        /// <param name="indexTable">translation mapping from serialized source to current mesh</param>
        public void addTriangle(IndexedVertexTriangle triang, Dictionary<int, int> indexTable)
        {
            invalidateTopologyInfo();
            // Every index of the triangle must be a key in indexTable, otherwise
            // KeyNotFoundException is thrown before anything is added.
            IndexedVertexTriangle newTriang = new IndexedVertexTriangle(indexTable[triang.VertexIndices[0]], indexTable[triang.VertexIndices[1]], indexTable[triang.VertexIndices[2]], triang.Label);
            addTriangle(newTriang);
        }

        public int addTriangle(IndexedVertexTriangle triang)
        {
            invalidateTopologyInfo();
            // Hashtable.Add throws on a triangle already present, so duplicates are rejected and
            // the mesh is unchanged.
            triangleTable.Add(triang, triang);

            // Only triangles without a file number get one, continuing after the largest number
            // loaded. Example: after loading 10 triangles (max 9) the next added triangle gets 10.
            if (triang.nrInFile < 0)
            {
                triangMaxNrInFile++;
                triang.nrInFile = triangMaxNrInFile;
            }

            return triang.nrInFile;
        }
        
        /// <summary>
        /// Remove all references to degenerate topological information. This includes things like center of mass.
        /// </summary>
        public void invalidateTopologyInfo()
        {
            // The early return only skips work; state is already marked stale.
            if (topologyInfoUpToDate == false)
                return;

            centerOfMass = new DoublePoint3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            this.topologyInfoUpToDate = false;
        }

        /// <summary>
        /// Retrieves number of triangles in mesh. This assumes that all triangles are correctly created.
        /// This means that we don't check weather all fields in triangles are valid (like vertex indecies pointing to
        /// non-existant vertices), nor do we check if there is any triangle specific degeneracies like
        /// triangle edges not pointing to edges already pointed by other triangles.
        /// </summary>
        /// <returns>number of triangles in mesh</returns>
        public int getNrTriangles()
        {
            return this.triangleTable.Count;
        }

        /// <summary>
        /// Retrieves number of vertices in mesh. This method does not assume anything about the size. Small price to pay
        /// for topological consistency.
        /// </summary>
        /// <returns>number of vertices in mesh</returns>
        public int getNrVertices()
        {
            return this.vertexSet.size();
        }

        public void setElementName(string name)
        {
            this.elementName = name;
        }

        public void loadMesh(string fileName)
        {                        
            FileInfo file = new FileInfo(fileName);
            // A missing file is reported on the console and leaves the mesh as it was, without any
            // exception.
            if (!file.Exists)
            {
                Console.WriteLine("!! did not find file : " + fileName);
                return;
            }            

            setElementName(fileName);
            this.source = fileName;

            // Only .off and .vtk are actually read. The other listed extensions return silently
            // with an empty mesh, apart from the name and source set above.
            if (fileName.EndsWith(".off") || fileName.EndsWith(".OFF"))
            {                                
                loadMeshOff(fileName, null);
                return;
            }
            if (fileName.EndsWith(".hof") || fileName.EndsWith(".HOF"))
            {
                return;
            }
            if (fileName.EndsWith(".stl") || fileName.EndsWith(".STL"))
            {
                return;
            }
            if (fileName.EndsWith(".vtk") ||fileName.EndsWith(".VTK") )
            {
                loadMeshVtk(fileName, null);
                return;
            }
            if (fileName.EndsWith(".xmo") || fileName.EndsWith(".XMO"))
            {
                return;
            }
            if (fileName.EndsWith(".app") || fileName.EndsWith(".APP"))
            {
                return;
            }

            throw new Exception("file extension not implemented yet");
        }

        public void saveMeshVTK(string fileName)
        {
            double[,] vertices = new double[this.getNrVertices(),3];
            int[][] triangles = new int[this.getNrTriangles()][];
            Dictionary<int,int> indexTranslate = new Dictionary<int,int>();            

            for (int i = 0; i < triangles.Length; i++)
            {
                triangles[i] = new int[3]; 
            }

            int counter = 0;
            foreach (int ind in this.VertexIndexSet.getIndexSet())
            {
                DoublePoint3D v = this.getVertex(ind);
                // Vertices are written in reverse enumeration order. Example: with 4 vertices the
                // first enumerated goes to row 3 and the last to row 0. indexTranslate records
                // that mapping for the triangle rows.
                vertices[(this.getNrVertices() - 1) - counter, 0] = v.x;
                vertices[(this.getNrVertices() - 1) - counter, 1] = v.y;
                vertices[(this.getNrVertices() - 1) - counter, 2] = v.z;

                indexTranslate.Add(ind, (this.getNrVertices() - 1) - counter);
                counter++;
            }
          
            {
                int counterTriang = 0;
                List<IndexedVertexTriangle> triangList;
                // getFileSortedTriangles returns null when two triangles share a file number; the
                // unsorted table order is used then.
                triangList = this.getFileSortedTriangles();
                if (triangList == null)
                {
                    triangList = this.getTriangles();
                }

                foreach (IndexedVertexTriangle t in triangList)
                {               
                    for (int i = 0; i < 3; i++)
                    {
                        triangles[counterTriang][i] = indexTranslate[t.VertexIndices[i]];
                    }
                    counterTriang++;
                }

                // Four ints per triangle: the count 3 followed by three indices. Example: 10
                // triangles give 40.
                int numEdges = 4 * this.getNrTriangles();

                counterTriang = 0;
                int[] labels = null;
                // Labels are written only when the first triangle carries a label other than -1;
                // the first triangle alone decides for the whole mesh.
                if (triangList.Count > 0 && triangList[0].Label != -1)
                {
                    labels = new int[this.getNrTriangles()];
                    foreach (IndexedVertexTriangle t in triangList)
                    {
                        labels[counterTriang] = t.Label;
                        counterTriang++;
                    }                    
                }

                VTKFile.writeVTK(fileName, vertices, triangles, numEdges, labels);
            }
        }
        public void loadMeshVtk(string fileName, Dictionary<int, int> nrTriangToLabelTable)
        {
            bool ignoreSetLabels = false;

            // Loading replaces the whole mesh rather than appending to it.
            this.resetAll();
            this.source = fileName;
            VTKFile reader = new VTKFile(fileName);
            double[][] vert = reader.Points;

            for (int i = 0; i < reader.getNumPoints(); i++)
            {
                double[] d = vert[i];
                // Vertex indices equal their position in the file, so the polygon indices from the
                // reader can be used directly.
                this.vertexSet.put(i, new DoublePoint3D(d[0], d[1], d[2]));
            }

            float[][] colors = reader.PolygonColorCoding;

            for (int i = 0; i < reader.getNumPolygons(); i++)
            {
                int[] tr = reader.getPolygon(i);
                // Any non-triangular polygon aborts the load, leaving the mesh partly filled.
                if (tr.Length != 3)
                    throw new Exception("polygon is not a triangle!");

                IndexedVertexTriangle t = new IndexedVertexTriangle(tr[0], tr[1], tr[2]);
                t.setNrInFile(i);
                this.triangleTable.Add(t, t);

                if (colors != null)
                {
                    // With colour coding present, each triangle is labelled with its own polygon
                    // number. Labels read from the file below overwrite this.
                    t.Label = i;
                }
            }

            int[] labels = reader.Labels;
            // Labels are applied only when there is exactly one per polygon; a mismatched count is
            // ignored silently.
            if (labels != null && labels.Length == reader.getNumPolygons() && !ignoreSetLabels)
            {
                foreach (IndexedVertexTriangle t in this.getTriangles())
                {
                    // nrInFile was set to the polygon index above, so it directly indexes the
                    // per-polygon label array.
                    t.Label = labels[t.nrInFile];
                }
            }

            // Later added triangles are numbered starting from the polygon count.
            this.triangMaxNrInFile = reader.getNumPolygons() - 1;
        }
        public void loadMeshOff(string fileName, Dictionary<int, int> nrTriangToLabelTable)
        {                   
            resetAll();
            this.source = fileName;
            OFFFile reader = new OFFFile(fileName);
            double[][] vert = reader.Points;

            for (int i = 0; i < reader.getNumPoints(); i++)
            {
                double[] d = vert[i];
                vertexSet.put(i, new DoublePoint3D(d[0], d[1],d[2]));
            }

            for (int i = 0; i < reader.getNumPolygons(); i++)
            {
                int[] tr = reader.getPolygon(i);
                if (tr.Length != 3)
                    throw new Exception("polygon is not a triangle!");

                IndexedVertexTriangle t = new IndexedVertexTriangle(tr[0], tr[1], tr[2]);
                t.setNrInFile(i);
                triangleTable.Add(t, t);
            }

            triangMaxNrInFile = reader.getNumPolygons() - 1;            
        }

        /// <summary>
        /// Calculates mesh center of mass. Can be usefull if user wants to know at which point to place camera.
        /// </summary>
        /// <returns>center of mass</returns>
        public DoublePoint3D calculateCenterOfMass()
        {
            // Area-weighted mean of the triangle centers. Example: triangles of area 1 and 3 with
            // centers at x=0 and x=4 give x=3.
            this.centerOfMass = new DoublePoint3D(0, 0, 0);

            double sumArea = 0;

            List<IndexedVertexTriangle> triangSorted = this.getFileSortedTriangles();
            if (triangSorted == null)
            {
                triangSorted = this.getTriangles();
            }

            foreach (IndexedVertexTriangle t in triangSorted)
            {
                DoublePoint3D p = t.center(vertexSet);                

                double a = t.area(vertexSet);
                sumArea += a;

                p.Scale(a);
                centerOfMass.Add(new DoublePoint3D(p));                
            }
            
            // An empty mesh or one with all-zero areas gives sumArea 0, so the result is NaN or
            // infinity.
            centerOfMass.Scale(1.0 / sumArea);

            return this.centerOfMass;
        }

        public void flipTriangles()
        {
            // Only triangle orientation changes; cached normals and topology are left as they are.
            foreach (IndexedVertexTriangle triang in this.getTriangles())
            {
                triang.flipOrientation();
            }
        }   

        /// <summary>
        /// Method for retrieving mesh triangles as the list (ToList() method call of hash table returns array of enumerators).
        /// This shouldn't be used if you don't have time to spare, since it copies references on the spot every time the
        /// method is invoked.
        /// </summary>
        /// <returns>mesh triangles as a list</returns>
        public List<IndexedVertexTriangle> getTriangles() 
        {
            List<IndexedVertexTriangle> list = new List<IndexedVertexTriangle>();
            foreach (DictionaryEntry entry in triangleTable)
            {
                list.Add((IndexedVertexTriangle)entry.Key);
            }
            return list;
        }

        /// <summary>
        /// This method assumes that the triangles are loaded. Method for sorting file triangles. This method is probably
        /// slow as hell but implements quick fix of the problem that hashmap can't insert object that already exist, nor
        /// does sort by hashing unsigned integer value.       
        /// </summary>
        /// <returns>null if there are two references to file numbers, else sorted list</returns>
        public List<IndexedVertexTriangle> getFileSortedTriangles()
        {
            SortedList<int, IndexedVertexTriangle> table = new SortedList<int, IndexedVertexTriangle>();

            foreach (DictionaryEntry entry in this.triangleTable)
            {
                IndexedVertexTriangle t = (IndexedVertexTriangle)entry.Key;
                // Any duplicate file number makes the whole result null; callers fall back to
                // getTriangles.
                if (table.ContainsKey(t.nrInFile))
                {
                    return null;
                }

                table.Add(t.nrInFile, t);
            }

            // The SortedList keeps the triangles in ascending order of their file number.
            List<IndexedVertexTriangle> returnList = new List<IndexedVertexTriangle>(table.Values);
            return returnList;
        }

        public void transform(Geometry.Transform3D trans)
        {            
            vertexSet.transform(trans);
            // The center of mass is recomputed right away, which costs a full pass over the
            // triangles.
            this.centerOfMass = this.calculateCenterOfMass();
        }
        public void transform(MathUtil.Transformation.TransformationField transField)
        {
            vertexSet.transform(transField);
            this.centerOfMass = this.calculateCenterOfMass();
        }
        public void removeTriangle(IndexedVertexTriangle triang)
        {                        
            // Vertices are left in place; call removeUnusedVertices to drop those no longer
            // referenced.
            triangleTable.Remove(triang);
            invalidateTopologyInfo();
        }

        public void removeTriangles(int label)
        {
            {
                List<IndexedVertexTriangle> triangleRemoveList = new List<IndexedVertexTriangle>();
                // Matches are collected first and removed after, because removing from
                // triangleTable while it is being enumerated would throw.
                foreach (IndexedVertexTriangle triang in this.getTriangles())
                {
                    if (label == triang.getLabel())
                    {
                        triangleRemoveList.Add(triang);
                    }
                }

                foreach (IndexedVertexTriangle triang in triangleRemoveList)
                {                    
                    this.removeTriangle(triang);                    
                }
                Console.WriteLine("Not yet implemented: this.meshCleanup()");
            }
        }
        public void removeVertex(int index)
        {
            // The triangles connected to the vertex are removed with it.
            foreach (IndexedVertexTriangle triang in this.getConnectedTriangles(index))
            {
                this.removeTriangle(triang);
            }
            vertexSet.remove(index);
        }

        public int removeUnusedVertices()
        {
            int removedVerts = 0;

            Dictionary<int, int> usedVertices = new Dictionary<int, int>();
            foreach (IndexedVertexTriangle t in this.getTriangles())
            {
                foreach (int i in t.VertexIndices)
                {
                    if (!usedVertices.ContainsKey(i))
                    {
                        usedVertices.Add(i, i);
                    }
                }
            }

            // Iterates over a copy of the index set so vertices can be removed during the loop.
            List<int> indices = new List<int>(vertexSet.getIndexSet());
            foreach (int i in indices)
            {
                if (!usedVertices.ContainsKey(i))
                {
                    // I think that removal while iterating is prone to error, since
                    // vertices can be added and old ones removed so I decided against
                    // it. Hopefully this is error proof approach.
                    vertexSet.remove(i);
                    removedVerts++;
                }
            }

            this.invalidateTopologyInfo();
            // The table is rebuilt right away, so connection queries after this call need no
            // further work.
            this.createTopologyInfoFromTriangles();

            return removedVerts;
        } 

        public List<IndexedVertexTriangle> getConnectedTriangles(int vertexIndex)
        {            
            createTopologyInfoFromTriangles();

            List<IndexedVertexTriangle> neighbours;
            // A vertex used by no triangle gets a new empty list, never null.
            if (!this.vindexToTriangleTable.TryGetValue(vertexIndex, out neighbours) || neighbours == null)
            {
                return new List<IndexedVertexTriangle>();
            }
            else
            {
                return neighbours;
            }            
        }

        public double getEdgeLength(IndexedVertexTriangle triang, int nrEdge) 
        {
            DoublePoint3D v0 = this.getVertex(triang.VertexIndices[nrEdge]);
            // Edge nrEdge runs from vertex nrEdge to the next one, wrapping 2 to 0.
            DoublePoint3D v1 = this.getVertex(triang.VertexIndices[(nrEdge + 1) % 3]);

            DoubleVector3D edge = new DoubleVector3D(v0);
            edge.Sub(v1);
            return edge.Length();
        }

        public void createTopologyInfoFromTriangles()
        {            
            // Rebuilt only after invalidation. Vertex moves do not invalidate, since the table
            // stores connections only.
            if (this.topologyInfoUpToDate)
            {
                return;
            }

            this.vindexToTriangleTable = new Dictionary<int, List<IndexedVertexTriangle>>();

            /* SORT THE TRIANGLES BY THEIR NUMBER (LIFO IN HASH MAP) */
            List<IndexedVertexTriangle> triangList = this.getFileSortedTriangles();
            if (triangList == null)
            {
                triangList = this.getTriangles();
            }
            foreach (IndexedVertexTriangle triang in triangList)
            {
                for (int i = 0; i < 3; i++)
                {
                    int vertex = triang.VertexIndices[i];
                    List<IndexedVertexTriangle> connectedTrianglesList = null;
                    if (this.vindexToTriangleTable.ContainsKey(vertex))
                    {
                        connectedTrianglesList = this.vindexToTriangleTable[vertex];
                    }
                    else
                    {
                        connectedTrianglesList = new List<IndexedVertexTriangle>();
                        this.vindexToTriangleTable.Add(vertex, connectedTrianglesList);
                    }
                    // A degenerate triangle that repeats a vertex is listed twice for that vertex.
                    connectedTrianglesList.Add(triang);
                }
            }
            this.topologyInfoUpToDate = true;
        }
        /// <summary>
        /// Translates vertex to triangle indices table. The idea is to translate each vertex index of
        /// triangle to new mesh index and invokes addTriangle(with new translated indices) for each
        /// triangle.
        /// </summary>
        public Dictionary<int, int> addMesh(TriangleMesh addMesh)
        {
            invalidateTopologyInfo();

            // Create translation table for old and new vertex indecies in triangles.

            Dictionary<int, int> vertexToVertexTable = this.vertexSet.addVertices(addMesh.vertexSet, -1.0);

            foreach (IndexedVertexTriangle t in addMesh.triangleTable.Keys)
            {
                // The same triangle twice, or one equal to an existing triangle, makes the
                // Hashtable throw part way through the merge.
                this.addTriangle(t, vertexToVertexTable);
            }

            return vertexToVertexTable;

        }

        /// <summary>
        /// Add triangles to mesh.
        /// </summary>
        /// <param name="indices">
        /// We assume that every three following indices constitute a triangle.
        /// Format is Sedgewich's len 3*n, where first n maps onto triangles first vertex
        /// second n maps to triangles second vertex and so on.
        /// </param>
        /// <param name="labels">per triangle label</param>
        public void addTriangles(int[] indices, int[] labels)
        {
            invalidateTopologyInfo();

            // Extra indices beyond a multiple of three are ignored. Example: 10 indices give 3
            // triangles.
            int nrTriangles = indices.Length / 3;
            IndexedVertexTriangle t = null;
            for (int i = 0; i < nrTriangles; i++)
            {
                if (labels.Length > i)
                {
                    t = new IndexedVertexTriangle(indices[i * 3], indices[(1 + i * 3)], indices[(2 + i * 3)], labels[i]);
                }
                else
                {
                    t = new IndexedVertexTriangle(indices[i * 3], indices[(1 + i * 3)], indices[(2 + i * 3)]);
                }

                // File numbers continue after the largest one in the mesh, so they stay unique.
                triangMaxNrInFile++;
                t.setNrInFile(triangMaxNrInFile);
                triangleTable.Add(t, t);
            }
        }

        /// <summary>
        /// Add triangles to mesh. Same as addTriangles with labels parameter, but thil user doesn't care about labels.
        /// </summary>
        public void addTriangles(int[] indices)
        {
            invalidateTopologyInfo();

            int count = indices.Length / 3;
            for (int i = 0; i < count; i++)
            {
                IndexedVertexTriangle t = new IndexedVertexTriangle(indices[i * 3], indices[1 + i * 3], indices[2 + i * 3]);
                // These triangles keep no file number, unlike the labelled overload.
                triangleTable.Add(t, t);
            }
        }


        public void smoothMeshInPlace(int iterations)
        {
            this.createTopologyInfoFromTriangles();

            for (int it = 0; it < iterations; it++)
            {
                // Vertices are moved one at a time, so later vertices see neighbours that have
                // already moved in this pass (Gauss-Seidel style). smoothMesh uses only old
                // positions.
                List<int> vertInds = this.VertexIndexSet.getSortedIndexSet();
                foreach (int index in vertInds)
                {
                    DoubleVector3D centroid = new DoubleVector3D(this.getVertex(index));
                    List<int> neighbourIndices = this.getNeighbourVerticesIndices(index);
                    int divisor = neighbourIndices.Count;
                    // A vertex with no neighbours counts as its own neighbour, so it stays where
                    // it is; a console message is written.
                    if (neighbourIndices.Count == 0)
                    {
                        Console.WriteLine("Problem");
                        neighbourIndices.Add(index);
                        divisor = 1;
                    }
                    DoubleVector3D neighbourPos = new DoubleVector3D(0, 0, 0);
                    foreach (int neighbInd in neighbourIndices)
                    {
                        neighbourPos.Add(this.getVertex(neighbInd));
                    }
                    neighbourPos.Scale(1.0 / divisor);
                    // The new position is halfway between the vertex and its neighbours' mean.
                    // Example: the vertex at 0 with neighbours at 2 and 4 moves to 1.5.
                    centroid.Add(neighbourPos);
                    centroid.Scale(0.5);
                    this.setVertex(new DoublePoint3D(centroid), index);
                }
            }
        }
        public void smoothMesh(int iterations)
        {
            this.createTopologyInfoFromTriangles();

            for (int it = 0; it < iterations; it++)
            {
                List<int> vertInds = this.VertexIndexSet.getSortedIndexSet();
                // New positions are buffered and applied after the pass, so every vertex is
                // computed from the previous iteration's positions.
                Dictionary<int, DoublePoint3D> transVerts = new Dictionary<int,DoublePoint3D>();
                foreach (int index in vertInds)
                {                    
                    DoubleVector3D centroid = new DoubleVector3D(this.getVertex(index));                    
                    List<int> neighbourIndices = this.getNeighbourVerticesIndices(index);
                    int divisor = neighbourIndices.Count;
                    if (neighbourIndices.Count == 0)
                    {
                        Console.WriteLine("Problem");
                        neighbourIndices.Add(index);
                        divisor = 1;
                    }
                    DoubleVector3D neighbourPos = new DoubleVector3D(0, 0, 0);
                    foreach (int neighbInd in neighbourIndices)
                    {
                        neighbourPos.Add(this.getVertex(neighbInd));
                    }
                    neighbourPos.Scale(1.0 / divisor);
                    centroid.Add(neighbourPos);
                    centroid.Scale(0.5);
                    
                    transVerts.Add(index, new DoublePoint3D(centroid));                    
                }
                foreach (int index in vertInds)
                {
                    this.setVertex(transVerts[index], index);
                }
            }
        }

        public List<int> getNeighbourVerticesIndices(int vIndex)
        {
            this.createTopologyInfoFromTriangles();

            HashSet<int> retSet = new HashSet<int>();
            List<IndexedVertexTriangle> connectTriangs = this.getConnectedTriangles(vIndex);
            foreach (IndexedVertexTriangle t in connectTriangs)
            {
                int[] tVerts = t.getVertexIndices();
                for (int i = 0; i < tVerts.Length; i++)
                {
                    if (tVerts[i] == vIndex)
                    {
                        // Adds the two other corners of each triangle around the vertex; the
                        // HashSet removes neighbours shared by adjacent triangles.
                        retSet.Add(tVerts[(i + 1) % 3]);
                        retSet.Add(tVerts[(i - 1 + 3) % 3]);
                    }
                }

            }
            List<int> retList = new List<int>();
            foreach (int i in retSet)
            {
                retList.Add(i);
            }
            // Sorted so callers get a deterministic order.
            retList.Sort();
            return retList;
        }

        public void addNormalsForallVertices(List<DoubleVector3D> normalList)
        {
            this.normals = normalList.ToArray();
        }
    }
}
