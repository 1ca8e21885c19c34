#region

using Cudafy;

#endregion

namespace EldaVan
{
    /// <summary>
    /// Describes a data extent in three dimensions
    /// </summary>
    [Cudafy]
    public struct KindExtent
    {
        /// <summary>
        /// X
        /// </summary>
        public int X;
        /// <summary>
        /// Y
        /// </summary>
        public int Y;
        /// <summary>
        /// Z
        /// </summary>
        public int Z;

        /// <summary>
        /// Gets the length (if this extent was an array)
        /// </summary>
        [CudafyIgnore]
        public int Length
        {
            // This is int arithmetic and wraps past int.MaxValue. For example, 1300³ ≈ 2.197e9
            // does not fit.
            get { return X*Y*Z; }
        }
    }
}
