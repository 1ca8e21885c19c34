using System;

namespace EldaVan.GPU
{
    /// <summary>
    /// Advances the sound field one time step at a time.
    /// </summary>
    interface ICalc
    {
        void Execute();

        long ElapsedTimeInMilliseconds { get; }

        int Generation { get; set; }

        /// <summary>
        /// Raised with the new generation whenever Generation changes.
        /// </summary>
        event EventHandler<int> GenerationChanged;
    }
}
