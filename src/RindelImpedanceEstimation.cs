/*
 * Estimates an impedance model from absorption coefficients in the 125, 250, 500 and 1000 Hz
 * bands. The constructor classifies the curve as porous, membrane or resonator, picks one band,
 * and solves there for a resistance R. Then, holding R fixed, it solves each band for the size of
 * an imaginary term X. Each step reads the previous step's result, so the order is fixed.
 * EstimateM and EstimateD turn selected X values into the terms m (named a mass in the code) and
 * d, with formulas that depend on the absorber type. Every per-band impedance is scaled from the
 * single acoustic impedance passed in.
 */
#region

using System;
using System.ComponentModel;
using Cudafy;
using GASS.Types;

#endregion

namespace EldaVan
{
    internal class RindelImpedanceEstimation
    {
        /// <summary>
        /// The type steers the band choice, the sign in the resistance root, and the formulas in
        /// EstimateM and EstimateD.
        /// </summary>
        public enum AbsorberType : int
        {
            Porous,
            Membrane,
            Resonator
        }
        /// <summary>
        /// Declaration order matters: Enum.GetValues in EstimateImaginaryTerms returns these in
        /// ascending order, starting at 125 Hz.
        /// </summary>
        internal enum FrequencyBand : int
        {
            Band125Hz,
            Band250Hz,
            Band500Hz,
            Band1000Hz
        }
        /// <summary>
        /// Hard adds the square-root term to g and Soft subtracts it, which picks one of the two
        /// roots.
        /// </summary>
        private enum ResistanceTermSolutionType : int
        {
            Hard,
            Soft
        }

        #region ZfStar stuff

        /// <summary>
        /// Zf* is a fixed factor for each band times the acoustic impedance. For example, at 500 Hz
        /// with 413.3 it is 1.53 × 413.3 ≈ 632.3.
        /// </summary>
        private class ZfStar
        {
            public static Single Get(FrequencyBand band, Single acousticImpedance)
            {
                return GetOverRhoC(band)*acousticImpedance;
            }

            private static Single GetOverRhoC(FrequencyBand band)
            {
                switch (band)
                {
                    case FrequencyBand.Band125Hz:
                        return 1.04f;
                    case FrequencyBand.Band250Hz:
                        return 1.35f;
                    case FrequencyBand.Band500Hz:
                        return 1.53f;
                    case FrequencyBand.Band1000Hz:
                        return 1.62f;
                    default:
                        throw new InvalidEnumArgumentException(
                            "Illegal FrequencyBand enum type passed");
                }
            }

            public static Single GetSquared(FrequencyBand band, Single acousticImpedance)
            {
                return Get(band, acousticImpedance)*Get(band, acousticImpedance);
            }
        }

        #endregion

        /// <summary>
        /// A null array or one with fewer than five elements throws from BandCoefficients before
        /// any estimation runs.
        /// </summary>
        internal RindelImpedanceEstimation(Single[] absorptionCoefficients, Single acousticImpedance)
        {
            _absorptionCoefficients = absorptionCoefficients;
            _absorberType = GuessAbsorberType(_absorptionCoefficients);
            _bandCoefficients = new BandCoefficients(_absorptionCoefficients);
            _acousticImpedance = acousticImpedance;
            // WhatBandToUse has no case for Resonator, so resonators use the band with the largest
            // coefficient.
            if (_absorberType == AbsorberType.Resonator)
                _whatBandToUse = _bandCoefficients.BandOfMaximum;
            else
                _whatBandToUse = WhatBandToUse(_absorberType);
            // This must come first, because EstimateImaginaryTerms reads EstimatedResistanceTerm.
            EstimatedResistanceTerm = EstimateResistanceTerm();
            EstimateImaginaryTerms();
            // The array holds five values with slot 0 at 0.0, the same layout as the input
            // coefficients.
            EstimatedImaginaryTermsArray = _imaginaryTerms.ToArray();
        }

        internal Single EstimatedResistanceTerm { get; private set; }
        internal Single[] EstimatedImaginaryTermsArray { get; private set; }

