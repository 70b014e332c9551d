namespace GrapeCity.QuaveRen.Chart.Rendering {
    /// <summary>
    /// DataReset signals the data was replaced, and DataChanged signals it was edited.
    /// </summary>
    internal interface IDataEvents {
        event DataChangedHandler DataChanged;
        event DataChangedHandler DataReset;
    }
}
