/*
 * Immutable pair of float bounds; Span is max minus min, so 2.5 to 4 gives 1.5, and it is negative
 * if max is below min.
 */
using System;

namespace EldaVan.Material
{
    class Range
    {
        private readonly float _min;
        private readonly float _max;

        internal float Min
        {
            get { return _min; }
        }

        internal float Max
        {
            get { return _max; }
        }

        internal float Span
        {
            get
            {
                return _max - _min;
            }
        }

        public Range(float min, float max)
        {
            _min = min;
            _max = max;
        }
    }
}
