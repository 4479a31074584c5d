/*
 * Gives the xunit tests throwaway files, read access to private instance fields, point checks to
 * nine decimals and minimal implementations of the library's interfaces. These are an array-backed
 * mesh portal, a byte voxel volume with unit spacing and a transformation field that doubles every
 * coordinate.
 */
using System;
using System.IO;
using System.Reflection;
using Geometry;
using Interfaces;
using MathUtil.Transformation;
using Xunit;

namespace Mesh.Tests
{
    /// <summary>
    /// Temporary files and the smallest caller-side types the library takes.
    /// </summary>
    static class TestHelpers
    {
        public static string write(string name, string text)
        {
            // Each call makes a new GUID-named directory, so repeated names never collide; nothing
            // here deletes it afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "MeshTests-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        public static string tempPath(string name)
        {
            // The returned path already exists as an empty file.
            return write(name, "");
        }

        public static object field(object o, string name)
        {
            // A name that matches no non-public instance field on the runtime type makes GetField
            // return null, so GetValue then throws.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void assertPoint(double x, double y, double z, DoublePoint3D p)
        {
            // Both values are rounded to nine decimal places before comparing, so 2.0000000001
            // passes for 2.
            Assert.Equal(x, p.x, 9);
            Assert.Equal(y, p.y, 9);
            Assert.Equal(z, p.z, 9);
        }
    }

    class Portal : TriangleMeshPortal
    {
        public double[][] Vertices { get; set; }
        public int[][] Triangles { get; set; }
    }

    class Image : IImageVolume8bitSlices
    {
        byte[,,] voxels;

        public Image(int nx, int ny, int nz)
        {
            // Stored as z, y, x, so GetLength(0), (1) and (2) give Z, Y and X; new Image(8, 8, 3)
            // holds 3 slices of 8 by 8.
            voxels = new byte[nz, ny, nx];
        }

        public double VoxelSizeX { get { return 1; } }
        public double VoxelSizeY { get { return 1; } }
        public double VoxelSizeZ { get { return 1; } }
        public int NrOfVoxelsX { get { return voxels.GetLength(2); } }
        public int NrOfVoxelsY { get { return voxels.GetLength(1); } }
        public int NrOfVoxelsZ { get { return voxels.GetLength(0); } }

        public byte this[int z, int y, int x]
        {
            get { return voxels[z, y, x]; }
            set { voxels[z, y, x] = value; }
        }
    }

    class DoublingField : TransformationField
    {
        public override DoublePoint3D transform(DoublePoint3D p)
        {
            // For example, (1, 2, 3) becomes (2, 4, 6).
            return new DoublePoint3D(2 * p.x, 2 * p.y, 2 * p.z);
        }
    }
}
