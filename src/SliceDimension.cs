namespace EldaVan
{
    /// <summary>
    /// The axis across which the field is sliced for display. The values are those that
    /// FDTDDrawKernel's switch reads.
    /// </summary>
    public enum SliceDimension
    {
        X = 0,
        Y = 1,
        Z = 2
    }
}
