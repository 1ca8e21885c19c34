// CPU stand-in for CUDAfy.NET and a CUDA device: the attributes, thread indices and maths that the
// project's [Cudafy] kernels use, for running those kernels on the CPU.
using System;

namespace Cudafy
{
    /// <summary>
    /// Marks a type or kernel method to be run on the device.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class CudafyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member as host-only.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class CudafyIgnoreAttribute : Attribute
    {
    }

    public struct dim3
    {
        public int x;
        public int y;
        public int z;

        public dim3(int x, int y)
        {
            this.x = x;
            this.y = y;
            z = 1;
        }
    }

    /// <summary>
    /// The position of one thread in its block, and of its block in the grid.
    /// </summary>
    public class GThread
    {
        public dim3 threadIdx;
        public dim3 blockIdx;
        public dim3 blockDim;
    }

    public static class GMath
    {
        public const float PI = (float) Math.PI;

        public static float Floor(float value)
        {
            return (float) Math.Floor(value);
        }

        public static float Ceiling(float value)
        {
            return (float) Math.Ceiling(value);
        }

        public static float Sqrt(float value)
        {
            return (float) Math.Sqrt(value);
        }

        public static float Pow(float x, float y)
        {
            return (float) Math.Pow(x, y);
        }

        public static float Sin(float value)
        {
            return (float) Math.Sin(value);
        }
    }

    public enum eGPUType
    {
        Cuda
    }

    public enum ePlatform
    {
        x64
    }

    public enum eArchitecture
    {
        sm_11
    }

    public enum eGPUCompiler
    {
        CudaNvcc
    }

    public static class CudafyModes
    {
        public static eGPUType Target = eGPUType.Cuda;
    }
}
