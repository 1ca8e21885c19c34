/*
 * RoundUpDiv gives a ceiling quotient: 33 / 16 = 2.0625, giving 3. The decibel helper scales SPL0
 * by 10^(dB/20): 20 dB gives 10 * SPL0.
 */
using Cudafy;
using EldaVan.GPU;

static class Toolbox
{
    public static int RoundUpDiv(int a, int b)
    {
        return (int)GMath.Ceiling((float)a / b);
    }

    public static float dBrefSPL0ToPressure(float dB)
    {
        return (GMath.Pow(10, (dB / 20.0f)) * AirIntrinsicProperties.SPL0);
    }

}
