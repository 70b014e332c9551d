namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>Specifies the validation check required when leaving edit mode.</summary>
    public enum ValidateModeEx
    {
        /// <summary>If the text value is empty, the validity consideration within value is not required.</summary>
        ValidateNone,
        /// <summary>Promotes the value validity check.</summary>
        Validate,
        /// <summary>The individual validity check is required per editor field configured in a cell.</summary>
        ValidateEx,
    }
}
