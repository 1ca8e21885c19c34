/*
 * Checks the absorption database reader on a hand-made file with malformed entries and on the
 * shipped example. The checks cover which entries survive, how coefficients are padded or cut, the
 * absorber types assigned, and the resistance derived.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace EldaVan.Tests
{
    public class AbsorptionTests
    {
        [Fact]
        public void ReaderDropsBadEntriesAndGoesOnAfterTheNextBlankLine()
        {
            var path = Path.GetTempFileName();
            // Extra blank lines, before the first entry and between two, are skipped.
            File.WriteAllText(path, string.Join("\n", "",
                "99999999999 Number too large", "0.1 0.2 0.3 0.4 0.5 0.6 0.7 0.8", "",
                "Header without a number", "1 Stray line", "0.1 0.2 0.3 0.4 0.5 0.6 0.7 0.8", "",
                "2 Short line", "0.1 0.2 0.3 0.4 0.5", "0.9 0.9 0.9 0.9 0.9 0.9 0.9 0.9", "", "",
                "3 Long line", "0.1 0.2 0.3 0.4 0.5 0.6 0.7 0.8 0.9", "", "",
                "4 After two blank lines", "0.1"));

            var database = new AbsorptionDatabase(path).Database;

            // The reader must drop two entries: 99999999999, which does not fit an int, and entry
            // 1, which follows a header with no number before any blank line.
            Assert.Equal(new[] {2, 3, 4}, database.Select(entry => entry.Number));
            // Five values are padded with zeros to eight, and the 0.9 line after them is not read
            // as coefficients.
            Assert.Equal(new[] {0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0f, 0f, 0f}, database[0].Coefficients);
            // Nine values are cut to the first eight.
            Assert.Equal(0.8f, database[1].Coefficients.Last());
        }

        [Fact]
        public void AbsorberTypeAndResistanceFollowTheCurve()
        {
            var database = new AbsorptionDatabase(FormDriver.Example("materials.li8")).Database;
            var types = database.ToDictionary(entry => entry.Number, entry => entry.AbsorberType);

            Assert.Equal(RindelImpedanceEstimation.AbsorberType.Porous, types[1]);
            Assert.Equal(RindelImpedanceEstimation.AbsorberType.Membrane, types[4]);
            Assert.Equal(RindelImpedanceEstimation.AbsorberType.Resonator, types[7]);

            // With no reactance at the porous absorber's 1000 Hz band, alpha = 4 R Zf / (R + Zf)^2,
            // where Zf = 1.62 * 413.3.
            var porous = database[0];
            var zf = 1.62f*413.3f;
            // Zf is about 669.5, and the two sides must agree to three decimals.
            Assert.Equal(porous.Coefficients[4], 4*porous.R*zf/((porous.R + zf)*(porous.R + zf)), 3);
            Assert.True(float.IsPositiveInfinity(database[3].d));
        }
    }
}
