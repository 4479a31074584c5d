using Geometry;
using MathUtil;

namespace Mesh {
    /**
     * An IndexedTriangle contains the Indices of its three vertices, which are found in a VertexSet.
     */
    public abstract class IndexedTriangle {
        /// <summary>
        /// Implementations index the three corners 0 to 2.
        /// </summary>
        public abstract int getVertexIndex(int index);
        public abstract int[] getVertexIndices();
        public abstract int getLabel();
        public abstract void setLabel(int label);
    }
}
