namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls {
    /// <summary>
    /// The two display states of a collapsible panel.
    /// </summary>
    internal enum PanelState {
        Collapsed,
        Expanded
    }
}
