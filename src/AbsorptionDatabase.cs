/*
 * Loads a text file of absorption data into a list of material entries, one for each well-formed
 * block. ReadState drives a small state machine over each block: a line holding an integer and a
 * description, then one line of coefficients, then a blank line before the next block can start.
 * Every accepted block becomes a DatabaseMaterialEntry, whose constructor classifies the
 * coefficients and runs the impedance estimation at once, so reading the file also does all the
 * estimation work. A malformed block is dropped, and reading resumes after the next blank line.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

#endregion

namespace EldaVan
{
    /// <summary>
    /// Entries keep file order, and numbers are not checked for duplicates, so two blocks with the
    /// same number both appear.
    /// </summary>
    internal class AbsorptionDatabase
    {
        /// <summary>
        /// Every coefficient array has this length. That is more than the five entries
        /// BandCoefficients requires, so its length check always passes for entries built here.
        /// </summary>
        private const int NumberOfCoefficients = 8;

        public AbsorptionDatabase(String path)
        {
            Database = new List<DatabaseMaterialEntry>();

            using (var sr = new StreamReader(path))
            {
                string line;
                // number and description are kept between iterations, because they are read on one
                // line and used when the coefficient line arrives.
                var readState = new ReadState();
                var number = 0;
                string description = null;

                while ((line = sr.ReadLine()) != null)
                    switch (readState.WhichLine)
                    {
                        case EWhichLine.Default:
                            // A number and a description
                            Match match = Regex.Match(line, "^\\s*([0-9]+)\\s(.*)\\s*$", RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                // The pattern allows only digits, but a run too long for Int32
                                // fails here. The block is still read up to its coefficient line
                                // and is dropped there through EntryFailed_NeedsReset.
                                if (!Int32.TryParse(match.Groups[1].Value, out number))
                                    readState.EntryFailed_NeedsReset = true;
                                // The group is greedy, so for "12  Wall " the description is "
                                // Wall " (extra leading spaces and trailing spaces are kept). A
                                // line that is only "12" does not match and jams the reader.
                                description = match.Groups[2].Value;
                                readState.Increment();
                            }
                            else if (!Regex.IsMatch(line, @"^\s*$"))
                            {
                                // Any other line that is not blank sends the reader to wait for
                                // the next blank line. Blank lines between entries are skipped.
                                readState.Jammed();
                            }
                            break;
                        case EWhichLine.DescriptionLineRead:
                            // A line of NumberOfCoefficients absorption coefficients
                            var coefficients = new Single[NumberOfCoefficients];
                            Boolean conversionSuccess = true;
                            var index = 0;
                            // Runs of tabs and spaces count as one separator. Fewer than eight
                            // numbers leave the remaining slots at 0, and anything after the
                            // eighth is ignored. An empty line yields no tokens, so an all-zero
                            // entry is added.
                            foreach (
                                string coefficient in
                                    line.Split((new[] {'\t', ' '}), StringSplitOptions.RemoveEmptyEntries))
                            {
                                float value;
                                if (!Single.TryParse(coefficient.Trim(), out value))
                                {
                                    conversionSuccess = false;
                                    break;
                                }
                                coefficients[index] = value;
                                index++;
                                if (index >= coefficients.Length)
                                    break;
                            }
                            if (conversionSuccess && !readState.EntryFailed_NeedsReset)
                                Database.Add(new DatabaseMaterialEntry(number, description, coefficients));
                            else
                                readState.Jammed();
                            // Increment after Jammed leaves the state at WaitingForBlankLine, so
                            // both branches end there.
                            readState.Increment();
                            break;
                        default:
                            // Something else
                            Match m = Regex.Match(line, @"^\s*$");
                            if (m.Success)
                                readState.Reset();
                            break;
                    }
            }
        }

        internal List<DatabaseMaterialEntry> Database { get; set; }

        #region Nested type: DatabaseMaterialEntry

        internal class DatabaseMaterialEntry
        {
            public DatabaseMaterialEntry(int number, String description, Single[] coefficients)
            {
                Number = number;
                Description = description;
                Coefficients = coefficients;

                // RindelImpedanceEstimation classifies the same coefficients again internally, so
                // both results agree.
                AbsorberType = RindelImpedanceEstimation.GuessAbsorberType(coefficients);
                // 413.3 is passed as the acoustic impedance. An exception from this constructor is
                // outside the try and aborts loading the whole file.
                var rie = new RindelImpedanceEstimation(coefficients, 413.3f);
                R = rie.EstimatedResistanceTerm;
                try
                {
                    m = rie.EstimateM();
                    // 340 is passed as the speed of sound. For resonators, EstimateD calls
                    // EstimateM again.
                    d = rie.EstimateD(340f);
                }
                catch (NotImplementedException)
                {
                    m = Single.NaN;
                    d = Single.NaN;
                }
            }

            internal int Number { get; set; }

            internal String Description { get; set; }

            internal Single[] Coefficients { get; set; }

            internal RindelImpedanceEstimation.AbsorberType AbsorberType;

            internal Single R;
            internal Single m;
            internal Single d;

            /// <summary>
            /// Column order matches NamesTypesArray.
            /// </summary>
            internal object[] ToArray()
            {
                return new object[] {Number, Description, CoefficientsString, AbsorberTypeString, ImpedanceModelString};
            }

            protected String AbsorberTypeString
            {
                get { return AbsorberType.ToString(); }
            }

            protected String CoefficientsString
            {
                get
                {
                    // {0.1f, 0.25f} becomes "0.10 0.25", and TrimEnd removes the final separator.
                    return Coefficients.Aggregate("", (current, coefficient) =>
                        current + coefficient.ToString("0.00") + " ").TrimEnd(' ');
                }
            }

            internal static object[][] NamesTypesArray()
            {
                return new object[][]
                {
                    new object[] {"Number", typeof (int)}, new object[] {"Description", typeof (String)},
                    new object[] {"Coefficients", typeof (String)}, new object[] {"AbsorberType", typeof (String)},
                    new object[] {"Impedance model", typeof (String)}
                };
            }

            public object ImpedanceModelString
            {
                // R = 347.83, m = 0 and d = 1.2345 format as "R: 347.8, m: 0.00, d: 1.235".
                get { return String.Format("R: {0:0.0}, m: {1:0.00}, d: {2:0.000}", R, m, d); }
            }
        }

        #endregion

        #region EWhichLine enum

        private enum EWhichLine
        {
            Default,
            DescriptionLineRead,
            WaitingForBlankLine
        }

        #endregion

        #region Nested type: ReadState

        /// <summary>
        /// Moves Default → DescriptionLineRead → WaitingForBlankLine through Increment, jumps
        /// straight to waiting through Jammed, and returns to Default only through Reset.
        /// </summary>
        private class ReadState
        {
            internal bool EntryFailed_NeedsReset { get; set; }

            internal EWhichLine WhichLine { get; private set; }

            public ReadState()
            {
                Reset();
            }

            internal void Reset()
            {
                EntryFailed_NeedsReset = false;
                WhichLine = EWhichLine.Default;
            }

            internal void Increment()
            {
                // In WaitingForBlankLine, Increment changes nothing.
                if (WhichLine == EWhichLine.Default)
                    WhichLine = EWhichLine.DescriptionLineRead;
                else if (WhichLine == EWhichLine.DescriptionLineRead)
                    WhichLine = EWhichLine.WaitingForBlankLine;
            }

            public void Jammed()
            {
                WhichLine = EWhichLine.WaitingForBlankLine;
            }
        }

        #endregion
    }
}
