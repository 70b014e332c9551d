namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>The designers' captions: their resource is not among the sources, so each reads as its key.</summary>
    internal static class Description
    {
        public static string FormulaTextBoxDesignerActionList_AttachTo => nameof(FormulaTextBoxDesignerActionList_AttachTo);
        public static string SerializationStatusDialog_Serializing => nameof(SerializationStatusDialog_Serializing);
        public static string SerializationStatusDialog_Gatheringinformation => nameof(SerializationStatusDialog_Gatheringinformation);
        public static string SerializationStatusDialog_Cancelled => nameof(SerializationStatusDialog_Cancelled);
    }
}
