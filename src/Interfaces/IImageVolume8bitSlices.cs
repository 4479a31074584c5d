namespace Interfaces
{
    /// <summary>
    /// An 8-bit image volume, indexed [z, y, x]. The library's caller implements it.
    /// </summary>
    public interface IImageVolume8bitSlices
    {
        double VoxelSizeX { get; }
        double VoxelSizeY { get; }
        double VoxelSizeZ { get; }
        int NrOfVoxelsX { get; }
        int NrOfVoxelsY { get; }
        int NrOfVoxelsZ { get; }
        byte this[int z, int y, int x] { get; set; }
    }
}
