namespace GrapeCity.QuaveRen.Chart.Rendering {
    /// <summary>
    /// AfterRender signals the data was replaced, and BeforeRender signals it was edited.
    /// </summary>
    internal interface IDataEvents {
        event DataChangedHandler BeforeRender;
        event DataChangedHandler AfterRender;
    }
}
