/*
 * Holds the display choices: the slice axis, the slice index on that axis, and two weights in
 * decibels. Changed is raised after every assignment, even one that stores the same value.
 * NumberOfSlices is read from the extent along the current axis, so changing the axis clamps the
 * slice down into range. ScalePressure and ScaleBoth turn the stored decibels into linear gains on
 * each read.
 */
using System;
using EldaVan.Material;

namespace EldaVan
{
    /// <summary>
    /// Which slice of the field is drawn, and how strongly. Setting any of these raises Changed.
    /// </summary>
    class DisplaySettings
    {
        private readonly Extent _extent;
        private SliceDimension _sliceDimension = SliceDimension.Z;
        private int _displaySlice;
        private float _weightPressureInDecibels;
        private float _weightBothInDecibels;

        public event Action Changed;

        public DisplaySettings(Extent extent)
        {
            _extent = extent;
        }

        /// <summary>
        /// A new axis keeps the slice below its number of slices.
        /// </summary>
        public SliceDimension SliceDimension
        {
            get { return _sliceDimension; }
            set
            {
                _sliceDimension = value;
                // This clamps only from above. On a 12 x 8 x 6 extent, slice 11 on X becomes
                // Min(11, 6 - 1) = 5 when the axis changes to Z, while slice 3 stays 3.
                _displaySlice = Math.Min(_displaySlice, NumberOfSlices - 1);
                OnChanged();
            }
        }

        public int SliceDimensionInt
        {
            get { return (int) _sliceDimension; }
        }

        public int DisplaySlice
        {
            get { return _displaySlice; }
            set
            {
                // The value is stored without a range check; only a change of axis pulls it back
                // into range.
                _displaySlice = value;
                OnChanged();
            }
        }

        public int NumberOfSlices
        {
            get { return _extent[_sliceDimension]; }
        }

        public float WeightPressureInDecibels
        {
            get { return _weightPressureInDecibels; }
            set
            {
                _weightPressureInDecibels = value;
                OnChanged();
            }
        }

        public float WeightBothInDecibels
        {
            get { return _weightBothInDecibels; }
            set
            {
                _weightBothInDecibels = value;
                OnChanged();
            }
        }

        /// <summary>
        /// The gain of the pressure weight; for example, 20 dB gives 10.
        /// </summary>
        public float ScalePressure
        {
            get { return DecibelsToGain(_weightPressureInDecibels); }
        }

        public float ScaleBoth
        {
            get { return DecibelsToGain(_weightBothInDecibels); }
        }

        private static float DecibelsToGain(float decibels)
        {
            // These are amplitude decibels: 0 dB gives 1, -20 dB gives 0.1, and 6 dB gives about
            // 2.0.
            return (float) Math.Pow(10, decibels/20);
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }
    }
}
