/*
 * Marks the voxels of an 8-bit label volume that a triangle mesh's surface passes through. Each
 * triangle is sampled at points spaced half the smallest voxel size. Each point becomes a voxel
 * index by dividing by the voxel size, and a voxel holding the background label receives the mesh
 * label; voxels with any other value are left alone. One path clamps points outside the volume
 * onto its border voxels. The other skips them and also collects the coordinates of every voxel it
 * reaches.
 */
using System;
using System.Collections.Generic;
using Geometry;
using Interfaces;

namespace Mesh
{
    public class TriangleMeshVoxelizer
    {
        private TriangleMesh mesh;
        private IImageVolume8bitSlices image;
        /// <summary>
        /// label is written only where the voxel still holds backGroundLabel.
        /// </summary>
        private byte label, backGroundLabel;
        /// <summary>
        /// Half of this is the sampling step, so a step is never wider than half a voxel along any
        /// axis. Example: voxel sizes 1, 1 and 2 give 1, and a step of 0.5.
        /// </summary>
        double minResolution = 1;

        /// <summary>
        /// Applied to the triangle vertices only when set. Without it, mesh coordinates are read
        /// directly as positions in the volume, with voxel 0 spanning 0 up to one voxel size.
        /// </summary>
        protected Transform3D meshToImageGridTransform;

        public IImageVolume8bitSlices Image
        {
            get
            {
                return this.image;
            }
        }

        public TriangleMeshVoxelizer(TriangleMesh mesh, IImageVolume8bitSlices image, byte label, byte backGroundLabel)
        {
            this.mesh = mesh;
            this.image = image;
            minResolution = Math.Min(this.image.VoxelSizeX, this.image.VoxelSizeY);
            minResolution = Math.Min(minResolution, this.image.VoxelSizeZ);
            this.label = label;
            this.backGroundLabel = backGroundLabel;
        }

        public void voxelizeSurface()
        {
            this.voxelizeTriangleList(this.mesh.getTriangles());
        }

        /// <summary>
        /// Labels the surface as voxelizeSurface does and returns the in-volume voxels the sampling
        /// reached. These include voxels that were not background and so kept their value.
        /// </summary>
        public HashSet<IntPoint3D> voxelizeSurfaceWithSetVoxelInformation()
        {
            HashSet<IntPoint3D> voxels = this.voxelizeTriangleListWithSetVoxelInformation(this.mesh.getTriangles());
            return voxels;
        }

        protected void voxelizeTriangleList(List<IndexedVertexTriangle> triangList)
        {
            foreach (IndexedVertexTriangle triang in triangList)
            {
                this.voxelizeTriangle(triang);
            }
        }

        protected HashSet<IntPoint3D> voxelizeTriangleListWithSetVoxelInformation(List<IndexedVertexTriangle> triangList)
        {
            // A voxel reached by several triangles is stored once, as judged by this comparer.
            IntPoint3DSameCoordinates pointComparer = new IntPoint3DSameCoordinates();
            HashSet<IntPoint3D> voxels = new HashSet<IntPoint3D>(pointComparer);
            foreach (IndexedVertexTriangle triang in triangList)
            {
                this.voxelizeTriangle(triang, voxels);
            }

            return voxels;
        }

        protected void voxelizeTriangle(IndexedVertexTriangle triang)
        {
            DoublePoint3D p0, p1, p2;
            DoubleVector3D vec1, vec2;

            p0 = mesh.getVertex(triang.VertexIndices[0]);
            p1 = mesh.getVertex(triang.VertexIndices[1]);
            p2 = mesh.getVertex(triang.VertexIndices[2]);

            if (this.meshToImageGridTransform != null)
            {
                p0 = this.meshToImageGridTransform.transform(p0);
                p1 = this.meshToImageGridTransform.transform(p1);
                p2 = this.meshToImageGridTransform.transform(p2);
            }

            // Every sample is p0 plus a clamped part of each edge vector leaving p0.
            vec1 = new DoubleVector3D(p1);
            vec2 = new DoubleVector3D(p2);
            vec1.Sub(p0);
            vec2.Sub(p0);

            double vec1Length = vec1.Length();

            double vec2Length = vec2.Length();

            // The outer loop bound is the edge length rounded up, in mesh units; the half-voxel
            // step then covers it, and samples beyond the edge are held at its end, so p2 is
            // sampled and nothing past it.
            int nrSteps2 = (int)Math.Ceiling(vec2Length);

            for (double posOnVec2 = 0; posOnVec2 <= nrSteps2; posOnVec2 += 0.5 * this.minResolution)
            {
                // Rows shrink linearly toward p2, sampling the triangle rather than the
                // parallelogram. Example: vec1 length 4, vec2 length 2, at 1 along vec2 the row is
                // 2 long. Samples beyond the row are held at its end, on the edge p1-p2.
                double rowLength = vec2Length > 0 ? vec1Length * (vec2Length - Math.Min(posOnVec2, vec2Length)) / vec2Length : vec1Length;
                int nrSteps1 = (int)Math.Ceiling(rowLength);

                // Example: a row 2 long with a step of 0.25 takes 9 samples, at 0, 0.25, and so on
                // up to 2.
                for (double posOnVec1 = 0; posOnVec1 <= nrSteps1; posOnVec1 += 0.5 * this.minResolution)
                {
                    DoublePoint3D point = new DoublePoint3D(p0);
                    DoubleVector3D partOfVec1 = new DoubleVector3D(vec1);
                    // A zero-length edge adds nothing, so no division by zero gives NaN points.
                    partOfVec1.Scale(vec1Length > 0 ? (float)(Math.Min(posOnVec1, rowLength) / vec1Length) : 0);
                    DoubleVector3D partOfVec2 = new DoubleVector3D(vec2);
                    partOfVec2.Scale(vec2Length > 0 ? (float)(Math.Min(posOnVec2, vec2Length) / vec2Length) : 0);
                    point.Add(partOfVec1);
                    point.Add(partOfVec2);

                    // The cast truncates toward zero, so a coordinate just below 0 still lands in
                    // voxel 0. Example: x 2.7 with voxel size 0.5 gives 5.4 and index 5; x -0.3
                    // gives -0.6 and index 0.
                    int x = (int)(point.x / image.VoxelSizeX);
                    int y = (int)(point.y / image.VoxelSizeY);
                    int z = (int)(point.z / image.VoxelSizeZ);


                    // Clamping moves points outside the volume into the nearest border voxel
                    // rather than dropping them, so mesh parts lying outside mark the volume's
                    // faces.
                    x = Math.Min(x, image.NrOfVoxelsX - 1);
                    x = Math.Max(x, 0);

                    y = Math.Min(y, image.NrOfVoxelsY - 1);
                    y = Math.Max(y, 0);

                    z = Math.Min(z, image.NrOfVoxelsZ - 1);
                    z = Math.Max(z, 0);

                    // The volume is indexed slice first: z, then y, then x. Voxels already
                    // carrying a value other than the background keep it.
                    if (image[z, y, x] == backGroundLabel)
                        image[z, y, x] = label;
                }
            }
        }

