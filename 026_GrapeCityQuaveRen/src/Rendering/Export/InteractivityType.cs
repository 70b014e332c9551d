namespace GrapeCity.QuaveRen.Rendering.Export
{
    /// <summary>
    /// The interactivity a target device offers, from none up: links that the output format draws
    /// itself, links (actions) that the engine records, and the viewer's interactivity areas,
    /// which also sort and toggle.
    /// </summary>
    public enum InteractivityType
    {
        None,
        BuiltinHyperlinks,
        Links,
        InteractivityAreas
    }
}
