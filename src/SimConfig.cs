namespace EldaVan
{
    /// <summary>
    /// Simulation options.
    /// </summary>
    class SimConfig
    {
        internal bool DoMur;
    }
}
