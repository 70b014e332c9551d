namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>The designers' captions: their resource is not among the sources, so each reads as its key.</summary>
    internal static class Description
    {
        public static string FormulaTextBoxDesignerActionList_AttachTo => nameof(FormulaTextBoxDesignerActionList_AttachTo);
    }
}
