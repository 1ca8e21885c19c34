using Cudafy;

namespace EldaVan.GPU
{
    /// <summary>
    /// The cell of a microphone, in the form the device reads.
    /// </summary>
    [Cudafy]
    public struct MicrophoneStruct
    {
        public readonly int X, Y, Z;

        public MicrophoneStruct(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
