/*
 * Describes a three-dimensional grid by its integer cell counts, kept in a KindExtent, with an
 * optional float coordinate range for each axis. Callers set the ranges with SetFloatRange('x',
 * 'y' or 'z'). GetStepSize then divides a range by the number of intervals on that axis.
 * ToCudaExtent turns the counts into a cudaExtent whose width is in bytes of Single, and the two
 * indexers return an axis count by SliceDimension or by position 0–2.
 */
#region

using System;
using Cudafy;
using GASS.CUDA;
using GASS.Types;

#endregion

namespace EldaVan.Material
{
    internal class Extent
    {
        private const int Three = 3;

        private readonly Range[] _floatRanges;
        private KindExtent _kindE;


        public Extent(int x, int y, int z)
        {
            KindE = new KindExtent {X = x, Y = y, Z = z};
            // There are three Range slots, and each stays unset until SetFloatRange fills it.
            _floatRanges = new Range[Three];
        }

        public Extent(int[] axes)
        {
            // Any length other than three throws, so every extent built here has rank 3.
            if (axes.Length != Three)
                throw new ExtentDimensionException(
                    "Can only make three-dimensional extents, i.e. from axes of length 3. Supplied axes had length " +
                    axes.Length);
            KindE = new KindExtent {X = axes[0], Y = axes[1], Z = axes[2]};
            _floatRanges = new Range[axes.Length];
        }

        public int GetMax()
        {
            return Math.Max(Math.Max(X, Y), Z);
        }

        /// <summary>
        /// Only this constructor leaves _floatRanges unassigned, so FloatRanges is null and
        /// SetFloatRange and GetStepSize need an instance from one of the other constructors.
        /// </summary>
        public Extent(KindExtent kindExtent)
        {
            _kindE = kindExtent;
        }

        public int Rank
        {
            get { return Three; }
        }

        internal Range[] FloatRanges
        {
            get { return _floatRanges; }
        }

        public int X
        {
            get { return KindE.X; }
        }

        public int Y
        {
            get { return KindE.Y; }
        }

        public int Z
        {
            get { return KindE.Z; }
        }

        public KindExtent KindE
        {
            get { return _kindE; }
            set { _kindE = value; }
        }

        public cudaExtent ToCudaExtent()
        {
            // The Z-value is ignored for 2D memcpy's.
            return new cudaExtent {height = Y, depth = Z, width = X*sizeof (Single)};
        }

        private void SetFloatRange(int dimension, Single min, Single max)
        {
            _floatRanges[dimension] = new Range(min, max);
        }

        internal void SetFloatRange(char dimension, Single min, Single max)
        {
            // Only lowercase 'x', 'y' and 'z' are handled. Any other character leaves the ranges
            // unchanged without an error.
            switch (dimension)
            {
                case 'x':
                    SetFloatRange(0, min, max);
                    break;
                case 'y':
                    SetFloatRange(1, min, max);
                    break;
                case 'z':
                    SetFloatRange(2, min, max);
                    break;
            }
        }

        [CudafyIgnore]
        internal Single GetStepSize(int dimension)
        {
            // number of coordinates is one more in each dimension than the number of cells there is in the span.
            int extent = 0;
            switch (dimension)
            {
                case 0:
                    extent = (X - 1);
                    break;
                case 1:
                    extent = (Y - 1);
                    break;
                case 2:
                    extent = (Z - 1);
                    break;
            }

            // A range with span 2.0 over X = 21 coordinates gives 2.0/20 = 0.1.
            return _floatRanges[dimension].Span/extent;
        }

        public int this[SliceDimension sliceDimension]
        {
            get
            {
                switch (sliceDimension)
                {
                    case (SliceDimension.X):
                        return X;
                    case (SliceDimension.Y):
                        return Y;
                    case (SliceDimension.Z):
                        return Z;
                    // An unknown dimension yields 0, not an exception. The integer indexer below
                    // does the same.
                    default:
                        return 0;
                }
            }
        }

        public int this[int index]
        {
            get
            {
                switch (index)
                {
                    case (0):
                        return X;
                    case (1):
                        return Y;
                    case (2):
                        return Z;
                    default:
                        return 0;
                }
            }
        }
    }
}
