/*
 * Holds fixed air constants and derives, from one grid spacing, the time step and update
 * coefficients for a grid solver marked for Cudafy. GridSettings.Setup copies the
 * AirIntrinsicProperties values into instance fields next to the derived ones. Setup and its
 * helper carry [CudafyIgnore], so Cudafy leaves them out of device code. Setup must run before any
 * field is read, and on the variable itself, because a struct copy holds its own fields.
 */
#region

using System;
using Cudafy;
using GASS.Types;

#endregion

namespace EldaVan.GPU
{
    internal struct AirIntrinsicProperties
    {
        internal static readonly Single R0 = 1.204100f;
        internal static readonly Single C0 = 343.00f;
        /// <summary>
        /// 1.2041 × 343 ≈ 413.0. Rk is R0·C0² ≈ 141,661.
        /// </summary>
        internal static readonly Single Impedance = R0*C0;
        internal static readonly Single Rk = R0*C0*C0;
        internal static readonly Single SPL0 = 2e-05f;
    }

    [Cudafy]
    public struct GridSettings
    {
        #region floats

        internal Single Boom;

        [CudafyIgnore]
        private static Single CalculateTimeSamplingFrequencyWithMargin(Single dx)
        {
            Single dyMargin = dx;
            Single dzMargin = dx;
            // The margins equal dx, so usedIn1D is dx and the result is 2·C0/dx. For example, dx =
            // 0.01 gives 68,600 Hz.
            Single usedIn1D = Math.Max(Math.Max(dx, dyMargin), dzMargin);
            return (Single) (AirIntrinsicProperties.C0*2d/usedIn1D);
        }

        internal Single CP;
        internal Single CU;
        internal Single DT;
        internal Single DX;
        internal Single FS;
        internal Single GridMaxFreq;
        internal Single GridNyquistFreq;
        internal int MinCellsPerWavelength;
        internal Single MurCoefficient1;
        internal Single MurCoefficient2;
        internal Single MurCoefficient3;
        private Single _rmax;

        #endregion

        #region Debug / inspection properties

        internal Single R0;
        internal Single RK;
        internal Single C0;

        internal Single SoundPressure;
        internal Single Impedance;

        #endregion

        [CudafyIgnore]
        internal void Setup(Single dx)
        {
            ////// Inspection properties
            Impedance = AirIntrinsicProperties.Impedance;
            R0 = AirIntrinsicProperties.R0;
            RK = AirIntrinsicProperties.Rk;
            C0 = AirIntrinsicProperties.C0;
            SoundPressure = C0*R0;

            DX = dx;
            FS = CalculateTimeSamplingFrequencyWithMargin(DX);
            DT = 1/FS;
            CU = DT/DX/R0;
            CP = RK*DT/DX;
            MinCellsPerWavelength = 6;
            // With dx = 0.01: 343/6/0.01 ≈ 5716.7 Hz, and the Nyquist value is 17,150 Hz.
            GridMaxFreq = (AirIntrinsicProperties.C0/MinCellsPerWavelength)/DX;
            GridNyquistFreq = AirIntrinsicProperties.C0/2/DX;

            _rmax = 14000;
            // All three coefficients share the denominator C0·DT + DX + _rmax·DX·DT.
            MurCoefficient1 = (C0*DT + DX - _rmax*DX*DT)/(C0*DT + DX + _rmax*DX*DT);
            MurCoefficient2 = (C0*DT - DX + _rmax*DX*DT)/(C0*DT + DX + _rmax*DX*DT);
            MurCoefficient3 = (C0*DT - DX - _rmax*DX*DT)/(C0*DT + DX + _rmax*DX*DT);
            // Because FS = 2·C0/DX, this is DX·FS/C0 = 2 up to float rounding.
            Boom = DX/DT/C0;
        }
    }
}
