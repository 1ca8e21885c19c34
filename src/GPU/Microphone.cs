/*
 * Wraps a MicrophoneStruct built from grid coordinates and can turn an array of microphones into
 * the plain struct array that is passed to the GPU.
 */
using System.Linq;

namespace EldaVan.GPU
{
    class Microphone
    {
        public MicrophoneStruct InnerMicrophoneStruct
        {
            get; private set;
        }

        internal float[] DevReadings;

        public Microphone(int x, int y, int z)
        {
            InnerMicrophoneStruct = new MicrophoneStruct(x, y, z);
        }

        public static MicrophoneStruct[] ProduceInnerMicrophonesArray(Microphone[] microphones)
        {
            // Keeps the order of the input; an empty input gives an empty array.
            return microphones.Select(microphone => microphone.InnerMicrophoneStruct).ToArray();
        }
    }
}
