// CPU stand-in for CUDAfy.NET and a CUDA device: the driver's error and extent types.
using System;

namespace GASS.CUDA
{
    public enum CUResult
    {
        Success,
        ErrorOutOfMemory
    }

    public class CUDAException : Exception
    {
        public CUDAException(CUResult error) : base(error.ToString())
        {
            CUDAError = error;
        }

        public CUResult CUDAError { get; private set; }
    }
}

namespace GASS.Types
{
    public struct cudaExtent
    {
        public int width;
        public int height;
        public int depth;
    }
}
