namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The shape a cell's data validation shows its input message in (no grid code makes one yet); the ribbon leaves
    /// its tabs as they are while one is the active windowless object, as it does for sticky notes.
    /// </summary>
    public abstract class DataValidationNote : DrawingSpace.PSShape
    {
    }
}