        /// <summary>
        /// Differs from other detection methods only in labeling voxels. Here we also create a hashtable
        /// holding information which voxels were set.
        /// </summary>
        protected void voxelizeTriangle(IndexedVertexTriangle triang, HashSet<IntPoint3D>setVoxels)
        {
            DoublePoint3D p0, p1, p2;
            DoubleVector3D vec1, vec2;

            p0 = mesh.getVertex(triang.VertexIndices[0]);
            p1 = mesh.getVertex(triang.VertexIndices[1]);
            p2 = mesh.getVertex(triang.VertexIndices[2]);

            if (this.meshToImageGridTransform != null)
            {
                p0 = this.meshToImageGridTransform.transform(p0);
                p1 = this.meshToImageGridTransform.transform(p1);
                p2 = this.meshToImageGridTransform.transform(p2);
            }

            vec1 = new DoubleVector3D(p1);
            vec2 = new DoubleVector3D(p2);
            vec1.Sub(p0);
            vec2.Sub(p0);

            double vec1Length = vec1.Length();

            double vec2Length = vec2.Length();

            // Sampling and row shrinking match the overload above.
            int nrSteps2 = (int)Math.Ceiling(vec2Length);

            for (double posOnVec2 = 0; posOnVec2 <= nrSteps2; posOnVec2 += 0.5 * this.minResolution)
            {
                double rowLength = vec2Length > 0 ? vec1Length * (vec2Length - Math.Min(posOnVec2, vec2Length)) / vec2Length : vec1Length;
                int nrSteps1 = (int)Math.Ceiling(rowLength);

                for (double posOnVec1 = 0; posOnVec1 <= nrSteps1; posOnVec1 += 0.5 * this.minResolution)
                {
                    DoublePoint3D point = new DoublePoint3D(p0);
                    DoubleVector3D partOfVec1 = new DoubleVector3D(vec1);
                    partOfVec1.Scale(vec1Length > 0 ? (float)(Math.Min(posOnVec1, rowLength) / vec1Length) : 0);
                    DoubleVector3D partOfVec2 = new DoubleVector3D(vec2);
                    partOfVec2.Scale(vec2Length > 0 ? (float)(Math.Min(posOnVec2, vec2Length) / vec2Length) : 0);
                    point.Add(partOfVec1);
                    point.Add(partOfVec2);

                    int x = (int)(point.x / image.VoxelSizeX);
                    int y = (int)(point.y / image.VoxelSizeY);
                    int z = (int)(point.z / image.VoxelSizeZ);


                    // Unlike the other overload, points outside the volume are dropped, not
                    // clamped, so they neither change the image nor enter the set.
                    if (x >= 0 && y >= 0 && z >= 0 && x < image.NrOfVoxelsX && y < image.NrOfVoxelsY && z < image.NrOfVoxelsZ)
                    {
                        if (image[z, y, x] == backGroundLabel)
                        {
                            image[z, y, x] = label;
                        }
                        // The voxel enters the set even when it was not background and kept its
                        // value.
                        IntPoint3D iPoint = new IntPoint3D(x, y, z);
                        if (!setVoxels.Contains(iPoint))
                        {
                            setVoxels.Add(iPoint);
                        }
                    }
                }
            }
        }
    }
}
