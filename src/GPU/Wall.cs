/*
 * Keeps a host copy of per-cell material values for a 3D grid alongside a device copy, plus a
 * per-cell byte recording which of its six neighbours hold non-air values. Writing a cell through
 * the indexer updates the host array and the neighbours' bits and marks both device copies stale.
 * The DevMaterialData and DevAdjacentSurfaces getters copy a host array to the GPU only when it is
 * stale, so several writes cost one upload. Dispose, also reached from the finalizer, frees the
 * device arrays.
 */
using System;
using Cudafy.Host;

namespace EldaVan.GPU {
    class Wall<T> : IDisposable {
        private readonly GPGPU _gpu;
        private readonly T[, ,] _materialData;
        private readonly T[, ,] _devMaterialData;
        
        internal T[, ,] DevMaterialData {
            get {
                if (DevMaterialDataNeedsUpdate) {
                    UpdateDevMaterial();
                }
                return _devMaterialData;
            }
        }

        /// <summary>
        /// Write-only. Each write re-derives the six neighbours' bits from this one value, so the
        /// bits stay consistent without rescanning the grid.
        /// </summary>
        internal T this[int x, int y, int z] {
            set {
                _materialData[x, y, z] = value;
                InvalidateDevMaterialData();
                RecalculateAndSetAdjacentSurfacesForNewMaterialAtPoint(x, y, z, value);
                InvalidateDevAdjacentSurfaces();
            }
        }

        // >>>> ADJACENT SURFACES
        private readonly T _airValue;
        /// <summary>
        /// Bit 1 set on a cell means its -x neighbour is non-air, 2 its -y, 4 its -z, 8 its +x, 16
        /// its +y, 32 its +z.
        /// </summary>
        private byte[, ,] _adjacentSurfaces;
        private byte[, ,] _devAdjacentSurfaces;
        
        internal byte[, ,] DevAdjacentSurfaces
        {
            get {
                if (DevAdjacentSurfacesNeedsUpdate) {
                    UpdateDevAdjacentSurfaces();
                }
                return _devAdjacentSurfaces;
            }
        }

        internal byte[, ,] AdjacentSurfaces { get { return _adjacentSurfaces; } }

        private bool IsAir(T value) {
            return value.Equals(_airValue);
        }

        /// <summary>
        /// For a non-air value at (2,3,4): (3,3,4) gets bit 1, (2,4,4) bit 2, (2,3,5) bit 4,
        /// (1,3,4) bit 8, (2,2,4) bit 16, (2,3,3) bit 32. Air clears the same bits with masks 254,
        /// 253, 251, 247, 239 and 223. Neighbours outside the grid are skipped, so boundary cells
        /// never get bits for missing neighbours.
        /// </summary>
        private void RecalculateAndSetAdjacentSurfacesForNewMaterialAtPoint(int x, int y, int z, T value) {
            if (IsAir(value)) {
                if (x < _kindExtent.X - 1) _adjacentSurfaces[x + 1, y, z] &= 254;
                if (y < _kindExtent.Y - 1) _adjacentSurfaces[x, y + 1, z] &= 253;
                if (z < _kindExtent.Z - 1) _adjacentSurfaces[x, y, z + 1] &= 251;
                if (x > 0) _adjacentSurfaces[x - 1, y, z] &= 247;
                if (y > 0) _adjacentSurfaces[x, y - 1, z] &= 239;
                if (z > 0) _adjacentSurfaces[x, y, z - 1] &= 223;
            } else {
                if (x < _kindExtent.X - 1) _adjacentSurfaces[x + 1, y, z] |= 1;
                if (y < _kindExtent.Y - 1) _adjacentSurfaces[x, y + 1, z] |= 2;
                if (z < _kindExtent.Z - 1) _adjacentSurfaces[x, y, z + 1] |= 4;
                if (x > 0) _adjacentSurfaces[x - 1, y, z] |= 8;
                if (y > 0) _adjacentSurfaces[x, y - 1, z] |= 16;
                if (z > 0) _adjacentSurfaces[x, y, z - 1] |= 32;
            }
        }
        internal int Length { get { return _materialData.Length; } }
        private KindExtent _kindExtent;

        /// <summary>
        /// Only an air value equal to byte zero is accepted, because freshly allocated arrays start
        /// at zero and must read as all air with no neighbour bits set. Both stale flags start
        /// clear, so nothing is uploaded until the first write.
        /// </summary>
        public Wall(KindExtent kindExtent, GPGPU gpu, T airValue) {
            if (!airValue.Equals(default(byte))) {
                throw new NotImplementedException("The current implementation does not support the air value being anything else than 0, as it uses default array initialization.");
            }

            _gpu = gpu;
            _airValue = airValue;

            _kindExtent = kindExtent;
            Allocate(_gpu, out _materialData, out _devMaterialData, _kindExtent);
            Allocate(_gpu, out _adjacentSurfaces, out _devAdjacentSurfaces, _kindExtent);
            DevMaterialDataUpdated();
        }

        /// <summary>
        /// Frees each device array only while IsOnGPU reports it present.
        /// </summary>
        private void FreeGPUMemory() {
            // Only thing needing to be freed..
            if (_gpu.IsOnGPU(_devMaterialData)) _gpu.Free(_devMaterialData);
            if (_gpu.IsOnGPU(_devAdjacentSurfaces)) _gpu.Free(_devAdjacentSurfaces);
        }

        ~Wall() {
            Dispose();
        }

        public void Dispose() {
            FreeGPUMemory();
        }

        /// <summary>
        /// Allocates a host array of the grid size and a device array sized from it.
        /// </summary>
        private static void Allocate<TU>(GPGPU gpu, out TU[, ,] data, out TU[, ,] devData, KindExtent kindExtent) {
            data = new TU[kindExtent.X, kindExtent.Y, kindExtent.Z];
            devData = gpu.Allocate<TU>(data);
        }

        /// <summary>
        /// Throws when the device array is no longer on the GPU, for instance after Dispose;
        /// otherwise copies the whole host array and clears the stale flag.
        /// </summary>
        private void UpdateDevMaterial() {
            if (!_gpu.IsOnGPU(_devMaterialData)) {
                throw new Exception("Data was not on GPU O__O.");
            }
            _gpu.CopyToDevice(_materialData, _devMaterialData);
            DevMaterialDataUpdated();
        }

        private void UpdateDevAdjacentSurfaces() {
            if (!_gpu.IsOnGPU(_devAdjacentSurfaces)) {
                throw new Exception("Data was not on GPU O__O.");
            }
            _gpu.CopyToDevice(_adjacentSurfaces, _devAdjacentSurfaces);
            DevAdjacentSurfacesUpdated();
        }

        /// <summary>
        /// Set by the indexer and cleared after an upload; read through DevMaterialDataNeedsUpdate.
        /// </summary>
        private bool _isInvalidatedDevMaterialData;

        private void DevMaterialDataUpdated() {
            _isInvalidatedDevMaterialData = false;
        }

        void InvalidateDevMaterialData() {
            _isInvalidatedDevMaterialData = true;
        }

        private bool DevMaterialDataNeedsUpdate { get { return _isInvalidatedDevMaterialData; } }


        private bool _isInvalidatedDevAdjacentSurfaces;

        private void DevAdjacentSurfacesUpdated() {
            _isInvalidatedDevAdjacentSurfaces = false;
        }

        private void InvalidateDevAdjacentSurfaces() {
            _isInvalidatedDevAdjacentSurfaces = true;
        }

        private bool DevAdjacentSurfacesNeedsUpdate { get { return _isInvalidatedDevAdjacentSurfaces; } }
    }
}
