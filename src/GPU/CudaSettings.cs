/*
 * Holds the thread-block edge: 16 gives 256 threads per 2D block.
 */
using Cudafy;

namespace EldaVan.GPU
{
    [CudafyAttribute]
    struct CudaSettings
    {
        public static readonly int BlockDim = 16;
    }
}
