// CPU stand-in for CUDAfy.NET and a CUDA device: device memory is arrays of its own, and a launch
// runs the loaded module's kernel once for every thread of every block, on the CPU.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Runtime.InteropServices;
using GASS.CUDA;

namespace Cudafy.Host
{
    public static class CudafyHost
    {
        private static readonly Dictionary<int, GPGPU> Devices = new Dictionary<int, GPGPU>();

        /// <summary>
        /// The same device object for the same id, as there is one device behind it.
        /// </summary>
        public static GPGPU GetDevice(eGPUType type, int deviceId)
        {
            lock (Devices)
            {
                GPGPU gpu;
                if (!Devices.TryGetValue(deviceId, out gpu))
                {
                    Devices[deviceId] = gpu = new GPGPU();
                }
                return gpu;
            }
        }
    }

    public class GPGPU
    {
        /// <summary>
        /// The stand-in device's memory, 1 GB.
        /// </summary>
        private const ulong Capacity = 1UL << 30;

        /// <summary>
        /// Each device array with its size in bytes. Finalizers free from their own thread, so
        /// every use locks it.
        /// </summary>
        private readonly Dictionary<object, ulong> _allocations = new Dictionary<object, ulong>();
        private ulong _allocated;

        internal CudafyModule Module { get; private set; }

        public ulong FreeMemory
        {
            // This stub reports a fixed 1 GB less what it has allocated itself, whereas CUDAfy
            // asks the device for its real free memory.
            get { lock (_allocations) return Capacity - _allocated; }
        }

        public T[] Allocate<T>(T[] hostArray)
        {
            return (T[]) Add(new T[hostArray.Length]);
        }

        public T[,,] Allocate<T>(T[,,] hostArray)
        {
            return Allocate<T>(hostArray.GetLength(0), hostArray.GetLength(1), hostArray.GetLength(2));
        }

        public T[,,] Allocate<T>(int x, int y, int z)
        {
            return (T[,,]) Add(new T[x, y, z]);
        }

        private Array Add(Array devArray)
        {
            var bytes = (ulong) devArray.LongLength * (ulong) Marshal.SizeOf(devArray.GetType().GetElementType());
            lock (_allocations)
            {
                if (bytes > Capacity - _allocated)
                {
                    throw new CUDAException(CUResult.ErrorOutOfMemory);
                }
                _allocations.Add(devArray, bytes);
                _allocated += bytes;
            }
            return devArray;
        }

        public bool IsOnGPU(object devArray)
        {
            lock (_allocations) return devArray != null && _allocations.ContainsKey(devArray);
        }

        public void Free(object devArray)
        {
            lock (_allocations)
            {
                ulong bytes;
                if (_allocations.TryGetValue(devArray, out bytes))
                {
                    _allocations.Remove(devArray);
                    _allocated -= bytes;
                }
            }
        }

        public void CopyToDevice(Array hostArray, Array devArray)
        {
            Array.Copy(hostArray, OnDevice(devArray), hostArray.Length);
        }

        public void CopyFromDevice(Array devArray, Array hostArray)
        {
            Array.Copy(OnDevice(devArray), hostArray, devArray.Length);
        }

        private Array OnDevice(Array devArray)
        {
            if (!IsOnGPU(devArray))
            {
                throw new ArgumentException("The array is not in device memory.");
            }
            return devArray;
        }

        public void LoadModule(CudafyModule module, bool unload = true)
        {
            // The unload flag is ignored here, and the new module simply replaces the last one; in
            // CUDAfy, true unloads the modules loaded before.
            Module = module;
        }

        public dynamic Launch(dim3 gridSize, dim3 blockSize)
        {
            return new Launcher(this, gridSize, blockSize);
        }

        /// <summary>
        /// Calling a kernel's name on it runs that kernel of the loaded module.
        /// </summary>
        private class Launcher : DynamicObject
        {
            private readonly GPGPU _gpu;
            private readonly dim3 _grid;
            private readonly dim3 _block;

            public Launcher(GPGPU gpu, dim3 grid, dim3 block)
            {
                _gpu = gpu;
                _grid = grid;
                _block = block;
            }

            /// <summary>
            /// The arguments follow the GThread, first by position and then by name.
            /// </summary>
            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                MethodInfo kernel;
                if (_gpu.Module == null || !_gpu.Module.Kernels.TryGetValue(binder.Name, out kernel))
                {
                    throw new ArgumentException("The loaded module has no kernel " + binder.Name + ".");
                }
                var parameters = kernel.GetParameters();
                var arguments = new object[parameters.Length];
                var names = binder.CallInfo.ArgumentNames;
                var positional = args.Length - names.Count;
                for (var i = 0; i < args.Length; i++)
                {
                    var index = i < positional ? i + 1 : Array.FindIndex(parameters, p => p.Name == names[i - positional]);
                    arguments[index] = args[i];
                }
                // This stub runs every thread of every block one after another on the calling
                // thread. Unlike threads on a CUDA device, no two overlap, and the launch has
                // finished when the call returns.
                for (var bx = 0; bx < _grid.x; bx++)
                for (var by = 0; by < _grid.y; by++)
                for (var bz = 0; bz < _grid.z; bz++)
                for (var tx = 0; tx < _block.x; tx++)
                for (var ty = 0; ty < _block.y; ty++)
                for (var tz = 0; tz < _block.z; tz++)
                {
                    arguments[0] = new GThread
                                       {
                                           threadIdx = new dim3 {x = tx, y = ty, z = tz},
                                           blockIdx = new dim3 {x = bx, y = by, z = bz},
                                           blockDim = _block
                                       };
                    kernel.Invoke(null, arguments);
                }
                result = null;
                return true;
            }
        }
    }
}