        private Single FrequencyBandFrequencyValue(FrequencyBand band)
        {
            switch (band)
            {
                case FrequencyBand.Band125Hz:
                    return 125;
                case FrequencyBand.Band250Hz:
                    return 250;
                case FrequencyBand.Band500Hz:
                    return 500;
                case FrequencyBand.Band1000Hz:
                    return 1000;
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        private readonly AbsorberType _absorberType;
        private BandCoefficients _imaginaryTerms;
        private readonly Single[] _absorptionCoefficients;
        private readonly Single _acousticImpedance;

        private readonly FrequencyBand _whatBandToUse;
        private readonly BandCoefficients _bandCoefficients;

        /// <summary>
        /// Porous is checked first, so a flat curve such as {_, 0.5, 0.5, 0.5, 0.5} passes both
        /// tests but is returned as porous. {_, 0.5, 0.7, 0.9, 0.9} is also porous.
        /// </summary>
        private static AbsorberType GuessAbsorberType(BandCoefficients bandCoefficients)
        {
            // The values are the absorption coefficients from a Rindel table.
            Single alpha125HzBand = bandCoefficients.Alpha125HzBand;
            Single alpha250HzBand = bandCoefficients.Alpha250HzBand;
            Single alpha500HzBand = bandCoefficients.Alpha500HzBand;
            Single alpha1000HzBand = bandCoefficients.Alpha1000HzBand;

            // The porous absorber is characterized by
            // increasing absorption coefficients with frequency; the membrane absorber is characterized
            // by a decaying absorption coefficient with frequency..., and
            // the resonance absorber is characterized by first increasing absorption with decreasing
            // frequency, peaking at some band, and then finally tapering down in the low frequencies.
            if (alpha125HzBand <= alpha250HzBand &&
                alpha250HzBand <= alpha500HzBand &&
                alpha500HzBand <= alpha1000HzBand)
                return AbsorberType.Porous;
            // This is reached only when the porous test fails. 1000 Hz is not compared here, so
            // {_, 0.6, 0.4, 0.3, 0.5} counts as membrane.
            if (alpha125HzBand >= alpha250HzBand &&
                alpha250HzBand >= alpha500HzBand)
                return AbsorberType.Membrane;
            // An example is {_, 0.3, 0.6, 0.4, 0.2}. A NaN in the 125, 250 or 500 Hz band makes
            // the comparisons false, so it also lands here.
            return AbsorberType.Resonator;
        }

        /// <summary>
        /// The coefficients must be provided for
        ///   (at least) 125Hz, 250Hz, 500Hz, and 1000Hz, e.g. <code>float[]</code> array
        ///   <code>
        ///     { 0.0f, // 0Hz
        ///     0.5f, // 125 Hz
        ///     0.7f, // 250 Hz
        ///     0.9f, // 500 Hz
        ///     0.9f, // 1000 Hz
        ///     1.0f}; // 2000 Hz
        /// </code>
        /// </summary>
        public static AbsorberType GuessAbsorberType(Single[] absorptionCoefficients)
        {
            // Entries past index 4 are ignored.
            var bandCoefficients = new BandCoefficients(absorptionCoefficients);
            return GuessAbsorberType(bandCoefficients);
        }

        #region Nested type: BandCoefficients

        /// <summary>
        /// Holds four band values. Built from an array, it copies indices 1–4, so index 0 is never
        /// read. Built empty, it starts at zero and is filled through the indexer, which is how the
        /// imaginary terms are stored.
        /// </summary>
        private class BandCoefficients
        {
            public Single Alpha1000HzBand;
            public Single Alpha125HzBand;
            public Single Alpha250HzBand;
            public Single Alpha500HzBand;

            public BandCoefficients(Single[] absorptionCoefficients)
            {
                if (absorptionCoefficients == null)
                    throw new ArgumentNullException(
                        "A non-null argument must be supplied! Please read the function documentation.");
                if (absorptionCoefficients.Length < 5)
                    throw new ArgumentException(
                        "The absorption coefficients argument must be of length 5 or more! Please read the function documentation.");
                Alpha125HzBand = absorptionCoefficients[1];
                Alpha250HzBand = absorptionCoefficients[2];
                Alpha500HzBand = absorptionCoefficients[3];
                Alpha1000HzBand = absorptionCoefficients[4];
            }

            public BandCoefficients()
            {
            }

            public Single Maximum
            {
                get { return Math.Max(Math.Max(Math.Max(Alpha125HzBand, Alpha250HzBand), Alpha500HzBand), Alpha1000HzBand); }
            }

            internal Single this[FrequencyBand band]
            {
                get
                {
                    switch (band)
                    {
                        case (FrequencyBand.Band125Hz):
                            return Alpha125HzBand;
                        case (FrequencyBand.Band250Hz):
                            return Alpha250HzBand;
                        case (FrequencyBand.Band500Hz):
                            return Alpha500HzBand;
                        case (FrequencyBand.Band1000Hz):
                            return Alpha1000HzBand;
                        default:
                            throw new InvalidEnumArgumentException();
                    }
                }
                set
                {
                    switch (band)
                    {
                        case (FrequencyBand.Band125Hz):
                            Alpha125HzBand = value;
                            break;
                        case (FrequencyBand.Band250Hz):
                            Alpha250HzBand = value;
                            break;
                        case (FrequencyBand.Band500Hz):
                            Alpha500HzBand = value;
                            break;
                        case (FrequencyBand.Band1000Hz):
                            Alpha1000HzBand = value;
                            break;
                        default:
                            throw new InvalidEnumArgumentException();
                    }
                }
            }

            /// <summary>
            /// Exact equality is reliable because Maximum returns one of the fields unchanged. The
            /// checks run from low to high, so a tie such as {0.3, 0.6, 0.6, 0.2} gives 250 Hz. A
            /// NaN band makes Maximum NaN, no test matches, and the exception is thrown.
            /// </summary>
            internal FrequencyBand BandOfMaximum
            {
                get
                {
                    if (Maximum == Alpha125HzBand)
                        return FrequencyBand.Band125Hz;
                    if (Maximum == Alpha250HzBand)
                        return FrequencyBand.Band250Hz;
                    if (Maximum == Alpha500HzBand)
                        return FrequencyBand.Band500Hz;
                    if (Maximum == Alpha1000HzBand)
                        return FrequencyBand.Band1000Hz;
                    throw new NotImplementedException("Should do proper max-finding");
                }
            }

            internal Single[] ToArray()
            {
                return new[] {0.0f, Alpha125HzBand, Alpha250HzBand, Alpha500HzBand, Alpha1000HzBand};
            }
        }

        #endregion

        /// <summary>
        /// Here ω = 2π·f and Z is the acoustic impedance. Porous gives the mean of Z·c/(ω·|X|) at
        /// 125 and 250 Hz. Resonator gives Z·c/(ω²·m + ω·|X|) at 125 Hz, with m from EstimateM.
        /// </summary>
        internal Single EstimateD(Single speedOfSound)
        {
            switch (_absorberType)
            {
                case AbsorberType.Porous:
                    Single firstTerm = _acousticImpedance*speedOfSound;
                    Single secondFreqValue = FrequencyBandFrequencyValue(FrequencyBand.Band125Hz);
                    Single secondTerm = secondFreqValue*2*GMath.PI*
                                        Math.Abs(_imaginaryTerms[FrequencyBand.Band125Hz]);
                    Single thirdTerm = _acousticImpedance*speedOfSound;
                    Single fourFreqValue = FrequencyBandFrequencyValue(FrequencyBand.Band250Hz);
                    Single fourTerm = fourFreqValue*2*GMath.PI*
                                      Math.Abs(_imaginaryTerms[FrequencyBand.Band250Hz]);
                    Single result = (firstTerm/secondTerm + thirdTerm/fourTerm)*0.5f;
                    return result;

                case AbsorberType.Membrane:
                    // A membrane gets no finite value.
                    return Single.PositiveInfinity;
                case AbsorberType.Resonator:
                    Single numResonator = _acousticImpedance*speedOfSound;
                    Single aResonator = GMath.PI*2*FrequencyBandFrequencyValue(FrequencyBand.Band125Hz);
                    Single denomTerm2 = Math.Abs(_imaginaryTerms[FrequencyBand.Band125Hz])*aResonator;
                    Single denomTerm1 = aResonator*aResonator*EstimateM();
                    Single denomResonator = denomTerm1 + denomTerm2;
                    Single d = numResonator/denomResonator;
                    return d;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Porous gives 0. Membrane gives the mean of |X|/ω at 500 and 250 Hz. Resonator gives
        /// (ω1·|X1| + ω2·|X2|)/(ω2² − ω1²) for 125 and 1000 Hz, where ω1 ≈ 785.4, ω2 ≈ 6283.2 and
        /// the denominator is about 3.886e7.
        /// </summary>
        internal Single EstimateM()
        {
            switch (_absorberType)
            {
                case AbsorberType.Porous:
                    return 0;

                case AbsorberType.Membrane:
                    Single firstFreqValue = 2*GMath.PI*FrequencyBandFrequencyValue(FrequencyBand.Band500Hz);
                    Single firstTerm = Math.Abs(_imaginaryTerms[FrequencyBand.Band500Hz])/firstFreqValue;
                    Single secondFreqValue = 2*GMath.PI*FrequencyBandFrequencyValue(FrequencyBand.Band250Hz);
                    Single secondTerm = Math.Abs(_imaginaryTerms[FrequencyBand.Band250Hz])/secondFreqValue;
                    Single Mass = (firstTerm + secondTerm)*0.5f;
                    return Mass;

                case AbsorberType.Resonator:
                    Single omega1 = GMath.PI*2*FrequencyBandFrequencyValue(FrequencyBand.Band125Hz);
                    Single omega2 = GMath.PI*2*FrequencyBandFrequencyValue(FrequencyBand.Band1000Hz);
                    Single impNum1 = Math.Abs(_imaginaryTerms[FrequencyBand.Band125Hz])*omega1;
                    Single impNum2 = Math.Abs(_imaginaryTerms[FrequencyBand.Band1000Hz])*omega2;
                    Single impNum = impNum1 + impNum2;
                    Single omega2sqr = omega2*omega2;
                    Single omega1Sqr = omega1*omega1;
                    Single omegaDiff = omega2sqr - omega1Sqr;
                    Single mass = impNum/omegaDiff;
                    return mass;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only porous and membrane are mapped here, because the constructor sends resonators past
        /// this call.
        /// </summary>
        private static FrequencyBand WhatBandToUse(AbsorberType absorberType)
        {
            switch (absorberType)
            {
                case AbsorberType.Porous:
                    return FrequencyBand.Band1000Hz;
                case AbsorberType.Membrane:
                    return FrequencyBand.Band125Hz;
                default:
                    throw new InvalidEnumArgumentException("Illegal AbsorberType enum type passed");
            }
        }

        /// <summary>
        /// Solves R = g ± √(g² − Zf*²) at the chosen band. Porous example with α = 0.9 at 1000 Hz
        /// and impedance 413.3: Zf* = 1.62 × 413.3 ≈ 669.5, g = 669.5 × (2/0.9 − 1) ≈ 818.3, and
        /// the root is √(818.3² − 669.5²) ≈ 470.5. The maximum 0.9 exceeds 0.2, so the Soft root
        /// gives R ≈ 347.8.
        /// </summary>
        private Single EstimateResistanceTerm()
        {
            // These three types cover every value GuessAbsorberType returns, so only another cast
            // integer reaches the throw below.
            if (_absorberType == AbsorberType.Porous ||
                _absorberType == AbsorberType.Membrane ||
                _absorberType == AbsorberType.Resonator)
            {
                // g/Zf* = 2/α − 1, so g² ≥ Zf*² holds for 0 < α ≤ 1. A coefficient above 1 makes
                // the root NaN, and a coefficient of 0 makes g infinite.
                Single g = G(_whatBandToUse, _bandCoefficients[_whatBandToUse], _acousticImpedance);
                Single omicron =
                    (Single)
                    Math.Sqrt(g*g - ZfStar.GetSquared(_whatBandToUse, _acousticImpedance));

                // Hard is the default. Each branch below sets the type explicitly.
                var solutionType = ResistanceTermSolutionType.Hard;
                if (_absorberType == AbsorberType.Porous)
                {
                    // If the maximum absorption coefficient exceeds 0.2 we need to use the
                    // not-a-hard-wall solution. Otherwise we use the hard-wall solution.
                    solutionType = _bandCoefficients.Maximum > 0.2
                                       ? ResistanceTermSolutionType.Soft
                                       : ResistanceTermSolutionType.Hard;
                }
                else if (_absorberType == AbsorberType.Membrane)
                {
                    solutionType = ResistanceTermSolutionType.Hard;
                }
                else if (_absorberType == AbsorberType.Resonator)
                {
                    solutionType = ResistanceTermSolutionType.Soft;
                }
                Single resistance = g + (solutionType == ResistanceTermSolutionType.Hard ? omicron : -omicron);
                return resistance;
            }
            throw new InvalidEnumArgumentException(
                string.Format("absorberType can only be one of {0}, {1} or {2}, but was {3}.",
                              AbsorberType.Porous.ToString(), AbsorberType.Membrane.ToString(),
                              AbsorberType.Resonator.ToString(), _absorberType.ToString()));
        }

        private static Single G(FrequencyBand band, Single alphaS, Single acousticImpedance)
        {
            // α = 1 gives Zf*, and α = 0.5 gives 3·Zf*.
            return ZfStar.Get(band, acousticImpedance)*((2/alphaS) - 1);
        }

        private void EstimateImaginaryTerms()
        {
            Single resistance = EstimatedResistanceTerm;
            _imaginaryTerms = new BandCoefficients();
            foreach (FrequencyBand band in Enum.GetValues(typeof(FrequencyBand)))
            {
                Single zfStar = ZfStar.Get(band, _acousticImpedance);

                Single termA = 4*resistance*zfStar;
                Single termB = _bandCoefficients[band];

                Single termC = resistance + zfStar;
                Single termCSquared = termC*termC;
                // A zero coefficient divides by zero at this step.
                Single termAOverTermB = termA/termB;
                Single termABminusTermCSquared = termAOverTermB - termCSquared;
                Single imaginaryTerm = (Single) Math.Sqrt(termABminusTermCSquared);
                _imaginaryTerms[band] = imaginaryTerm;
            }
        }
    }
}
