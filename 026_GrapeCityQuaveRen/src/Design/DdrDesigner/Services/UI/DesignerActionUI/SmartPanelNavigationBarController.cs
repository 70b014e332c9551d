namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>Event delegate for StepChanged, typically driven by "Next" or "Back"</summary>
    public delegate void StepChangedEventHandler(object sender, StepChangedEventArgs args);
}
