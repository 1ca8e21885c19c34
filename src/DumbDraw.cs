/*
 * Renders a test image on the GPU as a slice of the simulation grid. The constructor subscribes to
 * display-setting changes and derives the image width and height from the slice axis. Launch,
 * under a lock, loads the compiled kernel module and allocates a host image and a device image. It
 * fills the sound-field device buffers with a pressure gradient and zero speeds, runs
 * DumbDrawKernel on one thread per pixel, copies the image back and frees the device copy. Callers
 * then read DestinationImage.
 */
using System;
using Cudafy;
using Cudafy.Host;
using EldaVan.GPU;

namespace EldaVan
{
    class DumbDraw
    {
        /// <summary>
        /// Bytes per pixel; it is the last dimension of both image arrays.
        /// </summary>
        private const int Four = 4;

        private readonly GPGPU _gpu;

        private byte[,,] _destinationImage;
        /// <summary>
        /// Device image buffer: allocated at the start of each Launch and freed at its end.
        /// </summary>
        private byte[,,] _devDestinationImage;

        private readonly CSimulationSpace _simulationSpace;
        private readonly DisplaySettings _displaySettings;

        private int _imageW;
        private int _iHeight;

        public DumbDraw(CSimulationSpace simulationSpace,DisplaySettings displaySettings, GPGPU gpu)
        {
            _gpu = gpu;
            _simulationSpace = simulationSpace;
            _displaySettings = displaySettings;

            _displaySettings.Changed += DisplaySettingsChanged;
            // Called once here so the image size is known before the first Launch.
            DisplaySettingsChanged();
        }

        private void DisplaySettingsChanged()
        {
            // The image spans the two axes other than the sliced one: slicing along X gives an
            // image Y wide and Z high.
            switch (_displaySettings.SliceDimension)
            {
                case SliceDimension.X:
                    _imageW =  _simulationSpace.KindE.Y;
                    _iHeight = _simulationSpace.KindE.Z;
                    break;
                case SliceDimension.Y:
                    _imageW =  _simulationSpace.KindE.Z;
                    _iHeight = _simulationSpace.KindE.X;
                    break;
                case SliceDimension.Z:
                    _imageW =  _simulationSpace.KindE.X;
                    _iHeight = _simulationSpace.KindE.Y;
                    break;
                default:

                    // An unrecognised slice axis yields a 0 by 0 image.
                    _imageW = 0;
                    _iHeight = 0;
                    
                    break;
            }
        }

        /// <summary>
        /// Types handed to Cudafy to build the module; DumbDraw is included so its [Cudafy] kernel
        /// is translated.
        /// </summary>
        static readonly Type[] Types = new[]{
            typeof(MicrophoneStruct),typeof(Source),typeof(GridSettings),typeof(KindExtent),typeof(DumbDraw)};

        internal void Launch()
        {
            // Serialises launches so concurrent calls do not share the image buffers and the
            // device upload.
            lock(this)
            {
                _gpu.LoadModule(SuperCudafier.Cudafy(Types));

                // A new host array is made on every Launch, so earlier references from
                // DestinationImage keep the old image.
                _destinationImage = new byte[_imageW, _iHeight, Four];
                _devDestinationImage = _gpu.Allocate<byte>(_imageW, _iHeight, Four);

                // Pressure is set to x+y+z, a simple known gradient.
                var P = new float[_simulationSpace.KindE.X, _simulationSpace.KindE.Y, _simulationSpace.KindE.Z];

                for (int x = 0; x < _simulationSpace.KindE.X; x++)
                {
                    for (int y = 0; y < _simulationSpace.KindE.Y; y++)
                    {
                        for (int z = 0; z < _simulationSpace.KindE.Z; z++)
                            P[x, y, z] = x+y+z;
                    }
                }

                // Left all zero; the same array is uploaded to all three speed buffers below.
                var horizontalSpeeds =
                    new float[_simulationSpace.KindE.X, _simulationSpace.KindE.Y, _simulationSpace.KindE.Z];


                CSimulationSpace sim = _simulationSpace;
                DisplaySettings disp = _displaySettings;

                _gpu.CopyToDevice(P, sim.TheSoundField.DevP);
                _gpu.CopyToDevice(horizontalSpeeds, sim.TheSoundField.DevHorizontalSpeeds);
                _gpu.CopyToDevice(horizontalSpeeds, sim.TheSoundField.DevVerticalSpeeds);
                _gpu.CopyToDevice(horizontalSpeeds, sim.TheSoundField.DevZSpeeds);

                // The grid is rounded up to whole blocks: a 100 by 50 image with BlockDim 16 gives
                // 7 by 4 blocks, covering 112 by 64 threads.
                var blockSpec =
                    new dim3(Toolbox.RoundUpDiv(_imageW, CudaSettings.BlockDim),
                        Toolbox.RoundUpDiv(_iHeight, CudaSettings.BlockDim));

                var threadSpec = new dim3(CudaSettings.BlockDim, CudaSettings.BlockDim);


                _gpu.Launch(blockSpec, threadSpec).DumbDrawKernel(
                    sim.TheSoundField.DevP,
                    sim.TheSoundField.DevHorizontalSpeeds,
                    sim.TheSoundField.DevVerticalSpeeds, sim.TheSoundField.DevZSpeeds,
                    _devDestinationImage, sim.TheWalls.DevMaterialData, scalePressure: disp.ScalePressure, scaleBoth: disp.ScaleBoth,
                    displaySlice: disp.DisplaySlice, sliceDimension: disp.SliceDimension,
                    imgEx: new KindExtent { X = _imageW, Y = _iHeight, Z = 1 });

                // The copy must happen before the device image is freed on the next line.
                CopyToHost();

                _gpu.Free(_devDestinationImage);
            }
        }

        [Cudafy]
        public static void DumbDrawKernel(
            GThread thread, float[,,] p, float[,,] horiz, float[,,] vert,
            float[,,] zData, byte[,,] dest, byte[,,] mat, float scalePressure, float scaleBoth, int displaySlice,
            int sliceDimension, KindExtent imgEx)
        {
            // Global pixel coordinates from the block and thread indices.
            int x = thread.threadIdx.x + (thread.blockIdx.x*thread.blockDim.x);
            int y = thread.threadIdx.y + (thread.blockIdx.y*thread.blockDim.y);

            // Threads in the rounded-up margin of the grid fall outside the image and stop here.
            if (x >= imgEx.X || y >= imgEx.Y)
                return;

            if (x < 0 || y < 0)
                return;

            // Channel 0 grows with x+y: at x+y = 4 it is 0.5 * 255 = 127.5, stored as 127.
            dest[x, y, 0] = (byte)(((x+y)/8f) * 255);
            dest[x, y, 1] = 0;
            dest[x, y, 2] = 0;
            // Channel 3 is always 255; channels 1 and 2 stay 0.
            dest[x, y, 3] = 255;

        }

        private void CopyToHost()
        {
            _gpu.CopyFromDevice(_devDestinationImage, _destinationImage);

        }

        /// <summary>
        /// Null until the first Launch has run.
        /// </summary>
        public byte[,,] DestinationImage
        {
            get { return _destinationImage; }
        }
    }
}
