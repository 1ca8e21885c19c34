using Cudafy;

namespace EldaVan.GPU {
    // Would better in terms of conciseness and error prevention
    // if this was a class instead. But there is too much copying involved with a class.
    // Lots of array indirections (that are slow) etc. etc.
    [Cudafy]
    public struct Source {
        /// <summary>
        /// The fields are readonly, so Mutate replaces the whole struct instead of editing single
        /// fields.
        /// </summary>
        public readonly int X, Y, Z;
        public readonly float Frequency;
        public readonly float PressureAmplitude;
        public readonly int InvokeAtGeneration;

        /// <summary>
        /// The argument is ignored. This gives a source with -1 coordinates and -1 generation.
        /// </summary>
        public Source(int thisWillNotBeUsed) {
            X = -1;
            Y = -1;
            Z = -1;
            Frequency = 0;
            PressureAmplitude = 0;
            InvokeAtGeneration = -1;
        }

        public Source(int x, int y, int z, float frequency, float pressureAmplitude, int invokeAtGeneration = 0) {
            X = x;
            Y = y;
            Z = z;
            Frequency = frequency;
            PressureAmplitude = pressureAmplitude;
            InvokeAtGeneration = invokeAtGeneration;
        }

        [CudafyIgnore]
        public void Mutate(int x = -1, int y = -1, int z = -1, float frequency = float.NaN, float pressureAmplitude = float.NaN) {
            var old = this;
            var newX = x == -1 ? old.X : x;
            var newY = y == -1 ? old.Y : y;
            var newZ = z == -1 ? old.Z : z;
            var newFrequency = float.IsNaN(frequency) ? old.Frequency : frequency;
            var newPressureAmplitude = float.IsNaN(pressureAmplitude) ? old.PressureAmplitude : pressureAmplitude;
            var newOne = new Source(newX, newY, newZ, newFrequency, newPressureAmplitude, old.InvokeAtGeneration);
            this = newOne;
        }
    }
}
