using System;
using Geometry;
using Mesh;

namespace MeshExample
{
    /// <summary>
    /// Loads an .off or .vtk mesh, prints its size and center of mass, smooths it once and saves
    /// it as VTK.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: MeshExample <input.off|input.vtk> <output.vtk>");
                return 1;
            }
            TriangleMesh mesh = new TriangleMesh(args[0]);
            Console.WriteLine("vertices: " + mesh.getNrVertices());
            Console.WriteLine("triangles: " + mesh.getNrTriangles());
            DoublePoint3D center = mesh.calculateCenterOfMass();
            Console.WriteLine("center of mass: " + center.x + " " + center.y + " " + center.z);
            mesh.smoothMesh(1);
            mesh.saveMeshVTK(args[1]);
            Console.WriteLine("written: " + args[1]);
            return 0;
        }
    }
}
