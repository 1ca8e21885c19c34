/*
 * Keeps a simulation grid's host-side setup and mirrors its sources, microphone structs and grid
 * settings into GPU memory through a Cudafy GPGPU handle. The constructor validates its arguments,
 * builds a sound field and a byte wall grid over the same extent, then assigns the arrays through
 * setters that upload each one. Walls can be filled from a material model afterwards. Dispose,
 * also reached from the finalizer, frees the three device arrays the setters allocate.
 */
using System;

namespace EldaVan.GPU
{
    internal class CSimulationSpace : IDisposable
    {
        #region Read/write member variables.

        internal CSoundField TheSoundField;
        internal Wall<byte> TheWalls;

        #endregion

        #region Read only member variables.

        internal KindExtent KindE;
        private Source[] _theSources;
        internal Source[] _devTheSources;
        private Microphone[] _theMicrophones;
        internal MicrophoneStruct[] _devTheMicrophoneStructs;
        internal readonly Cudafy.dim3 _blocks;
        internal readonly Cudafy.dim3 _threads;
        private Cudafy.Host.GPGPU _gpu;
        private GridSettings[] _theGridSettingsArray;
        internal GridSettings[] _devTheGridSettingsArray;

        #endregion
        
        //Constructors
        public CSimulationSpace(KindExtent kindExtent, Cudafy.Host.GPGPU gpu, Source[] theSources,
            Microphone[] microphones, GridSettings gridSettings)
        {
            // Rejects the extent only when all three dimensions are zero; an extent such as (10,
            // 0, 0) passes.
            if (kindExtent.X == 0 && kindExtent.Y == 0 && kindExtent.Z == 0)
                throw new System.Data.ConstraintException(
                    "Extent on which to base simulation space cannot be 0 length in all dimensions.");
            if (gpu == null)
                throw new ArgumentNullException("gpu");
            if (theSources == null)
                throw new ArgumentNullException("theSources");
            if (microphones == null)
                throw new ArgumentNullException("microphones");
            if (theSources.Length == 0)
                throw new System.Data.ConstraintException(
                    "Sources cannot have length 0 but must have at least one element.");
            if (microphones.Length == 0)
                throw new System.Data.ConstraintException(
                    "Microphones cannot have length 0 but must have at least one element.");
            _gpu = gpu;
            KindE = kindExtent;
            TheSoundField = new CSoundField(kindExtent, gpu);
            TheWalls = new Wall<byte>(kindExtent, gpu, 0);
            // Assigning through the properties rather than the fields triggers the device upload,
            // which needs _gpu to be set first.
            TheSources = theSources;
            TheMicrophones = microphones;
            TheGridSettingsArray = new[] {gridSettings};
            // The launch grid spans only X and Y with square thread blocks; Z is not part of the
            // launch shape.
            _blocks = new Cudafy.dim3(Toolbox.RoundUpDiv(KindE.X, CudaSettings.BlockDim),
                Toolbox.RoundUpDiv(KindE.Y, CudaSettings.BlockDim));
            _threads = new Cudafy.dim3(CudaSettings.BlockDim, CudaSettings.BlockDim);
        }

        /// <summary>
        /// The first call allocates a device array from hostData; later calls find devData already
        /// on the GPU and just copy into it.
        /// </summary>
        private void UpdateToGPU<T>(T[] hostData, ref T[] devData)
        {
            if (!_gpu.IsOnGPU(devData))
            {
                devData = _gpu.Allocate<T>(hostData);
            }
            _gpu.CopyToDevice(hostData, devData);
        }

        ~CSimulationSpace()
        {
            // The finalizer goes through the same freeing path as an explicit Dispose.
            Dispose();
        }

        public void Dispose()
        {
            FreeGPUMemory();
        }

        public Source GetSource(int index)
        {
            return (_theSources[index]);
        }

        public Source[] TheSources
        {
            set
            {
                _theSources = value;
                UpdateToGPU(_theSources, ref _devTheSources);
            }
        }

        public Microphone GetMicrophone(int index)
        {
            return (_theMicrophones[index]);
        }

        public Microphone[] TheMicrophones
        {
            set
            {
                _theMicrophones = value;
                // Host-side Microphone objects stay for GetMicrophone, while only their converted
                // struct form is sent to the device.
                MicrophoneStruct[] microphoneStructs = Microphone.ProduceInnerMicrophonesArray(_theMicrophones);
                UpdateToGPU(microphoneStructs, ref _devTheMicrophoneStructs);
            }
        }

        public GridSettings[] TheGridSettingsArray
        {
            set
            {
                _theGridSettingsArray = value;
                UpdateToGPU(_theGridSettingsArray, ref _devTheGridSettingsArray);
            }
        }

        /// <summary>
        /// Exposes the device copy so callers can pass it to kernels.
        /// </summary>
        public GridSettings[] DevTheGridSettingsArray
        {
            get { return _devTheGridSettingsArray; }
        }

        internal void SetMaterialFrom(Material.MaterialModel materialModel)
        {
            // A null model or a null cell list leaves the walls unchanged.
            if (materialModel == null) return;
            if (materialModel.Cells == null) return;
            foreach (Material.Cell cell in materialModel.Cells)
            {
                // Each coordinate must lie in [0, extent) for its axis; cells outside the grid are
                // skipped without error.
                if (cell.Position.X >= 0 && cell.Position.X < KindE.X && cell.Position.Y >= 0 && cell.Position.Y < KindE.Y && cell.Position.Z >= 0 && cell.Position.Z < KindE.Z)
                {
                    TheWalls[cell.Position.X, cell.Position.Y, cell.Position.Z] = cell.MaterialByte;
                }
            }
        }

        private void FreeGPUMemory()
        {
            // A constructor that threw on an argument leaves no GPU to free on.
            if (_gpu == null) return;
            // Gathers the device arrays so each can be released in one loop, freeing only those
            // the GPU reports as its own.
            object[] devDataArray = new object[] { _devTheSources,  _devTheMicrophoneStructs, _devTheGridSettingsArray };
            foreach (var toBeFreed in devDataArray)
            {
                if (_gpu.IsOnGPU(toBeFreed)) _gpu.Free(toBeFreed);
            }
        }
    }
}
