using System;
using System.Diagnostics;
using Cudafy;
using Cudafy.Host;

namespace EldaVan.GPU
{
    /// <summary>
    /// The staggered-grid FDTD step on the GPU: every speed from the pressure difference across its
    /// face, then every pressure from the speed differences around its cell. The space's outer
    /// faces and the faces of wall cells are rigid.
    /// </summary>
    class SimpleCalc : ICalc
    {
        /// <summary>
        /// These types are translated into the calculation module, and kernels may use only them.
        /// </summary>
        static readonly Type[] Types = { typeof(Source), typeof(GridSettings), typeof(KindExtent), typeof(SimpleCalc) };

        private readonly CSimulationSpace _simulationSpace;
        private readonly GPGPU _gpu;
        private readonly CudafyModule _thisModule;
        private int _generation;

        public event EventHandler<int> GenerationChanged;

        public SimpleCalc(CSimulationSpace simulationSpace, GPGPU gpu)
        {
            _simulationSpace = simulationSpace;
            _gpu = gpu;
            _thisModule = SuperCudafier.Cudafy(Types);
        }

        public long ElapsedTimeInMilliseconds { get; private set; }

        public int Generation
        {
            get { return _generation; }
            set
            {
                _generation = value;
                if (GenerationChanged != null)
                {
                    GenerationChanged(this, _generation);
                }
            }
        }

        public void Execute()
        {
            var stopwatch = Stopwatch.StartNew();
            CSimulationSpace sse = _simulationSpace;
            CSoundField field = sse.TheSoundField;

            _gpu.LoadModule(_thisModule, true);
            // One thread for each x, y column; the speeds must all be updated before any pressure.
            _gpu.Launch(sse._blocks, sse._threads).SpeedKernel(
                field.DevP, field.DevHorizontalSpeeds, field.DevVerticalSpeeds, field.DevZSpeeds,
                sse.TheWalls.DevMaterialData, sse.TheWalls.DevAdjacentSurfaces, sse.DevTheGridSettingsArray, sse.KindE);
            _gpu.Launch(sse._blocks, sse._threads).PressureKernel(
                field.DevP, field.DevHorizontalSpeeds, field.DevVerticalSpeeds, field.DevZSpeeds,
                sse.DevTheGridSettingsArray, sse._devTheSources, Generation, sse.KindE);

            ElapsedTimeInMilliseconds = stopwatch.ElapsedMilliseconds;
            Generation++;
        }

        /// <summary>
        /// u -= CU * (pressure difference across the face). A face is rigid, its speed 0, on the
        /// space's far side, in a wall cell, or towards one (adjacent surface bits 8, 16 and 32).
        /// </summary>
        [Cudafy]
        public static void SpeedKernel(GThread thread, float[,,] p, float[,,] horiz, float[,,] vert, float[,,] zData, byte[,,] mat, byte[,,] adjacent, GridSettings[] gridSettings, KindExtent ex)
        {
            int x = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int y = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;
            if (x >= ex.X || y >= ex.Y)
            {
                return;
            }
            float cu = gridSettings[0].CU;
            for (int z = 0; z < ex.Z; z++)
            {
                bool wall = mat[x, y, z] != 0;
                byte surfaces = adjacent[x, y, z];
                horiz[x, y, z] = (x == ex.X - 1 || wall || (surfaces & 8) != 0) ? 0f : horiz[x, y, z] - cu * (p[x + 1, y, z] - p[x, y, z]);
                vert[x, y, z] = (y == ex.Y - 1 || wall || (surfaces & 16) != 0) ? 0f : vert[x, y, z] - cu * (p[x, y + 1, z] - p[x, y, z]);
                zData[x, y, z] = (z == ex.Z - 1 || wall || (surfaces & 32) != 0) ? 0f : zData[x, y, z] - cu * (p[x, y, z + 1] - p[x, y, z]);
            }
        }

        /// <summary>
        /// p -= CP * (sum of the speed differences around the cell); the speeds on the space's near
        /// faces are 0. Each source from its InvokeAtGeneration on adds a sine to its cell.
        /// </summary>
        [Cudafy]
        public static void PressureKernel(GThread thread, float[,,] p, float[,,] horiz, float[,,] vert, float[,,] zData, GridSettings[] gridSettings, Source[] srcs, int generation, KindExtent ex)
        {
            int x = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int y = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;
            if (x >= ex.X || y >= ex.Y)
            {
                return;
            }
            float cp = gridSettings[0].CP;
            for (int z = 0; z < ex.Z; z++)
            {
                float divergence = horiz[x, y, z] - (x > 0 ? horiz[x - 1, y, z] : 0f)
                                   + vert[x, y, z] - (y > 0 ? vert[x, y - 1, z] : 0f)
                                   + zData[x, y, z] - (z > 0 ? zData[x, y, z - 1] : 0f);
                p[x, y, z] -= cp * divergence;
            }
            for (int i = 0; i < srcs.Length; i++)
            {
                if (srcs[i].X == x && srcs[i].Y == y && generation >= srcs[i].InvokeAtGeneration)
                {
                    p[x, y, srcs[i].Z] += srcs[i].PressureAmplitude * GMath.Sin(2 * GMath.PI * srcs[i].Frequency * generation * gridSettings[0].DT);
                }
            }
        }
    }
}
