using Cudafy;

namespace EldaVan
{
    /// <summary>
    /// This holds the structure of the FDTDGridSpec,
    /// which is really just the array Dimensions
    /// plus the necessary accessor methods to set and get those
    /// dimensions.
    /// </summary>
    struct FDTDGridSpecStruct
    {
        /// <summary>
        /// The rank need to be set to something in case it is less
        /// than Dimensions.Length. For example, the calling framework
        /// wants us to operate in a 3D domain.
        /// </summary>
        internal int Rank;
        /// <summary>
        /// Rank, not Dimensions.Length, decides which entries the getters read, so Rank must never
        /// exceed the array length or the indexing throws.
        /// </summary>
        internal int[] Dimensions;


        /// <summary>
        /// Use just for semantics, otherwise the property Rank
        /// is OK, too.
        /// </summary>
        /// <returns></returns>
        public int GetRank()
        {
            return Rank;
        }

        /// <summary>
        /// Return the first dimension, or if the rank is less than
        /// this dimension, return 1, the innocuous value.
        /// </summary>
        /// <returns></returns>
        public int GetX()
        {
            // A dimension beyond the rank counts as 1. For example, rank 2 with {8, 4} gives X =
            // 8, Y = 4 and Z = 1.
            if (Rank <= 0)
                return 1;
            return Dimensions[0];
        }

        /// <summary>
        /// This must give the same result as GetX(); the two are kept in step by hand.
        /// </summary>
        public int X
        {
            get
            {
                if (Rank <= 0)
                    return 1;

                return Dimensions[0];
            }
        }

        public int Y
        {
            get { return GetY(); }
        }
        /// <summary>
        /// Get the second dimension, or 1 if the second dimension is not present in this spec.
        /// </summary>
        /// <returns></returns>
        public int GetY()
        {
            if (Rank <= 1)
                return 1;

            return Dimensions[1];
        }

        /// <summary>
        /// Return the third dimension, or 1 if it is not present.
        /// </summary>
        /// <returns></returns>
        public int GetZ()
        {
            if (Rank <= 2)
                return 1;

            return Dimensions[2];
        }

        public int Z
        {
            get { return GetZ(); }
        }
    }


    /// <summary>
    /// This class just wraps the internalStructure,
    /// and offers an accessor to increment the rank
    /// and dimension. Cannot set one without the other.
    /// </summary>
    class FDTDGridSpec
    {
        private FDTDGridSpecStruct _internalStruct = new FDTDGridSpecStruct();

        /// <summary>
        /// This returns a copy of the struct, but Dimensions inside it is the same array, so later
        /// writes through X, Y or Z show up in copies already taken.
        /// </summary>
        public FDTDGridSpecStruct Struct
        {
            get { return _internalStruct;}
        }

        public FDTDGridSpec(int rank)
        {
            // Rank is assigned first because the next line reads it to size the array; a negative
            // rank throws.
            Rank = rank;
            Dimensions = new int[Rank];
        }


        internal int[] Dimensions
        {
            get { return _internalStruct.Dimensions; }
             set
            {
                _internalStruct.Dimensions = value;
            }
        }

        public FDTDGridSpec(int rank, int[] dimensions)
            :
                this(rank)
        {
            // This replaces the array built by this(rank), and Rank keeps the given value even if
            // dimensions has a different length.
            Dimensions = dimensions;
        }

        public int Rank
        {
            get { return Struct.Rank; }
            private set
                       {
                _internalStruct.Rank = value;
            }
        }

        /// <summary>
        /// Get or set the X dimension.
        /// </summary>
        public int X
        {
            // Unlike the struct getters, these index the array directly and throw
            // IndexOutOfRangeException when the rank is too low; they never fall back to 1.
            get
            {
                return Dimensions[0];
            }
            set
            {
                _internalStruct.Dimensions[0] = value;
            }
        }

        /// <summary>
        /// get or set the second dimension of this grid spec, if present.
        /// </summary>
        public int Y
        {
            get
            {
                return Dimensions[1];
            }
            set
            {
                _internalStruct.Dimensions[1] = value;
            }
        }

        /// <summary>
        /// Get or set the third dimension of this grid spec, if present.
        /// </summary>
        public int Z
        {
            get
            {
                return Dimensions[2];
            }
            set
            {
                _internalStruct.Dimensions[2] = value;
            }
        }

        /// <summary>
        /// Only X and Y are passed, so a spec with a rank below 2 throws here.
        /// </summary>
        internal dim3 ToDim3()
        {
            var retVal = new dim3(X, Y);
            return retVal;
        }
    }
}
