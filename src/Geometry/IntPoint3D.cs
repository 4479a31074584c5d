/*
 * Integer 3D points, plus a comparer that counts two points as equal when all three coordinates
 * match, so hash sets and dictionaries can key voxels by value.
 */
using System.Collections.Generic;

namespace Geometry
{
    public class IntPoint3D
    {
        public int x, y, z;

        public IntPoint3D(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Compares IntPoint3D by their coordinates, for sets of voxels.
    /// </summary>
    public class IntPoint3DSameCoordinates : IEqualityComparer<IntPoint3D>
    {
        public bool Equals(IntPoint3D a, IntPoint3D b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public int GetHashCode(IntPoint3D p)
        {
            // Equal coordinates always give equal hashes, as Equals requires; each coordinate gets
            // its own multiplier before the XOR.
            return (p.x * 73856093) ^ (p.y * 19349663) ^ (p.z * 83492791);
        }
    }
}
