/*
 * A mutable cell position whose coordinates can be set by name or, through the indexer, by axis
 * number.
 */
namespace EldaVan.Material
{
    /// <summary>
    /// A cell position on the grid. Index 0, 1 and 2 are X, Y and Z.
    /// </summary>
    class Point
    {
        internal int X;
        internal int Y;
        internal int Z;

        public Point()
        {
        }

        public Point(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal int this[int index]
        {
            set
            {
                // Only 0, 1 and 2 set anything; any other index is ignored without an error, and
                // the indexer has no getter.
                switch (index)
                {
                    case 0:
                        X = value;
                        break;
                    case 1:
                        Y = value;
                        break;
                    case 2:
                        Z = value;
                        break;
                }
            }
        }
    }
}
