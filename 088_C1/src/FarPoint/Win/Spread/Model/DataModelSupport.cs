namespace FarPoint.Win.Spread.Model
{
    /// <summary>A sheet data model that resolves names in formulas; the ribbon enables its name commands for one.</summary>
    public interface INameSupport
    {
    }

    /// <summary>A sheet data model that groups the rows of another model.</summary>
    public interface IGroupSupport
    {
        /// <summary>The model whose rows are grouped.</summary>
        object TargetModel { get; }
    }
}
