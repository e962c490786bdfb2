namespace BrataRen.MergeDragons
{
    /// <summary>
    /// A save-data object that writes itself to, and reads itself back from, the binary save
    /// stream, in the same order.
    /// </summary>
    public interface IBinarySerialization
    {
        void Write(GGBinaryWriter w);
        void Read(GGBinaryReader r);
    }
}
