using System;
using Cudafy.Host;

namespace EldaVan.GPU
{
    /// <summary>
    /// The pressure and the three particle speeds on the device, each of the extent's size. The
    /// speed at [x, y, z] lies on the face towards the next cell along its axis.
    /// </summary>
    internal class CSoundField : IDisposable
    {
        private readonly GPGPU _gpu;
        private readonly KindExtent _kindExtent;

        internal readonly float[,,] DevP;
        internal readonly float[,,] DevHorizontalSpeeds;
        internal readonly float[,,] DevVerticalSpeeds;
        internal readonly float[,,] DevZSpeeds;

        public CSoundField(KindExtent kindExtent, GPGPU gpu)
        {
            _gpu = gpu;
            _kindExtent = kindExtent;
            DevP = gpu.Allocate<float>(kindExtent.X, kindExtent.Y, kindExtent.Z);
            DevHorizontalSpeeds = gpu.Allocate<float>(kindExtent.X, kindExtent.Y, kindExtent.Z);
            DevVerticalSpeeds = gpu.Allocate<float>(kindExtent.X, kindExtent.Y, kindExtent.Z);
            DevZSpeeds = gpu.Allocate<float>(kindExtent.X, kindExtent.Y, kindExtent.Z);
            Clear();
        }

        private float[][,,] DevArrays
        {
            get { return new[] {DevP, DevHorizontalSpeeds, DevVerticalSpeeds, DevZSpeeds}; }
        }

        /// <summary>
        /// Zeroes the whole field on the device.
        /// </summary>
        internal void Clear()
        {
            var zeros = new float[_kindExtent.X, _kindExtent.Y, _kindExtent.Z];
            foreach (var devData in DevArrays)
            {
                _gpu.CopyToDevice(zeros, devData);
            }
        }

        /// <summary>
        /// Frees device memory even if Dispose was never called.
        /// </summary>
        ~CSoundField()
        {
            Dispose();
        }

        public void Dispose()
        {
            foreach (var devData in DevArrays)
            {
                if (_gpu.IsOnGPU(devData)) _gpu.Free(devData);
            }
        }
    }
}
