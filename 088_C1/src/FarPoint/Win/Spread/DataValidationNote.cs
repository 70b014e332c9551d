namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The shape a cell's data validation input message is shown in. The ribbon leaves its tabs as they are while
    /// one is active; the grid shows no validation messages in shapes yet, so none is made (README).
    /// </summary>
    public class DataValidationNote : DrawingSpace.PSShape
    {
    }
}
