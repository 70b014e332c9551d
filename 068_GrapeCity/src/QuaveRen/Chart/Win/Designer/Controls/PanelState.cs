namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls {
    /// <summary>
    /// The two display states of a collapsible panel.
    /// </summary>
    internal enum PanelState {
        Collapsed,
        Expanded,
        // The names the designer and wizard code use for these states.
        Normal = Expanded,
        Open = Expanded,
        Pinned = Expanded,
        Maximized = Expanded,
        Hidden = Collapsed,
        CollapsedByUser = Collapsed
    }
}
